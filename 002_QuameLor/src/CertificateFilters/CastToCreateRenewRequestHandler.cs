/*
 * Casts an object to CreateRenewRequestCompletedEventHandler; an object of any other type throws
 * InvalidCastException.
 */
using QuameLor.Core.HSMService;

namespace CertificateFilters;

internal sealed class CastToCreateRenewRequestHandler
{
	internal static CreateRenewRequestCompletedEventHandler Cast(object value)
	{
		return (CreateRenewRequestCompletedEventHandler)value;
	}
}
