/*
 * Upgrades SQLite schemas for two kinds of database: a local manager database, selected by an
 * empty snCode, and per-device databases selected by snCode. Each public method either runs one
 * parameterized statement or builds an ordered list of statements and hands the whole list to a
 * helper in one call. Before building a list, CheckColumnIsExist reads each table's stored CREATE
 * text so that columns are added only when absent. Every public method except CheckIsRecentUDiskDB
 * catches exceptions, logs the message with the method name and returns false, so callers see
 * failure only as a false result.
 */
using PrilaTec.Base;
using PrilaTec.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace PrilaTec.DAL.DB
{
    /// <summary>
    /// All members are static, so the SQL texts and methods are shared by every caller and no
    /// instance state exists.
    /// </summary>
    public class DBInitDAL : SQLiteInitialization
    {
        #region SQL

        //判断表结构语句中是否包含指定字段
        private static string SQL_CHECKCOLUMNISEXIST = "select count(1) from sqlite_master where name=@name and sql like @column";


        #region 数据库修改语句UDISK
        //上传用户数据库存在部分字段类型不支持，需重建新表
        private static string SQL_UDISK_ALTERCOLUMNTYPE1 = "ALTER TABLE epl_books RENAME TO _epl_books_old_20140409;";
        /// <summary>
        /// The rebuilt epl_books has the same column list as the INSERT below it, so changing one
        /// of these statements means changing the other as well.
        /// </summary>
        private static string SQL_UDISK_ALTERCOLUMNTYPE2 = "CREATE TABLE epl_books (ID integer PRIMARY KEY AUTOINCREMENT,bookId text(20),bookVersion text(200),bookName text(200),bookAuthor text(200),bookPage integer,bookSize integer,bookPress text(200),bookAge integer,bookIntroduction text,avgScore integer,bookPrice text,bookmarketPrice text,bookPlayPath TEXT(255),bookCoverUrl TEXT(255),bookPinyin TEXT(200),cateId integer,updateTime text,recentPlayTime text,topicClassCode TEXT,domainClassCode TEXT,subDomainClassCode TEXT,hasTeachModel boolean,book_index integer,readerVersion text);";
        /// <summary>
        /// The copy keeps ID values from the old table. The SELECT names hasTeachModel, book_index
        /// and readerVersion, so it fails unless the old table already has them.
        /// </summary>
        private static string SQL_UDISK_ALTERCOLUMNTYPE3 = "INSERT INTO epl_books(ID, bookId, bookVersion, bookName, bookAuthor, bookPage, bookSize, bookPress, bookAge, bookIntroduction, avgScore, bookPrice, bookmarketPrice, bookPlayPath, bookCoverUrl, bookPinyin, cateId, updateTime, recentPlayTime, topicClassCode, domainClassCode, subDomainClassCode, hasTeachModel, book_index, readerVersion) select ID, bookId, bookVersion, bookName, bookAuthor, bookPage, bookSize, bookPress, bookAge, bookIntroduction, avgScore, bookPrice, bookmarketPrice, bookPlayPath, bookCoverUrl, bookPinyin, cateId, updateTime, recentPlayTime, topicClassCode, domainClassCode, subDomainClassCode, hasTeachModel, book_index, readerVersion from _epl_books_old_20140409;";
        /// <summary>
        /// The drop runs only after the copy in the same batch, so the old rows are gone only once
        /// they have been moved.
        /// </summary>
        private static string SQL_UDISK_ALTERCOLUMNTYPE4 = "DROP TABLE _epl_books_old_20140409;";

        /// <summary>
        /// The {0} placeholder is filled through string.Format with StatusDictionary.UDISKRECENT,
        /// which is the same value CheckIsRecentUDiskDB later compares against. There is no WHERE
        /// clause, so every row of epl_initialization is updated.
        /// </summary>
        private static string SQL_UDISK_UPDATEREMARK = "update epl_initialization set remark='{0}';";
 
        /// <summary>
        /// Writes the text 'true' into hasTeachModel on every book row, so after an upgrade all
        /// books are marked as having a teaching model.
        /// </summary>
        private static string SQL_UDISK_SETHASTEACHMODEL = "update epl_books set hasTeachModel='true';";

        //上传用户数据库存在部分字段类型不支持，需重建新表
        private static string SQL_UDISK_ALTERCOLUMNTYPE7 = "ALTER TABLE epl_book_class RENAME TO _epl_book_class_old_20140409;";
        /// <summary>
        /// This table has no ID or key column, so the copy below moves exactly the four columns it
        /// declares.
        /// </summary>
        private static string SQL_UDISK_ALTERCOLUMNTYPE8 = "CREATE TABLE epl_book_class (bookId TEXT,topicClassCode TEXT,domainClassCode TEXT,subDomainClassCode TEXT);";
        /// <summary>
        /// Rows are copied column by column from the renamed table before it is dropped in the next
        /// statement.
        /// </summary>
        private static string SQL_UDISK_ALTERCOLUMNTYPE9 = "INSERT INTO epl_book_class(bookId ,topicClassCode ,domainClassCode ,subDomainClassCode) select bookId ,topicClassCode ,domainClassCode ,subDomainClassCode from _epl_book_class_old_20140409;";
        private static string SQL_UDISK_ALTERCOLUMNTYPE10 = "DROP TABLE _epl_book_class_old_20140409;";


        //1.9.3，修改设备码，构架，学员版introduction和FAQ
        private static string SQL_UDISK_UPDATEDEVICEINFO = "update epl_initialization set deviceId=@deviceId,framework=@framework,softwareIntroduction='萌逗食育专注于儿童食育教育，以电子互动课件为基础，结合是与操作材料、食育区角材料、家园共育学生用书、食育环创等形式，提供全方位幼儿园食育教育服务。为园所构建食育健康特色，以及强化生活化课程方面提供帮助与支持。',FAQ='如果在使用本课件的过程中有任何的疑惑、问题和建议，可以向我们进行反馈，这将有益于我们更快的完善产品，为您提供更好的服务和用户体验。';";

        //取消自动锁定
        private static string SQL_UDISK_UNLOCK = "update epl_initialization set macAddress=NULL;";
        /// <summary>
        /// The flag is bound as a string parameter, matching the VARCHAR(10) column that
        /// SQL_ALTER_INIT_3 adds.
        /// </summary>
        private static string SQL_UDISK_ISAUTO_LOCK = "update epl_initialization set isAutoLock=@isAutoLock;";

        //给epl_books表增加字段
        private static string SQL_UDISK_ADDCOLUMN_HASTEACHMODEL = "alter table epl_books add hasTeachModel boolean default true;";
        /// <summary>
        /// Has no default, so existing rows get NULL for readerVersion.
        /// </summary>
        private static string SQL_UDISK_ADDCOLUMN_READERVERSION = "alter table epl_books add readerVersion text;";
        //1.1.2新增
        private static string SQL_UDISK_ADDCOLUMN_BOOK_INDEX = "alter table epl_books add book_index integer;";
        //1.0.1版本新增
        private static string SQL_UDISK_ADDCLASS = "CREATE TABLE IF NOT EXISTS epl_class (ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,gradeCode VARCHAR(200),classCode VARCHAR(200),className VARCHAR(200),import_time DATETIME);";
        /// <summary>
        /// IF NOT EXISTS makes this and epl_class harmless when the tables are already present.
        /// </summary>
        private static string SQL_UDISK_ADDCOURSECLASS = "CREATE TABLE IF NOT EXISTS  epl_course_books (ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,classCode VARCHAR(200),bookId VARCHAR(30),time DATETIME);";

        //更新视图
        private static string SQL_UDISK_UPDATEVIEW1 = "DROP VIEW IF EXISTS v_epl_books; ";
        /// <summary>
        /// epl_domain_class is joined twice, as c for the domain code and d for the subdomain code.
        /// Because the joins are LEFT JOINs, a book with no matching class still appears, with NULL
        /// names. readerVersion is not among the view's columns.
        /// </summary>
        private static string SQL_UDISK_UPDATEVIEW2 = "CREATE VIEW v_epl_books as SELECT a.ID,a.bookId,a.bookVersion,a.bookName,a.bookAuthor,a.bookPage,a.bookSize,a.bookPress,a.bookAge,a.bookIntroduction,a.avgScore,a.bookPrice,a.bookmarketPrice,a.bookPlayPath,a.bookCoverUrl,a.bookPinyin,a.cateId,a.updateTime,a.recentPlayTime,a.topicClassCode,a.domainClassCode,a.subDomainClassCode,b.class_name AS topicClassName,c.domain_name AS domainClassName,d.domain_name AS subDomainClassName,a.hasTeachModel,a.book_index FROM epl_books AS a LEFT JOIN epl_topic_class AS b ON a.topicClassCode = b.class_code LEFT JOIN epl_domain_class AS c ON a.domainClassCode = c.domain_code LEFT JOIN epl_domain_class AS d ON a.subDomainClassCode = d.domain_code";
        #endregion

        #region 数据库修改语句UDISK--MD
        //判断是否旧版数据库
        private static string SQL_UDISK_GETISRECENTDB = "select remark from epl_initialization;";
        //更新课件构架类型
        private static string SQL_UDISK_UPDATEFRAMEWORK = "update epl_initialization set framework=@framework;";
        #endregion

        #region 数据库修改语句MANAGER
        //获取现有数据库版本--Manager
        private static string SQL_MANAGER_GETCURRVERSION = "select remark from epl_initialization";
        //更新ManageDB--Manager
        private static string SQL_MANAGER_ALTERLOCALBOOK1 = "ALTER TABLE local_books RENAME TO _local_books_old_20180409;";
        /// <summary>
        /// The rebuilt local_books has no readerVersion column; that column is added separately by
        /// SQL_MANAGER_ADDCOLUMN_READERVERSION.
        /// </summary>
        private static string SQL_MANAGER_ALTERLOCALBOOK2 = "CREATE TABLE local_books (ID integer PRIMARY KEY AUTOINCREMENT,bookId text,bookVersion text,bookName text,bookAuthor text,bookPage integer,bookSize integer,bookPress text,bookAge integer,bookIntroduction text,avgScore integer,bookPrice text,bookmarketPrice text,bookPlayPath text,bookCoverUrl text,bookPinyin text,cateId integer,updateTime text,createTime text,favoriteId integer,topicClassCode text,domainClassCode text,subDomainClassCode text,hasTeachModel BOOLEAN);";
        /// <summary>
        /// Copies every listed column, ID included, so the renamed table must already have each of
        /// these columns.
        /// </summary>
        private static string SQL_MANAGER_ALTERLOCALBOOK3 = "INSERT INTO local_books(ID, bookId, bookVersion, bookName, bookAuthor, bookPage, bookSize, bookPress, bookAge, bookIntroduction, avgScore, bookPrice, bookmarketPrice, bookPlayPath, bookCoverUrl, bookPinyin, cateId, updateTime, createTime, favoriteId, topicClassCode, domainClassCode, subDomainClassCode, hasTeachModel) SELECT ID, bookId, bookVersion, bookName, bookAuthor, bookPage, bookSize, bookPress, bookAge, bookIntroduction, avgScore, bookPrice, bookmarketPrice, bookPlayPath, bookCoverUrl, bookPinyin, cateId, updateTime, createTime, favoriteId, topicClassCode, domainClassCode, subDomainClassCode, hasTeachModel from _local_books_old_20180409;";
        /// <summary>
        /// The drop is last in the rebuild, so the old table is removed only after its rows have
        /// been copied.
        /// </summary>
        private static string SQL_MANAGER_ALTERLOCALBOOK4 = "DROP TABLE _local_books_old_20180409;";

        /// <summary>
        /// The first placeholder receives currVersion and the second receives
        /// StatusDictionary.MANAGERRECENT. Both values are placed inside quotes by string.Format
        /// rather than bound as parameters.
        /// </summary>
        private static string SQL_MANAGER_UPDATEFRAMEWORKTOREC = "update epl_initialization set framework='{0}', remark='{1}';";

        /// <summary>
        /// Targets local_books in the manager database.
        /// </summary>
        private static string SQL_MANAGER_ADDCOLUMN_READERVERSION = "alter table local_books add readerVersion text;";
        #endregion

        #region 自动上锁时机判断
        //升级数据库--MD
        private static string SQL_ALTER_INIT_1 = "ALTER TABLE epl_initialization RENAME TO new_epl_initialization;";
        /// <summary>
        /// The two ADD COLUMN statements run against the temporary name, between the rename away
        /// and the rename back.
        /// </summary>
        private static string SQL_ALTER_INIT_2 = "ALTER TABLE new_epl_initialization ADD COLUMN macAddress VARCHAR(200);";
        private static string SQL_ALTER_INIT_3 = "ALTER TABLE new_epl_initialization ADD COLUMN isAutoLock VARCHAR(10);";
        /// <summary>
        /// Restores the original table name, so queries that name epl_initialization work again
        /// after the batch.
        /// </summary>
        private static string SQL_ALTER_INIT_4 = "ALTER TABLE new_epl_initialization RENAME TO epl_initialization;";

        /// <summary>
        /// Empties the class table, so the insert below can reuse fixed ids without key conflicts.
        /// </summary>
        private static string SQL_DELETE_MD_DOMAIN_CLASS = "delete from epl_domain_class;";
        /// <summary>
        /// Rebuilds a fixed two-level tree. Row 1 has code '08' at level 1 with parent '0'. Rows 2
        /// to 4 have codes '0801', '0802' and '0803' at level 2, each with parent_code '08', and
        /// idx values 1 to 3.
        /// </summary>
        private static string SQL_ADD_MD_DOMAIN_CLASS = "INSERT INTO epl_domain_class(id, domain_code, domain_name, level, parent_code, idx) VALUES (1, '08', '食育', '1', '0', '1'),(2, '0801', '上学期课件', '2', '08', '1'),(3, '0802', '下学期课件', '2', '08', '2'),(4, '0803', 'DIY', '2', '08', '3');"; 
        #endregion

        #endregion

        #region 数据库初始化

        /// <summary>
        /// 加载本机数据库初始化数据
        /// </summary>
        public static bool InitManagerDB(string scriptPath)
        {
            // Any exception from the existence check or from running the script is logged and
            // becomes false.
            try
            {
                // The script runs only when the database file is absent, so an existing database
                // is never overwritten by the creation script.
                if (File.Exists(PathDictionary.DBNAME()) == false)
                {
                    // The path is the application base directory joined directly to scriptPath, with
                    // no separator added, so scriptPath must carry whatever separator it needs.
                    return managerSqliteHelper.ExecuteSqlFile(System.Threading.Thread.GetDomain().BaseDirectory + scriptPath);
                }
                // A false here means the file already existed, which callers cannot tell apart
                // from a failure.
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("SqliteControl", "InitManagerDB", ex.Message);
                return false;
            }
        }

        #endregion

        #region 数据库更新

        /// <summary>
        /// 更新本地数据库至最新版本
        /// </summary>
        public static bool UpdateLocalDBToRecent(string currVersion)
        {
            try
            {
                // Assumes a dotted numeric string. Any other form makes Convert.ToInt32 throw, and
                // the catch then returns false.
                int version = Convert.ToInt32(currVersion.Replace(".", "")) / 10;
                string dbVersion = managerSqliteHelper.ExecuteScalar(SQL_MANAGER_GETCURRVERSION, null).ToString();
                // The upgrade runs only when the stored remark differs from MANAGERRECENT. Because
                // the batch also writes MANAGERRECENT into remark, a second call finds a match and
                // returns false without changing anything.
                if (dbVersion != StatusDictionary.MANAGERRECENT)
                {
                    List<string> listSql = new List<string>();
                    listSql.Add(SQL_MANAGER_ALTERLOCALBOOK1);
                    listSql.Add(SQL_MANAGER_ALTERLOCALBOOK2);
                    listSql.Add(SQL_MANAGER_ALTERLOCALBOOK3);
                    listSql.Add(SQL_MANAGER_ALTERLOCALBOOK4);
                    // This statement stamps both framework and remark, which makes the remark
                    // check above the guard against running the rebuild twice.
                    string sql = string.Format(SQL_MANAGER_UPDATEFRAMEWORKTOREC, currVersion, StatusDictionary.MANAGERRECENT);
                    listSql.Add(sql);
                    //2.4 更新
                    if (CheckColumnIsExist("epl_books", "readerVersion", "") == false)
                        listSql.Add(SQL_MANAGER_ADDCOLUMN_READERVERSION);
                    // Success is judged by the helper's returned count being greater than zero.
                    return managerSqliteHelper.ExecuteNonQuery(true, listSql.ToArray(), null) > 0;
                }
                // Also returned when the database is already current, so false does not by itself
                // mean an error occurred.
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("SqliteControl", "UpdateLocalDBToRecent", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 判断字段在表结构语句是否存在，以此判断升级用户数据库情况
        /// </summary>
        private static bool CheckColumnIsExist(string tableName, string columnName, string snCode = "")
        {
            // The two parameters bind the table name and a LIKE pattern.
            SQLiteParameter[] param = new SQLiteParameter[2];
            param[0] = new SQLiteParameter("@name", tableName);
            param[0].DbType = DbType.String;
            // The column is wrapped as %name%, so the check is a substring search of the whole
            // CREATE TABLE text. SQLite's LIKE ignores ASCII case by default, so a different
            // casing of the name also matches. For example, checking "book_index" against a table
            // created with "book_index integer" gives a count of 1 and returns true.
            param[1] = new SQLiteParameter("@column", string.Format("%{0}%", columnName));
            param[1].DbType = DbType.String;

            // An empty snCode, which is the default, queries the manager database; any other value
            // queries that device's database. The count is above zero only when sqlite_master has
            // a row for the table whose SQL contains the name.
            if (snCode == "")
                return Convert.ToInt32(managerSqliteHelper.ExecuteScalar(SQL_CHECKCOLUMNISEXIST, param)) > 0;
            else
                return Convert.ToInt32(deviceSqliteHelper(snCode).ExecuteScalar(SQL_CHECKCOLUMNISEXIST, param)) > 0;
        }

        #endregion

        #region MD学员版数据库

        /// <summary>
        /// 是否最新版数据库
        /// </summary>
        public static bool CheckIsRecentUDiskDB(string snCode)
        {
            // Reads the remark from epl_initialization of the device database. This method has no
            // try/catch, so exceptions reach the caller.
            object obj = deviceSqliteHelper(snCode).ExecuteScalar(SQL_UDISK_GETISRECENTDB, null);
            // A null scalar is treated as not recent.
            if (obj != null)
            {
                string value = obj.ToString();
                // Returns true only when the remark exactly equals UDISKRECENT, which
                // Update101ToRecToUDisk writes at the end of its rebuild.
                if (value != string.Empty && value == StatusDictionary.UDISKRECENT)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// 更新课件构架类型
        /// </summary>
        public static bool UpdateFrameWork(string snCode, string framework)
        {
            try
            {
                // The value is bound as a parameter, so quotes in framework do not affect the SQL
                // text.
                SQLiteParameter[] param = new SQLiteParameter[1];
                param[0] = new SQLiteParameter("@framework", framework);
                param[0].DbType = DbType.String;

                // The update has no WHERE clause and applies to every epl_initialization row of
                // the device database.
                return deviceSqliteHelper(snCode).ExecuteNonQueryJustForUDisk(snCode, SQL_UDISK_UPDATEFRAMEWORK, param);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("SqliteControl", "UpdateFrameWork", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 更新当前MD教学版数据库到最新版本
        /// </summary>
        public static bool UpdateMDToRecToUDisk(string snCode, string framework, string deviceType)
        {
            try
            {
                // deviceType is bound to the @deviceId parameter. The introduction and FAQ texts
                // are fixed in the SQL itself, so every call overwrites them with the same
                // wording.
                SQLiteParameter[] param = new SQLiteParameter[2];
                param[0] = new SQLiteParameter("@framework", framework);
                param[0].DbType = DbType.String;
                param[1] = new SQLiteParameter("@deviceId", deviceType);
                param[1].DbType = DbType.String;

                return deviceSqliteHelper(snCode).ExecuteNonQueryJustForUDisk(snCode, SQL_UDISK_UPDATEDEVICEINFO, param);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("SqliteControl", "UpdateMDToRecToUDisk", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 更新当前MD是否自动锁定云端数据库的标记
        /// </summary>
        public static bool UpdateMDToLock(string snCode, string isAutoLock)
        {
            // The flag is passed through as given, with no check of its value.
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[1];
                param[0] = new SQLiteParameter("@isAutoLock", isAutoLock);
                param[0].DbType = DbType.String;
                return deviceSqliteHelper(snCode).ExecuteNonQueryJustForUDisk(snCode, SQL_UDISK_ISAUTO_LOCK, param);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("SqliteControl", "UpdateMDToRecToUDisk", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 更新当前解锁当前MD设备
        /// </summary>
        public static bool UnLockQLToRecToUDisk(string snCode)
        {
            try
            {
                // Clears macAddress on every epl_initialization row, which is the column that
                // SQL_UDISK_UNLOCK sets to NULL.
                return deviceSqliteHelper(snCode).ExecuteNonQueryJustForUDisk(snCode, SQL_UDISK_UNLOCK, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("SqliteControl", "UnLockQLToRecToUDisk", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 更新当前老版数据库到最新版本
        /// </summary>
        public static bool Update101ToRecToUDisk(string snCode)
        {
            try
            {
                // The column checks query the device database now, before anything in the list
                // runs, so they describe the schema as it is before the upgrade.
                List<string> listSql = new List<string>();

                //1.4.0之前
                if (CheckColumnIsExist("epl_books", "hasTeachModel", snCode) == false)
                    listSql.Add(SQL_UDISK_ADDCOLUMN_HASTEACHMODEL);
                // Each missing column is queued at most once, so a database that already has all
                // three columns skips straight to the table creation.
                if (CheckColumnIsExist("epl_books", "book_index", snCode) == false)
                    listSql.Add(SQL_UDISK_ADDCOLUMN_BOOK_INDEX);

                //1.3.0 新增阅读器版本字段
                if (CheckColumnIsExist("epl_books", "readerVersion", snCode) == false)
                    listSql.Add(SQL_UDISK_ADDCOLUMN_READERVERSION);

                //1.0.1
                listSql.Add(SQL_UDISK_ADDCLASS);
                listSql.Add(SQL_UDISK_ADDCOURSECLASS);
                // The view is dropped early and is only recreated by SQL_UDISK_UPDATEVIEW2 after
                // the epl_books rebuild.
                listSql.Add(SQL_UDISK_UPDATEVIEW1);

                //支持4.0.7以前数据库
                listSql.Add(SQL_UDISK_ALTERCOLUMNTYPE1);
                // The rebuild copies every listed column out of the renamed table, so
                // hasTeachModel, book_index and readerVersion must already exist; the column checks
                // above queue those additions first in the same batch.
                listSql.Add(SQL_UDISK_ALTERCOLUMNTYPE2);
                listSql.Add(SQL_UDISK_ALTERCOLUMNTYPE3);
                listSql.Add(SQL_UDISK_ALTERCOLUMNTYPE4);
                // The view names epl_books, so it is made once the rebuilt table stands.
                listSql.Add(SQL_UDISK_UPDATEVIEW2);
                // The remark stamp is part of the same batch, so the next CheckIsRecentUDiskDB
                // reports the database as recent once this batch has been run.
                string sql = string.Format(SQL_UDISK_UPDATEREMARK, StatusDictionary.UDISKRECENT);
                listSql.Add(sql);
                // Runs after the rebuild, so it applies to every copied book row.
                listSql.Add(SQL_UDISK_SETHASTEACHMODEL);
                // The epl_book_class rebuild uses the same rename, create, copy and drop pattern
                // as epl_books, with its own temporary table name.
                listSql.Add(SQL_UDISK_ALTERCOLUMNTYPE7);
                listSql.Add(SQL_UDISK_ALTERCOLUMNTYPE8);
                listSql.Add(SQL_UDISK_ALTERCOLUMNTYPE9);
                listSql.Add(SQL_UDISK_ALTERCOLUMNTYPE10);

                // The whole list goes to the helper in a single call, together with snCode and the
                // flag true.
                return deviceSqliteHelper(snCode).ExecuteNonQueryJustForUDisk(snCode, true, listSql.ToArray(), null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("SqliteControl", "Update101ToRecToUDisk", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 更新幼儿版数据库到最新版本
        /// </summary>
        public static bool AlterMDDB(string snCode)
        {
            // Batch order: rename epl_initialization away, add any missing columns, rename it
            // back, then reset the domain classes.
            try
            {
                List<string> listSql = new List<string>();

                // The column checks below still name epl_initialization, which is correct because
                // they query the database before any statement in this list runs.
                listSql.Add(SQL_ALTER_INIT_1);
                if (CheckColumnIsExist("epl_initialization", "macAddress", snCode) == false)
                    listSql.Add(SQL_ALTER_INIT_2);
                if (CheckColumnIsExist("epl_initialization", "isAutoLock", snCode) == false)
                    listSql.Add(SQL_ALTER_INIT_3);
                listSql.Add(SQL_ALTER_INIT_4);

                // The delete and insert are queued together and passed to the helper in one call,
                // which replaces the whole class list.
                listSql.Add(SQL_DELETE_MD_DOMAIN_CLASS);
                listSql.Add(SQL_ADD_MD_DOMAIN_CLASS);

                // Unlike the other device batches, this one goes through
                // AlterExecuteNonQueryJustForUDisk.
                return deviceSqliteHelper(snCode).AlterExecuteNonQueryJustForUDisk(snCode, true, listSql.ToArray(), null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("SqliteControl", "AlterMDDB", ex.Message);
                return false;
            }
        }

        #endregion

    }
}
