/*
 * Keeps the local book catalogue in the local_books table through the shared managerSqliteHelper.
 * It offers filtered listing, optionally paged with a total count, plus existence checks, single
 * inserts, deletes by id and a full clear. Filters are built as " and ..." fragments with bound
 * parameters and spliced into templates whose where 1=1 accepts any number of them. Each write
 * method returns true only when at least one row changed.
 */
using PrilaTec.Models.Book;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace PrilaTec.DAL.Book
{
    public class LocalBookDAL : SQLiteInitialization
    {

        /// <summary>
        /// {0} receives the filter fragments and {1} an optional limit clause; the newest ID comes
        /// first.
        /// </summary>
        public static string SQL_LOCALBOOK_SELECTALL = "select ID, bookId,bookVersion,bookName,bookAuthor,bookSize,bookPress,bookAge,bookIntroduction,bookPlayPath , bookCoverUrl,bookPinyin,cateId,topicClassCode,domainClassCode,subDomainClassCode,hasTeachModel from local_books where 1=1 {0} order by ID desc {1};";

        /// <summary>
        /// Takes the same filter fragment as SQL_LOCALBOOK_SELECTALL, so the count matches the
        /// unpaged list.
        /// </summary>
        public static string SQL_LOCALBOOK_SELECTALLCOUNT = "select count(1) from local_books where 1=1 {0} ;";

        public static string SQL_LOCALBOOK_SELECTEXISTIDS = "select bookId from local_books where bookId in ({0});";

        public static string SQL_LOCALBOOK_DELETE = "delete FROM local_books where bookId in ({0});";

        public static string SQL_LOCALBOOK_CLEAR = "delete FROM local_books;";

        /// <summary>
        /// This is a plain insert, not an upsert, so what happens when a bookId is added again
        /// depends on the table's constraints.
        /// </summary>
        public static string SQL_LOCALBOOK_ADD = "insert into local_books(bookId,bookVersion,bookName,bookAuthor,bookSize,bookPress,bookAge,bookIntroduction,bookPlayPath , bookCoverUrl,bookPinyin,cateId,topicClassCode,domainClassCode,subDomainClassCode,hasTeachModel)Values(@bookId,@bookVersion,@bookName,@bookAuthor,@bookSize,@bookPress,@bookAge,@bookIntroduction,@bookPlayPath , @bookCoverUrl,@bookPinyin,@cateId,@topicClassCode,@domainClassCode,@subDomainClassCode,@hasTeachModel);";

        /// <summary>
        /// Unpaged listing. Each non-empty argument adds one equality filter, except keyword, which
        /// matches any bookName that contains it; all filters are joined with and. When every
        /// argument is empty, all rows are returned.
        /// </summary>
        public static DataTable SelectLocalBooks(string domainClassCode, string topicClassCode, string subDomainClassCode, string cateId, string keyword)
        {
            var sb = new StringBuilder();
            var parameters = new List<SQLiteParameter>();
            if (!string.IsNullOrEmpty(keyword))
            {
                sb.Append(" and  bookName like @keyword  ");
                parameters.Add(new SQLiteParameter("@keyword", "%" + keyword + "%"));
            }

            if (!string.IsNullOrEmpty(domainClassCode))
            {
                sb.Append(" and domainClassCode = @domainClassCode ");
                parameters.Add(new SQLiteParameter("@domainClassCode", domainClassCode));
            }

            if (!string.IsNullOrEmpty(topicClassCode))
            {
                sb.Append(" and topicClassCode = @topicClassCode ");
                parameters.Add(new SQLiteParameter("@topicClassCode", topicClassCode));
            }

            if (!string.IsNullOrEmpty(subDomainClassCode))
            {
                sb.Append(" and subDomainClassCode = @subDomainClassCode ");
                parameters.Add(new SQLiteParameter("@subDomainClassCode", subDomainClassCode));
            }

            if (!string.IsNullOrEmpty(cateId))
            {
                sb.Append(" and cateId = @cateId ");
                parameters.Add(new SQLiteParameter("@cateId", cateId));
            }

            // The empty second argument leaves the limit clause out.
            string sql = string.Format(SQL_LOCALBOOK_SELECTALL, sb.ToString(), "");

            return managerSqliteHelper.ExecuteDataTable(sql, parameters.Count > 0 ? parameters.ToArray() : null);
        }

        /// <summary>
        /// Paged variant: builds the same filters, counts the matching rows into totalCount first,
        /// then fetches one page. pageIndex starts at 1.
        /// </summary>
        public static DataTable SelectLocalBooks(string domainClassCode, string topicClassCode, string subDomainClassCode, string cateId, string keyword, int pageIndex, int pageSize, out int totalCount)
        {
            var sb = new StringBuilder();
            var parameters = new List<SQLiteParameter>();
            if (!string.IsNullOrEmpty(keyword))
            {
                sb.Append(" and  bookName like @keyword  ");
                parameters.Add(new SQLiteParameter("@keyword", "%" + keyword + "%"));
            }

            if (!string.IsNullOrEmpty(domainClassCode))
            {
                sb.Append(" and domainClassCode = @domainClassCode ");
                parameters.Add(new SQLiteParameter("@domainClassCode", domainClassCode));
            }

            if (!string.IsNullOrEmpty(topicClassCode))
            {
                sb.Append(" and topicClassCode = @topicClassCode ");
                parameters.Add(new SQLiteParameter("@topicClassCode", topicClassCode));
            }

            if (!string.IsNullOrEmpty(subDomainClassCode))
            {
                sb.Append(" and subDomainClassCode = @subDomainClassCode ");
                parameters.Add(new SQLiteParameter("@subDomainClassCode", subDomainClassCode));
            }

            if (!string.IsNullOrEmpty(cateId))
            {
                sb.Append(" and cateId = @cateId ");
                parameters.Add(new SQLiteParameter("@cateId", cateId));
            }

            string countSql = string.Format(SQL_LOCALBOOK_SELECTALLCOUNT, sb.ToString(), "");
            // The scalar is converted to an int through its text form.
            totalCount = int.Parse(managerSqliteHelper.ExecuteScalar(countSql, parameters.Count > 0 ? parameters.ToArray() : null).ToString());

            // The offset is pageSize times (pageIndex - 1): pageIndex 3 with pageSize 20 gives
            // limit 40,20, which is rows 41 to 60 in ID-descending order.
            string limitStr = string.Format("limit {0},{1}", pageSize * (pageIndex - 1), pageSize);
            string sql = string.Format(SQL_LOCALBOOK_SELECTALL, sb.ToString(), limitStr);

            return managerSqliteHelper.ExecuteDataTable(sql, parameters.Count > 0 ? parameters.ToArray() : null);
        }


        /// <summary>
        /// Returns which of the given ids exist, quoting each id as a literal with inner quotes
        /// doubled and null read as an empty string.
        /// </summary>
        public static DataTable FindExistLocalBooks(string[] bookIds)
        {
            var quotedIds = bookIds.Select(item => string.Format("'{0}'", (item ?? string.Empty).Replace("'", "''")));
            var idString = string.Join(",", quotedIds);

            string sql = string.Format(SQL_LOCALBOOK_SELECTEXISTIDS, idString);
            return managerSqliteHelper.ExecuteDataTable(sql, null);
        }

        /// <summary>
        /// Inserts one book and returns true when the insert affected a row; hasTeachModel is bound
        /// as a Boolean.
        /// </summary>
        public static bool AddLocalBook(LocalBook book)
        {
            #region parameters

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
                new SQLiteParameter("@hasTeachModel",book.hasTeachModel ){DbType=DbType.Boolean},
            };

            #endregion

            return managerSqliteHelper.ExecuteNonQuery(SQL_LOCALBOOK_ADD, parameters) > 0;
        }

        /// <summary>
        /// Quotes each id the same way as FindExistLocalBooks and hands the resulting list to the
        /// string overload.
        /// </summary>
        public static bool DeleteLocalBook(string[] bookIds)
        {
            var quotedIds = bookIds.Select(item => string.Format("'{0}'", (item ?? string.Empty).Replace("'", "''")));
            var idString = string.Join(",", quotedIds);

            return DeleteLocalBook(idString);
        }

        /// <summary>
        /// idString goes into the IN list unchanged, so it must already be quoted literals such as
        /// 'a','b'. Returns false when no row matched.
        /// </summary>
        public static bool DeleteLocalBook(string idString)
        {
            string sql = string.Format(SQL_LOCALBOOK_DELETE, idString);
            return managerSqliteHelper.ExecuteNonQuery(sql, null) > 0;
        }

        /// <summary>
        /// Returns false when the table was already empty, because no row was deleted.
        /// </summary>
        public static bool ClearLocalBook()
        {
            return managerSqliteHelper.ExecuteNonQuery(SQL_LOCALBOOK_CLEAR, null) > 0;
        }
    }
}
