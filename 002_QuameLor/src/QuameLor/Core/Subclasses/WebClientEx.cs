/*
 * WebClient bound to one base URL that sends the application's User-Agent. The DownloadData and
 * OpenRead overloads take a timeout in seconds, store it, and fetch BaseAddress. GetWebRequest
 * then applies that timeout and the proxy to each request.
 */
using System;

namespace QuameLor.Core.Subclasses
{
    public class WebClientEx : System.Net.WebClient
    {
        public WebClientEx(string url)
        {
            Headers.Add("User-Agent", Common.AppUserAgent);
            BaseAddress = url;
        }

        public int TimeOut { get; private set; } = 0;

        public byte[] DownloadData(int timeout = 100)
        {
            TimeOut = timeout;
            return DownloadData(BaseAddress);
        }
        public System.IO.Stream OpenRead(int timeout = 100)
        {
            TimeOut = timeout;
            return OpenRead(BaseAddress);
        }

        protected override System.Net.WebRequest GetWebRequest(Uri address)
        {
            System.Net.WebRequest wReq = base.GetWebRequest(address);
            if (wReq != null)
            {
                if (TimeOut > 0)
                {
                    // The timeout is converted from seconds to milliseconds; the default of 100
                    // becomes 100000 ms, and zero keeps the request's own default.
                    wReq.Timeout = TimeOut * 1000;
                }
            }
            Util.ApplyProxy(wReq);
            return wReq;
        }
    }
}
