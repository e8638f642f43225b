/*
 * Casts an object to DocEvidence; an object of another type throws InvalidCastException.
 */
using QuameLor.Core.HSMService;

namespace CertificateFilters;

internal sealed class CastToDocEvidence
{
	internal static DocEvidence Cast(object value)
	{
		return (DocEvidence)value;
	}
}
