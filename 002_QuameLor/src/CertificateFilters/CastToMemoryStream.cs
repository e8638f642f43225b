/*
 * Casts an object to MemoryStream; null passes through, and other types throw
 * InvalidCastException.
 */
using System.IO;

namespace CertificateFilters;

internal sealed class CastToMemoryStream
{
	internal static MemoryStream Cast(object value)
	{
		return (MemoryStream)value;
	}
}
