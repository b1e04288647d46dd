/*
 * Extends SQLiteHelper for one device database file. Each write is paired with
 * CalsazaLicence.UpdateDBToUDisk for the same SN, whose result is returned only when the write
 * passes.
 */
using PrilaTec.DLLControls;
using PrilaTec.Utility;
using System.Collections;
using System.Data.SQLite;

namespace PrilaTec.DAL
{
    public class SqliteHelperJustForUDisk : SQLiteHelper
    {
        public SqliteHelperJustForUDisk(string dbPath)
        {
            // Sets the inherited connectionString so the base Execute methods open this path.
            connectionString = "Data Source=" + dbPath;
        }

        public bool ExecuteNonQueryJustForUDisk(string snCode, string sql, SQLiteParameter[] parameters = null)
        {
            if (ExecuteNonQuery(sql, parameters) > 0)
            {
                return CalsazaLicence.UpdateDBToUDisk(snCode);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Always passes true to the base transactional ExecuteNonQuery, whatever IsTrans holds.
        /// </summary>
        public bool ExecuteNonQueryJustForUDisk(string snCode, bool IsTrans, string[] cmdText, ArrayList pramsList = null)
        {
            if (ExecuteNonQuery(true, cmdText, pramsList) > 0)
            {
                return CalsazaLicence.UpdateDBToUDisk(snCode);
            }
            else
            {
                return false;
            }
        }

        public bool AlterExecuteNonQueryJustForUDisk(string snCode, bool IsTrans, string[] cmdText, ArrayList pramsList = null)
        {
            // Accepts a result of 0, so a batch that changes no rows still calls UpdateDBToUDisk;
            // only a negative result fails.
            if (ExecuteNonQuery(true, cmdText, pramsList) > -1)
            {
                return CalsazaLicence.UpdateDBToUDisk(snCode);
            }
            else
            {
                return false;
            }
        }
    }
}
