/*
 * Book-list query by domain and classification, with an optional page object that stays null
 * unless assigned.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamGetLibraryBooks : ParamBase
    {
        public string domainCode { get; set; }
        public string classify { get; set; }
        public string newOrHot { get; set; }
        public ParamPageSize pageVo { get; set; }

        public ParamGetLibraryBooks(string uid, string domainCode, string bookCode)
        {
            this.uid = uid;
            this.domainCode = domainCode;
            // The constructor's bookCode argument is stored as classify.
            this.classify = bookCode;
            // Always starts as "new"; assign newOrHot afterwards to send another value.
            this.newOrHot = "new";
        }
    }
}
