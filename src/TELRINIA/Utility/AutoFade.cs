/*
 * Runs scene changes through a single, lazily created object that survives scene loads. A static
 * LoadLevel call records the target scene and starts a coroutine. That coroutine asks the Fading
 * component on the FadeScene-tagged object to begin its fade, waits the time it returns, then
 * loads the scene asynchronously. The Fading flag is set when a fade starts and cleared once the
 * load is requested, and every LoadLevel call returns at once while it is set. The object also
 * stores a mini-game level name and the last requested scene name for other code to read.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using TELRINIA.UI.Prefaps;

namespace TELRINIA.Utility
{
    /// <summary>This script automatically fades level transitions loaded manually via LoadLevel().</summary>

    public class AutoFade : MonoBehaviour
    {
        private static AutoFade m_Instance;

        /// <summary>Returns instance of the singleton.</summary>
        private static AutoFade Instance
        {
            // First access creates the AutoFade object. AddComponent runs Awake before returning,
            // so persistence and the Fading child are in place before the instance is used;
            // reading Fading also creates it.
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = (new GameObject("AutoFade")).AddComponent<AutoFade>();
                }

                return m_Instance;
            }
        }

        /// <summary>Is fading currently?</summary>
        public static bool Fading
        {
            get { return Instance.m_Fading; }
        }

        string m_LevelName = string.Empty;
        string LevelNameMiniGame;
        bool m_Fading;

        void Awake()
        {
            Object.DontDestroyOnLoad(this);

            // The prefab is parented under this persistent object, so it is carried across scene
            // loads too.
            GameObject fadeScene = (GameObject)Instantiate(Resources.Load("Prefaps/Fading"));
            fadeScene.transform.SetParent(transform);
        }

        void DrawQuad(Color aColor, float aAlpha)
        {
            aColor.a = aAlpha;

            GL.PushMatrix();
            GL.LoadOrtho();
            GL.Begin(GL.QUADS);
            GL.Color(aColor);
            GL.Vertex3(0, 0, -1);
            GL.Vertex3(0, 1, -1);
            GL.Vertex3(1, 1, -1);
            GL.Vertex3(1, 0, -1);
            GL.End();
            GL.PopMatrix();
        }

        IEnumerator Fade(float aFadeOutTime, float aFadeInTime, Color aColor)
        {
			// BeginFade's return value is used as the number of seconds to wait before loading.
			float fadeTime = GameObject.FindGameObjectWithTag("FadeScene").GetComponent<Fading>().BeginFade(1);

            yield return new WaitForSeconds(fadeTime);
            SceneManager.LoadSceneAsync(m_LevelName);
            // The flag clears as soon as the load is requested, not when loading finishes.
            m_Fading = false;
        }

        private void StartFade(float aFadeOutTime, float aFadeInTime, Color aColor)
        {
            m_Fading = true;
            StartCoroutine(Fade(aFadeOutTime, aFadeInTime, aColor));
        }

        #region STATIC

        /// <summary>Automatically fades and loads a new level.</summary>
        public static void LoadLevel(string aLevelName)
        {
            if (Fading)
                return;
			ModalLoading.Show();
			Instance.m_LevelName = aLevelName;
			Instance.StartFade(0, 0, Color.magenta);
			// Maps the requested scene name to a display title in StaticData.SCENE_GAME_PLAYING;
			// any unlisted name gets the default title.
			switch (aLevelName)
			{
			case "Diamond":
				StaticData.SCENE_GAME_PLAYING = "Công Thành";
				break;
			case "HoaQua":
				StaticData.SCENE_GAME_PLAYING = "Trộm Đào Tiên";
				break;
			case "AiCap":
				StaticData.SCENE_GAME_PLAYING = "Đào Vàng";
				break;
			default:
				StaticData.SCENE_GAME_PLAYING = "Bốc Thăm Trúng Thưởng";
				break;
			}
        }

        public static void LoadLevel(string aLevelName, float aFadeOutTime, float aFadeInTime, Color aColor)
        {
            if (Fading)
                return;

            Instance.m_LevelName = aLevelName;
            Instance.StartFade(aFadeOutTime, aFadeInTime, aColor);
        }

        public static void LoadLevel(int aLevelIndex, float aFadeOutTime, float aFadeInTime, Color aColor)
        {
            if (Fading)
                return;

            // The build index is turned into a scene path, which LoadSceneAsync accepts in place
            // of a name.
            Instance.m_LevelName = SceneUtility.GetScenePathByBuildIndex(aLevelIndex);
            Instance.StartFade(aFadeOutTime, aFadeInTime, aColor);
        }

        public static void SetLevelCurentPlay(string name)
        {
            Instance.LevelNameMiniGame = name;
        }

        public static string GetLevelCurentPlay()
        {
            return Instance.LevelNameMiniGame;
        }

        public static string GetLevelName()
        {
            return Instance.m_LevelName;
        }
        #endregion
    }
}
