/*
 * Holds one shared Func<SigningProfile, bool> predicate in a static field, null until assigned.
 */
using System;
using System.Runtime.CompilerServices;
using QuameLor.Core.SigningProfiles;

namespace CertificateFilters;

internal sealed class SigningProfileFilterHolder
{
	internal static Func<SigningProfile, bool> CachedFilter;
}
