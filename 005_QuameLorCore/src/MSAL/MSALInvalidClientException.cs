/*
 * Exception for an invalid MSAL client, pairing a resource error message with the caught exception
 * as its cause.
 */
using System;
using Microsoft.Identity.Client;
using QuameLor.Core.Properties;

namespace QuameLor.Core.MSAL
{
    public class MSALInvalidClientException : Exception
    {
        public MSALInvalidClientException(Exception innerException)
            : base(Resources.Error_MSAL_InvalidClient, innerException) { }
    }
}
