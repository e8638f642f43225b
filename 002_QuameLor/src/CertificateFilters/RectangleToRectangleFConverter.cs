/*
 * Widens a Rectangle to RectangleF implicitly, so (1, 2, 3, 4) becomes (1f, 2f, 3f, 4f).
 */
using System;
using System.Drawing;

namespace CertificateFilters;

internal sealed class RectangleToRectangleFConverter
{
	internal static RectangleF Convert(Rectangle rectangle)
	{
		return rectangle;
	}
}
