/*
 * Wraps two native libraries: one that issues and checks licence files, and one that lists drive
 * letters, reads device serials and moves files into or out of a device's hidden partition or its
 * CD-ROM area. GetRemoveableDisk scans the drive letters, keeps the drives whose serial is 13 or
 * 14 characters long, and stores them in the static ELLADISKLIST. Every method that takes a serial
 * gets its drive letter through GetDiskBySnCode from that list, so a scan must run before any of
 * them. Most wrappers catch exceptions, log the stack trace and return null, an empty string, '0',
 * false or 0 instead of throwing. Licence dates cross to native code as yyyyMMdd integers.
 */
using PrilaTec.Base;
using PrilaTec.Models;
using PrilaTec.Models.Disk;
using PrilaTec.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace PrilaTec.DLLControls
{
    /// <summary>
    /// 咿啦宝盒方法
    /// </summary>
    public class CalsazaDLLMethod
    {
        /// <summary>
        /// 本地磁盘
        /// </summary>
        private static List<CalsazaDisk> ELLADISKLIST;
        #region DLL 引用

        /// <summary>
        /// Each library is loaded on the first call to one of its imports. If the file cannot be
        /// loaded, that call throws, and wrappers with a try block log it and return their failure
        /// value.
        /// </summary>
        private const string AuthDLL = "lib/CalsazaAuth.dll";
        private const string UDISKDLL = "lib/CalsazaDiskDLL.dll";

        /// <summary>
        /// The licence library is imported with Cdecl and the disk library with StdCall; each must
        /// match how the native function was exported, or the stack is left unbalanced. Strings go
        /// as StringBuilder buffers, marshalled with the default ANSI character set, as are the
        /// char drive letters.
        /// </summary>
        [DllImport(AuthDLL, CallingConvention = CallingConvention.Cdecl)]
        private extern static int initAuth(int startTime, int endTime, int activateState, StringBuilder snNumber, StringBuilder filePath);

        [DllImport(AuthDLL, CallingConvention = CallingConvention.Cdecl)]
        private extern static int getCountDownTheDays(int currentTime, StringBuilder filePath);

        [DllImport(AuthDLL, CallingConvention = CallingConvention.Cdecl)]
        private extern static int getActivateState(int currentTime, StringBuilder filePath);

        /// <summary>
        /// Fills the buffer with drive letters and returns how many it wrote; GetLocalDisk reads
        /// exactly that many characters from the buffer.
        /// </summary>
        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static int CALSAZA_GetDiskLetters(StringBuilder str);

        /// <summary>
        /// The caller passes a buffer of 14 characters, the longest serial; the native side writes
        /// the serial into it.
        /// </summary>
        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static bool CALSAZA_GetSerialNumber(char cDiskLetter, StringBuilder SN);

        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static bool CALSAZA_WriteDataToHidden(char cDiskLetter, StringBuilder filePathName, StringBuilder fileName);

        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static bool CALSAZA_ReadDataFromHidden(char cDiskLetter, StringBuilder filePathName, StringBuilder fileName);

        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static bool CALSAZA_DeleteDataInHidden(char cDiskLetter, StringBuilder szFileName);

        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static bool CALSAZA_FSCheckFileExist(char cDiskLetter, StringBuilder szFileName);

        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static bool CALSAZA_WriteToCDROM(char cDiskLetter, StringBuilder filePathName);

        /// <summary>
        /// GetOccupiedResvAreaSize treats this value as bytes, dividing it by 1024 cubed.
        /// </summary>
        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static long CALSAZA_FSGetTotalFreeSize(char cDiskLetter);

        /// <summary>
        /// GetDiskCurrentResvAreaSize and GetOccupiedResvAreaSize both divide this float by 1024
        /// before using it.
        /// </summary>
        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static float CALSAZA_DoGetDiskCurrentResvAreaSize(char cDiskLetter);

        [DllImport(UDISKDLL, CallingConvention = CallingConvention.StdCall)]
        private extern static bool CALSAZA_FSInit(char cDiskLetter);
        #endregion

        #region 磁盘

        /// <summary>
        /// 获取本机磁盘
        /// </summary>
        /// <returns></returns>
        private static List<char> GetLocalDisk()
        {
            try
            {
                List<char> chars = new List<char>();
                StringBuilder Buffer = new StringBuilder(26);
                // The return value is taken as the count of letters written, and each letter is
                // copied one character at a time. If this method returns null from its catch,
                // GetRemoveableDisk fails on disks.Count and returns null itself.
                int length = CALSAZA_GetDiskLetters(Buffer);
                for (int i = 0; i < length; i++)
                {
                    chars.Add(Buffer[i]);
                }
                return chars;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "GetLocalDisk", ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 获取磁盘SN
        /// </summary>
        /// <param name="disk"></param>
        /// <returns></returns>
        public static string GetSerialNumber(char disk)
        {
            try
            {
                // The native bool result is ignored, so a buffer the native side leaves unwritten
                // comes back as an empty string. An exception, such as a library that fails to
                // load, also yields an empty string.
                StringBuilder SN = new StringBuilder(14);
                CALSAZA_GetSerialNumber(disk, SN);
                return SN.ToString();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "GetSerialNumber", ex.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取咿啦宝盒
        /// </summary>
        /// <returns></returns>
        public static List<CalsazaDisk> GetRemoveableDisk()
        {
            try
            {
                // If GetLocalDisk returned null, disks.Count throws and the catch returns null,
                // leaving ELLADISKLIST as it was.
                var disks = GetLocalDisk();
                List<CalsazaDisk> calsazaDisks = new List<CalsazaDisk>();
                for (int i = 0; i < disks.Count; i++)
                {
                    CalsazaDisk disk = new CalsazaDisk();
                    disk.SN = GetSerialNumber(disks[i]);
                    // Only drives whose serial is 13 or 14 characters count as devices. For
                    // example, a drive that yields an empty serial has length 0 and is skipped.
                    // Every accepted drive gets Type CDFS.
                    if (disk.SN.Length == 13 || disk.SN.Length == 14)
                    {
                        disk.Disk = disks[i];
                        disk.Type = "CDFS";
                        calsazaDisks.Add(disk);
                    }
                }
                // Replaces the shared lookup list that every serial-based method reads. The
                // listener also keeps this same list object as its CurrDisk.
                ELLADISKLIST = calsazaDisks;
                return calsazaDisks;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "GetRemoveableDisk", ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 根据SN获取对应的磁盘
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static char GetDiskBySnCode(string snCode)
        {
            try
            {
                // Returns the first disk whose SN is equal as a string. Before any scan
                // ELLADISKLIST is null, so Find throws and the catch returns '0', the same value
                // as for a serial that is not in the list.
                var disk = ELLADISKLIST.Find(item => item.SN == snCode);
                if (disk != null) return disk.Disk;
                return '0';
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "GetDiskBySnCode", ex.StackTrace);
                return '0';
            }
        }

        /// <summary>
        /// 根据SN初始化 咿啦宝盒
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static bool InitDiskBySnCode(string snCode)
        {
            // No try block: a serial not found in the last scan passes '0' on unchanged, and an
            // exception from the native call propagates to the caller.
            char c = CalsazaDLLMethod.GetDiskBySnCode(snCode);
            return CalsazaDLLMethod.CALSAZA_FSInit(c);
        }
        /// <summary>
        /// 写入光盘
        /// </summary>
        /// <param name="path"></param>
        /// <param name="disk"></param>
        /// <returns></returns>
        public static bool WriteToCDROM(string path, char disk)
        {
            try
            {
                // The path is copied into a StringBuilder so it marshals as a native string
                // buffer.
                StringBuilder filePathName = new StringBuilder(path);
                return CALSAZA_WriteToCDROM(disk, filePathName);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "WriteToCDROM", ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 写入隐藏分区
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <param name="disk"></param>
        /// <returns></returns>
        public static bool WriteDataToHidden(string path, string fileName, char disk)
        {
            try
            {
                StringBuilder filePathName = new StringBuilder(path);
                StringBuilder fileNames = new StringBuilder(fileName);
                // Returns the native result directly; a library that fails to load is logged and
                // reported as false.
                return CALSAZA_WriteDataToHidden(disk, filePathName, fileNames);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "WriteDataToHidden", ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 写入隐藏分区
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static bool WriteDataToHidden(string path, string fileName, string snCode)
        {
            // Resolves the letter from the last scan, then goes through the char overload, which
            // has the try/catch.
            char c = GetDiskBySnCode(snCode);
            return WriteDataToHidden(path, fileName, c);
        }
        /// <summary>
        /// 写入书籍或图片至隐藏分区
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static bool WriteBookOrPNGToHidden(string fileName, string snCode)
        {
            // The source is the book path and the destination is the device-side path, both built
            // by PathDictionary from the same file name.
            var path = PathDictionary.SOURCEBOOKPATH(fileName);
            var file = PathDictionary.DISKFILEPATH(fileName);
            return WriteDataToHidden(path, file, snCode);
        }
        /// <summary>
        /// 写入书籍数据至隐藏分区
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static bool WriteDBToHidden(string fileName, string snCode)
        {
            var path = PathDictionary.SOURCEBOOKPATH(fileName);
            // Unlike WriteBookOrPNGToHidden, the name used inside the hidden partition is the bare
            // file name, not a DISKFILEPATH path.
            var file = fileName;
            return WriteDataToHidden(path, file, snCode);
        }
        /// <summary>
        /// 写入无纸化课本或图片至隐藏分区
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static bool WriteCourseBookOrPNGToHidden(string fileName, string snCode)
        {
            // Same steps as WriteBookOrPNGToHidden, but the source comes from COURSEBOOKPATH.
            var path = PathDictionary.COURSEBOOKPATH(fileName);
            var file = PathDictionary.DISKFILEPATH(fileName);
            return WriteDataToHidden(path, file, snCode);
        }
        /// <summary>
        /// 删除隐藏分区的数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static bool DeleteBookOrPNGToHidden(string fileName, string snCode)
        {
            try
            {
                // Deletes by the DISKFILEPATH name, the same one the book and course-book write
                // methods use, so it removes what they stored.
                string file = PathDictionary.DISKFILEPATH(fileName);
                StringBuilder szFileName = new StringBuilder(file);
                char c = CalsazaDLLMethod.GetDiskBySnCode(snCode);
                return CalsazaDLLMethod.CALSAZA_DeleteDataInHidden(c, szFileName);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "DeleteBookOrPNGToHidden", ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 根据SN监测文件是否存在
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sncode"></param>
        /// <returns></returns>
        public static bool CheckFileExistBySncode(string fileName, string sncode)
        {
            // Lookup failures are already caught inside GetDiskBySnCode, but there is no try block
            // here, so an exception from the native call propagates.
            char c = CalsazaDLLMethod.GetDiskBySnCode(sncode);
            StringBuilder szFileName = new StringBuilder(fileName);
            return CalsazaDLLMethod.CALSAZA_FSCheckFileExist(c, szFileName);
        }

        /// <summary>
        /// 根据磁盘监测文件是否存在
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="disk"></param>
        /// <returns></returns>
        public static bool CheckFileExist(string fileName, char disk)
        {
            // Same as CheckFileExistBySncode, but takes a known drive letter. CalsazaLicence calls
            // it with bare file names such as the licence and database names.
            StringBuilder szFileName = new StringBuilder(fileName);
            return CalsazaDLLMethod.CALSAZA_FSCheckFileExist(disk, szFileName);
        }
        /// <summary>
        /// 根据SN获取磁盘大小
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static long GetDiskFreeSize(string snCode)
        {
            try
            {
                // An exception is logged and reported as 0 free bytes.
                char c = CalsazaDLLMethod.GetDiskBySnCode(snCode);
                return CALSAZA_FSGetTotalFreeSize(c);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "GetDiskFreeSize", ex.StackTrace);
                return 0;
            }
        }
        /// <summary>
        /// 获取咿啦宝盒的隐藏分区大小、单位GB
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static double GetDiskCurrentResvAreaSize(string snCode)
        {
            try
            {
                char c = CalsazaDLLMethod.GetDiskBySnCode(snCode);
                // The float is divided by 1024, then rounded to two places by formatting as 0.00
                // and parsing back under the same culture. For example, 30720 gives 30.00 and
                // 1536.5 gives 1.50.
                double size = CALSAZA_DoGetDiskCurrentResvAreaSize(c) / 1024;
                return Convert.ToDouble(size.ToString("0.00"));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "GetDiskCurrentResvAreaSize", ex.StackTrace);
                return 0;
            }
        }
        /// <summary>
        /// 获取咿啦宝盒隐藏分区已占用大小、单位MB
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static double GetOccupiedResvAreaSize(string snCode)
        {
            try
            {
                char c = CalsazaDLLMethod.GetDiskBySnCode(snCode);
                // Capacity uses the same divide-by-1024 as GetDiskCurrentResvAreaSize, free space
                // is divided by 1024 cubed, and the difference is rounded to two places. Example:
                // a native size of 30720 gives 30, free bytes of 10737418240 give 10, and the
                // result is 20.00.
                double bigsize = CALSAZA_DoGetDiskCurrentResvAreaSize(c) / 1024;
                long sizex = CALSAZA_FSGetTotalFreeSize(c);
                double freesize = Convert.ToDouble(sizex) / Math.Pow(1024, 3);
                double GB = bigsize - freesize;
                return Convert.ToDouble(GB.ToString("0.00"));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "GetOccupiedResvAreaSize", ex.StackTrace);
                return 0;
            }
        }
        /// <summary>
        /// 从隐藏分区读取文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <param name="disk"></param>
        /// <returns></returns>
        public static bool ReadDataFromHidden(string path, string fileName, char disk)
        {
            try
            {
                StringBuilder filePathName = new StringBuilder(path);
                StringBuilder fileNames = new StringBuilder(fileName);
                // CheckActiveState calls this with a temp path and a device file name, then reads
                // the file at that temp path, so the device file is copied out to the path.
                return CALSAZA_ReadDataFromHidden(disk, filePathName, fileNames);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "ReadDataFromHidden", ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 从隐藏分区读取文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static bool ReadDataFromHidden(string fileName, string snCode)
        {
            try
            {
                // Builds the local path with PathDictionary.FILEPATH and the device name with
                // DISKFILEPATH, the same naming as the book write methods.
                char c = GetDiskBySnCode(snCode);
                var path = PathDictionary.FILEPATH(fileName);
                var file = PathDictionary.DISKFILEPATH(fileName);
                return ReadDataFromHidden(path, file, c);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "ReadDataFromHidden", ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 删除隐藏分区中的文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="disk"></param>
        /// <returns></returns>
        public static bool DeleteDataInHidden(string fileName, char disk)
        {
            try
            {
                StringBuilder szFileName = new StringBuilder(fileName);
                // A single native call with one name; what that name covers inside the partition
                // is decided on the native side.
                return CALSAZA_DeleteDataInHidden(disk, szFileName);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("CalsazaDLLMethod", "DeleteDataInHidden", ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 清空隐藏分区所有书籍电子文件
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static bool ClearUDiskBooks(string snCode)
        {
            char c = GetDiskBySnCode(snCode);
            // Passes PathDictionary.DISKBOOKSPATH as the one name to delete on the device found
            // for the serial.
            return DeleteDataInHidden(PathDictionary.DISKBOOKSPATH, c);
        }
        #endregion

        #region ella授权文件

        /// <summary>
        /// calsaza 初始化授权书
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="activateState"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public static int InitAuth(DateTime startTime, DateTime endTime, int activateState, string sn)
        {
            // The licence is always generated as calsaza.dat in the application directory, whatever
            // serial is given.
            StringBuilder filePath = new StringBuilder(AppDomain.CurrentDomain.BaseDirectory + "/calsaza.dat");
            StringBuilder snNumber = new StringBuilder(sn);
            // Each date becomes its yyyyMMdd digits read as one integer, so later dates give
            // larger numbers and the time of day is dropped.
            int start = Convert.ToInt32(startTime.ToString("yyyyMMdd"));
            int end = Convert.ToInt32(endTime.ToString("yyyyMMdd"));
            // The native status is returned unchanged; ActivateDevice treats 0 as success. There
            // is no try block, so an exception from the native call propagates.
            return CalsazaDLLMethod.initAuth(start, end, activateState, snNumber, filePath);
        }

        /// <summary>
        /// calsaza 倒计天数
        /// </summary>
        /// <param name="currTime"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static int GetCountDownTheDays(DateTime currTime, string filePath)
        {
            // The native side gets the current day as a yyyyMMdd integer plus the licence file
            // path, and its day count is returned unchanged.
            int time = Convert.ToInt32(currTime.ToString("yyyyMMdd"));
            StringBuilder filePaths = new StringBuilder(filePath);
            int day = CalsazaDLLMethod.getCountDownTheDays(time, filePaths);
            return day;
        }

        /// <summary>
        /// calsaza 获取激活状态
        /// </summary>
        /// <param name="currTime"></param>
        /// <param name="filePath"></param>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static int GetActivateState(DateTime currTime, string filePath, string snCode)
        {
            // The drive letter is looked up first but is used only by the two writes that follow
            // the native check.
            char c = GetDiskBySnCode(snCode);
            int time = Convert.ToInt32(currTime.ToString("yyyyMMdd"));
            StringBuilder filePaths = new StringBuilder(filePath);
            int state = CalsazaDLLMethod.getActivateState(time, filePaths);
            // After the state is read, the file at filePath is written into the hidden partition
            // under both licence file names. The write results are ignored, and the value returned
            // is the state read before them.
            WriteDataToHidden(filePath, "calsaza.dat", c);
            WriteDataToHidden(filePath, "ellatemp.dat", c);
            return state;
        }

        #endregion

        /// <summary>
        /// Type of the optional callback parameter of CalsazaLicence.ActivateDevice, taking a done
        /// flag and a progress value.
        /// </summary>
        public delegate void CallBack(bool isDone, int progress);
    }
}
