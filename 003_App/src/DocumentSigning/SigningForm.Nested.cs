/*
 * Nested helper classes whose methods run as background-worker handlers or UI callbacks for the
 * signing form, plus static helpers that choose a signing profile. RotationWorkerContext rotates
 * one page or every page on a worker thread and asks the UI thread to show each page through
 * PageIndexContext, which can stop the loop through the RotationState the two share. When the
 * worker finishes, the rotated document is verified, saved and redrawn. BatchCompletionContext
 * either ends a web API batch item as cancelled or releases the current task and starts the next
 * one. The profile helpers pick between an immediate check, a one-profile confirmation, or a
 * selection dialog.
 */
using QuameLor;
using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.SigningProfiles;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DocumentSigning
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Holds the form and web API data that the batch-completion callback needs once it runs.
        /// </summary>
        private sealed class BatchCompletionContext
        {
            internal void ResetAndReleaseBatch()
            {
                ((Control)SigningForm.SharedAreaOptions).Enabled = true;
                // A terminated run reports Batch_Cancelled only when it belongs to a batch; a
                // terminated single request does nothing more here.
                if (this.WebApiData.ShouldTerminateBatch)
                {
                    if (this.WebApiData.IsPartOfBatch)
                    {
                        this.Form.FinishWithResult(WebAPIDetailedResult.Batch_Cancelled);
                    }
                }
                else
                {
                    // Termination is read from this context's data, but the task is released
                    // through the form's current data, and only when that data is a
                    // WebAPIBatchData. The next task is processed either way.
                    WebAPIBatchData webAPIBatchData = this.Form.WebApiData as WebAPIBatchData;
                    if (webAPIBatchData != null)
                    {
                        webAPIBatchData.ReleaseTask();
                    }
                    this.Form.ProcessNextTask();
                }
            }

            public WebAPIData WebApiData;

            public SigningForm Form;
        }

        private sealed class RotationWorkerContext
        {
            /// <summary>
            /// e.Argument must be an object array of RotationMode and a 1-based page number, where
            /// 0 means every page.
            /// </summary>
            internal void RotatePages(object sender, DoWorkEventArgs e)
            {
                SigningForm.RotationState rotationState = new SigningForm.RotationState();
                rotationState.Parent = this;
                rotationState.IsCancelled = false;
                pdftron.PDF.Page.Rotate pageRotate = pdftron.PDF.Page.Rotate.e_0;
                pdftron.PDF.Page.Rotate newRotation = pdftron.PDF.Page.Rotate.e_0;
                object[] arguments = (object[])e.Argument;
                RotationMode rotationMode = (RotationMode)arguments[0];
                int requestedPage = (int)arguments[1];
                // A page outside the document becomes 0, so every page is rotated. For example,
                // with retryCount 5, page 7 rotates pages 1 to 5, while page 3 rotates page 3
                // only.
                if (requestedPage < 0 || requestedPage > this.Form.retryCount)
                {
                    requestedPage = 0;
                }
                int firstPage = ((requestedPage == 0) ? 1 : requestedPage);
                int lastPage = ((requestedPage == 0) ? this.Form.retryCount : requestedPage);
                SigningForm.PageIndexContext pageContext = new SigningForm.PageIndexContext();
                pageContext.State = rotationState;
                pageContext.PageIndex = firstPage;
                // IsCancelled is set by StopIfPageMissing on the UI thread. BeginInvoke does not
                // wait, so the stop may land one or more pages later.
                while (pageContext.PageIndex <= lastPage && !pageContext.State.IsCancelled)
                {
                    pdftron.PDF.Page page = SigningForm.CurrentDocument.GetPage(pageContext.PageIndex);
                    if (page == null)
                    {
                        // A page that cannot be fetched is logged and skipped, and the loop goes
                        // on.
                        QuameLor.Core.Logger.Log("Rotation: Failed to get page #" + pageContext.PageIndex + " for rotation", QuameLor.Core.Logger.Verbosity.Info);
                    }
                    else
                    {
                        pageRotate = page.GetRotation();
                        QuameLor.Core.Logger.Log(string.Concat(new object[]
                        {
                            "Rotation: Page #",
                            pageContext.PageIndex,
                            ", rotation: ",
                            pageRotate
                        }), QuameLor.Core.Logger.Verbosity.Info);
                        // Right adds 90 degrees and the other mode takes 90 away, wrapping at 360.
                        // For example, e_270 turned Right becomes e_0, and e_0 turned the other
                        // way becomes e_270.
                        switch (pageRotate)
                        {
                            case pdftron.PDF.Page.Rotate.e_0:
                                newRotation = (rotationMode == RotationMode.Right) ? pdftron.PDF.Page.Rotate.e_90 : pdftron.PDF.Page.Rotate.e_270;
                                break;
                            case pdftron.PDF.Page.Rotate.e_90:
                                newRotation = (rotationMode == RotationMode.Right) ? pdftron.PDF.Page.Rotate.e_180 : pdftron.PDF.Page.Rotate.e_0;
                                break;
                            case pdftron.PDF.Page.Rotate.e_180:
                                newRotation = (rotationMode == RotationMode.Right) ? pdftron.PDF.Page.Rotate.e_270 : pdftron.PDF.Page.Rotate.e_90;
                                break;
                            case pdftron.PDF.Page.Rotate.e_270:
                                newRotation = (rotationMode == RotationMode.Right) ? pdftron.PDF.Page.Rotate.e_0 : pdftron.PDF.Page.Rotate.e_180;
                                break;
                        }
                        QuameLor.Core.Logger.Log("Rotation: new rotation: " + newRotation, QuameLor.Core.Logger.Verbosity.Info);
                        page.SetRotation(newRotation);
                        // Pages are shown one by one only when every page is rotated, and only
                        // when the worker is off the UI thread.
                        if (requestedPage == 0)
                        {
                            if (this.Form.InvokeRequired)
                            {
                                IAsyncResult asyncResult = this.Form.BeginInvoke(new Action(pageContext.StopIfPageMissing));
                            }
                        }
                    }
                    int nextIndex = pageContext.PageIndex;
                    pageContext.PageIndex = nextIndex + 1;
                }
                // Runs after the loop even if it stopped early. One RotationModification is
                // recorded for the whole run, not one for each page.
                SigningForm.SecurityApplied = true;
                SigningForm.CurrentDocument.AddModification(new RotationModification((rotationMode == RotationMode.Right) ? RotationModification.eDirection.CLOCK : RotationModification.eDirection.COUNTERCLOCK));
            }

            internal void OnRotationCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                QuameLor.Core.Logger.Log("Verifying and saving rotated PDF in local files folder", QuameLor.Core.Logger.Verbosity.Info);
                // The save result is not checked, and the view is refreshed after every
                // completion.
                bool saved = this.Form.VerifyAndSaveDocument(true, this.WaitVisible, null);
                this.Form.RefreshDocumentView();
                QuameLor.Core.Logger.Log("Done verifying rotated doc", QuameLor.Core.Logger.Verbosity.Info);
            }

            public SigningForm Form;

            public bool WaitVisible;
        }

        /// <summary>
        /// Flag shared by the worker loop and the UI callbacks. Parent gives the callbacks a way
        /// back to the form.
        /// </summary>
        private sealed class RotationState
        {
            public bool IsCancelled;

            public SigningForm.RotationWorkerContext Parent;
        }

        private sealed class PageIndexContext
        {
            internal void StopIfPageMissing()
            {
                // If the form cannot show the page, the whole rotation loop is told to stop.
                if (!this.State.Parent.Form.ShowPage(this.PageIndex))
                {
                    QuameLor.Core.Logger.Log("Rotation: Page was skipped", QuameLor.Core.Logger.Verbosity.Info);
                    this.State.IsCancelled = true;
                }
            }

            public int PageIndex;

            public SigningForm.RotationState State;
        }

        /// <summary>
        /// With no default profile, the result is Cancel carrying the null profile and no dialog is
        /// shown. Otherwise the dialog opens with no title and the Signature dialog type.
        /// </summary>
        private static async Task<ProfileDialogResult> ShowDefaultSigningProfileDialogAsync(IWin32Window owner, SigningProfileRestrictions restrictions, SignatureType signatureType)
        {
            SigningProfile defaultSigningProfile = SigningProfilesManager.GetDefaultSigningProfile(false);
            ProfileDialogResult fallBackResult = new ProfileDialogResult(DialogResult.Cancel, defaultSigningProfile);
            if (defaultSigningProfile != null)
            {
                fallBackResult = await SigningForm.ShowSigningProfileDialogAsync(owner, null, defaultSigningProfile, restrictions, signatureType, SigningDialogType.DialogType.Signature);
            }
            return fallBackResult;
        }

        private static async Task<ProfileDialogResult> ShowSigningProfileDialogAsync(IWin32Window owner, string title, SigningProfile profile, SigningProfileRestrictions restrictions, SignatureType signatureType, SigningDialogType.DialogType dialogType)
        {
            QuameLor.Core.Logger.Log(string.Format("Initial signing profile: {0}, dialogType: {1}", QuameLor.Core.Util.StringValueOrNullStr(profile?.Alias), dialogType), QuameLor.Core.Logger.Verbosity.Info);
            QuameLor.Core.Logger.Indent(1);

            SigningProfile selectedProfile = profile;
            DialogResult dialogResult = DialogResult.Cancel;
            try
            {
                // Null restrictions are replaced with a new default SigningProfileRestrictions
                // object, so every path below can call CheckSigningProfile.
                SigningProfileRestrictions effectiveRestrictions = restrictions ?? new SigningProfileRestrictions();
                // The immediate-signing setting skips all UI, and the outcome comes from
                // CheckSigningProfile alone.
                if (QuameLor.Core.Common.RegSettings != null && QuameLor.Core.Common.RegSettings.ImmediateProfileSigning)
                {
                    QuameLor.Core.Logger.Log("Using immediateProfileSigning option", QuameLor.Core.Logger.Verbosity.Info);
                    dialogResult = await effectiveRestrictions.CheckSigningProfile(profile, signatureType, owner);
                    return new ProfileDialogResult(dialogResult, selectedProfile);
                }

                // With exactly one profile, the user only confirms it. The profile is checked only
                // after OK, so Cancel returns straight away.
                if (SigningProfilesManager.GetProfilesCount() == 1)
                {
                    dialogResult = QuameLor.Core.Util.ShowMessage(owner, string.Format(UiMessages.Message_Sign_UsingProfile, profile.Alias), QuameLor.Core.Util.CreateMsgBoxTitle(title ?? UiMessages.Message), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, false);
                    if (dialogResult == DialogResult.OK)
                    {
                        dialogResult = await effectiveRestrictions.CheckSigningProfile(profile, signatureType, owner);
                    }
                    return new ProfileDialogResult(dialogResult, selectedProfile);
                }

                // The starting index tells whether the user changed the selection. If it is
                // unchanged, the profile passed in is kept without another lookup.
                int initialIndex = SigningProfilesManager.GetProfileIndex(profile);
                dialogResult = DialogResult.Cancel;
                SigningDialogType dialog = new SigningDialogType(owner, title, profile, effectiveRestrictions, signatureType, dialogType);
                // The dialog is shown again while the user presses OK but the chosen alias matches
                // no profile for the current user. Cancelling after a failed lookup returns Cancel
                // with a null profile.
                do
                {
                    dialogResult = dialog.ShowDialog(owner);
                    if (dialogResult == DialogResult.OK)
                    {
                        QuameLor.Core.Logger.Log("Selected signing profile: " + dialog.SelectedText + ", from inner dialogBox", QuameLor.Core.Logger.Verbosity.Info);
                        if (dialog.SelectedIndex != initialIndex)
                        {
                            string text = dialog.SelectedText;
                            selectedProfile = SigningProfilesManager.FindProfileWithAliasForCurrentUser(text);
                            if (selectedProfile == null)
                            {
                                QuameLor.Core.Util.ShowMessage(owner, string.Format(UiMessages.Error_SelectedSigningProfileNotFound_Detail, dialog.SelectedText), UiMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                            }
                        }
                    }
                }
                while (dialogResult == DialogResult.OK && selectedProfile == null);

                return new ProfileDialogResult(dialogResult, selectedProfile);
            }
            finally
            {
                // The finally block runs on every path, early returns and exceptions included, so
                // the indent is undone and the final choice is always logged.
                QuameLor.Core.Logger.Unindent(1);
                QuameLor.Core.Logger.Log(string.Format("Result: {0}, signing profile: {1}", dialogResult, QuameLor.Core.Util.StringValueOrNullStr(selectedProfile?.Alias)), QuameLor.Core.Logger.Verbosity.Info);
            }
        }

        /// <summary>
        /// Holds the form and the caller's completion callback for the signing worker's completed
        /// event.
        /// </summary>
        private sealed class SignCallbackContext
        {
            internal void OnSigningCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // The worker result is cast with as, so a result of any other type reaches
                // OnSignWorkCompleted as null.
                this.Form.OnSignWorkCompleted(e.Result as SignOperationResult, this.OnCompleted);
            }

            public SigningForm Form;

            public Action<WebAPIDetailedResult> OnCompleted;
        }
    }
}
