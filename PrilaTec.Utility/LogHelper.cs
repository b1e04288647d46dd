using System;
using System.IO;

namespace PrilaTec.Utility
{
    /// <summary>
    /// Writes error lines to log/yyyyMMdd.log under the program folder.
    /// </summary>
    public class LogHelper
    {
        private static readonly object locker = new object();

        /// <summary>
        /// Appends one dated line naming the class and method; a failure to write is ignored.
        /// </summary>
        public static void WriteErrToFile(string className, string method, string text)
        {
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                Directory.CreateDirectory(dir);
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}.{2}: {3}{4}", DateTime.Now, className, method, text, Environment.NewLine);
                lock (locker)
                {
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"), line);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
