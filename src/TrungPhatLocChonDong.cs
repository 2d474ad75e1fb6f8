/*
 * Manages the line selection panel. It tracks which TrungPhatLocDong buttons are on, offers
 * presets, and on exit passes the selected indexes to TrungPhatLoc. Instance is set in Awake
 * because each line's Dong_Click asks it, through CheckDonChonEmpty, whether more than one line is
 * on.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TrungPhatLocChonDong : MonoBehaviour
{

    public static TrungPhatLocChonDong Instance;

    public bool checkChonDong;
    public List<int> list_dong_chon;
    public TrungPhatLocDong[] list_dong;
    public bool IsFree;
    private TrungPhatLoc trungPhatLoc;
    void Awake()
    {
        Instance = this;
        trungPhatLoc = FindObjectOfType<TrungPhatLoc>();
    }

    void Start()
    {
        // Every line starts dimmed with its index set and is then toggled on, so all lines begin
        // selected.
        list_dong_chon = new List<int>();
        for (int i = 0; i < list_dong.Length; i++)
        {
            list_dong[i].GetComponent<Image>().color = new Color(1, 1, 1, .5f);
            list_dong[i].index = i;
            list_dong[i].Dong_Click();
            list_dong_chon.Add(i);
        }
    }

    public bool CheckDonChonEmpty()
    {
        int dem = 0;
        for (int i = 0; i < list_dong.Length; i++)
        {
            if (list_dong[i].isClick)
            {
                dem++;
            }
        }
        // Returns true only when more than one line is on: two on gives true, one gives false. A
        // false result stops Dong_Click from turning off the last line.
        if (dem > 1)
        {
            checkChonDong = true;
        }
        else
        {
            checkChonDong = false;
        }
        return checkChonDong;
    }

    public void Btn_TatCa()
    {
        for (int i = 0; i < list_dong.Length; i++)
        {
            // Clearing isClick first makes Dong_Click switch each line on without the last-line
            // check.
            list_dong[i].isClick = false;
            list_dong[i].Dong_Click();
        }
    }

    public void Btn_DongChan()
    {
        for (int i = list_dong.Length - 1; i >= 0; i--)
        {
            if (i % 2 == 1)
            {
                list_dong[i].isClick = false;
                list_dong[i].Dong_Click();
            }
            else
            {
                list_dong[i].isClick = false;
                list_dong[i].GetComponent<Image>().color = new Color(1, 1, 1, .5f);
            }
        }
    }

    public void Btn_DongLe()
    {
        for (int i = 0; i < list_dong.Length; i++)
        {
            if (i % 2 == 0)
            {
                list_dong[i].isClick = false;
                list_dong[i].Dong_Click();
            }
            else
            {
                list_dong[i].isClick = false;
                list_dong[i].GetComponent<Image>().color = new Color(1, 1, 1, .5f);
            }
        }
    }

    public void Btn_BoChon()
    {
        foreach (TrungPhatLocDong dong in list_dong)
        {
            if (dong == list_dong[0])
            {
                dong.isClick = false;
                dong.Dong_Click();

            }
            else
            {
                dong.isClick = false;
                dong.GetComponent<Image>().color = new Color(1, 1, 1, .5f);
            }
        }
    }

    public void Btn_Thoat()
    {
        list_dong_chon.Clear();
        for (int i = 0; i < list_dong.Length; i++)
        {
            if (list_dong[i].isClick)
            {
                list_dong_chon.Add(list_dong[i].index);
            }
        }
        if (list_dong_chon.Count == 0)
        {
            list_dong[0].isClick = true;
            list_dong_chon.Add(0);
        }
        Debug.Log("-----------------"+list_dong_chon.Count);
        trungPhatLoc.SetCHonDong(list_dong_chon.ToArray());
        this.gameObject.SetActive(false);
    }
}
