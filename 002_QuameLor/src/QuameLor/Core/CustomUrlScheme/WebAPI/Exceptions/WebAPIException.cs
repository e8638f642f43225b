/*
 * Abstract base for web API errors that carries the failing input beside the message and inner
 * exception; only subclasses can replace Input.
 */
using System;

namespace QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions
{
    public abstract class WebAPIException : Exception
    {
        private string input;

        public WebAPIException(string input, string message, Exception innerException) : base(message, innerException)
        {
            Input = input;
        }

        public string Input
        {
            get { return input; }
            protected set { input = value; }
        }
    }
}
