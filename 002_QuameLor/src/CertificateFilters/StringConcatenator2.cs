namespace CertificateFilters;

internal sealed class StringConcatenator2
{
	/// <summary>
	/// Joins the three parts in order; a null part counts as empty.
	/// </summary>
	internal static string ConcatStrings(string first, string second, string third)
	{
		return string.Concat(first, second, third);
	}
}
