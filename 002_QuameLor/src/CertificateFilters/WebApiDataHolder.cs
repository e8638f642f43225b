/*
 * Holds one WebAPIData in a static field that every caller shares.
 */
using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace CertificateFilters;

internal sealed class WebApiDataHolder
{
	internal static WebAPIData CachedData;
}
