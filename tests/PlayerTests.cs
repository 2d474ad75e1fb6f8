/*
 * Checks the BasePlayer widget on the HUD avatar, in a scene built by Example.Hud.Build. xUnit
 * creates a new test class instance for each test, so the constructor registers and loads that
 * scene every time and takes the avatar's BasePlayer. Tests fill the widget from plain values,
 * from a SmartFox user and from another widget. They then check cash counting, avatar sprites and
 * downloads, the ready mark, seat fading and leaving, message bubbles and floating cash, and the
 * clicks that open user info and invites. Stars turns the star row into fill amounts for
 * comparison.
 */
using System.Collections.Generic;
using System.Linq;
using Scripts.Network;
using Sfs2X;
using Syrevia;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The player widget (Syrevia.BasePlayer) as the HUD's avatar is built, in a scene holding the HUD.
    public class PlayerTests : GameTest
    {
        private readonly BasePlayer player;

        public PlayerTests()
        {
            Host.RegisterScene("Hud", () => Example.Hud.Build());
            Host.LoadScene("Hud");
            player = HUDCanvas.Instance.Avatar.GetComponent<BasePlayer>();
        }

        /// <summary>
        /// The widget's first child holds the avatar and the ready mark; its second child is the
        /// invite button.
        /// </summary>
        private GameObject AvatarHolder => player.transform.GetChild(0).gameObject;
        private GameObject Invite => player.transform.GetChild(1).gameObject;

        /// <summary>
        /// Fill amount of the image under each star; for example, 4.25 stars gives 1, 1, 1, 1,
        /// 0.25.
        /// </summary>
        private static float[] Stars(BasePlayer p) =>
            p.StarHolder.transform.Cast<Transform>().Select(star => star.GetChild(0).GetComponent<Image>().fillAmount).ToArray();

        private static Sprite Art(string path) => Resources.Load<Sprite>(path);

        /// <summary>
        /// The cash text must end up matching Commons.GetFriendlyNumber for the value, even if it
        /// counts up first.
        /// </summary>
        private void CashShows(BasePlayer p, double cash) => Until(() => p.txtCash.text == Commons.GetFriendlyNumber(cash));

        [Fact]
        public void ShowsAPlayerFromValuesFromASmartFoxUserAndFromAnotherPlayer()
        {
            // Each row gives sex, vip level, star value, the expected vip sprite and the star
            // fills. Vip 0 uses the one-pixel sprite, and vip 1 with sex 2 uses the female vip
            // icon.
            foreach ((int sex, int vip, double stars, string icon, float[] fills) in new[]
            {
                (1, 0, 4.25, "Sprites/Background/1pixel", new[] { 1f, 1f, 1f, 1f, 0.25f }),
                (2, 1, 3, "Sprites/IconVip/icon_Vip_female/1", new[] { 1f, 1f, 1f, 0f, 0f })
            })
            {
                // The final argument true adds the ready mark, which is checked below.
                player.SetPlayerInfo("7", "teo", "Tèo Em Đẹp Trai Nhất Xóm Chợ", 5000, "res://02", sex, vip, stars, true);
                Assert.Same(Art(icon), player.imgVip.sprite);
                Assert.Equal(fills, Stars(player));
            }
            CashShows(player, 5000);
            Assert.Equal(("Tèo Em Đẹp Trai Nhất Xóm Chợ", "avatar_02"), (player.txtDisplayName.text, player.imgAvatar.sprite.name));
            // A display name too long for its box is shifted left to scroll.
            Assert.True(player.txtDisplayName.rectTransform.anchoredPosition.x < 0, "a long name scrolls");
            Assert.NotNull(AvatarHolder.transform.Find("readyState"));

            // The account values set here reach the widget through the SmartFox user.
            SmartFox sfs = LogIn("device-1", a => { a.CashS = 4200; a.Avatar = "res://04"; a.Sex = 1; a.Vip = 2; a.Star = 1.5; });
            // The currency code picks the coin sprite: KMS gives Silling, and RUB (set later)
            // gives Krao.
            player.CurrencyCode = "KMS";
            // Passing false removes the ready mark, and the short device name sits at x 0.
            player.SetPlayerInfo(sfs.MySelf, false);
            CashShows(player, 4200);
            Assert.Equal((sfs.MySelf.Name, "device-1", "avatar_04"), (player.UserID, player.txtDisplayName.text, player.imgAvatar.sprite.name));
            Assert.Equal(0f, player.txtDisplayName.rectTransform.anchoredPosition.x);
            Assert.Same(Art("Sprites/IconVip/icon_Vip_male/2"), player.imgVip.sprite);
            Assert.Same(Art("Sprites/Coins/Silling"), player.imgCurrency.sprite);
            // A value of 1.5 stars gives one full star and one half star.
            Assert.Equal(new[] { 1f, 0.5f, 0f, 0f, 0f }, Stars(player));
            Until(() => AvatarHolder.transform.Find("readyState") == null);

            BasePlayer seat = HUDCanvas.Instance.avataGame.GetComponent<BasePlayer>();
            // Copying from another widget carries over the id, name, avatar, vip sprite, stars and
            // cash.
            seat.SetPlayerInfo(player);
            CashShows(seat, 4200);
            Assert.Equal(new[] { player.UserID, "device-1", "avatar_04" }, new[] { seat.UserID, seat.txtDisplayName.text, seat.imgAvatar.sprite.name });
            Assert.Same(player.imgVip.sprite, seat.imgVip.sprite);
            Assert.Equal(Stars(player), Stars(seat));
            player.CurrencyCode = "RUB";
            Assert.Same(Art("Sprites/Coins/Krao"), player.imgCurrency.sprite);
        }

        [Fact]
        public void CashCountsUpFromTheOldValueToTheNewOne()
        {
            player.UserCash = 1000;
            CashShows(player, 1000);
            List<double> shown = new List<double>();
            // From 1000 to 91000, the text passes through values in between and never goes down.
            player.UserCash = 91000;
            Until(() =>
            {
                shown.Add(double.Parse(player.txtCash.text.Replace(",", "")));
                return shown.Last() == 91000;
            });
            Assert.Contains(shown, cash => cash > 1000 && cash < 91000);
            Assert.Equal(shown.OrderBy(cash => cash), shown);
        }

        [Fact]
        public void AvatarComesFromItsNameOrIsDownloadedWhileStillCurrent()
        {
            foreach (string avatar in new[] { "res://05", "5", "avatar_05" })
            {
                player.UserAvatar = string.Empty;
                Assert.Null(player.imgAvatar.sprite);
                player.UserAvatar = avatar;
                Assert.Equal("avatar_05", player.imgAvatar.sprite.name);
            }

            // A URL avatar is fetched from the server's avatar endpoint; the seeded user's picture
            // is 2 by 2 pixels.
            string url = Config.URL_MAIN_API + "user/avatar?userId=" + Seed("device-2", "matkhau").UserId;
            player.UserAvatar = url;
            Until(() => player.imgAvatar.sprite.name != "avatar_05");
            Assert.Equal(new[] { 2, 2 }, new[] { player.imgAvatar.sprite.texture.width, player.imgAvatar.sprite.texture.height });

            player.UserAvatar = url;
            player.UserAvatar = "res://03";
            Until(() => Server.Received.Count(hit => hit.What == "user/avatar") == 2);
            Host.Run(0.5);
            Assert.Equal("avatar_03", player.imgAvatar.sprite.name);
        }

        [Fact]
        public void ReadyStateAddsTheMarkOnceAndDimsTheAvatarWhenNotReady()
        {
            // Setting ready twice still leaves a single mark.
            player.IsReady = true;
            player.IsReady = true;
            Assert.Single(AvatarHolder.transform.Cast<Transform>(), child => child.name == "readyState");
            Assert.Equal(1f, player.imgAvatar.color.a);
            // Not ready dims the avatar to alpha 0.5, and the mark is removed afterwards.
            player.IsReady = false;
            Assert.Equal(0.5f, player.imgAvatar.color.a);
            Until(() => AvatarHolder.transform.Find("readyState") == null);
        }

        [Fact]
        public void ComingFadesTheAvatarInAndLeavingClearsTheSeatForTheInvite()
        {
            player.SetPlayerInfo("7", "teo", "Tèo", 3000, "res://02", 1, 2, 2, true);
            // Showing a seated player shows the avatar holder, hides the invite, and fades the
            // avatar up to alpha 1 through partial values.
            player.SetActive(true);
            Assert.True(AvatarHolder.activeSelf && !Invite.activeSelf);
            List<float> alphas = new List<float>();
            Until(() =>
            {
                alphas.Add(player.imgAvatar.color.a);
                return alphas.Last() == 1f;
            });
            Assert.Contains(alphas, alpha => alpha > 0f && alpha < 0.9f);

            // Leave empties the ids and name at once and resets the sprites and stars. It then
            // hides the holder and shows the invite, leaving alpha 0 and cash 0.
            player.Leave();
            Assert.Equal(new[] { "", "", "" }, new[] { player.UserID, player.UserName, player.txtDisplayName.text });
            Assert.Equal((null, Art("Sprites/Background/1pixel"), true), (player.imgAvatar.sprite, player.imgVip.sprite, AvatarHolder.activeSelf));
            Assert.Equal(new float[5], Stars(player));
            Until(() => !AvatarHolder.activeSelf && Invite.activeSelf);
            Assert.Equal(0f, player.imgAvatar.color.a);
            CashShows(player, 0);

            // Showing the seat again after Leave shows the holder and settles at alpha 0.5.
            player.SetActive(true);
            Assert.True(AvatarHolder.activeSelf && !Invite.activeSelf);
            Until(() => player.imgAvatar.color.a == 0.5f);
        }

        [Fact]
        public void AffectsShowTheStyledBubbleForFourSecondsAndFloatTheCash()
        {
            Image bubble = player.imgSelfMessage;
            Text text = bubble.GetComponentInChildren<Text>(true);
            // For each affect type: whether the bubble's frame is enabled, the font name, and the
            // frame sprite. NOTHING has no frame and uses the silver font.
            var styles = new[]
            {
                (PlayerAffectType.NOTHING, false, "SilverFont", null), (PlayerAffectType.WIN, true, "GoldenFont", "phao_hoa"),
                (PlayerAffectType.LOSE, true, "SilverFont", "may_mua"), (PlayerAffectType.EARN_CASH, true, "GoldenFont", "nang")
            };
            foreach ((PlayerAffectType type, bool framed, string font, string sprite) in styles)
            {
                player.ShowAffect("Chúc mừng " + type, type);
                Assert.True(bubble.gameObject.activeSelf);
                Assert.Equal(("Chúc mừng " + type, framed, font), (text.text, bubble.enabled, text.font.name));
                Assert.Equal(sprite, framed ? bubble.sprite.name : null);
            }
            // The bubble is still up after three seconds and gone within two more, so it lasts
            // about four seconds.
            Host.Run(3);
            Assert.True(bubble.gameObject.activeSelf);
            Until(() => !bubble.gameObject.activeSelf, 2);

            Transform messages = Find("MessageManager").transform;
            // Each cash change floats a signed, comma-grouped text that rises 45 units and is then
            // removed.
            player.ShowCashAffect(1500);
            player.ShowCashAffect(-700);
            Text[] floating = messages.GetComponentsInChildren<Text>();
            Assert.Equal(new[] { "+1,500", "-700" }, floating.Select(t => t.text));
            float start = floating[0].transform.localPosition.y;
            Until(() => floating[0].transform.localPosition.y == start + 45);
            Until(() => messages.childCount == 0, 4);
        }

        [Fact]
        public void ClicksOpenTheUserInfoWithTheOwnerFlagAndTheInvite()
        {
            GetUserInfoInGame info = Find<GetUserInfoInGame>("UserInfoInGame");
            player.SetPlayerInfo("7", "teo", "Tèo", 0, "1", 1, 0, 0, true);
            foreach (bool owner in new[] { false, true })
            {
                // The Owner flag on the signed-in account decides whether the kick button shows in
                // the user info panel.
                ConnectionManager.Connection = LogIn("device-" + owner, a => a.Owner = owner);
                player.imgAvatar.GetComponent<Button>().onClick.Invoke();
                Assert.Equal((true, "teo", "7", owner), (info.panel.activeSelf, info.txtUserName.text, info.txtUserId.text, info.btnKick.activeSelf));
                info.panel.transform.Find("btnClose").GetComponent<Button>().onClick.Invoke();
            }

            InviteManager invite = Find<InviteManager>("InviteManager");
            Assert.False(invite.panel.activeSelf);
            // Clicking the invite button opens the invite panel, which starts hidden.
            Invite.GetComponent<Button>().onClick.Invoke();
            Assert.True(invite.panel.activeSelf);
        }
    }
}
