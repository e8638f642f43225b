/*
 * True only when the response has an X-Fiddler-Session header that is present and not blank.
 */
using System.Net;

namespace QuameLor.Core.ClassExtensions
{
    public static class HttpWebResponseExtension
    {
        public static bool IsFiddlerAutoResponse(this HttpWebResponse response)
        {
            return !string.IsNullOrWhiteSpace(response.GetResponseHeader("X-Fiddler-Session"));
        }
    }
}
