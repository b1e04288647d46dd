/*
 * Message reply; isRegister and num arrive as strings.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseMessage
    {
        public string isRegister { get; set; }
        public string uid { get; set; }
        public string mobileNum { get; set; }
        public string num { get; set; }
    }
}
