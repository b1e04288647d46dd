/*
 * Three display names: grade, domain and topic.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseGetLibraryTopicNames
    {
        public  string gradeName { get; set; }

        public string domainName { get; set; }

        public string topicName { get; set; }
    }


}
