/*
 * Scrolls one reel of item cells while spin is true. The reel speeds up, slows once 13 cells have
 * wrapped, paints TrungPhatLoc's result sprites from the 16th wrap, and after 20 wraps tweens
 * cells 3 to 6 into rest slots. TrungPhatLoc.Spin starts it through the spin setter, and the last
 * tween reports back through TrungPhatLoc.StartAnimFinish.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class ItemTrungPhatLocAnim : MonoBehaviour
{
    public ItemCell[] arrItemCell;
    public float speed;
    public float speedInCode;
    /// <summary>
    /// Writing this property, true or false, resets speedInCode to speed and count to zero, so
    /// every spin starts from the base speed.
    /// </summary>
    public bool spin
    {
        get
        {
            return _spin;
        }
        set
        {
            speedInCode = speed;
            _spin = value;
            count = 0;
        }
    }
    public float background_height;
    public int background_count;

    private bool _spin;
    public bool auto_quay;
    public bool isAuto;
    public float delayTime;
    public float timeDelta;
    public int count;
    public float _time_spin;
    private TrungPhatLoc trungPhatLoc;
    void Start()
    {
        speedInCode = speed;
        trungPhatLoc = FindObjectOfType<TrungPhatLoc>();
        for (int i = 0; i < arrItemCell.Length; i++)
        {
            // Gives each cell a random sprite from TrungPhatLoc.SpriteItem, so a TrungPhatLoc must
            // exist in the scene before Start runs.
            arrItemCell[i].imgIcon.sprite = trungPhatLoc.SpriteItem[Random.Range(0, trungPhatLoc.SpriteItem.Length)];
        }
        _time_spin = 0;
    }
    private void Update()
    {
        if (_spin)
        {
            StartSpinAnim();
        }
    }
    public void StartSpinAnim()
    {
        // Speed grows by one seventeenth each frame. While count is 13 to 19 it is also cut by one
        // twelfth, a net factor of about 0.97: 1700 becomes 1800, then 1650.
        speedInCode += speedInCode / 17;
        if (count >= 13 && count < 20)
        {
            speedInCode -= speedInCode / 12;
            if (count > 15)
            {
                // This is called on every frame while count is 16 to 19, not just once.
                trungPhatLoc.setResult();
            }
        }
        if (count >= 20)
        {
            StartFinishAnim();
        }
        else
        {
            setScrolling();
        }
    }

    public void StartFinishAnim()
    {
        // After 20 wraps the reel keeps scrolling until cell 6 is at or below y 250 and only then
        // stops. The rest slots are 85 apart, from 110 down to -145, and cells 0 to 2 are placed
        // above them at 365, 280 and 195.
        if (arrItemCell[6].GetComponent<RectTransform>().localPosition.y <= 250f)
        {
            Vector3 posTop = new Vector3(0, 110, 0);
            Vector3 posCenter = new Vector3(0, 25, 0);
            Vector3 posBottom = new Vector3(0, -60, 0);
            Vector3 posFinalBottom = new Vector3(0, -145, 0);
            arrItemCell[3].transform.DOLocalMove(posTop, 1, true).SetEase(Ease.OutBounce);
            arrItemCell[4].transform.DOLocalMove(posCenter, 1, true).SetEase(Ease.OutBounce);
            arrItemCell[5].transform.DOLocalMove(posBottom, 1, true).SetEase(Ease.OutBounce);
            arrItemCell[6].transform.DOLocalMove(posFinalBottom, 1, true).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                trungPhatLoc.StartAnimFinish();
            });

            spin = false;
            count = 0;
            timeDelta = 0;
            arrItemCell[0].GetComponent<RectTransform>().localPosition = new Vector2(0, 365);
            arrItemCell[1].GetComponent<RectTransform>().localPosition = new Vector2(0, 280);
            arrItemCell[2].GetComponent<RectTransform>().localPosition = new Vector2(0, 195);


        }
        else
        {
            setScrolling();
        }
    }
    private IEnumerator SetIsSpining(){
        yield return new WaitForSeconds(0.5f);
     }
    private void setScrolling()
    {
        for (int i = 0; i < arrItemCell.Length; i++)
        {
            arrItemCell[i].transform.Translate(Vector3.down * speedInCode * Time.deltaTime);
            Vector3 pos = arrItemCell[i].GetComponent<RectTransform>().localPosition;
            // A cell falling below -background_height jumps up by background_height times
            // background_count, and each jump adds one to count. For example, with 100 and 10, a
            // cell at y -101 moves to 899.
            if (pos.y < -background_height)
            {
                pos.y += background_height * background_count;
                arrItemCell[i].GetComponent<RectTransform>().localPosition = pos;
                count++;
            }
        }
    }
}
