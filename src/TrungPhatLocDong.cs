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
        Color cl_kcs = new Color(1, 1, 1, .5f);
        Color cl_kld = new Color(1, 1, 1, 1);
        if (!TrungPhatLocChonDong.Instance.CheckDonChonEmpty() && isClick)
        {
            return;
        }
        isClick = !isClick;
        if (isClick)
        {
            this.gameObject.GetComponent<Image>().color = cl_kld;
        }
        else
        {
            this.gameObject.GetComponent<Image>().color = cl_kcs;
        }
    }
}
