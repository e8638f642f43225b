/*
 * Holds one WebAPICertificateFilter in a static field, null until assigned.
 */
using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace CertificateFilters;

internal sealed class WebApiCertificateFilterHolder
{
	internal static WebAPICertificateFilter CachedFilter;
}
