/*
 * Drives the slot game scenes and their QuayMienPhi rules object directly. LoadGame sets the bet
 * to 1000 and loads a scene. It waits for the scene and its DimondController, then runs one more
 * frame before returning the controller. The spin test covers reel motion, symbol placement, lines
 * and win text for quick and normal spins. The rules test rigs symbol strips and fixed boards;
 * Board clears the win lists and reruns CheckLine.
 */
using System.Collections.Generic;
using System.Linq;
using Syrevia;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SlotGameTests : GameTest
    {
        static DimondController LoadGame(string scene)
        {
            StaticData.MUC_CUOC = 1000;
            AutoFade.LoadLevel(scene);
            Until(() => Host.SceneName == scene && Object.FindObjectOfType<DimondController>() != null);
            Host.Frame();
            return Object.FindObjectOfType<DimondController>();
        }

        [Fact]
        public void SpinStopsOnDrawnSymbolsAndShowsWin()
        {
            DimondController con = LoadGame("Diamond");
            Button spin = Find<Button>("btn_spin");
            // Frame counts per mode: index 0 for the quick spin, 1 for the normal one.
            int[] frames = new int[2];
            foreach (bool quick in new[] { true, false })
            {
                con.checkQuickSpin = quick;
                spin.onClick.Invoke();
                // The clone keeps the first draw, so the comparison after the second click cannot
                // pass by comparing the array with itself.
                int[] drawn = (int[])con.quayMienPhi.result.Clone();
                Assert.True(StaticData.isSpining);
                Assert.Equal("btn_spin_on", Find<Image>("btn_spin").sprite.name);
                Assert.True(con.spinSound.isPlaying);
                // A second click during a spin must not draw new symbols.
                spin.onClick.Invoke();
                Assert.Equal(drawn, con.quayMienPhi.result);

                SlotAnim reel = con.listSlotAnim[0];
                float peak = 0, last = 0;
                int start = Time.frameCount;
                Until(() =>
                {
                    // Speed is sampled only while the reel spins; the peak must exceed the base
                    // speed and the last sample must fall below the peak, so the reel speeds up
                    // and then slows.
                    if (reel.spin)
                    {
                        peak = Mathf.Max(peak, reel.speedInCode);
                        last = reel.speedInCode;
                    }
                    return !StaticData.isSpining;
                });
                frames[quick ? 0 : 1] = Time.frameCount - start;
                Assert.Equal(quick, reel.isQuick);
                Assert.True(peak > reel.speed && last < peak);
                Assert.Equal("btn_spin_off", Find<Image>("btn_spin").sprite.name);
                Assert.True(con.stopSound.isPlaying);
                Assert.False(con.spinSound.isPlaying);
                for (int r = 0; r < 5; r++)
                {
                    for (int row = 0; row < 3; row++)
                    {
                        // Cells 4 to 6 of each reel are the visible rows, at y 157, 0 and -157.
                        // result is row-major with five columns, e.g. row 1 of reel 2 is drawn[7].
                        ItemCell cell = con.listSlotAnim[r].arrItemCell[4 + row];
                        Assert.Equal(157f - 157f * row, cell.transform.localPosition.y, 0.5f);
                        Assert.Equal("Diamond_item_" + drawn[row * 5 + r], cell.imgIcon.sprite.name);
                    }
                }
                for (int i = 0; i < 20; i++)
                {
                    // A line object is active exactly when its index is in LineID.
                    Assert.Equal(con.quayMienPhi.LineID.Contains(i), Find("Line" + i).activeSelf);
                }
                string win = Commons.GetFriendlyNumber(con.quayMienPhi.CashWin(1000));
                Until(() => Find<Text>("txtWin").text == win, 3);
            }
            // The normal spin must take more frames than the quick one.
            Assert.True(frames[1] > frames[0]);

            spin.onClick.Invoke();
            // Forcing the counter and moving a cell far off-reel mid-spin must still let the spin
            // end without logged exceptions.
            con.listSlotAnim[0].count = 76;
            con.listSlotAnim[0].arrItemCell[6].transform.localPosition = new Vector3(0, 400, 0);
            Until(() => !StaticData.isSpining);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FreeSpinRulesDrawRigAndPay()
        {
            QuayMienPhi rules = LoadGame("HoaQua").quayMienPhi;
            int[] lines = Enumerable.Range(0, 20).ToArray();
            // Removes symbol 1 from every strip, so a type-1 win on spin 9 can only come from the
            // rig.
            rules.ELEMENT_LIST = rules.ELEMENT_LIST.Select(s => s.Where(x => x != 1).ToList()).ToList();
            for (int n = 1; n <= 16; n++)
            {
                rules.Spin(lines);
                // The first six spins are plain draws: no symbol may appear in a column more often
                // than it occurs in that column's strip.
                for (int col = 0; col < 5 && n < 7; col++)
                {
                    // Index i lies in column i % 5 of the row-major result.
                    foreach (int symbol in rules.result.Where((s, i) => i % 5 == col).Distinct())
                    {
                        int drawn = rules.result.Where((s, i) => i % 5 == col && s == symbol).Count();
                        Assert.True(drawn <= rules.ELEMENT_LIST[col].Count(s => s == symbol));
                    }
                }
                var wins = rules.LineID.Select((line, i) => (type: rules.typeWin[i], count: rules.CountWin[i])).ToList();
                // Spins 7, 9 and 16 must be rigged: a five-symbol win of type 2 to 4, a type-1 win
                // of four or more, and a five-symbol type-0 win paying at least 50,000,000 at bet
                // 100.
                if (n == 7)
                {
                    Assert.Contains(wins, w => w.type >= 2 && w.type <= 4 && w.count == 5);
                }
                if (n == 9)
                {
                    Assert.Contains(wins, w => w.type == 1 && w.count >= 4);
                }
                if (n == 16)
                {
                    Assert.Contains(wins, w => w.type == 0 && w.count == 5);
                    Assert.True(rules.CashWin(100) >= 50000000);
                }
            }

            // The same list instance serves all five reels.
            List<List<int>> strips = Enumerable.Repeat(new List<int> { 2, 3, 4, 6 }, 5).ToList();
            rules.ELEMENT_LIST = strips;
            // Across five TryRandom calls, symbol 6 must appear at least once.
            Assert.Contains(6, Enumerable.Range(0, 5).SelectMany(n => rules.TryRandom().Cast<int>()));
            rules.ELEMENT_LIST = Enumerable.Repeat(new List<int> { 0, 0, 0 }, 5).ToList();
            // One spin on strips of only 0, then sixteen spins on strips without 0 must never
            // report a type-0 win.
            rules.Spin(lines);
            rules.ELEMENT_LIST = strips;
            for (int n = 1; n <= 16; n++)
            {
                rules.Spin(lines);
                Assert.DoesNotContain(0, rules.typeWin);
            }

            Board(rules, 4, 4, 4, 0, 1, 3, 6, 5, 5, 5, 6, 1, 2, 3, 2);
            Assert.Equal(new[] { 1 }, rules.LineID);
            Assert.Equal(new[] { 3 }, rules.CountWin);
            Assert.Equal(new[] { 4 }, rules.typeWin);
            Assert.Equal(200, rules.CashWin(100));

            // Eight lines win on this board, and their pays at bet 100 sum to 55,000.
            Board(rules, 2, 2, 2, 2, 2, 5, 5, 6, 5, 5, 6, 1, 0, 4, 3);
            Assert.Equal(new[] { 0, 1, 5, 8, 11, 13, 14, 17 }, rules.LineID);
            Assert.Equal(new[] { 5, 2, 2, 2, 2, 5, 5, 2 }, rules.typeWin);
            Assert.Equal(55000, rules.CashWin(100));
        }

        static void Board(QuayMienPhi rules, params int[] board)
        {
            // CheckLine appends to these lists, so they are cleared before each board.
            rules.LineID.Clear();
            rules.CountWin.Clear();
            rules.typeWin.Clear();
            // Assigning result directly skips the draw, so the board is exactly the fifteen values
            // given, row-major.
            rules.result = board;
            rules.CheckLine(Enumerable.Range(0, 20).ToArray());
        }

        [Fact]
        public void PayTableShowsSymbolsAndPays()
        {
            LoadGame("AiCap");
            Find<Button>("btnPayTable").onClick.Invoke();
            Assert.True(Find("PayTable").activeSelf);
            // The pay table shows seven symbols, icon0 to icon6.
            for (int i = 0; i < 7; i++)
            {
                Assert.Equal("AiCap_item_" + i, Find<Image>("icon" + i).sprite.name);
            }
            Assert.Equal("Mức cược x 5", Find<Text>("type_3_0").text);
            Assert.Equal("Đào Vàng", Find<Text>("type_3_1").text);
            Assert.Equal("Đào Vàng x 5", Find<Text>("type_4_1").text);
            Assert.Equal("Mức cược x 8000", Find<Text>("type_5_1").text);
            Find<Button>("btnClosePayTable").onClick.Invoke();
            Assert.False(Find("PayTable").activeSelf);
        }
    }
}
