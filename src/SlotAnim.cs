/*
 * Animates one reel column. While spin is true, Update calls StartSpinAnim every frame, which
 * scales the speed and scrolls the cells through setScrolling, wrapping each cell back to the top.
 * A shared wrap count decides when speed eases off, when setResult is called, and when
 * StartFinishAnim bounces the cells into place. The tween callback then starts the controller's
 * playAnim.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlotAnim : MonoBehaviour
{
    public ItemCell[] arrItemCell;

    public float speed;
    public float speedInCode;
    public float background_height;
    public int background_count;
    private bool _spin;
    public bool auto_quay = false;
    public bool isAuto = false;
    public float delayTime = 0f;
    public float timeDelta;
    public int count;

    public DimondController con;

    public float _time_spin = 0f;

    public bool spin
    {
        get
        {
            return _spin;
        }
        // Setting the property, to either value, resets speedInCode to speed and count to 0.
        set
        {
            this.speedInCode = this.speed;
            this._spin = value;
            this.count = 0;
        }
    }

    public bool isQuick = true;
    public IEnumerator IEPlaySpinAnim;

    private void Start()
    {
        this.speedInCode = this.speed;
        con = FindObjectOfType<DimondController>();
        for (int i = 0; i < arrItemCell.Length; i++)
        {
            arrItemCell[i].imgIcon.sprite = con.SpriteItem[Random.Range(0, con.SpriteItem.Length)];
        }
        _time_spin = 0f;
    }

    void Update()
    {
        if (_spin)
        {
            // Stops the playAnim coroutine that the last stop started, so it does not keep running
            // while the reel scrolls.
            if (IEPlaySpinAnim != null)
            {
                StopCoroutine(IEPlaySpinAnim);
            }
            StartSpinAnim();
        }
    }

    public void StartSpinAnim()
    {
        isQuick = con.checkQuickSpin;
        if (con.checkQuickSpin)
        {
            // These are per-frame factors: about 1.059 up to count 3, about 1.006 for counts 4–12,
            // then about 0.971 for 13–19. setResult runs every frame once count passes 15.
            speedInCode = speedInCode + speedInCode / 17f;
            if (count > 3 && count < 13)
            {
                speedInCode = speedInCode - speedInCode / 20f;
            }
            else if (count >= 13 && count < 20)
            {
                speedInCode = speedInCode - speedInCode / 12f;
                if (count > 15)
                {
                    con.setResult();
                }

            }

            if (count >= 20)
            {
                this.StartFinishAnim();
            }
            else
            {
                this.setScrolling();
            }
        }
        else
        {

            // Normal mode uses longer windows: about 1.045, then about 1.004 for counts 8–44 and
            // about 0.993 for 45–75.
            speedInCode = speedInCode + speedInCode / 22f;
            if (count >= 8 && count < 45)
            {
                speedInCode = speedInCode - speedInCode / 25f;
            }
            else if (count >= 45 && count < 76)
            {
                speedInCode = speedInCode - speedInCode / 20f;
                if (count > 70)
                {
                    con.setResult();
                }

            }

            if (count >= 76)
            {
                this.StartFinishAnim();
            }
            else
            {
                this.setScrolling();
            }

        }
    }

    public void StartFinishAnim()
    {
        var pos = arrItemCell[6].GetComponent<RectTransform>().localPosition;
        // The stop begins only when cell 6 is at y 250 or below; until then, the reel keeps
        // scrolling.
        if (pos.y <= 250)
        {
            Vector3 newPos = new Vector3(0f, 314f, 0f);
            Vector3 newPos2 = new Vector3(0f, 157f, 0f);
            Vector3 newPos3 = new Vector3(0f, 0f, 0f);
            Vector3 newPos4 = new Vector3(0f, -157f, 0f);

            arrItemCell[3].transform.DOLocalMove(newPos, 1, true).SetEase(Ease.OutBounce);
            arrItemCell[4].transform.DOLocalMove(newPos2, 1, true).SetEase(Ease.OutBounce);
            arrItemCell[5].transform.DOLocalMove(newPos3, 1, true).SetEase(Ease.OutBounce);
            con.stopSound.Play();
            arrItemCell[6].transform.DOLocalMove(newPos4, 1, true).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                con.spinSound.Stop();
                con.isSpinAnimFinish = true;
                // Only a stop that finds checkLastSlotAnimStop equal to 4 schedules SetIsSpining,
                // and it then resets the value to -1.
                if (con.checkLastSlotAnimStop == 4)
                {
                    StartCoroutine(SetIsSpining());
                    con.checkLastSlotAnimStop = -1;
                }
                IEPlaySpinAnim = con.playAnim();
                StartCoroutine(IEPlaySpinAnim);
                return;
            });
            this.spin = false;

            count = 0;
            timeDelta = 0f;
            arrItemCell[0].GetComponent<RectTransform>().localPosition = new Vector2(0f, 785f);
            arrItemCell[1].GetComponent<RectTransform>().localPosition = new Vector2(0f, 628f);
            arrItemCell[2].GetComponent<RectTransform>().localPosition = new Vector2(0f, 471f);
        }
        else
        {
            this.setScrolling();
        }
    }

    IEnumerator SetIsSpining()
    {
        yield return new WaitForSeconds(0.5f);
        TELRINIA.Utility.StaticData.isSpining = false;
        con.btn_spin.GetComponent<Image>().sprite = con.img_spin_off;
    }

    private void setScrolling()
    {
        for (int i = 0; i < this.arrItemCell.Length; i++)
        {
            arrItemCell[i].transform.Translate(Vector3.down * this.speedInCode * Time.deltaTime);
            var newPos = this.arrItemCell[i].GetComponent<RectTransform>().localPosition;
            if (newPos.y < -this.background_height)
            {
                // The wrap adds the strip height plus 200. Sprites are randomized only for the
                // first 17 wraps, and count grows once per wrapped cell.
                newPos.y = newPos.y + this.background_height * this.background_count + 200;
                this.arrItemCell[i].GetComponent<RectTransform>().localPosition = newPos;
                if (count < 17)
                {
                    arrItemCell[i].imgIcon.sprite = con.SpriteItem[Random.Range(0, con.SpriteItem.Length)];
                }
                count++;
            }
        }
    }
}
