/*
 * Tries to cast an object to AlgorithmMismatchException with as, returning null when the types do
 * not match.
 */
using QuameLor.Core.Exceptions;

namespace CertificateFilters;

internal sealed class TryCastToAlgorithmMismatchException
{
	internal static AlgorithmMismatchException TryCast(object value)
	{
		return value as AlgorithmMismatchException;
	}
}
