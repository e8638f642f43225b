/*
 * Holds one shared ICredentials reference in a static field, null until assigned.
 */
using System.Net;

namespace CertificateFilters;

internal sealed class CredentialsHolder
{
	internal static ICredentials CachedCredentials;
}
