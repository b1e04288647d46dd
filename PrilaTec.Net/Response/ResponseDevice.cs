/*
 * Device record returned by the device calls. Times and status are strings as received;
 * maxDownloadNum is the only numeric field.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseDevice
    {
        public string createTime { get; set; }
        public string deviceNo { get; set; }
        public string deviceStatus { get; set; }
        public string deviceType { get; set; }
        public string expireTime { get; set; }
        public int maxDownloadNum { get; set; }
        public string version { get; set; }
        public string deviceAlias { get; set; }
    }
}
