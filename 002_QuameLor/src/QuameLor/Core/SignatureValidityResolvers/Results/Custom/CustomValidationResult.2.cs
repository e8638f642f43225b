/*
 * Result type for configuration-defined results: its constructor fixes the status to Indeterminate
 * and passes every other value to ValidationResult.
 */
namespace QuameLor.Core.SignatureValidityResolvers.Results.Custom
{
    public class CustomValidationResult : ValidationResult
    {
        public CustomValidationResult (string id, string name, int priority, string data, string buttonText)
                : base(id, name, eStatus.Indeterminate, priority, data, buttonText)
        {
            // do nothing
        }
    }
}
