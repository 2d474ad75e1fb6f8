/*
 * Shows a loading screen and loads the "Games" scene in the background as soon as the object
 * starts, while the Facebook SDK initializes alongside it. ChangeScene turns on the loading UI and
 * starts a coroutine that polls the async operation once per frame, filling the bar until Unity
 * reports the scene ready, then lets it activate.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScene : MonoBehaviour
{
    private AsyncOperation sceneAO;

    [SerializeField]
    private GameObject loadingUI;

    [SerializeField]
    private Image loadingProgbar;

    [SerializeField]
    private Text loadingText;

    /// <summary>
    /// While allowSceneActivation is false, Unity's AsyncOperation.progress stops at 0.9, so
    /// reaching this value means the scene is loaded and only waiting to activate.
    /// </summary>
    private const float LOAD_READY_PERCENTAGE = 0.9f;

    // Use this for initialization
    void Start()
    {
        ChangeScene("Games");
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(this.InitCallback, this.OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void ChangeScene(string sceneName)
    {
        loadingUI.SetActive(true);
        loadingText.text = "LOADING...";
        StartCoroutine(LoadingSceneRealProgress(sceneName));
    }

    private IEnumerator LoadingSceneRealProgress(string sceneName)
    {
        // The short wait lets the loading UI, just activated, appear before loading begins.
        yield return new WaitForSeconds(0.1f);

        sceneAO = SceneManager.LoadSceneAsync(sceneName);
        sceneAO.allowSceneActivation = false;
        while (!sceneAO.isDone)
        {
            loadingProgbar.fillAmount = sceneAO.progress;
            Debug.Log(sceneAO.progress);
            // progress alone never goes past 0.9 before activation, so the bar is forced to full
            // here. isDone turns true only after the switch, which ends the loop.
            if (sceneAO.progress >= LOAD_READY_PERCENTAGE)
            {
                loadingProgbar.fillAmount = 1f;
                sceneAO.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
