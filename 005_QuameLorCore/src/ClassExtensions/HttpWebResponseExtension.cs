/*
 * Adds an extension that reports whether an HTTP response carries a non-blank
 * X-Fiddler-AutoResponse header.
 */
using System;

namespace QuameLor.Core.ClassExtensions
{
    public static class HttpWebResponseExtension
    {
        public static bool IsFiddlerAutoResponse(this System.Net.HttpWebResponse response)
        {
            return !String.IsNullOrWhiteSpace(response.GetResponseHeader("X-Fiddler-AutoResponse"));
        }
    }
}
