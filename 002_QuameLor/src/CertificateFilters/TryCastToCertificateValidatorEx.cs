/*
 * Tries to cast an object to SBBCertificateValidatorEx with as, returning null on a type mismatch.
 */
using QuameLor.Core.Subclasses;

namespace CertificateFilters;

internal sealed class TryCastToCertificateValidatorEx
{
	internal static SBBCertificateValidatorEx TryCast(object value)
	{
		return value as SBBCertificateValidatorEx;
	}
}
