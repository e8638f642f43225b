/*
 * Configuration-defined result type; every instance starts with an Indeterminate status.
 */
namespace QuameLor.Core.SignatureValidityResolvers.Results.Custom
{
	public class CustomValidationResult : ValidationResult
	{
		public CustomValidationResult(string id, string name, int priority, string data, string buttonText) : base(id, name, eStatus.Indeterminate, priority, data, buttonText)
		{
		}
	}
}
