using System;
using System.IO;
using System.Linq;

namespace PrilaTec.Utility
{
    /// <summary>
    /// File and folder helpers; sizes of folders and disks are given in GB.
    /// </summary>
    public class IOHelper
    {
        /// <summary>
        /// Deletes every file and folder inside dir, keeping dir itself.
        /// </summary>
        public static void ClearDirectory(string dir)
        {
            if (!Directory.Exists(dir)) return;
            foreach (string file in Directory.GetFiles(dir))
            {
                DeleteFile(file);
            }
            foreach (string sub in Directory.GetDirectories(dir))
            {
                Directory.Delete(sub, true);
            }
        }

        public static void DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path)) File.Delete(path);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("IOHelper", "DeleteFile", ex.Message);
            }
        }

        /// <summary>
        /// Bytes of the file, 0 when it is missing.
        /// </summary>
        public static long GetFileLength(string path)
        {
            return File.Exists(path) ? new FileInfo(path).Length : 0;
        }

        public static double GetDirectoryTotalSize(string dir)
        {
            if (!Directory.Exists(dir)) return 0;
            long bytes = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Sum(file => new FileInfo(file).Length);
            return bytes / Math.Pow(1024, 3);
        }

        /// <summary>
        /// Free space of the drive that holds dir.
        /// </summary>
        public static double GetDiskFreeSize(string dir)
        {
            string root = Path.GetPathRoot(Path.GetFullPath(dir));
            return new DriveInfo(root).AvailableFreeSpace / Math.Pow(1024, 3);
        }
    }
}
