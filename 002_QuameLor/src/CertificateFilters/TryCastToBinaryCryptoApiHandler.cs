/*
 * Tries to cast an object to TElOfficeBinaryCryptoAPISignatureHandler with as; a type mismatch or
 * a null input gives null.
 */
using SBOfficeSecurity;

namespace CertificateFilters;

internal sealed class TryCastToBinaryCryptoApiHandler
{
	internal static TElOfficeBinaryCryptoAPISignatureHandler TryCast(object value)
	{
		return value as TElOfficeBinaryCryptoAPISignatureHandler;
	}
}
