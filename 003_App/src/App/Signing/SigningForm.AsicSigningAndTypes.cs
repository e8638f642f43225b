/*
 * Builds and starts an ASiC container signing run from the form, and declares nested helper types,
 * enums and constants used by the form. SignFile_ASiC gathers input files from the open document,
 * saved or copied to a temp file, or else from a multi-select file dialog. It then fills
 * SignatureProperties from a signing profile or a certificate dialog, shows the wait screen and
 * passes an ASiCSigning object to an asynchronous signer whose callback is
 * SignASiC_Async_Completed. SigningWorkerClosure holds the form and a completion handler for a
 * BackgroundWorker that sends a file to the HSM service, writes the sealed bytes to a temp file
 * and reports a SignOperation.
 */
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.SigningProfiles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using static QuameLor.Core.ASiCSigning;
using static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData;
using SBCertificate = SBX509.TElX509Certificate;

namespace App.Signing
{
    public partial class SigningForm : FormWithWait    {
        #region ASiC SIGNING

        /// <summary>
        /// Returns without signing on three user choices: Abort in the temp-save error box,
        /// cancelling the file dialog, or cancelling the certificate dialog. For the TimeStamp type
        /// no certificate or chain is chosen, so selectedCert and storage reach ASiCSigning as
        /// null.
        /// </summary>
        private async void SignFile_ASiC(ASiCSignatureType sigType)
        {
            Logger.Log(StringTable.GetString2(400896), Logger.Verbosity.Basic);
            Logger.Indent();
            string finalASiCTempFile = null;
            string saveName = "";
            SBCertificate selectedCert = null;
            List<ASiCInputFile> inputFiles = new List<ASiCInputFile>();
            SignatureProperties properties = new SignatureProperties();
            // The log object is kept across calls and reset rather than recreated, so state from
            // an earlier run is cleared before this run records its input file.
            if (signatureLog == null)
            {
                signatureLog = new WSSignatureLogInfo();
            }
            else
            {
                signatureLog.Reset();
            }
            if (CurrentDocument != null)
            {
                signatureLog.SetInputFile(CurrentDocument.Source, null);

                string fileName = Util.ExtractFileName(CurrentDocument.Source, false);
                string tempFolder = Util.GetTempFolder();
                // The temp path is the document's file name plus a suffix from the string table;
                // the same path later goes to SetTempFile, and it stays null when no document is
                // open.
                finalASiCTempFile = tempFolder + fileName + StringTable.GetString2(10585);
                DialogResult dlgResult = DialogResult.OK;
                // Repeats while the user picks Retry in the error box; success sets OK and leaves
                // the loop, Abort returns, and Ignore falls through with inputFiles still empty,
                // which sends control to the file dialog below.
                do
                {
                    try
                    {
                        Logger.Log(StringTable.GetString2(139794));
                        bool wasComplete = QuameLor.Core.Signer.SetPDFSecurity(CurrentDocument);
                        // When the document can be used from its path file, that file is copied to
                        // the temp path; otherwise the in-memory document is saved there with the
                        // form's save options.
                        if (CurrentDocument.CanUsePathFile())
                        {
                            Util.CopyFile(CurrentDocument.Path, finalASiCTempFile, true);
                        }
                        else
                        {
                            CurrentDocument.Save(finalASiCTempFile, GetSaveOptions(CurrentDocument));
                        }
                        if (Common.DocSecurity != null)
                            Common.DocSecurity.Mode = DocumentSecurity.eMode.Keep;

                        // The entry pairs the temp copy with CurrentDocument.Source, and saveName
                        // is set only once the save has succeeded.
                        inputFiles.Add(new ASiCInputFile(finalASiCTempFile, CurrentDocument.Source));
                        saveName = fileName;
                        dlgResult = DialogResult.OK;
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(StringTable.GetString2(139887) + ex.ToString());
                        dlgResult = Util.ShowMessage(this, string.Format(ErrorMessages2.Error_Save_Temporary, ex.Message), QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Hand);
                    }
                } while (dlgResult == DialogResult.Retry);

                if (dlgResult == DialogResult.Abort)
                {
                    Logger.Log(StringTable.GetString2(400921));
                    return;
                }
                else if (dlgResult == DialogResult.Ignore)
                {
                    Logger.Log(StringTable.GetString2(140111));
                }
            }
            // Reached when no document is open or the temp save was ignored; each selected file
            // becomes its own ASiCInputFile.
            if (inputFiles.Count == 0)
            {
                if (openFileDialog2 == null) { openFileDialog2 = new OpenFileDialog(); }
                openFileDialog2.Title = ErrorMessages2.FileDialog_Title_Select_Sign;
                openFileDialog2.Filter = ErrorMessages2.FileDialog_All + StringTable.GetString2(34536);
                openFileDialog2.FileName = "";
                openFileDialog2.Multiselect = true;
                if (openFileDialog2.ShowDialog(this) != DialogResult.OK)
                {
                    Logger.Log(StringTable.GetString2(401046));
                    return;
                }
                // Only the first selected file is recorded in the log and used for the proposed
                // save name; picking a.pdf and b.docx takes the save name from a.pdf.
                signatureLog.SetInputFile(openFileDialog2.FileNames[0]);
                foreach (var fn in openFileDialog2.FileNames)
                {
                    inputFiles.Add(new ASiCInputFile(fn));
                }
                saveName = Util.ExtractFileName(openFileDialog2.FileNames[0], false);
            }

            try
            {
                SBCustomCertStorage.TElMemoryCertStorage storage = null;
                // A timestamp-only container skips certificate selection; a TSA from the default
                // profile is used only if that profile is a Signature profile, custom TSAs are
                // allowed and the user answers OK.
                if (sigType == ASiCSignatureType.TimeStamp)
                {
                    properties.AddTimestamp = true;
                    var profile = SigningProfilesManager.GetDefaultSigningProfile(false);
                    if (profile != null && profile.Type == SigningProfile.SigningProfileType.Signature && SigningProfilesManager.CustomTSAAllowed)
                    {
                        if (Util.ShowMessage(this, string.Format(ErrorMessages2.Message_TimeStamp_UsingProfile, profile.Alias), Util.CreateMsgBoxTitle(ErrorMessages2.Message), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                        {
                            // An empty TSA URL only shows an error box; signing goes on with
                            // AddTimestamp true and no TSA fields set from the profile.
                            if (!string.IsNullOrEmpty(profile.TSA?.Url))
                            {
                                properties.TSAURL = profile.TSA.Url;
                                properties.TSAUsername = profile.TSA.User;
                                properties.TSAPassword = profile.TSA.Password;
                            }
                            else
                            {
                                var dr = Util.ShowMessage(this,
                                    string.Format(ErrorMessages2.Error_TimeStamp_UsingProfile_URLNotSet, profile.Alias),
                                    Util.CreateMsgBoxTitle(ErrorMessages2.Error),
                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                }
                else
                {
                    // Any result other than OK, including cancel, falls back to the certificate
                    // dialog below instead of ending the method.
                    var profileChoosen = await PromptOrUseDefaultProfileAsync(new SigningProfileRestrictions
                    {
                        SBTCertsAllowed = false,
                        TimestampingProfileAllowed = false
                    }, SignatureType.Signature, this);

                    if (profileChoosen.Result == DialogResult.OK)
                    {
                        var profile = profileChoosen.SelectedProfile;

                        selectedCert = profile.Certificate;

                        properties.AddTimestamp = profile.AddTimeStamp;
                        if (profile.AddTimeStamp)
                        {
                            // The TSA is copied only when its URL is set and custom TSAs are
                            // allowed; otherwise AddTimestamp can stay true with no TSA fields
                            // set.
                            if (!string.IsNullOrEmpty(profile.TSA?.Url))
                            {
                                if (SigningProfilesManager.CustomTSAAllowed)
                                {
                                    properties.TSAURL = profile.TSA.Url;
                                    properties.TSAUsername = profile.TSA.User;
                                    properties.TSAPassword = profile.TSA.Password;
                                }
                            }
                        }
                        Logger.Log(string.Format(StringTable.GetString2(401143), sigType, profile));
                    }
                    else
                    {
                        // The fallback dialog supplies both the certificate and the timestamp
                        // choice, with Bluetooth certificate listing turned off.
                        CertDlg dlg = new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.ChooseCert);
                        dlg.Options.AllowBluetoothCertificatesListing = false;
                        if (dlg.ShowDialog(this) != DialogResult.OK)
                        {
                            Logger.Log(StringTable.GetString2(401240));
                            return;
                        }
                        selectedCert = dlg.selectedCert;
                        properties.AddTimestamp = dlg.UseTimeStamp;
                    }

                    // Runs for both the profile path and the dialog path, building the chain
                    // storage that ASiCSigning receives.
                    storage = selectedCert.BuildChainForLocalCertificate(true);
                }

                // Starting the log's signing span and showing the wait screen come after every
                // early return, so a cancelled run leaves neither behind.
                signatureLog.UsedTS = properties.AddTimestamp;
                signatureLog.StartSigning();

                ToggleWaitScreen(null);

                var asicSigning = new ASiCSigning(inputFiles, selectedCert, storage, sigType);
                asicSigning.SetProposedSaveName(saveName);
                asicSigning.SetTempFile(finalASiCTempFile);
                // The result is delivered to SignASiC_Async_Completed; this method does no further
                // work after the call.
                QuameLor.Core.Signer.SignASiC_Async(asicSigning, properties, SignASiC_Async_Completed);
                
            }
            catch (Exception ex)
            {
                // Any exception while choosing the profile, building the chain or starting signing
                // ends the log's signing span and records GeneralError with the exception message
                // before the details dialog is shown.
                Logger.Log(string.Format(StringTable.GetString2(401337), sigType, ex));
                signatureLog.EndSigning();
                signatureLog.SetError((int)SignerErrorCode.GeneralError, ex.Message);
                DialogResult dr = new DetailedMessageDlg(ErrorMessages2.Error_ASiC_Failed, QuameLor.Core.Properties.Resources.Error, ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand).ShowDialog(this, true);
                return;
            }
        }
        #endregion ASiC SIGNING

        #region HSM signature

        /// <summary>
        /// Gives BackgroundWorker handlers access to the form and the completion handler; Form must
        /// be set before any method runs, while Completed may be null.
        /// </summary>
        private sealed class SigningWorkerClosure
        {
            public SigningForm Form;
            public RunWorkerCompletedEventHandler Completed;

            /// <summary>
            /// Sends the document to HSM and signs it.
            /// </summary>
            /// <param name="sender">Backgroundworker</param>
            /// <param name="args">[0] - filePath to file being signed; [1] - DocumentSigningParams; [2] - SignatureProperties; [3] - otp; [4] - list of additional parameters</param>
            internal void DoSigningWork(object sender, DoWorkEventArgs args)
            {
                // The argument must be a five-slot object array in the documented order; slot 2
                // and its CertStorage are used without a null check, so they must be present.
                object[] wargs = args.Argument as object[];
                SignOperation result = new SignOperation();
                string docFilePath = wargs[0] as string;
                result.SigningParams = wargs[1] as DocumentSigningParams;
                result.Properties = wargs[2] as SignatureProperties;
                string otp = wargs[3] as string;
                QuameLor.Core.HSMService.Param[] @params = null;
                List<QuameLor.Core.HSM.ParamEx> hsmParamsEx = wargs[4] as List<QuameLor.Core.HSM.ParamEx>;

                // A null or empty list leaves @params null; otherwise each ParamEx becomes a
                // service Param with the same name and value, so two entries give a two-element
                // array.
                if (hsmParamsEx != null)
                {
                    if (hsmParamsEx.Count > 0)
                    {
                        @params = new QuameLor.Core.HSMService.Param[hsmParamsEx.Count];
                        for (int i = 0; i < hsmParamsEx.Count; i++)
                        {
                            @params[i] = new QuameLor.Core.HSMService.Param()
                            {
                                Name = hsmParamsEx[i].Name,
                                Value = hsmParamsEx[i].Value
                            };
                        }
                    }
                }

                // The first certificate in the storage is taken as the signer, and its HSM alias
                // is what SealEx receives.
                SBCertificate selectedCert = result.Properties.CertStorage.get_Certificates(0);
                string sFilename = Util.ExtractFileName(docFilePath);
                // The whole file is read into memory and sent with the encapsulating signature
                // type; a return of 0 is the only value mapped to OK.
                int ret = Common.HSMService.SealEx(sFilename, File.ReadAllBytes(docFilePath), QuameLor.Core.HSM.HSMWebServiceEx.GetDocType_Detailed(sFilename), 
                    selectedCert.GetNativeHSMAlias(), otp, Form, 
                    QuameLor.Core.HSMService.SignatureType.ENCAPSULATE, result.Properties.AddTimestamp, string.Empty,
                    @params, out byte[] resultSealedDocument, out result.ErrorDetails);
                result.ResultCode = ret == 0 ? SignerErrorCode.OK : SignerErrorCode.GeneralError;
                
                // Cancellation is checked only after SealEx returns; setting Cancel leaves Result
                // unset and makes OnSigningWorkCompleted skip Completed.
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    Logger.Log(StringTable.GetString2(401422));
                    args.Cancel = true;
                    return;
                }
                if (result.ResultCode == SignerErrorCode.OK)
                {
                    // SignedFilePath comes from a second GetTempFile_ToSign(false) call, so it
                    // relies on that call returning the path just written.
                    File.WriteAllBytes(Util.GetTempFile_ToSign(false), resultSealedDocument);
                    result.SignedFilePath = Util.GetTempFile_ToSign(false);
                }
                // On failure Result still carries GeneralError and ErrorDetails, with
                // SignedFilePath left unset.
                args.Result = result;
            }

            /// <summary>
            /// Called when HSM backgroundworker finishes his signing assignment.
            /// Invokes the completion handler unless the work was cancelled.
            /// </summary>
            /// <param name="sender">BackGroundWorker</param>
            /// <param name="args"></param>
            internal void OnSigningWorkCompleted(object sender, RunWorkerCompletedEventArgs args)
            {
                //Removing "please wait" screen.
                Form.CloseWaitScreen();
                // The wait screen is already closed for every outcome, so Completed only sees
                // finished or failed runs.
                if (args.Cancelled)
                {
                    //Cancelled by user - nothing left to do.
                    return;
                }
                Completed?.Invoke(sender, args);
            }

            /// <summary>
            /// Acts only while no cancellation is pending on the form's emailWorker, requesting
            /// cancellation there, aborting the HSM service call and closing the wait screen; it
            /// returns true in both cases.
            /// </summary>
            internal bool CancelHsmSigning()
            {
                if (!Form.emailWorker.CancellationPending)
                {
                    Form.emailWorker.CancelAsync();
                    Common.HSMService.Abort();
                    Form.CloseWaitScreen();
                }
                return true;
            }
        }

        #endregion HSM signature

        /// <summary>
        /// Lets a delegate load a certificate and report back through fields; Loaded turns true
        /// only after LoadCertificate returns, and stays false if it throws.
        /// </summary>
        private sealed class CertificateLoadClosure
        {
            public FileFingerprint Certificate;
            public bool Loaded;

            internal void LoadCertificate()
            {
                Certificate = CertificateSelector.LoadCertificate();
                Loaded = true;
            }
        }

        /// <summary>
        /// Explicit int values keep each code fixed if members are reordered or values are stored
        /// as numbers.
        /// </summary>
        internal enum ActiveRibbon : int
        {
            RIBBON_TAB_NOCHANGE = 0,
            RIBBON_TAB_VIEW = 1,
            RIBBON_TAB_PROCESS = 2,
            RIBBON_TAB_CONVERSION = 3,
            RIBBON_TAB_VERIFY = 4,
            RIBBON_TAB_AUTHOR = 5,
            RIBBON_HIDE_ALL = 6,
            RIBBON_TAB_SECURITY = 7,
            RIBBON_TAB_FULLMODE_SECURITY = 8,
        }

        private enum AppCloseType : int
        {
            NONE = 0,
            AFTER_EXTERNAL_SIGN = 1,
            UNAUTHORIZED = 2,
            PDFEDITOR_ONLY = 3,
            WEBAPI = 4,
        }

        /// <summary>
        /// Numbering starts at 1, so the default value 0 of this enum matches no member.
        /// </summary>
        private enum ExternalSigPanelMode : int
        {
            SIGN = 1,
            SIGN_EMPTY_FIELD_WEBAPI = 2,
            SIGN_EMPTY_FIELD_PELDERIA = 3,
            SIGN_ALL = 4,
            VISSIGN_PRE_AREA = 5,
            VISSIGN_POST_AREA = 6,
            VISSIGN_POST_SIGN = 7,
        }

        /// <summary>
        /// Starts at 1 as well, so a default 0 value is not AREA_ONLY or COMPLETE.
        /// </summary>
        private enum ExternalVisualSignatureMode : int
        {
            AREA_ONLY = 1,
            COMPLETE = 2,
        }

        /// <summary>
        /// Success is 0, so an unassigned value of this enum reads as Success.
        /// </summary>
        private enum OpenProtectedDocumentResult : int
        {
            Success = 0,
            Cancelled = 1,
            EmptyFile = 2,
            NoPages = 3,
            NotAPDFDocument = 4,
            InvalidPassword = 5,
            Exception = 6,
        }

        /// <summary>
        /// UNKNOWN is 0, so an unassigned value of this enum reads as UNKNOWN.
        /// </summary>
        private enum VisualSignatureAwareness : int
        {
            UNKNOWN = 0,
            PRESENT = 1,
            MISSING = 2,
        }

        /// <summary>
        /// No member is 0, so a default value matches none of the three warnings.
        /// </summary>
        private enum WarningType : int
        {
            BEFORE_OPEN = 1,
            BEFORE_CLOSE = 2,
            BEFORE_EXIT = 3,
        }

        private delegate void PageViewMode(bool result, string signedFile, SBCertificate signingCertificate, object otherData);

        /// <summary>
        /// Key strings for redaction name-value data; as const fields their values are copied into
        /// each place that uses them at compile time.
        /// </summary>
        private static class RedactionKeys
        {
            public const string RedactMaskKey = "redact_mask";
            public const string RedactRectKey = "redact_rect";
            public const string PageKey = "page";
            public const string X1Key = "x1";
            public const string X2Key = "x2";
            public const string Y1Key = "y1";
            public const string Y2Key = "y2";
        }

        [Obsolete]
        public delegate DialogResult MessageDisplayHandler(string msg, string title, string details, DetailedMessageDlg.DMButtons buttons, MessageBoxIcon icon);

        /// <summary>
        /// Commands start with a slash and switches with a dash, except MemoryCommand, which has
        /// neither.
        /// </summary>
        internal static class CommandLineArgs
        {
            public static class Commands
            {
                public const string ConvertCommand = "/convert";
                public const string SignCommand = "/sign";
                public const string BatchSignCommand = "/batchsign";
                public const string SignPdfCommand = "/signpdf";
                public const string SignOfficeCommand = "/signoffice";
                public const string VerifyCommand = "/verify";
                public const string PrintedCommand = "/printed";
                public const string VisualCommand = "/visual";
                public const string IoCommand = "/io";
                public const string Io2Command = "/io2";
                public const string MemoryCommand = "memory";
                public const string AnonymizeCommand = "/anonymize";
                public const string RunScriptCommand = "/runscript";
            }

            public static class Switches
            {
                public const string TimestampSwitch = "-timestamp";
                public const string ConvertSwitch = "-convert";
                public const string ExternalSwitch = "-external";
                public const string SigningProfileIdSwitch = "-signingprofileid";
            }
        }

        [Obsolete("Use Util.InvokeMessageBox")]
        public delegate DialogResult LegacyMessageBoxHandler(string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
