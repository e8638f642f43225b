/*
 * Casts an object to DocInfo; an object of another type throws InvalidCastException.
 */
using QuameLor.Core.HSMService;

namespace CertificateFilters;

internal sealed class CastToDocInfo
{
	internal static DocInfo Cast(object value)
	{
		return (DocInfo)value;
	}
}
