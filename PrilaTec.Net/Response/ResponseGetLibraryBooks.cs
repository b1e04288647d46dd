/*
 * Reply data for the book list: books in libraryBookInfo with an integer count beside them.
 * ResponseBook is also used by ResponseSelectLibraryBooks.
 */
using System.Collections.Generic;

namespace PrilaTec.Net.Response
{
    public class ResponseGetLibraryBooks
    {
        public List<ResponseBook> libraryBookInfo { get; set; }
        public int count { get; set; }
    }

    /// <summary>
    /// One book entry: cover, book and teaching-model links, with bookUrl and teachModelURL each
    /// paired with an MD5 string, plus catalog codes and display fields.
    /// </summary>
    public class ResponseBook
    {
        public string bookName { get; set; }
        public string coverUrl { get; set; }
        public string bookUrl { get; set; }
        public string bookResourceMD5 { get; set; }
        public string teachModelURL { get; set; }
        public string teachModelMD5 { get; set; }
        public string bookCode { get; set; }
        public string subDomainClassCode { get; set; }
        public string domainClassCode { get; set; }
        public string topicClassCode { get; set; }
        public string cateId { get; set; }
        public string publishTime { get; set; }
        public int readNum { get; set; }
        /// <summary>
        /// Held as float, unlike the double prices in the order and box replies.
        /// </summary>
        public float goodsPrice { get; set; }
        public string pinyin { get; set; }
        public string authorName { get; set; }
        public string bookIntroduction { get; set; }
        public string bookPress { get; set; }
    }
}
