/*
 * Wraps a failure to open a document for a web API input, with the shared open-file error message
 * from resources.
 */
using QuameLor.Core.Properties;
using System;

namespace QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions
{
    public class WebAPIDocumentOpenException : WebAPIException
    {
        public WebAPIDocumentOpenException(string input, Exception exception) : base(input, Resources.Error_OpenFile_Exception, exception)
        {
        }
    }
}
