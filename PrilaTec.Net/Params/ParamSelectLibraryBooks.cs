/*
 * Paged, filtered book search: navigation type, first and second codes, a grade code and search
 * text, plus page number and page size.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamSelectLibraryBooks : ParamBase
    {
        public string navigationType { get; set; }

        public string firstCode { get; set; }

        public string secondCode { get; set; }

        public string gradeCode { get; set; }

        public string search { get; set; }

        public int pageNum { get; set; }

        public int pageSize { get; set; }

        public ParamSelectLibraryBooks(string uid, string navigationType, string firstCode, string secondCode, string gradeCode, string search, int pageIndex, int pageSize = 15)
        {
            this.uid = uid;
            this.navigationType = navigationType;
            this.firstCode = firstCode;
            this.secondCode = secondCode;
            this.gradeCode = gradeCode;
            this.search = search;
            // The pageIndex argument is stored as pageNum.
            this.pageNum = pageIndex;
            // Defaults to 15. If pages count from 1, page 2 at the default size covers entries 16
            // to 30.
            this.pageSize = pageSize;
        }
    }
}
