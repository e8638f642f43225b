/*
 * Rotates every page of the open document on a background worker and queues a preview reload on
 * the UI thread after each page, then records one rotation modification. It also sends the
 * accepted area selection to the handler for the current area mode. The signature field handler
 * can ask for a unique field name, then has the signer add an empty field to a temporary copy of
 * the backup file. The rotation worker shares ConformanceAccepted, pageCountCache and
 * CurrentDocument with the UI thread; BeginFormWait runs it, and its completion handler ends the
 * wait and refreshes the menu items.
 */
using QuameLor.Core;
using QuameLor.Core.DocumentModifications;
using QuameLor.Core.Properties;
using static QuameLor.Core.Signer;
using QuameLor.Core.SigningProfiles;
using pdftron.PDF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Logger = QuameLor.Core.Logging.Logger;
using RotationMode = QuameLor.RotationMode;
using AreaModes = App.Signing.DocumentCreator;
namespace App.Signing
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Sets the given rotation mode for pages in visible page interval.
        /// </summary>
        /// <param name="RotationModeToSet"></param>
        /// <param name="StartPage"></param>
        /// <param name="EndPage"></param>
        private void RotateVisiblePages(RotationMode RotationModeToSet, int StartPage, int EndPage)
        {
            // Cleared before the worker starts, so nothing treats the document as accepted while
            // pages are rotating; the worker sets it back once its page loop ends.
            ConformanceAccepted = false; //Will be switched to true if even 1 page rotation changes !
            bool reloadRequested = false;
            BackgroundWorker RotateWorker = new BackgroundWorker();
            RotateWorker.DoWork += new DoWorkEventHandler((sender, e) => {
                bool stopRequested = false;
                Page tmpPage = null;
                pdftron.PDF.Page.Rotate CurrentPageRotation = Page.Rotate.e_0, NewPageRotation = Page.Rotate.e_0;
                // The array is built at the BeginFormWait call below: index 0 holds the rotation
                // mode and index 1 the page number, where 0 means every page.
                object[] TmpArgumentObjArray = (object[])e.Argument;
                RotationMode localRotationMode = (RotationMode)TmpArgumentObjArray[0];
                int localRequiredPageN = (int)TmpArgumentObjArray[1];
                // A page number outside 0..pageCountCache falls back to 0, so a bad value rotates
                // the whole document instead of failing; for example, 12 in a 10-page document
                // becomes 0.
                if (localRequiredPageN < 0 || localRequiredPageN > pageCountCache)
                {
                    localRequiredPageN = 0;
                }
                // With 0 the range is 1..pageCountCache; with 3 it is just page 3. The loop also
                // ends early once a preview reload sets stopRequested.
                int iPageStart = (localRequiredPageN == 0 ? 1 : localRequiredPageN);
                int iPageEnd = (localRequiredPageN == 0 ? pageCountCache : localRequiredPageN);
                for (int iPageIndex = iPageStart; iPageIndex <= iPageEnd && stopRequested == false; iPageIndex++)
                {
                    tmpPage = CurrentDocument.GetPage(iPageIndex);
                    if (tmpPage == null)
                    {
                        Logger.Log("FormAnonymizer.RotateVisiblePages : Page (pageN " + iPageIndex + ") is null. Skipping !", Logger.Verbosity.Main);
                        continue;
                    }

                    //Rotate page
                    CurrentPageRotation = tmpPage.GetRotation();

                    Logger.Log("FormAnonymizer.RotateVisiblePages : Current PageN : " + iPageIndex + ", rotation : " + CurrentPageRotation, Logger.Verbosity.Main);
                    // Clockwise adds 90 degrees and the other mode subtracts 90, wrapping at 360:
                    // e_270 clockwise becomes e_0, and e_0 counterclockwise becomes e_270.
                    switch (CurrentPageRotation)
                    {
                        case Page.Rotate.e_0:
                            NewPageRotation = (localRotationMode == RotationMode.RotationClockwise ? Page.Rotate.e_90 : Page.Rotate.e_270);
                            break;
                        case Page.Rotate.e_90:
                            NewPageRotation = (localRotationMode == RotationMode.RotationClockwise ? Page.Rotate.e_180 : Page.Rotate.e_0);
                            break;
                        case Page.Rotate.e_180:
                            NewPageRotation = (localRotationMode == RotationMode.RotationClockwise ? Page.Rotate.e_270 : Page.Rotate.e_90);
                            break;
                        case Page.Rotate.e_270:
                            NewPageRotation = (localRotationMode == RotationMode.RotationClockwise ? Page.Rotate.e_0 : Page.Rotate.e_180);
                            break;
                    }
                    Logger.Log("FormAnonymizer.RotateVisiblePages : Set new rotation " + NewPageRotation, Logger.Verbosity.Main);
                    tmpPage.SetRotation(NewPageRotation);

                    // Preview reloads are queued only when the whole document is rotated and the
                    // worker runs off the UI thread; BeginInvoke moves ReloadPage onto the UI
                    // thread that owns the previewer.
                    if (localRequiredPageN == 0 && this.InvokeRequired) //refresh preview only if all pages are rotated
                    {
                        //Reload preview
                        int pageToReload = iPageIndex;
                        this.BeginInvoke(new System.Action(() =>
                        {
                            if (ReloadPage(pageToReload) == false)
                            {
                                Logger.Log("FormAnonymizer.RotateVisiblePages : Cannot reload document to previewer. Cancelling operation.", Logger.Verbosity.Main);
                                // BeginInvoke does not wait, so the worker sees this flag only
                                // after the UI thread has run the queued reload, and a few more
                                // pages may be rotated before the loop stops.
                                stopRequested = true;
                            }
                        }));
                    }

                }
                ConformanceAccepted = true;
                // One modification entry is recorded for the whole run, carrying only the
                // direction: Right for clockwise and Left otherwise.
                CurrentDocument.AddModification(new RotationModification((localRotationMode == RotationMode.RotationClockwise ? RotationModification.eDirection.Right : RotationModification.eDirection.Left)));
            });
            // Runs after DoWork returns. It ends the wait started by BeginFormWait and updates the
            // menu items for the rotated document.
            RotateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((sender,e)=> {
                Logger.Log("FormAnonymizer.RotateVisiblePages : Rotation finished, ending wait.", Logger.Verbosity.Main);
                bool bDone = FinishFormWait(true, reloadRequested);
                RefreshMenuItemsEnableStatus();
                Logger.Log("FormAnonymizer.RotateVisiblePages : FormWait status : " + bDone, Logger.Verbosity.Main);
            });
            // Page 0 in the argument requests every page; BeginFormWait is given the worker
            // together with its argument to start it.
            BeginFormWait(true, RotateWorker, new object[] { RotationModeToSet, 0 });
        }

        /// <summary>
        /// Evaluates current area mode and prepares the object the mode needs.
        /// </summary>
        private async void EvaluateCurrentMode_MustBeAlreadyPrepared()
        {
            Logger.Log("FormAnonymizer.EvaluateCurrentMode_MustBeAlreadyPrepared : Start", Logger.Verbosity.Main);
            Logger.Indent();
            // The try/finally keeps the logger indent balanced; because of the await, the finally
            // block runs only after the signature field handler has completed.
            try
            {
                // Each case calls the handler for the current area, and only the signature field
                // handler is awaited. A mode with no case only logs the start and the end.
                switch (CurrentAreaMode)
                {
                    case AreaModes.AreaMode.Export:
                        EvaluateExport_IsAlreadyPrepared(areaSearchPage, true);
                        break;
                    case AreaModes.AreaMode.Redaction:
                        EvaluateRedaction_IsAlreadyPrepared();
                        break;
                    case AreaModes.AreaMode.TextExtraction:
                        EvaluateTextExtraction_IsAlreadyPrepared();
                        break;
                    case AreaModes.AreaMode.FormGetArea:
                        EvaluateFormData_IsAlreadyPrepared();
                        break;
                    case AreaModes.AreaMode.FormAnonymize:
                        EvaluateFormAnonymize_IsAlreadyPrepared();
                        break;
                    case AreaModes.AreaMode.SignatureField:
                        await EvaluateCreateEmptySignatureField_IsAlreadyPrepared();
                        break;
                }
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("FormAnonymizer.EvaluateCurrentMode_MustBeAlreadyPrepared : End", Logger.Verbosity.Main);
            }
        }

        /// <summary>
        /// Converts the rectangle drawn in the previewer into PDF coordinates on areaSearchPage,
        /// may ask for a unique field name, and asks the signer to add an empty signature field to
        /// a temporary copy of the backup file; the outcome arrives through OnSignResult. Early
        /// exits report ResultCode 1 for an unusable rectangle and 15 for a cancelled name prompt.
        /// </summary>
        private async Task EvaluateCreateEmptySignatureField_IsAlreadyPrepared()
        {
            Logger.Log("FormAnonymizer.EvaluateCreateEmptySignatureField_IsAlreadyPrepared : Creating AreaRect...", Logger.Verbosity.Main);
            Logger.Indent();
            try
            {
                // The accept panel is hidden first, so every exit path below leaves it hidden.
                HideAcceptPanel(true);

                pdftron.PDF.Rect RectArea = ConvertPreviewerControlRectToPDFRect_Redact(CurrentDocument.GetPage(areaSearchPage), true, true, false);
                if (RectArea == null)
                {
                    Logger.Log("FormAnonymizer.EvaluateCreateEmptySignatureField_IsAlreadyPrepared : RectArea is null. Ignoring.", Logger.Verbosity.Main);
                    Util.ShowMessage(this, ErrorMessages2.Error_CreatedArea, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SetSignResultData(new SignResultData() { ResultCode = 1 });
                    return;
                }
                string sFieldName = null;
                // Without ConnectionRequired no name is asked for, and sFieldName stays null in
                // the signature properties.
                if (ConnectionRequired)
                {
                    // The dialog is prefilled with the document's next free field name and refuses
                    // empty input.
                    TextInputDialog inputDialog = new TextInputDialog(ErrorMessages2.NewSignatureFieldName_Title, ErrorMessages2.NewSignatureFieldName_Label, false, CurrentDocument.GetNextEmptyFieldName(null)) {  AllowEmptyInput = false };
                    bool bUserCanceled = false, bNameIsOK = false;
                    List<string> ExistingSignatureFields = CurrentDocument.GetSignatureFieldsNames();
                    if (ExistingSignatureFields.Count > 0)
                    {
                        Logger.Log("FormAnonymizer.EvaluateCreateEmptySignatureField_IsAlreadyPrepared : Existing Signature fields : " + String.Join(", ", ExistingSignatureFields), Logger.Verbosity.Main);
                    }
                    // Repeats until the entered name is not among the existing signature field
                    // names. List.Contains compares case-sensitively, so "Sig1" and "sig1" count
                    // as different names. Cancel in either dialog leaves the loop with
                    // bUserCanceled set.
                    do
                    {
                        if (inputDialog.ShowDialog(this) == DialogResult.Cancel)
                        {
                            Logger.Log("FormAnonymizer.EvaluateCreateEmptySignatureField_IsAlreadyPrepared : User cancelled the input dialog. Ignoring.", Logger.Verbosity.Main);
                            bUserCanceled = true;
                            break;
                        }
                        else
                        {
                            sFieldName = inputDialog.Input;
                            if (ExistingSignatureFields.Contains(sFieldName) == false)
                            {
                                Logger.Log("FormAnonymizer.EvaluateCreateEmptySignatureField_IsAlreadyPrepared : New Signature field : " + Util.StringValueOrNullStr(inputDialog.Input), Logger.Verbosity.Main);
                                bNameIsOK = true;
                            }
                            else
                            {
                                if (QuameLor.Core.Util.ShowMessage(this, string.Format(ErrorMessages2.Warning_DocumentAlreadyContainsSignatureFieldWithName, sFieldName), ErrorMessages2.Warning, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                                {
                                    bUserCanceled = true;
                                    break;
                                }
                            }
                        }
                    }
                    while (bNameIsOK == false);

                    if (bUserCanceled)
                    {
                        SetSignResultData(new SignResultData() { ResultCode = 15 });
                        return;
                    }
                }

                // The field is created on a fresh temporary copy of the backup file, overwriting
                // any earlier copy, and the copy's read-only attribute is cleared so the signer
                // can write to it.
                string tmpTempSaveFile = Util.GetTempFile_Save(log: true);
                Util.CopyFile(Util.GetTempFile_Backup(log: true), tmpTempSaveFile, true);
                bool CancelReadonlyAttribute = Util.SetReadOnly_Safe(tmpTempSaveFile, false, false);

                // The same rectangle is converted again into the signer's rectangle type against
                // the same page, and the active area tool's rotation is passed along for display.
                SignatureProperties SigProps = new SignatureProperties()
                {
                    VisSignPage = areaSearchPage,
                    VisSignRect = Util.PDFNetRectToSignPDFRect(RectArea, CurrentDocument.GetPage(areaSearchPage)),
                    EmptySignatureFieldName = sFieldName,
                    DisplayRotation = ActiveAreaTool.GetRotation()
                };
                ClearSignerResult();

                // Passes the document's user password, or an empty string when DocSecurity is
                // null; OnSignResult receives the result of the call.
                await Common.Signer.SignPDF_DLL_CreateEmptyField_Async(tmpTempSaveFile, Common.DocSecurity?.UserPass ?? String.Empty, SigProps, new SignPDF602FinishedDelegate(OnSignResult));
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("FormAnonymizer.EvaluateCreateEmptySignatureField_IsAlreadyPrepared : Finished.", Logger.Verbosity.Main);
            }
        }

        #region KEY PROVIDERS

        /// <summary>
        /// Returns DialogResult depending on user choice
        /// </summary>
        /// <returns></returns>
        private static async Task<ProfileSelectionResult> SelectSigningProfile(IWin32Window owner, string multipleProfilesMessage, string singleProfileMessage, SigningProfileRestrictions signingProfileRestrictions, SignatureType signatureType, SigningProfileDialog.DialogType dialogType)
        {
            // Only the default profile is considered. When there is none, the preset result is
            // returned: Cancel with a null profile. Otherwise the older selection routine decides,
            // always with the signature dialog type and a null second argument.
            var singleAllowedProfile = SigningProfilesManager.GetDefaultSigningProfile(false);

            var result = new ProfileSelectionResult(DialogResult.Cancel, singleAllowedProfile);

            if (singleAllowedProfile != null)
                result = await SelectSigningProfile_Old(owner, null, singleAllowedProfile, signingProfileRestrictions, signatureType, SigningProfileDialog.DialogType.Signature);

            return result;
        }

#endregion
    }
}
