/*
 * Casts an object to ProcessThread; null passes through, and other types throw
 * InvalidCastException.
 */
using System.Diagnostics;

namespace CertificateFilters;

internal sealed class CastToProcessThread
{
	internal static ProcessThread Cast(object value)
	{
		return (ProcessThread)value;
	}
}
