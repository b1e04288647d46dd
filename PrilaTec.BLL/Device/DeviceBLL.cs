/*
 * Static pass-throughs to DeviceDAL for a device's USB disk and the device manager database, keyed
 * by serial code. They activate and deactivate the disk, write framework and version data, keep
 * the stored book count, and read back framework, MAC address, auto-lock flag and device id. Each
 * method returns the data layer's result unchanged.
 */
using System;

namespace PrilaTec.BLL.Device
{
    public class DeviceBLL
    {

        /// <summary>
        /// Activation takes real DateTime values, whereas UpdateDeviceToManager takes its times as
        /// strings.
        /// </summary>
        public static bool ActiveUDisk(string snCode, int isActived, DateTime createTime, DateTime expireTime, int maxDownloadNum)
        {
            return PrilaTec.DAL.Device.DeviceDAL.ActiveUDisk(snCode, isActived, createTime,expireTime, maxDownloadNum);
        }

        public static bool UNActiveUDisk(string snCode)
        {
            return PrilaTec.DAL.Device.DeviceDAL.UNActiveUDisk(snCode);
        }


        /// <summary>
        /// versionResource and framework are written together; the method below updates the
        /// framework version alone.
        /// </summary>
        public static bool UpdateFrameworkToUDisk(string snCode,string versionResource, string framework)
        {
            return PrilaTec.DAL.Device.DeviceDAL.UpdateFrameworkToUDisk(snCode, versionResource, framework);
        }

        public static bool UpdateFrameworkVersionToUDisk(string snCode,string framework)
        {
            return PrilaTec.DAL.Device.DeviceDAL.UpdateFrameworkVersionToUDisk(snCode, framework);
        }

        public static bool CheckActiveToUDisk(string snCode)
        {
            return PrilaTec.DAL.Device.DeviceDAL.CheckActiveToUDisk(snCode);
        }

        /// <summary>
        /// The int returned is whatever the data layer reports for the count update.
        /// </summary>
        public static int UpdateDeviceBookCountToUDisk(string snCode)
        {
            return PrilaTec.DAL.Device.DeviceDAL.UpdateDeviceBookCountToUDisk(snCode);
        }

        /// <summary>
        /// Reads the stored book count back from the disk for the given serial code.
        /// </summary>
        public static int GetDeviceBookCountFromUDisk(string snCode)
        {
           return PrilaTec.DAL.Device.DeviceDAL.GetDeviceBookCountFromUDisk(snCode);
        }

        public static string GetFrameworkFromUDisk(string snCode)
        {
             return PrilaTec.DAL.Device.DeviceDAL.GetFrameworkFromUDisk(snCode);
        }


        public static string GetMacAddressFromUDisk(string snCode)
        {
            return PrilaTec.DAL.Device.DeviceDAL.GetMacAddressFromUDisk(snCode);
        }

        /// <summary>
        /// The auto-lock value comes back as a string, matching the string UpdateMDToLock accepts.
        /// </summary>
        public static string GetIsAutoLockFromUDisk(string snCode)
        {
            return PrilaTec.DAL.Device.DeviceDAL.GetIsAutoLockFromUDisk(snCode);
        }
        public static string GetDeviceIdFromUDisk(string snCode)
        {
            return PrilaTec.DAL.Device.DeviceDAL.GetDeviceIdFromUDisk(snCode);
        }

        /// <summary>
        /// 更新设备到设备管理数据库。如果设备存在，则覆盖。不存在则新增。
        /// </summary>
        /// <param name="snCode">设备SN码</param>
        /// <param name="name">设备名称</param>
        /// <param name="version">资源版本</param>
        /// <param name="bookCount">书本总数</param>
        /// <param name="createTime">创建时间</param>
        /// <param name="expireTime">过期时间</param>
        /// <param name="isActived">是否激活</param>
        public static bool UpdateDeviceToManager(string snCode, string name, string version, int bookCount, string createTime, string expireTime, int isActived)
        {
            // Arguments are forwarded in the same order; createTime and expireTime stay strings,
            // so their format is the caller's concern.
            return PrilaTec.DAL.Device.DeviceDAL.UpdateDeviceToManager(snCode, name, version, bookCount, createTime, expireTime, isActived);
        }

        /// <summary>
        /// Returns the data layer's int result rather than a bool.
        /// </summary>
        public static int UpdateDeviceNameToManager(string snCode, string newName)
        {
            return PrilaTec.DAL.Device.DeviceDAL.UpdateDeviceNameToManager(snCode, newName);
        }
    }
}
