/*
 * Schedule query for one class over a date range, paged with a fixed size. The dates are strings
 * sent as given.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamQueryScheduleByClassAndDate : ParamBase
    {
        public string classCode { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }

        public ParamQueryScheduleByClassAndDate(string userName, string classCode, string startDate, string endDate, int pageIndex)
        {
            // The userName argument is stored as uid.
            this.uid = userName;
            this.classCode = classCode;
            this.startDate = startDate;
            this.endDate = endDate;
            this.pageIndex = pageIndex;
            // Always 12 at construction. If pageIndex counts from 1, then pageIndex 3 covers
            // entries 25 to 36.
            this.pageSize = 12;
        }
    }
}
