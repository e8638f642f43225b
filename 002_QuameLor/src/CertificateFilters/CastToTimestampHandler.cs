/*
 * Casts an object to TimestampCompletedEventHandler; an object of any other type throws
 * InvalidCastException.
 */
using QuameLor.Core.HSMService;

namespace CertificateFilters;

internal sealed class CastToTimestampHandler
{
	internal static TimestampCompletedEventHandler Cast(object value)
	{
		return (TimestampCompletedEventHandler)value;
	}
}
