/*
 * Builds the three slot game scenes from one builder, plus two helpers shared across the Scenes
 * partial class. Each scene puts a DimondController on a new Canvas and fills it with seven symbol
 * sprites, five SlotAnim reels that point back to the controller, twenty hidden line objects, a
 * spin button, sounds and a hidden pay table. Art makes blank named sprites, and Many makes a
 * numbered run of child components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The slot game scenes Diamond, HoaQua and AiCap: five reels of seven cells, the spin button, the pay table, twenty line marks.
    public static partial class Scenes
    {
        static partial void RegisterSlotGames()
        {
            // The foreach variable is fresh on each pass, so each lambda captures its own game
            // name.
            foreach (string game in new[] { "Diamond", "HoaQua", "AiCap" })
            {
                Host.RegisterScene(game, () => SlotGame(game));
            }
        }

        static Sprite Art(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// Children are named by appending the index: name "icon" with count 7 gives icon0 to
        /// icon6. A count of 0 returns an empty array.
        /// </summary>
        static T[] Many<T>(GameObject parent, string name, int count) where T : Component
        {
            T[] items = new T[count];
            for (int i = 0; i < count; i++)
            {
                items[i] = Ui.Add<T>(parent, name + i);
            }
            return items;
        }

        static void SlotGame(string game)
        {
            GameObject canvas = new GameObject("Canvas");
            DimondController con = canvas.AddComponent<DimondController>();
            con.quayMienPhi = canvas.AddComponent<QuayMienPhi>();
            // The seven symbols are named like Diamond_item_0 to Diamond_item_6. Result values
            // that setResult uses as indexes have to fall in 0 to 6.
            con.SpriteItem = new Sprite[7];
            for (int i = 0; i < con.SpriteItem.Length; i++)
            {
                con.SpriteItem[i] = Art(game + "_item_" + i);
            }
            con.listSlotAnim = Many<SlotAnim>(canvas, "SlotAnim", 5);
            for (int reel = 0; reel < 5; reel++)
            {
                SlotAnim anim = con.listSlotAnim[reel];
                // Reels are 200 apart and centred: reel 0 at x=-400, reel 2 at 0 and reel 4 at
                // 400.
                anim.transform.localPosition = new Vector3(-400 + 200 * reel, 0, 0);
                anim.con = con;
                anim.speed = 1000;
                anim.background_height = 300;
                anim.background_count = 3;
                anim.arrItemCell = Many<ItemCell>(anim.gameObject, "ItemCell", 7);
                for (int i = 0; i < 7; i++)
                {
                    anim.arrItemCell[i].imgIcon = anim.arrItemCell[i].gameObject.AddComponent<Image>();
                    // Cells step down by 157: i=0 sits at y=785, i=3 at 314 and i=6 at -157.
                    anim.arrItemCell[i].transform.localPosition = new Vector3(0, 785 - 157 * i, 0);
                }
            }
            // There are twenty lines. The spin handler hides listLine[i] for every index of
            // Constant.LineMaker, so that array must not be longer than this one.
            con.listLine = new GameObject[20];
            for (int i = 0; i < con.listLine.Length; i++)
            {
                con.listLine[i] = Ui.Obj(canvas, "Line" + i);
                con.listLine[i].SetActive(false);
            }
            con.txtWin = Ui.Text(canvas, "txtWin", "0");
            con.img_spin_on = Art("btn_spin_on");
            con.img_spin_off = Art("btn_spin_off");
            con.btn_spin = Ui.Button(canvas, "btn_spin", con, "Btn_SpinOnclick").gameObject;
            // The spin button starts with the off sprite, and the handler switches it to
            // img_spin_on on each spin.
            con.btn_spin.AddComponent<Image>().sprite = con.img_spin_off;
            con.spinSound = Ui.Add<AudioSource>(canvas, "spinSound");
            con.spinSound.clip = new AudioClip { name = "spin" };
            con.stopSound = Ui.Add<AudioSource>(canvas, "stopSound");
            con.stopSound.clip = new AudioClip { name = "stop" };

            PayTableManager payTable = Ui.Add<PayTableManager>(canvas, "PayTable");
            payTable.list_icon = Many<Image>(payTable.gameObject, "icon", 7);
            // type_3 has six texts, while type_4 and type_5 have seven each.
            payTable.type_3 = Many<Text>(payTable.gameObject, "type_3_", 6);
            payTable.type_4 = Many<Text>(payTable.gameObject, "type_4_", 7);
            payTable.type_5 = Many<Text>(payTable.gameObject, "type_5_", 7);
            Ui.Button(payTable.gameObject, "btnClosePayTable", payTable, "close_Popup");
            payTable.gameObject.SetActive(false);
            // The open button calls SetActive(true) on the pay table directly. Its own close
            // button goes through PayTableManager.close_Popup.
            Ui.Button(canvas, "btnPayTable", payTable.gameObject, "SetActive", true);
        }
    }
}
