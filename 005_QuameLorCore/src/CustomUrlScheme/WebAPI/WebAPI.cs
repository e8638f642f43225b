/*
 * Enumerates detailed web API outcomes, batch confirmation modes and PIN cache modes, with values
 * implicit from 0 except in ePinCacheMode.
 */
using System.CodeDom.Compiler;
using System.Security.Policy;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public enum WebAPIDetailedResult
	{
		OK, 
    	CertDialogCanceled, 
		FailedToLoadDocument, 
		FailedToProcessBatch, 
		FailedToSignDocument, 
		FailedToUploadSignedDocument, 
		NoInputSpecified, 
		NoOutputSpecified, 
		SaveDialogCanceled, 
		SigningCanceled, 
		UnknownInputFormat, 
		NotSupported, 
		InvalidPIN, 
		Unknown,
		BatchFailedToProcess,
		BatchResultDone,
		BatchResultDoneWithErrors,
		CertificateNotFound,
	}

    public enum eBatchConfirmationMode
	{
		EachDocument,
		FirstOnly_AskUser,
		FirstOnly_UseFirst,
		None
	}

    public enum ePinCacheMode
	{
		/// <summary>
		/// Only 1 and 2 are named here, so the default value 0 of ePinCacheMode matches no member.
		/// </summary>
		InstanceBased = 1,
		SignerPersistent = 2
	}
}
