/*
 * Tries to cast an object to TElPDFPublicKeySecurityHandler with as, returning null on a type
 * mismatch.
 */
using SBPDFSecurity;

namespace CertificateFilters;

internal sealed class TryCastToPublicKeySecurityHandler
{
	internal static TElPDFPublicKeySecurityHandler TryCast(object value)
	{
		return value as TElPDFPublicKeySecurityHandler;
	}
}
