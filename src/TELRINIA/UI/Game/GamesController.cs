/*
 * Runs the lobby screen after sign-in. It connects a SmartFox client to the initial zone, logs in
 * with the stored game login code, and on a successful login fills the game list, user panel,
 * broadcasts, news and event banners from the login payload. FixedUpdate pumps the client's event
 * queue through ProcessEvents and also drives the TaiXiu countdown. OnResponse routes extension
 * replies by command name to cash updates, goldTime and jackpot markers, the VQMM state and the
 * TaiXiu icon. A rejected login first refreshes the login code over HTTP, then falls back to a
 * full sign-in chosen by the saved login type. State is shared through StaticData, UserData
 * preferences and the HUDCanvas singleton.
 */
using Facebook.MiniJSON;
using Syrevia;
using Syrevia.Game;
using TELRINIA.Entities;
using TELRINIA.UI.Login;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TELRINIA.UI.Game
{
    /// <summary>
    /// Holds the SmartFox client for the lobby plus the TaiXiu and jackpot values it renders.
    /// Several methods address PanelGameList children by position, so the order in which OnLogin
    /// adds icons is part of the contract: active game configs first, then the TaiXiu icon.
    /// </summary>
    public class GamesController : MonoBehaviour
    {

        public RectTransform MidPanel;
        /// <summary>
        /// Parent of the icons created in OnLogin. updateJar and SetItemHu treat children 0, 1 and
        /// 2 as the Diamond, HoaQua and AiCap games, and SetItemHu expects every child to carry a
        /// GameIcon with at least three imgJackPot entries.
        /// </summary>
        public RectTransform PanelGameList;
        public GameObject Login;
        /// <summary>
        /// The active client. It can be replaced in Awake, GetStatea and JoinOtherZone; handlers
        /// belong to a particular instance, so a replacement needs its handlers registered again.
        /// </summary>
        private SmartFox sfs ;
        /// <summary>
        /// Counts login-code refreshes started by OnLoginError; only the first failure whose code
        /// is not 6 triggers one, and nothing in this class resets it.
        /// </summary>
        private int retryLoginCount;
        private int count;

        /// <summary>
        /// Jackpot badge sprites, indexed by a jackpot event's value minus 2, so value 2 selects
        /// element 0 and value 4 selects element 2.
        /// </summary>
        public Sprite[] ListImgJackpot;
        //Tai xiu
        public Sprite taiShowImg;
        public Sprite xiuSHowImg;
        /// <summary>
        /// Jar amounts per game filled by updateJar; index 0, 1 and 2 hold the values from the
        /// "100", "1000" and "10000" entries of StaticData.dicTopHu.
        /// </summary>
        double[] listHuKimCuong = new double[3];
        double[] listHuHoaQua = new double[3];
        double[] listHuAiCap = new double[3];
        /// <summary>
        /// Full length of a TaiXiu round from the last MINI_TAI_XIU_HOME_STATE reply, defaulting to
        /// 55 when the reply omits it; FixedUpdate passes it to Commons.TimerCountDown together
        /// with the remaining time.
        /// </summary>
        private float timeWait;
        /// <summary>
        /// Seconds left in the current TaiXiu round; FixedUpdate lowers it by the fixed step and
        /// stops updating the countdown once it reaches zero or below.
        /// </summary>
        private float timeRemainTemp;
        /// <summary>
        /// Latest tai and xiu totals from the server; when the round time is up both are set to the
        /// smaller of the two before being shown.
        /// </summary>
        private double taiCashTemp;
        private double xiuCashTemp;
        /// <summary>
        /// Created in OnLogin only when the login payload carries a game config list. Until then
        /// MINI_TAI_XIU_HOME_STATE replies break out before touching any state, so timeRemainTemp
        /// stays zero and FixedUpdate never reads this field.
        /// </summary>
        GameIcon TaiXiuIcon;

        /// <summary>
        /// Runs before OnEnable and Start. It chooses the client, then CreateConnection registers
        /// handlers and, when not yet connected, starts connecting, so the CONNECTION event can be
        /// dispatched from the first FixedUpdate onward.
        /// </summary>
        void Awake()
        {
            StaticData.SOUND_IS_PLAYING = "Games";
            Scripts.Network.ConnectionManager.Connection = null;
            if (Scripts.Network.ConnectionManager.IsInitialized)
            {
                sfs.RemoveAllEventListeners();
                sfs = Scripts.Network.ConnectionManager.Connection;
            }
            else
            {
                sfs = new SmartFox();
            }

            StaticData.CheckChangeScene = true;
            CreateConnection();

            // Background volume goes to 1 or 0 from the saved sound flag; the other two setVolume
            // arguments are 0 in both branches.
            if (StaticData.SOUND_BACKGROUND_ON)
            {
                HUDCanvas.Instance.setVolume(1, 0, 0);
            }
            else
            {
                HUDCanvas.Instance.setVolume(0, 0, 0);
            }
        }

        
        
        /// <summary>
        /// Runs after Awake and the first OnEnable and sets HUD visibility for the current login
        /// type. IN_SCENE_GAMES set here is cleared again by OnDisable.
        /// </summary>
        void Start()
        {
            StaticData.IN_SCENE_GAMES = true;
            
            // Play-now sessions lose btnThoat; other sessions load their avatar icon instead.
            if (UserData.GetBool("is_login_play_now", false))
            {
                HUDCanvas.Instance.btnThoat.SetActive(false);
            }
            else
                HUDCanvas.Instance.LoadAvataIcon();
            StaticData.IN_GAME_PLAY = false;
            HUDCanvas.Instance.panelButtonIngame.SetActive(false);
            HUDCanvas.Instance.PanelHeaderGame.SetActive(false);
            // While the app is flagged as in review, neither the HUD broadcast strip nor the
            // welcome message is shown.
            if (!StaticData.APP_IN_REVIEW)
            {
                HUDCanvas.Instance.BroadCast.SetActive(true);
                TextRunnerLoop.Instance.AddBroadCast("Chào mừng Bạn đến với Vua Xèng.",
                            LifeCycle.Loop, BroadcastType.Normal, BroadcastPriority.Normal);
            }
            // Applies the feature flags as they stand now; loadData calls CheckEnable again after
            // the server config arrives, so the HUD can change a second time.
            CheckEnable();

            // The password change button is offered only when neither the Facebook flag nor the
            // play-now flag is set.
            if (UserData.GetBool("is_login_fb", false) || UserData.GetBool("is_login_play_now", false))
                HUDCanvas.Instance.btnChangerPass.SetActive(false);
            else
                HUDCanvas.Instance.btnChangerPass.SetActive(true);

            // login_to_games is consumed here: the HUD is made active at full scale and the flag
            // is written back as "0".
            if (UserData.GetBool("login_to_games", false))
            {
                HUDCanvas.Instance.gameObject.SetActive(true);
                HUDCanvas.Instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
                UserData.SetString("login_to_games", "0");
            }
        }


        /// <summary>
        /// Called from OnLogin; objBeforeLogin is shown for play-now sessions and hidden for all
        /// others.
        /// </summary>
        private void SetEnable()
        {
            if (UserData.GetBool("is_login_play_now", false))
            {
                HUDCanvas.Instance.objBeforeLogin.SetActive(true);
            }
            else
            {
                HUDCanvas.Instance.objBeforeLogin.SetActive(false);
            }
        }

        /// <summary>
        /// Runs each time this object is enabled, including once between Awake and Start. It reads
        /// the play-now flag as the literal string "1" rather than through GetBool, and swaps
        /// LogoMini against btnDoiThuong, AvartarBG and btnDangXuat accordingly; btnThoat is hidden
        /// in both branches.
        /// </summary>
        void OnEnable()
        {
            if (HUDCanvas.Instance.LeftPanel != null)
            {
                HUDCanvas.Instance.LeftPanel.SetActive(true);
            }

            HUDCanvas.Instance.btnThoat.SetActive(false);
            if (UserData.GetString("is_login_play_now").Equals("1"))
            {
                HUDCanvas.Instance.btnDoiThuong.SetActive(false);
                HUDCanvas.Instance.AvartarBG.SetActive(false);
                HUDCanvas.Instance.LogoMini.SetActive(true);
                HUDCanvas.Instance.btnDangXuat.SetActive(false);
            }
            else
            {
                HUDCanvas.Instance.LogoMini.SetActive(false);
                HUDCanvas.Instance.btnDoiThuong.SetActive(true);
                HUDCanvas.Instance.AvartarBG.SetActive(true);
                HUDCanvas.Instance.btnDangXuat.SetActive(true);
            }
        }

        private void OnDisable()
        {
            // Clears the flag that Start sets.
            StaticData.IN_SCENE_GAMES = false;
        }
        /**
         * Must process sfs event
         * */
        void FixedUpdate()
        {
            // ProcessEvents dispatches whatever events the client has queued, so connection, login
            // and extension handlers run here on the main thread.
            if (sfs != null)
            {
                sfs.ProcessEvents();
            }
            // The countdown runs only while time remains. Example: a timeRemain of 30 reaches zero
            // after 30 seconds of fixed steps, and can end slightly below zero because the last
            // step is not clamped.
            if(timeRemainTemp > 0) 
            {
                timeRemainTemp -= Time.fixedDeltaTime;
                Commons.TimerCountDown(TaiXiuIcon.TimeDownImg, timeWait, timeRemainTemp);

            }
        }
        /// <summary>
        /// Logout then back to login scene
        /// </summary>
        public void LogoutClick()
        {
            // The confirmation dialog opens only while count is even; with an odd count, count is
            // incremented and no dialog appears. On confirm the access token is cleared,
            // auto_login is turned off, the play-now flag is set to "1", the avatar parts of the
            // HUD are hidden and the HUD returns to login with Games recorded as LAST_SCENE.
            if(count % 2 == 0)
            {
                ModalDialogInstance.Instance.Show("THÔNG BÁO", "Bạn muốn đăng xuất tài khoản?", "HỦY BỎ", null, "ĐỒNG Ý", () =>
                {
                    //  clear access token
                    StaticData.user.accessToken = string.Empty;
                    StaticData.LAST_SCENE = "Games";

                    UserData.SetString("auto_login", "0");
                    UserData.SetString("is_login_play_now", "1");

                    HUDCanvas.Instance.btnDoiThuong.SetActive(false);
                    HUDCanvas.Instance.AvartarBG.SetActive(false);
                    HUDCanvas.Instance.Avatar.SetActive(false);
                    HUDCanvas.Instance.BackToLogin();
                });
            }
            else
                count++;
            

        }

        private void OnJoinRoom(BaseEvent evt)
        {
        }

        /**
         * Event handler
         * */
        private void CreateConnection()
        {
            // Registers the six handlers on the current client before any connect, so the
            // CONNECTION result of the Connect call below is caught. When the client is already
            // connected nothing else happens here and no login request is sent.
            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
            //  Check Connection
            if (!sfs.IsConnected)
            {
                // Without a game login code the HUD goes straight back to login and no connection
                // is attempted.
                if (string.IsNullOrEmpty(StaticData.user.gameLoginCode))
                {
                    HUDCanvas.Instance.BackToLogin();
                    return;
                }
                ModalLoading.Show();
                ConfigData cfg = new ConfigData();
                // An empty stored host is replaced by Config.SFS_DEFAULT_HOST and written back
                // into StaticData.user, so later reads see the default too.
                if (string.IsNullOrEmpty(StaticData.user.gameHost))
                {
                    StaticData.user.gameHost = Config.SFS_DEFAULT_HOST;
                }
                cfg.Host = StaticData.user.gameHost;

                // A port that does not parse as an integer, such as an empty string or "abc",
                // falls back to Config.SFS_DEFAULT_TCP_PORT.
                int port = 0;
                if (!int.TryParse(StaticData.user.gamePort, out port))
                {
                    port = Config.SFS_DEFAULT_TCP_PORT;
                }
                cfg.Port = port;
                cfg.Zone = Config.SFS_INIT_ZONE;
                // Connect is asynchronous; the outcome arrives as a CONNECTION event handled by
                // OnConnection, which then logs in.
                sfs.Connect(cfg);
            }
        }
        /**
         * Send login request to Casino zone
         * */
        private void SendLoginRequest()
        {
            // Logs into Config.SFS_INIT_ZONE with the user id as name, an empty password and the
            // game login code in the extra params. The answer comes back as LOGIN, handled by
            // OnLogin, or LOGIN_ERROR, handled by OnLoginError. It is called after a connect
            // succeeds and after each re-sign-in path obtains fresh credentials.
            ISFSObject loginData = SFSObject.NewInstance();
            loginData.PutUtfString(Params.LOGIN_CODE, StaticData.user.gameLoginCode);
            string uid = StaticData.user.userId;
            LoginRequest request = new LoginRequest(uid, string.Empty, Config.SFS_INIT_ZONE, loginData);
            sfs.Send(request);
        }

       
        /**
         * sfs success connect return
         * */
        private void OnConnection(BaseEvent evt)
        {
            // evt.Params["success"] must hold a bool. On success the client is published to
            // ConnectionManager so GetStatea can reuse it; on failure the loading overlay is
            // closed and the dialog's close action returns to login.
            Debug.Log("OnConnection");
            if ((bool)evt.Params["success"])
            {
                Scripts.Network.ConnectionManager.Connection = sfs;
                SendLoginRequest();
            }
            else
            {
                ModalLoading.Hide();
                ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, vui lòng thử lại sau.", null, null, "ĐÓNG", HUDCanvas.Instance.BackToLogin);
            }
        }
        /**
         * sfs connection is lost
         * */
        private void OnConnectionLost(BaseEvent evt)
        {
            // Connection loss resets auto_login and the Facebook flag and sets the play-now flag
            // to "1" before the dialog appears. The reason text is lower-cased, so "Idle" and
            // "idle" both pick the idle message, and anything containing "kick" picks a third
            // message; all other reasons keep the generic text.
            UserData.SetString("auto_login", "0");
            UserData.SetString("is_login_play_now", "1");
            UserData.SetString("is_login_fb", "0");
            string msg = "Kết nối tới máy chủ bị gián đoạn, vui lòng thử đăng nhập lại.";

            if (evt.Params["reason"].ToString().ToLower().Contains("idle"))
            {
                msg = "Kết nối tới máy chủ bị gián đoạn do người chơi không thực hiện thao tác nào trong thời gian dài. Vui lòng đăng nhập lại";
            }
            else if (evt.Params["reason"].ToString().ToLower().Contains("kick"))
            {
                msg = "Tài khoản của bạn đã đăng nhập vào hệ thống trên thiết bị khác.";
            }

            ModalDialogInstance.Instance
            .Show("LỖI KẾT NỐI", msg, null, null, "ĐÓNG", () =>
            {
                StaticData.LAST_SCENE = "Games";
                HUDCanvas.Instance.BackToLogin();
            });
        }

        /**
         * response event from sfs2x casino zone
         * */
        private void OnResponse(BaseEvent evt)
        {
            // Dispatches extension replies by cmd. A null cmd skips the switch and an unknown cmd
            // falls to default, but the loading overlay is hidden after every reply either way.
            // param is taken as SFSObject, and each case reads its fields straight from it.
            string cmd = evt.Params["cmd"] as string;
            ISFSObject param = evt.Params["params"] as SFSObject;
            if (cmd != null)
            {
                switch (cmd)
                {
                    case "GET_GAME_INFO":
                        // Only replies that carry JSON_DATA update the stored user and the avatar.
                        if (param.ContainsKey(Params.JSON_DATA))
                        {
                            StoreStaticUserData(param.GetUtfString(Params.JSON_DATA));
                        }
                        break;
                    case "PLAYER_CHANGE_CASH":
                        // Ignored until the client has a logged-in user. The new cash comes from
                        // userCashAffect when present, otherwise from the UserCash user variable,
                        // and is written to both StaticData.baseUser and the avatar's BasePlayer.
                        if (sfs.MySelf != null)
                        {
                            string userMessage = param.GetUtfString("userMessageAffect");
                            if (!string.IsNullOrEmpty(userMessage))
                                ModalDialogInstance.Instance.Show(userMessage);
                            if (param.ContainsKey("userCashAffect"))
                            {
                                StaticData.baseUser.balances.RUB = param.GetDouble("userCashAffect");
                            }
                            else
                            {
                                StaticData.baseUser.balances.RUB = sfs.MySelf.GetVariable("UserCash").GetDoubleValue();
                            }
                            BasePlayer p = HUDCanvas.Instance.Avatar.GetComponentInChildren<BasePlayer>();
                            p.UserCash = StaticData.baseUser.balances.RUB;
                        }
                        break;
                    case "USER_JOIN_ROOM":
                        // Joining is delegated to Util.JoinRoom with the room id and password from
                        // the reply.
                        Util.JoinRoom(param.GetInt("roomID"), param.GetUtfString("password"));
                        break;
                    case "GET_TIME":
                        
                        // date_time is read as milliseconds since the Unix epoch, the unit
                        // ConvertToDateTime expects.
                        double time = param.GetLong("date_time");
                        
                        // Scans goldTime events that have configured time frames. Each frame's
                        // beginTime and endTime are six-character HHmmss strings, cut at positions
                        // 0, 2 and 4; for example "193000" becomes 19:30:00.
                        for (int i = 0; i < StaticData.eventInfo.Length; i++)
                        {
                            EventInfo eventInfo = StaticData.eventInfo[i];
                            if (eventInfo.eventType == "goldTime")
                            {
                                if (eventInfo.eventData.cfgData != null)
                                {
                                    if (eventInfo.eventData.cfgData.timeFrames != null)
                                    {
                                        for (int j = 0; j < eventInfo.eventData.cfgData.timeFrames.Length; j++)
                                        {
                                            string timeStart_hh = eventInfo.eventData.cfgData.timeFrames[j].beginTime.Substring(0, 2);
                                            string timeStart_mm = eventInfo.eventData.cfgData.timeFrames[j].beginTime.Substring(2, 2);
                                            string timeStart_ss = eventInfo.eventData.cfgData.timeFrames[j].beginTime.Substring(4);
                                            string timeEnd_hh = eventInfo.eventData.cfgData.timeFrames[j].endTime.Substring(0, 2);
                                            string timeEnd_mm = eventInfo.eventData.cfgData.timeFrames[j].endTime.Substring(2, 2);
                                            string timeEnd_ss = eventInfo.eventData.cfgData.timeFrames[j].endTime.Substring(4);

                                            // Frame bounds take year, month and day from the
                                            // server time converted to local time, so every frame
                                            // is evaluated on the server's current day.
                                            DateTime startTime = new DateTime(ConvertToDateTime(time).Year, ConvertToDateTime(time).Month,
                                            ConvertToDateTime(time).Day, int.Parse(timeStart_hh), int.Parse(timeStart_mm), int.Parse(timeStart_ss));
                                            DateTime endTime = new DateTime(ConvertToDateTime(time).Year, ConvertToDateTime(time).Month,
                                            ConvertToDateTime(time).Day, int.Parse(timeEnd_hh), int.Parse(timeEnd_mm), int.Parse(timeEnd_ss));
                                            double fromTime = eventInfo.eventData.fromTime;
                                            double toTime = eventInfo.eventData.toTime;

                                            // A frame counts only when it is enabled and the
                                            // server time lies strictly between the event's
                                            // fromTime and toTime; then the icon is shown in its
                                            // before-start form, otherwise it is hidden. When no
                                            // frame is in progress, the last frame examined
                                            // therefore decides the icon's visibility.
                                            if (eventInfo.eventData.cfgData.timeFrames[j].enabled == true && time < toTime && time > fromTime)
                                            {
                                                HUDCanvas.Instance.ItemGioVang.SetActive(true);
                                                DateTime date = new DateTime(ConvertToDateTime(time).Year, ConvertToDateTime(time).Month,
                                                ConvertToDateTime(time).Day, 0, 0, 0);
                                                HUDCanvas.Instance.ItemGioVang.GetComponent<EvenIconGioVang>().ShowIconEventBefore(eventInfo.title,eventInfo.content, date, eventInfo.id, eventInfo.eventType);
                                                // When the server time also falls inside today's
                                                // frame, the icon starts a countdown of endTime
                                                // minus now; at 19:45:00 in a 193000 to 200000 frame
                                                // that is 15 minutes. Setting i to the array length
                                                // and breaking ends both loops, so the first running
                                                // frame wins.
                                                if (time > ConvertToTimestamp(startTime) && time < ConvertToTimestamp(endTime))
                                                {
                                                    var timeshow = endTime - ConvertToDateTime(time);
                                                    StartCoroutine(HUDCanvas.Instance.ItemGioVang.GetComponent<EvenIconGioVang>().ShowIconEven(eventInfo.title,timeshow, eventInfo.id));
                                                    i = StaticData.eventInfo.Length;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                HUDCanvas.Instance.ItemGioVang.SetActive(false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Jackpot markers are refreshed from the same server time, and only when
                        // login delivered a non-empty jackpot event list.
                        if(StaticData.jackpotEvent != null)
                        {
                            if (StaticData.jackpotEvent.Length > 0)
                            {
                                SetItemHu(time);
                            }
                        }
                        break;
                    case "VQMM_GET_STATE":
                        // soLuotQuay is stored on the HUD. The VQMM dialog opens on its own only
                        // when the count is positive, LOGIN_TO_GAME is set and CHECK_ENABLE_VQMM
                        // is still true; clearing that flag keeps it from reopening on later
                        // replies, and PanelReadNews is scaled to zero at the same time.
                        HUDCanvas.Instance.notiNumberVongQuay = param.GetInt("soLuotQuay");
                        if(HUDCanvas.Instance.notiNumberVongQuay > 0 && StaticData.LOGIN_TO_GAME && StaticData.CHECK_ENABLE_VQMM)
                        {
                            HUDCanvas.Instance.vongQuayDialog.SetActive(true);
                            HUDCanvas.Instance.PanelReadNews.transform.localScale = new Vector3(0, 0, 0);
                            StaticData.CHECK_ENABLE_VQMM = false;
                        }
                            
                        HUDCanvas.Instance.SetIconNew();
                        break;
                    case "broadCast":
                        // Builds a win message from the winner's name, the amount formatted by
                        // Commons.GetFriendlyNumber and the room name mapped by
                        // Commons.GetRoomName. It is queued in StaticData.BroadCastListItem rather
                        // than shown directly, and dropped while the app is in review.
                        string userName = param.GetUtfString(Params.BROADCAST_USER_NAME);
                        double cash = param.GetDouble(Params.BROADCAST_WIN_CASH);
                        string roomName = Commons.GetRoomName(param.GetUtfString(Params.BROADCAST_ROOM_NAME));
                        string msg = "Người chơi " + userName + " thắng " + Commons.GetFriendlyNumber(cash) + " tại game " + roomName + " ";
                        if (!StaticData.APP_IN_REVIEW)
                        {
                            BroadCastItem obj = new BroadCastItem(msg,
                                LifeCycle.Loop, BroadcastType.Normal, BroadcastPriority.Normal);
                            StaticData.BroadCastListItem.Add(obj);
                        }
                        break;
                    case "MINI_TAI_XIU_HOME_STATE": 
                        // Nothing happens until OnLogin has created the TaiXiu icon; the else
                        // branch breaks out before any field is touched. A missing timeWaiting
                        // falls back to 55 and a missing timeRemain to 0.
                        if (TaiXiuIcon != null)
                        {
                            TaiXiuIcon.txtTime.gameObject.SetActive(true);
                            TaiXiuIcon.TaiXiuImgShow.gameObject.SetActive(false);
                            TaiXiuIcon.txtTime.fontSize = 60;
                            if (param.ContainsKey("timeWaiting"))
                            {
                                timeWait = param.GetFloat("timeWaiting");
                            }
                            else timeWait = 55;
                            
                        }
                        else break;
                        if (param.ContainsKey("timeRemain"))
                        {
                            timeRemainTemp = param.GetFloat("timeRemain");
                        }
                        else
                        {
                            timeRemainTemp = 0f;
                        }
                        TaiXiuIcon.txtTime.text = timeRemainTemp.ToString();

                        taiCashTemp = param.GetDouble("taiTotalCash");
                        xiuCashTemp = param.GetDouble("xiuTotalCash");

                        // When no time remains, both totals are replaced by the smaller one and
                        // the label switches to fixed status text in a smaller font; for example
                        // tai 500 and xiu 300 both display 300.
                        if (timeRemainTemp <= 0)
                        {
                            taiCashTemp = xiuCashTemp = Mathf.Min((float)taiCashTemp, (float)xiuCashTemp);
                            TaiXiuIcon.txtTime.fontSize = 30;
                            TaiXiuIcon.txtTime.text = "Chờ cân cửa...";
                        }
                        StartCoroutine(Commons.CurrencyChange(TaiXiuIcon.txtTai, taiCashTemp, taiCashTemp, 0.5f, true));
                        StartCoroutine(Commons.CurrencyChange(TaiXiuIcon.txtXiu, xiuCashTemp, xiuCashTemp, 0.5f, true));

                        break;
                    case "GLOBAL_MESSAGE":
                        // Only messages carrying a TAI_XIU key are handled; their SCORE picks the
                        // result image after a two-second delay in displayTaiXiu.
                        if (param.ContainsKey("TAI_XIU"))
                        {
                            int score = param.GetInt("SCORE");

                            StartCoroutine(displayTaiXiu(score));
                        }
                        break;
                    case "LIST_JACKPOT":
                        // The reply body is not read; updateJar uses whatever StaticData.dicTopHu
                        // already holds.
                        updateJar();
                        break;
                    default:
                        break;
                }
            }
            ModalLoading.Hide();
        }

        /// <summary>
        /// Needs all three keys "100", "1000" and "10000"; if any is missing, or dicTopHu is null,
        /// the labels keep their previous values. Each entry is a JSON object string whose Diamond,
        /// HoaQua and AiCap fields parse as doubles; for example a "1000" entry with Diamond
        /// 2500000 puts 2500000 into listHuKimCuong[1].
        /// </summary>
        void updateJar()
        {
            if (StaticData.dicTopHu == null) return;
            if (!StaticData.dicTopHu.Contains("100") || !StaticData.dicTopHu.Contains("1000") || !StaticData.dicTopHu.Contains("10000")) return;

            IDictionary jar_100 = (IDictionary)Json.Deserialize(StaticData.dicTopHu["100"].ToString());
            listHuKimCuong[0] = double.Parse(jar_100["Diamond"].ToString());
            listHuHoaQua[0] = double.Parse(jar_100["HoaQua"].ToString());
            listHuAiCap[0] = double.Parse(jar_100["AiCap"].ToString());

            IDictionary jar_1000 = (IDictionary)Json.Deserialize(StaticData.dicTopHu["1000"].ToString());
            listHuKimCuong[1] = double.Parse(jar_1000["Diamond"].ToString());
            listHuHoaQua[1] = double.Parse(jar_1000["HoaQua"].ToString());
            listHuAiCap[1] = double.Parse(jar_1000["AiCap"].ToString());

            IDictionary jar_10000 = (IDictionary)Json.Deserialize(StaticData.dicTopHu["10000"].ToString());
            listHuKimCuong[2] = double.Parse(jar_10000["Diamond"].ToString());
            listHuHoaQua[2] = double.Parse(jar_10000["HoaQua"].ToString());
            listHuAiCap[2] = double.Parse(jar_10000["AiCap"].ToString());

            // Children 0, 1 and 2 receive the Diamond, HoaQua and AiCap jars in that order, so the
            // first three active configs from login must be those games in that order.
            PanelGameList.GetChild(0).GetComponent<GameIcon>().setTextHu(listHuKimCuong[0], listHuKimCuong[1], listHuKimCuong[2]);
            PanelGameList.GetChild(1).GetComponent<GameIcon>().setTextHu(listHuHoaQua[0], listHuHoaQua[1], listHuHoaQua[2]);
            PanelGameList.GetChild(2).GetComponent<GameIcon>().setTextHu(listHuAiCap[0], listHuAiCap[1], listHuAiCap[2]);
        }
        
        /// <summary>
        /// Waits two seconds, then swaps the countdown text for the result image. A score above 10
        /// shows taiShowImg and 10 or less shows xiuSHowImg; for example 11 gives tai and 10 gives
        /// xiu.
        /// </summary>
        IEnumerator displayTaiXiu(int score)
        {
            yield return new WaitForSeconds(2f);
            TaiXiuIcon.txtTime.gameObject.SetActive(false);
            TaiXiuIcon.TaiXiuImgShow.gameObject.SetActive(true);
            if (score > 10)
            {
                TaiXiuIcon.TaiXiuImgShow.sprite = taiShowImg;
            }else TaiXiuIcon.TaiXiuImgShow.sprite = xiuSHowImg;
        }
        /**
         * Store User Data
         * */
        void StoreStaticUserData(string jsonUserData)
        {
            // Replaces StaticData.baseUser with the parsed info and pushes name, avatar and cash
            // to the HUD avatar. The format string has only {0}, so the name shown is displayName
            // alone and the user id argument does not appear in it.
            BaseUserInfo info = JsonUtility.FromJson<BaseUserInfo>(jsonUserData);
            StaticData.baseUser = info;
            BasePlayer p = HUDCanvas.Instance.Avatar.GetComponentInChildren<BasePlayer>();
            p.DisplayName = string.Format("{0}", info.displayName, StaticData.user.userId);
            p.UserAvatar = info.avatarUri;
            p.UserCash = info.balances.RUB;
        }
        /**
         * Sfs2x Login Success
         * */

        void OnLogin(BaseEvent evt)
        {
            // Runs once the zone accepts the login. It asks the server to refresh user variables
            // for this device type, then applies each optional part of the login payload in turn.
            // Order matters: the jackpot events are stored before LoadBannerEvent sends GET_TIME,
            // whose reply reads them.
            SetEnable();
            ISFSObject userParam = SFSObject.NewInstance();
            userParam.PutUtfString("deviceType", Config.PLATFORM);

            sfs.Send(new ExtensionRequest("UPDATE_USER_VAR_FROM_CACHE", userParam));

            ISFSObject param = (ISFSObject)evt.Params["data"];

            //  Store Game Configs
            if (param.ContainsKey(Params.JSON_CONFIG))
            {
                // Each active game config gets a GameIcon from the prefab with zero jars; inactive
                // configs get no icon. Scale and position are reset after SetParent because the
                // instance keeps its world transform when reparented this way.
                Debug.Log("--------------------------" + param.GetUtfString(Params.JSON_CONFIG));

                GameConfigList gameConfigList = JsonUtility.FromJson<GameConfigList>(param.GetUtfString(Params.JSON_CONFIG));
                foreach (GameConfig gameConfig in gameConfigList.games)
                {
                    if (gameConfig.active)
                    {
                        GameObject goIcon = Instantiate(Resources.Load<GameObject>("Prefaps/Game/GameIcon"));
                        GameIcon icon = goIcon.GetComponent<GameIcon>();
                        icon.url = gameConfig.url;
                        icon.Config = gameConfig;
                        icon.setTextHu(0, 0, 0);
                        goIcon.transform.SetParent(PanelGameList);
                        goIcon.transform.localScale = new Vector3(1, 1, 1);
                        goIcon.transform.localPosition = new Vector3(0, 0, 0);

                    }
                }
                //TaiXiu
                GameObject goTaiXiuIcon = Instantiate(Resources.Load<GameObject>("Prefaps/Game/GameIcon"));
                // The TaiXiu icon is not part of the server list; it is built from a local config
                // and appended after the game icons in PanelGameList.
                TaiXiuIcon = goTaiXiuIcon.GetComponent<GameIcon>();
                GameConfig configTaiXiu = new GameConfig();
                configTaiXiu.SetValue("TaiXiu", string.Empty, string.Empty, string.Empty, true, false);
                TaiXiuIcon.Config = configTaiXiu;
                TaiXiuIcon.transform.SetParent(PanelGameList);
                TaiXiuIcon.transform.localScale = new Vector3(1, 1, 1);
                TaiXiuIcon.transform.localPosition = new Vector3(0, 0, 0);
            }
            if (param.ContainsKey(Params.JSON_DATA))
            {
                // User info is stored at once, but the avatar is filled by FindAvatar only after
                // the HUD objects become active.
                var jsonUserData = param.GetUtfString(Params.JSON_DATA);
                BaseUserInfo info = JsonUtility.FromJson<BaseUserInfo>(jsonUserData);
                Debug.Log("user : " + info);
                StaticData.baseUser = info;
                StartCoroutine(FindAvatar(info));
            }
            // Server broadcasts are queued unless the app is in review.
            if (param.ContainsKey(Params.JSON_DATA_BROAD_CAST_MSG) && !StaticData.APP_IN_REVIEW)
            {
                AddServerBroadcastMessage(param.GetUtfString(Params.JSON_DATA_BROAD_CAST_MSG));
            }
            // News is loaded only for sessions that are not play-now, only while isNewLogin is
            // false and only when no news array is held yet; reloadLayoutNew then builds the list.
            if (!UserData.GetString("is_login_play_now").Equals("1") && !StaticData.isNewLogin && param.ContainsKey(Params.POPUP_EVENT) && param.GetUtfString(Params.POPUP_EVENT) != null )
            {
                if(StaticData.NewsArray == null ||StaticData.NewsArray.Length == 0)
                {
                    //tin tức và thông báo
                    StaticData.NewsArray = JsonHelper.getJsonArray<NewsItem>(param.GetUtfString(Params.POPUP_EVENT));
                    if (StaticData.NewsArray != null && StaticData.NewsArray.Length > 0)
                    {
                        StartCoroutine(reloadLayoutNew());
                    }
                    
                }
                
                
            }
            if (param.ContainsKey(Params.JACKPOT_EVENT))
            {
                // Stored for SetItemHu, which runs when the GET_TIME reply arrives.
                StaticData.jackpotEvent = JsonHelper.getJsonArray<JackpotEventInfo>(param.GetUtfString(Params.JACKPOT_EVENT));
            }
            if (param.ContainsKey(Params.JSON_DATA_EVENT))
            {
                // Banners are rebuilt in a coroutine, which also sends the GET_TIME request; no
                // other code in this class asks for server time.
                StartCoroutine(LoadBannerEvent(param));
            }
            // Sessions that are not play-now request the VQMM and mail state and get a visible HUD
            // unless a mini game is on screen; play-now sessions keep the HUD at scale zero,
            // hidden but still active. The loading overlay is closed here only in the first
            // branch.
            if (!UserData.GetBool("is_login_play_now", false))
            {
                GetStatea();
                HUDCanvas.Instance.loadMailState();
                if (!HUDCanvas.Instance.isDisplayMiniGame)
                {
                    HUDCanvas.Instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
                }

                ModalLoading.Hide();
            }
            else
            {
                HUDCanvas.Instance.gameObject.transform.localScale = new Vector3(0, 0, 0);
            }
            // The app config request is sent on every login and ends with CheckEnable, so feature
            // flags can change after the HUD is shown.
            loadData();
            HUDCanvas.Show();
        }
        IEnumerator LoadBannerEvent(ISFSObject param)
        {
            // Replaces the banner strip with one ad per event from JSON_DATA_EVENT. Old dots are
            // destroyed, but old ads only when their Button is enabled, so ads with a disabled
            // Button stay in the strip and are counted below. The 0.02 second wait after each
            // child lets the deferred Destroy calls complete before childCount is read.
            StaticData.eventInfo = JsonHelper.getJsonArray<EventInfo>(param.GetUtfString(Params.JSON_DATA_EVENT));
            foreach (Transform item in HUDCanvas.Instance.scrollDot)
            {
                Destroy(item.gameObject);
            }
            foreach (Transform item in HUDCanvas.Instance.ListAds)
            {
                if (item.gameObject.GetComponent<Button>().enabled)
                {
                    Destroy(item.gameObject, 0);
                }
                yield return new WaitForSeconds(0.02f);
            }
            for (int i = 0; i < StaticData.eventInfo.Length; i++)
            {
                Debug.Log(StaticData.eventInfo.Length);
                EventInfo eventInfo = StaticData.eventInfo[i];
                // Each ad is instantiated and moved under ListAds without keeping its world
                // position, then given its image URL and event details.
                GameObject goAds = Instantiate(HUDCanvas.Instance.BtnAds, this.transform, false);
                goAds.transform.SetParent(HUDCanvas.Instance.ListAds, false);
                goAds.GetComponent<LoadImgEvent>().SetImgAdsByUrl(eventInfo.image);
                goAds.GetComponent<LoadImgEvent>().SetEvent(eventInfo.title, eventInfo.content, eventInfo.eventType, eventInfo.url, eventInfo.priority);
            }
            // The strip's old x is saved in posAdsX before the strip is moved to x 0, the origin
            // slideEvent starts from.
            HUDCanvas.Instance.posAdsX = HUDCanvas.Instance.ListAds.gameObject.GetComponent<RectTransform>().localPosition.x;
            HUDCanvas.Instance.ListAds.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f);
            // GET_TIME is sent only after StaticData.eventInfo is set, so the goldTime scan in
            // OnResponse sees these events.
            sfs.Send(new ExtensionRequest("GET_TIME", SFSObject.NewInstance()));
            //dots
            if (HUDCanvas.Instance.ListAds.childCount >= 0)
            {
                // Dot row padding is 100 for fewer than 3 ads, 80 for 3 or 4, and left unchanged
                // for 5 or more.
                if (HUDCanvas.Instance.ListAds.childCount < 3)
                {
                    HUDCanvas.Instance.scrollDot.GetComponent<HorizontalLayoutGroup>().padding.left = 100;
                    HUDCanvas.Instance.scrollDot.GetComponent<HorizontalLayoutGroup>().padding.right = 100;
                }
                else if (HUDCanvas.Instance.ListAds.childCount <= 4)
                {
                    HUDCanvas.Instance.scrollDot.GetComponent<HorizontalLayoutGroup>().padding.left = 80;
                    HUDCanvas.Instance.scrollDot.GetComponent<HorizontalLayoutGroup>().padding.right = 80;
                }
                // One dot per ad child, the first using dot2 as the active marker; slideEvent
                // moves the marker later.
                for (int i = 0; i < HUDCanvas.Instance.ListAds.childCount; i++)
                {
                    GameObject goDot = Instantiate(HUDCanvas.Instance.dot, this.transform.position, Quaternion.identity);
                    goDot.transform.SetParent(HUDCanvas.Instance.scrollDot, false);
                    if (i == 0)
                    {
                        goDot.GetComponent<Image>().sprite = HUDCanvas.Instance.dot2;
                    }
                }
                Debug.Log("HUDCanvas.Instance.scrollDot " + HUDCanvas.Instance.scrollDot.childCount);
            }
            // Sliding starts only when at least one ad exists, stepping 290 units per ad.
            if (HUDCanvas.Instance.ListAds.childCount > 0)
            {
                StartCoroutine(slideEvent(290));
            }

        }
        
        private IEnumerator reloadLayoutNew()
        {
            // The first pass opens the news panel and sets isNewLogin when any item has a
            // non-empty title; the second pass creates a News_Item for every entry, empty titles
            // included.
            for (int i = 0; i < StaticData.NewsArray.Length; i++)
            {
                Debug.Log(StaticData.NewsArray.Length);
                NewsItem _newItem = StaticData.NewsArray[i];
                if (_newItem.title != string.Empty)
                {
                    HUDCanvas.Instance.PanelReadNews.SetActive(true);
                    StaticData.isNewLogin = true;
                }
                
            }
            for (int i = 0; i < StaticData.NewsArray.Length; i++)
            {
                NewsItem _newItem = StaticData.NewsArray[i];
                GameObject goNew = Instantiate(Resources.Load<GameObject>("Prefaps/Slot/News_Item"));
                goNew.GetComponent<News>().title.text = _newItem.title;
                goNew.GetComponent<News>().content.text = _newItem.content;
                goNew.transform.SetParent(HUDCanvas.Instance.PanelNewsList, false);

            }
            
            // Turning the ContentSizeFitter off and on again with short waits forces the list size
            // to be recomputed after the new children are added; the list is then scrolled back to
            // y 0. The whole coroutine takes about 0.3 seconds.
            HUDCanvas.Instance.PanelNewsList.gameObject.GetComponent<ContentSizeFitter>().enabled = false;
            yield return new WaitForSeconds(0.1f);
            HUDCanvas.Instance.PanelNewsList.gameObject.GetComponent<ContentSizeFitter>().enabled = true;
            yield return new WaitForSeconds(0.1f);

            yield return new WaitForSeconds(0.1f);
            HUDCanvas.Instance.PanelNewsList.localPosition = new Vector3(HUDCanvas.Instance.PanelNewsList.localPosition.x, 0f, 0f);

        }
        /**
 * Load scene from Asset Bundle
 * */
        private IEnumerator loadScene()
        {

            // Requests the "aicap-scene" bundle through GameResourcesManager and, when it arrives,
            // loads the first scene path it holds; a null bundle leaves the current scene in
            // place. The outer coroutine finishes when the download coroutine does.
            IEnumerator downloadCoroutine = GameResourcesManager.instance.loadBundle("aicap-scene", (bundle) =>
            {
                if (bundle != null)
                {
                    Debug.Log(bundle.GetAllScenePaths()[0]);
                    SceneManager.LoadScene(bundle.GetAllScenePaths()[0]);
                }

            });
            yield return StartCoroutine(downloadCoroutine);
        }

        public void LoadImgEvent(int index, string _urlImg)
        {
        }



        /**
         * SFS Login failed
         * */
        private void OnLoginError(BaseEvent evt)
        {
            // An errorCode that does not parse counts as 0. The first failure with any code other
            // than 6 gets one retry through RequestGameLoginCode; every later failure, and any
            // code 6, ends at a dialog that returns to login, and for code 6 that dialog shows the
            // server's errorMessage. Example: code 2 twice retries once and then fails; code 6
            // fails at once.
            Debug.Log("OnLoginError");
            int errorCode = 0;
            int.TryParse(evt.Params["errorCode"].ToString(), out errorCode);

            if (retryLoginCount == 0 && errorCode != 6)
            {
                retryLoginCount++;
                ModalLoading.Show();
                RequestGameLoginCode();
            }
            else
            {
                StaticData.LAST_SCENE = "Games";
                ModalLoading.Hide();
                string msg = "Không kết nối được tới máy chủ, vui lòng thử lại sau.";
                if (errorCode == 6)
                {
                    msg = evt.Params["errorMessage"].ToString();
                }

                ModalDialogInstance.Instance
                    .Show("LỖI KẾT NỐI", msg, null, null, "ĐÓNG", HUDCanvas.Instance.BackToLogin);
            }
        }
        /**
         * Join Other Zone
         * */
        private void JoinOtherZone(string otherZone, string host, int port, string serverId)
        {
            // Removes the old client's listeners before disconnecting it, so that disconnect
            // reaches none of these handlers. It then builds a client with ThreadSafeMode on,
            // registers five handlers without ROOM_JOIN, and connects to the given zone and port;
            // a successful connect continues in OnConnection.
            if (sfs != null)
            {
                sfs.RemoveAllEventListeners();
                sfs.Disconnect();
            }
            sfs = new SmartFox();
            sfs.ThreadSafeMode = true;
            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            ConfigData cfg = new ConfigData();
            cfg.Host = Config.SFS_DEFAULT_HOST;
            cfg.Port = port;
            cfg.Zone = otherZone;
            sfs.Connect(cfg);
        }

        /// <summary>
        /// Hides the given object; public so UI events can call it.
        /// </summary>
        public void Close(GameObject go)
        {
            go.SetActive(false);
        }

        

        /// <summary>
        /// Add broadcast message obtain from server
        /// </summary>
        /// <param name="json"></param>
        private void AddServerBroadcastMessage(string json)
        {
           
            // Parses a JSON array of broadcast objects and queues each one on TextRunnerLoop. A
            // positive repeat gives LifeCycle.Loop, zero or less gives LifeCycle.Forever, and the
            // repeat count is passed on as well.
            Debug.Log("ttttttttttttttttttttttttttttttttttttttt json event:" + json);
            IList lstObject = (IList)Json.Deserialize(json);
            for (int i = 0; i < lstObject.Count; i++)
            {
                IDictionary jsonObject = (IDictionary)lstObject[i];
                int target = int.Parse(jsonObject["target"].ToString());
                int repeat = int.Parse(jsonObject["repeat"].ToString());

                LifeCycle lifeCycle;
                if (repeat > 0)
                {
                    lifeCycle = LifeCycle.Loop;
                }
                else
                {
                    lifeCycle = LifeCycle.Forever;
                }

                // target 2 limits a message to the users listed in targetUsers, and entries
                // without the current user id are skipped; any other target goes to everyone.
                if (target == 2)
                {
                    IList targetUsers = (IList)jsonObject["targetUsers"];
                    if (!targetUsers.Contains(StaticData.user.userId))
                    {
                        continue;
                    }
                }
                string msg = jsonObject["title"].ToString();
                
                // A null eventId becomes an empty id with the Normal type; any non-empty id marks
                // the message as an Event broadcast.
                string eventId = jsonObject["eventId"] != null ? jsonObject["eventId"].ToString() : string.Empty;

                BroadcastType broadcastType = BroadcastType.Normal;
                if(eventId != string.Empty)
                {
                    broadcastType = BroadcastType.Event;
                }
                // priority is cast straight to BroadcastPriority, so its integer selects the enum
                // member with that value.
                int priority = int.Parse(jsonObject["priority"].ToString());
                TextRunnerLoop.Instance.AddBroadCast(msg, lifeCycle, broadcastType, (BroadcastPriority)priority, eventId, repeat);
            }
        }
        /// <summary>
        /// Button handlers that delegate to the HUD's dialog loaders.
        /// </summary>
        public void btnDoiThuong_Onclick()
        {
            HUDCanvas.Instance.LoadDoiThuongDialog();
        }
        public void btnVongQuay_Onclick()
        {
            HUDCanvas.Instance.LoadVongQuayDialog();
        }

        public void Close()
        {
        }

        /// <summary>
        /// retrieve Avata and User info from Game info server request
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        private IEnumerator FindAvatar(BaseUserInfo user)
        {
            // Polls after each frame-length wait until both the HUD and ObjectHideOnPlayNow are
            // active in the hierarchy, then fills name, avatar and cash and stops. If they never
            // become active, polling continues until this object is deactivated or destroyed.
            while (true)
            {
                if (HUDCanvas.Instance.gameObject.activeInHierarchy && HUDCanvas.Instance.ObjectHideOnPlayNow.activeInHierarchy)
                {
                    BasePlayer p = HUDCanvas.Instance.Avatar.GetComponentInChildren<BasePlayer>();
                    p.DisplayName = string.Format("{0}", user.displayName, StaticData.user.userId);
                    p.UserAvatar = user.avatarUri;
                    p.UserCash = user.balances.RUB;
                    p.txtCash.text = Commons.GetFriendlyNumber(p.UserCash);
                    break;
                }
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }

        private void RequestGameLoginCode()
        {
            // Asks the web service for a new game login code for this user and zone. The checksum
            // is the MD5 of the user id, zone name, the ClientInfo object's string form and
            // Config.SECRET_KEY, joined in that order.
            LoginCodeJson js = new LoginCodeJson
            {
                userId = StaticData.user.userId,
                zoneName = StaticData.user.gameZone,
                clientInfo = new ClientInfo()
            };
            string checksum = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", js.userId, js.zoneName, js.clientInfo, Config.SECRET_KEY));

            // A 200 reply with messages shows the first message and returns to login; a 200 reply
            // without messages stores the new code and logs in again on the existing connection.
            // Any other status or a transport error falls back to RequestGame.
            StartCoroutine(Commons.PostData("user/request-glc", JsonUtility.ToJson(js), checksum, (UnityWebRequest www) =>
            {
                if (www.error == null)
                {
                    Debug.Log(www.downloadHandler.text);
                    SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                    if (www.responseCode == 200)
                    {
                        Debug.Log(www.downloadHandler.text);
                        if (svcResult.messages.Count > 0)
                        {
                            StaticData.LAST_SCENE = "Games";
                            ModalLoading.Hide();
                            ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", svcResult.messages[0], null, null, "ĐÓNG", HUDCanvas.Instance.BackToLogin);
                            return;
                        }
                        StaticData.user.gameLoginCode = svcResult.data.gameLoginCode;
                        SendLoginRequest();
                    }
                    else
                    {
                        Debug.Log("response code: " + www.responseCode);

                        RequestGame();
                    }
                }
                else
                {
                    Debug.Log(www.error);
                    RequestGame();
                }
            }));
        }

        private void RequestGame()
        {
            // Full re-sign-in chosen by saved flags in order: Facebook, then play-now, then
            // username and password. Each path stores the returned user in StaticData.user and
            // calls SendLoginRequest on success.
            if (UserData.GetBool("is_login_fb", false))
            {
                // time is DateTime.Now.Ticks, local 100-nanosecond ticks, and goes into both the
                // request body and the checksum; the checksum joins social id, an empty string,
                // time and Config.SECRET_KEY.
                long time = DateTime.Now.Ticks;
                UserInfoFB user = new UserInfoFB
                {
                    fbSocialId = StaticData.SOCIAL_ID,
                    fbAccessToken = StaticData.SOCIAL_TOKEN,
                    fbDisplayName = StaticData.SOCIAL_DISP_NAME,
                    fbAvatar = StaticData.URL_AVATAR,
                    partnerId = Config.PARTNER,
                    clientInfo = new ClientInfo(),
                    ski = Config.SKI,
                    time = time
                };
                string checksum = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", user.fbSocialId, "", user.time, Config.SECRET_KEY));
                StartCoroutine(Commons.PostData("user/login-by-facebook", JsonUtility.ToJson(user), checksum, (UnityWebRequest www) =>
                {
                    if (www.error == null)
                    {
                        SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                        if (www.responseCode == 200)
                        {
                            StaticData.user = svcResult.data;

                            SendLoginRequest();
                        }
                        else
                        {
                            // A non-200 reply shows the server's first message, or a fixed
                            // busy-server text when none is given, in a dialog with no button
                            // action.
                            ModalDialog dialog = ModalDialogInstance.Init();
                            if (svcResult.messages.Count > 0)
                            {
                                dialog.Show("LỖI ĐĂNG NHẬP", svcResult.messages[0], null, null, null, null);
                            }
                            else
                            {
                                dialog.Show("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!", null, null, null, null);
                            }
                        }
                    }
                    else
                    {
                        Debug.Log(www.error);
                        ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
                    }
                }));
            }
            else if (UserData.GetBool("is_login_play_now", false))
            {
                // Play-now sign-in sends the device identifier and model; its checksum joins
                // display name, the empty phone number, time and Config.SECRET_KEY.
                JsonLoginNow js = new JsonLoginNow
                {
                    deviceId = SystemInfo.deviceUniqueIdentifier,
                    displayName = SystemInfo.deviceModel,
                    phoneNumber = "",
                    partnerId = Config.PARTNER,
                    clientInfo = new ClientInfo(),
                    ski = Config.SKI,
                    time = DateTime.Now.Ticks
                };
                string checksum = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", js.displayName, js.phoneNumber, js.time, Config.SECRET_KEY));
                StartCoroutine(Commons.PostData("user/login-by-device", JsonUtility.ToJson(js), checksum, (UnityWebRequest www) =>
                {
                    if (www.error == null)
                    {
                        SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                        if (www.responseCode == 200)
                        {
                            StaticData.user = svcResult.data;

                            SendLoginRequest();
                        }
                        else
                        {
                            ModalDialog dialog = ModalDialogInstance.Init();
                            if (svcResult.messages.Count > 0)
                            {
                                dialog.Show("LỖI ĐĂNG NHẬP", svcResult.messages[0], null, null, null, null);
                            }
                            else
                            {
                                dialog.Show("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!", null, null, null, null);
                            }
                        }
                    }
                    else
                    {
                        Debug.Log(www.error);
                        ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
                    }
                }));
            }
            else
            {
                // Username path: the saved password is MD5-hashed before Commons.SignIn. Success
                // needs a non-null result with no messages; anything else closes loading and
                // returns to login.
                string uname = UserData.GetString("uname");
                string pass = Util.CalculateMD5Hash(UserData.GetString("password"));
                StartCoroutine(Commons.SignIn(uname, pass, (svcResult) =>
                {
                    if (svcResult != null && svcResult.messages.Count == 0)
                    {
                        StaticData.user = svcResult.data;
                        SendLoginRequest();
                    }
                    else
                    {
                        ModalLoading.Hide();
                        ModalDialogInstance.Instance
                    .Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, vui lòng thử lại sau.", null, null, "ĐÓNG", HUDCanvas.Instance.BackToLogin);
                    }
                }));
            }
            
        
        }

        /// <summary>
        /// Adds the millisecond count to 1970-01-01 and converts to local time; the base has
        /// Unspecified kind, which ToLocalTime treats as UTC. Example: 86400000 is 1970-01-02 00:00
        /// UTC, shown in the device's time zone.
        /// </summary>
        private DateTime ConvertToDateTime(double ts)
        {
            DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            return dtDateTime.AddMilliseconds(ts).ToLocalTime();
        }
        private long ConvertToTimestamp(DateTime value)
        {
            //ticks since the Unix Epoch, converted to milliseconds
            long epoch = (value.ToUniversalTime().Ticks - 621355968000000000L) / 10000;

            return epoch;
        }
        /// <summary>
        /// Hides napthePanel and the Card selector in napTienDialog.
        /// </summary>
        void DisableNapthe()
        {
            HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().napthePanel.SetActive(false);
            HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().Card.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the SMSSendMess panel together with the Visa selector.
        /// </summary>
        void DisableSms()
        {
            HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().SMSSendMess.SetActive(false);
            HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().Visa.gameObject.SetActive(false);

        }
        /// <summary>
        /// Maps CARD_BUY_ENABLED and ITEM_BUY_ENABLE, each 0 or 1, onto btnDoiThe and btnDoiQua.
        /// When both are 0, btnDoiThuong is removed together with SaoManager panel 1 and its tab.
        /// Values other than 0 and 1 match no branch and leave the buttons as they were.
        /// </summary>
        void CheckEnableDoiThuong()
        {
            if (StaticData.CARD_BUY_ENABLED == 1 && StaticData.ITEM_BUY_ENABLE == 1)
            {
                HUDCanvas.Instance.doiThuongDialog.GetComponent<DoiThuongController>().btnDoiThe.SetActive(true);
                HUDCanvas.Instance.doiThuongDialog.GetComponent<DoiThuongController>().btnDoiQua.SetActive(true);
            }
            else if (StaticData.CARD_BUY_ENABLED == 1 && StaticData.ITEM_BUY_ENABLE == 0)
            {
                HUDCanvas.Instance.doiThuongDialog.GetComponent<DoiThuongController>().btnDoiThe.SetActive(true);
                HUDCanvas.Instance.doiThuongDialog.GetComponent<DoiThuongController>().btnDoiQua.SetActive(false);
            }
            else if (StaticData.CARD_BUY_ENABLED == 0 && StaticData.ITEM_BUY_ENABLE == 1)
            {
                HUDCanvas.Instance.doiThuongDialog.GetComponent<DoiThuongController>().btnDoiThe.SetActive(false);
                HUDCanvas.Instance.doiThuongDialog.GetComponent<DoiThuongController>().btnDoiQua.SetActive(true);
            }
            else if (StaticData.CARD_BUY_ENABLED == 0 && StaticData.ITEM_BUY_ENABLE == 0)
            {
                HUDCanvas.Instance.btnDoiThuong.SetActive(false);
                HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().Panels[1].SetActive(false);
                HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().imgsActive[1].transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Applies feature flags to HUD controls; it runs from Start and again after loadData
        /// updates the flags from the server.
        /// </summary>
        void CheckEnable()
        {
            if (!StaticData.BROKER_ENABLE)
            {
                HUDCanvas.Instance.btnDaiLy.SetActive(false);
            }
            else
            {
                HUDCanvas.Instance.btnDaiLy.SetActive(true);
            }
            if (!StaticData.IAP_ENABLE)
            {
                HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().IAP.gameObject.SetActive(false);
                HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().panelIAP.SetActive(false);
            }
            else
            {
                HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().IAP.gameObject.SetActive(true);
            }

            // btnChitietvip and logoVip are shown first and hidden again in the review branch.
            HUDCanvas.Instance.btnChitietvip.SetActive(true);
            HUDCanvas.Instance.logoVip.SetActive(true);

            // Review mode hides SaoManager panels 1 and 2 with their tabs, btnChitietvip, logoVip,
            // btnDoiThuong, every child of btnHotline and both the Card and SMS options, leaving
            // IAP as the only option in napTienDialog; btnNapTien is shown only when IAP_ENABLE is
            // set.
            if (StaticData.APP_IN_REVIEW)
            {

                HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().Panels[1].SetActive(false);
                HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().Panels[2].SetActive(false);
                HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().imgsActive[1].transform.parent.gameObject.SetActive(false);
                HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().imgsActive[2].transform.parent.gameObject.SetActive(false);
                HUDCanvas.Instance.btnChitietvip.SetActive(false);
                HUDCanvas.Instance.logoVip.SetActive(false);
                HUDCanvas.Instance.btnDoiThuong.SetActive(false);

                foreach (Transform go in HUDCanvas.Instance.btnHotline.transform)
                {
                    go.gameObject.SetActive(false);
                }
                DisableNapthe();
                DisableSms();

                if (StaticData.IAP_ENABLE)
                {
                    HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().IAP.gameObject.SetActive(true);
                    HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().panelIAP.SetActive(true);
                    HUDCanvas.Instance.btnNapTien.SetActive(true);
                }
                else
                {
                    HUDCanvas.Instance.btnNapTien.SetActive(false);
                }
            }
            else
            {
                // Outside review, the Card and Visa selectors follow their flags, where 1 shows
                // the selector and any other value hides it, and then CheckEnableDoiThuong sets
                // btnDoiThe and btnDoiQua.
                if (StaticData.CARD_CHARGE_ENABLE == 1)
                {
                    HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().Card.gameObject.SetActive(true);
                }
                else DisableNapthe();
                if (StaticData.SMS_ENABLE == 1)
                {
                    HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().Visa.gameObject.SetActive(true);
                }
                else DisableSms();
                CheckEnableDoiThuong();
            }
        }
        /// <summary>
        /// Auto-scrolls the banner strip every 4 seconds. h is one ad's width; the strip is first
        /// shifted right by (n-1)*h/2 for n ads, so with h 290 and 3 ads it moves 290 units. index
        /// is the 1-based position of the ad on screen.
        /// </summary>
        IEnumerator slideEvent(float h)
        {
            int index = 1;
            RectTransform listAds = HUDCanvas.Instance.ListAds.gameObject.GetComponent<RectTransform>();
            listAds.localPosition = new Vector3(listAds.localPosition.x + (listAds.childCount - 1) * h / 2f, listAds.localPosition.y, listAds.localPosition.z);
            while (listAds.childCount >= 0)
            {
                yield return new WaitForSeconds(4f);
                // childCount is read again on each pass, so added ads change the wrap distance.
                // From the last ad the strip slides back by h*(n-1) in steps of 10*(n-1) units,
                // h/10 steps in total, 29 for 290, and index returns to 1; with a single ad both
                // step and range are 0 and nothing moves.
                if (index == listAds.childCount)
                {
                    for (int i = 0; i < h * (listAds.childCount - 1); i += 10 * (listAds.childCount - 1))
                    {
                        listAds.localPosition = new Vector3(listAds.localPosition.x + 10 * (listAds.childCount - 1), listAds.localPosition.y, listAds.localPosition.z);
                        yield return new WaitForSeconds(0.01f);
                    }
                    index = 1;
                }
                else
                {
                    // Otherwise the strip moves left by h in 10-unit steps every 0.01 seconds and
                    // index advances by one.
                    for (int i = 0; i < h; i += 10)
                    {
                        listAds.localPosition = new Vector3(listAds.localPosition.x - 10f, listAds.localPosition.y, listAds.localPosition.z);
                        yield return new WaitForSeconds(0.01f);
                    }
                    index++;
                }
                // The dot at position index gets dot2 and all others dot1, keeping the marker in
                // step with the visible ad.
                int temp = 1;
                foreach (Transform dot in HUDCanvas.Instance.scrollDot)
                {
                    dot.GetComponent<Image>().sprite = HUDCanvas.Instance.dot1;
                    if (temp == index)
                    {
                        dot.GetComponent<Image>().sprite = HUDCanvas.Instance.dot2;
                    }
                    temp++;
                }
            }
        }
        /// <summary>
        /// Opens the event panel and shows the given text in its LoadEventContent.
        /// </summary>
        public void Event_Onclick(string txtContent)
        {
            HUDCanvas.Instance.EventContenPanal.SetActive(true);
            LoadEventContent eventContent = HUDCanvas.Instance.EventContenPanal.gameObject.GetComponent<LoadEventContent>();
            eventContent.txtContent.text = txtContent;
        }

        /// <summary>
        /// Does nothing before ConnectionManager has a client. It adopts that client, removes
        /// OnResponse before adding it so the handler stays registered once, and sends
        /// VQMM_GET_STATE; the reply is handled in OnResponse.
        /// </summary>
        public void GetStatea()
        {
            if (!Scripts.Network.ConnectionManager.IsInitialized)
            {
                return;
            }
            sfs = Scripts.Network.ConnectionManager.Connection;
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            ISFSObject paramPass = SFSObject.NewInstance();
            paramPass.PutUtfString("cmd", "VQMM_GET_STATE");
            sfs.Send(new ExtensionRequest("VQMM_GET_STATE", paramPass));
        }

        /// <summary>
        /// Rebuilds jackpot badges for the given server time. The three rows of
        /// StaticData.checkJackpotEvent are replaced with zeroed arrays and every child of
        /// PanelGameList, the TaiXiu icon included, has its three badges hidden first, so only
        /// events active now stay visible.
        /// </summary>
        void SetItemHu(double timeServer)
        {
            StaticData.checkJackpotEvent[0] = new int[3];
            StaticData.checkJackpotEvent[1] = new int[3];
            StaticData.checkJackpotEvent[2] = new int[3];
            for (int i = 0; i < StaticData.checkJackpotEvent.Length; i++)
            {
                for (int j = 0; j < StaticData.checkJackpotEvent[i].Length; j++)
                {
                    StaticData.checkJackpotEvent[i][j] = 0;
                }
            }
            foreach (Transform child in PanelGameList)
            {
                for (int k = 0; k < 3; k++)
                {
                    child.gameObject.GetComponent<GameIcon>().imgJackPot[k].gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < StaticData.jackpotEvent.Length; i++)
            {
                JackpotEventInfo jackpotEventInfo = StaticData.jackpotEvent[i];
                // An event applies when startTime <= timeServer <= endTime, both ends inclusive.
                // roomName picks the child (Diamond 0, HoaQua 1, AiCap 2) and betCoin picks the
                // badge and column (100 is 0, 1000 is 1, 10000 is 2); other names or amounts are
                // ignored. Example: HoaQua, 1000, value 3 shows ListImgJackpot[1] on badge 1 of
                // child 1 and stores 3 in checkJackpotEvent[1][1].
                if (timeServer >= StaticData.jackpotEvent[i].startTime && timeServer <= StaticData.jackpotEvent[i].endTime)
                {
                    if (jackpotEventInfo.roomName == "Diamond")
                    {
                        int j = 0; 
                        // betCoin is truncated to int before matching, so 100.5 counts as 100.
                        switch ((int)jackpotEventInfo.betCoin)
                        {
                            case 100:
                                // The counter j walks the children until it reaches the target
                                // position and stops before the fourth child.
                                foreach (Transform child in PanelGameList)
                                {
                                    if (j == 3)
                                    {
                                        break;
                                    }
                                    if (j == 0)
                                    {
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[0].sprite = ListImgJackpot[jackpotEventInfo.value - 2];
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[0].gameObject.SetActive(true);
                                        StaticData.checkJackpotEvent[0][0] = jackpotEventInfo.value;
                                    }
                                    j++;
                                }
                                break;
                            case 1000:
                                foreach (Transform child in PanelGameList)
                                {
                                    if (j == 3)
                                    {
                                        break;
                                    }
                                    if (j == 0)
                                    {
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[1].sprite = ListImgJackpot[jackpotEventInfo.value - 2];
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[1].gameObject.SetActive(true);
                                        StaticData.checkJackpotEvent[0][1] = jackpotEventInfo.value;
                                    }
                                    j++;
                                }
                                break;
                            case 10000:
                                foreach (Transform child in PanelGameList)
                                {
                                    if (j == 3)
                                    {
                                        break;
                                    }
                                    if (j == 0)
                                    {
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[2].sprite = ListImgJackpot[jackpotEventInfo.value - 2];
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[2].gameObject.SetActive(true);
                                        StaticData.checkJackpotEvent[0][2] = jackpotEventInfo.value;
                                    }
                                    j++;
                                }
                                break;
                        }
                        
                    }
                    else if (jackpotEventInfo.roomName == "HoaQua")
                    {
                        int j = 0;
                        switch ((int)jackpotEventInfo.betCoin)
                        {
                            case 100:
                                foreach (Transform child in PanelGameList)
                                {
                                    if (j == 3)
                                    {
                                        break;
                                    }
                                    if (j == 1)
                                    {
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[0].sprite = ListImgJackpot[jackpotEventInfo.value - 2];
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[0].gameObject.SetActive(true);
                                        StaticData.checkJackpotEvent[1][0] = jackpotEventInfo.value;
                                    }
                                    j++;
                                }
                                break;
                            case 1000:
                                foreach (Transform child in PanelGameList)
                                {
                                    if (j == 3)
                                    {
                                        break;
                                    }
                                    if (j == 1)
                                    {
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[1].sprite = ListImgJackpot[jackpotEventInfo.value - 2];
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[1].gameObject.SetActive(true);
                                        StaticData.checkJackpotEvent[1][1] = jackpotEventInfo.value;
                                    }
                                    j++;
                                }
                                break;
                            case 10000:
                                foreach (Transform child in PanelGameList)
                                {
                                    if (j == 3)
                                    {
                                        break;
                                    }
                                    if (j == 1)
                                    {
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[2].sprite = ListImgJackpot[jackpotEventInfo.value - 2];
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[2].gameObject.SetActive(true);
                                        StaticData.checkJackpotEvent[1][2] = jackpotEventInfo.value;
                                    }
                                    j++;
                                }
                                break;
                        }
                    }
                    else if (jackpotEventInfo.roomName == "AiCap")
                    {
                        int j = 0;
                        switch ((int)jackpotEventInfo.betCoin)
                        {
                            case 100:
                                foreach (Transform child in PanelGameList)
                                {
                                    if (j == 3)
                                    {
                                        break;
                                    }
                                    if (j == 2)
                                    {
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[0].sprite = ListImgJackpot[jackpotEventInfo.value - 2];
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[0].gameObject.SetActive(true);
                                        StaticData.checkJackpotEvent[2][0] = jackpotEventInfo.value;
                                    }
                                    j++;
                                }
                                break;
                            case 1000:
                                foreach (Transform child in PanelGameList)
                                {
                                    if (j == 3)
                                    {
                                        break;
                                    }
                                    if (j == 2)
                                    {
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[1].sprite = ListImgJackpot[jackpotEventInfo.value - 2];
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[1].gameObject.SetActive(true);
                                        StaticData.checkJackpotEvent[2][1] = jackpotEventInfo.value;
                                    }
                                    j++;
                                }
                                break;
                            case 10000:
                                foreach (Transform child in PanelGameList)
                                {
                                    if (j == 3)
                                    {
                                        break;
                                    }
                                    if (j == 2)
                                    {
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[2].sprite = ListImgJackpot[jackpotEventInfo.value - 2];
                                        child.gameObject.GetComponent<GameIcon>().imgJackPot[2].gameObject.SetActive(true);
                                        StaticData.checkJackpotEvent[2][2] = jackpotEventInfo.value;
                                    }
                                    j++;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the app config for this build from cms/get-game-app-config; an error that is
        /// null or empty counts as success. Each key in data is optional: contact strings go to
        /// Config, boolean flags are true only for the text "true" in any letter case, and numeric
        /// flags are parsed as int. CheckEnable then reapplies the HUD; when data is missing
        /// nothing changes and CheckEnable is not called.
        /// </summary>
        private void loadData()
        {
            string buildInfo = new ClientInfo().buildInfo;

            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("buildInfo", buildInfo);

            StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Main, "cms/get-game-app-config", p, (www) =>
            {
                if (www.error == null || www.error == string.Empty)
                {
                    IDictionary cfgDic = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                    IDictionary dataDic = (IDictionary)cfgDic["data"];
                    if (dataDic != null)
                    {
                        if (dataDic.Contains("email"))
                        {
                            Config.KW_CONTACT_EMAIL = dataDic["email"].ToString();
                        }
                        if (dataDic.Contains("hotLine"))
                        {
                            Config.KW_CONTACT_PHONE = dataDic["hotLine"].ToString();
                        }
                        if (dataDic.Contains("fanpage"))
                        {
                            Config.KW_FANPAGE = dataDic["fanpage"].ToString();
                        }
                        if (dataDic.Contains("appInReview"))
                        {
                            // Example: "True" or "true" sets APP_IN_REVIEW, while "1" or "yes"
                            // clears it.
                            StaticData.APP_IN_REVIEW = dataDic["appInReview"].ToString().ToLower().Equals("true");
                            Debug.Log(StaticData.APP_IN_REVIEW);
                        }

                        if (dataDic.Contains("cardBuyEnable"))
                        {
                            // These parse as int; CheckEnable and CheckEnableDoiThuong act only on
                            // 0 and 1.
                            StaticData.CARD_BUY_ENABLED = int.Parse(dataDic["cardBuyEnable"].ToString());
                        }
                        if (dataDic.Contains("cardChargeEnable"))
                        {
                            StaticData.CARD_CHARGE_ENABLE = int.Parse(dataDic["cardChargeEnable"].ToString());
                        }
                        if (dataDic.Contains("itemBuyEnable"))
                        {
                            StaticData.ITEM_BUY_ENABLE = int.Parse(dataDic["itemBuyEnable"].ToString());
                        }
                        if (dataDic.Contains("smsEnable"))
                        {
                            StaticData.SMS_ENABLE = int.Parse(dataDic["smsEnable"].ToString());
                        }
                        if (dataDic.Contains("brokersEnable"))
                        {
                            StaticData.BROKER_ENABLE = dataDic["brokersEnable"].ToString().ToLower().Equals("true");
                        }
                        if (dataDic.Contains("iapEnable"))
                        {
                            StaticData.IAP_ENABLE = dataDic["iapEnable"].ToString().ToLower().Equals("true");
                        }
                        CheckEnable();
                    }
                }
                else
                {
                    // A transport error only shows a dialog; all flags keep their earlier values.
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
                }
            }));
        }
    }
    
}
