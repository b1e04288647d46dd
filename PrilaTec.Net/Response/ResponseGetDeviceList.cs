/*
 * Holds homeUid, trueName, uid and token, the same four string fields that ResponseLogin also has.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseGetDeviceList 
    {
        public string homeUid { get; set; }
        public string trueName { get; set; }
        public string uid { get; set; }
        public string token { get; set; }
    }
}
