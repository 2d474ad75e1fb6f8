/*
 * Fills a panel with a ranked list fetched over HTTP each time the object is enabled, and empties
 * it when the object is disabled. LoadTopUser requests 50 entries from path, adding gametype when
 * it is set, and creates one itemTopUser under panelTopUser for each element of the JSON data
 * array. For "MPS_TaiXiuMini", rows show rank, name and won amount; other rows show time, name,
 * bet, win, jackpot flag and room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Syrevia;
using TELRINIA.UI.Prefaps;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

#pragma warning disable 649
public class TopUserControler : MonoBehaviour
{
    public GameObject itemTopUser;
    public Transform panelTopUser;
    public string path;
    public string gametype;

    public void OnEnable()
    {
        foreach (Transform child in panelTopUser)
        {
            // Destroy takes effect at the end of the frame, so the children can be walked while
            // being destroyed, and re-enabling does not stack a second list.
            Destroy(child.gameObject);
        }
        LoadTopUser();
    }
    public void OnDisable()
    {
        foreach (Transform child in panelTopUser)
        {
            Destroy(child.gameObject);
        }
    }

    private void LoadTopUser()
    {
        var par = new Dictionary<string, string>();
        // gameType is sent only when set, while size is always sent as 50.
        if (gametype != null)
        {
            par.Add("gameType", gametype);
        }
        int size = 50;
        par.Add("size", size.ToString());
        StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Blaze, path, par, (UnityWebRequest www) =>
        {
            Debug.Log("top user" + www.downloadHandler.text);

            // A null error means the body is expected to be an object with a data array, whose
            // elements each hold username, betAmt, roomName, wonAmt, isJackpot and time.
            if (www.error == null)
            {
                IList jsonArray;
                var json = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                jsonArray = (IList)json["data"];
                Debug.Log("Number Top User: " + jsonArray.Count);
                for (int i = 0; i < jsonArray.Count; i++)
                {
                    var solieutopuser = (IDictionary)jsonArray[i];
                    GameObject goItem = Instantiate(itemTopUser, transform.position, Quaternion.identity);
                    goItem.transform.SetParent(panelTopUser, false);
                    var username = solieutopuser["username"].ToString();
                    var betAmt = solieutopuser["betAmt"].ToString();
                    var roomName = solieutopuser["roomName"].ToString();
                    var wonAmt = solieutopuser["wonAmt"].ToString();
                    var jackpot = solieutopuser["isJackpot"].ToString();
                    bool isJackpot;
                    // isJackpot stays false unless the text parses as a boolean, such as "True".
                    Boolean.TryParse(jackpot, out isJackpot);
                    var timeStamp = double.Parse(solieutopuser["time"].ToString());
                    Debug.Log(jackpot);
                    // The rank is the 1-based position in the response, and only the
                    // MPS_TaiXiuMini layout uses it.
                    string STT = (i + 1).ToString();
                    DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    // time counts milliseconds since the Unix epoch before conversion to local
                    // time; for example, 60000 is one minute past the epoch.
                    dtDateTime = dtDateTime.AddMilliseconds(timeStamp).ToLocalTime();
                    if (gametype.Equals("MPS_TaiXiuMini"))
                    {
                        goItem.GetComponent<ItemTopUser>().setTXTopUser(STT, username, double.Parse(wonAmt));
                    }
                    else
                    {
                        goItem.GetComponent<ItemTopUser>().SetTopUser(dtDateTime.ToString("dd-MM-yy HH:mm:ss"), username, betAmt, wonAmt, isJackpot, roomName);
                    }

                }
            }
            else
            {
                ModalDialogInstance.Init().Show(
                 "LỖI KẾT NỐI",
                 "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!",
                 null, null, null, null);
            }
        }));
    }

    public void closePopupTopUser()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the same epoch-millisecond conversion as LoadTopUser but returns only the date, with a
    /// four-digit year.
    /// </summary>
    private string ConvertToDateTime(double ts)
    {
        DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        dtDateTime = dtDateTime.AddMilliseconds(ts).ToLocalTime();
        return dtDateTime.ToString("dd-MM-yyyy");
    }
}
#pragma warning restore 649
