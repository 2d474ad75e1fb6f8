/*
 * Drives the VIP popup. On enable it clears the level list, then asks user/get-profile for the
 * current VIP level and progress and cms/get-vip-levels for the level descriptions, which become
 * VipItem prefabs under ListItem. UpOnClick checks the entered amount against vipPoint, the
 * done-points value stored by the last loadVip, and posts the exchange request; on success it
 * repeats the whole refresh.
 */
using UnityEngine;
using Facebook.MiniJSON;
using System.Collections;
using System.Collections.Generic;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine.UI;

public class VIPController : MonoBehaviour
{
    public Text txtVipPoint;
    public Text txt_Vip_outside, txt_Vip_inside;
    public Image Avatar_inside, Avatar_outside;
    public Text vipDetails = null;
    public Text Username_inside;
    public GameObject Vip_Popup;
    private float percent;
    public Image _percent;
    public Transform ListItem;
    public static VIPController instance;
    /// <summary>
    /// Holds donePoints from the last VIP state read by loadVip, and is 0 until that callback runs.
    /// </summary>
    public float vipPoint= 0;
    private void OnEnable()
    {
        RefreshAndLoad();
    }
    private void RefreshAndLoad()
    {
        // Old level entries are destroyed before a reload; Unity removes them at the end of the
        // frame, and the new entries are added later in the request callback.
        if (ListItem != null)
        {
            foreach (Transform child in ListItem)
            {
                Destroy(child.gameObject);
            }
        }
        if (ListItem != null)
            ListItem.localPosition = new Vector3(ListItem.localPosition.x, 0, ListItem.localPosition.z);
        loadVip();
        description();
    }
    public void loadVip()
    {
        // The inner avatar copies whatever sprite the outer avatar shows at this moment.
        Avatar_inside.sprite = Avatar_outside.sprite;
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", StaticData.user.userId);

        StartCoroutine(Syrevia.Commons.GetDataAPI(Syrevia.Commons.URLEndpoint.Main, "user/get-profile", param, delegate (UnityEngine.Networking.UnityWebRequest www)
        {
            Debug.Log(www.downloadHandler.text);

            if (www.error == null)
            {
                int count_vip = 0;
                IDictionary listResult = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                IDictionary data = (IDictionary)listResult["data"];
                IList vipCompletionStates = (IList)data["vipCompletionStates"];

                Username_inside.text = data["username"].ToString();
                float requiredPoints=0;
                // The loop stops at the first incomplete state, so the points read last belong to
                // that state, or to the final state when all are complete.
                for (int i = 0; i < vipCompletionStates.Count; i++)
                {
                    IDictionary item = (IDictionary)vipCompletionStates[i];
                    var completed = (bool)item["completed"];
                    // Example: [complete 100/100, incomplete 40/200] gives level 1, the text
                    // "(40/200)" and a fill of 0.2.
                    vipPoint = float.Parse(item["donePoints"].ToString());
                    requiredPoints = float.Parse(item["requiredPoints"].ToString());
                    if (completed)
                    {
                        count_vip++;
                    }
                    else
                        break;
                }

                // The level is stored globally in StaticData.VIP_LEVEL and also shown in both VIP
                // texts.
                StaticData.VIP_LEVEL = count_vip;

                txt_Vip_outside.text = StaticData.VIP_LEVEL.ToString();
                txt_Vip_inside.text = txt_Vip_outside.text;
                vipDetails.text = "(" + Mathf.FloorToInt(vipPoint) + "/" + Mathf.FloorToInt(requiredPoints) + ")";

                percent = vipPoint / requiredPoints;

                 _percent.fillAmount = percent;

            }
            else
            {
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null);
            }

        }));
    }

    private Sprite GetSpritById(int id)
    {
        Debug.Log("Sprites/VIP/level" + id);

        // Loads a sprite from Resources by appending the id to the level path, so id 3 loads
        // "Sprites/VIP/level3".
        return Resources.Load<Sprite>("Sprites/VIP/level" + id);
    }

    public void description()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", StaticData.user.userId);
        StartCoroutine(Syrevia.Commons.GetDataAPI(Syrevia.Commons.URLEndpoint.Main, "cms/get-vip-levels", param, delegate (UnityEngine.Networking.UnityWebRequest www)
        {
            Debug.Log("Detail");

            if (www.error == null)
            {
                Debug.Log(www.downloadHandler.text);

                IDictionary listResult = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                IList listData = (IList)listResult["data"];

                // Each level's description list must have at least three entries, because indices
                // 0 to 2 are read directly.
                if (listData.Count > 0)
                {
                    for (int i = 0; i < listData.Count; i++)
                    {
                        IDictionary item = (IDictionary)listData[i];

                        int level = int.Parse(item["level"].ToString());
                        IList description = (IList)item["description"];

                        string des1 = description[0].ToString();
                        string des2 = description[1].ToString();
                        string des3 = description[2].ToString();

                        GameObject goVipItem = (GameObject)Instantiate(Resources.Load("Prefaps/PlayerInfo/VipItem"));
                        goVipItem.GetComponent<ItemVip>().SetVip(des1, des2, des3, level);
                        // Passing false keeps the prefab's local layout values instead of its
                        // world position when it is placed under ListItem.
                        goVipItem.transform.SetParent(ListItem, false);
                    }
                }
            }
            else
            {
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null);
            }

        }));
    }
    public void CloseOnClick()
    {
        Vip_Popup.SetActive(false);
    }
    public void UpOnClick()
    {
        int points;
        // An unparsable entry leaves points at 0, which the check below rejects.
        int.TryParse(txtVipPoint.text, out points);
        VipPointJSON body = new VipPointJSON()
        {
            userId = StaticData.user.userId,
            points = points
        };
        // Zero stored points are refused first, then an amount of 0 or more than vipPoint; for
        // example, with 40 points, 50 is refused and 30 is sent.
        if (vipPoint == 0)
        {
            ModalDialogInstance.Init().Show("THÔNG BÁO", "Điểm VIP của bạn không đủ để thực hiện giao dịch", null);
            return;
        }
        if (points == 0 || points > vipPoint)
        {
            ModalDialogInstance.Init().Show("THÔNG BÁO", "Bạn cần nhập điểm VIP trao đổi hợp lệ!", null);
            return;
        }
        StartCoroutine(Syrevia.Commons.PostData("/user/exchange-vip-points", JsonUtility.ToJson(body), StaticData.user.accessToken, delegate (UnityEngine.Networking.UnityWebRequest www)
        {
            Debug.Log(www.downloadHandler.text);
            // An empty error string is treated as success, the same as a null error.
            if (www.error == null || www.error == string.Empty)
            {

                IDictionary listResult = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                string statusCode = listResult["statusCode"].ToString();

                if (statusCode == "Ok")
                {
                    // RefreshAndLoad only starts its requests, so the loading overlay is shown and
                    // hidden within this call, before the new data arrives.
                    ModalLoading.Show();
                    RefreshAndLoad();
                    ModalLoading.Hide();
                    ModalDialogInstance.Init().Show("CHÚC MỪNG", "Đổi điểm VIP thành công", null);
                }
                else
                {
                    ModalDialogInstance.Init().Show("THÔNG BÁO", "Có lỗi xảy ra,vui lòng thử lại sau!", null);
                }
            }
            else
            {
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null);
            }

        }));
    }
    /// <summary>
    /// Serialized by JsonUtility, so these field names become the JSON keys of the exchange
    /// request.
    /// </summary>
    public class VipPointJSON
    {
        public string userId;
        public int points;
    }
}
