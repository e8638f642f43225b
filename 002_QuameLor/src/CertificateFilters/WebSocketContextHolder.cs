/*
 * Holds one shared WebSocketContext reference in a static field, null until assigned.
 */
using System.Net.WebSockets;

namespace CertificateFilters;

internal sealed class WebSocketContextHolder
{
	internal static WebSocketContext CachedContext;
}
