/*
 * A banner for one event: SetEvent shows the title and keeps the content, SetImgAdsByUrl downloads
 * a picture into imgAds, and a click passes the kept content to the scene's GamesController.
 */
using System.Collections;
using TELRINIA.UI.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class LoadImgEvent : MonoBehaviour
    {
        public Image imgAds;
        public Text txtTitle;

        private string content;

        public void SetImgAdsByUrl(string url)
        {
            StartCoroutine(LoadImg(url));
        }

        private IEnumerator LoadImg(string url)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = www.texture;
                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                imgAds.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            }
            else
            {
                Debug.Log(www.error);
            }
            www.Dispose();
        }

        public void SetEvent(string title, string content, string eventType, string url, int priority)
        {
            txtTitle.text = title;
            this.content = content;
        }

        public void Event_Onclick()
        {
            // If the scene has no GamesController, FindObjectOfType returns null and this call
            // throws.
            FindObjectOfType<GamesController>().Event_Onclick(content);
        }
    }
}
