/*
 * Reacts to a finished signature validation dialog by checking the type of its global validation
 * result and taking one of three actions. Logging is indented for the duration, and any other
 * result type, or a null dialog or result, is only logged.
 */
using System;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom.KB;
using QuameLor.Core.SignatureValidityResolvers.Results.Internal;
using Logging = QuameLor.Core.Logging;

namespace App.Signing
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        private async void PendingProcessCompleted(SignatureDialog result)
        {
            Logging.Logger.Log("Validation result: " + (result?.GlobalValidationResult?.GetType()?.Name ?? "NULL") + StringTable.GetString2(2623));
            // The indent is undone in the finally block, so log nesting is restored even if an
            // awaited step throws.
            Logging.Logger.Indent(1);
            try
            {
                if (result?.GlobalValidationResult is KBTimeStampValidationResult)
                {
                    // The KB validation is confirmed before signatures are reloaded.
                    result.ConfirmKbValidation();
                    // On a successful reload the dialog closes and the document reopens; otherwise
                    // the dialog's controls are re-enabled.
                    if (await LoadSignaturesAsync(true))
                    {
                        result.Close();
                        OpenDocument(null, false, false);
                    }
                    else
                    {
                        result.EnableControls();
                    }
                }
                else if (result?.GlobalValidationResult is KBAnalyzeValidationResult kbAnalyzeValidationResult)
                {
                    // The message includes the result's To value.
                    Util.ShowMessage(result, string.Format(UiStrings.Message_SendToAnalysis, kbAnalyzeValidationResult.To), ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, true);
                }
                else if (result?.GlobalValidationResult is DocumentValidValidationResult)
                {
                    ProcessUnextractableResult(result, null);
                }
            }
            finally
            {
                Logging.Logger.Unindent(1);
                Logging.Logger.Log("Validation result done handling.");
            }
        }
    }
}
