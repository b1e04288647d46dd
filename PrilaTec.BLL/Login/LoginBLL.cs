/*
 * Reads and stores the saved login account through LoginDAL. The string overload builds a
 * UserInfo, storing auto-login as 1 or 0 and keeping the password only when saving or auto-login
 * was requested.
 */
using PrilaTec.Models.SQLiteModel;
namespace PrilaTec.BLL.Login {

    public class LoginBLL
    {
        /// <summary>
        /// 获取当前登录帐号信息
        /// </summary>
        /// <returns>登录帐号信息</returns>
        public static UserInfo GetUserInfo()
        {
            // Returns whatever account record the data layer holds.
            return PrilaTec.DAL.Login.LoginDAL.GetUserInfo();
        }

        /// <summary>
        /// 增加数据库的登录者信息
        /// </summary>
        /// <param name="userInfo">登录者信息</param>
        /// <returns>是否成功</returns>
        public static bool InsertIntoUser(UserInfo userInfo)
        {
            return PrilaTec.DAL.Login.LoginDAL.InsertIntoUser(userInfo);
        }
        /// <summary>
        /// 增加数据库的登录者信息
        /// </summary>
        /// <param name="memberName">登录名称</param>
        /// <param name="autoSave">是否保存密码</param>
        /// <param name="autoLogin">是否自动登录</param>
        /// <param name="password">登录密码</param>
        /// <returns>是否成功</returns>
        public static bool InsertIntoUser(string memberName, bool autoSave, bool autoLogin, string password)
        {
            // Only name, auto-login and password are set here; other UserInfo fields keep their
            // defaults.
            UserInfo userInfo = new UserInfo();
            userInfo.MemberName = memberName;
            // Auto-login is stored as an integer flag: true gives 1, false gives 0.
            userInfo.AutoLogin = autoLogin ? 1 : 0;
            //保存密码或自动登录时才保存密码
            userInfo.Password = (autoLogin || autoSave) ? password : string.Empty;
            // autoSave is not stored as a field of its own; it only decides whether the password
            // was kept above.
            return PrilaTec.DAL.Login.LoginDAL.InsertIntoUser(userInfo);
        }
    }
}
