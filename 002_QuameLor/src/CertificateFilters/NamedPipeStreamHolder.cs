/*
 * Holds one shared NamedPipeClientStream reference in a static field, null until assigned.
 */
using System.IO.Pipes;

namespace CertificateFilters;

internal sealed class NamedPipeStreamHolder
{
	internal static NamedPipeClientStream CachedPipe;
}
