using QuameLor.Core.SignatureValidityResolvers;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom;

namespace CertificateFilters;

internal sealed class CustomValidationResultCast
{
	/// <summary>
	/// Returns null unless the result is a CustomValidationResult or a subclass of it.
	/// </summary>
	internal static CustomValidationResult TryCast(ValidationResult value)
	{
		return value as CustomValidationResult;
	}
}
