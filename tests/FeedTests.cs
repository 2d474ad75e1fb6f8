using System;
using System.Linq;
using GameServer;
using Syrevia;
using Syrevia.Game;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FeedTests : LobbyTest
    {
        /// <summary>
        /// The message list is rebuilt on every read, so an Until condition sees the list as it
        /// stands at that moment.
        /// </summary>
        private static string[] Ticker => StaticData.BroadCastListItem.Select(b => b.message).ToArray();

        [Fact]
        public void BroadcastTicker()
        {
            // The extra broadcast is aimed only at user "999999" and is inserted first. The ticker
            // is expected to end with just the three general messages, so it must be left out.
            lock (Server.Gate) Server.Broadcasts.Insert(0, new LobbyBroadcast { title = "Chỉ dành cho người chơi khác", target = 2, targetUsers = new[] { "999999" } });
            Enter();
            Entered();
            Until(() => Ticker.Length == 3);
            Assert.Equal(new[] { "Chào mừng Bạn đến với Vua Xèng.", "Giờ vàng 11h-13h và 19h-21h mỗi ngày: hũ nhân đôi!", "Mỗi ngày một lượt quay Vòng Quay May Mắn miễn phí." }, Ticker);
            Assert.Equal((BroadcastType.Event, BroadcastPriority.High, "1"), (StaticData.BroadCastListItem[1].type, StaticData.BroadCastListItem[1].priority, StaticData.BroadCastListItem[1].eventId));
            Assert.Equal(3, StaticData.BroadCastListItem[2].repeat);
            TextRunnerLoop ticker = Find<TextRunnerLoop>("BroadCast");
            Assert.Equal("Chào mừng Bạn đến với Vua Xèng.", ticker.txtContent.text);
            // The text's x position is read before and after 0.3 seconds of running the host. A
            // smaller value afterwards means the ticker is scrolling left.
            float x = ticker.txtContent.rectTransform.anchoredPosition.x;
            Host.Run(0.3);
            Assert.True(ticker.txtContent.rectTransform.anchoredPosition.x < x);
        }

        [Fact]
        public void FeatureSwitches()
        {
            // With review mode and in-app purchase both on, the lobby must hide VIP, card, visa,
            // SMS and the other top-up panels and show only in-app purchase. It must also show an
            // empty ticker.
            Server.Settings.AppInReview = Server.Settings.IapEnable = true;
            Enter();
            Entered();
            SelectType nap = Hud.napTienDialog.GetComponent<SelectType>();
            SaoManager sao = Hud.panelNapDoiChuyen.GetComponent<SaoManager>();
            Until(() => !Hud.btnDoiThuong.activeSelf);
            Assert.All(new[] { sao.Panels[1], sao.Panels[2], sao.imgsActive[1].transform.parent.gameObject, sao.imgsActive[2].transform.parent.gameObject, Hud.btnChitietvip, Hud.logoVip, nap.Card.gameObject, nap.napthePanel, nap.Visa.gameObject, nap.SMSSendMess }, go => Assert.False(go.activeSelf));
            Assert.All(Hud.btnHotline.transform.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
            Assert.True(nap.IAP.gameObject.activeSelf && nap.panelIAP.activeSelf && Hud.btnNapTien.activeSelf);
            Assert.Empty(StaticData.BroadCastListItem);

            // The second pass leaves the lobby and turns review mode and several features off,
            // then enters again. This checks that the same HUD objects are switched back by the
            // new settings.
            Leave();
            lock (Server.Gate)
            {
                Server.Settings.AppInReview = Server.Settings.BrokersEnable = Server.Settings.CardChargeEnable = false;
                Server.Settings.CardBuyEnable = Server.Settings.ItemBuyEnable = false;
            }
            Enter();
            Entered();
            // Until is used here rather than Assert, because the previous pass left these objects
            // hidden and they only turn on once the new settings have arrived.
            Until(() => !StaticData.APP_IN_REVIEW && Hud.btnChitietvip.activeSelf && nap.Visa.gameObject.activeSelf);
            Assert.All(new[] { Hud.btnDaiLy, nap.Card.gameObject, nap.napthePanel, Hud.btnDoiThuong, sao.Panels[1], sao.imgsActive[1].transform.parent.gameObject }, go => Assert.False(go.activeSelf));
        }

        [Fact]
        public void NewsPopup()
        {
            Enter();
            Entered();
            // The news panel opens on its own on the first entry, holding the one news item.
            Until(() => Hud.PanelReadNews.activeSelf && Hud.PanelNewsList.childCount == 1);
            News news = Hud.PanelNewsList.GetChild(0).GetComponent<News>();
            Assert.Equal("Chào mừng đến với Vua Xèng", news.title.text);
            Assert.StartsWith("Đăng nhập mỗi ngày", news.content.text);
            // After the panel is closed and the lobby re-entered, half a second of running must
            // neither reopen the panel nor add a second item to the list.
            Hud.PanelReadNews.SetActive(false);
            Leave();
            Enter();
            Entered();
            Host.Run(0.5);
            Assert.False(Hud.PanelReadNews.activeSelf);
            Assert.Equal(1, Hud.PanelNewsList.childCount);
        }

        [Fact]
        public void EventBannersAndGoldenHour()
        {
            // The golden hour is made to end one hour from now, unless that would cross midnight.
            // In that case it ends at 23:59:59 today, which is 86399 seconds after midnight. For
            // example, at 23:30 one hour on is the next day, so the end becomes 23:59:59.
            DateTime now = DateTime.Now, end = now.AddHours(1).Date == now.Date ? now.AddHours(1) : now.Date.AddSeconds(86399);
            // The frame starts at "000000", so the golden hour is already running when the lobby
            // opens.
            lock (Server.Gate) Server.Events[0].timeFrames = new[] { new TimeFrame { beginTime = "000000", endTime = end.ToString("HHmmss") } };
            Enter();
            Entered();
            Until(() => Hud.ListAds.childCount == 2 && Hud.scrollDot.childCount == 2);
            LoadImgEvent[] banners = Hud.ListAds.Cast<Transform>().Select(t => t.GetComponent<LoadImgEvent>()).ToArray();
            Assert.Equal(new[] { "Giờ Vàng", "Đua Top Tuần" }, banners.Select(b => b.txtTitle.text));
            Until(() => banners.All(b => b.imgAds.sprite != null && b.imgAds.sprite.texture.width == 290));
            // At first the first scroll dot carries the highlighted "dot2" sprite.
            Assert.Equal("dot2", Hud.scrollDot.GetChild(0).GetComponent<Image>().sprite.name);

            EvenIconGioVang gioVang = Hud.ItemGioVang.GetComponent<EvenIconGioVang>();
            Until(() => Hud.ItemGioVang.activeSelf && gioVang.txtTime.text.Contains(':'));
            Assert.Equal("Giờ Vàng", gioVang.txtTitle.text);
            TimeSpan left = TimeSpan.Parse(gioVang.txtTime.text);
            // The shown countdown must match the time left until the end within three seconds
            // either way.
            Assert.InRange((end - DateTime.Now - left).TotalSeconds, -3, 3);
            Until(() => TimeSpan.Parse(gioVang.txtTime.text) < left);

            banners[1].GetComponent<Button>().onClick.Invoke();
            Assert.True(Hud.EventContenPanal.activeSelf);
            Assert.Equal("Mười người thắng nhiều nhất tuần nhận quà.", Hud.EventContenPanal.GetComponent<LoadEventContent>().txtContent.text);
            // Within six seconds the highlight is expected to move to the second dot, leaving the
            // first dot with "dot1".
            Until(() => Hud.scrollDot.GetChild(1).GetComponent<Image>().sprite?.name == "dot2", 6);
            Assert.Equal("dot1", Hud.scrollDot.GetChild(0).GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void JackpotEvents()
        {
            // Every time frame of the first event is disabled, so no golden hour runs while the
            // jackpot multipliers are checked.
            lock (Server.Gate) Array.ForEach(Server.Events[0].timeFrames, f => f.enabled = false);
            Enter();
            Entered();
            // checkJackpotEvent is indexed by game and then by jar. The values expected are 2 for
            // the first game's first jar, 3 for the third game's third jar and 0 for the second
            // game's second jar, and the icons must show matching "x2" and "x3" images or hide
            // them.
            Until(() => StaticData.checkJackpotEvent[0][0] == 2);
            Assert.Equal(3, StaticData.checkJackpotEvent[2][2]);
            Assert.Equal(0, StaticData.checkJackpotEvent[1][1]);
            Assert.Equal("x2", Icons[0].imgJackPot[0].sprite.name);
            Assert.Equal("x3", Icons[2].imgJackPot[2].sprite.name);
            Assert.True(Icons[0].imgJackPot[0].gameObject.activeSelf && Icons[2].imgJackPot[2].gameObject.activeSelf);
            Assert.False(Icons[1].imgJackPot[1].gameObject.activeSelf || Icons[0].imgJackPot[1].gameObject.activeSelf);
        }

        [Fact]
        public void Jars()
        {
            Enter();
            Entered();
            lock (Server.Gate)
            {
                // Jars are keyed by game name and bet. The test expects the totals to be shown
                // with comma thousands separators.
                Server.Jars[("Diamond", 100)] = 61234;
                Server.Jars[("HoaQua", 1000)] = 612345;
                Server.Jars[("AiCap", 10000)] = 6123456;
            }
            Until(() => Icons[0].txtHu[0].text == "61,234" && Icons[1].txtHu[1].text == "612,345" && Icons[2].txtHu[2].text == "6,123,456", 10);
            Assert.Equal("500,000", Icons[0].txtHu[1].text);
        }

        [Fact]
        public void TaiXiu()
        {
            Enter();
            Entered();
            GameIcon taiXiu = Icons[3];
            lock (Server.Gate)
            {
                Server.TaiCash = 300000;
                Server.XiuCash = 120000;
                Server.TaiXiuRemain = 4;
            }
            // The fourth icon is the Tai Xiu one. It must show both totals and a countdown in
            // place of the jar panel.
            Until(() => taiXiu.txtTai.text == "300,000" && taiXiu.txtXiu.text == "120,000" && taiXiu.txtTime.text == "2");
            Assert.True(taiXiu.panelTaiXiu.activeSelf && !taiXiu.panelHu.activeSelf);
            Until(() => taiXiu.txtTime.text == "Chờ cân cửa...");
            // After the "Chờ cân cửa..." phase the Tai total is expected to drop to 120,000, the
            // Xiu total.
            Until(() => taiXiu.txtTai.text == "120,000");
            int score;
            lock (Server.Gate) score = Server.TaiXiuScore;
            Until(() => taiXiu.TaiXiuImgShow.gameObject.activeSelf);
            // The score is read under the lock. A total above 10 must show the "tai" image and
            // anything else "xiu".
            Assert.Equal(score > 10 ? "tai" : "xiu", taiXiu.TaiXiuImgShow.sprite.name);
            Assert.False(taiXiu.txtTime.gameObject.activeSelf);
        }

        [Fact]
        public void LuckyWheelAndRewards()
        {
            Enter();
            Entered();
            // The lucky wheel opens on its own at first entry, with its new-icon badge counting 1.
            // Meanwhile the news panel sits at zero scale.
            Until(() => Hud.vongQuayDialog.activeSelf && Hud.iconNewVongQuay.activeSelf);
            Assert.Equal("1", Hud.txtNotiVongQuay.text);
            Assert.Equal(0, Hud.PanelReadNews.transform.localScale.x);
            Hud.vongQuayDialog.SetActive(false);
            Click("btnVongQuay");
            Assert.True(Hud.vongQuayDialog.activeSelf);
            Click("btnNhanThuong");
            Assert.True(Hud.doiThuongDialog.activeSelf);

            Hud.vongQuayDialog.SetActive(false);
            Until(() => Hud.PanelTopHu.childCount == 4);
            // The top-jackpot list must hold four entries. The one for game index 6 leads to a
            // slot lobby whose first bet label reads "Miễn Phí".
            Hud.PanelTopHu.GetComponentsInChildren<TopHuItem>().Single(i => i.indexGame == 6).btnGame.onClick.Invoke();
            Until(() => SlotLobby.instance != null && SlotLobby.instance.mucCuocTxt[0].text == "Miễn Phí");
            Click("btnBack");
            Until(() => Host.SceneName == "Games");
            Entered();
            // Two VQMM_GET_STATE requests mean the wheel state was fetched on each lobby entry. On
            // this second entry the wheel must not open by itself, though its icon stays visible.
            Until(() => Server.Received.Count(h => h.What == "VQMM_GET_STATE") == 2);
            Host.Run(0.5);
            Assert.False(Hud.vongQuayDialog.activeSelf);
            Assert.True(Hud.iconNewVongQuay.activeSelf);
        }
    }
}
