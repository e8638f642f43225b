/*
 * Tries to cast to PKCS11CertInfo with as, returning null on a type mismatch.
 */
using QuameLor.Core.HSMService;

namespace CertificateFilters;

internal sealed class TryCastToPkcs11CertInfo
{
	internal static PKCS11CertInfo TryCast(object value)
	{
		return value as PKCS11CertInfo;
	}
}
