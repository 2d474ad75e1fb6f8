using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TELRINIA.Utility;
using Syrevia;
using System.Net.Sockets;
using System.Text;
using System.Runtime.InteropServices;
using Prime31.GoKitLite;
using TELRINIA.Entities;
using Sfs2X.Util;
using TELRINIA.UI.Prefaps;
using UnityEngine.Networking;
using Scripts.Network;
#if UNITY_IOS
using UnityEngine.SocialPlatforms.GameCenter;
#endif
using Facebook.Unity;

namespace TELRINIA.UI.Login
{
    public class LoginController : MonoBehaviour
    {

        public InputField txtUserNameLogin;
        public InputField txtPasswordLogin;

        public Button btnLogin;
        public Button btnFaceBook;
        public Button btnRegist;

        public InputField txtUserNameRegist;
        public InputField txtPasswordRegist;
        public InputField txtPasswordRegistConfirm;
        public InputField txtTel;
        public InputField txtCaptchaInput;
        public Text txtCaptcha;

        public GameObject panelLogin;
        public GameObject panelRegister;

        private string InputUpper;

        public GameObject fbChangeNamePanel;
        private bool changeFBname = false;
        private IResult fbResult;
        public Text txtnameFB;

        private string socialUserId = string.Empty;
        private string socialDisplayName = string.Empty;
        private string fbToken = string.Empty;
        private string fbAvatar = string.Empty;

        //true nếu hiển thị form đăng ký, false nếu hiện form đăng nhập
        private bool showRegister;

        //bắt sự kiện tạm dừng game     True - game đang tạm dừng
        private bool pauseStatus;

        //regex check username
        Regex sUserNameAllowedRegEx = new Regex(@"^(?=.{6,20}$)(?![_.])(?!.*[_.]{2})[a-zA-Z0-9._]+(?<![_.])$");

        void OnApplicationPause(bool pause)
        {
            pauseStatus = pause;
        }

        // Use this for initialization
        void Awake()
        {
            Scripts.Network.ConnectionManager.Connection = null;

            SFSErrorCodes.SetErrorMessage(6, "Người chơi {0} đã đăng nhập vào hệ thống trên thiết bị khác!");
            SFSErrorCodes.SetErrorMessage(7, "Máy chủ quá tải...");

            Screen.sleepTimeout = SleepTimeout.SystemSetting;

            if (!FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
                // Already initialized, signal an app activation App Event
                FB.ActivateApp();
            }
        }

        // Use this for initialization
        void Start()
        {
            UserData.SetString("login_to_games", "1"); TELRINIA.Utility.StaticData.LOGIN_TO_GAME = true;
            loadData();

            string username = UserData.GetString("uname");
            txtUserNameLogin.text = username;
            txtPasswordLogin.text = UserData.GetString("password");

            if (!"Games".Equals(StaticData.LAST_SCENE) && UserData.GetBool("auto_login", false)) //nếu đã chọn tính năng tự đăng nhập
            {
                //auto login
                Debug.Log("Check auto login");
                string password = Util.CalculateMD5Hash(UserData.GetString("password"));
                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                {
                    ModalLoading.Show();
                    StartCoroutine(Commons.SignIn(username, password, (SvcUserResult svcResult) =>
                    {
                        ModalLoading.Hide();
                        if (svcResult != null && svcResult.messages.Count == 0)
                        {
                            LoginOk(svcResult.data);
                        }
                        else
                        {
                            ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                        }

                        Debug.Log("Auto login responsed!");
                    }
                    ));

                    PlayerPrefs.SetInt("LoginFacebook", 0);
                    PlayerPrefs.SetInt("PlayNow", 0);
                }
            }
            else if (!"Games".Equals(StaticData.LAST_SCENE) && UserData.GetBool("is_login_play_now", false)) //nếu đã chọn tính năng đăng nhập nhanh mà ko điền form, thi login vào luôn
            {
                PlayNow_Onclick();
            }
            else if (!"Games".Equals(StaticData.LAST_SCENE) && UserData.GetBool("is_login_fb", false))
            {
                btnLoginFacebook();
            }
            else if (!"Games".Equals(StaticData.LAST_SCENE))
            {
                PlayNow_Onclick();
            }

            txtTel.text = Util.getPhoneNumber();

            StaticData.LAST_SCENE = "Login";

            HUDCanvas.Hide();

        }

        public void ShowLoginForm()
        {
            showRegister = false;
            showControls();
        }

        public void ShowRegisterForm()
        {
            showRegister = true;
            GenerateCaptcha();
            showControls();
        }

        public void GenerateCaptcha()
        {
            txtCaptcha.text = Util.GetUniqueKey(4);
        }

        public void ShowForgotPasswordForm()
        {
            string phoneContact = Config.KW_CONTACT_PHONE;
            ModalDialogInstance.Init().Show("Hãy liên lạc tới số " + phoneContact +
                                " của hệ thống chăm sóc khách hàng để được hỗ trợ!");
        }

        public void SignUp()
        {
            InputUpper = txtCaptchaInput.text.ToUpper();
            Debug.Log(InputUpper);

            if (!validateInput())
            {
                return;
            }

            if (string.IsNullOrEmpty(txtCaptchaInput.text))
            {
                ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Hãy nhập chuỗi xác minh!");
                return;
            }

            if (!txtCaptcha.text.Equals(InputUpper))
            {
                ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Chuỗi xác minh không chính xác!", null, null, null, GenerateCaptcha);
                return;
            }

            //khóa nút đăng ký
            btnRegist.interactable = false;

            string uname = txtUserNameRegist.text.Trim();
            string pass = Util.CalculateMD5Hash(txtPasswordRegist.text);

            UserInfoPost user = new UserInfoPost
            {
                username = uname,
                password = pass,
                phoneNumber = txtTel.text,
                partnerId = Config.PARTNER,
                clientInfo = new ClientInfo(),
                ski = Config.SKI,
                time = DateTime.Now.Ticks
            };

            string sign = Util.CalculateMD5Hash(user.username + user.password + user.time + Config.SECRET_KEY);

            StartCoroutine(Commons.PostData("user/register",
                JsonUtility.ToJson(user), sign, (UnityWebRequest www) =>
                {
                    //mở khóa nút đăng ký
                    btnRegist.interactable = true;

                    if (www.error == null || www.error == string.Empty)
                    {
                        Debug.Log(www.downloadHandler.text);
                        SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                        if (www.responseCode == 200)
                        {
                            if (svcResult.messages.Count > 0)
                            {
                                ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", svcResult.messages[0], null, null, null, GenerateCaptcha);
                            }
                            else
                            {
                                rememberLogin(uname, txtPasswordRegist.text);
                                UserData.SetString("auto_login", "1");
                                UserData.SetString("is_login_fb", "0");
                                UserData.SetString("is_login_play_now", "0");
                                LoginOk(svcResult.data);
                            }
                        }
                        else
                        {
                            Debug.Log("response code: " + www.responseCode);
                            ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!");
                        }
                    }
                    else
                    {
                        ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                    }
                }));
        }

        public void SignIn()
        {
            if (!validateInput())
            {
                return;
            }

            //khóa nút đăng nhập
            btnLogin.interactable = false;


            string uname = txtUserNameLogin.text.Trim();
            string pass = Util.CalculateMD5Hash(txtPasswordLogin.text);

            UserInfoPost user = new UserInfoPost
            {
                username = uname,
                password = pass,
                partnerId = Config.PARTNER,
                clientInfo = new ClientInfo(),
                ski = Config.SKI,
                time = DateTime.Now.Ticks
            };

            string sign = Util.CalculateMD5Hash(user.username + user.password + user.time + Config.SECRET_KEY);
            ModalLoading.Show();
            StartCoroutine(Commons.PostData("user/login",
                JsonUtility.ToJson(user), sign, (UnityWebRequest www) =>
                {
                    //mở khóa nút đăng nhập
                    btnLogin.interactable = true;
                    ModalLoading.Hide();

                    if (www.error == null || www.error == string.Empty)
                    {
                        SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                        if (www.responseCode == 200)
                        {
                            if (svcResult.messages.Count > 0)
                            {
                                ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", svcResult.messages[0]);
                            }
                            else
                            {
                                rememberLogin(uname, txtPasswordLogin.text);
                                UserData.SetString("auto_login", "1");
                                UserData.SetString("is_login_fb", "0");
                                UserData.SetString("is_login_play_now", "0");
                                LoginOk(svcResult.data);
                                PlayerPrefs.SetInt("PlayNow", 0);
                                PlayerPrefs.SetInt("LoginFacebook", 0);
                            }
                        }
                        else
                        {
                            ModalDialog md = ModalDialogInstance.Init();
                            if (svcResult.messages.Count > 0)
                            {
                                md.Show("LỖI ĐĂNG NHẬP", svcResult.messages[0]);
                            }
                            else
                            {
                                md.Show("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!");
                            }
                        }
                    }
                    else
                    {
                        Debug.Log(www.error);
                        ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                    }
                }));
        }

        private void showControls()
        {
            if (showRegister)   //đang hiển thị form đăng nhập, show form đăng ký
            {
                panelRegister.transform.position = new Vector3(120f, panelLogin.transform.position.y, 0f);
                panelLogin.gameObject.SetActive(false);
                panelRegister.gameObject.SetActive(true);

                GoKitLite.instance.positionTo(panelRegister.transform, 0.5f, panelLogin.transform.position)
                    .setEaseType(EaseType.Linear)
                    .setCompletionHandler((t) =>
                    {
                        panelLogin.gameObject.SetActive(false);
                    });
            }
            else   //đang hiển thị form đăng ký, show form đăng nhập
            {
                GoKitLite.instance.positionTo(panelRegister.transform, 0.5f, new Vector3(20f, panelLogin.transform.position.y, 0))
                    .setCompletionHandler((t) =>
                    {
                        panelRegister.gameObject.SetActive(false);
                        panelLogin.gameObject.SetActive(true);
                    });
            }
        }

        private bool validateInput()
        {
            if (showRegister)
            {
                if (string.IsNullOrEmpty(txtUserNameRegist.text))
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Hãy điền tên đăng nhập!");
                    return false;
                }
                if (txtUserNameRegist.text.Trim().Length < 6)
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Tên đăng nhập phải dài ít nhất 6 ký tự!");
                    return false;
                }
                if (string.IsNullOrEmpty(txtPasswordRegist.text))
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Hãy điền mật khẩu!");
                    return false;
                }
                if (txtPasswordRegist.text.Trim().Length < 6)
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Mật khẩu phải dài ít nhất 6 ký tự!");
                    return false;
                }
                if (string.IsNullOrEmpty(txtPasswordRegistConfirm.text))
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Hãy xác nhận lại mật khẩu!");
                    return false;
                }
                if (!txtPasswordRegist.text.Equals(txtPasswordRegistConfirm.text))
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Mật khẩu xác nhận không chính xác!");
                    return false;
                }
                if (!TestName(txtUserNameRegist.text))
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Tên đăng ký không được chứa các ký tự đặc biệt!");
                    return false;
                }
                if (!TestName(txtPasswordRegist.text))
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Mật khẩu không được chứa các ký tự đặc biệt!");
                    return false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(txtUserNameLogin.text))
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", "Hãy điền tên đăng nhập!");
                    return false;
                }
                if (string.IsNullOrEmpty(txtPasswordLogin.text))
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", "Hãy điền mật khẩu!");
                    return false;
                }
                if (!sUserNameAllowedRegEx.IsMatch(txtUserNameLogin.text))
                {
                    Debug.Log(txtUserNameLogin.text);
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", "Tên đăng nhập không hợp lệ");
                    return false;
                }
            }

            return true;
        }

        private void rememberLogin(string username, string password)
        {
            UserData.SetString("uname", username);
            UserData.SetString("password", password);
        }

        private void LoginOk(UserInfo user)
        {
            StaticData.user = user;

            TELRINIA.Utility.StaticData.user.gameHost = Config.SFS_DEFAULT_HOST;
            TELRINIA.Utility.StaticData.user.gamePort = Config.SFS_DEFAULT_TCP_PORT.ToString();
            TELRINIA.Utility.StaticData.user.gameZone = Config.SFS_INIT_ZONE;

            if (user.gameRoomId > 0 && !string.IsNullOrEmpty(user.gameZone))
            {
                Debug.Log(user.gameZone + "->" + user.gameRoomId);
                AutoFade.LoadLevel("Lobby");
            }
            else
            {
                var controller = HUDCanvas.Instance;
                controller.obj3CayMini.SetActive(false);
                controller.objPokerMini.SetActive(false);
                controller.objTaixiuMini.SetActive(false);
                AutoFade.LoadLevel("Games");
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

        public void btnLoginFacebook()
        {
            btnFaceBook.interactable = false;
            var perms = new List<string>() { "public_profile", "email", "user_friends" };

            FB.LogInWithReadPermissions(perms, AuthCallBack);
        }

        void AuthCallBack(IResult result)
        {
            if (result.Error != null)
            {
                ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", result.Error.ToString());
            }
            else if (!result.Cancelled)
            {
                // Successful login

                if (FB.IsLoggedIn)
                {
                    socialUserId = AccessToken.CurrentAccessToken.UserId;

                    fbToken = AccessToken.CurrentAccessToken.TokenString;

                    GetFacebookUserInfo();
                }
                else
                {
                    ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", "Đăng nhập facebook thất bại. Vui lòng thử lại!");
                }
            }
            btnFaceBook.interactable = true;
        }

        void GetFacebookUserInfo()
        {
            // Request player info and profile picture
            FB.API("/me?fields=first_name,last_name,email,picture.width(256).height(256)", HttpMethod.GET, FBInfoResult);
        }

        public void close_fbChangeNamePanel()
        {
            fbChangeNamePanel.SetActive(false);
        }

        public void Ok_changeNameFB()
        {
            if (string.IsNullOrEmpty(txtnameFB.text))
            {
                ModalDialogInstance.Init().Show("LỖI ĐĂNG KÝ", "Hãy điền tên hiển thị!");
            }
            else
            {
                socialDisplayName = txtnameFB.text;
                changeFBname = true;
                if (fbResult != null)
                {
                    FBInfoResult(fbResult);
                }
            }
        }

        void FBInfoResult(IResult result)
        {
            if (result.Error == null || result.Error == string.Empty)
            {
                if (fbResult == null)
                {
                    fbResult = result;
                    ModalDialogInstance.Instance.Show("THÔNG BÁO", "Bạn có muốn thay đổi tên hiển thị?", "HỦY BỎ", () => FBInfoResult(result), "ĐỒNG Ý", () =>
                    {
                        fbChangeNamePanel.SetActive(true);
                    });
                    return;
                }
                fbResult = null;

                if (changeFBname == false)
                {
                    socialDisplayName = string.Format("{0} {1}", result.ResultDictionary["first_name"], result.ResultDictionary["last_name"]);
                }

                //Lấy link hình
                Dictionary<string, object> dataPicture = (Dictionary<string, object>)result.ResultDictionary["picture"];
                Dictionary<string, object> pictureData = (Dictionary<string, object>)dataPicture["data"];
                fbAvatar = (string)pictureData["url"];

                Debug.Log(socialUserId + "-" + socialDisplayName + "-" + fbAvatar);
                Debug.Log(socialDisplayName);
                UserInfoFB user = new UserInfoFB
                {
                    fbSocialId = socialUserId,
                    fbAccessToken = fbToken,
                    fbDisplayName = socialDisplayName,
                    fbAvatar = fbAvatar,
                    partnerId = Config.PARTNER,
                    clientInfo = new ClientInfo(),
                    ski = Config.SKI,
                    time = DateTime.Now.Ticks
                };

                string sign = Util.CalculateMD5Hash(user.fbSocialId + string.Empty + user.time + Config.SECRET_KEY);

                StartCoroutine(Commons.PostData("user/login-by-facebook",
                JsonUtility.ToJson(user), sign, (UnityWebRequest www) =>
                {
                    if (www.error == null || www.error == string.Empty)
                    {
                        Debug.Log("LOGIN SUCCESS");
                        Debug.Log(www.downloadHandler.text);
                        SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                        if (www.responseCode == 200)
                        {
                            if (svcResult.messages.Count > 0)
                            {
                                ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", svcResult.messages[0]);
                            }
                            else
                            {
                                StaticData.URL_AVATAR = fbAvatar;
                                StaticData.SOCIAL_ID = socialUserId;
                                StaticData.SOCIAL_TOKEN = fbToken;
                                StaticData.SOCIAL_DISP_NAME = socialDisplayName;
                                UserData.SetString("auto_login", "0");
                                UserData.SetString("is_login_fb", "1");
                                UserData.SetString("is_login_play_now", "0");
                                LoginOk(svcResult.data);
                                PlayerPrefs.SetInt("LoginFacebook", 1);
                                PlayerPrefs.SetInt("PlayNow", 0);
                            }
                        }
                        else
                        {
                            ModalDialog md = ModalDialogInstance.Init();
                            if (svcResult.messages.Count > 0)
                            {
                                md.Show("LỖI ĐĂNG NHẬP", svcResult.messages[0]);
                            }
                            else
                            {
                                md.Show("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!");
                            }
                        }
                    }
                    else
                    {
                        Debug.Log(www.error);
                        ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                    }
                }));
            }
            else
            {
                Debug.Log(result.Error);
                ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", "Đăng nhập facebook thất bại. Vui lòng thử lại!");
                Debug.Log("Đăng nhập facebook thất bại. Vui lòng thử lại!!!");
            }
        }

        private void CloseApplication()
        {
            Application.Quit();
        }

        private bool TestName(string ten)
        {
            if (string.IsNullOrEmpty(ten) || !sUserNameAllowedRegEx.IsMatch(ten))
                return false;

            return true;
        }

        private bool TestPassWord(string matkhau)
        {
            if (string.IsNullOrEmpty(matkhau) || matkhau.IndexOf("'") > 0)
                return false;

            return true;
        }

        public void PlayNow_Onclick()
        {
            JsonLoginNow user = new JsonLoginNow
            {
                partnerId = Config.PARTNER,
                deviceId = SystemInfo.deviceUniqueIdentifier,
                displayName = SystemInfo.deviceModel,
                phoneNumber = string.Empty,
                clientInfo = new ClientInfo(),
                ski = Config.SKI,
                time = DateTime.Now.Ticks
            };

            Debug.Log("SystemInfo.deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier);

            string sign = Util.CalculateMD5Hash(user.displayName + user.phoneNumber + user.time + Config.SECRET_KEY);

            StartCoroutine(Commons.PostData("user/login-guest",
                JsonUtility.ToJson(user), sign, (UnityWebRequest www) =>
                {
                    //mở khóa nút đăng nhập
                    btnLogin.interactable = true;

                    if (www.error == null || www.error == string.Empty)
                    {
                        Debug.Log("I am a magician :///////" + www.downloadHandler.text);
                        SvcUserResult svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                        if (www.responseCode == 200)
                        {
                            if (svcResult.messages.Count > 0)
                            {
                                ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", svcResult.messages[0]);
                            }
                            else
                            {
                                UserData.SetString("auto_login", "0");
                                UserData.SetString("is_login_fb", "0");
                                UserData.SetString("is_login_play_now", "1");
                                LoginOk(svcResult.data);
                                PlayerPrefs.SetInt("PlayNow", 1);
                                PlayerPrefs.SetInt("LoginFacebook", 0);
                            }
                        }
                        else
                        {
                            ModalDialog md = ModalDialogInstance.Init();
                            if (svcResult.messages.Count > 0)
                            {
                                md.Show("LỖI ĐĂNG NHẬP", svcResult.messages[0]);
                            }
                            else
                            {
                                md.Show("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!");
                            }
                        }
                    }
                    else
                    {
                        Debug.Log(www.error);
                        ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                    }
                }
            ));
        }

        //lay thong tin app staff
        private void loadData()
        {
            ClientInfo clientInfo = new ClientInfo();
            string buildInfo = clientInfo.buildInfo;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("buildInfo",buildInfo);
            StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Main,"cms/get-game-app-config", parameters,
                (UnityWebRequest www) =>
                {
                    if (www.error == null || www.error == string.Empty)
                    {
                        Debug.Log(www.downloadHandler.text);
                        IDictionary json = (IDictionary)Facebook.MiniJSON.Json.Deserialize(www.downloadHandler.text);
                        IDictionary jsonInner = (IDictionary)json["data"];
                        if (jsonInner != null)
                        {
                            if (jsonInner.Contains("email"))
                            {
                                Config.KW_CONTACT_EMAIL = jsonInner["email"].ToString();
                            }
                            if (jsonInner.Contains("hotLine"))
                            {
                                Config.KW_CONTACT_PHONE = jsonInner["hotLine"].ToString();
                            }
                            if (jsonInner.Contains("fanpage"))
                            {
                                Config.KW_FANPAGE = jsonInner["fanpage"].ToString();
                            }
                            if (jsonInner.Contains("appInReview"))
                            {
                                StaticData.APP_IN_REVIEW = jsonInner["appInReview"].ToString().ToLower().Equals("true");
                                Debug.Log(StaticData.APP_IN_REVIEW);
                            }
                            if (jsonInner.Contains("cardBuyEnable"))
                            {
                                StaticData.CARD_BUY_ENABLED = int.Parse(jsonInner["cardBuyEnable"].ToString());
                            }
                            if (jsonInner.Contains("cardChargeEnable"))
                            {
                                StaticData.CARD_CHARGE_ENABLE = int.Parse(jsonInner["cardChargeEnable"].ToString());
                            }
                            if (jsonInner.Contains("itemBuyEnable"))
                            {
                                StaticData.ITEM_BUY_ENABLE = int.Parse(jsonInner["itemBuyEnable"].ToString());
                            }
                            if (jsonInner.Contains("smsEnable"))
                            {
                                StaticData.SMS_ENABLE = int.Parse(jsonInner["smsEnable"].ToString());
                            }
                            if (jsonInner.Contains("brokersEnable"))
                            {
                                StaticData.BROKER_ENABLE = jsonInner["brokersEnable"].ToString().ToLower().Equals("true");
                            }
                            if (jsonInner.Contains("iapEnable"))
                            {
                                StaticData.IAP_ENABLE = jsonInner["iapEnable"].ToString().ToLower().Equals("true");
                            }
                        }
                    }
                    else
                    {
                        ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                    }
                }
                ));
        }
    }

}
