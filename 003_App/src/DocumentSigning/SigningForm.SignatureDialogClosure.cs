/*
 * Holds the state that the signing dialog's callbacks share: the owning form, whether saving is
 * allowed, and one validation model. Showing the dialog sends its result back to the form and
 * routes validation to StartValidationFlow, which acts on the dialog's global validation result.
 */
using System;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom.KB;

namespace DocumentSigning
{
	public partial class SigningForm : FormWithWait
	{
		private sealed class SigningClosure
		{
			public SigningForm Form;

			public bool AllowSave;

			public SignatureDialog.DialogModel Model;

			internal void ShowSignatureDialog(ActionEventArgs e)
			{
				Form.PrepareSignatureAction(e);
				SignatureDialog dialog = new SignatureDialog(e, false, AllowSave);
				dialog.SetResultCallback(Form.OnSignatureDialogResult);
				// The model is created on first display and cached, so later dialogs reuse the
				// same model.
				SignatureDialog.DialogModel model = Model ?? (Model = new SignatureDialog.DialogModel(StartValidationFlow));
				dialog.SetValidationHandler(model);
				dialog.ShowDialog(Form);
			}

			internal async void StartValidationFlow(SignatureDialog dialog)
			{
				Logger.Log(MessageStrings.Get(402258));
				if (dialog.GlobalValidationResult is KBTimeStampValidationResult)
				{
					// The dialog stays suspended while the warning is awaited. Accepting closes it
					// and restarts signing; otherwise the dialog resumes.
					dialog.SuspendDialog();
					if (await Form.ShowTimeStampWarningAsync(true))
					{
						dialog.Close();
						Form.StartSigning(null, false, false);
					}
					else
					{
						dialog.ResumeDialog();
					}
				}
				else if (dialog.GlobalValidationResult is KBAnalyzeValidationResult analyzeResult)
				{
					string format = UiMessages.Message_KB_SendToAnalysis;
					// The recipients array is passed as the format arguments, so each element
					// fills one placeholder.
					object[] recipients = analyzeResult.To;
					Util.ShowMessage(dialog, string.Format(format, recipients), UiMessages.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, true);
				}
			}

			internal void ReloadAndHandle(ActionEventArgs e)
			{
				Form.ReloadDocument();
				Form.HandleActionResult(e);
			}

			internal void HandleResult(ActionEventArgs e)
			{
				Form.HandleActionResult(e);
			}
		}
	}
}
