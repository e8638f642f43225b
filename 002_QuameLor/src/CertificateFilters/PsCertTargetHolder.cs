/*
 * Holds one PSCertTarget in a static field that every caller shares.
 */
using QuameLor.Core.PS.Targets;

namespace CertificateFilters;

internal sealed class PsCertTargetHolder
{
	internal static PSCertTarget CachedTarget;
}
