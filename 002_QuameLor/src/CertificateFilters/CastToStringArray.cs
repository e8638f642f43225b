/*
 * Casts an object to string[]; null passes through, and other types throw InvalidCastException.
 */
namespace CertificateFilters;

internal sealed class CastToStringArray
{
	internal static string[] Cast(object value)
	{
		return (string[])value;
	}
}
