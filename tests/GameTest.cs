using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test: a fresh engine, fresh script statics, the server stand-in on free ports, the example's scenes.
    public abstract class GameTest : IDisposable
    {
        protected readonly Server Server;

        /// <summary>
        /// Snapshot of every static field in the game's assembly that is neither const nor
        /// readonly. Types with '&lt;' in their name are skipped. Open generic type definitions are
        /// skipped too, because their fields cannot be read without type arguments.
        /// </summary>
        static readonly Dictionary<FieldInfo, object> initialStatics = typeof(StaticData).Assembly.GetTypes()
            .Where(t => !t.Name.Contains('<') && !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));

        /// <summary>
        /// Builds a value that shares no reference with the snapshot. Strings and value types are
        /// returned as they are, and arrays are rebuilt element by element at the same length. Any
        /// other object becomes a new instance made by its parameterless constructor, so its
        /// captured contents are dropped: a List&lt;int&gt; that held three items comes back empty.
        /// A type without such a constructor makes Activator throw, which fails the test's
        /// construction.
        /// </summary>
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
            // The Host is reset before the statics are restored and the server is started, so no
            // frames from the previous test run against the new state.
            Host.Reset();
            foreach (KeyValuePair<FieldInfo, object> field in initialStatics)
            {
                field.Key.SetValue(null, Fresh(field.Value));
            }
            // Port 0 for all three listeners lets the operating system choose free ports. Start
            // returns the same server, so the chain stores it.
            Server = new Server(0, 0, 0).Start();
            Config.URL_MAIN_API = "http://127.0.0.1:" + Server.MainPort + "/";
            // The bundle URL is derived from the main URL just set, so both point at the same
            // server.
            Config.URL_BUNDLE = Config.URL_MAIN_API + "bundles/";
            Config.URL_BLAZE_API = "http://127.0.0.1:" + Server.BlazePort + "/";
            Config.SFS_DEFAULT_TCP_PORT = Server.SfsPort;
            // Scenes are registered last, after Config points at this test's server.
            Example.Scenes.Register();
        }

        public void Dispose()
        {
            Host.Reset();
            Server.Stop();
        }

        /// <summary>
        /// Fails with the Host's collected exceptions joined by " | " when the condition does not
        /// hold within the given seconds, 15 by default.
        /// </summary>
        protected static void Until(Func<bool> condition, double seconds = 15)
        {
            Assert.True(Host.RunUntil(condition, seconds), "timed out; exceptions: " + string.Join(" | ", Host.Exceptions.Select(e => e.ToString())));
        }

        /// <summary>
        /// Returns the first object whose name matches exactly, or null when there is none.
        /// </summary>
        protected static GameObject Find(string name)
        {
            return Host.Objects.FirstOrDefault(go => go.name == name);
        }

        /// <summary>
        /// With no object of that name, Find returns null and this call throws
        /// NullReferenceException.
        /// </summary>
        protected static T Find<T>(string name) where T : Component
        {
            return Find(name).GetComponent<T>();
        }

        /// <summary>
        /// Gives null while no ModalDialog exists, so "DialogText() != null" waits for a dialog to
        /// appear.
        /// </summary>
        protected static string DialogText()
        {
            ModalDialog dialog = UnityEngine.Object.FindObjectOfType<ModalDialog>();
            return dialog == null ? null : dialog.txtMessage.text;
        }

        // An account on the server, as a registration leaves it.
        protected Account Seed(string name, string password)
        {
            // Runs under Server.Gate because the server's threads use Accounts. Ids start at
            // 200001 and grow with the account count: the first seeded account gets "200001" and
            // the second "200002". The password is stored only as its MD5 hash.
            lock (Server.Gate)
            {
                Account account = new Account
                {
                    UserId = (200001 + Server.Accounts.Count).ToString(), Username = name, PasswordMd5 = Util.CalculateMD5Hash(password),
                    DisplayName = name, Cash = Server.Settings.StartingCash, Avatar = Server.Settings.DefaultAvatar, PhoneNumber = ""
                };
                Server.Accounts.Add(account);
                return account;
            }
        }

        // A SmartFox user logged in to the InitZone: an account on the server, set up as the test needs, with a login code.
        protected SmartFox LogIn(string name, Action<Account> setUp)
        {
            // The account gets the fixed password "matkhau" and a login code equal to its name.
            // setUp runs under the same lock, so the server never sees a half-prepared account.
            Account account = Seed(name, "matkhau");
            lock (Server.Gate)
            {
                account.LoginCode = name;
                setUp(account);
            }
            SmartFox sfs = new SmartFox();
            // The login request is sent only once the connection is established. It uses the
            // account's user id, an empty password and the login code in the parameters.
            sfs.AddEventListener(SFSEvent.CONNECTION, e =>
            {
                ISFSObject login = SFSObject.NewInstance();
                login.PutUtfString(Params.LOGIN_CODE, account.LoginCode);
                sfs.Send(new LoginRequest(account.UserId, string.Empty, Config.SFS_INIT_ZONE, login));
            });
            sfs.Connect(new ConfigData { Port = Config.SFS_DEFAULT_TCP_PORT, Zone = Config.SFS_INIT_ZONE });
            // SmartFox raises its events only when ProcessEvents is called, so this loop pumps it
            // until MySelf is set by a successful login.
            Until(() =>
            {
                sfs.ProcessEvents();
                return sfs.MySelf != null;
            });
            return sfs;
        }

        /// <summary>
        /// Boot allows 30 seconds, twice the Until default, to get from Loading to the target
        /// scene.
        /// </summary>
        protected void Boot(string scene = "Login")
        {
            Host.LoadScene("Loading");
            Until(() => Host.SceneName == scene, 30);
        }

        // Boots to the Login scene; quiet: auto login chosen with no remembered name, so Start signs nobody in.
        protected void OpenLogin(bool quiet = true)
        {
            // "auto_login" is set to "1" with no remembered name, which keeps the Login scene from
            // signing anyone in.
            if (quiet)
            {
                PlayerPrefs.SetString("auto_login", "1");
            }
            Boot();
            // Reaching the scene is not enough: the helper also waits until StaticData.LAST_SCENE
            // records Login.
            Until(() => StaticData.LAST_SCENE == "Login");
        }

        protected static void Click(string button) => Find<Button>(button).onClick.Invoke();

        protected static void Type(string field, string text) => Find<InputField>(field).text = text;
    }
}
