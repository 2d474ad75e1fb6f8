/*
 * Runs a mini slot popup against a SmartFox server. It binds ResponseReceived to the shared
 * connection and asks for the state at a bet level. On a spin it checks the balance, sends the bet
 * and chosen lines, and starts the three reels in random order. Server replies only store the win,
 * jackpot, lines and symbols: the reels pull symbols through setResult while slowing, and the
 * first reel to stop calls StartAnimFinish, which shows won lines and the win and then clears
 * isSpinning. An auto-spin coroutine repeats spins, and TrungPhatLocChonDong supplies the lines
 * through SetCHonDong.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;
public class TrungPhatLoc : MonoBehaviour
{
    [Header("Text setting ")]
    public Text txtHu;
    public Text txtChonDong;
    public Text txtCoinRecv;

    [Header("Sprite setting ")]
    public Sprite[] SpriteItem;
    public Sprite AutoSpriteOn;
    public Sprite AutoSpriteOff;

    [Header("List GameObject ")]
    public GameObject ChonDongPanel;
    public GameObject btnAutoSpin;
    public GameObject winCashEffect;
    public GameObject[] lineShow;

    [Header("Animation")]
    public ItemTrungPhatLocAnim[] trungPhatLocAnim;
    public ItemCell[] ListItemResult;
    public GameObject spinIcon;
    public GameObject EffectJackpot;

    [HideInInspector]
    /*- Private variables: */
    public bool isSpinning;
    private SmartFox sfs;
    private float leftBorder;
    private float rightBorder;
    private float topBorder;
    private float botBorder;
    private bool isPointerDown;
    private bool checkAutoSpin;
    //
    private double Win_Cash;
    private double Jackpot_cash;
    private int[] arrResult;
    private int[] lineResult;
    private IEnumerator AutoIE;
    public IEnumerator CoinRecvIE;
    private int[] arrLineSelect;
    private double jar;
    private double jarTemp;
    public IEnumerator IEShowAllAnim;
    private bool isCallFinish;

    public string gameType = "MiniSlot";
    private List<int> lsMucCuoc = new List<int>();
    void Start()
    {
        // All 20 lines are selected by default. The array length drives both the label and the
        // stake check; for example, bet 1000 times 20 lines needs 20000.
        arrLineSelect = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 };
        txtChonDong.text = arrLineSelect.Length.ToString();
        // One iterator is kept, so stopping and restarting auto spin resumes the same loop.
        // AutoSpin replaces it when it ends.
        AutoIE = AutoSpin();
        RectTransform rt = (RectTransform)this.transform;
        this.leftBorder = rt.rect.width / 2;
        this.rightBorder = Screen.width - rt.rect.width / 2;
        this.topBorder = Screen.height - rt.rect.height / 2;
        this.botBorder = rt.rect.height / 2;
    }
    private void OnEnable()
    {
        // Each time the popup opens, it requests state at bet level 100, turns auto spin off and
        // clears the previous result display.
        ShowPopup(100);
        this.checkAutoSpin = false;
        btnAutoSpin.GetComponent<Image>().sprite = AutoSpriteOff;
        isSpinning = false;
        ResetInfo();
    }
    void FixedUpdate()
    {
        if (sfs != null)
        {
            // Dispatches SmartFox's queued events, which is where ResponseReceived gets called.
            sfs.ProcessEvents();
        }
        if (!ConnectionManager.IsInitialized) return;
        // After a scene change the listener moves to the current connection. Removing it before
        // adding keeps a single registration, so no reply is handled twice.
        if (StaticData.CheckChangeScene)
        {
            sfs = ConnectionManager.Connection;
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            StaticData.CheckChangeScene = false;
        }
    }


    #region Response ReceiveDataFromServer

    private void ResponseReceived(BaseEvent evt)
    {
        // Every extension reply carries its command name and payload. Commands not listed here are
        // ignored.
        string cmd = (string)evt.Params["cmd"];
        SFSObject pars = (SFSObject)evt.Params["params"];
        switch (cmd)
        {
            // minigame
            case "MINI_SLOT_GET_STATE":
                LoadState(pars);
                break;
            case "MINI_SLOT_KQ":
                ShowResult(pars);
                break;
            case "LIST_JACKPOT":
                updateJar();
                break;
            default:
                break;
        }
    }
    private void updateJar()
    {
        // The jackpot is looked up by the current bet level, as text, and the game type. It is
        // then counted up from the last shown value, and the new value becomes the next starting
        // point.
        jar = Syrevia.Commons.getJarByKey(TrungPhatLocMucCuoc.Instance.MucDatCuoc.ToString(), gameType);
        StartCoroutine(Syrevia.Commons.CurrencyChange(txtHu, jarTemp, jar, 0.5f, false));
        jarTemp = jar;
    }
    #endregion
    #region OpenPopup

    public void ShowPopup(double _muccuoc)
    {
        // Does nothing until the connection manager is initialized. Otherwise it rebinds the
        // listener and requests state for the given bet level.
        if (!ConnectionManager.IsInitialized) return;
        sfs = ConnectionManager.Connection;
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        GetState(_muccuoc);
    }
    #endregion

    public void GetState(double muccuoc)
    {
        // Without a bound connection, no request is sent.
        if (sfs != null)
        {
            UnityEngine.Debug.Log("Send request: MINI_SLOT_GET_STATE");
            SFSObject data = SFSObject.NewInstance();
            data.PutDouble("mucCuoc", muccuoc);
            data.PutUtfString("miniGame", "slot");
            data.PutUtfString("cmd", "MINI_SLOT_GET_STATE");

            sfs.Send(new ExtensionRequest("MINI_SLOT_GET_STATE", data));
        }
    }
    private void LoadState(SFSObject pars)
    {
        string message = pars.GetUtfString("message");
        bool status = pars.GetBool("statusMini");
        // A false statusMini shows the server message and leaves the labels and jackpot unchanged.
        if (!status)
        {
            ModalDialogInstance.Init().Show(message);
            return;
        }
        lsMucCuoc = pars.GetIntArray("dsMucCuoc").ToList();
        for (int i = 0; i < lsMucCuoc.Count; i++)
        {
            // Each bet level fills the label at the same index, so ListText needs at least as many
            // entries as dsMucCuoc. The values 1000 and 10000 are shortened to 1K and 10K.
            TrungPhatLocMucCuoc.Instance.ListText[i].text = lsMucCuoc[i].ToString();
            UnityEngine.Debug.Log("cac muc cuoc: "+lsMucCuoc[i]) ;
            if (lsMucCuoc[i] == 100)
            {
                TrungPhatLocMucCuoc.Instance.ListText[i].text = "100";
            }
            else if (lsMucCuoc[i] == 1000)
            {
                TrungPhatLocMucCuoc.Instance.ListText[i].text = "1K";
            }
            else if (lsMucCuoc[i] == 10000)
            {
                TrungPhatLocMucCuoc.Instance.ListText[i].text = "10K";
            }
        }
        jarTemp = pars.GetDouble("jackpotBanker");
        // The jackpot counts up from the number currently in txtHu. double.Parse requires that
        // text to be plain numeric, or it throws.
        StartCoroutine(Syrevia.Commons.CurrencyChange(txtHu, double.Parse(txtHu.text), jarTemp, 0.3f, false));
    }


    #region QUAY
    // Button quay
    public void Quay_OnClick()
    {
        if (!ConnectionManager.IsInitialized) return;
        // A missing or dropped connection is replaced by the manager's current one, and the
        // listener is rebound before sending.
        if (sfs == null || !sfs.IsConnected)
        {
            sfs = ConnectionManager.Connection;
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }
        if (sfs != null)
        {
            UnityEngine.Debug.Log("click quay " + TrungPhatLocMucCuoc.Instance.MucDatCuoc);
            SFSObject data = SFSObject.NewInstance();
            data.PutDouble("mucCuoc", TrungPhatLocMucCuoc.Instance.MucDatCuoc);
            data.PutIntArray("lines", arrLineSelect);
            string strLines = string.Empty;
            for (int i = 0; i < arrLineSelect.Length; i++)
            {
                strLines += "-" + arrLineSelect[i];
            }
            UnityEngine.Debug.Log("gửi line: " + strLines);
            data.PutUtfString("miniGame", "slot");
            data.PutUtfString("cmd", "MINI_SLOT_QUAY");

            sfs.Send(new ExtensionRequest("MINI_SLOT_QUAY", data));

        }
    }
    #endregion

    #region Show Result
    private void ShowResult(SFSObject pars)
    {
        UnityEngine.Debug.Log("ShowPopup");
        string message = pars.GetUtfString("message");
        bool status = pars.GetBool("statusMini");
        if (!status)
        {
            ModalDialogInstance.Init().Show(message);
            return;
        }
        // Only stores the reply. The reels read arrResult through setResult, ShowAllAnimFinish
        // reads lineResult and Jackpot_cash, and SetCoinReceived and AutoSpin read Win_Cash.
        Win_Cash = pars.GetDouble("Win_Cash");
        Jackpot_cash = pars.GetDouble("Jackpot_Cash");

        UnityEngine.Debug.Log("Win Cash " + Win_Cash);
        string linestr = string.Empty;
        lineResult = pars.GetIntArray("Lines_Result");
        for (int i = 0; i < lineResult.Length; i++)
        {
            linestr += lineResult[i] + ",";
        }
        UnityEngine.Debug.Log(linestr);

        string resultstr = string.Empty;
        arrResult = pars.GetIntArray("result");
        for (int i = 0; i < arrResult.Length; i++)
        {
            resultstr += arrResult[i] + ",";
        }
        UnityEngine.Debug.Log(resultstr);
    }
    public void setResult()
    {
        // Before any reply arrives, arrResult is null and the result cells keep their sprites.
        // Otherwise arrResult needs nine values, each a valid SpriteItem index.
        if (arrResult != null)
        {
            for (int i = 0; i < 9; i++)
            {
                ListItemResult[i].imgIcon.sprite = SpriteItem[arrResult[i]];
            }
        }
    }
    #endregion

    #region Button SPIN funtion
    public void Btn_SpinOnclick()
    {
        // The stake is the bet level times the number of selected lines. A balance below it shows
        // a notice and nothing is sent; after that check, clicks during a running spin are
        // ignored.
        if (StaticData.baseUser.balances.RUB < TrungPhatLocMucCuoc.Instance.MucDatCuoc * arrLineSelect.Length)
        {
            ModalDialogInstance.Init().Show("THÔNG BÁO", "Số Sao còn lại của bạn không đủ để thực hiện giao dịch, vui lòng nạp thêm!", null);
            return;
        }
        if (isSpinning)
        {
            return;
        }
        // Clears the previous win display first, then animates the button, sends the spin request
        // and starts the reels. isSpinning stays true until SetCoinReceived clears it.
        ResetInfo();
        StartCoroutine(spinButtonAnim());
        Quay_OnClick();
        isSpinning = true;
        StartCoroutine(Spin());
    }
    /*
    Phương thức random spin các ô in game TrungPhatLoc
    */
    IEnumerator Spin()
    {
        // Draws reels 0 to 2 without repeats, starting each 0.25 s after the previous one, so
        // trungPhatLocAnim must hold at most three reels. isCallFinish is reset so the first reel
        // to stop triggers StartAnimFinish.
        List<int> ran = new List<int> { 0, 1, 2 };
        for (int i = 0; i < trungPhatLocAnim.Length; i++)
        {
            int tmp = UnityEngine.Random.Range(0, ran.Count);
            int value = ran[tmp];
            ran.RemoveAt(tmp);
            yield return new WaitForSeconds(0.25f);
            trungPhatLocAnim[value].spin = true;
            isCallFinish = false;
        }
    }

    public void BtnAuToSpin_OnClick()
    {
        // Swaps the button sprite, then runs or pauses the stored AutoIE iterator.
        checkAutoSpin = !checkAutoSpin;
        if (checkAutoSpin)
        {
            btnAutoSpin.GetComponent<Image>().sprite = AutoSpriteOn;
            StartCoroutine(AutoIE);
        }
        else
        {
            btnAutoSpin.GetComponent<Image>().sprite = AutoSpriteOff;
            StopCoroutine(AutoIE);
        }
    }
    /*
    Phương thức chạy auto cho SlotTrungPhat
    */
    private IEnumerator AutoSpin()
    {
        while (true)
        {
            // Checks the full stake before every round. When the balance is short, it shows the
            // notice, switches auto off and creates a fresh iterator so a later start begins anew.
            if (StaticData.baseUser.balances.RUB < TrungPhatLocMucCuoc.Instance.MucDatCuoc * arrLineSelect.Length)
            {
                ModalDialogInstance.Init().Show("THÔNG BÁO", "Số Sao còn lại của bạn không đủ để thực hiện giao dịch, vui lòng nạp thêm!", null);
                btnAutoSpin.GetComponent<Image>().sprite = AutoSpriteOff;
                checkAutoSpin = false;
                AutoIE = AutoSpin();
                yield break;
            }
            // Btn_SpinOnclick returns early if the previous spin is still running. Rounds are 2.5
            // s apart, plus 1 s after a win.
            Btn_SpinOnclick();
            yield return new WaitForSeconds(2.5f);
            if (Win_Cash > 0)
            {
                yield return new WaitForSeconds(1f);
            }
        }
    }
    #endregion

    // Show Ket qua <cho nguoi choi nhan>
    private IEnumerator SetCoinReceived()
    {
        yield return new WaitForSeconds(0.5f);
        txtCoinRecv.gameObject.SetActive(true);
        // With no win, isSpinning clears 0.5 s after the reels stop.
        if (Win_Cash == 0)
        {
            isSpinning = false;
            yield break;
        }
        winCashEffect.SetActive(true);
        StartCoroutine(Syrevia.Commons.CurrencyChange(txtCoinRecv, 0, Win_Cash, .5f, false));
        float x = winCashEffect.transform.eulerAngles.x;
        float y = winCashEffect.transform.eulerAngles.y;
        float z = winCashEffect.transform.eulerAngles.z;
        // Turns the effect 60 degrees about z over roughly one second, with t rising by each
        // frame's deltaTime. It then holds one more second before clearing isSpinning and hiding
        // the win.
        float newZ = z + 60f;
        for (float t = .0f; t < 1f; t += Time.deltaTime)
        {
            Vector3 newPos = new Vector3(x, y, Mathf.Lerp(z, newZ, t));
            winCashEffect.transform.eulerAngles = newPos;
            yield return 0;
        }
        yield return new WaitForSeconds(1f);
        isSpinning = false;
        winCashEffect.SetActive(false);
        txtCoinRecv.text = string.Empty;
    }
    private IEnumerator ShowAllAnimFinish()
    {
        yield return new WaitForSeconds(.5f);
        if (Jackpot_cash > 0)
        {
            EffectJackpot.SetActive(true);
        }
        // Each value in lineResult is a lineShow index. The lines stay on for 3 s with a jackpot
        // and 2 s otherwise, then every line is hidden.
        for (int i = 0; i < lineResult.Length; i++)
        {
            lineShow[lineResult[i]].SetActive(true);
        }
        if (Jackpot_cash > 0)
        {
            yield return new WaitForSeconds(3f);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }
        EffectJackpot.SetActive(false);
        for (int i = 0; i < lineShow.Length; i++)
        {
            lineShow[i].SetActive(false);
        }
    }
    public void StartAnimFinish()
    {
        // Every reel calls this when its stop tween ends. isCallFinish lets only the first call
        // per spin start the finish coroutines.
        if (!isCallFinish)
        {
            isCallFinish = true;
            IEShowAllAnim = ShowAllAnimFinish();
            StartCoroutine(IEShowAllAnim);
            CoinRecvIE = SetCoinReceived();
            StartCoroutine(CoinRecvIE);
        }
    }
    private void StopAnimFinish()
    {
        // Stops every coroutine on this component, including auto spin and any running number
        // count-ups.
        StopAllCoroutines();
    }
    // Hàm xử lý reset thông tin phần hiển thị
    private void ResetInfo()
    {
        for (int i = 0; i < lineShow.Length; i++)
        {
            lineShow[i].SetActive(false);
        }
        // Resets the win values and hides the lines, jackpot effect and win text. lineResult
        // becomes empty, so ShowAllAnimFinish shows no lines until a reply sets it.
        EffectJackpot.SetActive(false);
        Jackpot_cash = 0;
        Win_Cash = 0;
        lineResult = new int[0];
        if (CoinRecvIE != null) StopCoroutine(CoinRecvIE);
        winCashEffect.SetActive(false);
        txtCoinRecv.text = string.Empty;
    }

    #region Setup CHON DONG
    public void SetCHonDong(int[] arr)
    {
        // Called by TrungPhatLocChonDong with the chosen line indexes. Their count sets both the
        // label and the stake.
        arrLineSelect = arr;
        txtChonDong.text = arr.Length.ToString();
    }

    public void Btn_ChonDong_OnClick()
    {
        ChonDongPanel.SetActive(true);
    }

    float offsetX, offsetY;
    public void OnPointerDown(GameObject go)
    {
        isPointerDown = true;
        float x, y;
        x = Input.mousePosition.x;
        y = Input.mousePosition.y;
        // The pointer-to-panel offset keeps the grab point fixed. A panel at x 500 grabbed at 480
        // gives offset 20, so dragging to 600 puts it at 620.
        offsetX = go.transform.position.x - x;
        offsetY = go.transform.position.y - y;
    }
    public void Panel_OnDrag(GameObject go)
    {
        if (isPointerDown)
        {
            float x, y;
            x = Input.mousePosition.x;
            y = Input.mousePosition.y;
            go.transform.position = new Vector2(x + offsetX, y + offsetY);
        }
    }
    public void Panel_OnEndDrag(GameObject go)
    {
        isPointerDown = false;
    }
    #endregion


    #region funtion POPUP
    public void btnClose_Onclick()
    {
        // Closing is refused while a spin is running. Otherwise all coroutines stop, the HUD flag
        // and scale are reset, and the parent is hidden, which disables this component and runs
        // OnDisable.
        if (isSpinning)
        {
            return;
        }
        StopAnimFinish();
        Syrevia.HUDCanvas.Instance.isDisplayMiniGame = false;
        Syrevia.HUDCanvas.Instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
        this.transform.parent.gameObject.SetActive(false);
    }
    public void Btn_Back_Onclick(GameObject go)
    {
        go.SetActive(false);
    }

    public void btn_OpenPanel_Onclick(GameObject go)
    {
        go.SetActive(true);
    }
    #endregion

    void OnDisable()
    {
        // Unbinding and clearing sfs means the next ShowPopup or spin binds the listener again.
        if (sfs != null) sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs = null;
    }
    public IEnumerator spinButtonAnim()
    {
         var oldPos = spinIcon.transform.localPosition;
        // Presses the spin icon 100 units down over 0.15 s, pauses 0.05 s, then returns it in 0.05
        // s.
        Vector3 newPos = new Vector3(oldPos.x, oldPos.y - 100, oldPos.z);
        yield return StartCoroutine(Syrevia.Commons.MoveObjectToLocalPos(spinIcon,
                                                                newPos,
                                                                Vector3.one,
                                                                .15f,
                                                                true,
                                                                false));
        yield return new WaitForSeconds(.05f);
        yield return StartCoroutine(Syrevia.Commons.MoveObjectToLocalPos(spinIcon,
                                        oldPos,
                                        Vector3.one,
                                        .05f,
                                         true,
                                         false));
    }
}
