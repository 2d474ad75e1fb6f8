/*
 * Drives the client from its Login scene into the Games lobby and checks what the lobby shows and
 * what the server receives. LobbyTest.Enter signs in through the name and password form when no
 * HUD exists yet, and through play now otherwise. It remembers the user it returned, so the next
 * call waits for a different one. Entered then waits until the lobby is filled, and Leave confirms
 * the logout back to Login. AccountOf reads the server's accounts under Server.Gate, and InLobby
 * reads the server's InitZone sessions. The tests chain these calls: enter, check, leave or lose
 * the connection, then enter again.
 */
using System;
using System.Linq;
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
using Xunit;

namespace Tests
{
    // The lobby entered from the Login screen as a player does it.
    public abstract class LobbyTest : GameTest
    {
        /// <summary>
        /// Holds the user object the last Enter returned. The next Enter waits until
        /// StaticData.user is a different object, so the user left over from before a logout is
        /// never taken as the new sign-in.
        /// </summary>
        private UserInfo entered;

        protected static HUDCanvas Hud => HUDCanvas.Instance;
        /// <summary>
        /// Reads each child of PanelGameList as its GameIcon, in child order; EnterLobby expects
        /// exactly four.
        /// </summary>
        protected static GameIcon[] Icons => Find("PanelGameList").transform.Cast<Transform>().Select(t => t.GetComponent<GameIcon>()).ToArray();

        // The first time, the boot (quiet: auto login with nobody remembered), then a seeded player's name and password
        // in the form, or play now for the device's guest; back at Login from the lobby, play now.
        // before sees the signed-in user ahead of the Games scene.
        protected UserInfo Enter(bool guest = false, string name = "nguoichoi1", Action<UserInfo> before = null)
        {
            // With no HUD yet, this is the first entry and the form is used. Once a HUD exists,
            // the else branch presses play now even when guest is false, and name is then ignored.
            if (HUDCanvas.Instance == null && !guest)
            {
                OpenLogin();
                // The account is seeded with the same password the form types, so the sign-in
                // matches it.
                Seed(name, "matkhau");
                Type("txtUserNameLogin", name);
                Type("txtPasswordLogin", "matkhau");
                Click("btnLogin");
            }
            else
            {
                if (HUDCanvas.Instance == null)
                {
                    OpenLogin();
                }
                Click("btnPlayNow");
            }
            // Both parts matter: the user must differ from the last one entered and must carry a
            // non-empty access token, which Logout shows is emptied on sign-out.
            Until(() => StaticData.user != entered && !string.IsNullOrEmpty(StaticData.user.accessToken));
            // Runs after sign-in but before the Games scene, so a test can change the server
            // account or the login code before the lobby uses them.
            before?.Invoke(StaticData.user);
            Until(() => Host.SceneName == "Games");
            return entered = StaticData.user;
        }

        /// <summary>
        /// The lobby counts as ready once four game icons show and the base user's id matches the
        /// signed-in user's id.
        /// </summary>
        protected static void Entered() => Until(() => Icons.Length == 4 && StaticData.baseUser.userId == StaticData.user.userId);

        protected static void Leave()
        {
            // Logout first asks for confirmation, and btnRight accepts it.
            Click("btnLogout");
            Click("btnRight");
            Until(() => Host.SceneName == "Login");
        }

        protected Account AccountOf(UserInfo user)
        {
            // First throws if the user has no server account.
            lock (Server.Gate) return Server.Accounts.First(a => a.UserId == user.userId);
        }

        /// <summary>
        /// Only InitZone sessions count. A session's Account may be null, hence the
        /// null-conditional.
        /// </summary>
        protected bool InLobby(UserInfo user) => Server.Sessions("InitZone").Any(s => s.Account?.UserId == user.userId);
    }

    public class LobbyTests : LobbyTest
    {
        [Fact]
        public void EnterLobby()
        {
            Enter(guest: true);
            Entered();
            // The lobby lists exactly these four game configs, in this order.
            Assert.Equal(new[] { "Diamond", "HoaQua", "AiCap", "TaiXiu" }, Icons.Select(i => i.Config.name));
            Assert.Equal("diamond-scene", Icons[0].url);
            BasePlayer player = Hud.Avatar.GetComponentInChildren<BasePlayer>();
            // A guest starts with 100,000 and uses the device model as its display name.
            Until(() => player.txtCash.text == "100,000" && player.DisplayName == SystemInfo.deviceModel);
            Until(() => Host.Objects.Where(o => o.name.StartsWith("ModalLoading")).All(o => !o.activeSelf));
            Assert.True(Hud.objBeforeLogin.activeSelf);
            // The client reports its cached user variables with a body containing android.
            Assert.Contains(Server.Received, h => h.What == "UPDATE_USER_VAR_FROM_CACHE" && h.Body.Contains("android"));
            Until(() => Hud.PanelTopHu.childCount == 4);
            // Opening a game from a top-jackpot item and accepting with btnRight leads back to
            // Login.
            Hud.PanelTopHu.GetComponentInChildren<TopHuItem>().btnGame.onClick.Invoke();
            Click("btnRight");
            Until(() => Host.SceneName == "Login");
            // After a one-second wait there is still only one guest login, so landing on Login
            // this way does not sign in again.
            Host.Run(1);
            Assert.Single(Server.Received, h => h.What == "user/login-guest");
            Click("btnPlayNow");
            Until(() => Host.SceneName == "Games");

            // Without a game login code, loading Games sends the client back to Login.
            StaticData.user.gameLoginCode = null;
            Host.LoadScene("Games");
            Until(() => Host.SceneName == "Login");
        }

        [Fact]
        public void Logout()
        {
            // The cash is changed between sign-in and the lobby, so the lobby must show 250,000
            // rather than the seeded value.
            UserInfo user = Enter(before: u => AccountOf(u).Cash = 250000);
            Entered();
            BasePlayer player = Hud.Avatar.GetComponent<BasePlayer>();
            Until(() => player.txtCash.text == "250,000");
            Click("btnLogout");
            Assert.Equal("Bạn muốn đăng xuất tài khoản?", DialogText());
            Click("btnRight");
            // Reaching Login is not enough: the server must also have dropped this user's InitZone
            // session.
            Until(() => Host.SceneName == "Login" && !InLobby(user));
            // The old user object still exists, but its token has been emptied.
            Assert.Empty(user.accessToken);
            Assert.False(Hud.Avatar.activeSelf);
            Host.Run(1);
            // An explicit logout is not followed by an automatic sign-in: the only login request
            // within a second is the first one.
            Assert.Single(Server.Received, h => h.What.StartsWith("user/login"));

            // The later guest entry reuses the same avatar widget, which must switch to the
            // guest's name and 100,000.
            Enter(guest: true);
            Entered();
            Until(() => player.DisplayName == SystemInfo.deviceModel && player.txtCash.text == "100,000");
            Assert.True(Hud.Avatar.activeSelf);
            Assert.Equal("1", UserData.GetString("is_login_play_now"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void LostConnection()
        {
            // Each server drop reason is paired with a fragment of the dialog the client must
            // show. After the first round a HUD exists, so every Enter uses play now.
            foreach ((string reason, string text) in new[] { ("idle", "không thực hiện thao tác nào"), ("kick", "đăng nhập vào hệ thống trên thiết bị khác"), ("shutdown", "vui lòng thử đăng nhập lại") })
            {
                UserInfo user = Enter(guest: true);
                Entered();
                // Single throws unless exactly one InitZone session belongs to this user.
                Server.Sessions("InitZone").Single(s => s.Account.UserId == user.userId).Drop(reason);
                Until(() => DialogText()?.Contains(text) == true);
                Click("btnRight");
                Until(() => Host.SceneName == "Login");
            }
        }

        [Fact]
        public void LoginRetry()
        {
            // A wrong login code does not block entry: the client sends user/request-glc with its
            // user id and still reaches the lobby.
            UserInfo user = Enter(before: u => u.gameLoginCode = "sai-ma");
            Entered();
            Assert.Contains(Server.Received, h => h.What == "user/request-glc" && h.Body.Contains(user.userId));
            Leave();
            Until(() => !InLobby(user));

            // A second SmartFox client signs in with the guest's login code before the guest's own
            // client reaches the lobby. The guest's client then shows the
            // signed-in-on-another-device dialog.
            SmartFox other = new SmartFox();
            bool otherIn = false;
            Enter(guest: true, before: u =>
            {
                ISFSObject data = SFSObject.NewInstance();
                data.PutUtfString(Params.LOGIN_CODE, u.gameLoginCode);
                other.AddEventListener(SFSEvent.CONNECTION, e => other.Send(new LoginRequest(u.userId, "", "InitZone", data)));
                other.AddEventListener(SFSEvent.LOGIN, e => otherIn = true);
                other.Connect(new ConfigData { Host = u.gameHost, Port = Config.SFS_DEFAULT_TCP_PORT, Zone = "InitZone" });
                // The second client is only pumped here, so ProcessEvents runs inside the
                // condition until its LOGIN handler sets otherIn.
                Until(() => { other.ProcessEvents(); return otherIn; });
            });
            Until(() => DialogText()?.Contains("đã đăng nhập vào hệ thống trên thiết bị khác") == true);
            Assert.Equal(2, Server.Received.Count(h => h.What == "user/request-glc"));
            Click("btnRight");
            Until(() => Host.SceneName == "Login");
            other.Disconnect();

            // With a wrong code and the server account's access token removed, the client signs in
            // by device instead.
            Enter(guest: true, before: u =>
            {
                u.gameLoginCode = "sai-ma";
                lock (Server.Gate) Server.Accounts.Single(a => a.UserId == u.userId).AccessToken = null;
            });
            Entered();
            Assert.Contains(Server.Received, h => h.What == "user/login-by-device");

            Leave();
            // With a wrong code and a different server signing key, sign-in ends in the invalid
            // signature dialog, and no loading modal stays open.
            Enter(guest: true, before: u =>
            {
                u.gameLoginCode = "sai-ma";
                lock (Server.Gate) Server.Settings.SecretKey = "khoa-khac";
            });
            Until(() => DialogText() == "Chữ ký không hợp lệ");
            Assert.DoesNotContain(Host.Objects, o => o.name.StartsWith("ModalLoading") && o.activeSelf);
            Click("btnRight");
            Until(() => Host.SceneName == "Login");
        }
    }
}
