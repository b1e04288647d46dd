/*
 * Schedule reply holding a grade code, count, page index and a scheduleList of book entries. It
 * answers ParamQueryScheduleByClassAndDate, whose page size is 12.
 */
using System.Collections.Generic;

namespace PrilaTec.Net.Response
{
    public class ResponseQueryScheduleByClassAndDate
    {
        public string gradeCode { get; set; }
        /// <summary>
        /// If count is the total, then 30 entries at a page size of 12 span ceil(30 / 12) = 3
        /// pages.
        /// </summary>
        public int count { get; set; }
        public int pageIndex { get; set; }
        public List<ResponseScheduleBook> scheduleList { get; set; }
    }

    /// <summary>
    /// One scheduled book. Unlike ResponseBook, it adds scheduleTime, updateTime, bookAge,
    /// bookSize, bookVersion, tag and gradeCode, and has no MD5 strings or price.
    /// </summary>
    public class ResponseScheduleBook
    {
        public string scheduleTime { get; set; }
        public string publishTime { get; set; }
        public string bookPress { get; set; }
        public string subDomainClassCode { get; set; }
        public string bookCode { get; set; }
        public string topicClassCode { get; set; }
        public string updateTime { get; set; }
        public string domainClassCode { get; set; }
        public int bookAge { get; set; }
        public string bookName { get; set; }
        public string coverUrl { get; set; }
        public string bookSize { get; set; }
        public string pinyin { get; set; }
        public string bookVersion { get; set; }
        public string bookIntroduction { get; set; }
        public int readNum { get; set; }
        public string cateId { get; set; }
        public string authorName { get; set; }
        public string tag { get; set; }
        public string gradeCode { get; set; }
        public string bookUrl { get; set; }
        public string teachModelURL { get; set; }
    }
}
