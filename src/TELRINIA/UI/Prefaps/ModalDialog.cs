/*
 * Shows one shared dialog with a title, a message and up to two buttons. ModalDialogInstance
 * builds it from a prefab on first use and keeps it across scene loads. Every Show overload ends
 * in the six-argument one, which fills the texts, sets up the buttons and raises the dialog above
 * its siblings.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TELRINIA.UI.Prefaps
{
    public class ModalDialog : MonoBehaviour
    {
        public Text txtTitle;
        public Text txtMessage;
        public Button btnLeft;
        public Button btnRight;
        public Text txtLeft;
        public Text txtRight;

        public void Show(string message)
        {
            Show(null, message);
        }

        public void Show(string title, string message)
        {
            Show(title, message, null, null, null, null);
        }

        public void Show(string title, string message, UnityAction onClose)
        {
            Show(title, message, null, null, null, onClose);
        }

        public void Show(string title, string message, string leftText, UnityAction leftAction, string rightText, UnityAction rightAction)
        {
            txtTitle.text = string.IsNullOrEmpty(title) ? "THÔNG BÁO" : title;
            txtMessage.text = message;
            // With no labels given, only the right button shows, with a default close label; this
            // is how Show(title, message, onClose) runs onClose from that button.
            if (leftText == null && rightText == null)
            {
                rightText = "ĐÓNG";
            }
            SetButton(btnLeft, txtLeft, leftText, leftAction);
            SetButton(btnRight, txtRight, rightText, rightAction);
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }

        private void SetButton(Button button, Text label, string text, UnityAction action)
        {
            // Visibility tests for null, not empty, so "" shows a button with a blank label.
            button.gameObject.SetActive(text != null);
            label.text = text;
            button.onClick.RemoveAllListeners();
            // Listeners are cleared so that a previous Show's actions cannot fire; Close is added
            // first, so each button hides the dialog before its action runs.
            button.onClick.AddListener(Close);
            if (action != null)
            {
                button.onClick.AddListener(action);
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }

    public class ModalDialogInstance
    {
        private static ModalDialog dialog;

        public static ModalDialog Instance
        {
            get { return Init(); }
        }

        public static ModalDialog Init()
        {
            // Unity's == also reports a destroyed object as null, so a destroyed dialog is rebuilt
            // here.
            if (dialog == null)
            {
                GameObject go = Object.Instantiate(Resources.Load<GameObject>("Prefaps/ModalDialog"));
                Object.DontDestroyOnLoad(go);
                dialog = go.GetComponent<ModalDialog>();
            }
            return dialog;
        }
    }
}
