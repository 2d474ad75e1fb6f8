/*
 * Shows a title with either a stored text or a live hh:mm:ss countdown. ShowIconEventBefore stores
 * that text, and the ShowIconEven coroutine counts down once per second and then puts the text
 * back.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class EvenIconGioVang : MonoBehaviour
    {
        public Text txtTitle;
        public Text txtTime;

        private string content;

        public void ShowIconEventBefore(string title, string content, DateTime date, string id, string eventType)
        {
            this.content = content;
            txtTitle.text = title;
            txtTime.text = content;
        }

        public IEnumerator ShowIconEven(string title, TimeSpan timeshow, string id)
        {
            txtTitle.text = title;
            for (TimeSpan left = timeshow; left > TimeSpan.Zero; left -= TimeSpan.FromSeconds(1))
            {
                // Hours come from TotalHours, so 26 hours left shows 26:00:00; a 1.5 s span shows
                // 00:00:01 and then 00:00:00.
                txtTime.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
                yield return new WaitForSeconds(1f);
            }
            txtTime.text = content;
        }
    }
}
