using System;
using System.Net;

namespace QuameLor.Core.ClassExtensions
{
    /// <summary>
    /// Extension methods for System.Net.HttpWebResponse
    /// </summary>
    public static class HttpWebResponseExtension
    {
        /// <summary>Detects if response is from a recognized Fiddler test... We use a special Response Header added by Fiddler
        /// whenever it generates a (fake) response rather than passing the request onward.</summary>
        /// <returns>True, if the response appears to have come from Fiddler</returns>
        public static bool IsFiddlerAutoResponse(this HttpWebResponse response)
        {
            // Any non-blank value of this header counts as a Fiddler response; when the header is
            // absent GetResponseHeader gives an empty string, so the result is false.
            return !String.IsNullOrWhiteSpace(response.GetResponseHeader(StringTable.Get(218720)));
        }
    }
}
