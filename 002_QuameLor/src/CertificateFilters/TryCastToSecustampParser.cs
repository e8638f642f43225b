/*
 * Tries to cast an object to SecustampPlainInfoParser with as, returning null on a type mismatch.
 */
using QuameLor.Core.Login.SecuStamp;

namespace CertificateFilters;

internal sealed class TryCastToSecustampParser
{
	internal static SecustampPlainInfoParser TryCast(object value)
	{
		return value as SecustampPlainInfoParser;
	}
}
