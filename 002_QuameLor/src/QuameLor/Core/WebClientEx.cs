/*
 * Downloads from a fixed base URL with a timeout in seconds and proxy settings. The timeout
 * overloads store TimeOut, then WebClient calls GetWebRequest, which reads it.
 */
namespace QuameLor.Core
{
    using System;
    using System.IO;
    using System.Net;

    public class WebClientEx : WebClient
    {
        int timeOut;

        public WebClientEx(string url) {
            Headers.Add(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(31670), Common.AppUserAgent);
            BaseAddress = url;
        }

        public int TimeOut
        {
            get { return timeOut; }
            private set { timeOut = value; }
        }

        /// <summary>
        /// Timeout is in seconds and stays stored for later requests from this client.
        /// </summary>
        public Byte[] DownloadData(int timeout = 100) {
            TimeOut = timeout;
            return DownloadData(BaseAddress);
        }

        public System.IO.Stream OpenRead(int timeout = 100) {
            TimeOut = timeout;
            return OpenRead(BaseAddress);
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (request != null) {
                // Zero or negative keeps the request's own default; 100 seconds becomes 100000 ms.
                if (TimeOut > 0)
                    request.Timeout = TimeOut * 1000;
            }
            Util.ApplyProxy(request);
            return request;
        }
    }
}
