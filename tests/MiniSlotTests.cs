/*
 * Tests the TrungPhatLoc mini slot window opened from the HUD over the lobby. MiniSlotTest signs
 * in as tester01, opens the window and waits for the jar of the first bet. Weights fixes the
 * symbol the server draws, and Sent parses the params of every request sent for one command. The
 * tests cover the state request and bet labels on open, picking bets and lines, and spins with a
 * plain win and a jackpot. They also cover auto spin, dragging and closing the panel, and refusals
 * when cash is short, a spin is running or the last line would be cleared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using Syrevia;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public abstract class MiniSlotTest : LobbyTest
    {
        /// <summary>
        /// Looked up by name on every access.
        /// </summary>
        protected TrungPhatLoc Game => Find<TrungPhatLoc>("TrungPhatLoc");

        protected Account Player
        {
            // Single demands exactly one server account, so these tests rely on LogIn seeding the
            // only one.
            get { lock (Server.Gate) return Server.Accounts.Single(); }
        }

        protected void Open()
        {
            LogIn();
            HUDCanvas.Instance.showMiniGame(HUDCanvas.Instance.objSlotMini);
            // Opening is complete once the jar shows 50000, the value for the first bet.
            Until(() => Game.txtHu.text == "50000");
        }

        // Signed in, in the lobby.
        protected void LogIn()
        {
            Enter(name: "tester01");
            Entered();
        }

        protected JsonNode[] Sent(string cmd)
        {
            // Each request's JSON body is parsed and only its params node is kept; tests then read
            // fields such as mucCuoc or lines at index 1.
            return Server.Received.Where(h => h.What == cmd).Select(h => JsonNode.Parse(h.Body)["params"]).ToArray();
        }

        // The server draws only this symbol, so every chosen line wins.
        protected void Weights(int symbol)
        {
            // Six symbol weights: 1 for the chosen symbol, 0 for the rest. For example, Weights(2)
            // gives [0,0,1,0,0,0].
            lock (Server.Gate) Server.MiniSlotWeights = Enumerable.Range(0, 6).Select(i => i == symbol ? 1 : 0).ToArray();
        }

        protected void Spin(int symbol)
        {
            Weights(symbol);
            Click("btnSpin");
            Until(() => !Game.isSpinning);
        }
    }

    public class MiniSlotTests : MiniSlotTest
    {
        [Fact]
        public void OpenAsksTheStateLabelsTheBetsAndCountsTheJarUp()
        {
            LogIn();
            HUDCanvas.Instance.showMiniGame(HUDCanvas.Instance.objSlotMini);
            HashSet<string> jar = new HashSet<string>();
            Until(() =>
            {
                // Every jar text seen while waiting is kept, so more than two distinct values
                // shows the jar counted up rather than jumping straight to 50000.
                jar.Add(Game.txtHu.text);
                return Game.txtHu.text == "50000";
            });
            Assert.True(jar.Count > 2, string.Join(",", jar));
            // The opening state request asks for bet 100.
            Assert.Equal(100, Sent("MINI_SLOT_GET_STATE").Single()["mucCuoc"][1].GetValue<double>());
            Assert.Equal(new[] { "100", "1K", "10K" }, Find<TrungPhatLocMucCuoc>("MucCuoc").ListText.Select(t => t.text));
            Click("btnCloseMiniSlot");
            // With the server's mini slot closed, opening the window again gives the maintenance
            // dialog.
            lock (Server.Gate) Server.MiniSlotOpen = false;
            HUDCanvas.Instance.showMiniGame(HUDCanvas.Instance.objSlotMini);
            Until(() => DialogText() == "Trúng Phát Lộc đang bảo trì, mời bạn quay lại sau!");
        }

        [Fact]
        public void PickingABetLightsItAndAsksItsState()
        {
            Open();
            Click("btnMucCuoc1");
            TrungPhatLocMucCuoc bets = Find<TrungPhatLocMucCuoc>("MucCuoc");
            // Only the picked bet, at index 1, gets the lit sprite.
            Assert.Equal(new[] { bets.spriteMucCuocOff, bets.spriteMucCuocOn, bets.spriteMucCuocOff }, bets.ListPrice.Select(i => i.sprite));
            // Picking a bet sends a second state request, for 1000, and the jar switches to that
            // bet's value, 500000.
            Until(() => Sent("MINI_SLOT_GET_STATE").Length == 2);
            Assert.Equal(1000, Sent("MINI_SLOT_GET_STATE").Last()["mucCuoc"][1].GetValue<double>());
            Until(() => Game.txtHu.text == "500000");
        }

        [Fact]
        public void PickingLinesHandsThemToTheGame()
        {
            Open();
            Click("btnChonDong");
            // One frame lets the line panel build before it is read.
            Host.Frame();
            TrungPhatLocChonDong chonDong = Find<TrungPhatLocChonDong>("ChonDongPanel");
            // Lit line numbers, counted from 1, taken from the line buttons whose alpha is full.
            int[] Lit() => chonDong.list_dong.Where(d => d.GetComponent<Image>().color.a == 1f).Select(d => d.index + 1).ToArray();
            Assert.Equal(20, Lit().Length);
            Click("Btn_DongChan");
            Assert.Equal(Enumerable.Range(1, 10).Select(i => 2 * i), Lit());
            Click("Btn_DongLe");
            Assert.Equal(Enumerable.Range(0, 10).Select(i => 2 * i + 1), Lit());
            Click("Btn_BoChon");
            Assert.Equal(new[] { 1 }, Lit());
            Click("Dong5");
            Click("Dong9");
            Click("Dong5");
            Assert.Equal(new[] { 1, 9 }, Lit());
            Click("Btn_Thoat");
            Assert.False(chonDong.gameObject.activeSelf);
            Assert.Equal("2", Game.txtChonDong.text);
            Click("btnSpin");
            Until(() => Sent("MINI_SLOT_QUAY").Length == 1);
            Assert.Equal("[0,8]", Sent("MINI_SLOT_QUAY").Single()["lines"][1].ToJsonString());
            Click("btnChonDong");
            Click("Btn_TatCa");
            Click("Btn_Thoat");
            Assert.Equal("20", Game.txtChonDong.text);
        }

        [Fact]
        public void SpinShowsTheServersSymbolsLinesWinJackpotCashAndJar()
        {
            Open();
            double cash = Player.Cash;
            // Symbol 2 in every cell makes all 20 lines win.
            Weights(2);
            Click("btnSpin");
            Until(() => Game.lineShow.All(l => l.activeSelf));
            Assert.All(Game.ListItemResult, c => Assert.Same(Game.SpriteItem[2], c.imgIcon.sprite));
            Assert.False(Game.EffectJackpot.activeSelf);
            Until(() => Game.txtCoinRecv.text == "16000");
            Until(() => !Game.isSpinning);
            // With 20 lines at bet 100 the stake is 2000. The win is 16000, so the balance ends
            // 14000 above the starting cash.
            Assert.Equal(cash - 2000 + 16000, StaticData.baseUser.balances.RUB);
            // The 2000 stake adds 40 to the jar: 50000 becomes 50040.
            Until(() => Game.txtHu.text == "50040");
            // Symbol 5 triggers the jackpot. The win is 50080 (the jar's 50040 plus 40 from this
            // spin's stake), and the jar then resets to 50000.
            Weights(5);
            Click("btnSpin");
            Until(() => Game.EffectJackpot.activeSelf);
            Until(() => Game.txtCoinRecv.text == "50080");
            Until(() => !Game.isSpinning && Game.txtHu.text == "50000");
            Assert.Equal(Player.Cash, StaticData.baseUser.balances.RUB);
            // The jackpot win is broadcast with the player's name.
            Until(() => StaticData.BroadCastListItem.Any(b => b.message == "Người chơi tester01 thắng 50,080 tại game Trúng Phát Lộc "));
            lock (Server.Gate) Server.MiniSlotOpen = false;
            Click("btnSpin");
            Until(() => DialogText() == "Trúng Phát Lộc đang bảo trì, mời bạn quay lại sau!");
            // Once the maintenance dialog is up, no win line may be shown.
            Until(() => !Game.isSpinning || Game.lineShow.Any(l => l.activeSelf));
            Assert.DoesNotContain(Game.lineShow, l => l.activeSelf);
        }

        [Fact]
        public void AutoSpinSpinsUntilStoppedOrCashRunsShort()
        {
            Open();
            Image auto = Find<Image>("btnAutoSpin");
            Click("btnAutoSpin");
            Assert.Same(Game.AutoSpriteOn, auto.sprite);
            // Auto spin keeps sending spin requests; the second argument to Until gives it room
            // for two of them.
            Until(() => Sent("MINI_SLOT_QUAY").Length == 2, 20);
            Click("btnAutoSpin");
            Assert.Same(Game.AutoSpriteOff, auto.sprite);
            // Four seconds after switching auto spin off, no new spin has been sent.
            Host.Run(4);
            Assert.Equal(2, Sent("MINI_SLOT_QUAY").Length);
            Click("btnMucCuoc2");
            // At bet 10K, auto spin switches itself off with the short-cash message and sends no
            // spin.
            Click("btnAutoSpin");
            Until(() => auto.sprite == Game.AutoSpriteOff);
            Assert.StartsWith("Số Sao còn lại", DialogText());
            Assert.Equal(2, Sent("MINI_SLOT_QUAY").Length);
        }

        [Fact]
        public void PanelFollowsThePointerWhileHeldAndCloses()
        {
            Open();
            GameObject panel = Game.gameObject;
            Vector3 moved = panel.transform.position + new Vector3(200, 150, 0);
            // A pointer down at (100,100) and a drag to (300,250) move the panel by (200,150).
            Input.mousePosition = new Vector3(100, 100, 0);
            Game.OnPointerDown(panel);
            Input.mousePosition = new Vector3(300, 250, 0);
            Game.Panel_OnDrag(panel);
            Assert.Equal(moved, panel.transform.position);
            Game.Panel_OnEndDrag(panel);
            // After the drag ends, further drag events leave the panel where it is.
            Input.mousePosition = Vector3.zero;
            Game.Panel_OnDrag(panel);
            Assert.Equal(moved, panel.transform.position);
            Click("btnCloseMiniSlot");
            Assert.False(HUDCanvas.Instance.objSlotMini.activeSelf);
            Assert.False(HUDCanvas.Instance.isDisplayMiniGame);
            Leave();
            // After Leave the connection is null, and opening and closing the window must still
            // throw nothing.
            Assert.Null(Scripts.Network.ConnectionManager.Connection);
            HUDCanvas.Instance.showMiniGame(HUDCanvas.Instance.objSlotMini);
            Click("btnCloseMiniSlot");
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void RefusesShortCashCloseWhileSpinningAndClearingTheLastLine()
        {
            Open();
            Click("btnMucCuoc2");
            Click("btnSpin");
            // Bet 10K is refused on the client before any spin request goes out.
            Assert.Equal("Số Sao còn lại của bạn không đủ để thực hiện giao dịch, vui lòng nạp thêm!", DialogText());
            Click("btnMucCuoc0");
            Click("btnSpin");
            // Closing is refused while a spin is running.
            Click("btnCloseMiniSlot");
            Assert.True(HUDCanvas.Instance.objSlotMini.activeSelf);
            Until(() => Sent("MINI_SLOT_QUAY").Length == 1);
            Assert.Equal(100, Sent("MINI_SLOT_QUAY").Single()["mucCuoc"][1].GetValue<double>());
            ItemTrungPhatLocAnim reel = Game.trungPhatLocAnim[0];
            Until(() => reel.spin);
            // The reel's count and its seventh cell's position are set by hand; the test then
            // waits for the reel's spin flag to clear.
            reel.count = 20;
            reel.arrItemCell[6].transform.localPosition = new Vector3(0, 400, 0);
            Until(() => !reel.spin);
            Click("btnChonDong");
            Host.Frame();
            Click("Btn_BoChon");
            Click("Dong1");
            Assert.Equal(1f, Find<Image>("Dong1").color.a);
            Click("Btn_Thoat");
            Assert.Equal("1", Game.txtChonDong.text);
        }
    }
}
