/*
 * Holds a signed-in user's identifiers, display name, token, credentials and login preferences,
 * and the constructor fills all of them in one step.
 */
namespace PrilaTec.Models.User
{
    public class LoginInfo
    {
        public string HomeUid { get; set; }
        public string TrueName { get; set; }
        public string Uid { get; set; }
        public string Token { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool AutoSave { get; set; }
        public bool AutoLogin { get; set; }

        public bool ShowDomainCode { get; set; }

        public string DomainType { get; set; }

        public LoginInfo(string uid, string homeUid, string trueName, string uname, string pwd, string token, bool autosave, bool autologin,bool showDomainCode,string domainType)
        {
            this.HomeUid = homeUid;
            this.TrueName = trueName;
            this.Uid = uid;
            this.Token = token;
            this.UserName = uname;
            // The password is kept only when auto-save or auto-login is on. Otherwise an empty
            // string is stored, so a caller that needs the password later must set one of those
            // flags.
            this.Password = autologin || autosave? pwd : "";
            this.AutoSave = autosave;
            this.AutoLogin = autologin;
            this.ShowDomainCode = showDomainCode;
            this.DomainType = domainType;
        }
    }
}
