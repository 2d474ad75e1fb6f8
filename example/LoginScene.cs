/*
 * Builds the Login scene on a fresh Canvas with a LoginController, filling its fields with the
 * sign-in panel, the register panel and the Facebook name panel. Every button calls a controller
 * method by name. Only the sign-in panel starts visible; the other two are switched off after they
 * are built.
 */
using TELRINIA.UI.Login;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The Login scene: the sign-in form, the register form beside it, the Facebook display-name panel.
    public static partial class Scenes
    {
        static partial void RegisterLogin()
        {
            // The Login method itself is registered as the builder rather than a lambda, so it
            // takes no arguments.
            Host.RegisterScene("Login", Login);
        }

        static void Login()
        {
            GameObject canvas = new GameObject("Canvas");
            LoginController login = canvas.AddComponent<LoginController>();

            GameObject panelLogin = login.panelLogin = Ui.Obj(canvas, "panelLogin");
            // This sets the world position, not the local one, to x = 20.
            panelLogin.transform.position = new Vector3(20f, 0f, 0f);
            login.txtUserNameLogin = LoginInput(panelLogin, "txtUserNameLogin");
            login.txtPasswordLogin = LoginInput(panelLogin, "txtPasswordLogin");
            login.btnLogin = Ui.Button(panelLogin, "btnLogin", login, "SignIn");
            login.btnFaceBook = Ui.Button(panelLogin, "btnFaceBook", login, "btnLoginFacebook");
            Ui.Button(panelLogin, "btnPlayNow", login, "PlayNow_Onclick");
            Ui.Button(panelLogin, "btnShowRegister", login, "ShowRegisterForm");
            Ui.Button(panelLogin, "btnForgotPassword", login, "ShowForgotPasswordForm");

            GameObject panelRegister = login.panelRegister = Ui.Obj(canvas, "panelRegister");
            login.txtUserNameRegist = LoginInput(panelRegister, "txtUserNameRegist");
            login.txtPasswordRegist = LoginInput(panelRegister, "txtPasswordRegist");
            login.txtPasswordRegistConfirm = LoginInput(panelRegister, "txtPasswordRegistConfirm");
            login.txtTel = LoginInput(panelRegister, "txtTel");
            // txtCaptcha is a plain Text, separate from the txtCaptchaInput field, and btnCaptcha
            // calls GenerateCaptcha.
            login.txtCaptchaInput = LoginInput(panelRegister, "txtCaptchaInput");
            login.txtCaptcha = Ui.Text(panelRegister, "txtCaptcha");
            Ui.Button(panelRegister, "btnCaptcha", login, "GenerateCaptcha");
            login.btnRegist = Ui.Button(panelRegister, "btnRegist", login, "SignUp");
            Ui.Button(panelRegister, "btnShowLogin", login, "ShowLoginForm");
            panelRegister.SetActive(false);

            GameObject fbChangeNamePanel = login.fbChangeNamePanel = Ui.Obj(canvas, "fbChangeNamePanel");
            // Only the Text inside the inputNameFB field is stored, not the InputField itself.
            login.txtnameFB = LoginInput(fbChangeNamePanel, "inputNameFB").textComponent;
            Ui.Button(fbChangeNamePanel, "btnOkNameFB", login, "Ok_changeNameFB");
            Ui.Button(fbChangeNamePanel, "btnCloseNameFB", login, "close_fbChangeNamePanel");
            fbChangeNamePanel.SetActive(false);
        }

        /// <summary>
        /// Has the same shape as Hud.Input: an InputField with a child Text named "Text" set as its
        /// textComponent.
        /// </summary>
        static InputField LoginInput(GameObject parent, string name)
        {
            InputField field = Ui.Add<InputField>(parent, name);
            field.textComponent = Ui.Text(field.gameObject, "Text");
            return field;
        }
    }
}
