/*
 * Returns a ulong array's length as nuint; a null array throws NullReferenceException.
 */
using System;

namespace CertificateFilters;

internal sealed class UInt64ArrayLength
{
	internal static nuint GetLength(ulong[] array)
	{
		return (nuint)array.Length;
	}
}
