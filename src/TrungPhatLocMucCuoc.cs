/*
 * Tracks a bet level chosen from three buttons, highlights the selected button, and passes the
 * level to the scene's TrungPhatLoc popup. Button labels map to 100, 1000 or 10000, and SetColor
 * puts the on sprite on the matching ListPrice image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrevia;

public class TrungPhatLocMucCuoc : MonoBehaviour {
    private bool checkBtnDatCuoc;
    public double MucDatCuoc;
    public List<Text> ListText;
    public List<Image> ListPrice;
    public Sprite spriteMucCuocOn;
    public Sprite spriteMucCuocOff;

    public static TrungPhatLocMucCuoc Instance;

    TrungPhatLoc trungPhatLoc;
    public bool checkIsSpining;

    void OnEnable()
    {
        // Every enable makes this the static Instance and resets the level to 100, with the first
        // button highlighted.
        Instance = this;
        MucDatCuoc = 100;
        SetColor();
    }

    private void Start()
    {
        trungPhatLoc = FindObjectOfType<TrungPhatLoc>();
    }

    public void BtnMucTien(int index)
    {
        // The level is parsed from the clicked button's label; for example, "1K" gives 1000.
        MucDatCuoc = setMucCuoc(ListText[index].text);
        Debug.Log("MucDatCuoc: " + MucDatCuoc);

        trungPhatLoc.ShowPopup(MucDatCuoc);
        checkBtnDatCuoc = false;
        SetColor();
    }

    public void SetColor()
    {
        // Any value other than the three levels leaves every sprite unchanged.
        switch ((int)MucDatCuoc)
        {
            case 100:
                ListPrice[0].sprite = spriteMucCuocOn;
                ListPrice[1].sprite = spriteMucCuocOff;
                ListPrice[2].sprite = spriteMucCuocOff;
                break;
            case 1000:
                ListPrice[1].sprite = spriteMucCuocOn;
                ListPrice[0].sprite = spriteMucCuocOff;
                ListPrice[2].sprite = spriteMucCuocOff;
                break;
            case 10000:
                ListPrice[2].sprite = spriteMucCuocOn;
                ListPrice[1].sprite = spriteMucCuocOff;
                ListPrice[0].sprite = spriteMucCuocOff;
                break;
        }
    }

    private double setMucCuoc(string _muccuoc)
    {
        // Unrecognized labels fall back to 100.
        double mucCuoc = 100;
        if (_muccuoc == "100")
        {
            mucCuoc = 100;
        }
        else if (_muccuoc == "1K")
        {
            mucCuoc = 1000;
        }
        else if (_muccuoc == "10K")
        {
            mucCuoc = 10000;
        }

        return mucCuoc;
    }
}
