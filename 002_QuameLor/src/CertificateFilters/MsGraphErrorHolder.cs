/*
 * Holds one MSGraphErrorResponse in a static field that every caller shares.
 */
using System.Net.Http;
using QuameLor.Core.MSGraph;

namespace CertificateFilters;

internal sealed class MsGraphErrorHolder
{
	internal static MSGraphErrorResponse CachedResponse;
}
