/*
 * Holds a picture book as stored in the local database, including MD5 values for its book file and
 * its teaching package, and turns a network response book into that form. The static helpers
 * derive paths from the Book folder under the application base directory, and FromResponseBook
 * uses them to fill the play path and cover path, so both follow the book code.
 */
using System;

namespace PrilaTec.Models.Book
{
    /// <summary>
    /// 本地绘本信息（本地数据库定义）
    /// </summary>
    public class LocalBook
    {
        /// <summary>
        /// 绘本内容（学仿包）MD5
        /// </summary>
        public string teachModelMD5 { get; set; }
        /// <summary>
        /// 绘本文件MD5
        /// </summary>
        public string bookResourceMD5 { get; set; }
        public string bookId { get; set; }
        public string bookVersion { get; set; }
        public string bookName { get; set; }
        public string bookAuthor { get; set; }
        public string bookPage { get; set; }
        public int bookSize { get; set; }
        public string bookPress { get; set; }
        public int bookAge { get; set; }
        public string bookIntroduction { get; set; }
        public string avgScore { get; set; }
        public string bookPrice { get; set; }
        public string bookmarketPrice { get; set; }
        public string bookPlayPath { get; set; }
        public string bookCoverUrl { get; set; }
        public string bookPinyin { get; set; }
        public int cateId { get; set; }
        public DateTime updateTime { get; set; }
        public DateTime createTime { get; set; }
        public string favoriteId { get; set; }
        public string topicClassCode { get; set; }
        public string domainClassCode { get; set; }
        public string subDomainClassCode { get; set; }

        /// <summary>
        /// 是否拥有学仿
        /// </summary>
        public bool hasTeachModel { get; set; }

        /// <summary>
        /// The extension is appended as given, so it must carry its own dot: ("b1", ".png") gives
        /// BaseDirectory\Book\b1.png.
        /// </summary>
        public static string GetLocalBookPath(string bookid, string extention)
        {
            return System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Book", $"{bookid}{extention}");
        }
        /// <summary>
        /// Same folder that GetLocalBookPath places its files in.
        /// </summary>
        public static string GetLocalBookDir()
        {
            return System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Book");
        }

        /// <summary>
        /// Relative rather than rooted at the base directory, and with no extension: "b1" gives
        /// Book\b1.
        /// </summary>
        public static string GetBookPlayPath(string bookid)
        {
            return System.IO.Path.Combine("Book", bookid);
        }


        public static LocalBook FromResponseBook(Net.Response.ResponseBook source)
        {
            // Fields the response lacks get fixed values: an empty version, size 0 and age -1.
            // cateId becomes -1 when null or empty; otherwise Convert.ToInt32 parses it and throws
            // on non-numeric text. hasTeachModel is true only when teachModelURL is non-empty.
            // Price, score, page, favorite and the dates keep their type defaults.
            LocalBook bookInfo = new LocalBook()
            {
                bookId = source.bookCode,
                bookVersion = "",
                bookName = source.bookName,
                bookAuthor = source.authorName,
                bookSize = 0,
                bookPress = source.bookPress,
                bookAge = -1,
                bookIntroduction = source.bookIntroduction,
                bookPlayPath = GetBookPlayPath(source.bookCode),
                bookCoverUrl = GetLocalBookPath(source.bookCode, ".png"),
                bookPinyin = source.pinyin,
                cateId = string.IsNullOrEmpty(source.cateId) ? -1 : Convert.ToInt32(source.cateId),
                topicClassCode = source.topicClassCode,
                domainClassCode = source.domainClassCode,
                subDomainClassCode = source.subDomainClassCode,
                hasTeachModel = !string.IsNullOrEmpty(source.teachModelURL),

                bookResourceMD5 = source.bookResourceMD5,
                teachModelMD5 = source.teachModelMD5
            };

            return bookInfo;
        }
    }
}
