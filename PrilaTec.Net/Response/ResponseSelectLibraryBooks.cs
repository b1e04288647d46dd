/*
 * Paged book-search reply: list holds ResponseBook entries alongside pageNum, pageSize and the
 * navigation fields as received.
 */
using System.Collections.Generic;

namespace PrilaTec.Net.Response
{
    public class ResponseSelectLibraryBooks
    {
        /// <summary>
        /// If total counts all matches, then a total of 40 at pageSize 15 gives pages = 3.
        /// </summary>
        public int total { get; set; }
        public List<ResponseBook> list { get; set; }
        public int pageNum { get; set; }
        public int pageSize { get; set; }
        public int size { get; set; }
        public int startRow { get; set; }
        public int endRow { get; set; }
        public int pages { get; set; }
        public int prePage { get; set; }
        public int nextPage { get; set; }
        public bool isFirstPage { get; set; }
        public bool isLastPage { get; set; }
        public bool hasPreviousPage { get; set; }
        public bool hasNextPage { get; set; }
        public int navigatePages { get; set; }
        public List<int> navigatepageNums { get; set; }
        public int navigateFirstPage { get; set; }
        public int navigateLastPage { get; set; }
        public int firstPage { get; set; }
        public int lastPage { get; set; }
    }
}
