/*
 * Pairs a method name with a parameter object. Post in ControllerBase builds its form fields
 * directly instead.
 */
using System;

namespace PrilaTec.Net
{
    [Serializable]
    public class RequestParam
    {
        public string method { set; get; }
        public ParamBase content { set; get; }

        public RequestParam(string method,ParamBase content)
        {
            this.method = method;
            this.content = content;
        }
    }
}
