/*
 * Exception for a cancelled interactive sign-in, carrying a resource message and the original
 * exception.
 */
using System;
using QuameLor.Core.Properties;

namespace QuameLor.Core.MSAL
{
    public class MSALInteractiveLoginCancelledException : Exception
    {
        public MSALInteractiveLoginCancelledException(Exception innerException)
            : base(Resources.Error_MSAL_OAuthCancelled, innerException) { }
    }
}
