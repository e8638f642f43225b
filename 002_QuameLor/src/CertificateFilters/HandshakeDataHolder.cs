using QuameLor.Core.Login.Agent;

namespace CertificateFilters;

internal sealed class HandshakeDataHolder
{
	/// <summary>
	/// Handshake data used for a HELLO request that carries no Data; null until something assigns
	/// it, so such a request reaches the handler with null.
	/// </summary>
	internal static HandshakeData HandshakeCache;
}
