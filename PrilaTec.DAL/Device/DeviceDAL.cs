/*
 * Reads and writes device licensing and framework data in two SQLite stores: a per-device database
 * reached through deviceSqliteHelper(snCode), and the shared manager database behind
 * managerSqliteHelper. Every device-side write goes through ExecuteNonQueryJustForUDisk, which
 * reports success only when rows changed and the follow-up CalsazaLicence.UpdateDBToUDisk call for
 * the same SN also succeeds. Manager-side device data is either updated from the fields the caller
 * supplied or inserted as a new row. Single-column updates go through
 * DeviceUpdateKeyValueToManager, which returns -1 without writing when its lookup query yields a
 * positive scalar. The SQL text lives in private static strings at the end of the class.
 */
using PrilaTec.Base;
using PrilaTec.Models.SQLiteModel;
using PrilaTec.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PrilaTec.DAL.Device
{
    /// <summary>
    /// 이 클라스는 UDisk와 manager의 SQLite에 해당한 조작을 진행한다.
    /// </summary>
    public class DeviceDAL : SQLiteInitialization
    {
        /// <summary>
        /// 인증하다
        /// </summary>
        /// <param name="snCode">인증할 단말기의 SSN 코드</param>
        public static bool ActiveUDisk(string snCode, int isActived, DateTime createTime, DateTime expireTime, int maxDownloadNum)
        {
            // The update SQL has no WHERE clause, so every row of epl_initialization in this
            // device's database receives the SN, both times and the download limit.
            SQLiteParameter[] paramsLicence =
            {
                new SQLiteParameter("@SN",snCode) {DbType = System.Data.DbType.String},
                new SQLiteParameter("@isActived",isActived) {DbType = System.Data.DbType.Int32},
                new SQLiteParameter("@activeTime",createTime) {DbType = System.Data.DbType.DateTime},
                new SQLiteParameter("@endTime",expireTime) {DbType = System.Data.DbType.DateTime},
                new SQLiteParameter("@maxDownloadNum",maxDownloadNum) {DbType = System.Data.DbType.Int32},
            };

            return deviceSqliteHelper(snCode).ExecuteNonQueryJustForUDisk(snCode, SQL_UDISK_ACTIVE, paramsLicence);
        }

        /// <summary>
        /// 인증을 해지하다.
        /// </summary>
        /// <param name="snCode">인증할 단말기의 SSN 코드</param>
        public static bool UNActiveUDisk(string snCode)
        {
            // Clears the licence: SN is bound as an empty string and the times and download limit
            // as null, while the SQL itself writes isActived=0 and isPreview=1 to every row.
            SQLiteParameter[] paramsLicence =
            {
                new SQLiteParameter("@SN",String.Empty) {DbType = System.Data.DbType.String},
                new SQLiteParameter("@isActived",System.Data.DbType.AnsiString) {DbType = System.Data.DbType.Int32},
                new SQLiteParameter("@activeTime",null) {DbType = System.Data.DbType.DateTime},
                new SQLiteParameter("@endTime",null) {DbType = System.Data.DbType.DateTime},
                new SQLiteParameter("@maxDownloadNum",null) {DbType = System.Data.DbType.Int32},
            };

            return deviceSqliteHelper(snCode).ExecuteNonQueryJustForUDisk(snCode, SQL_UDISK_UNACTIVE, paramsLicence);
        }


        /// <summary>
        ///  UDisk에 Device정보를 업데이트한다.
        /// </summary>
        public static bool UpdateFrameworkToUDisk(string snCode, string versionResource, string framework)
        {
            // remark is written both to deviceId in epl_initialization and to remark in the new
            // epl_framework row; it stays empty unless versionResource contains "3Q" or "ats".
            string remark = string.Empty;

            // Example: "3Q-ABC-1" splits into "3Q", "ABC" and "1", so remark becomes "ABC";
            // "v2-ABC" contains neither marker and leaves remark empty.
            if (versionResource.IndexOf("3Q") >= 0 || versionResource.IndexOf("ats") >= 0)
            {
                // A matching name with no '-' keeps the empty id.
                string[] parts = versionResource.Split('-');
                if (parts.Length > 1) remark = parts[1];
            }

            // Both timestamps in this method are bound as DateTime.MinValue, not the current time.
            SQLiteParameter[] paramsUpdateFramework =
            {
                new SQLiteParameter("@framework",framework) {DbType = System.Data.DbType.String},
                new SQLiteParameter("@deviceId",remark) {DbType = System.Data.DbType.String},
                new SQLiteParameter("@lastUpdateTime",DateTime.MinValue) {DbType = System.Data.DbType.DateTime},
            };

            SQLiteParameter[] paramsInsertFramework =
            {
                new SQLiteParameter("@framework",framework) {DbType = System.Data.DbType.String},
                new SQLiteParameter("@updateTime",DateTime.MinValue) {DbType = System.Data.DbType.DateTime},
                new SQLiteParameter("@remark",remark) {DbType = System.Data.DbType.String},
            };
            // The ArrayList holds one parameter array per statement, in the same order as the sql
            // array: index 0 pairs the update with paramsUpdateFramework and index 1 pairs the
            // insert with paramsInsertFramework. Reordering one without the other binds the wrong
            // parameters.
            ArrayList paramsList = new ArrayList { paramsUpdateFramework, paramsInsertFramework };

            string[] sql = new string[] { SQL_UDISK_UPDATEFRAMEWORK, SQL_UDISK_INSERTINTOFRAMEWORK };

            // Both statements run through the transactional overload, so success needs the base
            // ExecuteNonQuery result to be above zero and the UpdateDBToUDisk step to succeed.
            if (deviceSqliteHelper(snCode).
                ExecuteNonQueryJustForUDisk(snCode, true, sql, paramsList)) //TRANSACTION 일 경우에는 반드시 true를 설정해야함
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        ///  UDisk에 Device.framework, Device.lastUpdateTime정보를 업데이트한다.
        /// </summary>
        public static bool UpdateFrameworkVersionToUDisk(string snCode, string framework)
        {
            // Unlike UpdateFrameworkToUDisk, this also rewrites SN, leaves deviceId untouched and
            // adds no epl_framework row; like it, it clears isPreview and stores DateTime.MinValue
            // as lastUpdateTime.
            SQLiteParameter[] paramsFrameworkVersion =
            {
                new SQLiteParameter("@SN",snCode) {DbType = System.Data.DbType.String},
                new SQLiteParameter("@framework",framework) {DbType = System.Data.DbType.String},
                new SQLiteParameter("@lastUpdateTime",DateTime.MinValue) {DbType = System.Data.DbType.DateTime},
            };

            return deviceSqliteHelper(snCode).ExecuteNonQueryJustForUDisk(snCode, SQL_UDISK_UPDATEFRAMEWORKVERSION, paramsFrameworkVersion);
        }

        /// <summary>
        /// 기기가 인증됐는지 체크한다.
        /// </summary>
        public static bool CheckActiveToUDisk(string snCode)
        {
            // Counts rows with isActived=1 in this device's database; snCode only selects the
            // database file and is not used as a filter.
            return Convert.ToInt32(deviceSqliteHelper(snCode).ExecuteScalar(SQL_UDISK_CHAECKACTIVE, null)) > 0;
        }

        /// <summary>
        /// 클라이언트 SQLite에서 도서 데이타테이블 행 수를 관리 SQLite에 업데이트한다.
        /// </summary>
        /// <param name="snCode">단말기 SN코드</param>
        public static int UpdateDeviceBookCountToUDisk(string snCode)
        {
            // The count is read from the device database but written to the CurrentBookCount
            // column of the manager database. The result is -1 when the manager lookup already
            // matches, otherwise the number of rows updated.
            int currentBookCount = GetDeviceBookCountFromUDisk(snCode);
            return DeviceUpdateKeyValueToManager(snCode, "CurrentBookCount", currentBookCount);
        }

        /// <summary>
        ///  클라이언트 SQLite에서 도서 데이타테이블 행 수를 조회한다.
        /// </summary>
        public static int GetDeviceBookCountFromUDisk(string snCode)
        {
            // Counts every row of epl_books; Convert.ToInt32 turns a null scalar into 0.
            return Convert.ToInt32(deviceSqliteHelper(snCode).ExecuteScalar(SQL_UDISK_SELECTCOUNTOFBOOKS, null));
        }

        /// <summary>
        ///  UDisk에서 Framework 문자열을 가지고 온다.
        /// </summary>
        public static string GetFrameworkFromUDisk(string snCode)
        {
            // This getter and the two below read one column of epl_initialization without
            // filtering by SN and return the scalar's ToString().
            return deviceSqliteHelper(snCode).ExecuteScalar(SQL_UDISK_SELECTFRAMEWORK, null).ToString();
        }

        /// <summary>
        ///  UDisk에서 MacAddress 문자열을 가지고 온다.
        /// </summary>
        public static string GetMacAddressFromUDisk(string snCode)
        {
            return deviceSqliteHelper(snCode).ExecuteScalar(SQL_UDISK_SELECTMACADDRESS, null).ToString();
        }

        /// <summary>
        /// UDisk에서 단말기 잠금 유무  문자열을 가지고 온다.
        /// </summary>
        public static string GetIsAutoLockFromUDisk(string snCode)
        {
            return deviceSqliteHelper(snCode).ExecuteScalar(SQL_UDISK_SELECTLOCK, null).ToString();
        }

        /// <summary>
        ///  UDisk에서 단말기 정보를 조회 하다.
        /// </summary>
        /// <param name="snCode">인증받을 단말기 SN코드</param>
        public static string GetDeviceIdFromUDisk(string snCode)
        {
            SQLiteParameter[] paramsLicence =
            {
                new SQLiteParameter("@SN",snCode) {DbType = System.Data.DbType.String},
            };
            // A null scalar becomes an empty string instead of being converted.
            object result = deviceSqliteHelper(snCode).ExecuteScalar(SQL_UDISK_SELECTDEVICEID, paramsLicence);
            if (result == null) return string.Empty;
            return result.ToString();
        }

        /// <summary>
        /// 관리 SQLite Device에 본체기기 정보를 업데이트한다.
        /// </summary>
        /// <param name="snCode">단말기 SN코드</param>
        /// <param name="name">Device명</param>
        /// <param name="version">프레임워크</param>
        /// <param name="bookCount">도서 수</param>
        /// <param name="createTime">추가시간</param>
        /// <param name="expireTime">만료시간</param>
        /// <param name="isActived">인증유무</param>
        public static bool UpdateDeviceToManager(string snCode, string name, string version, int bookCount, string createTime, string expireTime, int isActived)
        {
            // Checks whether the manager database already has a device row with this MachineId;
            // the update and insert branches treat the arguments differently.
            SQLiteParameter[] paramsLicence =
            {
                new SQLiteParameter("@MachineId",snCode) {DbType = System.Data.DbType.String},
            };

            string updateSql = string.Empty;
            List<SQLiteParameter> paramsUpdateLicence = new List<SQLiteParameter>();

            // Update branch: only supplied values are written, with empty strings and -1 meaning
            // "leave unchanged". Example: name "Tab", version "", bookCount 5, createTime "",
            // expireTime "", isActived -1 gives "update device set MachineName =
            // @MachineName,MaxBookCount=@MaxBookCount where MachineId=@MachineId;".
            if (Convert.ToInt32(managerSqliteHelper.ExecuteScalar(SQL_MANAGER_EXISTDEVICE, paramsLicence)) > 0)
            {
                if (name != string.Empty)
                {
                    updateSql += "MachineName = @MachineName,";
                    paramsUpdateLicence.Add(new SQLiteParameter("@MachineName", name) { DbType = System.Data.DbType.String });
                }
                if (version != string.Empty)
                {
                    updateSql += "Version=@Version,";
                    paramsUpdateLicence.Add(new SQLiteParameter("@Version", version) { DbType = System.Data.DbType.String });
                }
                if (bookCount > -1)
                {
                    updateSql += "MaxBookCount=@MaxBookCount,";
                    paramsUpdateLicence.Add(new SQLiteParameter("@MaxBookCount", bookCount) { DbType = System.Data.DbType.Int32 });
                }
                if (createTime != string.Empty)
                {
                    updateSql += "AuthorityTime=@AuthorityTime,";
                    paramsUpdateLicence.Add(new SQLiteParameter("@AuthorityTime", createTime) { DbType = System.Data.DbType.String });
                }
                if (expireTime != string.Empty)
                {
                    updateSql += "AuthorityEndTime=@AuthorityEndTime,";
                    paramsUpdateLicence.Add(new SQLiteParameter("@AuthorityEndTime", expireTime) { DbType = System.Data.DbType.String });
                }
                if (isActived > -1)
                {
                    updateSql += "IsActivated=@IsActivated,";
                    paramsUpdateLicence.Add(new SQLiteParameter("@IsActivated", isActived) { DbType = System.Data.DbType.Int32 });
                }
                // Drops the trailing comma left by the last appended assignment; every assignment
                // ends in a comma, so any non-empty updateSql is trimmed.
                if (updateSql.IndexOf(",") > 0)
                    updateSql = updateSql.Substring(0, updateSql.Length - 1);

                updateSql = SQL_MANAGER_UPDATEDEVICE + updateSql + " where MachineId=@MachineId;";
                // @MachineId is added after the optional parameters to bind the WHERE clause.
                paramsUpdateLicence.Add(new SQLiteParameter("@MachineId", snCode) { DbType = System.Data.DbType.String });

                // Succeeds only if at least one row was changed.
                return managerSqliteHelper.ExecuteNonQuery(updateSql, paramsUpdateLicence.ToArray()) > 0;
            }
            else
            {
                // Insert branch ignores name and uses snCode as MachineName, fixes MachineType at
                // 1 and maps any isActived other than 1 to 0. Here the -1 and empty-string markers
                // are stored as given.
                SQLiteParameter[] paramsInsertLicence =
                {
                    new SQLiteParameter("@MachineId",snCode) {DbType = System.Data.DbType.String},
                    new SQLiteParameter("@MachineName",snCode) {DbType = System.Data.DbType.String},
                    new SQLiteParameter("@MachineType",1) {DbType = System.Data.DbType.Int32},
                    new SQLiteParameter("@MaxBookCount",bookCount) {DbType = System.Data.DbType.String},
                    new SQLiteParameter("@AuthorityTime",createTime) {DbType = System.Data.DbType.String},
                    new SQLiteParameter("@AuthorityEndTime",expireTime) {DbType = System.Data.DbType.String},
                    new SQLiteParameter("@IsActivated",isActived == 1?1:0) {DbType = System.Data.DbType.String},
                    new SQLiteParameter("@Version",version) {DbType = System.Data.DbType.String},
                };

                return managerSqliteHelper.ExecuteNonQuery(SQL_MANAGER_INSERTINTODEVICE, paramsInsertLicence) > 0;
            }
        }

        /// <summary>
        ///  관리 SQLite DataBase에 해당 Device 인증번호로 인증대상을 조회한다.
        /// </summary>
        /// <param name="snCode">단말기 SN코드</param>
        /// <param name="key">Device.Key</param>
        /// <param name="value">Device.Value</param>
        private static int DeviceUpdateKeyValueToManager(string snCode, object key, object value)
        {
            // The two callers pass CurrentBookCount and MachineName as key. key is formatted into
            // the SQL as a column name, while value and MachineId are bound as parameters; @Value
            // gets no explicit DbType.
            SQLiteParameter[] paramsSelectDevice =
            {
                new SQLiteParameter("@Value",value),
                new SQLiteParameter("@MachineId",snCode) {DbType = System.Data.DbType.String},
            };
            string sqlForSelectDevice = string.Format(SQL_MANAGER_SELECTDEVICEWITHKEY, key);
            // The select returns whole rows, and the scalar is the first column of a matching row:
            // a value above zero returns -1 with no write. No match gives a null scalar, which
            // converts to 0 and falls through to the update.
            if (Convert.ToInt32(managerSqliteHelper.ExecuteScalar(sqlForSelectDevice, paramsSelectDevice)) > 0) return -1;
            SQLiteParameter[] paramsUpdateDevice =
            {
                new SQLiteParameter("@Value",value),
                new SQLiteParameter("@MachineId",snCode) {DbType = System.Data.DbType.String},
            };
            string sqlForUpdateDevice = string.Format(SQL_MANAGER_UPDATEDEVICEWITHKEY, key);
            // Returns the number of rows changed, so 0 means no device row has this MachineId.
            return managerSqliteHelper.ExecuteNonQuery(sqlForUpdateDevice, paramsUpdateDevice);
        }

        /// <summary>
        ///  UDisk 단말기 DeviceName을 관리 SQliteDeviceName에 업데이트한다.
        /// </summary>
        /// <param name="snCode">SN코드</param>
        /// <param name="newName">새로운 DeviceName</param>
        public static int UpdateDeviceNameToManager(string snCode, string newName)
        {
            // Returns -1 when the lookup matches, otherwise the rows updated in the manager
            // database.
            return DeviceUpdateKeyValueToManager(snCode, "MachineName", newName);
        }
        
        #region SQL

        #region UDISK의 SQL
        /// <summary>
        /// No WHERE clause: every row of epl_initialization is updated, and isActived is written as
        /// the literal 1.
        /// </summary>
        private static string SQL_UDISK_ACTIVE = @"update epl_initialization set SN=@SN,isActived=1,activeTime=@activeTime,endTime=@endTime,maxDownloadNum=@maxDownloadNum";

        /// <summary>
        /// Also sets isPreview=1, which the two framework updates below reset to 0.
        /// </summary>
        private static string SQL_UDISK_UNACTIVE = @"update epl_initialization set SN=@SN,isActived=0,activeTime=@activeTime,endTime=@endTime,maxDownloadNum=@maxDownloadNum,isPreview=1";

        private static string SQL_UDISK_UPDATEFRAMEWORK = @"update epl_initialization set framework=@framework,deviceId=@deviceId,lastUpdateTime=@lastUpdateTime,isPreview=0;";

        private static string SQL_UDISK_UPDATEFRAMEWORKVERSION = @"update epl_initialization set SN=@SN,framework=@framework,lastUpdateTime=@lastUpdateTime,isPreview=0;";

        /// <summary>
        /// Each framework update appends a new epl_framework row instead of replacing one.
        /// </summary>
        private static string SQL_UDISK_INSERTINTOFRAMEWORK =
        @"insert into epl_framework (framework,updateTime,remark)values(@framework,@updateTime,@remark);";

        private static string SQL_UDISK_CHAECKACTIVE = "select count(1) from epl_initialization where isActived=1";

        private static string SQL_UDISK_SELECTCOUNTOFBOOKS = "select count(1) from epl_books;";

        private static string SQL_UDISK_SELECTFRAMEWORK = "select framework from epl_initialization";

        private static string SQL_UDISK_SELECTMACADDRESS = "select macAddress from epl_initialization";

        private static string SQL_UDISK_SELECTLOCK = "select isAutoLock from epl_initialization";

        /// <summary>
        /// The only device-side query here that filters by SN.
        /// </summary>
        private static string SQL_UDISK_SELECTDEVICEID = "select deviceId from epl_initialization where SN=@SN";
        #endregion

        #region EDITIONMANAGER의 SQL
        private static string SQL_MANAGER_EXISTDEVICE = "select count(1) from device where MachineId=@MachineId";

        private static string SQL_MANAGER_UPDATEDEVICE = "update device set ";

        private static string SQL_MANAGER_INSERTINTODEVICE = @"INSERT INTO device(MachineId,MachineName,MachineType,Version,MaxBookCount,AuthorityTime,AuthorityEndTime,IsActivated) Values(@MachineId,@MachineName,@MachineType,@Version,@MaxBookCount,@AuthorityTime,@AuthorityEndTime,@IsActivated);";

        /// <summary>
        /// {0} is replaced by a column name through string.Format before execution;
        /// SQL_MANAGER_UPDATEDEVICEWITHKEY follows the same pattern.
        /// </summary>
        private static string SQL_MANAGER_SELECTDEVICEWITHKEY = "select * from device where {0}=@Value and MachineId=@MachineId;";

        private static string SQL_MANAGER_UPDATEDEVICEWITHKEY = "Update device set {0}=@Value where MachineId=@MachineId;";

        #endregion
      
        #endregion
    }
}
