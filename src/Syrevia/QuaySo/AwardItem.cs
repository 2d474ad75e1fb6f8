/*
 * A UI entry for one award. SetInfo turns the two textures into sprites, and IsActive switches
 * between the highlighted and inactive displays.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.QuaySo
{
    public class AwardItem : MonoBehaviour
    {
        public Image imgActive, imgIcon, imgIcon_InActive;
        public Text txtTitle;

        public string ID;

        private Texture2D tActive = null, tInactive = null;

        /// <summary>
        /// Write-only: true shows the highlight frame and active icon and hides the inactive icon;
        /// false does the reverse.
        /// </summary>
        public bool IsActive { set {
                imgActive.gameObject.SetActive(value);
                imgIcon.gameObject.SetActive(value);
                imgIcon_InActive.gameObject.SetActive(!value);
            } }

        public void SetInfo(string title, Texture2D active, Texture2D inactive, string id)
        {
            txtTitle.text = title;
            ID = id;
            tActive = active;
            tInactive = inactive;
            // Each sprite covers the whole texture with a bottom-left pivot; the entry starts in
            // its inactive display.
            imgIcon.sprite = Sprite.Create(tActive, new Rect(0, 0, tActive.width, tActive.height), new Vector2(0, 0));
            imgIcon_InActive.sprite = Sprite.Create(tInactive, new Rect(0, 0, tInactive.width, tInactive.height), new Vector2(0, 0));
            imgIcon.gameObject.SetActive(false);
            imgIcon_InActive.gameObject.SetActive(true);
        }

        /// <summary>
        /// Copies the ID, title and both sprites from another entry, but not the stored textures or
        /// which images are visible.
        /// </summary>
        public void SetInfo(AwardItem other)
        {
            ID = other.ID;
            txtTitle.text = other.txtTitle.text;
            imgIcon.sprite = other.imgIcon.sprite;
            imgIcon_InActive.sprite = other.imgIcon_InActive.sprite;
        }
    }
}
