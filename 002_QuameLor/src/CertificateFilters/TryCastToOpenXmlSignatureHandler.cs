/*
 * Tries to cast an object to TElOfficeOpenXMLInvalidSignatureHandler with as, returning null on a
 * type mismatch.
 */
using SBOffice;

namespace CertificateFilters;

internal sealed class TryCastToOpenXmlSignatureHandler
{
	internal static TElOfficeOpenXMLInvalidSignatureHandler TryCast(object value)
	{
		return value as TElOfficeOpenXMLInvalidSignatureHandler;
	}
}
