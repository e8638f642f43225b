/*
 * Casts an object to TElCertificateRevocationList; an object of another type throws
 * InvalidCastException.
 */
using SBCRL;

namespace CertificateFilters;

internal sealed class CastToRevocationList
{
	internal static TElCertificateRevocationList Cast(object value)
	{
		return (TElCertificateRevocationList)value;
	}
}
