/*
 * Tries to cast to XAdESSigning with as, returning null on a type mismatch.
 */
using QuameLor.Core;

namespace CertificateFilters;

internal sealed class TryCastToXAdESSigning
{
	internal static XAdESSigning TryCast(object value)
	{
		return value as XAdESSigning;
	}
}
