/*
 * WebClient bound to one base URL that sends the app user agent, routes through Util.ApplyProxy
 * and applies a per-call timeout given in seconds.
 */
using System;
using System.IO;
using System.Net;

namespace QuameLor.Core
{
    public class WebClientEx : WebClient
    {
        public int TimeOut { get; private set; }

        public WebClientEx(string url)
        {
            Headers.Add("User-Agent", Common.AppUserAgent);
            BaseAddress = url;
        }

        public byte[] DownloadData(int timeout = 100)
        {
            // Stored before downloading because GetWebRequest reads it while building the request;
            // 100 becomes 100000 ms, and 0 or less keeps the default timeout.
            TimeOut = timeout;

            return DownloadData(BaseAddress);
        }

        public Stream OpenRead(int timeout = 100)
        {
            TimeOut = timeout;

            return OpenRead(BaseAddress);
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (request != null && TimeOut > 0)
            {
                request.Timeout = TimeOut * 1000;
            }

            Util.ApplyProxy(request);

            return request;
        }
    }
}
