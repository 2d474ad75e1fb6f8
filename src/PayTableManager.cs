/*
 * Fills a pay table popup each time it is enabled. The icons come from the SpriteItem array of the
 * scene's DimondController, and the reward texts are fixed strings. close_Popup only deactivates
 * the object, so reopening it runs OnEnable again and refreshes both.
 */
using UnityEngine;
using UnityEngine.UI;

public class PayTableManager : MonoBehaviour
{
    public Image[] list_icon;
    public Text[] type_3;
    public Text[] type_4;
    public Text[] type_5;

    public static Sprite[] list_icon_sprites;

    private void OnEnable()
    {
        // SpriteItem must hold at least list_icon.Length sprites, since icon i takes sprite i.
        // Every enable overwrites this static field.
        list_icon_sprites = FindObjectOfType<DimondController>().SpriteItem;
        setImagesForPayTable();
        setTextForPayTable();
    }

    private void setImagesForPayTable()
    {
        for (int i = 0; i < list_icon.Length; i++)
        {
            list_icon[i].sprite = list_icon_sprites[i];
            list_icon[i].preserveAspect = true;
        }
    }

    private void setTextForPayTable()
    {
        // type_3 needs 6 elements and type_4 and type_5 need 7. In rows 0, 2, 3 and 4, the
        // multipliers match those in QuayMienPhi.CashWin.
        type_3[0].text = "Mức cược x 5";
        type_3[1].text = TELRINIA.Utility.StaticData.SCENE_GAME_PLAYING;
        type_3[2].text = "Mức cược x 4";
        type_3[3].text = "Mức cược x 3";
        type_3[4].text = "Mức cược x 2";
        type_3[5].text = "Quay miễn phí";

        type_4[0].text = "Mức cược x 30";
        type_4[1].text = TELRINIA.Utility.StaticData.SCENE_GAME_PLAYING + " x 5";
        type_4[2].text = "Mức cược x 20";
        type_4[3].text = "Mức cược x 15";
        type_4[4].text = "Mức cược x 10";
        type_4[5].text = "Mức cược x 6";
        type_4[6].text = "Quay miễn phí x 5";

        type_5[0].text = "Nổ Hũ Phát Lộc";
        type_5[1].text = "Mức cược x 8000";
        type_5[2].text = "Mức cược x 500";
        type_5[3].text = "Mức cược x 200";
        type_5[4].text = "Mức cược x 75";
        type_5[5].text = "Mức cược x 30";
        type_5[6].text = "Quay miễn phí x 15";
    }

    public void close_Popup()
    {
        this.gameObject.SetActive(false);
    }

}
