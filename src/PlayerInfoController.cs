/*
 * Shows the signed-in player's profile panel and handles its password-change and phone-update
 * forms. When the panel is enabled, it requests user/get-profile with the id from StaticData.user
 * and fills the VIP count, id, phone, play time, win rate, biggest win and display name from the
 * "data" object. Button handlers open and close the sub-panels. The password coroutine and the
 * phone handler post JSON bodies with StaticData.user.accessToken and show a modal dialog for the
 * result.
 */
using Facebook.MiniJSON;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerInfoController : MonoBehaviour
{
    public GameObject goMainBackground, Presonal, objButtonTab, btnUpdate;
    public Text txt_name, txt_Money, txt_phone, txt_UID, total_time_play, win_percent, max_win, txt_Vip;
    public GameObject Avatar;
    public Image img_avatar_a, img_avatar_b;
    public Text txt_notify;
    public GameObject UpdatePhoneNumber, ChangePassPanel, GiftCodePanel, ChiTietVipPopup, LichSuGiaoDichPanel;
    public RectTransform InfoContainer;
    public GameObject ListAvatar;
    public InputField txtOldPass, txtNewPass, txtRetypePass, txtPhone, txtGifCode;
    public Text Notify, txtCash;
    public Button btnChangPass;

    private bool isLoaded;

    void LoadProfile()
    {

        // The waiting indicator is stopped as the first step of the callback, so it clears on both
        // success and network error.
        Syrevia.Waiting.Start();

        //load
        Dictionary<string, string> param = new Dictionary<string, string>();
        // The user id is the only query parameter; the same request is used by
        // VIPController.loadVip.
        param.Add("userId", StaticData.user.userId);

        StartCoroutine(Syrevia.Commons.GetDataAPI(Syrevia.Commons.URLEndpoint.Main, "user/get-profile", param, delegate (UnityWebRequest www)
        {

            Syrevia.Waiting.Stop();

            if (www.error == null)
            {

                // The response is read as a MiniJSON dictionary; nothing is filled in when "data"
                // is null.
                IDictionary resultData = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                IDictionary data = (IDictionary)resultData["data"];


                if (data != null)
                {
                    // Counts only the leading run of completed VIP states and stops at the first
                    // incomplete one, so [true, true, false, true] gives 2.
                    int count_vip = 0;
                    IList vipCompletionStates = (IList)data["vipCompletionStates"];
                    for (int i = 0; i < vipCompletionStates.Count; i++)
                    {
                        IDictionary item = (IDictionary)vipCompletionStates[i];
                        var completed = (bool)item["completed"];
                        if (completed)
                        {
                            count_vip++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    txt_Vip.text = count_vip.ToString();

                    txt_UID.text = data["userId"].ToString();
                    txt_phone.text = data["phone"].ToString();

                    // An empty phone string shows the update button; any stored number hides it.
                    if (txt_phone.text.Length == 0)
                    {
                        btnUpdate.SetActive(true);
                    }
                    else
                    {
                        btnUpdate.SetActive(false);
                    }

                    // totalPlayedTime is divided by 60000 and then split into hours and minutes,
                    // so 5,400,000 becomes 90 minutes, shown as 1 hour and 30 minutes.
                    int TotalPlayedTime = int.Parse(data["totalPlayedTime"].ToString());
                    int totalMin = (TotalPlayedTime / (1000 * 60));
                    int Hour = totalMin / 60;
                    int Min = totalMin % 60;

                    total_time_play.text = Syrevia.Commons.GetFriendlyNumber(Hour) + " Giờ " + Min.ToString() + " Phút";

                    float rateWin = float.Parse(data["wonPercent"].ToString());
                    // wonPercent is a fraction scaled to a percentage with one decimal, so 0.456
                    // shows 45.6 followed by "%".
                    win_percent.text = string.Format("{0:0.0}", rateWin * 100) + "%";

                    IDictionary getMaxWins = (IDictionary)data["biggestWonAmt"];

                    // The "0 Xu" text is set only when biggestWonAmt is empty; a non-empty map
                    // without a "RUB" key leaves max_win unchanged.
                    if (getMaxWins.Count > 0)
                    {
                        if (getMaxWins.Contains("RUB"))
                        {
                            double RUB = double.Parse(getMaxWins["RUB"].ToString());
                            max_win.text = Syrevia.Commons.GetFriendlyNumber(RUB) + " Sao";
                        }
                    }
                    else
                    {
                        max_win.text = "0 Xu";
                    }


                    txt_name.text = data["displayName"].ToString();
                    // The phone text is assigned again here after the name, with the same value as
                    // before.
                    txt_phone.text = data["phone"].ToString();
                }
            }
            else
            {
                // Any request error shows a modal dialog and leaves the previous texts in place.
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null);
            }


        }));

    }

    void OnEnable()
    {
        // The tab row is only switched on here and never switched off, so it stays in whatever
        // state it had when APP_IN_REVIEW is set.
        if (!StaticData.APP_IN_REVIEW)
        {
            objButtonTab.SetActive(true);
        }
        btnChangPass.interactable = true;
        // Both avatar images copy the sprite currently shown by the BasePlayer component on
        // Avatar.
        img_avatar_b.sprite = img_avatar_a.sprite = Avatar.GetComponent<Syrevia.BasePlayer>().imgAvatar.sprite;
        // Show also calls LoadProfile, so each enable starts two get-profile requests.
        LoadProfile();
        Show();
        // The money text is copied from txtCash as it reads at enable time; it is not updated
        // later.
        txt_Money.text = txtCash.text;
    }

    public void loadVipLevel()
    {

    }

    public void Show()
    {
        // Scale is set to zero first so the 0.3 second coroutine grows the background up to
        // Vector3.one.
        goMainBackground.transform.localScale = Vector3.zero;
        StartCoroutine(Syrevia.Commons.MoveObjectToPos(goMainBackground, goMainBackground.transform.position, Vector3.one, 0.3f));
        LoadProfile();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void btnUpdatePassClick()
    {
        // Both this handler and BackToPersonal slide InfoContainer back to the local origin over
        // 0.3 seconds.
        StartCoroutine(MoveInfoPanel(new Vector3(0, 0, 0)));
    }

    IEnumerator MoveInfoPanel(Vector3 newPos)
    {
        yield return StartCoroutine(Syrevia.Commons.MoveObjectToLocalPos(InfoContainer.gameObject, newPos, Vector3.one, 0.3f));
    }

    public void ChangeAvaOnClick()
    {
        ListAvatar.SetActive(true);
    }

    public void btnCloseChiTietVip()
    {
        ChiTietVipPopup.SetActive(false);
    }

    public void BackToPersonal()
    {
        StartCoroutine(MoveInfoPanel(new Vector3(0, 0, 0)));
    }

    public void open_LichSuGiaoDich()
    {
        LichSuGiaoDichPanel.SetActive(true);
    }

    //CHANGE PASSWORD-----------

    public void close_ChangePass()
    {
        ChangePassPanel.SetActive(false);
        // The three password fields are cleared on close so the next opening starts empty.
        txtNewPass.text = string.Empty;
        txtOldPass.text = string.Empty;
        txtRetypePass.text = string.Empty;
    }


    //close gift code

    public void close_GiftCode()
    {
        GiftCodePanel.SetActive(false);
    }

    ///----------EVENT-----------

    public void ChiTietVip_Click()
    {
        ChiTietVipPopup.SetActive(true);
    }


    //close update===========

    public void closeUpdate()
    {
        UpdatePhoneNumber.SetActive(false);
    }

    public void btnChangePass_Click()
    {
        ChangePassPanel.SetActive(true);
        txtNewPass.text = string.Empty;
        txtOldPass.text = string.Empty;
        txtRetypePass.text = string.Empty;
    }

    public void btnGiftCode_Click()
    {
        GiftCodePanel.SetActive(true);
        txtGifCode.text = string.Empty;
    }

    IEnumerator changePass()
    {
        // The button stays disabled while the checks run, which blocks repeated submissions for at
        // least 0.2 seconds.
        btnChangPass.interactable = false;

        yield return new WaitForSeconds(0.2f);

        // Empty fields and a mismatched confirmation are each rejected with a dialog before any
        // request is sent.
        if (txtNewPass.text.Length == 0 || txtOldPass.text.Length == 0 || txtRetypePass.text.Length == 0)
        {
            ModalDialogInstance.Init().Show(null, "Vui lòng kiểm tra lại thông tin!!!", null);

            yield return new WaitForSeconds(1.0f);
            btnChangPass.interactable = true;
        }
        else
        {
            if (txtNewPass.text != txtRetypePass.text)
            {
                ModalDialogInstance.Init().Show(null, "Mật khẩu xác nhận không chính xác!!!", null);
                yield return new WaitForSeconds(1.0f);
                btnChangPass.interactable = true;
            }
            else
            {
                // Both passwords are hashed with Util.CalculateMD5Hash, and only the hashes go
                // into the JSON body.
                string passNew = Util.CalculateMD5Hash(txtNewPass.text);
                string passOld = Util.CalculateMD5Hash(txtOldPass.text);

                var body = new ChanePassJsonBody()
                {
                    userId = StaticData.user.userId,
                    oldPwd = passOld,
                    newPwd = passNew
                };

                // The post is started without waiting for it to finish, so the coroutine continues
                // at once to the final one-second wait.
                StartCoroutine(Syrevia.Commons.PostData("/user/change-password", JsonUtility.ToJson(body), StaticData.user.accessToken, delegate (UnityWebRequest www)
                {
                    if (www.error == null)
                    {
                        Debug.Log(www.downloadHandler.text);
                        IDictionary listResult = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                        string statusCode = listResult["statusCode"].ToString();


                        if (statusCode == "Ok")
                        {
                            ModalDialogInstance.Init().Show(null, "Đổi mật khẩu thành công!!!", null);
                            txtNewPass.text = string.Empty;
                            txtOldPass.text = string.Empty;
                            txtRetypePass.text = string.Empty;

                            // After a successful change, these stored login flags are set to the
                            // values shown, and the panel is closed.
                            UserData.SetString("auto_login", "0");
                            UserData.SetString("is_login_fb", "0");
                            UserData.SetString("is_login_play_now", "1");

                            ChangePassPanel.SetActive(false);
                        }
                        else
                        {
                            ModalDialogInstance.Init().Show(null, "Mật khẩu không chính xác.Vui lòng kiểm tra lại!!!", null);
                        }
                    }
                    else
                    {
                        ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null);
                    }
                }));

            }

            // The button is enabled again one second after the request starts, whether or not the
            // response has arrived.
            yield return new WaitForSeconds(1.0f);
            btnChangPass.interactable = true;
        }
    }

    public void btnChangePass_Onclick()
    {
        StartCoroutine(changePass());
    }

    //GỦI SỬA THÔNG TIN NGƯỜI CHƠI
    public void UpdatePhoneNumberOnClick()
    {
        UpdatePhoneNumber.SetActive(true);
    }

    public void UpdateOnClick()
    {
        // Fewer than 10 characters is rejected with a notice in the Notify text; no other format
        // checks are made.
        if (txtPhone.text.Length < 10)
        {
            StartCoroutine(Syrevia.Commons.showReportText(Notify, "Vui lòng kiểm tra lại số điện thoại!!"));
        }
        else
        {
            // Only the phone comes from user input; sex, dob and email are sent as the fixed
            // values shown.
            var body = new UpdateJsonBody()
            {
                userId = StaticData.user.userId,
                phone = txtPhone.text,
                sex = 0,
                dob = "//",
                email = string.Empty
            };

            Debug.Log(JsonUtility.ToJson(body));

            StartCoroutine(Syrevia.Commons.PostData("user/update-info", JsonUtility.ToJson(body), StaticData.user.accessToken, delegate (UnityWebRequest www)
            {
                if (www.error == null)
                {
                    IDictionary listResult = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                    string statusCode = listResult["statusCode"].ToString();
                    Debug.Log(www.downloadHandler.text);

                    // A status other than "Ok" shows nothing; on "Ok" both this panel and the
                    // phone popup are closed.
                    if (statusCode == "Ok")
                    {
                        ModalDialogInstance.Init().Show("THÔNG BÁO", "Cập nhật số điện thoại thành công!!!", null);
                        gameObject.SetActive(false);
                        UpdatePhoneNumber.SetActive(false);
                    }


                }
                else
                {
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null);
                }

            }));
        }
    }
}
