// Stand-in for the Unity engine (UnityEngine): Debug, Time, PlayerPrefs, Screen, SystemInfo, Application, GL, Input, attributes, scenes and their build indexes. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void NextFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            unscaledDeltaTime = (float)Math.Min(now - lastFrame, 1 / 3.0);
            lastFrame = now;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            clock.Restart();
            lastFrame = 0;
            deltaTime = unscaledDeltaTime = time = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1280 by 720 in this stub, while Unity reports the actual
        /// screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        static readonly string id = Guid.NewGuid().ToString("N");

        /// <summary>
        /// A new random identifier is made for each process in this stub, unlike Unity, which
        /// returns an identifier tied to the device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return id; } }
        public static string deviceModel { get { return Environment.MachineName; } }
    }

    public static class Application
    {
        /// <summary>
        /// Quit only logs a line in this stub, whereas in a Unity player it closes the application.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public static class GL
    {
        public const int QUADS = 7;

        /// <summary>
        /// Every GL call is empty in this stub, so nothing is drawn, whereas Unity issues
        /// immediate-mode rendering commands.
        /// </summary>
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }

        internal static void Reset() { mousePosition = Vector3.zero; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
        public AddComponentMenu(string menuName, int order) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void RaiseSceneLoaded(string name) { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName) { Engine.endOfFrame.Add(() => Engine.LoadSceneNow(sceneName)); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            SceneLoad op = new SceneLoad { sceneName = sceneName };
            Engine.operations.Add(op);
            return op;
        }

        sealed class SceneLoad : AsyncOperation
        {
            internal string sceneName;
            bool activating;

            internal override void Tick()
            {
                if (progress < 0.9f)
                    progress = Math.Min(0.9f, progress + 0.45f);
                else if (allowSceneActivation && !activating)
                {
                    activating = true;
                    Engine.endOfFrame.Add(() =>
                    {
                        Engine.LoadSceneNow(sceneName);
                        progress = 1;
                        isDone = true;
                    });
                }
            }
        }
    }

    public static class SceneUtility
    {
        // The build index of a scene is the order in which the host registered it.
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < Engine.scenes.Count ? System.Linq.Enumerable.ElementAt(Engine.scenes.Keys, buildIndex) : string.Empty;
        }
    }
}
