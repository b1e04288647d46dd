/*
 * Registration reply in which every field, status included, is a string.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseRegiste
    {
        public string uid { get; set; }
        public string token { get; set; }
        public string bindMobile { get; set; }
        public string status { get; set; }
        public string hasJoinRegisterAnswerSendBook { get; set; }
    }
}
