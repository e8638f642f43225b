/*
 * Casts an object to DiffieHellman; an object of another type throws InvalidCastException.
 */
using Org.Mentalis.Security.Cryptography;

namespace CertificateFilters;

internal sealed class CastToDiffieHellman
{
	internal static DiffieHellman Cast(object value)
	{
		return (DiffieHellman)value;
	}
}
