/*
 * Holds one shared WebProxy reference in a static field, null until assigned.
 */
using System.Net;

namespace CertificateFilters;

internal sealed class WebProxyHolder2
{
	internal static WebProxy CachedProxy;
}
