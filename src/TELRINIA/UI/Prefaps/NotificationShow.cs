/*
 * Shows a timed notice built once by NotificationShowInstance. ShowNoti only works as a coroutine,
 * and it hides the notice after showTime unless a newer message has replaced it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TELRINIA.UI.Prefaps
{
    public class NotificationShow : MonoBehaviour
    {
        public Text txtTitle;
        public Text txtMessage;
        public float showTime = 3f;

        public IEnumerator ShowNoti(string title, string message)
        {
            txtTitle.text = string.IsNullOrEmpty(title) ? "THÔNG BÁO" : title;
            txtMessage.text = message;
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
            yield return new WaitForSeconds(showTime);
            // A later notice keeps its own time: with notice A at 0 s, notice B at 2 s and a
            // showTime of 3, A's check at 3 s fails and B hides at 5 s.
            if (txtMessage.text == message)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public class NotificationShowInstance
    {
        private static NotificationShow notification;

        public static NotificationShow Init()
        {
            if (notification == null)
            {
                notification = Object.Instantiate(Resources.Load<GameObject>("Prefaps/NotificationShow")).GetComponent<NotificationShow>();
            }
            return notification;
        }
    }
}
