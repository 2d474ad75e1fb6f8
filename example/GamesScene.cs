/*
 * Builds the Games lobby scene and the HUD lobby parts by creating GameObjects, adding components
 * and writing the new objects into those components' fields. The Games builder puts a
 * GamesController on a fresh Canvas and binds its buttons to controller methods by name. The
 * prefab registrations give Host one factory per resource path. BuildLobby fills a HUDCanvas with
 * the ads strip, news, event panels, dialogs and the broadcast ticker. Most popups are built
 * active, filled in, and then switched off with SetActive(false), so they start hidden.
 */
using Syrevia;
using Syrevia.Game;
using TELRINIA.UI.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The Games scene (the lobby) and the prefabs it loads.
    public static partial class Scenes
    {
        static partial void RegisterGames()
        {
            // The lambda is the builder handed to Host under the name "Games". It creates
            // everything from scratch, so each call yields a new Canvas and controller.
            Host.RegisterScene("Games", () =>
            {
                GameObject canvas = new GameObject("Canvas");
                GamesController games = canvas.AddComponent<GamesController>();
                // MidPanel is a child of the canvas and PanelGameList is a child of MidPanel, so
                // the list sits two levels below the Canvas.
                games.MidPanel = Ui.Obj(canvas, "MidPanel").GetComponent<RectTransform>();
                games.PanelGameList = Ui.Obj(games.MidPanel.gameObject, "PanelGameList").GetComponent<RectTransform>();
                // The four jackpot sprites come in the order x2, x3, x4, x5. Art gives each one a
                // blank 1x1 sprite that carries only its name.
                games.ListImgJackpot = new[] { Art("x2"), Art("x3"), Art("x4"), Art("x5") };
                games.taiShowImg = Art("tai");
                games.xiuSHowImg = Art("xiu");
                // Each button stores the controller and a method name, and nothing here checks
                // that the method exists on GamesController. btnNhanThuong is bound to
                // btnDoiThuong_Onclick, so the object name and the method name differ.
                Ui.Button(canvas, "btnLogout", games, "LogoutClick");
                Ui.Button(canvas, "btnVongQuay", games, "btnVongQuay_Onclick");
                Ui.Button(canvas, "btnNhanThuong", games, "btnDoiThuong_Onclick");
            });
        }
    }

    public static partial class Hud
    {
        static partial void RegisterLobbyPrefabs()
        {
            // The factory builds a fresh GameIcon on every call and returns its root object. Any
            // lookup must use the path string exactly as written here, spelling included.
            Host.RegisterResource("Prefaps/Game/GameIcon", () =>
            {
                GameObject go = new GameObject("GameIcon");
                GameIcon icon = go.AddComponent<GameIcon>();
                icon.txtName = Ui.Text(go, "txtName");
                icon.panelHu = Ui.Obj(go, "panelHu");
                icon.panelTaiXiu = Ui.Obj(go, "panelTaiXiu");
                // The loop assigns into icon.txtHu and icon.imgJackPot without creating them, so
                // GameIcon must already hold both arrays with at least three slots. The children
                // are named txtHu0 to txtHu2 and imgJackPot0 to imgJackPot2, all under panelHu.
                for (int i = 0; i < 3; i++)
                {
                    icon.txtHu[i] = Ui.Text(icon.panelHu, "txtHu" + i);
                    icon.imgJackPot[i] = Ui.Add<Image>(icon.panelHu, "imgJackPot" + i);
                }
                // The tai/xiu parts all hang under panelTaiXiu, kept apart from the jackpot parts
                // under panelHu.
                icon.txtTime = Ui.Text(icon.panelTaiXiu, "txtTime");
                icon.TaiXiuImgShow = Ui.Add<Image>(icon.panelTaiXiu, "TaiXiuImgShow");
                icon.TimeDownImg = Ui.Add<Image>(icon.panelTaiXiu, "TimeDownImg");
                icon.txtTai = Ui.Text(icon.panelTaiXiu, "txtTai");
                icon.txtXiu = Ui.Text(icon.panelTaiXiu, "txtXiu");
                return go;
            });
            Host.RegisterResource("Prefaps/Slot/News_Item", () =>
            {
                GameObject go = new GameObject("News_Item");
                News news = go.AddComponent<News>();
                news.title = Ui.Text(go, "title");
                news.content = Ui.Text(go, "content");
                return go;
            });
        }

        static partial void BuildLobby(GameObject root, HUDCanvas hud)
        {
            // PanelAds groups the ad list, the page dots and the clickable banner. ListAds and
            // scrollDot are stored as the RectTransforms of their own objects.
            GameObject ads = Ui.Obj(root, "PanelAds");
            hud.ListAds = Ui.Obj(ads, "ListAds").GetComponent<RectTransform>();
            hud.scrollDot = Ui.Add<HorizontalLayoutGroup>(ads, "scrollDot").GetComponent<RectTransform>();
            hud.BtnAds = Ui.Obj(ads, "BtnAds");
            // BtnAds carries three components: a LoadImgEvent, the Image it uses as imgAds, and a
            // Button whose click calls the banner's Event_Onclick. Handler and button therefore
            // live on one object.
            LoadImgEvent banner = hud.BtnAds.AddComponent<LoadImgEvent>();
            banner.imgAds = hud.BtnAds.AddComponent<Image>();
            banner.txtTitle = Ui.Text(hud.BtnAds, "txtTitle");
            hud.BtnAds.AddComponent<Button>().onClick.AddPersistentListener(banner, "Event_Onclick");
            // dot is a single image object. dot1 and dot2 are sprites loaded from Sprites/dot1 and
            // Sprites/dot2, and Resources.Load returns null for a path where nothing is found.
            hud.dot = Ui.Add<Image>(ads, "dot").gameObject;
            hud.dot1 = Resources.Load<Sprite>("Sprites/dot1");
            hud.dot2 = Resources.Load<Sprite>("Sprites/dot2");

            hud.PanelReadNews = Ui.Obj(root, "PanelReadNews");
            // The news list gets a ContentSizeFitter so its RectTransform can resize to fit its
            // contents. The whole reading panel starts hidden.
            hud.PanelNewsList = Ui.Add<ContentSizeFitter>(hud.PanelReadNews, "PanelNewsList").GetComponent<RectTransform>();
            hud.PanelReadNews.SetActive(false);

            hud.ItemGioVang = Ui.Obj(root, "ItemGioVang");
            EvenIconGioVang gioVang = hud.ItemGioVang.AddComponent<EvenIconGioVang>();
            gioVang.txtTitle = Ui.Text(hud.ItemGioVang, "txtTitle");
            gioVang.txtTime = Ui.Text(hud.ItemGioVang, "txtTime");
            hud.ItemGioVang.SetActive(false);

            hud.EventContenPanal = Ui.Obj(root, "EventContenPanal");
            hud.EventContenPanal.AddComponent<LoadEventContent>().txtContent = Ui.Text(hud.EventContenPanal, "txtContent");
            hud.EventContenPanal.SetActive(false);

            // The top-up and reward dialogs get their controllers here. The spin dialog gets only
            // its object, and its badge keeps a txtNotiVongQuay text. All four start hidden.
            hud.napTienDialog = Ui.Obj(root, "napTienDialog");
            hud.napTienDialog.AddComponent<SelectType>();
            hud.napTienDialog.SetActive(false);
            hud.doiThuongDialog = Ui.Obj(root, "doiThuongDialog");
            hud.doiThuongDialog.AddComponent<DoiThuongController>();
            hud.doiThuongDialog.SetActive(false);
            hud.vongQuayDialog = Ui.Obj(root, "vongQuayDialog");
            hud.vongQuayDialog.SetActive(false);
            hud.iconNewVongQuay = Ui.Obj(root, "iconNewVongQuay");
            hud.txtNotiVongQuay = Ui.Text(hud.iconNewVongQuay, "txtNotiVongQuay");
            hud.iconNewVongQuay.SetActive(false);

            hud.panelNapDoiChuyen = Ui.Obj(root, "panelNapDoiChuyen");
            // SaoManager gets arrays of three. The loop creates tab0 to tab2 under the panel and
            // stores each tab's imgActive Image at the same index. Panels is only sized here.
            SaoManager sao = hud.panelNapDoiChuyen.AddComponent<SaoManager>();
            sao.Panels = new GameObject[3];
            sao.imgsActive = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                sao.imgsActive[i] = Ui.Add<Image>(Ui.Obj(hud.panelNapDoiChuyen, "tab" + i), "imgActive");
            }

            // The hotline icon and text are created as children, but no reference to either is
            // kept, so they can only be reached through the hierarchy.
            hud.btnHotline = Ui.Obj(root, "btnHotline");
            Ui.Obj(hud.btnHotline, "iconPhone");
            Ui.Text(hud.btnHotline, "txtHotline");

            hud.BroadCast = Ui.Obj(root, "BroadCast");
            // The ticker's text lives inside viewPort, one level under BroadCast, so it is placed
            // relative to that viewport's RectTransform.
            TextRunnerLoop ticker = hud.BroadCast.AddComponent<TextRunnerLoop>();
            ticker.viewPort = Ui.Obj(hud.BroadCast, "viewPort").GetComponent<RectTransform>();
            ticker.txtContent = Ui.Text(ticker.viewPort.gameObject, "txtContent");
        }
    }
}
