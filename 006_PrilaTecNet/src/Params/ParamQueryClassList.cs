using System;

namespace PrilaTec.Net.Params
{
    /// <summary>
    /// Lists the classes for a uid.
    /// </summary>
    [Serializable]
    public class ParamQueryClassList : ParamBase
    {
        public string uid { get; set; }

        public ParamQueryClassList(string uid)
        {
            this.uid = uid;
        }
    }
}
