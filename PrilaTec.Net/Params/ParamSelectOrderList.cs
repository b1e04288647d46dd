/*
 * Paged order-list query. Uid, page index and page size all come from the constructor, with no
 * default size.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamSelectOrderList :ParamBase
    {
        public int pageIndex { get; set; }
        public int pageSize { get; set; }

        public ParamSelectOrderList(string uid, int pageIndex, int pageSize)
        {
            this.uid = uid;
            this.pageIndex = pageIndex;
            this.pageSize = pageSize;
        }
    }
}
