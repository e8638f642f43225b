namespace CertificateFilters;

internal sealed class StringHolder
{
	/// <summary>
	/// The shared empty text: the starting value of strings that are filled in later, and the
	/// fallback where no text was found.
	/// </summary>
	internal static readonly string Text = string.Empty;
}
