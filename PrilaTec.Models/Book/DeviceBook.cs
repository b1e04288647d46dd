/*
 * Holds one picture book's metadata in the shape an interface delivers it, with its update and
 * create times allowed to be null, and builds the path where that book's cover image is kept under
 * the application's temp folder.
 */
using System;

namespace PrilaTec.Models.Book
{
    /// <summary>
    /// 绘本信息（接口定制）
    /// </summary>
    public class DeviceBook
    {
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
        /// <summary>
        /// Nullable here, unlike LocalBook, so a missing time stays null instead of becoming a
        /// default date.
        /// </summary>
        public DateTime? updateTime { get; set; }
        public DateTime? createTime { get; set; }
        public string favoriteId { get; set; }
        public string topicClassCode { get; set; }
        public string domainClassCode { get; set; }
        public string subDomainClassCode { get; set; }
        /// <summary>
        /// 是否有学仿
        /// </summary>
        public bool hasTeachModel { get; set; }
        /// <summary>
        /// 获取设备封面的路径
        /// </summary>
        /// <returns></returns>
        public string GetDeviceConverPath()
        {
            // Builds BaseDirectory\temp\Book\<bookId>.png without creating or checking anything on
            // disk; a null or empty bookId yields a file named just .png.
            return System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "temp", "Book", $"{this.bookId}.png");
        }
    }
}
