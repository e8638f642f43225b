/*
 * Tries to cast to TElHTTPOCSPClient with as, returning null on a type mismatch.
 */
using SBHTTPOCSPClient;

namespace CertificateFilters;

internal sealed class TryCastToOcspClient
{
	internal static TElHTTPOCSPClient TryCast(object value)
	{
		return value as TElHTTPOCSPClient;
	}
}
