/*
 * Returns a PropertyInfo array's length as nuint; a null array throws NullReferenceException.
 */
using System;
using System.Reflection;

namespace CertificateFilters;

internal sealed class PropertyInfoArrayLength
{
	internal static nuint GetLength(PropertyInfo[] array)
	{
		return (nuint)array.Length;
	}
}
