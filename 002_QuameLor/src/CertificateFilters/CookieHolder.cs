/*
 * Holds one shared Cookie reference in a static field, null until assigned.
 */
using System.Net;

namespace CertificateFilters;

internal sealed class CookieHolder
{
	internal static Cookie CachedCookie;
}
