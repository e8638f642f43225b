/*
 * Fixed internal result for an unsigned document, with NotSigned status and the sign button's
 * resource text as its label.
 */
using QuameLor.Core.Properties;

namespace QuameLor.Core.SignatureValidityResolvers.Results.Internal {
	public class DocumentNotSignedValidationResult : _InternalValidationResult {
		public const string NAME = "notsigned";
		public DocumentNotSignedValidationResult() : base("Document is not signed!", eStatus.NotSigned, Resources.Signatures_GlobalStatusButton_Sign ) {}
	}
}
