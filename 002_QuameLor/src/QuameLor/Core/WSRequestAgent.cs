using System;
using System.Collections.Generic;
using System.Net;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    /// <summary>
    /// Keeps account of the web service requests the library and the login agent send: a request
    /// is executing from WsRequestExecuting until WsResponseReceived, and both are logged with the
    /// time the request took.
    /// </summary>
    public static class WSRequestAgent
    {
        private static readonly Dictionary<WebRequest, DateTime> executing = new Dictionary<WebRequest, DateTime>();

        /// <summary>
        /// Records the request as executing and returns how many requests are executing now,
        /// this one included; a null request records nothing.
        /// </summary>
        public static int WsRequestExecuting(WebRequest request)
        {
            lock (executing)
            {
                if (request == null)
                    return executing.Count;

                executing[request] = DateTime.UtcNow;
                Logger.Log($"WS request: {request.Method} {request.RequestUri} ({executing.Count} executing)", Logger.Verbosity.DEFAULT);
                return executing.Count;
            }
        }

        /// <summary>
        /// Ends the request's execution; the response, when given, adds its HTTP status to the
        /// log.
        /// </summary>
        public static void WsResponseReceived(WebRequest request, WebResponse response)
        {
            if (request == null)
                return;

            string elapsed = string.Empty;
            lock (executing)
            {
                if (executing.TryGetValue(request, out DateTime started))
                {
                    executing.Remove(request);
                    elapsed = $" after {(long)(DateTime.UtcNow - started).TotalMilliseconds} ms";
                }
            }
            string status = (response as HttpWebResponse)?.StatusCode.ToString() ?? "received";
            Logger.Log($"WS response for {request.RequestUri}: {status}{elapsed}", Logger.Verbosity.DEFAULT);
        }
    }
}
