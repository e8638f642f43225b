using System.Drawing;

namespace CertificateFilters;

internal sealed class BitmapExplicitCaster
{
	/// <summary>
	/// Throws InvalidCastException unless value is a Bitmap; null passes through.
	/// </summary>
	internal static Bitmap Cast(object value)
	{
		return (Bitmap)value;
	}
}
