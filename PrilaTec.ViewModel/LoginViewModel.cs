/*
 * Holds the login form's fields and logs in through the server controller. Login checks that both
 * name and password are filled and sends them. On success it stores the user locally with the
 * chosen save and auto-login flags. It then passes a LoginInfo, built from the response and the
 * form, to the callback its owner supplied. A failure shows the server's message instead.
 */
using PrilaTec.BLL.Login;
using PrilaTec.Models.User;
using PrilaTec.Net.Controller;
using PrilaTec.Net.Params;
using PrilaTec.Net.Response;
using System;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// The login form: user name, password and what to keep of them.
    /// </summary>
    public class LoginViewModel : CalsazaViewModelBase
    {
        private string _userName;
        private string _password;
        private bool _autoSave;
        private bool _autoLogin;
        /// <summary>
        /// Supplied by the owner and run from the success reply of each login.
        /// </summary>
        private readonly Action<LoginInfo> loggedIn;

        public LoginViewModel(Action<LoginInfo> loggedIn)
        {
            this.loggedIn = loggedIn;
            // The button command runs the same Login method that the panel calls directly for
            // auto-login.
            LoginCmd = new ActionCommand(Login);
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                RaisePropertyChanged(() => UserName);
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public bool AutoSave
        {
            get { return _autoSave; }
            set
            {
                _autoSave = value;
                RaisePropertyChanged(() => AutoSave);
            }
        }

        public bool AutoLogin
        {
            get { return _autoLogin; }
            set
            {
                _autoLogin = value;
                RaisePropertyChanged(() => AutoLogin);
            }
        }

        public ActionCommand LoginCmd { get; set; }

        /// <summary>
        /// Logs in at the server; on success the user is saved and handed on.
        /// </summary>
        public void Login()
        {
            // If either field is empty, no request is sent.
            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
            {
                ShowMessageTip("请输入用户名和密码！", null, "信息提示");
                return;
            }
            LoginController.Instence.Login(new ParamLogin(UserName, Password), (ResponseLogin data) =>
            {
                // The lambda reads the properties when the reply arrives, so edits made to the
                // form during the request are what get saved and handed on.
                LoginBLL.InsertIntoUser(UserName, AutoSave, AutoLogin, Password);
                loggedIn(new LoginInfo(data.uid, data.homeUid, data.trueName, UserName, Password, data.token, AutoSave, AutoLogin, data.showDomainCode, data.domainType));
            }, (msg) =>
            {
                ShowMessageTip(msg, null, "信息提示");
            });
        }
    }
}
