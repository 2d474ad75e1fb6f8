/*
 * Toggles one line button between full and half opacity, but refuses to turn it off when
 * TrungPhatLocChonDong reports at most one line on.
 */
using UnityEngine;
using UnityEngine.UI;
public class TrungPhatLocDong : MonoBehaviour
{
    public int index;
    public bool isClick;
    public Text Ten_Dong;
    public int dem;
    public void Dong_Click()
    {
        Color colorOff = new Color(1, 1, 1, .5f);
        Color colorOn = new Color(1, 1, 1, 1);
        if (!TrungPhatLocChonDong.Instance.CheckDonChonEmpty() && isClick)
        {
            return;
        }
        isClick = !isClick;
        if (isClick)
        {
            this.gameObject.GetComponent<Image>().color = colorOn;
        }
        else
        {
            this.gameObject.GetComponent<Image>().color = colorOff;
        }
    }
}
