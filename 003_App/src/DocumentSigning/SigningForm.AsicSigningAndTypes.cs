/*
 * Part of the signing form: declares the enums and delegates it uses, and starts ASiC container
 * signing. It gathers input files from the open document (saved to a temporary PDF) or, failing
 * that, from a multi-select file dialog. It then settles the certificate and timestamp settings,
 * either from a default stamp profile for the PAdES variant or from a signing profile or
 * certificate dialog. Finally it hands everything to the asynchronous signer with CertSignFinished
 * as the callback. Two nested helper classes hold state for background work: one seals a file
 * through the HSM service from BackgroundWorker events, and the other resolves a certificate name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.SigningProfiles;

namespace DocumentSigning
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Enum determining closing data
        /// </summary>
        public enum AppCloseType
        {
            /// <summary>
            /// NONE is the first member, so it has value 0 and is what default(AppCloseType)
            /// yields.
            /// </summary>
            NONE,
            AFTER_EXTERNAL_SIGN,
            UNAUTHORIZED,
            PDFEDITOR_ONLY,
            WEBAPI
        }

        /// <summary>
        /// Mode of the external signature panel.
        /// </summary>
        public enum ExternalSigPanelMode
        {
            /// <summary>
            /// Numbering starts at 1, so default(ExternalSigPanelMode), which is 0, matches no
            /// named member.
            /// </summary>
            SIGN = 1,

            SIGN_EMPTY_FIELD_WEBAPI = 2,

            SIGN_EMPTY_FIELD_PELDERIA = 3,

            SIGN_ALL = 4,

            VISSIGN_PRE_AREA = 5,

            VISSIGN_POST_AREA = 6,

            VISSIGN_POST_SIGN = 7,
        }

        /// <summary>
        /// Mode of the external visual signature handling.
        /// </summary>
        public enum ExternalVisualSignatureMode
        {
            /// <summary>
            /// Like the panel mode, this starts at 1, so a zero value matches neither member.
            /// </summary>
            AREA_ONLY = 1,
            COMPLETE = 2,
        }

        /// <summary>
        /// Result of opening a protected document.
        /// </summary>
        private enum OpenProtectedDocumentResult
        {
            /// <summary>
            /// Success has value 0, so an unassigned result of this type reads as Success.
            /// </summary>
            Success,
            Cancelled,
            EmptyFile,
            NoPages,
            NotAPDFDocument,
            InvalidPassword,
            Exception
        }

        /// <summary>
        /// Whether a visual signature is known to be present.
        /// </summary>
        public enum VisSignAwareness
        {
            UNKNOWN,
            PRESENT,
            MISSING
        }

        /// <summary>
        /// Types of wernings to be shown
        /// </summary>
        public enum WarningType
        {
            /// <summary>
            /// Numbering starts at 1, so a zero WarningType matches no named member.
            /// </summary>
            BEFORE_OPEN = 1,
            BEFORE_CLOSE = 2,
            BEFORE_EXIT = 3
        }

        /// <summary>
        /// Ribbons to be activate
        /// </summary>
        public enum ActiveRibbon
        {
            RIBBON_TAB_NOCHANGE,
            RIBBON_TAB_VIEW,
            RIBBON_TAB_PROCESS,
            RIBBON_TAB_CONVERSION,
            RIBBON_TAB_VERIFY,
            RIBBON_TAB_AUTHOR,
            RIBBON_HIDE_ALL
        }

        /// <summary>
        /// This method signs asicdocument.
        /// </summary>
        public async void StartAsiCSigning(QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.ASiCSignatureType sigType)
        {
            // Stays null on the ASiCwithPAdES path, because that branch never selects a
            // certificate.
            SBX509.TElX509Certificate certToUse = null;

            // Set only when the open document is saved to a temporary file, and later passed to
            // the signer through SetTempFile.
            string tempFilePath = null;
            string proposedName = "";
            CertDlg certDialog = null;
            SignatureProperties signatureProperties = new SignatureProperties();

            Logger.Indent(1);
            Logger.Log("Start signing as an ASiC, type = ", Logger.Verbosity.DETAILED);

            List<ASiCSigning.ASiCInputFile> inputFiles = new List<ASiCSigning.ASiCInputFile>();

            // The log info is reused across signings, so an existing instance is reset instead of
            // replaced.
            if (signatureLogInfo == null)
            {
                signatureLogInfo = new WSSignatureLogInfo();
            }
            else
            {
                signatureLogInfo.Reset();
            }

            if (CurrentDocument != null)
            {
                signatureLogInfo.SetInputFile(CurrentDocument.Source);

                String filenameToAdd = Util.ExtractFileName(CurrentDocument.Source, false);

                string tempToBeSigned = Util.GetTempFolder(true) + filenameToAdd + "_docToBeSigned.pdf";
                tempFilePath = tempToBeSigned;

                // Starts as OK so that a save that succeeds on the first pass leaves the loop at
                // once.
                DialogResult result = DialogResult.OK;
                
                // Repeats the save for as long as the user answers Retry in the error box. An
                // exception before the Add leaves inputFiles empty.
                do
                {
                    try
                    {
                        // Reset on each pass so that an earlier Retry answer cannot keep the loop
                        // running after a save succeeds.
                        result = DialogResult.OK;
                        Logger.Log("Saving to a temporary file ", Logger.Verbosity.DETAILED);

                        // Security settings are applied to the document before it is written out.
                        QuameLor.Core.Signer.SetPDFSecurity(CurrentDocument);

                        // When the document can use its file on disk, the file is copied byte for
                        // byte. Otherwise the in-memory document is saved with the form's save
                        // options.
                        if (CurrentDocument.CanUsePathFile())
                        {
                            Util.CopyFile(CurrentDocument.Path, tempToBeSigned, true);
                        }
                        else
                        {
                            CurrentDocument.Save(tempToBeSigned, GetSaveOptions(CurrentDocument, true));
                        }

                        if (Common.DocSecurity != null)
                        {
                            // After the temporary copy is written, the shared security state is
                            // switched to the opened-unencrypted mode.
                            Common.DocSecurity.Mode = QuameLor.Core.DocumentSecurity.eMode.OPENED_UNENCRYPTED;
                        }

                        // The temporary copy is what gets signed, while the original source path
                        // travels with it.
                        inputFiles.Add(new ASiCSigning.ASiCInputFile(tempToBeSigned, CurrentDocument.Source));
                        proposedName = filenameToAdd;
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Failed to save into the temporary folder/file. Error message: " + e.ToString(), Logger.Verbosity.DETAILED);
                        result = Util.ShowMessage(this, string.Format(UiMessages.Error_Save_Temporary, e.Message), QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
                    }
                }
                while (result == DialogResult.Retry);
                
                // Abort stops the whole operation. Ignore leaves inputFiles empty, so control
                // falls through to the file-selection dialog below.
                if (result == DialogResult.Abort)
                {
                    Logger.Log("User decided to not to retry saving part of ASiC container into temporary location, terminating the ASiC creation", Logger.Verbosity.DETAILED);
                    return;
                }
                else if (result == DialogResult.Ignore)
                {
                    Logger.Log("User decided to skip the file whose saving failed", Logger.Verbosity.DETAILED);
                }
            }

            // Reached when there is no open document or when its save was skipped. The user then
            // picks one or more PDFs to put in the container.
            if (inputFiles.Count == 0)
            {
                // The dialog is created once and kept, so its settings are reset here before every
                // use.
                if (openFileDialog == null)
                {
                    openFileDialog = new OpenFileDialog();
                }

                openFileDialog.Title = UiMessages.FileDialog_Title_Select_Sign;
                openFileDialog.Filter = UiMessages.FileDialog_All + "|*.pdf";
                openFileDialog.FileName = "";
                openFileDialog.Multiselect = true;

                if (openFileDialog.ShowDialog(this) != DialogResult.OK)
                {
                    Logger.Log("Selection of files to sign in ASiC was cancelled", Logger.Verbosity.DETAILED);
                    return;
                }

                // Only the first selected file is recorded as the input in the signing log, and it
                // also supplies the proposed container name.
                signatureLogInfo.SetInputFile(openFileDialog.FileNames[0]);

                foreach (string s in openFileDialog.FileNames)
                {
                    inputFiles.Add(new ASiCSigning.ASiCInputFile(s));
                }

                String proposedNameFromFile = Util.ExtractFileName(openFileDialog.FileNames[0], false);
                proposedName = proposedNameFromFile;
            }

            try
            {
                // For the PAdES variant a timestamp is always requested, and no certificate is
                // chosen here.
                if (sigType == QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.ASiCSignatureType.ASiCwithPAdES)
                {
                    signatureProperties.AddTimestamp = true;

                    SigningProfile profile = SigningProfilesManager.GetDefaultSigningProfile(false);

                    // The default profile's TSA is offered only if that profile is a stamp
                    // profile, custom TSAs are allowed and the user confirms with OK. Otherwise
                    // the signer's own TSA settings stay in effect.
                    if (profile != null && profile.Type == SigningProfile.SigningProfileType.STAMP && SigningProfilesManager.CustomTSAAllowed)
                    {
                        if (Util.ShowMessage(this, string.Format(UiMessages.Message_TimeStamp_UsingProfile, profile.Alias), Util.CreateMsgBoxTitle(UiMessages.Message), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.OK)
                        {
                            if (!string.IsNullOrEmpty(profile.TSA?.Url))
                            {
                                signatureProperties.TSAURL = profile.TSA.Url;
                                signatureProperties.TSAUsername = profile.TSA.User;
                                signatureProperties.TSAPassword = profile.TSA.Password;
                            }
                            else
                            {
                                // A missing URL is reported, but signing goes on with AddTimestamp
                                // still true and no TSA set.
                                Util.ShowMessage(this, string.Format(UiMessages.Error_TimeStamp_UsingProfile_URLNotSet, profile.Alias), Util.CreateMsgBoxTitle(UiMessages.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                else
                {
                    // The dialog is created even when a profile is chosen, because its chain
                    // storage is later passed to the signer.
                    certDialog = new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.IsFromWsService);
                    // The profile picker is limited so that it offers neither SBT certificates nor
                    // timestamping profiles.
                    ProfileDialogResult dlgResult = await UpdateControlsWithSelectedProfileAsync(new SigningProfileRestrictions() { SBTCertsAllowed = false, TimestampingProfileAllowed = false }, SignatureType.ASIC_E, this);

                    if (dlgResult.Result == DialogResult.OK)
                    {
                        //use selected profile for signing
                        var profile = dlgResult.SelectedProfile;

                        certToUse = profile.Certificate;
                        signatureProperties.AddTimestamp = profile.AddTimeStamp;

                        //decide which TSA to use in case timestamp is required
                        if (signatureProperties.AddTimestamp)
                        {
                            // The profile's TSA replaces the default one only when the profile has
                            // a URL and custom TSAs are allowed.
                            if (!string.IsNullOrEmpty(profile.TSA?.Url) && QuameLor.Core.SigningProfiles.SigningProfilesManager.CustomTSAAllowed)
                            {
                                signatureProperties.TSAURL = profile.TSA.Url;
                                signatureProperties.TSAUsername = profile.TSA.User;
                                signatureProperties.TSAPassword = profile.TSA.Password;
                            }
                        }

                        // Builds the chain for the profile's certificate inside certDialog, so
                        // that certDialog.chainStorage holds it for ASiCSigning.
                        certDialog.BuildChainForLocalCertificate(certToUse);

                        Logger.Log("Selecting certificate " + sigType + " with the signing profile " + profile + ".", Logger.Verbosity.DETAILED);
                    }   //or use the certificate dialog if selecting profile was cancelled
                    else
                    {
                        // Falls back to the certificate dialog, with Bluetooth certificate listing
                        // turned off. Cancelling it ends the operation without signing.
                        certDialog.Options.AllowBluetoothCertificatesListing = false;
                        
                        if (((Form)certDialog).ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                        {
                            Logger.Log("Selecting certificate was cancelled.", Logger.Verbosity.DETAILED);
                            return;
                        }

                        certToUse = certDialog.selectedCert;
                        signatureProperties.AddTimestamp = certDialog.UseTimeStamp;
                    }
                }

                // Records in the signing log whether a timestamp was requested, before the signing
                // is started.
                signatureLogInfo.UsedTS = signatureProperties.AddTimestamp;

                signatureLogInfo.StartSigning();

                // Shows the signing progress before the asynchronous work begins.
                CertSignProgress(null, false, null);

                // certDialog is null on the PAdES path, so the chain storage passed here is null
                // in that case.
                ASiCSigning aSigning = new ASiCSigning(inputFiles, certToUse, certDialog?.chainStorage, sigType);
                aSigning.SetProposedSaveName(proposedName);
                aSigning.SetTempFile(tempFilePath);
                // Returns before signing finishes; the outcome is delivered to CertSignFinished.
                QuameLor.Core.Signer.SignASiC_Async(aSigning, signatureProperties, CertSignFinished);
            }
            catch (Exception ex)
            {
                // Any exception while preparing or starting the signing closes the log entry with
                // error code -1 and shows the full exception text.
                signatureLogInfo.EndSigning();
                signatureLogInfo.SetError(-1, ex.Message);

                Logger.Log("Error during signing as an ASiC, type = " + sigType + ": " + ex.ToString(), Logger.Verbosity.DETAILED);
                var drInner = new DetailedMessage(UiMessages.Error_ASiC_Failed, QuameLor.Core.Properties.Resources.Error, ex.ToString(), buttons: DetailedMessage.DMButtons.OK, icon: MessageBoxIcon.Error).ShowDialog(this, doTopMost: true);
            }
        }

        /// <summary>
        /// State shared by the background sealing on the signing service.
        /// </summary>
        private sealed class SealWorkContext
        {
            /// <summary>
            /// The form whose progress display is closed on completion.
            /// </summary>
            public SigningForm form;
            /// <summary>
            /// Called when sealing ends without cancellation; it receives the worker's completion
            /// event.
            /// </summary>
            public RunWorkerCompletedEventHandler completedHandler;

            internal void OnSealDoWork(object sender, DoWorkEventArgs e)
            {
                // The argument must be an object array with at least five entries: source path,
                // signing parameters, signature properties, credential string and a list of extra
                // HSM parameters. A missing fifth entry would throw.
                object[] args = e.Argument as object[];
                SignOperationResult result = new SignOperationResult();
                string sourceFile = args[0] as string;
                result.SigningParams = args[1] as DocumentSigningParams;
                result.Properties = args[2] as SignatureProperties;
                string credential = args[3] as string;
                QuameLor.Core.HSMService.Param[] serviceParams = null;
                List<QuameLor.Core.HSM.ParamEx> extraParams = args[4] as List<QuameLor.Core.HSM.ParamEx>;

                // The extra parameters are copied by name and value into the service's own
                // parameter type. With none, null is passed instead of an empty array.
                if (extraParams != null && extraParams.Count > 0)
                {
                    serviceParams = new QuameLor.Core.HSMService.Param[extraParams.Count];
                    for (int i = 0; i < extraParams.Count; i++)
                    {
                        serviceParams[i] = new QuameLor.Core.HSMService.Param() { Name = extraParams[i].Name, Value = extraParams[i].Value };
                    }
                }

                // The first certificate in the signature properties' storage is used, and its
                // native HSM alias names the key for the service.
                SBX509.TElX509Certificate certificate = result.Properties.CertStorage.get_Certificates(0);
                string fileName = Util.ExtractFileName(sourceFile, true, "");
                byte[] sealedData;
                // The whole source file is read into memory and sent to the service in one call.
                // The sealed bytes and the error text come back through out parameters.
                int returnCode = Common.HSMService.SealEx(fileName, File.ReadAllBytes(sourceFile), QuameLor.Core.HSM.HSMWebServiceEx.GetDocType_Detailed(fileName), certificate.GetNativeHSMAlias(false), credential, form, QuameLor.Core.HSMService.SignatureType.Default, result.Properties.AddTimestamp, string.Empty, serviceParams, out sealedData, out result.ErrorMessage);
                // Any nonzero return code is reported as an unknown signer error, so the specific
                // service code is not kept in ResultCode.
                result.ResultCode = returnCode == 0 ? SignerErrorCode.SIGNER_OK : SignerErrorCode.SIGNER_UNKNOWN_ERROR;

                // Cancellation is checked only after the service call returns. A cancelled run
                // sets e.Cancel and leaves e.Result unset.
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    Logger.Log(MessageStrings.Get(395192), Logger.Verbosity.DETAILED);
                    e.Cancel = true;
                    return;
                }

                if (result.ResultCode == SignerErrorCode.SIGNER_OK)
                {
                    // On success the sealed bytes are written to a temporary file, and the
                    // result's SignedFile is set from the same GetTempFile_ToSign call.
                    File.WriteAllBytes(Util.GetTempFile_ToSign(false, true, null, MessageStrings.Get(50513)), sealedData);
                    result.SignedFile = Util.GetTempFile_ToSign(false, true, null, MessageStrings.Get(50513));
                }

                e.Result = result;
            }

            internal void OnSealCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // The progress display is closed whether sealing finished, failed or was
                // cancelled.
                form.CloseSignProgress();
                if (e.Cancelled)
                {
                    // A cancelled run does not reach the completion handler.
                    return;
                }

                completedHandler?.Invoke(sender, e);
            }

            internal bool OnCancelRequested()
            {
                // Only the first request acts, cancelling the redaction worker, aborting the HSM
                // service call and closing the progress. Later requests do nothing.
                if (!form.redactWorker.CancellationPending)
                {
                    form.redactWorker.CancelAsync();
                    Common.HSMService.Abort();
                    form.CloseSignProgress();
                }

                // Always reports the request as handled.
                return true;
            }
        }

        /// <summary>
        /// State shared by the lookup of a certificate name.
        /// </summary>
        private sealed class CertLookupContext
        {
            public string certName;
            public bool outFlag;
            public bool resolved;

            internal void ResolveCertName()
            {
                // The resolved name and the extra flag are stored together.
                certName = CertificateHelper.ResolveCertificateName(out outFlag);
                // Set only after certName and outFlag are assigned, so a true value means both
                // fields hold the lookup's results.
                resolved = true;
            }
        }

        /// <summary>
        /// A type representing the method that is called back when a certificate-based signings completes.
        /// </summary>
        /// <param name="result">whether the signing was successful.</param>
        /// <param name="signedFile">path to the signed file when the signing was successful.</param>
        /// <param name="signingCertificate">the certificate by which the file was signed when the signing was successful.</param>
        private delegate void ErrorDetails(bool result, string signedFile, SBX509.TElX509Certificate signingCertificate, object otherData);

        [Obsolete]
        public delegate DialogResult DetailedMessageHandler(string msg, string title, string details, DetailedMessage.DMButtons buttons, MessageBoxIcon icon);
        [Obsolete]
        public delegate DialogResult MessageBoxHandler(string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
