using System;
using System.Linq;
using System.Reflection;
using GameServer;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Each test: a fresh engine, fresh script statics, the server stand-in on free ports, the example's scenes.
    public abstract class GameTest : IDisposable
    {
        protected readonly Server Server;

        protected GameTest()
        {
            Host.Reset();
            foreach (Type type in typeof(StaticData).Assembly.GetTypes().Where(t => !t.Name.Contains('<') && !t.IsGenericTypeDefinition))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
                if (type.TypeInitializer != null)
                {
                    unsafe
                    {
                        ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
                    }
                }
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
            Assert.True(Host.RunUntil(condition, seconds), "timed out; exceptions: " + string.Join(" | ", Host.Exceptions));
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
