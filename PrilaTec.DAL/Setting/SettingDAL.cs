using PrilaTec.Utility;
using System.Data;

namespace PrilaTec.DAL.Setting
{
    /// <summary>
    /// 이 클라스는 설정파일에 대한 DAL에 해당한다. 셋팅에 대한 SQLite조작을 진행한다.
    /// </summary>
    public class SettingDAL : SQLiteInitialization
    {
        /// <summary>
        /// 설정파일 정보를 조회하는 동작을 진행한다.
        /// </summary>
        public static DataTable SelectSetting()
        {
            return managerSqliteHelper.ExecuteDataTable(SQL_SETTING_SELECT, null);
        }

        /// <summary>
        /// 설정파일 정보를 업데이트한다.
        /// </summary>
        public static bool UpdateSetting(int CloseChoice, int DownloadThreadCount)
        {
            // Both values are formatted straight into the SQL text; as ints they stay plain
            // numbers.
            string sql = string.Format(SQL_SETTING_UPDATE, CloseChoice, DownloadThreadCount);
            // Without a where clause every row of setting is updated, and false means the table
            // has no row yet.
            return managerSqliteHelper.ExecuteNonQuery(sql, null) > 0;
        }

        #region SQL

        private static string SQL_SETTING_UPDATE = "update setting SET CloseChoice = {0} , DownloadThreadCount ={1};";
        private static string SQL_SETTING_SELECT = "select CloseChoice, DownloadThreadCount from setting;"; 

        #endregion
    }
}
