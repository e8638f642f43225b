/*
 * Holds one WebAPITask in a static field that every caller shares.
 */
using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace CertificateFilters;

internal sealed class WebApiTaskHolder
{
	internal static WebAPITask CachedTask;
}
