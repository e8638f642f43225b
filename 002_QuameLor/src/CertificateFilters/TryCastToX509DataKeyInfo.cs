/*
 * Tries to cast to TElXMLKeyInfoX509Data with as, returning null on a type mismatch.
 */
using SBXMLSec;

namespace CertificateFilters;

internal sealed class TryCastToX509DataKeyInfo
{
	internal static TElXMLKeyInfoX509Data TryCast(object value)
	{
		return value as TElXMLKeyInfoX509Data;
	}
}
