/*
 * Page number and page size, both held as strings, nested as pageVo in ParamGetLibraryBooks.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamPageSize
    {
        public string page { get; set; }
        public string pageSize { get; set; }
    }
}
