/*
 * Tries to cast an object to WebAPICertificateFilter with as, returning null on a type mismatch.
 */
using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace CertificateFilters;

internal sealed class TryCastToWebApiCertificateFilter
{
	internal static WebAPICertificateFilter TryCast(object value)
	{
		return value as WebAPICertificateFilter;
	}
}
