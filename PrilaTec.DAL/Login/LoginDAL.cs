/*
 * Stores and reads the saved login of a single user in the manager database's epl_user table.
 * GetUserInfo maps the first row through CreateInfo, and InsertIntoUser replaces whatever was
 * stored with the given user.
 */
using PrilaTec.Models.SQLiteModel;
using PrilaTec.Utility;
using System;
using System.Data;
using System.Data.SQLite;

namespace PrilaTec.DAL.Login
{
    /// <summary>
    /// 이 클래스는 계정 로그인 창에 대한 DAl에 해당하며 창에서 필요로 하는 SQLite조작을 진행한다
    /// </summary>
    public class LoginDAL : SQLiteInitialization
    {
        /// <summary>
        /// Expects the row to carry the memberName, password and autoLogin columns;
        /// Convert.ToString turns DBNull into an empty string.
        /// </summary>
        private static UserInfo CreateInfo(DataRow row)
        {
            UserInfo info = new UserInfo();

            info.MemberName = Convert.ToString(row["memberName"]);
            info.Password = Convert.ToString(row["password"]);
            info.AutoLogin = Convert.ToInt32(row["autoLogin"]);

            return info;
        }

        /// <summary>
        /// SQLite에 존재한 ID가 있는지 체크한다.
        /// </summary>
        public static UserInfo GetUserInfo()
        {
            try
            {
                // Returns null when the table is empty or when any exception is raised; the
                // exception is logged, not rethrown.
                DataSet loginInfo = managerSqliteHelper.ExecuteDataSet(SQL_SELECTUSER, CommandType.Text, null);
                if (loginInfo.Tables[0].Rows.Count > 0)
                {
                    return CreateInfo(loginInfo.Tables[0].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("LoginDAL", "GetUserInfo", ex.Message);
            }

            return null;
        }
        /// <summary>
        /// SQLite에 새로운 ID로 로그인 할때 또는 로그인 정보를 SQLite에 저장할때 SQLite DB에 사용자 정보를 추가한다.
        /// </summary>
        public static bool InsertIntoUser(UserInfo userInfo)
        {
            // The SQL deletes every epl_user row and resets its sqlite_sequence counter before
            // inserting, so the table keeps one user at a time.
            SQLiteParameter[] DBparams =
            {
                new SQLiteParameter("@memberName",userInfo.MemberName) {DbType = DbType.String},
                new SQLiteParameter("@password",userInfo.Password) {DbType = DbType.String},
                new SQLiteParameter("@autoLogin",userInfo.AutoLogin) {DbType = DbType.Int32},
            };
            // Any affected count of 1 or more counts as success.
            if (managerSqliteHelper.ExecuteNonQuery(SQL_INSERTUSER, DBparams) >= 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region SQL

        private static string SQL_EXISTUSER = "select Count(*) from epl_user where memberName=@memberName";
        private static string SQL_INSERTUSER = "delete from epl_user;update sqlite_sequence SET seq = 0 where name ='epl_user';insert into epl_user(memberName, password,autoLogin)Values(@memberName,@password,@autoLogin)";
        private static string SQL_SELECTUSER = "select memberName, password,autoLogin from epl_user"; 

        #endregion
    }
}
