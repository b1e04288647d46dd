/*
 * Business layer for one device's book library, keyed by the device serial code and backed by
 * DeviceBookDAL. Queries come back either as DeviceBook entities through the shared reflection
 * mapper or as plain lists of bookId strings. The two AddDeviceBook overloads build a DeviceBook
 * from a local library book or from a scheduled course book, deriving the play and cover paths
 * from the book's id. The course version also records the owning class and schedule time.
 * Single-id deletes quote the id as an SQL string literal before handing it to the data layer.
 */
using PrilaTec.Models.Book;
using PrilaTec.Net.Response;
using PrilaTec.Utility;
using System;
using System.Collections.Generic;
using System.Data;

namespace PrilaTec.BLL.Book
{
    public class DeviceBookBLL : BaseBLL
    {
        /// <summary>
        /// 查询设备书库
        /// </summary>
        /// <param name="keyword">检索关键字</param>
        public static List<DeviceBook> SelectDeviceBooks(string sncode, string keyword)
        {
            DataTable dt = PrilaTec.DAL.Book.DeviceBookDAL.SelectDeviceBooks(sncode, keyword);
            // Columns whose names match DeviceBook properties fill the entity; other columns are
            // ignored.
            return DataSourceToEntry<DeviceBook>(dt);
        }

        /// <summary>
        /// 查询设备书库中已存在的书本
        /// </summary>
        /// <param name="bookIds">书本ID</param>
        public static List<string> FindExistDeviceBooks(string sncode, string[] bookIds)
        {
            List<string> result = new List<string>();
            DataTable dt = PrilaTec.DAL.Book.DeviceBookDAL.FindExistDeviceBooks(sncode, bookIds);
            foreach (DataRow item in dt.Rows)
            {
                // Each returned row must have a bookId column; a DBNull there becomes an empty
                // string through ToString.
                result.Add(item["bookId"].ToString());
            }
            return result;
        }


        public static List<string> FindAllDeviceBookIds(string sncode)
        {
            List<string> result = new List<string>();
            DataTable dt = PrilaTec.DAL.Book.DeviceBookDAL.FindAllDeviceBookIds(sncode);
            foreach (DataRow item in dt.Rows)
            {
                // Same bookId extraction as above, but over every book on the device rather than a
                // given subset.
                result.Add(item["bookId"].ToString());
            }
            return result;
        }


        /// <summary>
        /// 查询设备书库是否存在此书本
        /// </summary>
        /// <param name="sncode">设备SN</param>
        /// <param name="bookId">书本ID</param>
        /// <returns>存在:true 不存在:false</returns>
        public static bool ExistDeviceBook(string sncode, string bookId)
        {
            // A one-element array reuses the batch lookup; any matching row counts as present.
            DataTable dt = PrilaTec.DAL.Book.DeviceBookDAL.FindExistDeviceBooks(sncode, new string[] { bookId });
            return dt.Rows.Count > 0;
        }



        /// <summary>
        /// 将本地书库的书本添加到设备库中
        /// </summary>
        public static bool AddDeviceBook(string sncode, LocalBook book)
        {
            DeviceBook newBook = new DeviceBook();
            newBook.bookId = book.bookId;
            newBook.bookVersion = book.bookVersion;
            newBook.bookName = book.bookName;
            newBook.bookAuthor = book.bookAuthor;
            newBook.bookSize = book.bookSize;
            newBook.bookPress = book.bookPress;
            newBook.bookAge = book.bookAge;
            newBook.bookIntroduction = book.bookIntroduction;
            // Play and cover paths are relative and built from the id, e.g. id "B100" gives
            // "Book/B100" and "Book/B100.png".
            newBook.bookPlayPath = "Book/" + book.bookId;
            newBook.bookCoverUrl = "Book/" + book.bookId+".png";
            newBook.bookPinyin = book.bookPinyin;
            newBook.cateId = book.cateId;
            newBook.topicClassCode = book.topicClassCode;
            newBook.domainClassCode = book.domainClassCode;
            newBook.subDomainClassCode = book.subDomainClassCode;
            newBook.hasTeachModel = book.hasTeachModel;
            return PrilaTec.DAL.Book.DeviceBookDAL.AddDeviceBook(sncode, newBook);
        }

        /// <summary>
        /// 将课程书本添加到设备库中
        /// </summary>
        public static bool AddDeviceBook(string sncode, ResponseScheduleBook book,ResponseQueryClassList ownerClass)
        {
            DeviceBook newBook = new DeviceBook();
            // For course books the bookCode serves as the device book id and is also passed
            // separately to AddCourseBook below.
            newBook.bookId = book.bookCode;
            newBook.bookVersion = book.bookVersion;
            newBook.bookName = book.bookName;
            newBook.bookAuthor = book.authorName;
            int size = 0;
            // TryParse sets size to 0 when bookSize is missing or not numeric, e.g. "12a" gives 0.
            int.TryParse(book.bookSize, out size);
            newBook.bookSize = size;
            newBook.bookPress = book.bookPress;
            newBook.bookAge = book.bookAge;
            newBook.bookIntroduction = book.bookIntroduction;
            newBook.bookPlayPath = "Book/" + book.bookCode;
            newBook.bookCoverUrl = "Book/" + book.bookCode + ".png";
            newBook.bookPinyin = book.pinyin;
            int cateId = 0;
            // cateId falls back to 0 the same way when the text is not an integer.
            int.TryParse(book.cateId, out cateId);
            newBook.cateId = cateId; 
            newBook.topicClassCode = book.topicClassCode;
            newBook.domainClassCode = book.domainClassCode;
            newBook.subDomainClassCode = book.subDomainClassCode;
            // The teaching-model flag is derived from whether a teaching-model URL was supplied,
            // not copied from the response.
            newBook.hasTeachModel = !string.IsNullOrEmpty(book.teachModelURL);
            // The class record is written first, stamped with the current local time, and its
            // result is ignored, so it stays even if the course-book insert later fails.
            DAL.Book.DeviceBookDAL.AddClass(sncode, ownerClass.classCode,book.gradeCode, ownerClass.className, DateTime.Now);
            // A schedule time Convert.ToDateTime cannot read throws here, after the class record
            // has already been written.
            string time = TimeHelper.GetTimeStamp(Convert.ToDateTime(book.scheduleTime));
            return PrilaTec.DAL.Book.DeviceBookDAL.AddCourseBook(sncode, newBook, ownerClass.classCode, book.bookCode, time);
        }

        /// <summary>
        /// 清除设备书库
        /// </summary>
        public static bool ClearDeviceBooks(string sncode)
        {
            return PrilaTec.DAL.Book.DeviceBookDAL.ClearDeviceBook(sncode);
        }

        /// <summary>
        /// 删除设备书本
        /// </summary>
        public static bool DeleteDeviceBooks(string sncode, string bookId, string classCode = "")
        {
            // The id is wrapped in single quotes with embedded quotes doubled, so "O'Neil" becomes
            // 'O''Neil' and null becomes ''; classCode defaults to empty.
            return PrilaTec.DAL.Book.DeviceBookDAL.DeleteDeviceBook(sncode, "\'" + (bookId ?? string.Empty).Replace("\'", "\'\'") + "\'", classCode);
        }

        /// <summary>
        /// 设备本书置顶
        /// </summary>
        public static bool DeviceBookToTop(string sncode, string bookId)
        {
            return DAL.Book.DeviceBookDAL.DeviceBookToTop(sncode, bookId);
        }
    }
}
