namespace CertificateFilters;

internal sealed class StringArrayFactory
{
	/// <summary>
	/// Returns a new array of the given length with every item null.
	/// </summary>
	internal static string[] CreateArray(int length)
	{
		return new string[length];
	}
}
