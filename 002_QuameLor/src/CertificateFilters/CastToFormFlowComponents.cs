/*
 * Casts an object to Components; an object of another type throws InvalidCastException.
 */
using QuameLor.Core.FormFlowSignerInfoService;

namespace CertificateFilters;

internal sealed class CastToFormFlowComponents
{
	internal static Components Cast(object value)
	{
		return (Components)value;
	}
}
