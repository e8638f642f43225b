/*
 * Custom validation result with a fixed identifier. The name, priority, data and button text go
 * straight to the base.
 */
namespace QuameLor.Core.SignatureValidityResolvers.Results.Custom.KB {
    public class KBTimeStampValidationResult : CustomValidationResult {
        public const string ID = "{KB_TIMESTAMP}";
        public KBTimeStampValidationResult(string name, int priority, string data, string buttonText) : base(ID, name, priority, data, buttonText) {
        }
    }
}
