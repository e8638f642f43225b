/*
 * Tries to cast to PKCS11CertInfo2 with as, returning null on a type mismatch.
 */
using QuameLor.Core.HSMService;

namespace CertificateFilters;

internal sealed class TryCastToPkcs11CertInfo2
{
	internal static PKCS11CertInfo2 TryCast(object value)
	{
		return value as PKCS11CertInfo2;
	}
}
