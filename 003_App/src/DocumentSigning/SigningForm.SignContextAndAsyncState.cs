/*
 * Holds the per-operation signing context and the saved state of the form's asynchronous signing
 * routine. Both completion paths in SignContext, a direct result report and a finished background
 * worker, pass a SignOperationResult and the stored callback to the owning form's FinishSigning.
 * The state struct keeps the resume point, method builder, inputs and dialog awaiters between
 * resumptions.
 */
using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.SigningProfiles;
using Signer.Core.Features;
using Signer.Core.Utility;
using SBCustomCertStorage;
using SBDLL;
using SBxadessd;
using SBPDF;
using SBPublicTypes;
using SBPublicUtils;
using SBUtils;
using SBX509;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Windows.Forms;
namespace DocumentSigning
{
	public partial class SigningForm : QuameLor.Core.FormWithWait
	{
		private sealed partial class SignContext
		{
			internal void ReportSignResult(bool success, string message, TElX509Certificate certificate, object state)
			{
				SignOperationResult result = new SignOperationResult();
				// Maps the flag to OK or Error; the error text is read from the core signer on
				// either path.
				result.ResultCode = ((!success) ? SignerErrorCode.Error : SignerErrorCode.OK);
				result.ErrorText = QuameLor.Core.Signer.GetErrorText();
				result.SigningParams = SigningParams;
				result.SignatureProperties = Owner.signatureProperties;
				Owner.FinishSigning(result, Callback);
			}

			internal void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
			{
				// The result is null if the worker produced anything other than a
				// SignOperationResult. Signature properties are cleared only after FinishSigning
				// has used them.
				Owner.FinishSigning(e.Result as SignOperationResult, Callback);
				Owner.signatureProperties = null;
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private partial struct SignAsyncStateMachine : IAsyncStateMachine
		{
			public int State;

			/// <summary>
			/// A void-returning builder, so callers cannot await the routine's completion.
			/// </summary>
			public AsyncVoidMethodBuilder Builder;

			public DocumentSigningParams SigningParams;

			public SigningForm Owner;

			public Action<SignPDFAsyncResult> Callback;

			public TElMemoryCertStorage CertStorage;

			private SignContext Context;

			public PDFDocEx Document;

			private bool IsWebApiSigning;

			private WebAPISigningData WebApiData;

			private SigningProfile Profile;

			private SigningProfileRestrictions ProfileRestrictions;

			private TaskAwaiter<DialogResult> DialogAwaiter;

			private TaskAwaiter<ProfileDialogResult> SigningAwaiter;
		}
	}
}
