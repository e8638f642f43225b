/*
 * Tries to cast an object to List<SigningProfile> with as; other list or collection types give
 * null.
 */
using System.Collections.Generic;
using QuameLor.Core.SigningProfiles;

namespace CertificateFilters;

internal sealed class TryCastToSigningProfileList
{
	internal static List<SigningProfile> TryCast(object value)
	{
		return value as List<SigningProfile>;
	}
}
