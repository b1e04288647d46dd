using System;
using System.Net;

namespace PrilaTec.Utility
{
    /// <summary>
    /// A WebClient whose requests close their connection when done.
    /// </summary>
    public class NoKeepAlivesWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request is HttpWebRequest)
            {
                ((HttpWebRequest)request).KeepAlive = false;
            }
            return request;
        }
    }
}
