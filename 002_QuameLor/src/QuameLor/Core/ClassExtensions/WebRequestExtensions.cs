/*
 * Reads a request's traceparent header, adds the program's custom X- headers to outgoing requests,
 * and applies the proxy setting through Util.
 */
using System.Net;

namespace QuameLor.Core.ClassExtensions
{
    public static class WebRequestExtensions
    {
        public static string GetTraceparentHeaderValue(this WebRequest request)
        {
            // The header indexer returns null when traceparent was never set.
            return request.Headers["traceparent"];
        }

        public static void AddXDateTimeHeader_DEBUG(this WebRequest request)
        {
        }

        public static void AddXRTHeader(this WebRequest request)
        {
            // Headers.Add appends, so calling this twice leaves two comma-joined values under
            // X-RT; the same holds for the other Add methods.
            request.Headers.Add("X-RT", Util.GetLTDXRT());
        }

        public static void AddXUserAgentHeader(this WebRequest request)
        {
            request.Headers.Add("X-User-Agent", Common.AppUserAgent);
        }

        public static void AddXUserLangHeader(this WebRequest request)
        {
            // The value comes from a resource string, so it follows the culture used for resource
            // lookup.
            request.Headers.Add("X-User-Lang", Properties.Resources.WebArchive_Language);
        }

        /// <summary>
        /// Sets the proxy of the program's proxy settings on the request (Util.ApplyProxy) and
        /// returns it.
        /// </summary>
        public static WebRequest ApplyProxy(this WebRequest request)
        {
            return Util.ApplyProxy(request);
        }
    }
}
