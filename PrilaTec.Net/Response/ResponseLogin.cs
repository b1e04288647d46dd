/*
 * Login reply with the identity fields uid, token, homeUid and trueName, plus a showDomainCode
 * flag and a domainType string.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseLogin
    {
        public string homeUid { get; set; }
        public string trueName { get; set; }
        public bool showDomainCode { get; set; }
        public string domainType { get; set; }

        public string uid { get; set; }
        public string token { get; set; }
    }
}
