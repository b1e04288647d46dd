/*
 * One classification node: id, domainCode, domainName, level, a parentCode link, idx and
 * domainType.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseSelectSubDomainClass
    {
        public int id { get; set; }
        public string domainCode { get; set; }
        public string domainName { get; set; }
        public string level { get; set; }
        public string parentCode { get; set; }
        public int idx { get; set; }
        public string domainType { get; set; }
    }
}
