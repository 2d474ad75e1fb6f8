/*
 * Builds the mini slot panel and its top-player leaderboard inside the HUD, and registers the
 * leaderboard's row factory. BuildMiniSlot creates a TrungPhatLoc panel with three reels of seven
 * cells, a twenty-line picker and three bet buttons, then hides the SlotMini holder. BuildTopUser
 * must run after it, because it finds that panel by name to add the button that opens the
 * leaderboard. All art is blank 1x1 sprites that carry only names.
 */
using System.Collections.Generic;
using Syrevia;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The HUD's mini slot "Trúng Phát Lộc" panel and leaderboard panel, and the leaderboard's row prefab (blank art).
    public static partial class Hud
    {
        static partial void BuildMiniSlot(GameObject root, HUDCanvas hud)
        {
            hud.objSlotMini = Ui.Obj(root, "SlotMini");
            GameObject panel = Ui.Obj(hud.objSlotMini, "TrungPhatLoc");
            ((RectTransform)panel.transform).sizeDelta = new Vector2(760, 520);
            TrungPhatLoc game = panel.AddComponent<TrungPhatLoc>();
            game.txtHu = Ui.Text(panel, "txtHu", "0");
            game.SpriteItem = new Sprite[6];
            // The loop runs off the array length, so the sprite names minislot_icon_0 to
            // minislot_icon_5 follow the array's size.
            for (int i = 0; i < game.SpriteItem.Length; i++)
            {
                game.SpriteItem[i] = MiniSlotArt("minislot_icon_" + i);
            }
            game.AutoSpriteOn = MiniSlotArt("minislot_auto_on");
            game.AutoSpriteOff = MiniSlotArt("minislot_auto_off");
            // btnAutoSpin is kept as a GameObject. The Image added after the Button is the only
            // graphic on that object.
            game.btnAutoSpin = Ui.Button(panel, "btnAutoSpin", game, "BtnAuToSpin_OnClick").gameObject;
            game.btnAutoSpin.AddComponent<Image>();
            Ui.Button(panel, "btnSpin", game, "Btn_SpinOnclick");
            Ui.Button(panel, "btnCloseMiniSlot", game, "btnClose_Onclick");
            Ui.Button(panel, "btnChonDong", game, "Btn_ChonDong_OnClick");
            game.lineShow = new GameObject[20];
            game.ListItemResult = new ItemCell[9];
            game.trungPhatLocAnim = new ItemTrungPhatLocAnim[3];
            // Reels sit at x = 170*(r-1): r=0 gives -170, r=1 gives 0 and r=2 gives 170, so the
            // middle reel is centred.
            for (int r = 0; r < 3; r++)
            {
                ItemTrungPhatLocAnim reel = game.trungPhatLocAnim[r] = Ui.Add<ItemTrungPhatLocAnim>(panel, "Reel" + r);
                reel.transform.localPosition = new Vector3(170 * (r - 1), 0, 0);
                reel.speed = 500;
                reel.background_height = 85;
                reel.background_count = 7;
                reel.arrItemCell = new ItemCell[7];
                // Cells are spaced 85 apart, the same as background_height: c=0 sits at y=365, c=3
                // at 110 and c=6 at -145.
                for (int c = 0; c < 7; c++)
                {
                    reel.arrItemCell[c] = Ui.Add<ItemCell>(reel.gameObject, "Cell" + c);
                    reel.arrItemCell[c].transform.localPosition = new Vector3(0, 365 - 85 * c, 0);
                }
            }
            game.ChonDongPanel = Ui.Obj(panel, "ChonDongPanel");
            TrungPhatLocChonDong chonDong = game.ChonDongPanel.AddComponent<TrungPhatLocChonDong>();
            chonDong.list_dong = new TrungPhatLocDong[20];
            // The line buttons are named Dong1 to Dong20 and labelled 1 to 20, while list_dong is
            // indexed 0 to 19, so list_dong[i] is line i+1. Each button's click goes to its own
            // TrungPhatLocDong's Dong_Click.
            for (int i = 0; i < 20; i++)
            {
                Button b = Ui.Add<Button>(game.ChonDongPanel, "Dong" + (i + 1));
                b.gameObject.AddComponent<Image>();
                chonDong.list_dong[i] = b.gameObject.AddComponent<TrungPhatLocDong>();
                chonDong.list_dong[i].Ten_Dong = Ui.Text(b.gameObject, "Ten_Dong", (i + 1).ToString());
                b.onClick.AddPersistentListener(chonDong.list_dong[i], "Dong_Click");
            }
            // Each of these five buttons is named after the method it calls on chonDong, so
            // renaming a method means renaming the object too.
            foreach (string method in new[] { "Btn_TatCa", "Btn_DongChan", "Btn_DongLe", "Btn_BoChon", "Btn_Thoat" })
            {
                Ui.Button(game.ChonDongPanel, method, chonDong, method);
            }
            game.ChonDongPanel.SetActive(false);
            TrungPhatLocMucCuoc mucCuoc = Ui.Add<TrungPhatLocMucCuoc>(panel, "MucCuoc");
            mucCuoc.spriteMucCuocOn = MiniSlotArt("minislot_bet_on");
            mucCuoc.spriteMucCuocOff = MiniSlotArt("minislot_bet_off");
            mucCuoc.ListText = new List<Text>();
            mucCuoc.ListPrice = new List<Image>();
            // Bet button i passes i to BtnMucTien. Its Image and Text are appended to ListPrice
            // and ListText in the same pass, so index i means the same button in all three.
            for (int i = 0; i < 3; i++)
            {
                Button b = Ui.Button(mucCuoc.gameObject, "btnMucCuoc" + i, mucCuoc, "BtnMucTien", i);
                mucCuoc.ListPrice.Add(b.gameObject.AddComponent<Image>());
                mucCuoc.ListText.Add(Ui.Text(b.gameObject, "Text"));
            }
            // Only the SlotMini holder is hidden. The TrungPhatLoc panel inside it stays active
            // itself, so it shows as soon as the holder is switched on.
            hud.objSlotMini.SetActive(false);
        }

        static partial void BuildTopUser(GameObject root, HUDCanvas hud)
        {
            GameObject panel = Ui.Obj(root, "TopUser");
            TopUserControler top = panel.AddComponent<TopUserControler>();
            top.path = "api/top-user";
            top.gametype = "MPS_MiniSlot";
            // The row prefab is loaded from the same path that RegisterMiniSlotPrefabs registers.
            top.itemTopUser = Resources.Load<GameObject>("Prefaps/ItemTopUser");
            top.panelTopUser = Ui.Obj(panel, "panelTopUser").transform;
            Ui.Button(panel, "btnCloseTopUser", top, "closePopupTopUser");
            panel.SetActive(false);
            // Find looks for a direct child named TrungPhatLoc, so BuildMiniSlot must have run
            // first. Without it, objSlotMini is null and this line throws. If the child is
            // renamed, Find returns null.
            Transform miniSlot = hud.objSlotMini.transform.Find("TrungPhatLoc");
            // The button is placed inside the mini slot panel and passes the hidden leaderboard
            // panel as the argument to btn_OpenPanel_Onclick.
            Ui.Button(miniSlot.gameObject, "btnTopUser", miniSlot.GetComponent<TrungPhatLoc>(), "btn_OpenPanel_Onclick", panel);
        }

        static partial void RegisterMiniSlotPrefabs()
        {
            // Each call builds a bare ItemTopUser object with no children.
            Host.RegisterResource("Prefaps/ItemTopUser", () => new GameObject("ItemTopUser").AddComponent<ItemTopUser>().gameObject);
        }

        static Sprite MiniSlotArt(string name)
        {
            // A 1x1 texture is cut into a full-size sprite with its pivot at the bottom-left
            // corner (Vector2.zero). Only the name tells these sprites apart.
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }
    }
}
