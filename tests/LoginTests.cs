/*
 * Exercises the Login scene end to end against the test server. The tests cover guest play now,
 * name and password sign-in, and the local form checks on both the sign-in and register panels.
 * They also cover registering, Facebook sign-in with its display name prompt, auto login from
 * remembered prefs, the forgot-password hotline, and sliding between the two panels. Each test
 * opens the scene, acts on named controls, and then checks the dialog, the requests the server
 * received (through Hits) and the saved UserData keys. AssertSignedInAs checks that the client's
 * user matches the server account, read under Server.Gate.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Facebook.Unity;
using GameServer;
using Scripts.Network;
using Sfs2X;
using Syrevia;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LoginTests : GameTest
    {
        /// <summary>
        /// Title of the shared modal dialog, checked together with DialogText for refusals.
        /// </summary>
        private static string Title() => ModalDialogInstance.Instance.txtTitle.text;

        /// <summary>
        /// Waits on AutoFade's level name rather than on Host.SceneName.
        /// </summary>
        private static void UntilGames() => Until(() => AutoFade.GetLevelName() == "Games");

        /// <summary>
        /// Requests the server received on one path, in arrival order; the Facebook test indexes
        /// the second one.
        /// </summary>
        private Hit[] Hits(string path) => Server.Received.Where(h => h.What == path).ToArray();

        private void AssertSignedInAs(Account account)
        {
            // The id, access token and login code are all compared inside one lock, so they are
            // read from the same state of the account.
            lock (Server.Gate)
            {
                Assert.Equal(account.UserId, StaticData.user.userId);
                Assert.Equal(account.AccessToken, StaticData.user.accessToken);
                Assert.Equal(account.LoginCode, StaticData.user.gameLoginCode);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PlayNowSignsInAsGuest(bool byButton)
        {
            // With byButton false nothing is pressed, so the guest sign-in must come from opening
            // the scene alone; with true, the test presses play now.
            OpenLogin(byButton);
            if (byButton)
            {
                Click("btnPlayNow");
            }
            UntilGames();
            Assert.Single(Hits("user/login-guest"));
            Account guest;
            lock (Server.Gate)
            {
                // Guest accounts are found by the device's unique id; Single fails unless there is
                // exactly one.
                guest = Server.Accounts.Single(a => a.DeviceId == SystemInfo.deviceUniqueIdentifier);
            }
            Assert.Equal(SystemInfo.deviceModel, guest.DisplayName);
            AssertSignedInAs(guest);
            Assert.True(UserData.GetBool("is_login_play_now"));
        }

        [Fact]
        public void SignInWithNameAndPassword()
        {
            Account account = Seed("nguoichoi1", "matkhau1");
            OpenLogin();
            Type("txtUserNameLogin", "nguoichoi1");
            // The wrong password comes first, so the retry checks that a refusal leaves the form
            // usable.
            Type("txtPasswordLogin", "saimatkhau");
            Click("btnLogin");
            Until(() => DialogText() == "Tên đăng nhập hoặc mật khẩu không đúng");
            Assert.Equal("LỖI ĐĂNG NHẬP", Title());
            // No loading modal may stay open after a refusal.
            Assert.DoesNotContain(Host.Objects, o => o.name.StartsWith("ModalLoading") && o.activeSelf);
            // Only the password is retyped; the name stays in its field.
            Type("txtPasswordLogin", "matkhau1");
            Click("btnLogin");
            UntilGames();
            AssertSignedInAs(account);
            // A successful name sign-in saves the name, the password and auto_login, and leaves
            // the play-now flag false.
            Assert.Equal("nguoichoi1", UserData.GetString("uname"));
            Assert.Equal("matkhau1", UserData.GetString("password"));
            Assert.True(UserData.GetBool("auto_login"));
            Assert.False(UserData.GetBool("is_login_play_now"));
        }

        [Fact]
        public void FormChecksRefuse()
        {
            OpenLogin();
            // Each row has one fault (empty name, empty password, or a name with a space), and
            // each is refused under the sign-in error title.
            foreach ((string name, string password, string message) in new[]
            {
                ("", "matkhau1", "Hãy điền tên đăng nhập!"),
                ("nguoichoi1", "", "Hãy điền mật khẩu!"),
                ("nguoi choi", "matkhau1", "Tên đăng nhập không hợp lệ")
            })
            {
                Type("txtUserNameLogin", name);
                Type("txtPasswordLogin", password);
                Click("btnLogin");
                Assert.Equal(("LỖI ĐĂNG NHẬP", message), (Title(), DialogText()));
            }
            Click("btnShowRegister");
            // The captcha is four characters long. The same value serves every register row,
            // because refusals do not change it.
            string captcha = Find<Text>("txtCaptcha").text;
            Assert.Equal(4, captcha.Length);
            // Each register row breaks one rule: name present, name at least six characters,
            // password present, password at least six characters, confirmation present and equal,
            // no spaces in name or password, and code present and correct.
            foreach ((string name, string password, string confirm, string code, string message) in new[]
            {
                ("", "matkhau1", "matkhau1", captcha, "Hãy điền tên đăng nhập!"),
                ("nguoi", "matkhau1", "matkhau1", captcha, "Tên đăng nhập phải dài ít nhất 6 ký tự!"),
                ("nguoimoi1", "", "", captcha, "Hãy điền mật khẩu!"),
                ("nguoimoi1", "mat", "mat", captcha, "Mật khẩu phải dài ít nhất 6 ký tự!"),
                ("nguoimoi1", "matkhau1", "", captcha, "Hãy xác nhận lại mật khẩu!"),
                ("nguoimoi1", "matkhau1", "matkhau2", captcha, "Mật khẩu xác nhận không chính xác!"),
                ("nguoi moi", "matkhau1", "matkhau1", captcha, "Tên đăng ký không được chứa các ký tự đặc biệt!"),
                ("nguoimoi1", "mat khau", "mat khau", captcha, "Mật khẩu không được chứa các ký tự đặc biệt!"),
                ("nguoimoi1", "matkhau1", "matkhau1", "", "Hãy nhập chuỗi xác minh!"),
                ("nguoimoi1", "matkhau1", "matkhau1", "0000", "Chuỗi xác minh không chính xác!")
            })
            {
                Type("txtUserNameRegist", name);
                Type("txtPasswordRegist", password);
                Type("txtPasswordRegistConfirm", confirm);
                Type("txtCaptchaInput", code);
                Click("btnRegist");
                Assert.Equal(("LỖI ĐĂNG KÝ", message), (Title(), DialogText()));
            }
            Assert.Equal(captcha, Find<Text>("txtCaptcha").text);
            // Dismissing the dialog with btnRight draws a new captcha.
            ModalDialogInstance.Instance.btnRight.onClick.Invoke();
            Assert.NotEqual(captcha, Find<Text>("txtCaptcha").text);
            Host.Run(0.5);
            // Every refusal is local: half a second later the server has received no user/
            // request.
            Assert.DoesNotContain(Server.Received, h => h.What.StartsWith("user/"));
        }

        [Fact]
        public void RegisterNewAccount()
        {
            // Seeding this name first makes the first registration hit the duplicate-name error.
            Seed("nguoicu01", "matkhau1");
            OpenLogin();
            Click("btnShowRegister");
            Type("txtUserNameRegist", "nguoicu01");
            Type("txtPasswordRegist", "matkhau1");
            Type("txtPasswordRegistConfirm", "matkhau1");
            Type("txtTel", "0987654321");
            // A lowercased captcha passes the code check, since the refusal that follows is about
            // the name.
            Type("txtCaptchaInput", Find<Text>("txtCaptcha").text.ToLower());
            Click("btnRegist");
            Until(() => DialogText() == "Tên đăng nhập đã tồn tại");
            // Dismissing the dialog draws a new captcha, so it is read again below.
            ModalDialogInstance.Instance.btnRight.onClick.Invoke();
            Type("txtUserNameRegist", "nguoimoi1");
            Type("txtCaptchaInput", Find<Text>("txtCaptcha").text);
            Click("btnRegist");
            UntilGames();
            Account account;
            lock (Server.Gate)
            {
                account = Server.Accounts.Single(a => a.Username == "nguoimoi1");
                // The server stores the password as its MD5 hash, along with the number typed into
                // txtTel.
                Assert.Equal((Util.CalculateMD5Hash("matkhau1"), "0987654321"), (account.PasswordMd5, account.PhoneNumber));
            }
            AssertSignedInAs(account);
            Assert.Equal("nguoimoi1", UserData.GetString("uname"));
        }

        [Fact]
        public void FacebookSignsInAndAsksDisplayName()
        {
            // Fake Facebook profile the client reads when btnFaceBook is clicked.
            FB.Profile = new FacebookProfile { Id = "1234567890", FirstName = "Lan", LastName = "Nguyễn", PictureUrl = "http://127.0.0.1/lan.png" };
            OpenLogin();
            Click("btnFaceBook");
            Assert.Equal("Bạn có muốn thay đổi tên hiển thị?", DialogText());
            // Accepting the prompt opens the panel for a new display name, and an empty name is
            // refused.
            ModalDialogInstance.Instance.btnRight.onClick.Invoke();
            Assert.True(Find("fbChangeNamePanel").activeSelf);
            Click("btnOkNameFB");
            Assert.Equal("Hãy điền tên hiển thị!", DialogText());
            Type("inputNameFB", "Lan Mới");
            Click("btnOkNameFB");
            UntilGames();
            // The sign-in body carries the social id, the chosen name and the profile picture URL.
            JsonNode post = JsonNode.Parse(Assert.Single(Hits("user/login-by-facebook")).Body);
            Assert.Equal(("1234567890", "Lan Mới", "http://127.0.0.1/lan.png"), ((string)post["fbSocialId"], (string)post["fbDisplayName"], (string)post["fbAvatar"]));
            Account account;
            lock (Server.Gate)
            {
                account = Server.Accounts.Single(a => a.FbSocialId == "1234567890");
            }
            AssertSignedInAs(account);
            Assert.Equal(("Lan Mới", "http://127.0.0.1/lan.png"), (StaticData.SOCIAL_DISP_NAME, StaticData.URL_AVATAR));
            Assert.True(UserData.GetBool("is_login_fb"));
            Until(() => Host.SceneName == "Games" && HUDCanvas.Instance.Avatar.GetComponent<BasePlayer>().DisplayName == "Lan Mới");

            SmartFox lobby = ConnectionManager.Connection;
            // Loading Login and then dropping the old lobby connection brings the same prompt
            // back.
            Host.LoadScene("Login");
            lobby.Disconnect();
            Until(() => DialogText() == "Bạn có muốn thay đổi tên hiển thị?");
            // Declining with btnLeft signs in again under the profile's first and last name joined
            // by a space.
            ModalDialogInstance.Instance.btnLeft.onClick.Invoke();
            Until(() => Hits("user/login-by-facebook").Length == 2 && Host.SceneName == "Games");
            Assert.Equal("Lan Nguyễn", (string)JsonNode.Parse(Hits("user/login-by-facebook")[1].Body)["fbDisplayName"]);
            Assert.Empty(Hits("user/login-guest"));
        }

        [Fact]
        public void AutoLoginSignsInRememberedAccount()
        {
            Account account = Seed("nguoichoi1", "matkhau1");
            // A name and password remembered before the scene opens make it sign in on its own,
            // with exactly one user/login and no guest login.
            PlayerPrefs.SetString("uname", "nguoichoi1");
            PlayerPrefs.SetString("password", "matkhau1");
            OpenLogin();
            UntilGames();
            AssertSignedInAs(account);
            Assert.Single(Hits("user/login"));
            Assert.Empty(Hits("user/login-guest"));
        }

        [Fact]
        public void ForgotPasswordNamesContactPhone()
        {
            Server.Settings.HotLine = "0912345678";
            OpenLogin();
            // The hotline setting reaches the client as KW_CONTACT_PHONE, and the forgot-password
            // dialog quotes it.
            Until(() => Config.KW_CONTACT_PHONE == "0912345678");
            Click("btnForgotPassword");
            Assert.Equal("Hãy liên lạc tới số 0912345678 của hệ thống chăm sóc khách hàng để được hỗ trợ!", DialogText());
        }

        [Fact]
        public void FormsSlideBetweenSignInAndRegister()
        {
            OpenLogin();
            GameObject panelLogin = Find("panelLogin"), panelRegister = Find("panelRegister");
            Click("btnShowRegister");
            // The register panel starts at x 120 and slides until it sits where the login panel
            // is; then only the register panel is active.
            Assert.Equal(120f, panelRegister.transform.position.x);
            Until(() => panelRegister.transform.position == panelLogin.transform.position);
            Assert.Equal((false, true), (panelLogin.activeSelf, panelRegister.activeSelf));
            Click("btnShowLogin");
            // Going back, the login panel turns active only after a delay. Once it does, the
            // register panel is inactive and back at x 20.
            Assert.False(panelLogin.activeSelf);
            Until(() => panelLogin.activeSelf);
            Assert.False(panelRegister.activeSelf);
            Assert.Equal(20f, panelRegister.transform.position.x);
        }
    }
}
