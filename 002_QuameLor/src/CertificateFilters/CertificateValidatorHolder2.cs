using SBCertValidator;

namespace CertificateFilters;

internal sealed class CertificateValidatorHolder2
{
	/// <summary>
	/// Validator a dialog starts with before it builds its own; null until something assigns it.
	/// </summary>
	internal static TElX509CertificateValidator CertificateValidator;
}
