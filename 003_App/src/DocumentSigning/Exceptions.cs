/*
 * Two exception types for reporting failures: AuthorizationException falls back to the
 * ErrorMessages2.Error_AuthorizationRequired text, and ClientException always takes its message
 * from the caller.
 */
using System;
using App.Signing;

namespace DocumentSigning
{
    public class AuthorizationException : Exception
    {
        /// <summary>
        /// With no argument, the message comes from the resource string.
        /// </summary>
        public AuthorizationException()
            : base(ErrorMessages2.Error_AuthorizationRequired)
        {
            return;
        }

        public AuthorizationException(string message)
            : base(message)
        {
            return;
        }
    }

    public class ClientException : Exception
    {
        public ClientException(string message)
            : base(message)
        {
            return;
        }
    }
}
