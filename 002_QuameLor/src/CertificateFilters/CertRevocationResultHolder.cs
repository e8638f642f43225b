/*
 * Holds one CertRevocationCheckResult in a static field that every caller shares.
 */
using QuameLor.Core;

namespace CertificateFilters;

internal sealed class CertRevocationResultHolder
{
	internal static CertRevocationCheckResult CachedResult;
}
