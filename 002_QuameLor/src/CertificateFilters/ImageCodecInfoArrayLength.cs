/*
 * Returns an ImageCodecInfo array's length as nuint; a null array throws NullReferenceException.
 */
using System;
using System.Drawing.Imaging;

namespace CertificateFilters;

internal sealed class ImageCodecInfoArrayLength
{
	internal static nuint GetLength(ImageCodecInfo[] array)
	{
		return (nuint)array.Length;
	}
}
