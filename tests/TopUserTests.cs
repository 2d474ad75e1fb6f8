/*
 * Checks the top-winners panel in two ways: filled from the mini slot's own spins, and filled from
 * server TopWins records for a Tai Xiu game type. Rows reads the ItemTopUser on each direct child
 * of panelTopUser, so row order is the panel's child order.
 */
using System;
using System.Linq;
using GameServer;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TopUserTests : MiniSlotTest
    {
        static ItemTopUser[] Rows()
        {
            return Find("panelTopUser").transform.Cast<Transform>().Select(t => t.GetComponent<ItemTopUser>()).ToArray();
        }

        [Fact]
        public void ListsTheMiniSlotsWinsBiggestFirst()
        {
            Open();
            Spin(1);
            Spin(5);
            Spin(0);
            Click("btnTopUser");
            Until(() => Rows().Length == 3);
            // Three spins at 2,000 each, listed by amount, largest first.
            Assert.Equal(new[] { "50,080\n Nổ Hũ", "8,000", "4,000" }, Rows().Select(r => r.txtThang.text));
            Assert.All(Rows(), r =>
            {
                // Each time is today's date as dd-MM-yy followed by hh:mm:ss.
                Assert.Matches("^" + DateTime.Now.ToString("dd-MM-yy") + @" \d\d:\d\d:\d\d$", r.txtTime.text);
                Assert.Equal(Player.DisplayName, r.txtUser.text);
                Assert.Equal("2,000", r.txtDat.text);
                Assert.Equal("Trúng Phát Lộc", r.txtBanChoi.text);
            });
            Click("btnCloseTopUser");
            // A frame runs before the rows are expected to be gone.
            Host.Frame();
            Assert.False(Find("TopUser").activeSelf);
            Assert.Empty(Rows());
        }

        [Fact]
        public void ListsNothingTheTaiXiuFormAndReportsUnreachable()
        {
            Boot("Login");
            GameObject panel = Find("TopUser");
            panel.SetActive(true);
            // After the Blaze request is seen, half a second more must still leave the list empty.
            Until(() => Server.Received.Any(h => h.Where == "Blaze"));
            Host.Run(0.5);
            Assert.Empty(Rows());
            panel.SetActive(false);
            lock (Server.Gate)
            {
                Server.TopWins.Add(new TopWin("MPS_TaiXiuMini", "Ba", 5000, "Tài Xỉu", 9000, false, 0));
                Server.TopWins.Add(new TopWin("MPS_TaiXiuMini", "An", 1000, "Tài Xỉu", 1500000, false, 0));
            }
            panel.GetComponent<TopUserControler>().gametype = "MPS_TaiXiuMini";
            panel.SetActive(true);
            Until(() => Rows().Length == 2);
            // Ranked by amount, An's 1,500,000 is first though added second; txtTime carries the
            // rank.
            Assert.Equal(new[] { "1 An 1,500,000 SAO", "2 Ba 9,000 SAO" }, Rows().Select(r => r.txtTime.text + " " + r.txtUser.text + " " + r.txtThang.text));
            panel.SetActive(false);
            // Port 1 on loopback is refused, so reopening the panel must show the connection-error
            // title.
            Config.URL_BLAZE_API = "http://127.0.0.1:1/";
            panel.SetActive(true);
            Until(() => DialogText() != null);
            Assert.Equal("LỖI KẾT NỐI", UnityEngine.Object.FindObjectOfType<ModalDialog>().txtTitle.text);
        }
    }
}
