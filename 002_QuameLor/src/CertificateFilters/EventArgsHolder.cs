/*
 * Holds one shared EventArgs reference in a static field, null until assigned.
 */
using System;

namespace CertificateFilters;

internal sealed class EventArgsHolder
{
	internal static EventArgs CachedArgs;
}
