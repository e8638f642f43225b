using QuameLor.Core.PELDERIA.CertificateFilter.Model;

namespace CertificateFilters;

internal sealed class LocalCastTargetCast
{
	/// <summary>
	/// Returns the element as a fixed-text StringElement, or null for any other element.
	/// </summary>
	internal static StringElement ToLocalCastTarget(FilterElement value)
	{
		return value as StringElement;
	}
}
