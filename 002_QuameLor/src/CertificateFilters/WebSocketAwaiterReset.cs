/*
 * Sets a caller's TaskAwaiter<HttpListenerWebSocketContext> back to default through the ref
 * parameter, so it no longer refers to any accept task.
 */
using System.Net.WebSockets;
using System.Runtime.CompilerServices;

namespace CertificateFilters;

internal sealed class WebSocketAwaiterReset
{
	internal static void Reset(ref TaskAwaiter<HttpListenerWebSocketContext> awaiter)
	{
		awaiter = default(TaskAwaiter<HttpListenerWebSocketContext>);
	}
}
