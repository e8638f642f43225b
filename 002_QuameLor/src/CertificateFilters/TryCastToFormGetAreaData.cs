/*
 * Tries to cast to FormGetAreaData with as, returning null on a type mismatch.
 */
using QuameLor.Core.PELDERIA;

namespace CertificateFilters;

internal sealed class TryCastToFormGetAreaData
{
	internal static FormGetAreaData TryCast(object value)
	{
		return value as FormGetAreaData;
	}
}
