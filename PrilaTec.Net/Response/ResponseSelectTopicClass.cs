/*
 * Topic class node with the same id, level, parentCode and idx layout as
 * ResponseSelectSubDomainClass, but with classCode and className.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseSelectTopicClass
    {
        public int id { get; set; }
        public string classCode { get; set; }
        public string className { get; set; }
        public string level { get; set; }
        public string parentCode { get; set; }
        public int idx { get; set; }
    }
}
