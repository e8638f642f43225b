/*
 * Holds one SigningProfile in a static field that every caller shares.
 */
using System.Runtime.CompilerServices;
using QuameLor.Core.SigningProfiles;

namespace CertificateFilters;

internal sealed class SigningProfileHolder
{
	internal static SigningProfile CachedProfile;
}
