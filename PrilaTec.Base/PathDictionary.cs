/*
 * Builds file paths under the application base directory for the main database, per-device
 * database copies, downloaded image files and book files. Every builder except DISKFILEPATH first
 * calls CheckDirIsExist for its folder, so merely asking for a path can create a directory.
 * DISKFILEPATH only formats a relative path and touches nothing on disk.
 */
namespace PrilaTec.Base
{
    using System;

    public class PathDictionary
    {
        /// <summary>
        /// Public and not readonly, so any code can change it at run time. DISKFILEPATH writes its
        /// own literal prefix, so changing this field does not change what DISKFILEPATH returns.
        /// </summary>
        public  static  string DISKBOOKSPATH= @"Book\";
        /// <summary>
        /// 数据库地址
        /// </summary>
        public static string DBNAME()
        {
            // Creating the folder first means a caller can open or create the database file at the
            // returned path straight away.
            CheckDirIsExist("db");
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db/pelrazo.db") ;
        }

        /// <summary>
        /// One database copy per device under temp, named by serial, so "A1" gives
        /// "temp/A1pelrazo.db". An empty serial gives the plain name.
        /// </summary>
        public static string DEVICEDBNAME(string snCode)
        {
            CheckDirIsExist("temp");
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("temp/{0}pelrazo.db",snCode));
        }

        public static string ISOPATH(string version)
        {
            CheckDirIsExist("downloads");
            // The version is inserted verbatim with no separator, so "2" gives
            // downloads/uellapiclib2.iso.
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("downloads/uellapiclib{0}.iso", version));
        }

        private static void CheckDirIsExist(string dirName)
        {
            // Joins by plain concatenation, so it depends on BaseDirectory ending with a directory
            // separator. CreateDirectory also makes missing parents, so a nested name like
            // temp/course is built in a single call.
            string path = System.Threading.Thread.GetDomain().BaseDirectory + dirName;
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
        }
        public static string ISOREPAIRPATH(string version)
        {
            CheckDirIsExist("downloads");
            // The extra _com_ part keeps the repair image apart from the ISOPATH image, so both
            // files for one version can exist side by side.
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("downloads/uellapiclib_com_{0}.iso", version));
        }
        /// <summary>
        /// 图书原路径
        /// </summary>
        public static string SOURCEBOOKPATH(string fileName)
        {
            CheckDirIsExist("Book");
            // An empty fileName returns the Book folder itself rather than a file path.
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("Book/{0}", fileName));
        }

        public static string COURSEBOOKPATH(string fileName)
        {
            CheckDirIsExist("temp/course");
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("temp/course/{0}", fileName));
        }

        public static string FILEPATH(string fileName)
        {
            CheckDirIsExist("temp/Book");
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("temp/Book/{0}", fileName));

        }

        /// <summary>
        /// Udisk原路径
        /// </summary>
        public static string DISKFILEPATH(string fileName)
        {
            // Relative and hard-coded with a backslash, with no base directory and no folder
            // check, unlike the other builders.
            return string.Format(@"Book\{0}", fileName);

        }


    }
}
