/*
 * Runs the loading screen. It requests the game's app config from the server, copies any keys
 * present into Config and StaticData, and has GameResourcesManager initialize its bundle manifest.
 * It then downloads the bundles the manager reports as new, or skips ahead if there are none, and
 * finally shows the HUD canvas and loads the Login scene. Update draws the progress bar from
 * gameState, which the coroutines move from Loading to Downloading or Finish. The Facebook SDK is
 * initialized in parallel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.MiniJSON;
using UnityEngine.Events;
using UnityEngine.Networking;
using Facebook.Unity;
using TELRINIA.UI.Prefaps;
using Syrevia;
using TELRINIA.Utility;

public class LoadData : MonoBehaviour {
	enum State{
		Loading,
		Downloading,
		Finish
	}

	[SerializeField] private Image loadingProgbar;
	[SerializeField] private Text loadingText;

	public string initBundleName;
	public string gameIconBundleName;
	/// <summary>
	/// Frames needed to fill the bar while Loading: with 1000, a count of 500 gives a fill of 0.5.
	/// </summary>
	float progressFactor = 1000f;

	[SerializeField] private GameObject objLoading;

	/// <summary>
	/// Once set, Update stops writing the bar, so startGame's own fill animation is not
	/// overwritten.
	/// </summary>
	private bool isFinish = false;
	private float totalProgress = 0f;
	private float curProgress = 0f;
	private int total = 0;
	private int totalNew = 0;
	/// <summary>
	/// Counts bundles whose load has started; OnFinish compares it with totalNew to decide when
	/// every download is done.
	/// </summary>
	private int curAssetIndex = 0;
	private AssetBundle initBundle = null;
	private AssetBundle gameIconBundle = null;
	State gameState;
	private int count;

	void Start(){
		gameState = State.Loading;

		loadData ();
		if (!FB.IsInitialized) {
			FB.Init (InitCallback, OnHideUnity);
		} else {
			FB.ActivateApp ();
		}
	}

	void InitCallback ()
	{
		if (FB.IsInitialized) {
			FB.ActivateApp ();
		}
	}

	/// <summary>
	/// Freezes game time while the Facebook SDK hides the game, and restores normal speed when it
	/// is shown again.
	/// </summary>
	void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}
		
	void loadData(){
		string buildInfo = new ClientInfo ().buildInfo;
		Debug.Log (buildInfo);
		Dictionary<string, string> arrParam = new Dictionary<string, string> ();
		// Random.Range with ints excludes the upper bound, so the suffix runs from 1 to 99.
		arrParam.Add ("Time", "time" + Random.Range (1, 100));
		arrParam.Add ("buildInfo", buildInfo);
		StartCoroutine (Commons.GetDataAPI (Commons.URLEndpoint.Main, "cms/get-game-app-config", arrParam, delegate(UnityWebRequest www) {
			if (www.error == null || www.error == string.Empty) {
				Debug.Log (www.downloadHandler.text);
				IDictionary dict = (IDictionary)Json.Deserialize (www.downloadHandler.text);
				IDictionary dictData = (IDictionary)dict ["data"];
				// Without a data object nothing further starts: gameState stays Loading, and
				// Update's timer later offers the retry dialog.
				if(dictData!=null){
					if (dictData.Contains ("email")) {
						Config.KW_CONTACT_EMAIL = dictData ["email"].ToString ();
					}
					if (dictData.Contains ("hotLine")) {
						Config.KW_CONTACT_PHONE = dictData ["hotLine"].ToString ();
					}
					if (dictData.Contains ("fanpage")) {
						Config.KW_FANPAGE = dictData ["fanpage"].ToString ();
					}

					if(dictData.Contains("appInReview")){
						// True only when the value, ignoring case, reads "true". The int.Parse
						// calls below throw on non-integer values.
						StaticData.APP_IN_REVIEW = dictData["appInReview"].ToString().ToLower().Equals("true");
					}
					if(dictData.Contains("cardBuyEnable")){
						StaticData.CARD_BUY_ENABLED = int.Parse(dictData["cardBuyEnable"].ToString());
					}
					if(dictData.Contains("cardChargeEnable")){
						StaticData.CARD_CHARGE_ENABLE = int.Parse(dictData["cardChargeEnable"].ToString());
					}
					if(dictData.Contains("itemBuyEnable")){
						StaticData.ITEM_BUY_ENABLE = int.Parse(dictData["itemBuyEnable"].ToString());
					}
					if(dictData.Contains("smsEnable")){
						StaticData.SMS_ENABLE = int.Parse(dictData["smsEnable"].ToString());
					}
					if(dictData.Contains("brokersEnable")){
						StaticData.BROKER_ENABLE = dictData["brokersEnable"].ToString().ToLower().Equals("true");
					}
					if(dictData.Contains("iapEnable")){
						StaticData.IAP_ENABLE = dictData["iapEnable"].ToString().ToLower().Equals("true");
					}
					
					StartCoroutine (initBundleManager());
				}
			}else{
				ModalDialogInstance.Init ().Show ("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
			}
		}));
	}

	/// <summary>
	/// If the manifest is still null after Initialize, the state stays Loading, so the timed retry
	/// dialog appears and calls loadData again.
	/// </summary>
	IEnumerator initBundleManager () {
		if (GameResourcesManager.instance.bundleManifest == null) {
			yield return StartCoroutine (GameResourcesManager.instance.Initialize());
		}
		//kiểm tra bundle Manifest
		if (GameResourcesManager.instance.bundleManifest == null) {
			yield break;
		}
		//khởi tạo số file bundle chưa được tải về
		totalNew = GameResourcesManager.instance.totalNewBundle;

		if (totalNew > 0 ) { //còn bundle chưa tải về, gọi hàm tải bundle
			gameState = State.Downloading;
			// Keeps the fill already reached while Loading as the base for download progress.
			curProgress = totalProgress;
			StartCoroutine (startDownloadBundle ());
		} else {
			gameState = State.Finish;
			StartCoroutine (startGame ());
		}

		Debug.Log (total + "/" + totalNew);
	}

	/// <summary>
	/// Loads bundles one at a time, waiting for each. The index is raised before the load, so it is
	/// already 1 during the first bundle.
	/// </summary>
	IEnumerator startDownloadBundle () {
		List<string> downloadList = GameResourcesManager.instance.arrBundle;
		for (int i = 0; i < downloadList.Count; i++) {
			string name = downloadList[i];
			curAssetIndex++;
			yield return StartCoroutine (GameResourcesManager.instance.loadBundle (name, OnFinish));
		}
	}

	/// <summary>
	/// Reuses initBundle if it was downloaded this run, otherwise loads the named bundle.
	/// DontDestroyOnLoad keeps HUDCanvas alive across the Login scene load.
	/// </summary>
	IEnumerator initHUD(string hudName){
		if (initBundle == null) {
			IEnumerator downloadCoroutine = GameResourcesManager.instance.loadBundle (hudName, delegate(AssetBundle bundle) {
				GameObject newPanel = GameObject.Instantiate(bundle.LoadAsset("HUDCanvas")) as GameObject;
				newPanel.name = "HUDCanvas";
				DontDestroyOnLoad(newPanel);
			});
			yield return StartCoroutine(downloadCoroutine);
		} else {
			GameObject newPanel = GameObject.Instantiate(initBundle.LoadAsset("HUDCanvas")) as GameObject;
			newPanel.name = "HUDCanvas";
			DontDestroyOnLoad(newPanel);
		}
	} 

	/// <summary>
	/// A null bundle is ignored and does not count toward starting the game. With totalNew 3, the
	/// game starts on the third callback, when the index reaches 3.
	/// </summary>
	void OnFinish(AssetBundle bundle) {
		if (bundle != null) {
			curProgress = totalProgress;
			if (bundle.name == initBundleName) {
				this.initBundle = bundle;
			}
			if (curAssetIndex >= totalNew) {
				StartCoroutine (startGame ());
			}
		}
	}

	void Update() {
		if(!isFinish){
			switch (gameState) {
			case State.Loading:
				loadingText.text = "Kết nối...";
				count++;
				totalProgress = count / progressFactor;
				loadingProgbar.fillAmount = totalProgress;
				if (totalProgress >= 1f) {
					isFinish = true;
					// The retry callback resets count and isFinish so the timer restarts along
					// with the request.
					ModalDialogInstance.Init ().Show ("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, "Thử Lại", delegate {
						count = 0;
						isFinish = false;
						loadData ();
					});
				}
				break;

			case State.Downloading:
				// Example: base 0.2, bundle 2 of 4 and a current bundle progress of 0.5 give 0.2 +
				// 0.5 × 0.5 = 0.45. Values of 1 or more show as 100%.
				totalProgress = curProgress + ((float) curAssetIndex / totalNew) * GameResourcesManager.instance.currentProgress;
				if (totalProgress < 1f) {					
					loadingText.text = "Cập nhật " + Mathf.FloorToInt (totalProgress * 100f) + "%...";
					loadingProgbar.fillAmount = totalProgress;
				} else {
					loadingText.text = "Cập nhật 100%";
					loadingProgbar.fillAmount = 1f;
				}
				break;

			case State.Finish:
				loadingText.text = "Hoàn thành!";
				isFinish = true;
				break;

			default:
				loadingText.text = "Hoàn thành!";
				isFinish = true;
				break;
			}
		}
	}

	IEnumerator startGame () {
		loadingText.text = "Hoàn thành!";
		isFinish = true;

		// Over 1.5 seconds, delta climbs from 0 to 1 (Lerp clamps t) and is added to the fill
		// reached while Loading.
		for (float t = 0f; t < 1.5f; t+=Time.deltaTime){
			float delta = Mathf.Lerp(0f, 1f, t);
			loadingProgbar.fillAmount = (count / progressFactor) + delta;
			yield return null;
		}
		// The loading object is hidden first, and the Login scene loads only after the HUD
		// coroutine completes.
		objLoading.SetActive (false);
		yield return StartCoroutine (initHUD ("hudcanvas"));
		UnityEngine.SceneManagement.SceneManager.LoadScene ("Login");
	}
}
