using System;
using System.IO;
using PrilaTec.Base;
using PrilaTec.BLL.DB;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Gives each test a new manager database, made from the shipped script as the program makes it.
    /// </summary>
    public static class ManagerDb
    {
        public const string Script = "db/manager.sql";

        public static void Fresh()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.Delete(PathDictionary.DBNAME());
            foreach (string dir in new[] { "Book", "temp" })
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
            if (!DBInitBLL.InitManagerDB(Script)) throw new InvalidOperationException("manager database not made");
        }
    }
}
