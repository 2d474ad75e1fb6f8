/*
 * Fills one VIP row: loads Sprites/VIP/level plus the level number from Resources as the image and
 * sets three description texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemVip : MonoBehaviour
{
    public Image imgVip;
    public Text txtDes1, txtDes2, txtDes3;

    public void SetVip(string des1, string des2, string des3, int level)
    {
        imgVip.sprite = Resources.Load<Sprite>("Sprites/VIP/level" + level);
        txtDes1.text = des1;
        txtDes2.text = des2;
        txtDes3.text = des3;
    }
}
