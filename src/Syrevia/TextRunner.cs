/*
 * Scrolls a single line of text left inside a viewport, but only while the text is wider than the
 * viewport, and wraps back to the start after each pass; setting Text2Display also resets the
 * scroll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class TextRunner : MonoBehaviour
    {
        public Text txtContent;
        public RectTransform viewPort;
        public float speed = 40f;

        private string text2Display = string.Empty;

        public string Text2Display
        {
            get { return text2Display; }
            set
            {
                text2Display = value;
                txtContent.text = value;
                txtContent.rectTransform.anchoredPosition = Vector2.zero;
            }
        }

        public TextAnchor TextAlign
        {
            get { return txtContent.alignment; }
            set { txtContent.alignment = value; }
        }

        void Update()
        {
            float overflow = txtContent.preferredWidth - viewPort.rect.width;
            if (overflow <= 0)
                return;
            Vector2 pos = txtContent.rectTransform.anchoredPosition;
            pos.x -= speed * Time.deltaTime;
            // For example, text 500 wide in a 300 viewport leaves an overflow of 200; at speed 40
            // it passes -200 after about 5 s and jumps back to 0.
            if (pos.x < -overflow)
                pos.x = 0;
            txtContent.rectTransform.anchoredPosition = pos;
        }
    }
}
