using PrilaTec.Base;
using PrilaTec.DLLControls;
using PrilaTec.Utility;
using System.Data.SQLite;

namespace PrilaTec.DAL
{
    /// <summary>
    /// 이 클라스는 SQLite설정에서 여러가지 조작작업을 진행한다.
    /// </summary>
    public class SQLiteInitialization
    {
        /// <summary>
        /// 클라이언트 SQLite 데이터베이스에 있는 매개변수를 조회,추가,수정,삭제 조작을 진행한다.
        /// </summary>  
        public static SqliteHelperJustForUDisk deviceSqliteHelper(string deviceSN)
        {
            // Brings the device database in from the USB disk before it is opened, so each call
            // works on a fresh local copy of that device's database.
            CalsazaLicence.RecDBToUDisk(deviceSN);
            return new SqliteHelperJustForUDisk(PathDictionary.DEVICEDBNAME(deviceSN));
        }

        /// <summary>
        /// 관리자 SQLite 데이터베이스에 있는 매개변수를 조회,추가,수정,삭제 조작을 진행한다.
        /// </summary>
        public static SQLiteHelper managerSqliteHelper = new SQLiteHelper(PathDictionary.DBNAME());
    }
}
