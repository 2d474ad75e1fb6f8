using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test: a fresh engine, fresh script statics, the server stand-in on free ports, the example's scenes.
    public abstract class GameTest : IDisposable
    {
        protected readonly Server Server;

        static readonly Dictionary<FieldInfo, object> initialStatics = typeof(StaticData).Assembly.GetTypes()
            .Where(t => !t.Name.Contains('<') && !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));

        static object Fresh(object value)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Fresh(array.GetValue(i)), i);
                }
                return copy;
            }
            return Activator.CreateInstance(value.GetType());
        }

        protected GameTest()
        {
            Host.Reset();
            foreach (KeyValuePair<FieldInfo, object> field in initialStatics)
            {
                field.Key.SetValue(null, Fresh(field.Value));
            }
            Server = new Server(0, 0, 0).Start();
            Config.URL_MAIN_API = "http://127.0.0.1:" + Server.MainPort + "/";
            Config.URL_BUNDLE = Config.URL_MAIN_API + "bundles/";
            Config.URL_BLAZE_API = "http://127.0.0.1:" + Server.BlazePort + "/";
            Config.SFS_DEFAULT_TCP_PORT = Server.SfsPort;
            Example.Scenes.Register();
        }

        public void Dispose()
        {
            Host.Reset();
            Server.Stop();
        }

        protected static void Until(Func<bool> condition, double seconds = 15)
        {
            Assert.True(Host.RunUntil(condition, seconds), "timed out; exceptions: " + string.Join(" | ", Host.Exceptions.Select(e => e.ToString())));
        }

        protected static GameObject Find(string name)
        {
            return Host.Objects.FirstOrDefault(go => go.name == name);
        }

        protected static T Find<T>(string name) where T : Component
        {
            return Find(name).GetComponent<T>();
        }

        protected static string DialogText()
        {
            ModalDialog dialog = UnityEngine.Object.FindObjectOfType<ModalDialog>();
            return dialog == null ? null : dialog.txtMessage.text;
        }

        protected void Boot(string scene = "Login")
        {
            Host.LoadScene("Loading");
            Until(() => Host.SceneName == scene, 30);
        }
    }
}
