/*
 * Exercises the profile and VIP panels in the lobby HUD against the in-process test server. SignIn
 * registers an account through Enter and sets its VIP points while holding Server.Gate, then
 * caches both HUD controllers. Open toggles a panel off and on so its enable logic runs again, and
 * waits on a readiness predicate. Each test presses buttons by name through Click. It checks the
 * rendered text and also the server-side Account, which is read and written only under
 * Server.Gate.
 */
using System;
using System.Linq;
using GameServer;
using Syrevia;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ProfileTests : LobbyTest
    {
        /// <summary>
        /// Set by SignIn and null until it runs; every test calls SignIn before touching either
        /// panel.
        /// </summary>
        private PlayerInfoController info;
        private VIPController vip;

        // A registered player in the lobby, the two panels in its HUD.
        private Account SignIn(double vipPoints = 0)
        {
            // Assigned by the before callback, so the returned value depends on Enter having
            // invoked it.
            Account account = null;
            Enter(name: "vuaxeng88", before: user =>
            {
                // Server-side accounts are read or written only while holding Server.Gate, here
                // and in every test below.
                lock (Server.Gate)
                {
                    account = AccountOf(user);
                    // Set inside the callback given as before, ahead of Entered(), so the points
                    // are on the account before the test opens the VIP panel.
                    account.VipPoints = vipPoints;
                }
            });
            Entered();
            // Passing true includes inactive children, so the controllers are found while the
            // panels are still hidden.
            info = HUDCanvas.Instance.GetComponentInChildren<PlayerInfoController>(true);
            vip = HUDCanvas.Instance.GetComponentInChildren<VIPController>(true);
            return account;
        }

        private void Open(GameObject panel, Func<bool> loaded)
        {
            // Deactivating first makes SetActive(true) a real transition even when the panel is
            // already open, so Unity calls OnEnable again and the panel reloads its data.
            panel.SetActive(false);
            panel.SetActive(true);
            Until(loaded);
        }

        private static void Click(Component parent, string button)
        {
            // First throws if no button has that name; inactive buttons are included, so hidden
            // forms can be driven too.
            parent.GetComponentsInChildren<Button>(true).First(b => b.name == button).onClick.Invoke();
        }

        [Fact]
        public void ProfileShowsThePlayerRecord()
        {
            Account account = SignIn();
            // The first open waits for the empty record to be shown, so the plays recorded next
            // are not yet reflected.
            Open(info.gameObject, () => info.max_win.text == "0 Xu");
            lock (Server.Gate)
            {
                // The third arguments sum to 7,500,000, which the panel must show as 2 Giờ 5 Phút,
                // i.e. 125 minutes of milliseconds; one win in two plays gives 50.0%, and 25,000
                // becomes max_win.
                Server.RecordPlay(account, 1000000, 25000, 3600000);
                Server.RecordPlay(account, 500000, 0, 3900000);
            }
            BasePlayer player = HUDCanvas.Instance.Avatar.GetComponent<BasePlayer>();
            // A fresh sprite and cash string on the HUD player let the panel's copies be checked
            // by identity and by exact text.
            player.imgAvatar.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            player.txtCash.text = "100,000";
            // Besides the name, this waits for the open animation to settle at unit scale.
            Open(info.gameObject, () => info.txt_name.text.Length > 0 && info.goMainBackground.transform.localScale == Vector3.one);
            Assert.Same(player.imgAvatar.sprite, info.img_avatar_a.sprite);
            Assert.Equal("100,000", info.txt_Money.text);
            Assert.Equal(new[] { "2", StaticData.user.userId, "", "2 Giờ 5 Phút", "50.0%", "25,000 Sao", "vuaxeng88" },
                new[] { info.txt_Vip, info.txt_UID, info.txt_phone, info.total_time_play, info.win_percent, info.max_win, info.txt_name }.Select(t => t.text));
            // The update button is visible while the account has no phone number.
            Assert.True(info.btnUpdate.activeSelf);

            // Port 1 on loopback refuses the connection, so reopening must end in the
            // connection-error dialog.
            Config.URL_MAIN_API = "http://127.0.0.1:1/";
            Open(info.gameObject, () => UnityEngine.Object.FindObjectOfType<ModalDialog>()?.txtTitle.text == "LỖI KẾT NỐI");
        }

        [Fact]
        public void ChangePasswordRefusals()
        {
            SignIn();
            Open(info.gameObject, () => info.txt_name.text.Length > 0);
            // btnChangePass opens the change-password form; btnChangPass, used below, submits it.
            Click(info, "btnChangePass");
            (string old, string fresh, string retype, string dialog)[] tries =
            {
                ("matkhau", "", "", "Vui lòng kiểm tra lại thông tin!!!"),
                ("matkhau", "matkhau2", "matkhau3", "Mật khẩu xác nhận không chính xác!!!"),
                ("sai", "matkhau2", "matkhau2", "Mật khẩu không chính xác.Vui lòng kiểm tra lại!!!")
            };
            foreach (var t in tries)
            {
                // Each attempt waits for the submit button to be re-enabled after the previous
                // reply.
                Until(() => info.btnChangPass.interactable);
                (info.txtOldPass.text, info.txtNewPass.text, info.txtRetypePass.text) = (t.old, t.fresh, t.retype);
                Click(info, "btnChangPass");
                // The click disables submit at once, before any reply arrives.
                Assert.False(info.btnChangPass.interactable);
                Until(() => DialogText() == t.dialog);
            }
            lock (Server.Gate)
            {
                // None of the three refused attempts may change the stored hash.
                Assert.Equal(Util.CalculateMD5Hash("matkhau"), Server.Accounts.Single().PasswordMd5);
            }
        }

        [Fact]
        public void ChangePassword()
        {
            SignIn();
            Open(info.gameObject, () => info.txt_name.text.Length > 0);
            // Text typed before the form opens must be cleared by opening it.
            info.txtOldPass.text = "cu";
            Click(info, "btnChangePass");
            Assert.True(info.ChangePassPanel.activeSelf);
            Assert.Equal("", info.txtOldPass.text);
            (info.txtOldPass.text, info.txtNewPass.text, info.txtRetypePass.text) = ("matkhau", "matkhau2", "matkhau2");
            Click(info, "btnChangPass");
            Until(() => DialogText() == "Đổi mật khẩu thành công!!!");
            Assert.Equal(new[] { "", "", "" }, new[] { info.txtOldPass.text, info.txtNewPass.text, info.txtRetypePass.text });
            // A successful change also turns auto-login off.
            Assert.Equal("0", UserData.GetString("auto_login"));
            lock (Server.Gate)
            {
                Assert.Equal(Util.CalculateMD5Hash("matkhau2"), Server.Accounts.Single().PasswordMd5);
            }
        }

        [Fact]
        public void UpdatePhoneNumber()
        {
            SignIn();
            Open(info.gameObject, () => info.txt_name.text.Length > 0);
            Click(info, "btnUpdate");
            // Six digits are rejected locally: an inline Notify message, not a dialog.
            info.txtPhone.text = "091234";
            Click(info, "btnCapNhat");
            Assert.True(info.Notify.gameObject.activeSelf);
            Assert.Equal("Vui lòng kiểm tra lại số điện thoại!!", info.Notify.text);
            info.txtPhone.text = "0912345678";
            Click(info, "btnCapNhat");
            Until(() => DialogText() == "Cập nhật số điện thoại thành công!!!");
            // A successful update closes the profile panel.
            Assert.False(info.gameObject.activeSelf);
            Open(info.gameObject, () => info.txt_phone.text == "0912345678");
            // Once a phone number is stored the update button is hidden.
            Assert.False(info.btnUpdate.activeSelf);
        }

        [Fact]
        public void PanelsOpenAndClose()
        {
            SignIn();
            Open(info.gameObject, () => info.txt_name.text.Length > 0);
            Assert.True(info.objButtonTab.activeSelf);
            Click(info, "btnGiftCode");
            Assert.True(info.GiftCodePanel.activeSelf);
            // Without the true flag only active buttons are searched.
            info.GiftCodePanel.GetComponentsInChildren<Button>().First(b => b.name == "btnClose").onClick.Invoke();
            Assert.False(info.GiftCodePanel.activeSelf);
        }

        [Fact]
        public void VipProgressAndLevels()
        {
            SignIn(1500);
            // Waits until all five VIP level items exist.
            Open(vip.gameObject, () => vip.vipDetails.text.Length > 0 && vip.ListItem.childCount == 5);
            Assert.Equal(new[] { "2", "2", "(1500/5000)", "vuaxeng88" },
                new[] { vip.txt_Vip_inside, vip.txt_Vip_outside, vip.vipDetails, vip.Username_inside }.Select(t => t.text));
            // 1500 of 5000 points gives a fill of 0.3, compared to three decimal places.
            Assert.Equal(0.3f, vip._percent.fillAmount, 3);
            ItemVip third = vip.ListItem.GetChild(2).GetComponent<ItemVip>();
            Assert.Equal("level3", third.imgVip.sprite.name);
            // The third level needs 5,000, so with 1,500 points the shortfall is 3,500.
            Assert.Equal(new[] { "Điểm VIP cần đạt: 5,000", "Đổi 1 điểm VIP được 150 Xu", "Bạn còn thiếu 3,500 điểm" },
                new[] { third.txtDes1.text, third.txtDes2.text, third.txtDes3.text });
        }

        [Fact]
        public void ExchangeVipPointsRefusals()
        {
            Account account = SignIn();
            Open(vip.gameObject, () => vip.vipDetails.text == "(0/100)");
            Click(vip, "btnUp");
            // With zero points the exchange is refused before the typed amount matters.
            Assert.Equal("Điểm VIP của bạn không đủ để thực hiện giao dịch", DialogText());
            lock (Server.Gate)
            {
                account.VipPoints = 1500;
            }
            Open(vip.gameObject, () => vip.vipDetails.text == "(1500/5000)");
            // Zero is not a positive amount and 2000 exceeds the 1500 held; both get the same
            // refusal.
            foreach (string points in new[] { "0", "2000" })
            {
                // Closing the dialog first proves that the next click opened it again.
                ModalDialogInstance.Instance.Close();
                vip.txtVipPoint.text = points;
                Click(vip, "btnUp");
                Assert.Equal("Bạn cần nhập điểm VIP trao đổi hợp lệ!", DialogText());
                Assert.True(ModalDialogInstance.Instance.gameObject.activeSelf);
            }
            // Refusals are decided on the client; no exchange request reaches the server.
            Assert.DoesNotContain(Server.Received, h => h.What == "user/exchange-vip-points");
        }

        [Fact]
        public void ExchangeVipPoints()
        {
            Account account = SignIn(1500);
            Open(vip.gameObject, () => vip.vipDetails.text == "(1500/5000)");
            vip.txtVipPoint.text = "500";
            Click(vip, "btnUp");
            // 1500 minus the 500 exchanged leaves 1000.
            Until(() => DialogText() == "Đổi điểm VIP thành công" && vip.vipDetails.text == "(1000/5000)");
            lock (Server.Gate)
            {
                Assert.Equal(1000, account.VipPoints);
                // The server credits 120 cash per point, 60,000 for 500.
                Assert.Equal(Server.Settings.StartingCash + 500 * 120, account.Cash);
            }
            BasePlayer player = HUDCanvas.Instance.Avatar.GetComponent<BasePlayer>();
            // A 160,000 display after a 60,000 credit means the account started with 100,000.
            Until(() => player.txtCash.text == "160,000");
            Assert.Equal(160000, StaticData.baseUser.balances.RUB);
        }
    }
}
