/*
 * Sets a caller's nullable KeyValuePair<string, string> back to null through the ref parameter, so
 * its HasValue becomes false.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CertificateFilters;

internal sealed class NullableKeyValueReset
{
	internal static void Reset(ref KeyValuePair<string, string>? pair)
	{
		pair = default(KeyValuePair<string, string>?);
	}
}
