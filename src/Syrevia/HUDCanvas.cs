/*
 * Runs the HUD as a singleton set in Awake; the static Show and Hide do nothing until an instance
 * exists. It copies shared StaticData into widgets: cash from baseUser, badge counts from its own
 * counters, and the jackpot list, which ConnectionManager refreshes whenever a jackpot message
 * arrives. BackToLogin drops the shared connection before loading the Login scene.
 */
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Syrevia
{
    public class HUDCanvas : MonoBehaviour
    {
        /// <summary>
        /// Set by the most recent Awake and null until one runs, which is why the static helpers
        /// check it.
        /// </summary>
        public static HUDCanvas Instance { get; private set; }

        public GameObject Avatar, AvartarBG, avataGame, LogoMini, LeftPanel, ObjectHideOnPlayNow, objBeforeLogin;
        public GameObject BroadCast, PanelHeaderGame, panelButtonIngame;
        public GameObject btnThoat, btnDangXuat, btnDoiThuong, btnChangerPass, btnChitietvip, logoVip, btnDaiLy, btnHotline, btnNapTien;
        public GameObject napTienDialog, doiThuongDialog, panelNapDoiChuyen, vongQuayDialog, iconNewVongQuay, iconNewMail;
        public GameObject objSlotMini, obj3CayMini, objPokerMini, objTaixiuMini, objCaoThapMini;
        public GameObject BtnAds, dot, ItemGioVang, EventContenPanal, PanelReadNews;
        public RectTransform ListAds, scrollDot, PanelNewsList;
        public Sprite dot1, dot2;
        public Image IconAvatar;
        public Text viberGame, txtNotiVongQuay;
        public AudioSource musicGames, musicHoaQua, musicAiCap;
        public RectTransform PanelTopHu;

        /// <summary>
        /// Parallel with TOP_HU_INDEX: entry i of both arrays describes the same list row, so the
        /// two must keep the same length and order.
        /// </summary>
        private static readonly string[] TOP_HU_GAMES = { "MiniSlot", "HoaQua", "Diamond", "AiCap" };
        private static readonly int[] TOP_HU_INDEX = { 1, 5, 6, 7 };
        /// <summary>
        /// Row i here belongs to TOP_HU_GAMES[i]; LoadTopHu relies on that match when it updates
        /// rows by index.
        /// </summary>
        private readonly System.Collections.Generic.List<TopHuItem> topHuItems = new System.Collections.Generic.List<TopHuItem>();

        public float posAdsX;
        public int notiNumberVongQuay;
        public int notiNumberMail;
        public bool isDisplayMiniGame;

        void Awake()
        {
            Instance = this;
        }

        public static void Show()
        {
            if (Instance != null)
            {
                Instance.gameObject.SetActive(true);
                Instance.Avatar.SetActive(true);
            }
        }

        public static void Hide()
        {
            if (Instance != null)
                Instance.gameObject.SetActive(false);
        }

        public void setVolume(float games, float hoaQua, float aiCap)
        {
            musicGames.volume = games;
            musicHoaQua.volume = hoaQua;
            musicAiCap.volume = aiCap;
        }

        public void LoadAvataIcon()
        {
            // Passing true lets GetComponentInChildren find a BasePlayer even on an inactive
            // child.
            IconAvatar.sprite = Avatar.GetComponentInChildren<BasePlayer>(true).imgAvatar.sprite;
        }

        public void ShowPlayerCash()
        {
            // Both avatars get the same RUB balance; the second one's text is formatted here by
            // GetFriendlyNumber.
            Avatar.GetComponentInChildren<BasePlayer>(true).UserCash = StaticData.baseUser.balances.RUB;
            avataGame.GetComponent<BasePlayer>().txtCash.text = Commons.GetFriendlyNumber(StaticData.baseUser.balances.RUB);
        }

        public void loadMailState()
        {
            iconNewMail.SetActive(notiNumberMail > 0);
        }

        public void SetIconNew()
        {
            iconNewVongQuay.SetActive(notiNumberVongQuay > 0);
            // The text is written even when the count is zero and the icon is hidden.
            txtNotiVongQuay.text = notiNumberVongQuay.ToString();
        }

        public void LoadTopHu()
        {
            for (int i = 0; i < TOP_HU_GAMES.Length; i++)
            {
                double jar = Commons.getJarByKey("100", TOP_HU_GAMES[i]);
                // On the first call there are no rows yet, so one prefab row is made per game,
                // four in all; later calls find four rows and only update their amounts.
                if (i < topHuItems.Count)
                {
                    topHuItems[i].SetMoney(jar);
                    continue;
                }
                TopHuItem item = Instantiate(Resources.Load<GameObject>("Prefaps/TopHuItem"), PanelTopHu).GetComponent<TopHuItem>();
                item.SetItemTopHu(Commons.GetRoomName(TOP_HU_GAMES[i]), jar, TOP_HU_INDEX[i], Resources.Load<Sprite>("Sprites/TopHu/" + TOP_HU_GAMES[i]));
                topHuItems.Add(item);
            }
        }

        public void showMiniGame(GameObject miniGame)
        {
            miniGame.SetActive(true);
            // Moving it last among its siblings draws it above them.
            miniGame.transform.SetAsLastSibling();
            isDisplayMiniGame = true;
        }

        public void LoadDoiThuongDialog()
        {
            doiThuongDialog.SetActive(true);
        }

        public void LoadVongQuayDialog()
        {
            vongQuayDialog.SetActive(true);
        }

        public void BackToLogin()
        {
            if (Scripts.Network.ConnectionManager.IsInitialized)
            {
                // Listeners are removed first so that none of them runs for the disconnect.
                // Setting the connection to null then makes IsInitialized false and skips the
                // setter's re-registration.
                Scripts.Network.ConnectionManager.Connection.RemoveAllEventListeners();
                Scripts.Network.ConnectionManager.Connection.Disconnect();
                Scripts.Network.ConnectionManager.Connection = null;
            }
            isDisplayMiniGame = false;
            SceneManager.LoadScene("Login");
        }
    }
}
