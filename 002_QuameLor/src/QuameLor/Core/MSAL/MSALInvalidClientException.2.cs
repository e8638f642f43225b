/*
 * Wraps an MSAL failure in an exception carrying the localized invalid-client error message.
 */
using System;


namespace QuameLor.Core.MSAL {
    public class MSALInvalidClientException : Exception {
        public MSALInvalidClientException(Exception innerException) : base(Properties.Resources.Error_MSAL_InvalidClient, innerException) { }
    }
}
