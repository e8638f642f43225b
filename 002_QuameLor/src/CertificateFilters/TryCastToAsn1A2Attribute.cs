/*
 * Tries to cast to ASN1A2Attribute with as, returning null on a type mismatch.
 */
using QuameLor.Core.ASN1;

namespace CertificateFilters;

internal sealed class TryCastToAsn1A2Attribute
{
	internal static ASN1A2Attribute TryCast(object value)
	{
		return value as ASN1A2Attribute;
	}
}
