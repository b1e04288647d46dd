/*
 * One class entry; QueryClassList receives a list of these.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseQueryClassList
    {
        public string classCode { get; set; }
        public string className { get; set; }
    }
}
