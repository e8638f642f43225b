/*
 * Fixed internal result for a valid document, with Valid status and the sign button text as its
 * label.
 */
using QuameLor.Core.Properties;

namespace QuameLor.Core.SignatureValidityResolvers.Results.Internal {
	public class DocumentValidValidationResult : _InternalValidationResult {
		public const string NAME = "valid";
		public DocumentValidValidationResult() : base("Document is valid!", eStatus.Valid, Resources.Signatures_GlobalStatusButton_Sign) { }
	}
}
