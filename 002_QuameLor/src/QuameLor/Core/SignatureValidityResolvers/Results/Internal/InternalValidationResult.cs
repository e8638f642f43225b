/*
 * Internal results with fixed messages: allow reports Valid and deny reports Invalid, and both use
 * the allow button text.
 */
using QuameLor.Core.Properties;

namespace QuameLor.Core.SignatureValidityResolvers.Results.Internal {
    public class AllowInternalValidationResult : _InternalValidationResult {
		public const string NAME = "allow";
		public AllowInternalValidationResult() : base("This action is allowed.", eStatus.Valid, Resources.Signatures_GlobalStatusButton_Allow) {}
	}

	public class DenyInternalValidationResult : _InternalValidationResult {
		public const string NAME = "deny";
		public DenyInternalValidationResult() : base("This action is not allowed.", eStatus.Invalid, Resources.Signatures_GlobalStatusButton_Allow) { }
	}

	public abstract class _InternalValidationResult : ValidationResult {
		/// <summary>
		/// Passes null, zero and null for the other base arguments, so subclasses give only a
		/// message, a status and optional button text.
		/// </summary>
		public _InternalValidationResult(string name, eStatus status, string buttonText = null) : base(null, name, status, 0, null, buttonText) { }
	}
}
