/*
 * Wraps a failure to download a document for a web API input, with the message from the
 * Error_WebAPI_Document_Download resource.
 */
using QuameLor.Core.Properties;
using System;

namespace QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions
{
    public class WebAPIDocumentDownloadException : WebAPIException
    {
        public WebAPIDocumentDownloadException(string input, Exception exception) : base(input, Resources.Error_WebAPI_Document_Download, exception)
        {
        }
    }
}
