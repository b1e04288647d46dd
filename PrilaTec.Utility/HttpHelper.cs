using System.Collections.Specialized;
using System.Text;

namespace PrilaTec.Utility
{
    /// <summary>
    /// Form posts to the server.
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// Posts the fields as a form and returns the reply text, read as UTF-8.
        /// </summary>
        public static string Post(string url, NameValueCollection nvc)
        {
            using (NoKeepAlivesWebClient client = new NoKeepAlivesWebClient())
            {
                client.Encoding = Encoding.UTF8;
                return Encoding.UTF8.GetString(client.UploadValues(url, "POST", nvc));
            }
        }
    }
}
