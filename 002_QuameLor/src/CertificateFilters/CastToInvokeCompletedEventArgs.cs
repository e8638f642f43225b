/*
 * Casts an object to InvokeCompletedEventArgs; null passes through, and any other type throws
 * InvalidCastException.
 */
using System.Web.Services.Protocols;

namespace CertificateFilters;

internal sealed class CastToInvokeCompletedEventArgs
{
	internal static InvokeCompletedEventArgs Cast(object value)
	{
		return (InvokeCompletedEventArgs)value;
	}
}
