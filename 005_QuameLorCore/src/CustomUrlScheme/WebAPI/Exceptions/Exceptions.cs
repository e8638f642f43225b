/*
 * Defines exceptions for web API task failures, each carrying the input string that failed
 * together with a message and an inner exception. The download and open failures use a fixed
 * resource message, while the processing variant accepts any message from its caller.
 */
using SecureBlackbox.ASiCMsCAPILib;
using System;

namespace QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions
{
    public class WebAPIDocumentDownloadException : WebAPIException
    {
        public WebAPIDocumentDownloadException(string input, Exception exception) :
            base(input, Properties.Resources.Error_WebAPI_Document_Download, exception)
        { }
    }

    public class WebAPIDocumentOpenException : WebAPIException
    {
        public WebAPIDocumentOpenException(string input, Exception exception) :
            base(input, Properties.Resources.Error_OpenFile_Exception, exception)
        { }
    }

    public abstract class WebAPIException : Exception
    {
        public WebAPIException(string input, string message, Exception innerException) : base(message, innerException)
        {
            Input = input;
        }

        /// <summary>
        /// Set by the base constructor; because the setter is protected, derived types may reassign
        /// it later.
        /// </summary>
        public string Input { get; protected set; }
    }

    public class WebAPIProcessingException : WebAPIException
    {
        public WebAPIProcessingException(string Input, string Message, Exception InnerException) : base(Input, Message, InnerException)
        {}
    }
}
