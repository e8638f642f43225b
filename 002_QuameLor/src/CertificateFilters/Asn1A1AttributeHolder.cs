/*
 * Holds one ASN1A1Attribute in a static field that every caller shares.
 */
using QuameLor.Core.ASN1;

namespace CertificateFilters;

internal sealed class Asn1A1AttributeHolder
{
	internal static ASN1A1Attribute CachedAttribute;
}
