using QuameLor.Core;

namespace CertificateFilters;

internal sealed class TimeStampResponseHolder
{
	/// <summary>
	/// Timestamp response a signing starts from; null until something assigns it, so a new signing
	/// starts with no response.
	/// </summary>
	internal static TimeStampResponse Response;
}
