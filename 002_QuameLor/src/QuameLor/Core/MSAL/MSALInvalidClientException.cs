/*
 * Wraps an MSAL failure under the localized invalid-client message, keeping the original as the
 * inner exception.
 */
using System;
using QuameLor.Core.Properties;

namespace QuameLor.Core.MSAL
{
	public class MSALInvalidClientException : Exception
	{
		public MSALInvalidClientException(Exception innerException) : base(Resources.Error_MSAL_InvalidClient, innerException)
		{ }
	}
}
