/*
 * Holds one SBBCertificateValidatorEx in a static field that every caller shares.
 */
using QuameLor.Core.Subclasses;

namespace CertificateFilters;

internal sealed class CertificateValidatorHolder
{
	internal static SBBCertificateValidatorEx CachedValidator;
}
