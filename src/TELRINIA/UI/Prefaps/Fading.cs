/*
 * Fades fadeImage's alpha between 0 and 1 each frame in the direction of fadeDir, and while the
 * component is enabled it restarts a fade to transparent after every scene load; BeginFade
 * switches direction and returns the speed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TELRINIA.UI.Prefaps
{
    public class Fading : MonoBehaviour
    {
        public Image fadeImage;
        public float fadeSpeed = 0.8f;

        private float alpha;
        private int fadeDir = -1;

        void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        void Update()
        {
            // At the default of 0.8 per second a full fade takes 1.25 s; Clamp01 holds alpha at
            // its end value.
            alpha = Mathf.Clamp01(alpha + fadeDir * fadeSpeed * Time.deltaTime);
            Color color = fadeImage.color;
            color.a = alpha;
            fadeImage.color = color;
        }

        public float BeginFade(int direction)
        {
            fadeDir = direction;
            return fadeSpeed;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            BeginFade(-1);
        }
    }
}
