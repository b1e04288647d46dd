/*
 * Permission reply carrying only a uid.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseQuerySchedulePermission
    {
        public string uid { get; set; }
    }
}
