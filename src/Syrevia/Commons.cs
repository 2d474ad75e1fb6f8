/*
 * Shared client helpers for web requests to the configured APIs, sign-in, number formatting, and
 * per-frame coroutines that animate text, position and scale. GetDataAPI and PostData are
 * coroutines that pass the finished UnityWebRequest to a callback and then dispose it, so a
 * callback must read everything it needs before it returns. SignIn builds on PostData and turns
 * its result into an SvcUserResult or null. The remaining helpers read StaticData and HUDCanvas
 * state or drive UI elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Facebook.MiniJSON;
using TELRINIA.Entities;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Syrevia
{
    public class Commons
    {
        public enum URLEndpoint
        {
            Main,
            Blaze
        }

        /// <summary>
        /// Rounds to a whole number and groups thousands with commas whatever the device culture,
        /// e.g. 1234567.6 gives "1,234,568". Math.Round rounds halves to even by default, so 2.5
        /// gives "2" and 3.5 gives "4".
        /// </summary>
        public static string GetFriendlyNumber(double number)
        {
            return Math.Round(number).ToString("#,##0", CultureInfo.InvariantCulture);
        }

        static string GetBaseUrl(URLEndpoint endpoint)
        {
            // Every endpoint other than Blaze, which means Main, uses the main API URL.
            return endpoint == URLEndpoint.Blaze ? Config.URL_BLAZE_API : Config.URL_MAIN_API;
        }

        public static IEnumerator GetDataAPI(URLEndpoint endpoint, string path, Dictionary<string, string> parameters, Action<UnityWebRequest> callback)
        {
            // Leading slashes are trimmed from path, so the base URL must end with its own slash:
            // base + "/user/info" becomes base + "user/info".
            StringBuilder url = new StringBuilder(GetBaseUrl(endpoint) + path.TrimStart('/'));
            if (parameters != null && parameters.Count > 0)
            {
                // The first pair is joined with "?" and later pairs with "&". Keys and values are
                // percent-escaped and a null value becomes empty, so {a: "x y", b: null} adds
                // "?a=x%20y&b=".
                string separator = "?";
                foreach (KeyValuePair<string, string> p in parameters)
                {
                    url.Append(separator).Append(Uri.EscapeDataString(p.Key)).Append('=').Append(Uri.EscapeDataString(p.Value ?? string.Empty));
                    separator = "&";
                }
            }
            UnityWebRequest www = UnityWebRequest.Get(url.ToString());
            // A failed request does not throw; its error is left on www for the callback to check.
            yield return www.SendWebRequest();
            callback(www);
            // www is disposed right after the callback returns, so the callback must not keep the
            // request or its download handler for later use.
            www.Dispose();
        }

        public static IEnumerator PostData(string path, string json, string checksum, Action<UnityWebRequest> callback)
        {
            // Posts only to the main API, sending json as a UTF-8 body with the checksum in a
            // "checksum" header.
            UnityWebRequest www = new UnityWebRequest(Config.URL_MAIN_API + path.TrimStart('/'), "POST");
            www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            www.SetRequestHeader("checksum", checksum);
            yield return www.SendWebRequest();
            callback(www);
            www.Dispose();
        }

        public static IEnumerator SignIn(string username, string password, Action<SvcUserResult> callback)
        {
            UserInfoPost user = new UserInfoPost
            {
                username = username,
                password = password,
                partnerId = Config.PARTNER,
                clientInfo = new ClientInfo(),
                ski = Config.SKI,
                time = DateTime.Now.Ticks
            };
            // The checksum is the MD5 of username, password, the tick count as decimal digits and
            // the secret key, joined in that order. The same fields in the same order must be used
            // wherever the signature is checked.
            string sign = Util.CalculateMD5Hash(user.username + user.password + user.time + Config.SECRET_KEY);
            yield return PostData("user/login", JsonUtility.ToJson(user), sign, (UnityWebRequest www) =>
            {
                // UnityWebRequest also sets error for HTTP error codes, so any failed request
                // reaches the callback as null, and callers must handle null.
                if (string.IsNullOrEmpty(www.error))
                {
                    callback(JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text));
                }
                else
                {
                    Debug.Log(www.error);
                    callback(null);
                }
            });
        }

        /// <summary>
        /// Counts txt linearly from `from` to `to` over duration seconds, one update per frame,
        /// then writes the exact target. For example, 0 to 1000 over 2 s shows "250" at t = 0.5 s.
        /// If duration is zero or less, the loop is skipped and only the final value is written.
        /// </summary>
        public static IEnumerator CurrencyChange(Text txt, double from, double to, float duration, bool isFriendly = true)
        {
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                double value = from + (to - from) * (t / duration);
                txt.text = isFriendly ? GetFriendlyNumber(value) : Math.Round(value).ToString(CultureInfo.InvariantCulture);
                yield return null;
            }
            txt.text = isFriendly ? GetFriendlyNumber(to) : Math.Round(to).ToString(CultureInfo.InvariantCulture);
        }

        public static IEnumerator MoveObjectToPos(GameObject obj, Vector3 pos, Vector3 scale, float time, bool smooth = true)
        {
            return MoveObject(obj, pos, scale, time, smooth, false, 0f, false);
        }

        /// <summary>
        /// Only the local-position variant can destroy the object when it finishes.
        /// </summary>
        public static IEnumerator MoveObjectToLocalPos(GameObject obj, Vector3 pos, Vector3 scale, float time, bool smooth = true, bool destroyOnFinish = false, float destroyDelay = 0f)
        {
            return MoveObject(obj, pos, scale, time, smooth, destroyOnFinish, destroyDelay, true);
        }

        static IEnumerator MoveObject(GameObject obj, Vector3 pos, Vector3 scale, float time, bool smooth, bool destroyOnFinish, float destroyDelay, bool local)
        {
            Transform tf = obj.transform;
            Vector3 startPos = local ? tf.localPosition : tf.position;
            Vector3 startScale = tf.localScale;
            // Unity's overloaded == makes obj compare equal to null once it is destroyed, so the
            // animation stops early when that happens.
            for (float t = 0f; t < time && obj != null; t += Time.deltaTime)
            {
                // SmoothStep eases in and out: at t/time = 0.25 it gives k = 0.15625, where the
                // linear path gives 0.25. Both give 0.5 halfway.
                float k = smooth ? Mathf.SmoothStep(0f, 1f, t / time) : t / time;
                if (local)
                    tf.localPosition = Vector3.Lerp(startPos, pos, k);
                else
                    tf.position = Vector3.Lerp(startPos, pos, k);
                tf.localScale = Vector3.Lerp(startScale, scale, k);
                yield return null;
            }
            // A destroyed object ends the coroutine before the snap below touches its transform.
            if (obj == null)
                yield break;
            // The last frame's k stays below 1, so the position and scale are set exactly to their
            // targets here.
            if (local)
                tf.localPosition = pos;
            else
                tf.position = pos;
            tf.localScale = scale;
            if (destroyOnFinish)
                UnityEngine.Object.Destroy(obj, destroyDelay);
        }

        public static Vector3 CenterPosOfRectTransform(RectTransform rt)
        {
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            // GetWorldCorners fills the corners in the order bottom-left, top-left, top-right,
            // bottom-right, so the midpoint of corners 0 and 2 is the world-space centre.
            return (corners[0] + corners[2]) / 2f;
        }

        public static void TimerCountDown(Image img, float totalTime, float timeRemain)
        {
            // Shows the fraction of time left, clamped to 0..1; for example, 12 s left of 30 gives
            // 0.4. A total of zero or less gives an empty image instead of a division.
            img.fillAmount = totalTime > 0 ? Mathf.Clamp01(timeRemain / totalTime) : 0f;
        }

        public static string GetRoomName(string roomName)
        {
            // Maps internal room keys to display titles; any key not listed is returned unchanged.
            switch (roomName)
            {
                case "Diamond":
                    return "Công Thành";
                case "HoaQua":
                    return "Trộm Đào Tiên";
                case "AiCap":
                    return "Đào Vàng";
                case "MiniSlot":
                    return "Trúng Phát Lộc";
                case "TaiXiu":
                    return "Tài Xỉu";
                default:
                    return roomName;
            }
        }

        /// <summary>
        /// dicTopHu holds, for each key, a JSON string of per-game values. This parses that string
        /// and returns the value stored under gameType, so {"Diamond":50000} under key gives 50000
        /// for "Diamond". A missing map, key or game gives 0, and a value that is not a number
        /// makes double.Parse throw.
        /// </summary>
        public static double getJarByKey(string key, string gameType)
        {
            if (StaticData.dicTopHu == null || !StaticData.dicTopHu.Contains(key))
                return 0;
            IDictionary jars = (IDictionary)Json.Deserialize(StaticData.dicTopHu[key].ToString());
            if (jars == null || !jars.Contains(gameType))
                return 0;
            return double.Parse(jars[gameType].ToString(), CultureInfo.InvariantCulture);
        }

        public static void needLogin()
        {
            // Cancel only closes the dialog. Login first records "Games" as LAST_SCENE and then
            // calls HUDCanvas.BackToLogin.
            ModalDialogInstance.Init().Show("THÔNG BÁO", "Bạn cần đăng nhập để chơi game này!", "HỦY BỎ", null, "ĐĂNG NHẬP", () =>
            {
                StaticData.LAST_SCENE = "Games";
                HUDCanvas.Instance.BackToLogin();
            });
        }

        /// <summary>
        /// Calls are not cancelled by later ones, so an earlier call can hide a newer message
        /// before its two seconds are up.
        /// </summary>
        public static IEnumerator showReportText(Text txt, string message)
        {
            txt.text = message;
            txt.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
            txt.gameObject.SetActive(false);
        }
    }
}
