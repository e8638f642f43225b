/*
 * Holds one shared HttpResponseMessage reference in a static field, null until assigned.
 */
using System.Net.Http;

namespace CertificateFilters;

internal sealed class HttpResponseHolder
{
	internal static HttpResponseMessage CachedMessage;
}
