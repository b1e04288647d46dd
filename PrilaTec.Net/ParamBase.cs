/*
 * Base type that Post requires; its uid also travels as a separate form field.
 */
using System;

namespace PrilaTec.Net
{
    [Serializable]
    public class ParamBase
    {
        public string uid { set; get; }
    }
}
