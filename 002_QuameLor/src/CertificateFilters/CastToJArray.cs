/*
 * Casts an object to JArray; null passes through, and other types throw InvalidCastException.
 */
using Newtonsoft.Json.Linq;

namespace CertificateFilters;

internal sealed class CastToJArray
{
	internal static JArray Cast(object value)
	{
		return (JArray)value;
	}
}
