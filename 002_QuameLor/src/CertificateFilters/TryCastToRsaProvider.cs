/*
 * Tries to cast to RSACryptoServiceProvider with as, returning null on a type mismatch.
 */
using System.Security.Cryptography;

namespace CertificateFilters;

internal sealed class TryCastToRsaProvider
{
	internal static RSACryptoServiceProvider TryCast(object value)
	{
		return value as RSACryptoServiceProvider;
	}
}
