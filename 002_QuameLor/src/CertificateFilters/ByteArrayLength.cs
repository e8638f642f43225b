/*
 * Returns a byte array's length as nuint; a null array throws NullReferenceException.
 */
using System;

namespace CertificateFilters;

internal sealed class ByteArrayLength
{
	internal static nuint GetLength(byte[] array)
	{
		return (nuint)array.Length;
	}
}
