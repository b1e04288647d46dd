/*
 * Carries three string codes, stored in the constructor's argument order. The constructor leaves
 * uid unset.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamGetLibraryTopicNames : ParamBase
    {
        public string subDomainClassCode { get; set; }
        public string topicClassCode { get; set; }
        public string cateId { get; set; }
        public ParamGetLibraryTopicNames(string subDomainClassCode, string topicClassCode, string cateId)
        {
            this.subDomainClassCode = subDomainClassCode;
            this.topicClassCode = topicClassCode;
            this.cateId = cateId;
        }
    }
}
