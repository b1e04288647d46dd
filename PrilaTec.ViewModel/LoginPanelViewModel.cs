/*
 * Builds the login form and decides when the panel shows. A successful login hides the panel and
 * broadcasts the login info under the UserInfo token. A ClearLogin message saves the user with
 * auto-login off and shows the panel again. At construction the form is filled from the saved
 * user, and if auto-login was stored as 1 the login starts at once.
 */
using GalaSoft.MvvmLight.Messaging;
using PrilaTec.BLL.Login;
using PrilaTec.Models.SQLiteModel;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// The login panel, shown until a login succeeds and again after ClearLogin. It starts from the
    /// saved user and logs in by itself where auto-login was saved.
    /// </summary>
    public class LoginPanelViewModel : CalsazaViewModelBase
    {
        private bool _isShow = true;

        public LoginPanelViewModel()
        {
            // Created first because the saved user below is written into this form, and that may
            // trigger a login right away.
            Login = new LoginViewModel((info) =>
            {
                IsShow = false;
                SendMsg<object>(info, MessengeTokens.UserInfo);
            });
            Messenger.Default.Register<bool>(this, MessengeTokens.ClearLogin, (flag) =>
            {
                // Name, password and AutoSave are kept, but auto-login is stored as false so the
                // next start does not log straight back in.
                LoginBLL.InsertIntoUser(Login.UserName, Login.AutoSave, false, Login.Password);
                IsShow = true;
            });

            UserInfo user = LoginBLL.GetUserInfo();
            if (user != null)
            {
                Login.UserName = user.MemberName;
                Login.Password = user.Password;
                // A stored password counts as the user having chosen to keep it, so an empty one
                // turns AutoSave off.
                Login.AutoSave = !string.IsNullOrEmpty(user.Password);
                Login.AutoLogin = user.AutoLogin == 1;
                if (Login.AutoLogin)
                {
                    Login.Login();
                }
            }
        }

        public LoginViewModel Login { get; set; }

        public bool IsShow
        {
            get { return _isShow; }
            set
            {
                _isShow = value;
                RaisePropertyChanged(() => IsShow);
            }
        }
    }
}
