/*
 * Fills the Text fields of one row in a player list from values the caller passes in. The three
 * string setters work the same way: the two amount strings go through double.Parse and
 * Syrevia.Commons.GetFriendlyNumber, and a true jackpot flag adds a second line to txtThang.
 * SetTopUser and SetUpHistorySlot also write txtBanChoi, while setTXTopUser takes an amount that
 * is already numeric.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrevia;

public class ItemTopUser : MonoBehaviour {

	public Text txtTime, txtUser, txtDat, txtThang, txtBanChoi;

	public void SetItemTopUser(string time, string user, string dat, string thang, bool jackpot)
	{
        if (jackpot)
        {
            txtThang.fontSize = 45;
            txtThang.text = Syrevia.Commons.GetFriendlyNumber(double.Parse(thang)) + "\n Nổ Hũ";
        }
        else
        {
            txtThang.fontSize = 50;
            txtThang.text = Syrevia.Commons.GetFriendlyNumber(double.Parse(thang));
        }
        txtTime.text = time;
		txtUser.text = user;
		txtDat.text = Syrevia.Commons.GetFriendlyNumber(double.Parse(dat));
	}

    /// <summary>
    /// Unlike SetItemTopUser, this leaves fontSize unchanged, so a reused row keeps size 45 after a
    /// jackpot call.
    /// </summary>
    public void SetTopUser(string time, string user, string dat, string thang, bool jackpot, string name)
    {
        if (jackpot)
        {
            txtThang.text = Syrevia.Commons.GetFriendlyNumber(double.Parse(thang)) + "\n Nổ Hũ";
        }
        else
        {
            txtThang.text = Syrevia.Commons.GetFriendlyNumber(double.Parse(thang));
        }
        txtTime.text = time;
        txtUser.text = user;
        txtDat.text = Syrevia.Commons.GetFriendlyNumber(double.Parse(dat));
        txtBanChoi.text = name;
    }

    public void SetUpHistorySlot(string time, string user, string dat, string thang, bool jackpot, string name)
    {
        if (jackpot)
        {
            txtThang.text = Syrevia.Commons.GetFriendlyNumber(double.Parse(thang)) + "\n Nổ Hũ";
        }
        else
        {
            txtThang.text = Syrevia.Commons.GetFriendlyNumber(double.Parse(thang));
        }
        txtTime.text = time;
        txtUser.text = user;
        txtDat.text = Syrevia.Commons.GetFriendlyNumber(double.Parse(dat));
        txtBanChoi.text = nameGameSlotHist(name);
    }

    public void setTXTopUser(string hang, string name, double tienthang)
    {
        txtTime.text = hang;
        txtUser.text = name;
        txtThang.text = Syrevia.Commons.GetFriendlyNumber(tienthang)+ " SAO";
    }

    /// <summary>
    /// Only the three listed identifiers get their own label; any other value, null included, falls
    /// to "SLOT".
    /// </summary>
    string nameGameSlotHist(string name)
    {
        switch (name)
        {
            case "MPS_SLOT_DIAMOND":
                return "TAM QUỐC";
            case "MPS_SLOT_FRUIT":
                return "TÂY DU";
            case "MPS_SLOT_EGYPT":
                return "KIM CƯƠNG";
            default:
                return "SLOT";
        }
    }
}
