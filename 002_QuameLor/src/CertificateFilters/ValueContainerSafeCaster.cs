using QuameLor.Core.PELDERIA.CertificateFilter.Model;

namespace CertificateFilters;

internal sealed class ValueContainerSafeCaster
{
	/// <summary>
	/// Returns the element as a CertificateValueElement, whose value is read from a certificate,
	/// or null for any other element.
	/// </summary>
	internal static CertificateValueElement TryCast(FilterElement value)
	{
		return value as CertificateValueElement;
	}
}
