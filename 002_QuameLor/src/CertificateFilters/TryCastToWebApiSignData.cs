/*
 * Tries to cast to WebAPISignData with as, returning null on a type mismatch.
 */
using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace CertificateFilters;

internal sealed class TryCastToWebApiSignData
{
	internal static WebAPISignData TryCast(object value)
	{
		return value as WebAPISignData;
	}
}
