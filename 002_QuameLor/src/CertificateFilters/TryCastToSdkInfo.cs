/*
 * Tries to cast to SDKInfo with as, returning null on a type mismatch.
 */
using QuameLor.Core;

namespace CertificateFilters;

internal sealed class TryCastToSdkInfo
{
	internal static SDKInfo TryCast(object value)
	{
		return value as SDKInfo;
	}
}
