// Stand-in for the Unity engine (UnityEngine): the host-facing side, registering scenes and assets and running frames. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        const double FramePeriod = 1 / 60.0;

        public static List<Exception> Exceptions { get { return Engine.exceptions; } }
        public static string SceneName { get { return Engine.sceneName; } }
        public static IEnumerable<GameObject> Objects { get { return Engine.SceneObjects(); } }

        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
        public static void RegisterResource(string path, Func<Object> build) { Resources.registry.Register(path, build); }
        public static void RegisterAsset(string name, Func<Object> build) { AssetBundle.registry.Register(name, build); }

        public static void LoadScene(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
            Frame();
        }

        public static void Frame() { Engine.Frame(); }

        public static void Run(double seconds) { RunUntil(() => false, seconds); }

        public static bool RunUntil(Func<bool> condition, double timeoutSeconds = 10)
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (int frames = 1; ; frames++)
            {
                Frame();
                if (condition())
                    return true;
                if (clock.Elapsed.TotalSeconds >= timeoutSeconds)
                    return false;
                double wait = frames * FramePeriod - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        public static VertexHelper Mesh(Graphic graphic) { return graphic.mesh; }

        public static void Reset() { Engine.Reset(); }
    }
}
