/*
 * Implements the signing window's document conversion, close-time cleanup and switching between
 * its on-screen modes. ConvertDocument prepares a temporary copy, either of the open document or
 * of a chosen file, and hands it to the conversion pipeline with the options picked in
 * ConvertDialog. ShowAcceptPanel and HideAcceptPanel show and hide the confirm/edit bar for area
 * tools. ShowExternalSignPanel and ShowDocumentView switch the status bar between external-signing
 * prompts and plain viewing. ResetAreaMode unchecks the toolbar button of the current area mode,
 * sets the mode back to NotSpecified and re-enables the toolbar, which ShowExternalSignPanel
 * disables.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Linq;
using QuameLor;
using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.FreeText;
using QuameLor.Core.TextExtraction;
using QuameLor.Core.Files;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;

using pdftron.Common;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using pdftron.Filters;

using PDFDocEx = QuameLor.Core.PDFDocEx;
using Font = System.Drawing.Font;
using QuameLor.LTDService;
using QuameLor.Core.Progress;
using QuameLor.Core.SelfSign;
using QuameLor.Core.ePodpis;
using QuameLor.Core.ExceptionHandler;
using QuameLor.Core.UserGuide;
using System.Windows.Forms.VisualStyles;

namespace DocumentSigning
{
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Builds a ConversionRequest for either the currently open document or a file picked from
        /// disk, then starts conversion only if the user confirms ConvertDialog. When
        /// selectFromFileSystem is false but no document is open, it also falls back to the file
        /// picker.
        /// </summary>
        private void ConvertDocument(object sender, bool selectFromFileSystem = false)
        {
            Logger.Log("Enter ->p_convertFileSystem(" + selectFromFileSystem.ToString() + ")", Logger.Verbosity.Minimal);

            if (PathValidator.CheckServiceReady(true, this))
            {
                string tempFile = null;
                string sourcePath = null;
                string displayName = null;
                bool preserveSignatures = true;

                string password = null;
                bool convertOpenForm = false;

                // When convert options are disabled, the work goes to ConvertWithoutOptions and
                // none of the steps below run, not even the conversion-allowed check.
                if (!PathValidator.IsConvertOptionsEnabled())
                {
                    Logger.Log("Converting from app controlled area selection, not showing convert options", Logger.Verbosity.Minimal);
                    PathValidator.ConvertWithoutOptions(this);
                    return;
                }

                if (!PathValidator.CheckConversionAllowed(true, this))
                {
                    return;
                }

                // The open document is used only when one exists and the caller did not ask for a
                // file-system pick.
                if (CurrentDocument != null && !selectFromFileSystem)
                {
                    Logger.Log("Converting from file-less document", Logger.Verbosity.Minimal);
                    try
                    {
                        if (HasSignatureFields())
                        {
                            // Yes means the user agrees to remove signature fields, so
                            // preserveSignatures becomes false; No keeps them; Cancel aborts
                            // before any temp file is written.
                            var answer = Util.ShowMessage(this, Resources.Warning_Conversion_RemoveSignaturesDuringConversion, Resources.Warning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                            if (answer == DialogResult.Cancel)
                                return;

                            Logger.Log("User confirm or reject conversion (removing sig fields): ->" + answer, Logger.Verbosity.Minimal);

                            //user configmed to remove sig fields ->  answer == DialogResult.Yes

                            preserveSignatures = answer == DialogResult.No;
                        }

                        convertOpenForm = true;
                        displayName = CurrentDocument.DisplayName;
                        sourcePath = CurrentDocument.Source;
                        // The document is first written to the backup temp path, either by copying
                        // its file or by saving the in-memory document when no usable file path
                        // exists.
                        tempFile = Util.GetTempFile_Backup(true);

                        if (CurrentDocument.CanUsePathFile())
                            Util.CopyFile(CurrentDocument.Path, tempFile, true);
                        else CurrentDocument.Save(tempFile, 0);

                        // The backup is copied to the save temp path and conversion then works on
                        // that copy, so the backup copy is left as it was.
                        System.IO.File.Copy(tempFile, Util.GetTempFile_Save(true), true);

                        tempFile = Util.GetTempFile_Save(true);

                        if (Common.DocSecurity != null)
                        {
                            // An empty string rather than null is stored when there is no open
                            // password, so a PdfSecurity object is still attached later whenever
                            // DocSecurity exists.
                            password = Util.StringOrEmpty(Common.DocSecurity.OpenPass);
                        }
                    }
                    catch (Exception ex)
                    {
                        var result = ShowDetailedMessage(UiMessages.Error_Conversion_PrepareDocument,
                            Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error);

                        return;
                    }
                }
                else
                {
                    long fileSize;
                    // The picker supplies source path, password, signature choice and size through
                    // out parameters; a null result means the user cancelled.
                    tempFile = p_selectFile(sender, null, out sourcePath, out password, out preserveSignatures, out fileSize);

                    if (tempFile == null)
                        return;
                }

                ConvertSettings = new ConvertOptions();

                // ConvertSettings is passed by ref so PrepareConvertOptions can fill or replace
                // it; a false result stops the conversion before any dialog is shown.
                if (!PrepareConvertOptions(tempFile, ref ConvertSettings))
                    return;

                //show options

                var dialog = new ConvertDialog();

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ConvertSettings.PdfFormat = dialog.Format;

                    // The PDF 1.7 option is written as the version string "PDF_1.7"; when
                    // unticked, ForcePDFVersion keeps whatever PrepareConvertOptions set.
                    if (dialog.OutputPDF17)
                        ConvertSettings.ForcePDFVersion = "PDF_1.7";

                    // Only a removal choice is written, so when signatures are kept the value from
                    // PrepareConvertOptions stays in effect.
                    if (!preserveSignatures)
                        ConvertSettings.PreserveExistingSignatures = preserveSignatures;

                    ConvertSettings.EnableOCR = false;

                    if (password != null)
                    {
                        ConvertSettings.Security = new PdfSecurity()
                        {
                            OpenPasswordPlaintext = password,
                        };
                    }

                    // convertOpenForm is true only on the open-document path, which tells the
                    // request the source came from the open window rather than from disk.
                    p_startConvertWithOptions(new ConversionRequest(tempFile, sourcePath, displayName, ConvertSettings, null, false, convertOpenForm));
                }
                // This exit entry is logged only when the service-ready check passes and no early
                // return was taken.
                Logger.Log("Exit ->p_convertFileSystem", Logger.Verbosity.Minimal);
            }
        }

        /// <summary>
        /// Runs when the window has closed; it reports any unfinished compact-mode request, deletes
        /// a leftover temp file and shuts down background helpers.
        /// </summary>
        private void HandleFormClosed(object sender, FormClosedEventArgs e)
        {
            MyCRLAgeInfo.Clear();

            // In IO compact mode the caller still waits for a result, so closing without
            // completing the area step must report something.
            if (PathValidator.GetCompactMode() == PathValidator.CompactMode.IO)
            {
                if (CurrentAreaMode == SigningView.AreaMode.FormGetArea)
                {
                    if (AreaDataForm == null)
                    {
                        // With no area form to report through, the result is sent as a
                        // Missing_Param error.
                        p_finish(
                            Common.COM_ErrorCode.Missing_Param,
                            null,
                            UiMessages.Error_FormGetArea_OperationStatus_Missing_GetArea_CustomUrlParser);
                    }
                    else
                    {
                        // With an area form present, closing only marks its result as Cancelled.
                        AreaDataForm.Result = CUSResult.Cancelled;
                    }
                }
                else if (p_get_WebAPIData(false) == null)
                {
                    // Outside FormGetArea mode the same Missing_Param error is reported when no
                    // WebAPI data is available.
                    p_finish(
                        Common.COM_ErrorCode.Missing_Param,
                        null,
                        UiMessages.Error_FormGetArea_OperationStatus_Missing_GetArea_CustomUrlParser);
                }
            }

            // lastErrorMessage is treated here as a file path; the file is deleted only if it
            // still exists, and a failed delete is logged instead of thrown so shutdown continues.
            if (!string.IsNullOrEmpty(lastErrorMessage) && File.Exists(lastErrorMessage))
            {
                try
                {
                    Logger.Log("Delete tmp file: " + lastErrorMessage, Logger.Verbosity.Minimal);
                    File.Delete(lastErrorMessage);
                }
                catch (Exception ex)
                {
                    Logger.Log("Failed to delete file: " + ex, Logger.Verbosity.Minimal);
                }
            }

            if (Common.WasInvokedByBrowser())
            {
                UsageSender.SendUsage(true);
            }

            // The null-conditional calls let the close proceed when the preview, the task tracker
            // or the user data was never created.
            pagePreview?.Shutdown();
            _asyncTaskTracker?.Shutdown();
            Common.UserData?.Forget(false);
            Common.DeleteRequestedFiles();

            Logger.Log(Common.APP_NAME_SHORT + " exits now", Logger.Verbosity.Minimal);
        }
        /// <summary>
        /// Internal logins are checked by CheckInternalLogin; ePodpis and SEEAID logins only make
        /// sure the locked tools stay locked while tools are not unlocked.
        /// </summary>
        private void CheckUserLoginState(object sender, EventArgs e)
        {
            if (Common.UserData.Type == CurrentUserData.LoginType.Internal)
            {
                CheckInternalLogin(sender, e);
                return;
            }
            if (Common.UserData.Type == CurrentUserData.LoginType.ePodpis || Common.UserData.Type == CurrentUserData.LoginType.SEEAID)
            {
                // When there is no active session, null is passed as the locked-tool list.
                if (!PathValidator.ToolsUnlocked)
                    p_ensureLockedToolsAreActive(PathValidator.ActiveSession?.GetLockedTools());
            }
        }

        /// <summary>
        /// Shows the confirm bar for an area tool and lays its buttons out left to right from the
        /// subtitle width, hiding the buttons a mode does not use.
        /// </summary>
        private void ShowAcceptPanel(SigningView.AreaMode mode)
        {
            // Any running tool is stopped first so its state does not stay active under the new
            // bar.
            p_stopLastToolAndRestoreState();

            contentPanel.Visible = true;
            firstSignatureSlot.Text = UiMessages.AcceptPanel_Button_Confirm;
            firstSignatureSlot.Enabled = true;
            secondSignatureSlot.Text = UiMessages.AcceptPanel_Button_Edit;

            firstSignatureSlot.Visible = true;

            // The welcome label and the fifth and sixth slots are only shown for Redaction and
            // FormAnonymize, and are hidden for every other mode.
            welcomeLabel.Visible = fifthSignatureSlot.Visible = sixthSignatureSlot.Visible =
                mode == SigningView.AreaMode.Redaction ||
                mode == SigningView.AreaMode.FormAnonymize;

            switch (mode)
            {
                case SigningView.AreaMode.Export:
                    subtitleLabel.Text = UiMessages.AcceptPanel_Export;
                    secondSignatureSlot.Visible = false;
                    // The confirm button is placed 5 pixels to the right of the subtitle; with a
                    // subtitle 200 wide it sits at Left 205.
                    firstSignatureSlot.Left = subtitleLabel.Width + 5;
                    break;

                case SigningView.AreaMode.FormGetArea:
                    subtitleLabel.Text = UiMessages.AcceptPanel_BatchVisualSign;
                    secondSignatureSlot.Visible = false;
                    firstSignatureSlot.Left = subtitleLabel.Width + 5;
                    // FormGetArea also hides the reset button, so only confirmation is offered.
                    slotResetButton.Visible = false;
                    break;

                case SigningView.AreaMode.Redaction:
                case SigningView.AreaMode.FormAnonymize:
                    subtitleLabel.Text = UiMessages.AcceptPanel_Redact;
                    secondSignatureSlot.Visible = true;
                    // For a subtitle 200 wide and 80-wide buttons, Edit lands at 210, Confirm at
                    // 295, and the welcome label at 405, each next control following the previous
                    // one's right edge.
                    secondSignatureSlot.Left = subtitleLabel.Width + 10;
                    firstSignatureSlot.Left = secondSignatureSlot.Left + secondSignatureSlot.Width + 5;
                    welcomeLabel.Left = firstSignatureSlot.Left + firstSignatureSlot.Width + 30;
                    fifthSignatureSlot.Left = welcomeLabel.Left + welcomeLabel.Width + 10;
                    sixthSignatureSlot.Left = fifthSignatureSlot.Left + fifthSignatureSlot.Width + 5;
                    break;

                case SigningView.AreaMode.TextExtraction:
                    subtitleLabel.Text = UiMessages.AcceptPanel_Extract;
                    secondSignatureSlot.Visible = false;
                    firstSignatureSlot.Left = subtitleLabel.Width + 5;
                    // Text extraction relabels the confirm button to copy to the clipboard instead
                    // of confirming.
                    firstSignatureSlot.Text = UiMessages.AcceptPanel_Button_ExtractToClipboard;
                    break;

                case SigningView.AreaMode.SignatureField:
                    subtitleLabel.Text = UiMessages.AcceptPanel_SignatureField;
                    secondSignatureSlot.Visible = false;
                    firstSignatureSlot.Left = subtitleLabel.Width + 10;
                    break;

                case SigningView.AreaMode.Signature:
                    // In C18 mode the subtitle switches to a bold 9-point font; the original font
                    // is kept once in titleFont so HideAcceptPanel can put it back.
                    if (Common.SpecMode == SpecialMode.C18)
                    {
                        if (bodyFont == null)
                            bodyFont = new Font(subtitleLabel.Font.FontFamily, 9, FontStyle.Bold);

                        if (titleFont == null)
                            titleFont = subtitleLabel.Font;

                        subtitleLabel.Font = bodyFont;
                    }

                    subtitleLabel.Text = UiMessages.Message_Sign_CreateArea;
                    // In Signature mode the bar only shows instructions; both action buttons are
                    // hidden.
                    firstSignatureSlot.Visible = false;
                    secondSignatureSlot.Visible = false;
                    break;

                default:
                    secondSignatureSlot.Visible = false;
                    firstSignatureSlot.Left = subtitleLabel.Width + 10;
                    break;
            }
            p_afterShowBulbInArea();
        }

        /// <summary>
        /// Hides the confirm bar and, unless resetMode is false, also clears the area mode; the C18
        /// font swap is undone here.
        /// </summary>
        private void HideAcceptPanel(bool resetMode = true)
        {
            p_stopLastToolAndRestoreState();

            contentPanel.Visible = false;

            p_afterShowBulbInArea();

            if (resetMode)
            {
                ResetAreaMode();
            }

            // The font is only restored if it is still the bold body font, so a font set elsewhere
            // is left alone.
            if (subtitleLabel.Font == bodyFont && titleFont != null)
            {
                subtitleLabel.Font = titleFont;
            }
        }

        /// <summary>
        /// Configures the status bar for an external-signing step: visual-signing prompts before or
        /// after the area, the post-sign message, or the sign button with an optional
        /// signing-profile list.
        /// </summary>
        private void ShowExternalSignPanel(ExternalSigPanelMode mode, string labelText = null)
        {
            Logger.Log("ShowPanelExternalSign -- " + mode + "; " + Util.StringValueOrNullStr(labelText), Logger.Verbosity.Minimal);

            p_stopLastToolAndRestoreState();

            // The toolbar stays disabled until ResetAreaMode re-enables it.
            SetToolbarEnabled(false);

            statusBarPanel.Visible = true;

            p_afterShowBulbInArea();

            if (mode == ExternalSigPanelMode.VISSIGN_PRE_AREA)
            {
                languageLabel.Visible = profileComboBox.Visible = false;
                themeLabel.Text = labelText ?? UiMessages.PanelExternalSign_Label_Visual_PreArea;
                primaryButton.Visible = fourthSignatureSlot.Visible = false;

                // The first lookup passes false and only decides whether the request is part of a
                // batch; the batch data itself is then fetched with true.
                var webApiData = p_get_WebAPIData(false);

                if (webApiData != null && webApiData.IsPartOfBatch)
                {
                    webApiData = p_get_WebAPIData(true);
                    // The extra button is only shown when the batch still holds at least one task.
                    applyThemeButton.Visible = webApiData != null && (webApiData as WebAPIBatchData).TotalTaskCount > 0;
                }
                else
                {
                    applyThemeButton.Visible = false;
                }
            }
            else if (mode == ExternalSigPanelMode.VISSIGN_POST_SIGN)
            {
                // After signing in a batch the plain document view is shown instead of the
                // upload-on-close message, and the area mode is kept.
                if (p_get_WebAPIData(true) is WebAPIBatchData)
                {
                    ShowDocumentView(false);
                }
                else
                {
                    languageLabel.Visible = profileComboBox.Visible = false;
                    themeLabel.Text = labelText ?? UiMessages.Message_Document_Signed_UploadOnClose;
                    primaryButton.Visible = fourthSignatureSlot.Visible = false;
                    applyThemeButton.Visible = false;
                }
            }
            else
            {
                primaryButton.Visible = true;
                primaryButton.Enabled = true;

                if (CurrentAreaMode == SigningView.AreaMode.FormGetArea)
                {
                    languageLabel.Visible = profileComboBox.Visible = false;

                    // For empty PELDERIA fields all buttons are hidden and only the explanatory
                    // label remains.
                    if (mode == ExternalSigPanelMode.SIGN_EMPTY_FIELD_PELDERIA)
                    {
                        themeLabel.Text = UiMessages.PanelExternalSign_Label_EmptyFields_PELDERIA;
                        primaryButton.Visible = false;
                        applyThemeButton.Visible = false;
                        fourthSignatureSlot.Visible = false;
                    }
                }
                else
                {
                    // The profile list is offered only when no SOAvID is set and profiles are
                    // active and non-empty.
                    if (string.IsNullOrWhiteSpace(p_get_SOAvID()) && SigningProfilesManager.SigningProfilesActive && SigningProfilesManager.GetProfilesCount() > 0)
                    {
                        // Profile list and both buttons are disabled before the asynchronous load
                        // starts; PopulateProfileList is passed as the callback for the loaded
                        // profiles.
                        profileComboBox.Enabled = primaryButton.Enabled = fourthSignatureSlot.Enabled = false;

                        SigningProfilesManager.GetSigningProfilesAsync(this, false, false, false, null, PopulateProfileList);

                        languageLabel.Visible = profileComboBox.Visible = true;
                    }
                    else
                    {
                        languageLabel.Visible = profileComboBox.Visible = false;
                    }
                }

                if (mode == ExternalSigPanelMode.SIGN ||
                    mode == ExternalSigPanelMode.SIGN_EMPTY_FIELD_WEBAPI)
                {
                    themeLabel.Text = labelText ?? UiMessages.PanelExternalSign_Label;
                    fourthSignatureSlot.Visible = false;

                    bool buttonTextSet = false;

                    if (mode == ExternalSigPanelMode.SIGN)
                    {
                        var webApiData = p_get_WebAPIData(true);

                        if (webApiData is WebAPIBatchData)
                        {
                            var batchData = webApiData as WebAPIBatchData;

                            // The remaining count excludes the current document: TotalTaskCount 3
                            // gives 2, and the AllWithinOne mode names that count on the sign
                            // button.
                            if (batchData.ConfirmationMode == eBatchConfirmationMode.AllWithinOne)
                            {
                                int remainingCount = batchData.TotalTaskCount - 1;

                                if (remainingCount > 0)
                                {
                                    // Totals of 2 use the one-more text, totals of 3 or 4 the
                                    // few-more text, and larger totals the many-more text; a total
                                    // of 1 leaves the default text.
                                    if (remainingCount == 1)
                                        primaryButton.Text = UiMessages.AcceptPanel_Button_Sign_Batch_OneMore;
                                    else if (remainingCount >= 2 && batchData.TotalTaskCount <= 4)
                                        primaryButton.Text = string.Format(UiMessages.AcceptPanel_Button_Sign_Batch_FewMore, remainingCount);
                                    else
                                        primaryButton.Text = string.Format(UiMessages.AcceptPanel_Button_Sign_Batch_ManyMore, remainingCount);

                                    buttonTextSet = true;
                                }
                            }
                        }
                    }

                    if (!buttonTextSet)
                    {
                        // Empty-field WebAPI requests get the go-to-empty-field label and all
                        // others the plain sign label.
                        primaryButton.Text = mode == ExternalSigPanelMode.SIGN_EMPTY_FIELD_WEBAPI ? UiMessages.AcceptPanel_Button_GoToEmptyField : UiMessages.AcceptPanel_Button_Sign;
                    }
                }
                else if (mode == ExternalSigPanelMode.VISSIGN_POST_AREA)
                {
                    primaryButton.Text = UiMessages.AcceptPanel_Button_Confirm;

                    // In FormGetArea mode the start-over button is hidden; elsewhere it is shown
                    // so the area can be drawn again.
                    if (CurrentAreaMode == SigningView.AreaMode.FormGetArea)
                    {
                        themeLabel.Text = labelText ?? UiMessages.PanelExternalSign_Label_Visual_PostArea;
                        fourthSignatureSlot.Visible = false;
                    }
                    else
                    {
                        themeLabel.Text = labelText ?? UiMessages.PanelExternalSign_Label_Visual_PostArea_StartOver;
                        fourthSignatureSlot.Visible = true;
                    }
                }
            }

            Logger.Log("Exit ->ShowPanelExternalSign()", Logger.Verbosity.Minimal);
        }

        /// <summary>
        /// Leaves the external-sign status bar and returns to fit-page viewing, clearing the area
        /// mode only when resetMode is true.
        /// </summary>
        private void ShowDocumentView(bool resetMode)
        {
            p_stopLastToolAndRestoreState();

            statusBarPanel.Visible = false;

            p_afterShowBulbInArea();

            SharedAreaOptions.SetPageViewMode(PDFViewCtrl.PageViewMode.e_fit_page);

            if (resetMode)
            {
                ResetAreaMode();
            }
        }
        /// <summary>
        /// Clears the selection and the toolbar button checked for the current area mode, then sets
        /// the mode to NotSpecified and re-enables the toolbar.
        /// </summary>
        private void ResetAreaMode()
        {
            SharedAreaOptions.ClearSelection();

            if (CurrentAreaMode == SigningView.AreaMode.Redaction)
            {
                logoutButton.Checked = false;
            }
            else if (CurrentAreaMode == SigningView.AreaMode.Export)
            {
                // After Export the previous view and the vertical scroll position held in
                // zoomLevel are restored, but not when a cancel was requested.
                if (!isCancelRequested)
                {
                    RestorePreviousView(null, null);
                    SharedAreaOptions.SetVScrollPos(zoomLevel);
                }
                // The Export button is unchecked even when the view is not restored.
                zoomInButton.Checked = false;
            }
            else if (CurrentAreaMode == SigningView.AreaMode.TextExtraction)
            {
                showLogButton.Checked = false;
            }
            else if (CurrentAreaMode == SigningView.AreaMode.TextInsertion)
            {
                devConsoleButton.Checked = false;
            }
            else if (CurrentAreaMode == SigningView.AreaMode.SignatureField)
            {
                consentDeclineButton.Checked = false;
            }

            // The mode is reset after the per-mode branches because those branches depend on the
            // old value.
            CurrentAreaMode = SigningView.AreaMode.NotSpecified;

            SetToolbarEnabled(true);
        }
    }
}
