/*
 * Web API options and results: PDF isolation policy, detailed outcome codes, batch confirmation
 * behaviour and PIN cache lifetime.
 */
namespace QuameLor.Core.CustomUrlScheme.WebAPI {
	public enum SignPDFIsolationMode {
		Allowed = 0,
		Required = 1,
		Forbidden = 2,
	}

	public enum WebAPIDetailedResult {
		OK = 0,
		CertDialogCanceled = 1,
		FailedToLoadDocument = 2,
		FailedToProcessBatch = 3,
		FailedToSignDocument = 4,
		FailedToUploadSignedDocument = 5,
		NoInputSpecified = 6,
		NoOutputSpecified = 7,
		SaveDialogCanceled = 8,
		SigningCanceled = 9,
		UnknownInputFormat = 10,
		NotSupported = 11,
		InvalidPIN = 12,
		Unknown = 13,
		BatchFailedToProcess = 14,
		BatchResultDone = 15,
		BatchResultDoneWithErrors = 16,
		CertificateNotFound = 17,
		/// <summary>
		/// No error: the same value as OK.
		/// </summary>
		None = OK,
		/// <summary>
		/// Shares the value 0 with OK and None, so all three compare equal, and turning the value
		/// into text may give any of these names.
		/// </summary>
		Result_Ok = OK,
	}

	public enum eBatchConfirmationMode {
		EachDocument = 0,
		FirstOnly_AskUser = 1,
		FirstOnly_UseFirst = 2,
		None = 3,
	}

	/// <summary>
	/// Numbering starts at 1, so default(ePinCacheMode), which is 0, matches no named mode.
	/// </summary>
	public enum ePinCacheMode {
		InstanceBased = 1,
		SignerPersistent = 2,
		Persistent = 3,
	}
}
