/*
 * Tries to cast to WebException with as, returning null on a type mismatch.
 */
using System.Net;

namespace CertificateFilters;

internal sealed class TryCastToWebException
{
	internal static WebException TryCast(object value)
	{
		return value as WebException;
	}
}
