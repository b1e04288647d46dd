/*
 * Static pass-throughs to DBInitDAL that create, upgrade, lock or alter the manager database and
 * the databases on a device's USB disk. Every method takes its argument unchanged and returns the
 * data layer's result, so all checks live in DBInitDAL.
 */
namespace PrilaTec.BLL.DB
{
    public class DBInitBLL
    {
        /// <summary>
        /// The script path is handed to the data layer, which builds the manager database from it.
        /// </summary>
        public static bool InitManagerDB(string scriptPath)
        {
            return PrilaTec.DAL.DB.DBInitDAL.InitManagerDB(scriptPath);
        }

        /// <summary>
        /// currVersion is the version the local database is upgraded from.
        /// </summary>
        public static bool UpdateLocalDBToRecent(string currVersion)
        {
            return PrilaTec.DAL.DB.DBInitDAL.UpdateLocalDBToRecent(currVersion);
        }

        /// <summary>
        /// Answers whether the USB-disk database for this serial code is already current.
        /// </summary>
        public static bool CheckIsRecentUDiskDB(string snCode)
        {
            return PrilaTec.DAL.DB.DBInitDAL.CheckIsRecentUDiskDB(snCode);
        }

        /// <summary>
        /// 更新设备管理数据库到最新。
        /// </summary>
        public static bool UpdateMDToRecToUDisk(string snCode, string framework, string deviceType)
        {
            return PrilaTec.DAL.DB.DBInitDAL.UpdateMDToRecToUDisk(snCode, framework, deviceType);
        }

        /// <summary>
        /// The lock setting is passed as a string, not a bool, so callers must supply the form the
        /// data layer expects.
        /// </summary>
        public static bool UpdateMDToLock(string snCode,string isAutoLock)
        {
            return PrilaTec.DAL.DB.DBInitDAL.UpdateMDToLock(snCode, isAutoLock);
        }

        /// <summary>
        /// 更新蓝光数据库到最新
        /// </summary>
        public static bool UnLockQLToRecToUDisk(string snCode)
        {
            return PrilaTec.DAL.DB.DBInitDAL.UnLockQLToRecToUDisk(snCode);
        }

        /// <summary>
        /// 更新移动端数据库到最新
        /// </summary>
        public static bool Update101ToRecToUDisk(string snCode)
        {
            return PrilaTec.DAL.DB.DBInitDAL.Update101ToRecToUDisk(snCode);
        }

        /// <summary>
        /// Writes the framework value for this serial code's disk database.
        /// </summary>
        public static bool UpdateFrameWork(string snCode, string framework)
        {
            return PrilaTec.DAL.DB.DBInitDAL.UpdateFrameWork(snCode, framework);
        }

        public static bool AlterMDDB(string snCode)
        {
            return PrilaTec.DAL.DB.DBInitDAL.AlterMDDB(snCode);
        }
    }
}
