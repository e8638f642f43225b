/*
 * Web API error whose caller supplies its own message along with the failing input and cause.
 */
using System;

namespace QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions
{
    public class WebAPIProcessingException : WebAPIException
    {
        public WebAPIProcessingException(string Input, string Message, Exception InnerException) : base(Input, Message, InnerException)
        {
        }
    }
}
