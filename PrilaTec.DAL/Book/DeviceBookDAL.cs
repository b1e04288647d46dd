/*
 * Reads and writes the per-device book catalogue kept in a SQLite database that deviceSqliteHelper
 * selects by sncode. Book rows live in epl_books, their classification codes in epl_book_class,
 * class records in epl_class, and class-to-book links in epl_course_books. Writes that touch
 * several tables are sent as one array of statements to ExecuteNonQueryJustForUDisk; when those
 * statements bind values, a matching parameter list goes with them. Every method is static and
 * keeps no state of its own, so each call fetches the helper again. Listing order comes from
 * book_index, which DeviceBookToTop raises to bring a book to the front.
 */
using PrilaTec.Models.Book;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace PrilaTec.DAL.Book
{
    public class DeviceBookDAL : SQLiteInitialization
    {
        /// <summary>
        /// The 1=1 lets SelectDeviceBooks splice zero or more " and ..." clauses in at {0} without
        /// treating the first one specially. Rows sort by book_index descending, so a book raised
        /// by SQL_DEVICE_BOOK_TOTOP comes first, and ties fall back to the highest ID.
        /// </summary>
        public static string SQL_DEVICE_BOOK_SELECTALL = "select bookId,bookName,bookCoverUrl,hasTeachModel from epl_books where 1=1 {0} order by book_index DESC , ID DESC ";

        /// <summary>
        /// {0} takes a ready-made list of quoted literals, as FindExistDeviceBooks builds it.
        /// </summary>
        public static string SQL_DEVICE_BOOK_SELECTEXISTIDS = "select bookId from epl_books where bookId in ({0});";

        public static string SQL_DEVICE_BOOK_SELECTIDS = "select bookId from epl_books ;";

        /// <summary>
        /// distinct turns a bookId linked to several classes into one row, because epl_course_books
        /// holds a row per classCode and bookId pair.
        /// </summary>
        public static string SQL_DEVICE_COURSE_BOOK_SELECTEXISTIDS = "select distinct bookId from epl_course_books where bookId in ({0});";

        public static string SQL_DEVICE_BOOK_DELETE = "delete FROM epl_books where bookId in ({0});";

        public static string SQL_DEVICE_BOOKSCLASS_DELETE = "delete FROM epl_book_class where bookId in ({0});";

        /// <summary>
        /// Gives the book a book_index one above the current maximum, counting NULL indexes as 0;
        /// for example, indexes NULL, 2 and 5 give the chosen book 6. {0} must be the bookId
        /// already escaped for a single-quoted literal, and an unknown bookId updates nothing.
        /// </summary>
        public static string SQL_DEVICE_BOOK_TOTOP = "UPDATE epl_books set book_index = (SELECT MAX(IFNULL(book_index,0)) +1 FROM epl_books) WHERE bookId = '{0}';";

        /// <summary>
        /// The ID subquery reuses the existing row's ID for this bookId and yields NULL when the
        /// bookId is new, so repeated adds target the same row. When the replace meets that
        /// existing row, SQLite deletes it first, so book_index, which is not in the column list,
        /// is not carried over.
        /// </summary>
        public static string SQL_DEVICE_BOOK_ADD = "insert or replace into epl_books(ID,bookId,bookVersion,bookName,bookAuthor,bookSize,bookPress,bookAge,bookIntroduction,bookPlayPath , bookCoverUrl,bookPinyin,cateId,topicClassCode,domainClassCode,subDomainClassCode,hasTeachModel) Values ((select ID from epl_books where bookId = @bookId), @bookId, @bookVersion, @bookName, @bookAuthor, @bookSize, @bookPress, @bookAge, @bookIntroduction, @bookPlayPath, @bookCoverUrl, @bookPinyin, @cateId, @topicClassCode, @domainClassCode, @subDomainClassCode, @hasTeachModel);";

        /// <summary>
        /// Uses the same ID reuse as SQL_DEVICE_BOOK_ADD, keyed by classCode, so importing a class
        /// again overwrites its name, grade and import time.
        /// </summary>
        public static string SQL_DEVICE_CLASS_ADD = "insert or replace into epl_class (ID,classCode,gradeCode, className, import_time) values ((select ID from epl_class where classCode = @classCode),@classCode,@gradeCode,@className,@import_time);";

        /// <summary>
        /// The ID is looked up by the classCode and bookId pair, so one book can be linked to many
        /// classes and adding the same pair again reuses that pair's ID.
        /// </summary>
        public static string SQL_DEVICE_COURSE_BOOKS_ADD = "insert or replace into epl_course_books (ID,classCode,bookId, time) values ((select ID from epl_course_books where classCode = @classCode and bookId = @bookId),@classCode,@bookId,@time);";

        /// <summary>
        /// AddCourseBook runs this ahead of SQL_DEVICE_BOOKCLASS_ADD so that a book's old
        /// classification rows are gone before the new one is written.
        /// </summary>
        public static string SQL_DEVICE_BOOKCLASS_DELETE = "delete FROM epl_book_class where bookId=@bookId; ";

        /// <summary>
        /// No ID is supplied, so whether this replaces a row or adds one depends on the table's own
        /// keys; AddDeviceBook writes it without the prior delete that AddCourseBook performs.
        /// </summary>
        public static string SQL_DEVICE_BOOKCLASS_ADD = "insert or replace into epl_book_class(bookId,topicClassCode,domainClassCode,subDomainClassCode) values (@bookId,@topicClassCode,@domainClassCode,@subDomainClassCode);";

        /// <summary>
        /// There is no closing semicolon because DeleteDeviceBook appends an optional classCode
        /// condition before it fills {0}.
        /// </summary>
        public static string SQL_DEVICE_COURSE_BOOKS_DELETE = "delete FROM epl_course_books where bookId in ({0}) ";

        public static string SQL_DEVICE_BOOK_CLEAR = "delete FROM epl_books;";

        public static string SQL_DEVICE_COURSE_BOOKS_CLEAR = "delete FROM epl_course_books;";

        public static string SQL_DEVICE_CLASS_CLEAR = "delete FROM epl_class;";

        public static string SQL_DEVICE_BOOK_CLASS_CLEAR = "delete FROM epl_book_class;";

        /// <summary>
        /// Lists one device's books, optionally filtered by a substring of bookName. The keyword is
        /// bound as a parameter wrapped in %, so "cat" matches any name that contains cat; a null
        /// or empty keyword returns every book.
        /// </summary>
        public static DataTable SelectDeviceBooks(string sncode, string keyword)
        {
            StringBuilder sb = new StringBuilder();
            var parameters = new List<SQLiteParameter>();

            if (!string.IsNullOrEmpty(keyword))
            {
                sb.Append(" and  bookName like @keyword  ");
                parameters.Add(new SQLiteParameter("@keyword", "%" + keyword + "%"));
            }

            string strSqlBook = string.Format(SQL_DEVICE_BOOK_SELECTALL, sb.ToString());
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteDataTable(strSqlBook, parameters.Count > 0 ? parameters.ToArray() : null);
        }

        /// <summary>
        /// Returns which of the given ids already exist in epl_books. Each id is wrapped in single
        /// quotes with inner quotes doubled and null read as an empty string, so O'Neil becomes
        /// 'O''Neil', and ids a and b give in ('a','b').
        /// </summary>
        public static DataTable FindExistDeviceBooks(string sncode, string[] bookIds)
        {
            var quotedIds = bookIds.Select(item => string.Format("'{0}'", (item ?? string.Empty).Replace("'", "''")));
            var idString = string.Join(",", quotedIds);

            string strSqlBook = string.Format(SQL_DEVICE_BOOK_SELECTEXISTIDS, idString);
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteDataTable(strSqlBook, null);
        }

        public static DataTable FindExistCourseBooks(string sncode, string[] bookIds)
        {
            var placeholders = bookIds.Select((item, i) => "@bookId" + i);
            var idString = string.Join(",", placeholders);

            string strSqlBook = string.Format(SQL_DEVICE_COURSE_BOOK_SELECTEXISTIDS, idString);
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteDataTable(strSqlBook, bookIds.Select((item, i) => new SQLiteParameter("@bookId" + i, item)).ToArray());
        }

        /// <summary>
        /// Returns every bookId in epl_books, with no filter and no ordering.
        /// </summary>
        public static DataTable FindAllDeviceBookIds(string sncode)
        {

            string strSqlBook = SQL_DEVICE_BOOK_SELECTIDS;
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteDataTable(strSqlBook, null);
        }

        /// <summary>
        /// Upserts one book and one epl_book_class row for it in a single
        /// ExecuteNonQueryJustForUDisk call. The two parameter arrays sit in paramsList in the same
        /// order as their statements in commands, so their positions must stay matched when a
        /// statement is added or moved.
        /// </summary>
        public static bool AddDeviceBook(string sncode, DeviceBook book)
        {
            #region parameters

            // Here hasTeachModel is written as the lowercase text true or false, while
            // AddCourseBook and LocalBookDAL bind it as a Boolean.
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@bookId",book.bookId){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookVersion",book.bookVersion){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookName",book.bookName){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookAuthor",book.bookAuthor){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookSize",book.bookSize ){DbType=DbType.Int32},
                new SQLiteParameter("@bookPress",book.bookPress){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookAge",book.bookAge){DbType=DbType.Int32},
                new SQLiteParameter("@bookIntroduction",book.bookIntroduction){DbType=DbType.String},
                new SQLiteParameter("@bookPlayPath",book.bookPlayPath ){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookCoverUrl",book.bookCoverUrl ){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookPinyin",book.bookPinyin ){DbType=DbType.AnsiString},
                new SQLiteParameter("@cateId",book.cateId ){DbType=DbType.AnsiString},
                new SQLiteParameter("@topicClassCode",book.topicClassCode ){DbType=DbType.String },
                new SQLiteParameter("@domainClassCode",book.domainClassCode ){DbType=DbType.String },
                new SQLiteParameter("@subDomainClassCode",book.subDomainClassCode ){DbType=DbType.String },
                new SQLiteParameter("@hasTeachModel",book.hasTeachModel.ToString().ToLower() ){DbType=DbType.String },
            };

            #endregion

            #region parametersClass

            SQLiteParameter[] parametersClass = new SQLiteParameter[] {
                new SQLiteParameter("@bookId",book.bookId){DbType=DbType.AnsiString},
                new SQLiteParameter("@topicClassCode",book.topicClassCode ){DbType=DbType.String },
                new SQLiteParameter("@domainClassCode",book.domainClassCode ){DbType=DbType.String },
                new SQLiteParameter("@subDomainClassCode",book.subDomainClassCode ){DbType=DbType.String },
            };

            #endregion

            var paramsList = new ArrayList() { parameters, parametersClass };
            var commands = new string[] { SQL_DEVICE_BOOK_ADD, SQL_DEVICE_BOOKCLASS_ADD };
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteNonQueryJustForUDisk(sncode, true, commands, paramsList);
        }

        /// <summary>
        /// idString goes into each IN list unchanged, so it must already be a comma-separated list
        /// of quoted literals such as 'a','b'. Course links are deleted first, then classification
        /// rows, then the books themselves.
        /// </summary>
        public static bool DeleteDeviceBook(string sncode, string idString, string classCode)
        {
            string strSqlEPLBookDelete = string.Format(SQL_DEVICE_BOOK_DELETE, idString);

            string strSqlCourseBookDelete = SQL_DEVICE_COURSE_BOOKS_DELETE;
            // With a classCode, only that class's links to these books are removed, but the
            // epl_books and epl_book_class rows are deleted either way. Quotes in classCode are
            // doubled before it goes into the literal.
            if (!string.IsNullOrEmpty(classCode))
                strSqlCourseBookDelete += string.Format(" and classCode='{0}';", (classCode ?? string.Empty).Replace("'", "''"));
            else
                strSqlCourseBookDelete += ";";
            // Formatting happens after the suffix is appended, so the {0} in the base template is
            // filled in both branches.
            string strSqlCourseBookDeleteFormat = string.Format(strSqlCourseBookDelete, idString);

            string strSqlEPLBookClassDelete = string.Format(SQL_DEVICE_BOOKSCLASS_DELETE, idString);

            var strSqlArray = new string[] { strSqlCourseBookDeleteFormat, strSqlEPLBookClassDelete, strSqlEPLBookDelete };
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteNonQueryJustForUDisk(sncode, true, strSqlArray, null);
        }

        /// <summary>
        /// Empties all four device tables in one call, removing books, classes, course links and
        /// classifications together.
        /// </summary>
        public static bool ClearDeviceBook(string sncode)
        {
            var strSqlArray = new string[] { SQL_DEVICE_BOOK_CLEAR, SQL_DEVICE_COURSE_BOOKS_CLEAR, SQL_DEVICE_CLASS_CLEAR, SQL_DEVICE_BOOK_CLASS_CLEAR };
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteNonQueryJustForUDisk(sncode, true, strSqlArray, null);
        }

        /// <summary>
        /// Brings one book to the front of the SelectDeviceBooks order by raising its book_index.
        /// Quotes in the id are doubled, and a null id becomes an empty string.
        /// </summary>
        public static bool DeviceBookToTop(string sncode, string idString)
        {
            var strSqlBookTop = string.Format(SQL_DEVICE_BOOK_TOTOP, (idString ?? string.Empty).Replace("'", "''"));
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteNonQueryJustForUDisk(sncode, strSqlBookTop, null);
        }

        /// <summary>
        /// Creates or overwrites the epl_class row keyed by classCode, with importTime bound as a
        /// DateTime value.
        /// </summary>
        public static bool AddClass(string sncode, string classCode, string gradeCode, string className, DateTime importTime)
        {

            #region parameters

            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@classCode",classCode) {DbType=System.Data.DbType.AnsiString},
                new SQLiteParameter("@gradeCode",gradeCode) {DbType=System.Data.DbType.AnsiString},
                new SQLiteParameter("@className",className) {DbType=System.Data.DbType.AnsiString },
                new SQLiteParameter("@import_time",importTime) {DbType=System.Data.DbType.DateTime },
            };
            #endregion
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteNonQueryJustForUDisk(sncode, SQL_DEVICE_CLASS_ADD, parameters);
        }

        /// <summary>
        /// Upserts a book, links it to a class and resets its classification, sending four
        /// statements together in this order: book upsert, course link, classification delete,
        /// classification insert. The link uses the bookId argument while the book and
        /// classification rows use book.bookId, so the link points at this book only when the two
        /// match; time is stored as the text given.
        /// </summary>
        public static bool AddCourseBook(string sncode, DeviceBook book, string classCode, string bookId, string time)
        {
            #region parameters

            SQLiteParameter[] parametersCourseBook = new SQLiteParameter[] {
                new SQLiteParameter("@classCode",classCode) {DbType=System.Data.DbType.AnsiString},
                new SQLiteParameter("@bookId",bookId) {DbType=System.Data.DbType.AnsiString },
                new SQLiteParameter("@time",time) {DbType=System.Data.DbType.AnsiString },
            };

            SQLiteParameter[] parametersBook = new SQLiteParameter[] {
                 new SQLiteParameter("@bookId",book.bookId){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookVersion",book.bookVersion){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookName",book.bookName){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookAuthor",book.bookAuthor){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookSize",book.bookSize ){DbType=DbType.Int32},
                new SQLiteParameter("@bookPress",book.bookPress){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookAge",book.bookAge){DbType=DbType.Int32},
                new SQLiteParameter("@bookIntroduction",book.bookIntroduction){DbType=DbType.String},
                new SQLiteParameter("@bookPlayPath",book.bookPlayPath ){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookCoverUrl",book.bookCoverUrl ){DbType=DbType.AnsiString},
                new SQLiteParameter("@bookPinyin",book.bookPinyin ){DbType=DbType.AnsiString},
                new SQLiteParameter("@cateId",book.cateId ){DbType=DbType.AnsiString},
                new SQLiteParameter("@topicClassCode",book.topicClassCode ){DbType=DbType.String },
                new SQLiteParameter("@domainClassCode",book.domainClassCode ){DbType=DbType.String },
                new SQLiteParameter("@subDomainClassCode",book.subDomainClassCode ){DbType=DbType.String },
                new SQLiteParameter("@hasTeachModel",book.hasTeachModel ){DbType=DbType.Boolean},
            };

            SQLiteParameter[] parametersClassDelete = new SQLiteParameter[] {
                new SQLiteParameter("@bookId",book.bookId) {DbType=System.Data.DbType.AnsiString},
            };

            SQLiteParameter[] parametersClassAdd = new SQLiteParameter[] {
                new SQLiteParameter("@bookId",book.bookId){DbType=DbType.AnsiString},
                new SQLiteParameter("@topicClassCode",book.topicClassCode ){DbType=DbType.String },
                new SQLiteParameter("@domainClassCode",book.domainClassCode ){DbType=DbType.String },
                new SQLiteParameter("@subDomainClassCode",book.subDomainClassCode ){DbType=DbType.String },
            };
            #endregion

            // paramsList and commands are parallel: entry i of one belongs to entry i of the
            // other. The delete must stay before the insert, or it would remove the new
            // classification row.
            var paramsList = new ArrayList() { parametersBook, parametersCourseBook, parametersClassDelete, parametersClassAdd };
            var commands = new string[] { SQL_DEVICE_BOOK_ADD, SQL_DEVICE_COURSE_BOOKS_ADD, SQL_DEVICE_BOOKCLASS_DELETE, SQL_DEVICE_BOOKCLASS_ADD };
            var sqlhelper = deviceSqliteHelper(sncode);
            return sqlhelper.ExecuteNonQueryJustForUDisk(sncode, true, commands, paramsList);
        }
    }
}
