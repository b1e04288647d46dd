/*
 * Issues and checks device licences on top of CalsazaDLLMethod, staging the licence and database
 * files per serial under a temp folder. CheckActiveState copies the database out of the hidden
 * partition, and the licence too if present, then asks the native library for the state, which
 * maps to ActivateEnum. ActivateDevice generates a licence with the native library and writes it
 * into the hidden partition, while the DB and ISO methods push data to the device. Each method
 * resolves its drive letter from the last device scan.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace PrilaTec.DLLControls
{
    public class CalsazaLicence
    {
        /// <summary>
        /// The values mirror the integers returned by the native state check. GetActivateState
        /// casts them directly, so an unlisted integer becomes an unnamed enum value.
        /// </summary>
        public enum ActivateEnum
        {
            未激活 = 0,
            已激活 = 1,
            快过期 = 2,
            已过期 = 3,
            设备异常 = 4,
            操作异常 = 5
        }
        /// <summary>
        /// 授权书名称
        /// </summary>
        public const string LICNAME = "calsaza.dat";
        /// <summary>
        /// 倒计时名称
        /// </summary>
        public const string LICNAMETEMP = "ellatemp.dat";
        /// <summary>
        /// 数据库名称
        /// </summary>
        public const string DBNAME = "pelrazo.db";
        /// <summary>
        /// 隐藏分区授权书
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        private static string GetLicence(string snCode)
        {
            // Prefixing the serial gives each device its own staged file, the serial followed by
            // calsaza.dat under .\temp.
            return string.Format(@".\temp\{0}{1}", snCode, LICNAME);
        }

        private static string GetDB(string snCode)
        {
            return string.Format(@".\temp\{0}{1}", snCode, DBNAME);
        }

        public static ActivateEnum GetActivateState(string snCode)
        {
            string licpath = GetLicence(snCode);
            // Goes through CalsazaDLLMethod.GetActivateState, which also writes the staged licence
            // back into the hidden partition.
            return (ActivateEnum)CalsazaDLLMethod.GetActivateState(DateTime.Now, licpath, snCode);
        }

        #region 激活咿啦宝盒

        /// <summary>
        /// 给咿啦宝盒签发授权书
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static ActivateEnum ActivateDevice(string startTime, string endTime, string snCode, CalsazaDLLMethod.CallBack callback = null)
        {
            // Must match the file InitAuth writes, calsaza.dat in the base directory; this relative
            // path only agrees when the working directory is that directory.
            string licpath = string.Format("./{0}", LICNAME);
            char c = CalsazaDLLMethod.GetDiskBySnCode(snCode);
            // Parsed with the current culture; a string that does not parse throws out of this
            // method, which has no try block.
            DateTime sTime = Convert.ToDateTime(startTime);
            DateTime eTime = Convert.ToDateTime(endTime);
            // Activation state 1 is passed, and a native result of 0 is the only success.
            int result = CalsazaDLLMethod.InitAuth(sTime, eTime, 1, snCode);
            if (result == 0)
            {
                var success = CalsazaDLLMethod.WriteDataToHidden(licpath, LICNAME, c);
                // Returns 已激活 only when the licence is both generated and written to the device;
                // any other outcome is 操作异常.
                if (success) return ActivateEnum.已激活;
            }
            return ActivateEnum.操作异常;
        }

        /// <summary>
        /// 检测激活状态
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static ActivateEnum CheckActiveState(char disk, string snCode)
        {
            // The temp folder under the base directory is created before any file is copied into
            // it.
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "temp"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "temp");
            }
            // The database is copied out whether or not a licence exists, and the result of the
            // copy is ignored.
            CalsazaDLLMethod.ReadDataFromHidden(GetDB(snCode), DBNAME, disk);
            // Without the licence file on the device the state is 未激活, and no native check runs.
            if (CalsazaDLLMethod.CheckFileExist(LICNAME, disk))
            {
                CalsazaDLLMethod.ReadDataFromHidden(GetLicence(snCode), LICNAME, disk);
                return GetActivateState(snCode);
            }

            else
            {
                return ActivateEnum.未激活;
            }
        }


        /// <summary>
        /// 检测激活状态2
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static async void CheckActiveState2(char disk, string snCode)
        {
            // Runs the same steps as CheckActiveState on a thread-pool thread.
            await Task.Run(() =>
            {
                if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "temp"))
                {
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "temp");
                }
                CalsazaDLLMethod.ReadDataFromHidden(GetDB(snCode), DBNAME, disk);
                if (CalsazaDLLMethod.CheckFileExist(LICNAME, disk))
                {
                    CalsazaDLLMethod.ReadDataFromHidden(GetLicence(snCode), LICNAME, disk);
                    return GetActivateState(snCode);
                }

                else
                {
                    return ActivateEnum.未激活;
                }

            });

        }

        /// <summary>
        /// 更新数据库到设备
        /// </summary>
        /// <returns></returns>
        public static bool UpdateDBToUDisk(string snCode)
        {
            char c = CalsazaDLLMethod.GetDiskBySnCode(snCode);
            // Writes the staged database for this serial into the hidden partition, replacing it
            // on the device.
            return CalsazaDLLMethod.WriteDataToHidden(GetDB(snCode), DBNAME, c);
        }
        /// <summary>
        /// 监测数据库在设备中是否存在
        /// </summary>
        /// <param name="snCode"></param>
        public static void RecDBToUDisk(string snCode)
        {
            char c = CalsazaDLLMethod.GetDiskBySnCode(snCode);
            // Writes the database only when the device lacks it, so an existing copy on the device
            // is left unchanged.
            if (!CalsazaDLLMethod.CheckFileExist(DBNAME, c))
                CalsazaDLLMethod.WriteDataToHidden(GetDB(snCode), DBNAME, c);
        }

        /// <summary>
        /// 将图书或资料签发到设备
        /// </summary>
        /// <returns></returns>
        public static bool UpdateISOToUDisk(string snCode, string path)
        {
            char c = CalsazaDLLMethod.GetDiskBySnCode(snCode);
            // Writes the given path to the device's CD-ROM area, not to the hidden partition.
            return CalsazaDLLMethod.WriteToCDROM(path, c);
        }
        #endregion
    }
}
