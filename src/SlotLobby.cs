/*
 * Runs the slot lobby scene. On Awake it reuses the shared SmartFox connection or creates a new
 * one, registers its event handlers, and, if not yet connected, connects using the host, port and
 * zone from StaticData.user. From there, events drive the flow: a successful connection sends a
 * zone login; the login sends GET_GAME_INFO and a room join; each room join asks for
 * GET_ROOM_INFO; and that reply fills the bet texts, free counts and jackpot badges. The handlers
 * only run from ProcessEvents in FixedUpdate. Every error dialog gets BackToLogin as its button
 * action, which tears down the connection and loads "Games".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.MiniJSON;
using Syrevia;
using TELRINIA;
using TELRINIA.Entities;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Config = TELRINIA.Utility.Config;

public class SlotLobby : MonoBehaviour
{
    /// <summary>
    /// Images whose sprites loadIcon replaces, index by index, from one of the three icon sets.
    /// </summary>
    public Image[] listIcon;
    /// <summary>
    /// Badge images; entry i of the chosen checkJackpotEvent row decides whether listAniHu[i] shows
    /// and which sprite it uses.
    /// </summary>
    public Image[] listAniHu;

    public Image BackGround;
    /// <summary>
    /// Index 0 gets a fixed label, and indexes 1 to 3 show Bet_1 to Bet_3. Click parses these texts
    /// back, and the same index becomes the jar index.
    /// </summary>
    public Text[] mucCuocTxt;
    /// <summary>
    /// Indexes 1 to 3 show the three jar values. displayJar parses the current text as the start of
    /// each change, so these texts must hold plain numbers.
    /// </summary>
    public Text[] huCuoc;
    public Sprite[] listIconDiamond;
    public Sprite[] listIconHoaQua;
    public Sprite[] listIconAiCap;
    public Sprite[] listBackGround;
    /// <summary>
    /// Chosen by a checkJackpotEvent value minus 2: a value of 2 picks sprite 0, and a value of 3
    /// picks sprite 1.
    /// </summary>
    public Sprite[] listImgAniHu;
    /// <summary>
    /// Jar values read from the dicTopHu entries "100", "1000" and "10000", in that order, and
    /// shown in huCuoc[1] to huCuoc[3].
    /// </summary>
    private double[] lstJar = new double[3];
    /// <summary>
    /// Set by LoadLeveCurent from the current level name; updateJar uses it as the key into each
    /// dicTopHu JSON object.
    /// </summary>
    private string gameType;
    private SmartFox sfs;
    /// <summary>
    /// Limits the silent re-sign-in in OnLoginError to one attempt for this lobby instance.
    /// </summary>
    private int retryLoginCount;
    /// <summary>
    /// Assigned in Start, not Awake, so it stays null until this lobby's Start has run.
    /// </summary>
    public static SlotLobby instance;

    // ReSharper disable once InconsistentNaming
    private void Awake()
    {
        Debug.Log("awake lobby");
        if (Scripts.Network.ConnectionManager.IsInitialized)
        {
            sfs = Scripts.Network.ConnectionManager.Connection;
            // Clears handlers left on the shared connection by the previous scene, so that only
            // the handlers CreateConnection adds will answer; the global message listener is then
            // added back.
            sfs.RemoveAllEventListeners();
            Scripts.Network.ConnectionManager.AddListenerHandleGlobalMessage();
        }
        else
        {
            // With no initialised manager, a fresh client is created; OnConnection hands it to the
            // manager once the connection succeeds.
            sfs = new SmartFox();
        }

        StaticData.CheckChangeScene = true;
        CreateConnection();
        // Seeds the jar texts with "0" because displayJar parses the current text as the starting
        // value of each change.
        huCuoc[1].text = "0";
        huCuoc[2].text = "0";
        huCuoc[3].text = "0";
        // Shows the bet values kept from an earlier GET_ROOM_INFO reply until GetListMucCuoc
        // overwrites them.
        mucCuocTxt[1].text = Commons.GetFriendlyNumber(StaticData.MUC_CUOC_1);
        mucCuocTxt[2].text = Commons.GetFriendlyNumber(StaticData.MUC_CUOC_2);
        mucCuocTxt[3].text = Commons.GetFriendlyNumber(StaticData.MUC_CUOC_3);
        HUDCanvas.Instance.Avatar.GetComponent<BasePlayer>().txtCash.gameObject.SetActive(true);
        

        // Only one of three background tracks is made audible: "Games" and "Diamond" share the
        // first, "HoaQua" uses the second and "AiCap" the third. Any other value leaves the
        // volumes as they were, and with background sound off all three are muted.
        if (StaticData.SOUND_BACKGROUND_ON)
        {
            if (StaticData.SOUND_IS_PLAYING == "Games" || StaticData.SOUND_IS_PLAYING == "Diamond")
            {
                HUDCanvas.Instance.setVolume(1.0f, 0f, 0f);
            }
            else if (StaticData.SOUND_IS_PLAYING == "HoaQua")
            {
                HUDCanvas.Instance.setVolume(0f, 1f, 0f);
            }
            else if (StaticData.SOUND_IS_PLAYING == "AiCap")
            {
                HUDCanvas.Instance.setVolume(0f, 0f, 1f);
            }
        }
        else
        {
            HUDCanvas.Instance.setVolume(0, 0, 0);
        }
    }

    // ReSharper disable once InconsistentNaming
    void Start()
    {
        // Switches the shared HUD to the in-game layout: hides the menu parts and copies cash,
        // avatar sprite and display name from the main avatar into the game header.
        HUDCanvas.Instance.btnDoiThuong.SetActive(false);
        HUDCanvas.Instance.LeftPanel.SetActive(false);
        HUDCanvas.Instance.Avatar.SetActive(false);
        HUDCanvas.Instance.PanelHeaderGame.SetActive(true);
        HUDCanvas.Instance.avataGame.GetComponent<BasePlayer>().txtCash.text = Commons.GetFriendlyNumber(StaticData.baseUser.balances.RUB);
        HUDCanvas.Instance.viberGame.text = Config.KW_CONTACT_PHONE;
        
        HUDCanvas.Instance.avataGame.GetComponent<BasePlayer>().imgAvatar.sprite = HUDCanvas.Instance.IconAvatar.sprite;
        HUDCanvas.Instance.avataGame.GetComponent<BasePlayer>().txtDisplayName.text = HUDCanvas.Instance.Avatar.GetComponent<BasePlayer>().txtDisplayName.text;
        HUDCanvas.Instance.btnThoat.SetActive(true);
        HUDCanvas.Instance.BroadCast.SetActive(false);
        instance = this;
        // Sets gameType, which updateJar needs as its lookup key, and picks the background and
        // icon set.
        LoadLeveCurent();

   
        HUDCanvas.Instance.panelButtonIngame.SetActive(false);
        StaticData.IN_GAME_PLAY = false;
    }

    // ReSharper disable once InconsistentNaming
    private void FixedUpdate()
    {
        if (sfs != null)
        {
            // Incoming SmartFox events are queued and only reach the handlers through
            // ProcessEvents, so nothing is handled while sfs is null after BackToLogin.
            sfs.ProcessEvents();
        }
    }

    private void CreateConnection()
    {
        // Handlers are attached before Connect so that the CONNECTION event cannot arrive
        // unhandled.
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);

        // An already open connection skips connect and login; it only hides the loading modal and
        // refreshes the cash, and this path sends neither GET_GAME_INFO nor a room join.
        if (!sfs.IsConnected)
        {
            // Without a login code the zone login cannot be built, so the scene returns to "Games"
            // at once.
            if(String.IsNullOrEmpty(StaticData.user.gameLoginCode))
            {
                BackToLogin();
                return;
            }

            ModalLoading.Show();

            ConfigData cfg = new ConfigData();
            if (string.IsNullOrEmpty(StaticData.user.gameHost))
            {
                // The default host is written back into StaticData.user, so later code sees the
                // same host that was used here.
                StaticData.user.gameHost = Config.SFS_DEFAULT_HOST;
            }
            cfg.Host = StaticData.user.gameHost;

            int gamePort = 0;
            // A missing or non-numeric port, such as "" or "abc", falls back to the default TCP
            // port.
            if(!Int32.TryParse(StaticData.user.gamePort, out gamePort))
            {
                gamePort = Config.SFS_DEFAULT_TCP_PORT;
            }
            cfg.Port = gamePort;
            string gameZone = StaticData.SELECTED_GAME;
            // Uses the selected game as the zone unless gameRoomId is positive, in which case the
            // user's own gameZone is used. SendLoginRequest applies the same rule, so connect and
            // login target the same zone.
            if(StaticData.user.gameRoomId > 0)
            {
                gameZone = StaticData.user.gameZone;
            }
            cfg.Zone = gameZone;
            sfs.Connect(cfg);
        }
        else
        {
            ModalLoading.Hide();
            HUDCanvas.Instance.ShowPlayerCash();
        }
    }
    
    private void OnConnection(BaseEvent evt)
    {
        if ((bool)evt.Params["success"])
        {
            // Publishes the connected client, so later code that reads
            // ConnectionManager.Connection gets this client.
            Scripts.Network.ConnectionManager.Connection = sfs;
            SendLoginRequest();
        }
        else
        {
            Debug.Log(evt.Params["errorMessage"]);
            ModalLoading.Hide();
            ModalDialogInstance.Instance.Show(
                "LỖI KẾT NỐI",
                "Không kết nối được tới máy chủ, vui lòng thử lại sau.",
                null, null,
                "ĐÓNG", BackToLogin);
        }
    }

    // ReSharper disable once InconsistentNaming
    private void OnConnectionLost(BaseEvent evt)
    {
        UserData.SetString("auto_login", "0");
        UserData.SetString("is_login_fb", "0");
        UserData.SetString("is_login_play_now", "1");
        Debug.Log("OnConnectionLost:" + evt.Params["reason"].ToString());
        string reason = "Kết nối tới máy chủ bị gián đoạn, vui lòng thử đăng nhập lại.";
        // The reason is matched as a lowercase substring. "idle" gives the inactivity message;
        // otherwise "kick" gives the other-device message; otherwise the generic text is used. For
        // example, "Idle" matches the first case.
        if (evt.Params["reason"].ToString().ToLower().Contains("idle"))
        {
            reason =
                "Kết nối tới máy chủ bị gián đoạn do người chơi không thực hiện thao tác nào trong thời gian dài. Vui lòng đăng nhập lại";
        }else if (evt.Params["reason"].ToString().ToLower().Contains("kick"))
        {
            reason = "Tài khoản của bạn đã đăng nhập vào hệ thống trên thiết bị khác.";
        }
        ModalDialogInstance.Instance.Show(
                "LỖI KẾT NỐI",
                reason,
                null, null,
                "ĐÓNG", () =>
                {
                    // LAST_SCENE is set only when the dialog button runs, just before the scene
                    // change.
                    StaticData.LAST_SCENE = "Games";
                    BackToLogin();
                });
    }
    
    // ReSharper disable once InconsistentNaming
    private void OnResponse(BaseEvent evt)
    {
        // cmd and params are read with "as", so a missing or differently typed value becomes null.
        // A null cmd is not handled, although the loading modal is still hidden.
        var cmd = evt.Params["cmd"] as String;
        var param = evt.Params["params"] as SFSObject;
        ModalLoading.Hide();
        if (cmd != null)
        {
            switch (cmd)
            {
                case "GET_GAME_INFO":
                    // Joins the room named by the current level, the same join OnLogin already
                    // sends; the resulting ROOM_JOIN event leads to OnJoinRoom.
                    sfs.Send(new JoinRoomRequest(AutoFade.GetLevelCurentPlay()));
                    break;
                case "GET_ROOM_INFO":
                    // Stores bets and free counts first. Badges are redrawn only when jackpotEvent
                    // has entries.
                    GetListMucCuoc(param);
                    GetListFree(param);
                    if (StaticData.jackpotEvent != null && StaticData.jackpotEvent.Length > 0)
                    {
                        GetJackPotHu();
                    }
                    break;
                case "USER_JOIN_ROOM":
                    UserJoinRoom_Response(param);
                    break;
                // Replies with cmd "Jar" are accepted and ignored.
                case "Jar":
                    break;
                case "LIST_JACKPOT":
                    // Reads nothing from this reply; updateJar uses the jar data already held in
                    // StaticData.dicTopHu.
                    updateJar();
                    break;
                case "broadCast":
                    // While APP_IN_REVIEW is set, broadcasts are dropped. Otherwise each win is
                    // shown as a notification and also queued in BroadCastListItem as a looping,
                    // normal-priority item.
                    if (StaticData.APP_IN_REVIEW == false)
                    {
                        String userName = param.GetUtfString(Params.BROADCAST_USER_NAME);
                        double winCash = param.GetDouble(Params.BROADCAST_WIN_CASH);
                        String gameName = Commons.GetRoomName(param.GetUtfString(Params.BROADCAST_ROOM_NAME));
                        var message = string.Format("Người chơi {0} thắng {1} tại game {2} ", userName, Commons.GetFriendlyNumber(winCash), gameName);
                        StartCoroutine(NotificationShowInstance.Init().ShowNoti(string.Empty, message));
                        BroadCastItem item = new BroadCastItem(message, LifeCycle.Loop, BroadcastType.Normal, BroadcastPriority.Normal, string.Empty, 0);
                        StaticData.BroadCastListItem.Add(item);
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Copies the Free_1 to Free_3 ints from a GET_ROOM_INFO reply into StaticData.
    /// </summary>
    private void GetListFree(ISFSObject param)
    {
        StaticData.FREE_1 = param.GetInt("Free_1");
        StaticData.FREE_2 = param.GetInt("Free_2");
        StaticData.FREE_3 = param.GetInt("Free_3");
    }

    private void GetJackPotHu()
    {
        // Hides every badge first, so a row shorter than listAniHu leaves no stale badge showing.
        for (int i = 0; i < listAniHu.Length; i++)
        {
            listAniHu[i].gameObject.SetActive(false);
        }

        // The lobby name picks the checkJackpotEvent row: Diamond uses 0, HoaQua 1 and AiCap 2,
        // and any other name leaves all badges hidden. Each nonzero value v shows badge i with
        // sprite v - 2; for example, the row {0, 3, 2} shows badge 1 with sprite 1 and badge 2
        // with sprite 0. A row must not be longer than listAniHu.
        if (StaticData.nameLobby == "Diamond")
        {
            for (int i = 0; i < StaticData.checkJackpotEvent[0].Length; i++)
            {
                if (StaticData.checkJackpotEvent[0][i] != 0)
                {
                    listAniHu[i].gameObject.SetActive(true);
                    listAniHu[i].gameObject.GetComponent<Image>().sprite =
                        listImgAniHu[StaticData.checkJackpotEvent[0][i] - 2];
                }
                else
                {
                    listAniHu[i].gameObject.SetActive(false);
                }
            }
        }
        else if (StaticData.nameLobby == "HoaQua")
        {
            for (int i = 0; i < StaticData.checkJackpotEvent[1].Length; i++)
            {
                if (StaticData.checkJackpotEvent[1][i] != 0)
                {
                    listAniHu[i].gameObject.SetActive(true);
                    listAniHu[i].gameObject.GetComponent<Image>().sprite =
                        listImgAniHu[StaticData.checkJackpotEvent[1][i] - 2];
                }
                else
                {
                    listAniHu[i].gameObject.SetActive(false);
                }
            }
        }
        else if (StaticData.nameLobby == "AiCap")
        {
            for (int i = 0; i < StaticData.checkJackpotEvent[2].Length; i++)
            {
                if (StaticData.checkJackpotEvent[2][i] != 0)
                {
                    listAniHu[i].gameObject.SetActive(true);
                    listAniHu[i].gameObject.GetComponent<Image>().sprite =
                        listImgAniHu[StaticData.checkJackpotEvent[2][i] - 2];
                }
                else
                {
                    listAniHu[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Stores the three Bet_ doubles and refreshes their texts. Index 0 gets a fixed label, which
    /// Click never parses because index 0 sets MUC_CUOC to 0.
    /// </summary>
    private void GetListMucCuoc(ISFSObject param)
    {
        StaticData.MUC_CUOC_1 = param.GetDouble("Bet_1");
        StaticData.MUC_CUOC_2 = param.GetDouble("Bet_2");
        StaticData.MUC_CUOC_3 = param.GetDouble("Bet_3");
        mucCuocTxt[0].text = "Miễn Phí";
        mucCuocTxt[1].text = Commons.GetFriendlyNumber(StaticData.MUC_CUOC_1);
        mucCuocTxt[2].text = Commons.GetFriendlyNumber(StaticData.MUC_CUOC_2);
        mucCuocTxt[3].text = Commons.GetFriendlyNumber(StaticData.MUC_CUOC_3);
        
    }

    private void updateJar()
    {
        // Each dicTopHu entry is a JSON object keyed by game type, and the value under gameType
        // becomes one jar. For example, if dicTopHu["1000"] holds {"HoaQua": 52000} and gameType
        // is "HoaQua", lstJar[1] becomes 52000.
        var lstJarValue = (IDictionary) Json.Deserialize(StaticData.dicTopHu["100"].ToString());
        lstJar[0] = double.Parse(lstJarValue[gameType].ToString());
        var lstJarValue2 = (IDictionary)Json.Deserialize(StaticData.dicTopHu["1000"].ToString());
        lstJar[1] = double.Parse(lstJarValue2[gameType].ToString());
        var lstJarValue3 = (IDictionary)Json.Deserialize(StaticData.dicTopHu["10000"].ToString());
        lstJar[2] = double.Parse(lstJarValue3[gameType].ToString());
        displayJar(lstJar);
    }

    private void displayJar(double[] result)
    {
        // Starts one CurrencyChange coroutine per jar text, from the number it shows now to the
        // new value; result[0] to result[2] map to huCuoc[1] to huCuoc[3].
        StartCoroutine(Commons.CurrencyChange(huCuoc[1], double.Parse(huCuoc[1].text),
                    result[0]
                    , 0.5f, true));
        StartCoroutine(Commons.CurrencyChange(huCuoc[2], double.Parse(huCuoc[2].text),
                    result[1], 0.5f, true));
        StartCoroutine(Commons.CurrencyChange(huCuoc[3], double.Parse(huCuoc[3].text),
                    result[2]
                    , 0.5f, true));
    }
    private void OnJoinRoom(BaseEvent evt)
    {
        ISFSObject obj = SFSObject.NewInstance();
        obj.PutUtfString("deviceType", Config.PLATFORM);
        // After every room join, asks the joined room's extension for GET_ROOM_INFO, passing the
        // platform as deviceType; OnResponse handles the reply.
        sfs.Send(new ExtensionRequest("GET_ROOM_INFO", obj, sfs.LastJoinedRoom));
        Debug.Log("OnJoinRoom Lobby");
    }

    private void OnLogin(BaseEvent evt)
    {
        ISFSObject obj = SFSObject.NewInstance();
        obj.PutUtfString("deviceType", Config.PLATFORM);
        // GET_GAME_INFO goes to the zone, not a room, and its reply sends the same room join again
        // from OnResponse.
        sfs.Send(new ExtensionRequest("GET_GAME_INFO", obj));

        // join the current game's room
        sfs.Send(new JoinRoomRequest(AutoFade.GetLevelCurentPlay()));

        // hide loading
        ModalLoading.Hide();
    }
    
    private void OnLoginError(BaseEvent evt)
    {
        Debug.Log(evt.Params["errorMessage"].ToString());
        int code = 0;
        // A missing or non-numeric errorCode leaves code at 0.
        Int32.TryParse(evt.Params["errorCode"].ToString(), out code);
        // Error code 6 is never retried, and its server message is shown as it is. Any other code
        // gets one silent retry: it signs in again with the stored username and the MD5 hash of
        // the stored password, and on success stores the new user data and resends the zone login.
        // A second failure or a failed sign-in shows the generic message.
        if (retryLoginCount == 0 && code != 6)
        {
            retryLoginCount++;
            ModalLoading.Show();
            string username = UserData.GetString("uname");
            string pw = Util.CalculateMD5Hash(UserData.GetString("password"));
            StartCoroutine(Commons.SignIn(username, pw, (SvcUserResult svcResult) =>
            {
                if (svcResult != null && svcResult.messages.Count == 0)
                {
                    StaticData.user = svcResult.data;
                    SendLoginRequest();
                }
                else
                {
                    ModalLoading.Hide();
                    ModalDialogInstance.Instance.Show(
                        "LỖI KẾT NỐI",
                        "Không kết nối được tới máy chủ, vui lòng thử lại sau.",
                        null, null,
                        "ĐÓNG", BackToLogin);
                }
            }));
        }
        else
        {
            StaticData.LAST_SCENE = "Games";
            ModalLoading.Hide();
            string errorMessage = "Không kết nối được tới máy chủ, vui lòng thử lại sau.";
            if(code == 6)
            {
                errorMessage = evt.Params["errorMessage"].ToString();
            }
            ModalDialogInstance.Instance.Show(
                "LỖI KẾT NỐI",
                errorMessage,
                null, null,
                "ĐÓNG", BackToLogin);
        }
    }

    private void SendLoginRequest()
    {
        ISFSObject logInObject = SFSObject.NewInstance();
        // The user's userId is the login name and the password is empty; gameLoginCode travels
        // inside the parameters object instead.
        logInObject.PutUtfString(Params.LOGIN_CODE, StaticData.user.gameLoginCode);
        string gameZone = StaticData.SELECTED_GAME;
        if (StaticData.user.gameRoomId > 0)
        {
            gameZone = StaticData.user.gameZone;
            Debug.Log(StaticData.user.gameZone);
        }
        Debug.Log("Login to zone: " + gameZone);
        Debug.Log(StaticData.user.gameZone);
        string userName = StaticData.user.userId;
        sfs.Send(new LoginRequest(userName, string.Empty, gameZone, logInObject));
    }

    private void UserJoinRoom_Response(ISFSObject pms)
    {
        ISFSObject obj = SFSObject.NewInstance();
        obj.PutUtfString("deviceType", Config.PLATFORM);
        // Sends the same GET_ROOM_INFO request that OnJoinRoom sends, aimed at the last joined
        // room.
        sfs.Send(new ExtensionRequest("GET_ROOM_INFO", obj, sfs.LastJoinedRoom));
        Debug.Log(string.Format("Join room response - {0:HH:mm:ss}", DateTime.Now));
    }

    private void BackToLogin()
    {
        // Destroy connection
        if (sfs != null)
        {
            // Listeners are removed before Disconnect, so none of this lobby's handlers run during
            // the disconnect. The manager is then cleared so no later code reuses the dropped
            // client.
            sfs.RemoveAllEventListeners();
            if (sfs.IsConnected)
            {
                sfs.Disconnect();
            }
            sfs = null;
            Scripts.Network.ConnectionManager.Connection = sfs;
        }
        AutoFade.LoadLevel("Games");
    }
    public void LoadLeveCurent()
    {
        gameType = AutoFade.GetLevelCurentPlay();
        // The level name is compared case-insensitively: "aicap" still picks background 0 and the
        // AiCap icons, "HoaQua" picks background 1, and any other name gets background 2 with the
        // Diamond icons.
        if (string.Compare(gameType, "AiCap", true) == 0)
        {
            BackGround.sprite = listBackGround[0];
            loadIcon(listIconAiCap);
        }
        else if (string.Compare(gameType, "HoaQua", true) == 0)
        {
            BackGround.sprite = listBackGround[1];
            loadIcon(listIconHoaQua);
        }
        else
        {
            BackGround.sprite = listBackGround[2];
            loadIcon(listIconDiamond);
        }
    }

    private void loadIcon(Sprite[] list)
    {
        // The given set must hold at least listIcon.Length sprites; any extra ones are ignored.
        for (int i = 0; i < listIcon.Length; i++)
        {
            listIcon[i].sprite = list[i];
        }
    }

    public void Click(int index)
    {
        AutoFade.LoadLevel(AutoFade.GetLevelCurentPlay());

        // Index 0 means a stake of 0. Indexes 1 to 3 parse the stake back from the shown bet text,
        // so that text must be a plain number for double.Parse.
        if (index == 0)
        {
            StaticData.MUC_CUOC = 0;
        }
        else
        {
            StaticData.MUC_CUOC = double.Parse(mucCuocTxt[index].text);
        }
        StaticData.JAR_INDEX = index;

        double val = 0;
        // The shown jar value for this index is kept, or 0 if its text does not parse.
        double.TryParse(huCuoc[index].text, out val);
        StaticData.JAR_VALUE_ONLOAD = val;
    }

   
    // ReSharper disable once InconsistentNaming
    public void backToMain()
    {
        // Unlike BackToLogin, this acts on ConnectionManager.Connection rather than sfs, and sends
        // a LogoutRequest before removing listeners and disconnecting.
        Scripts.Network.ConnectionManager.Connection.Send(new LogoutRequest());
        Scripts.Network.ConnectionManager.Connection.RemoveAllEventListeners();
        Scripts.Network.ConnectionManager.Connection.Disconnect();
        Scripts.Network.ConnectionManager.Connection = null;
        AutoFade.LoadLevel("Games");
    }
}
