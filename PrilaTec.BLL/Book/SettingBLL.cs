/*
 * Reads and updates the application's single settings record through SettingDAL, mapping the first
 * row onto SettingInfo.
 */
using PrilaTec.Models;
using System.Data;

namespace PrilaTec.BLL.Book
{
    public class SettingBLL : BaseBLL
    {
        /// <summary>
        /// 查询设置
        /// </summary>
        public static SettingInfo SelectSetting()
        {
            DataTable dt = PrilaTec.DAL.Setting.SettingDAL.SelectSetting();
            // Only the first row is used; an empty table yields a default SettingInfo, so callers
            // never receive null here.
            if (dt.Rows.Count > 0)
            {
                return DataSourceToEntry<SettingInfo>(dt.Rows[0]);
            }
            else
                return new SettingInfo();
           
        }

        public static bool UpdateSetting(int CloseChoice, int DownloadThreadCount)
        {
            // Both values go straight to the data layer; no range check happens here.
            return PrilaTec.DAL.Setting.SettingDAL.UpdateSetting(CloseChoice, DownloadThreadCount);
        }
    }
}
