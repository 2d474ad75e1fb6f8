/*
 * Covers the lobby's jackpot items and the slot lobby they lead to, against the test server.
 * SignIn registers slotplayer with 123,456 cash and waits for four jackpot items in the HUD. Item
 * finds an item by indexGame. Open clicks a slot game's item and waits for the slot lobby's
 * free-bet label. Got searches the server's received log by zone, command and body text; tests use
 * it to confirm which requests the client sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Scripts.Network;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Syrevia;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class SlotLobbyTests : LobbyTest
    {
        /// <summary>
        /// Order matters: a game's position plus 5 is its item's indexGame.
        /// </summary>
        static readonly string[] SlotGames = { "HoaQua", "Diamond", "AiCap" };
        /// <summary>
        /// Set by SignIn's callback and read later under Server.Gate.
        /// </summary>
        Account account;

        // Signed in with a password, in the lobby, the HUD's jackpot items up.
        void SignIn()
        {
            Enter(name: "slotplayer", before: user =>
            {
                lock (Server.Gate)
                {
                    account = AccountOf(user);
                    account.Cash = 123456;
                }
            });
            Entered();
            // Four jackpot items mark the HUD as ready.
            Until(() => HUDCanvas.Instance.PanelTopHu.childCount == 4);
        }

        static TopHuItem Item(int index, string game)
        {
            // Single throws unless exactly one item carries the index.
            return HUDCanvas.Instance.PanelTopHu.GetComponentsInChildren<TopHuItem>().Single(item => item.indexGame == index);
        }

        static SlotLobby Open(string game)
        {
            // HoaQua maps to item 5, Diamond to 6, AiCap to 7.
            Item(Array.IndexOf(SlotGames, game) + 5, game).btnGame.onClick.Invoke();
            Until(() => SlotLobby.instance != null && SlotLobby.instance.mucCuocTxt[0].text == "Miễn Phí");
            return SlotLobby.instance;
        }

        bool Got(string zone, string what, string body = "")
        {
            // With the default empty body every message matches, since Contains("") is true.
            return Server.Received.Any(h => h.Where == zone && h.What == what && h.Body.Contains(body));
        }

        [Fact]
        public void JackpotItemOpensMiniGameOrSlotLobby()
        {
            SignIn();
            TopHuItem item = Item(6, "Diamond");
            Assert.Equal(("Công Thành", "50,000", "Diamond"), (item.txtNameHu.text, item.txtMoney.text, item.imgGame.sprite.name));
            HashSet<string> shown = new HashSet<string>();
            // Every value shown while polling is collected; at least one must lie between 50,000
            // and 60,000, so the amount counts up rather than jumping.
            item.SetMoney(60000);
            Until(() => shown.Add(item.txtMoney.text) && item.txtMoney.text == "60,000");
            Assert.Contains(shown, s => s != "50,000" && s != "60,000");

            // With the play-now flag set, the item refuses and asks the player to sign in.
            UserData.SetString("is_login_play_now", "1");
            item.btnGame.onClick.Invoke();
            Assert.Equal("Bạn cần đăng nhập để chơi game này!", DialogText());
            UserData.SetString("is_login_play_now", "0");
            // Item 1 opens the mini slot overlay in place rather than loading a scene.
            Item(1, "MiniSlot").btnGame.onClick.Invoke();
            Assert.True(HUDCanvas.Instance.objSlotMini.activeSelf && HUDCanvas.Instance.isDisplayMiniGame);

            // While a spin is flagged the click must leave the connection manager in place; once
            // cleared, the click drops the connection and records Diamond and Slot.
            StaticData.isSpining = true;
            item.btnGame.onClick.Invoke();
            Assert.True(ConnectionManager.IsInitialized);
            StaticData.isSpining = false;
            item.btnGame.onClick.Invoke();
            Assert.Null(ConnectionManager.Connection);
            Assert.Equal(("Diamond", "Diamond", "Slot"), (AutoFade.GetLevelCurentPlay(), StaticData.nameLobby, StaticData.SELECTED_GAME));
            // The slot lobby scene then loads, and the server logs a logout in InitZone.
            Until(() => Host.SceneName == "SlotLobby" && Got("InitZone", "logout"));
        }

        [Fact]
        public void SlotLobbyShowsBetsFreeSpinsArtAndHeader()
        {
            SignIn();
            lock (Server.Gate)
            {
                // Four free spins at index 1 for HoaQua must show up as FREE_2, the second bet.
                Server.SlotFreeSpins(account, "HoaQua")[1] = 4;
            }
            SlotLobby slot = Open("HoaQua");
            // Opening must log in to the Slot zone, fetch game info and join with HoaQua in the
            // body.
            Assert.True(Got("Slot", "login") && Got("Slot", "GET_GAME_INFO") && Got("Slot", "join", "HoaQua"));
            Assert.Equal(new[] { "Miễn Phí", "100", "1,000", "10,000" }, slot.mucCuocTxt.Select(t => t.text));
            Assert.Equal((100.0, 1000.0, 10000.0), (StaticData.MUC_CUOC_1, StaticData.MUC_CUOC_2, StaticData.MUC_CUOC_3));
            Assert.Equal((0, 4, 0), (StaticData.FREE_1, StaticData.FREE_2, StaticData.FREE_3));
            Assert.Equal(("bg_HoaQua", "HoaQua_bet3"), (slot.BackGround.sprite.name, slot.listIcon[3].sprite.name));
            BasePlayer header = HUDCanvas.Instance.avataGame.GetComponent<BasePlayer>();
            Assert.True(HUDCanvas.Instance.PanelHeaderGame.activeSelf && !HUDCanvas.Instance.Avatar.activeSelf);
            Assert.Equal((account.DisplayName, "123,456"), (header.txtDisplayName.text, header.txtCash.text));
            Assert.Same(HUDCanvas.Instance.IconAvatar.sprite, header.imgAvatar.sprite);
            // Only the HoaQua music plays; the other tracks are muted.
            Assert.Equal((0f, 1f, 0f), (HUDCanvas.Instance.musicGames.volume, HUDCanvas.Instance.musicHoaQua.volume, HUDCanvas.Instance.musicAiCap.volume));
        }

        [Fact]
        public void JarsCountUpAndJackpotEventsMarkBets()
        {
            SignIn();
            // AiCap's entry, position 2 in SlotGames, carries the value 3 at index 2; the test
            // expects it shown as the third marker with sprite hu_x3.
            Until(() => StaticData.checkJackpotEvent[2][2] == 3);
            lock (Server.Gate)
            {
                // The jar for AiCap at bet 10000 is read into huCuoc[3], the slot that pairs with
                // the 10,000 bet label.
                Server.Jars[("AiCap", 10000)] = 6543210;
            }
            SlotLobby slot = Open("AiCap");
            Assert.Equal(new[] { false, false, true }, slot.listAniHu.Select(i => i.gameObject.activeSelf));
            Assert.Equal("hu_x3", slot.listAniHu[2].sprite.name);
            HashSet<string> shown = new HashSet<string>();
            // As above, an intermediate value proves the jar counts up; huCuoc[1] keeps the 50,000
            // jar of the 100 bet.
            Until(() => shown.Add(slot.huCuoc[3].text) && slot.huCuoc[3].text == "6,543,210" && slot.huCuoc[1].text == "50,000");
            Assert.Contains(shown, s => s != "0" && s != "6,543,210");
        }

        [Fact]
        public void BroadcastShowsNotificationAndJoinsTicker()
        {
            SignIn();
            Open("Diamond");
            lock (Server.Gate)
            {
                // Only the last weight is nonzero, so the mini slot draw is fixed.
                Server.MiniSlotWeights = new[] { 0, 0, 0, 0, 0, 1 };
            }
            ISFSObject spin = SFSObject.NewInstance();
            spin.PutDouble("mucCuoc", 100);
            spin.PutIntArray("lines", new[] { 0 });
            // A second player's mini slot spin must reach the first player as a broadcast.
            LogIn("nguoichoi2", a => { }).Send(new ExtensionRequest("MINI_SLOT_QUAY", spin));
            string message = "Người chơi nguoichoi2 thắng 50,002 tại game Trúng Phát Lộc ";
            Until(() => Object.FindObjectOfType<NotificationShow>()?.gameObject.activeSelf == true);
            NotificationShow notification = Object.FindObjectOfType<NotificationShow>();
            Assert.Equal(message, notification.txtMessage.text);
            Assert.Contains(StaticData.BroadCastListItem, item => item.message == message);
            // The notification hides itself within the wait.
            Until(() => !notification.gameObject.activeSelf, 5);
        }

        [Fact]
        public void BetClickLoadsGameWithBetAndJar()
        {
            SignIn();
            SlotLobby slot = Open("HoaQua");
            Until(() => slot.huCuoc[2].text == "500,000");
            Find<Button>("btnCuoc0").onClick.Invoke();
            // The free bet clears the bet, jar index and jar value.
            Assert.Equal((0.0, 0, 0.0), (StaticData.MUC_CUOC, StaticData.JAR_INDEX, StaticData.JAR_VALUE_ONLOAD));
            Find<Button>("btnCuoc2").onClick.Invoke();
            // The third button selects 1,000 with jar index 2 and the 500,000 already shown in
            // huCuoc[2], then targets the HoaQua scene.
            Assert.Equal((1000.0, 2, 500000.0), (StaticData.MUC_CUOC, StaticData.JAR_INDEX, StaticData.JAR_VALUE_ONLOAD));
            Assert.Equal("HoaQua", AutoFade.GetLevelName());
        }

        [Fact]
        public void BackLogsOutToGames()
        {
            SignIn();
            Open("Diamond");
            // Reloading the slot lobby directly must not throw.
            Host.LoadScene("SlotLobby");
            Assert.Empty(Host.Exceptions);
            Find<Button>("btnBack").onClick.Invoke();
            // Back drops the connection at once and targets Games; the server sees the logout
            // afterwards.
            Assert.Null(ConnectionManager.Connection);
            Assert.Equal("Games", AutoFade.GetLevelName());
            Until(() => Got("Slot", "logout"));
            BasePlayer player = HUDCanvas.Instance.Avatar.GetComponent<BasePlayer>();
            Until(() => Host.SceneName == "Games" && HUDCanvas.Instance.Avatar.activeSelf);
            // The lobby header must come back with the account's name and cash.
            Until(() => player.DisplayName == "slotplayer" && player.txtCash.text == "123,456");
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void LoginErrorRetriesSignInAndLostConnectionGoesBackToGames()
        {
            SignIn();
            lock (Server.Gate)
            {
                // With Slot in CodeUsedIn, Open must still succeed, and two user/login calls are
                // on record by then.
                account.CodeUsedIn.Add("Slot");
            }
            Open("Diamond");
            Assert.Equal(2, Server.Received.Count(h => h.What == "user/login"));
            // The server drops the session with "kick"; the client shows the other-device message,
            // and its right button returns to Games.
            Server.Sessions("Slot").Single().Drop("kick");
            Until(() => DialogText() == "Tài khoản của bạn đã đăng nhập vào hệ thống trên thiết bị khác.");
            ModalDialogInstance.Instance.btnRight.onClick.Invoke();
            Until(() => AutoFade.GetLevelName() == "Games" && ConnectionManager.Connection == null);

            // A wrong stored password makes the next sign-in fail, adding a third user/login and
            // ending in the connection error dialog.
            UserData.SetString("password", "sai");
            Host.LoadScene("SlotLobby");
            Until(() => DialogText() == "Không kết nối được tới máy chủ, vui lòng thử lại sau." && ModalDialogInstance.Instance.gameObject.activeSelf);
            Assert.Equal(3, Server.Received.Count(h => h.What == "user/login"));
            ModalDialogInstance.Instance.btnRight.onClick.Invoke();
            Until(() => AutoFade.GetLevelName() == "Games" && ConnectionManager.Connection == null);
        }
    }
}
