/*
 * Compares two Color values with !=, which weighs name and known-color state as well as ARGB.
 */
using System.Drawing;

namespace CertificateFilters;

internal sealed class ColorComparison
{
	internal static bool IsNotEqual(Color left, Color right)
	{
		return left != right;
	}
}
