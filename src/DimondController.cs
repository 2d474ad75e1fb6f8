/*
 * Runs a spin in a slot scene. Btn_SpinOnclick gets the result and the win from QuayMienPhi up
 * front, then starts the reels one by one. setResult copies the 3x5 result grid onto each reel's
 * cells. playAnim lights the winning lines and updates txtWin only while checkLastSlotAnimStop is
 * negative.
 */
using System.Collections;
using GameControllers;
using Syrevia;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class DimondController : MonoBehaviour
{
    public Sprite[] SpriteItem;
    public SlotAnim[] listSlotAnim;
    public QuayMienPhi quayMienPhi;
    public GameObject[] listLine;
    public Text txtWin;
    public GameObject btn_spin;
    public Sprite img_spin_on;
    public Sprite img_spin_off;
    public AudioSource spinSound;
    public AudioSource stopSound;
    public bool checkQuickSpin;
    public bool isSpinAnimFinish = true;
    public int checkLastSlotAnimStop = -1;

    private double cashWin;

    public void Btn_SpinOnclick()
    {
        // StaticData.isSpining is a shared flag, so a click during a running spin does nothing.
        if (StaticData.isSpining)
        {
            return;
        }
        StaticData.isSpining = true;
        btn_spin.GetComponent<Image>().sprite = img_spin_on;
        // Every line from 0 to LineMaker.Length-1 is included in the spin, and each one is hidden
        // first.
        int[] lines = new int[Constant.LineMaker.Length];
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = i;
            listLine[i].SetActive(false);
        }
        quayMienPhi.Spin(lines);
        // The win is computed right after Spin, before any reel moves, from the current
        // StaticData.MUC_CUOC.
        cashWin = quayMienPhi.CashWin(StaticData.MUC_CUOC);
        Debug.Log("Spin win " + cashWin);
        txtWin.text = "0";
        isSpinAnimFinish = false;
        checkLastSlotAnimStop = 0;
        spinSound.Play();
        StartCoroutine(StartSlotAnim());
    }

    IEnumerator StartSlotAnim()
    {
        for (int i = 0; i < listSlotAnim.Length; i++)
        {
            listSlotAnim[i].spin = true;
            // Reels start 0.2 s apart, so with five reels the last one starts 0.8 s after the
            // first.
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void setResult()
    {
        for (int reel = 0; reel < listSlotAnim.Length; reel++)
        {
            for (int row = 0; row < 3; row++)
            {
                // result is read row by row, five values per row. For example, reel 2, row 1 reads
                // result[7] into cell 5. Cells 4 to 6 of each reel take the three rows.
                listSlotAnim[reel].arrItemCell[4 + row].imgIcon.sprite = SpriteItem[quayMienPhi.result[row * 5 + reel]];
            }
        }
    }

    public IEnumerator playAnim()
    {
        // While the counter is 0 or more, each call only adds one and ends. The lines and the win
        // text are handled only when the counter is negative.
        if (checkLastSlotAnimStop >= 0)
        {
            checkLastSlotAnimStop++;
            yield break;
        }
        for (int i = 0; i < quayMienPhi.LineID.Count; i++)
        {
            listLine[quayMienPhi.LineID[i]].SetActive(true);
        }
        yield return Commons.CurrencyChange(txtWin, 0, cashWin, 1f);
    }
}
