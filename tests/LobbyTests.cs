using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using GameServer;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using Syrevia;
using Syrevia.Game;
using TELRINIA.Entities;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The lobby entered as the login screen leaves it: signed in over the web API, the HUD made by the boot, then Games.
    public abstract class LobbyTest : GameTest
    {
        private static readonly HttpClient http = new HttpClient();

        protected LobbyTest()
        {
            Host.RegisterScene("Login", () => { });
        }

        protected static HUDCanvas Hud => HUDCanvas.Instance;
        protected static GameIcon[] Icons => Find("PanelGameList").transform.Cast<Transform>().Select(t => t.GetComponent<GameIcon>()).ToArray();

        // A guest by device, or a player registered on first use and signed in after.
        protected static UserInfo SignIn(bool guest, string name)
        {
            long time = DateTime.Now.Ticks;
            ClientInfo info = new ClientInfo();
            JsonLoginNow device = new JsonLoginNow { partnerId = Config.PARTNER, deviceId = "device-" + name, displayName = name, phoneNumber = "", clientInfo = info, ski = Config.SKI, time = time };
            UserInfoPost player = new UserInfoPost { username = name, password = Util.CalculateMD5Hash("matkhau"), phoneNumber = "", partnerId = Config.PARTNER, clientInfo = info, ski = Config.SKI, time = time };
            foreach (string path in guest ? new[] { "user/login-guest" } : new[] { "user/register", "user/login" })
            {
                string sign = guest ? name + time : name + player.password + time;
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Config.URL_MAIN_API + path) { Content = new StringContent(guest ? JsonUtility.ToJson(device) : JsonUtility.ToJson(player), Encoding.UTF8, "application/json") };
                request.Headers.Add("checksum", Util.CalculateMD5Hash(sign + Config.SECRET_KEY));
                UserInfo data = JsonUtility.FromJson<SvcUserResult>(http.Send(request).Content.ReadAsStringAsync().Result).data;
                if (!string.IsNullOrEmpty(data.userId))
                {
                    return data;
                }
            }
            return null;
        }

        // As LoginOk leaves it, then the Games scene; the boot first if the HUD is not there yet.
        protected UserInfo Enter(bool guest = false, string name = "nguoichoi1", Action<UserInfo> before = null)
        {
            if (HUDCanvas.Instance == null)
            {
                Boot("Login");
            }
            UserInfo user = SignIn(guest, name);
            StaticData.user = user;
            user.gameHost = Config.SFS_DEFAULT_HOST;
            user.gamePort = Config.SFS_DEFAULT_TCP_PORT.ToString();
            UserData.SetString("auto_login", "0");
            UserData.SetString("is_login_fb", "0");
            UserData.SetString("is_login_play_now", guest ? "1" : "0");
            UserData.SetString("login_to_games", "1");
            StaticData.LOGIN_TO_GAME = true;
            HUDCanvas.Hide();
            before?.Invoke(user);
            Host.LoadScene("Games");
            return user;
        }

        protected static void Entered() => Until(() => Icons.Length == 4 && StaticData.baseUser.userId == StaticData.user.userId);

        protected static void Click(string name) => Find<Button>(name).onClick.Invoke();

        protected static void Leave()
        {
            Click("btnLogout");
            Click("btnRight");
            Until(() => Host.SceneName == "Login");
        }

        protected Account AccountOf(UserInfo user)
        {
            lock (Server.Gate) return Server.Accounts.First(a => a.UserId == user.userId);
        }

        protected bool InLobby(UserInfo user) => Server.Sessions("InitZone").Any(s => s.Account?.UserId == user.userId);
    }

    public class LobbyTests : LobbyTest
    {
        [Fact]
        public void EnterLobby()
        {
            UserInfo user = Enter(guest: true);
            Entered();
            Assert.Equal(new[] { "Diamond", "HoaQua", "AiCap", "TaiXiu" }, Icons.Select(i => i.Config.name));
            Assert.Equal("diamond-scene", Icons[0].url);
            BasePlayer player = Hud.Avatar.GetComponentInChildren<BasePlayer>();
            Until(() => player.txtCash.text == "100,000" && player.DisplayName == "nguoichoi1");
            Until(() => Host.Objects.Where(o => o.name.StartsWith("ModalLoading")).All(o => !o.activeSelf));
            Assert.True(Hud.objBeforeLogin.activeSelf);
            Assert.Contains(Server.Received, h => h.What == "UPDATE_USER_VAR_FROM_CACHE" && h.Body.Contains("android"));

            StaticData.user.gameLoginCode = null;
            Host.LoadScene("Games");
            Until(() => Host.SceneName == "Login");
        }

        [Fact]
        public void Logout()
        {
            UserInfo user = Enter();
            Entered();
            Click("btnLogout");
            Assert.Equal("Bạn muốn đăng xuất tài khoản?", DialogText());
            Click("btnRight");
            Until(() => Host.SceneName == "Login" && !InLobby(user));
            Assert.Empty(StaticData.user.accessToken);
            Assert.Equal("1", UserData.GetString("is_login_play_now"));
            Assert.False(Hud.Avatar.activeSelf);
        }

        [Fact]
        public void LostConnection()
        {
            foreach ((string reason, string text) in new[] { ("idle", "không thực hiện thao tác nào"), ("kick", "đăng nhập vào hệ thống trên thiết bị khác"), ("shutdown", "vui lòng thử đăng nhập lại") })
            {
                UserInfo user = Enter();
                Entered();
                Server.Sessions("InitZone").Single(s => s.Account.UserId == user.userId).Drop(reason);
                Until(() => DialogText()?.Contains(text) == true);
                Click("btnRight");
                Until(() => Host.SceneName == "Login");
            }
        }

        [Fact]
        public void LoginRetry()
        {
            UserInfo user = Enter(before: u => u.gameLoginCode = "sai-ma");
            Entered();
            Assert.Contains(Server.Received, h => h.What == "user/request-glc" && h.Body.Contains(user.userId));
            Leave();
            Until(() => !InLobby(user));

            SmartFox other = new SmartFox();
            bool otherIn = false;
            Enter(before: u =>
            {
                ISFSObject data = SFSObject.NewInstance();
                data.PutUtfString(Params.LOGIN_CODE, u.gameLoginCode);
                other.AddEventListener(SFSEvent.CONNECTION, e => other.Send(new LoginRequest(u.userId, "", "InitZone", data)));
                other.AddEventListener(SFSEvent.LOGIN, e => otherIn = true);
                other.Connect(new ConfigData { Host = u.gameHost, Port = Config.SFS_DEFAULT_TCP_PORT, Zone = "InitZone" });
                Until(() => { other.ProcessEvents(); return otherIn; });
            });
            Until(() => DialogText()?.Contains("đã đăng nhập vào hệ thống trên thiết bị khác") == true);
            Assert.Equal(2, Server.Received.Count(h => h.What == "user/request-glc"));
            Click("btnRight");
            Until(() => Host.SceneName == "Login");
            other.Disconnect();

            Enter(guest: true, name: "khach", before: u =>
            {
                u.gameLoginCode = "sai-ma";
                lock (Server.Gate) Server.Accounts.Single(a => a.UserId == u.userId).AccessToken = null;
            });
            Entered();
            Assert.Contains(Server.Received, h => h.What == "user/login-by-device");
        }

        [Fact]
        public void PlayerCashPush()
        {
            UserInfo user = Enter();
            Entered();
            BasePlayer player = Hud.Avatar.GetComponentInChildren<BasePlayer>();
            Until(() => player.txtCash.text == "100,000");
            lock (Server.Gate) Server.ChangeCash(AccountOf(user), 25000, "Bạn được tặng 25,000 Xèng.");
            Until(() => player.txtCash.text == "125,000" && DialogText() == "Bạn được tặng 25,000 Xèng.");
            Assert.Equal(125000, StaticData.baseUser.balances.RUB);
        }
    }
}
