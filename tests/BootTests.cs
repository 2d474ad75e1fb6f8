using System.Net;
using System.Net.Sockets;
using Syrevia;
using TELRINIA.UI.Login;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void BootAppliesConfigDownloadsBundlesAndReachesLogin()
        {
            // The hotline is set on the server before boot, so the Config assertion below proves
            // the boot read it from the server's reply.
            Server.Settings.HotLine = "0911222333";
            PlayerPrefs.SetString("auto_login", "1");
            Host.LoadScene("Loading");
            Text loadingText = Find<Text>("loadingText");
            Until(() => loadingText.text == "Hoàn thành!");
            Assert.Equal("0911222333", Config.KW_CONTACT_PHONE);
            Assert.Equal(1, StaticData.CARD_BUY_ENABLED);
            Until(() => Host.SceneName == "Login", 10);
            Assert.NotNull(HUDCanvas.Instance);
            Assert.Equal("HUDCanvas", HUDCanvas.Instance.name);
            Assert.Contains(Server.Received, hit => hit.What == "bundles/hudcanvas");

            // Settings are changed under Server.Gate because the server's threads read them.
            // Raising the version to 2 is what the next Initialize run must pick up into
            // bundleManifest.
            lock (Server.Gate) Server.Settings.Bundles["hudcanvas"] = (2, new[] { "HUDCanvas" });
            AssetBundle updated = null;
            MonoBehaviour login = Object.FindObjectOfType<LoginController>();
            // The coroutines are hosted on the LoginController because StartCoroutine needs an
            // active object. On an inactive one it logs an error and returns null.
            login.StartCoroutine(GameResourcesManager.instance.Initialize());
            Until(() => GameResourcesManager.instance.bundleManifest["hudcanvas"] == 2);
            login.StartCoroutine(GameResourcesManager.instance.loadBundle("hudcanvas", b => updated = b));
            Until(() => updated != null);
        }

        [Fact]
        public void BootWithTheServerDownShowsConnectionError()
        {
            // FreePort hands back a port that nothing listens on any more, so the boot's first
            // request is refused and the connection-error dialog is expected.
            Config.URL_MAIN_API = "http://127.0.0.1:" + FreePort() + "/";
            Host.LoadScene("Loading");
            Until(() => DialogText() != null);
            Assert.Equal("LỖI KẾT NỐI", Object.FindObjectOfType<ModalDialog>().txtTitle.text);
        }

        [Fact]
        public void BootWithNoAnswerOffersRetryWhichDownloadsTheBundles()
        {
            // The listener accepts connections into its backlog but never reads or replies.
            // Requests therefore hang until the client gives up, which is why the wait below
            // allows 30 seconds.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            string serverUrl = Config.URL_MAIN_API;
            Config.URL_MAIN_API = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
            Host.LoadScene("Loading");
            Until(() => DialogText() != null, 30);
            ModalDialog dialog = Object.FindObjectOfType<ModalDialog>();
            Assert.Equal("Thử Lại", dialog.txtRight.text);
            // The real server URL is restored before Retry is pressed, so the retried boot
            // succeeds and reaches Login.
            Config.URL_MAIN_API = serverUrl;
            dialog.btnRight.onClick.Invoke();
            Until(() => Host.SceneName == "Login");
            Assert.NotNull(HUDCanvas.Instance);
            silent.Stop();
        }

        [Fact]
        public void LoadingScreenLoadsGamesAsynchronously()
        {
            Host.RegisterScene("Games", () => new GameObject("lobby"));
            Host.RegisterScene("LoadGames", () => new GameObject("loader").AddComponent<LoadScene>());
            Host.LoadScene("LoadGames");
            Until(() => Find<Text>("loadingText").text == "LOADING...");
            Image bar = Find<Image>("loadingProgbar");
            // The bar is expected to reach 0.9, the point at which the scene load holds before it
            // activates the scene.
            Until(() => bar.fillAmount >= 0.9f);
            Until(() => Host.SceneName == "Games");
            Assert.NotNull(Find("lobby"));
        }

        [Fact]
        public void AutoFadeFadesAndLoadsTheGame()
        {
            Host.RegisterScene("Diamond", () => new GameObject("game"));
            AutoFade.SetLevelCurentPlay("Diamond");
            AutoFade.LoadLevel(AutoFade.GetLevelCurentPlay());
            Assert.Equal("Công Thành", StaticData.SCENE_GAME_PLAYING);
            Assert.True(AutoFade.Fading);
            Image fade = GameObject.FindGameObjectWithTag("FadeScene").GetComponent<Image>();
            Until(() => fade.color.a > 0.5f);
            Until(() => Host.SceneName == "Diamond");
            Assert.False(AutoFade.Fading);
            Assert.Equal("Diamond", AutoFade.GetLevelCurentPlay());
            Until(() => fade.color.a == 0f);
            Host.RegisterScene("HoaQua", () => new GameObject("game"));
            // This loads the game by build index rather than by name. The test expects index 5 to
            // lead to the HoaQua scene it registered just before.
            AutoFade.LoadLevel(5, 0, 0, Color.magenta);
            Until(() => Host.SceneName == "HoaQua");
            AutoFade.LoadLevel("Login");
            // Loading Login changes StaticData.SCENE_GAME_PLAYING, and the test pins the value it
            // must get.
            Assert.Equal("Bốc Thăm Trúng Thưởng", StaticData.SCENE_GAME_PLAYING);
        }

        /// <summary>
        /// Binding to port 0 makes the operating system pick a free port. Stopping the listener
        /// right away leaves that port closed.
        /// </summary>
        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
