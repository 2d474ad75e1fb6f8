/*
 * Builds the slot lobby scene and registers two bare prefab factories. The scene puts a SlotLobby
 * on a new Canvas and gives it blank named sprites for backgrounds, bet icons for the three games
 * and jackpot frames. It also adds four bet buttons, each passing its index to Click.
 */
using TELRINIA.UI.Prefaps;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The slot lobby scene (bet buttons, jars, art of the three slots), the notification and the top-jackpot item prefabs.
    public static partial class Scenes
    {
        static partial void RegisterSlotLobby()
        {
            Host.RegisterScene("SlotLobby", SlotLobbyScene);
            Host.RegisterResource("Prefaps/NotificationShow", () => new GameObject("NotificationShow").AddComponent<NotificationShow>().gameObject);
            Host.RegisterResource("Prefaps/TopHuItem", () => new GameObject("TopHuItem").AddComponent<TopHuItem>().gameObject);
        }

        static void SlotLobbyScene()
        {
            // This local Art hides the class-level Scenes.Art inside this method. Both build the
            // same blank named sprite.
            Sprite Art(string name)
            {
                Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
                sprite.name = name;
                return sprite;
            }
            // Each game gets four icons in the order free, bet1, bet2, bet3, the same count as the
            // four bet buttons.
            Sprite[] Icons(string game)
            {
                return new[] { Art(game + "_free"), Art(game + "_bet1"), Art(game + "_bet2"), Art(game + "_bet3") };
            }

            GameObject canvas = new GameObject("Canvas");
            SlotLobby lobby = canvas.AddComponent<SlotLobby>();
            lobby.BackGround = Ui.Add<Image>(canvas, "BackGround");
            // The backgrounds are ordered AiCap, HoaQua, Diamond, which is not the order of the
            // icon lists below.
            lobby.listBackGround = new[] { Art("bg_AiCap"), Art("bg_HoaQua"), Art("bg_Diamond") };
            lobby.listIconDiamond = Icons("Diamond");
            lobby.listIconHoaQua = Icons("HoaQua");
            lobby.listIconAiCap = Icons("AiCap");
            lobby.listImgAniHu = new[] { Art("hu_x2"), Art("hu_x3"), Art("hu_x4"), Art("hu_x5") };
            lobby.listIcon = new Image[4];
            lobby.mucCuocTxt = new Text[4];
            lobby.huCuoc = new Text[4];
            lobby.listAniHu = new Image[3];
            for (int i = 0; i < 4; i++)
            {
                GameObject bet = Ui.Button(canvas, "btnCuoc" + i, lobby, "Click", i).gameObject;
                lobby.listIcon[i] = bet.AddComponent<Image>();
                lobby.mucCuocTxt[i] = Ui.Text(bet, "mucCuocTxt");
                // Button 0 gets an empty jar text and no animation. Buttons 1 to 3 start their jar
                // text at 0 and fill listAniHu at i-1, so listAniHu[0] belongs to button 1 and
                // listAniHu[2] to button 3.
                lobby.huCuoc[i] = Ui.Text(bet, "huCuoc", i == 0 ? string.Empty : "0");
                if (i > 0)
                {
                    lobby.listAniHu[i - 1] = Ui.Add<Image>(bet, "aniHu");
                    lobby.listAniHu[i - 1].gameObject.SetActive(false);
                }
            }
            Ui.Button(canvas, "btnBack", lobby, "backToMain");
        }
    }
}
