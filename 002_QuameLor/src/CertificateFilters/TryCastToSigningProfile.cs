/*
 * Tries to cast to SigningProfile with as, returning null on a type mismatch.
 */
using QuameLor.Core.SigningProfiles;

namespace CertificateFilters;

internal sealed class TryCastToSigningProfile
{
	internal static SigningProfile TryCast(object value)
	{
		return value as SigningProfile;
	}
}
