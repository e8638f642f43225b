/*
 * Tries to cast to Error with as, returning null on a type mismatch.
 */
using QuameLor.Core;

namespace CertificateFilters;

internal sealed class TryCastToError
{
	internal static Error TryCast(object value)
	{
		return value as Error;
	}
}
