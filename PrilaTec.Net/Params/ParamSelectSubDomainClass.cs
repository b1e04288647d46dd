/*
 * Query for entries under one parentCode; the constructor leaves uid unset.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamSelectSubDomainClass : ParamBase
    {
        public string parentCode { get; set; }

        public ParamSelectSubDomainClass(string parentCode)
        {
            this.parentCode = parentCode;
        }
    }
}
