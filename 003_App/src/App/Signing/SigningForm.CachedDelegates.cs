/*
 * Nested helpers for SigningForm: a result type for seal operations, small context objects that
 * pair the form with a value so a parameterless or event-shaped callback can run later, and a
 * singleton whose static fields hold delegates bound to its methods. The BackgroundWorker DoWork
 * handlers read their input from args.Argument and put their outcome in args.Result, which
 * BackgroundWorker hands to the RunWorkerCompleted handler. Several of them report failure through
 * that result instead of throwing: a WebAPIBackgroundTaskResult carrying an exception, a page
 * number of -1, or the exception object itself.
 */
using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using QuameLor.Core.Logging;
using QuameLor.Core.SigningProfiles;
using QuameLor.Core.Usb;
using QuameLor.PS;
using SBCMS;
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using File = System.IO.File;
namespace App.Signing
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Bundles the outcome of a seal operation: a success flag, a coded reason and free text
        /// for the user or log.
        /// </summary>
        private class SealResult
        {
            /// <summary>
            /// The numeric values are fixed explicitly, so code that stores or compares them as
            /// integers keeps working if members are reordered.
            /// </summary>
            public enum OutputErrorCode
            {
                OK = 0,
                ERROR_NO_PERMISSION = 1,
                ERROR_OTHER = 2
            }

            public bool Success2;

            public SigningForm.SealResult.OutputErrorCode ErrorCode;

            public string Message;

            public SealResult(bool success, SigningForm.SealResult.OutputErrorCode errorCode, string message)
            {
                this.Success2 = success;
                this.ErrorCode = errorCode;
                this.Message = message;
            }
        }

        /// <summary>
        /// Captures a login response and the owning form so that handling the response can be
        /// passed around as a parameterless method.
        /// </summary>
        private sealed class LoginContext
        {
            public QuameLor.Core.Login.Agent.LoginVerificationResponse LoginResponse;

            public SigningForm Owner;

            public LoginContext()
            {
            }

            /// <summary>
            /// Both fields must be assigned before this runs, because Owner is dereferenced without
            /// a null check.
            /// </summary>
            internal void ApplyLoginResponse()
            {
                this.Owner.HandleLoginVerification(this.LoginResponse);
            }
        }

        /// <summary>
        /// The static constructor creates the single Instance, and the static delegate fields cache
        /// delegates bound to its methods. ResolveSigningProfile shows the pattern: a field is
        /// filled with ?? on first use and reused afterwards, so each delegate is allocated once.
        /// </summary>
        [Serializable]
        private sealed class FolderFilterCache
        {
            public static readonly SigningForm.FolderFilterCache Instance;

            public static SmartCardWatcher.SmartCardInsertedHandler CachedSmartCardInserted;

            public static SmartCardWatcher.SmartCardEjectedHandler CachedSmartCardEjected;

            public static DoWorkEventHandler CachedExpirationCheck;

            public static Action<DirectoryInfo> DeleteDirectoryAction;

            public static DoWorkEventHandler CachedWebApiSign;

            public static DoWorkEventHandler CachedPrepareCms;

            public static Func<PDFResolvedAttachment, ListViewItem> CachedToListViewItem;

            /// <summary>
            /// Filled on first use in ResolveSigningProfile with a delegate bound to
            /// RejectProfileError.
            /// </summary>
            public static Func<SigningProfileCheckError, object, bool> CachedProfileErrorHandler;

            public static DoWorkEventHandler CachedResolveProfile;

            public static Func<Screen, bool> CachedIsPrimaryScreen;

            public static Func<string, bool> CachedSourceStartsWith;

            public static Action<WebAPIDetailedResult> CachedLogWebApiDone;

            public static Func<SigningProfileCheckError, object, bool> CachedAlwaysAllow;

            public static Action<WebAPIDetailedResult> CachedLogWebApiCancelled;

            public static DoWorkEventHandler CachedPrepareSigning;

            public static DoWorkEventHandler CachedPrepareCmsFromFile;

            static FolderFilterCache()
            {
                SigningForm.FolderFilterCache.Instance = new SigningForm.FolderFilterCache();
            }

            public FolderFilterCache()
            {
            }

            /// <summary>
            /// A null device does not throw; the name becomes null and Util.StringValueOrNullStr
            /// turns it into printable text before it is logged.
            /// </summary>
            internal void LogUsbInserted(USBDeviceInfo device)
            {
                string prefix = StringTable.GetString2(391917);
                string name;
                if (device == null)
                {
                    name = null;
                }
                else
                {
                    name = device.Name;
                }
                Logger.Log(string.Concat(prefix, Util.StringValueOrNullStr(name), StringTable.GetString2(391950)), Logger.Verbosity.Error);
            }

            internal void LogUsbEjected(USBDeviceInfo device)
            {
                // Same prefix as the insert message; only the suffix string differs, and the
                // null-conditional gives the same null handling.
                Logger.Log(string.Concat(StringTable.GetString2(391917), Util.StringValueOrNullStr(device?.Name), StringTable.GetString2(391969)), Logger.Verbosity.Error);
            }

            internal void CheckExpiration(object sender, DoWorkEventArgs args)
            {
                // Runs the expiration check with already renewed and HSM certificates left out,
                // passing null for both remaining arguments. Its return value travels to the
                // completed handler through args.Result.
                args.Result = CertRenewalProcessor.RunExpirationCheck(ExpirationCheckOptions.ExcludeAlreadyRenewedCertificates | ExpirationCheckOptions.ExcludeHSMCertificates, null, null);
            }

            /// <summary>
            /// Deletes the tree recursively. Any exception is swallowed, so a locked or already
            /// missing directory is skipped silently and the caller gets no indication of it.
            /// </summary>
            internal void DeleteDirectory(DirectoryInfo directory)
            {
                try
                {
                    Directory.Delete(directory.FullName, true);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Rejects early a batch item that asks for no GUI but is not no-GUI compliant. For
            /// example, IsPartOfBatch true, NoGUIRequested true and NoGUICompliant false yields an
            /// error result. If NoGUIRequested is false, the item goes to PrepareForProcessing.
            /// </summary>
            internal void WebApiSign(object sender, DoWorkEventArgs args)
            {
                WebAPISignData signData = args.Argument as WebAPISignData;
                if (signData.IsPartOfBatch && signData.NoGUIRequested && !signData.NoGUICompliant)
                {
                    Exception complianceError = null;
                    // The inner exception is only created when there is a list of compliance
                    // errors; the errors are joined with a separator string, otherwise the inner
                    // exception stays null.
                    if (signData.NoGUIComplianceErrors != null)
                    {
                        complianceError = new Exception(string.Join(StringTable.GetString2(13439), signData.NoGUIComplianceErrors));
                    }
                    args.Result = new WebAPIBackgroundTaskResult(signData, new WebAPIProcessingException(null, ErrorMessages2.Error_WebAPI_NoGUI_NotPossible, complianceError));
                    return;
                }
                args.Result = signData.PrepareForProcessing();
            }

            internal void PrepareCms(object sender, DoWorkEventArgs args)
            {
                // Reuses an existing CAdES structure from the input file or creates a new one, and
                // reports any signatures already present through output.ExistingSignatures.
                PrepareCMSInput input = args.Argument as PrepareCMSInput;
                PrepareCMSOutput output = new PrepareCMSOutput(input);
                output.CMS = Signer.CheckCAdESOrCreateNew(input.InputFile, out output.ExistingSignatures);
                // Only Web API input decides the detached flag here; for other inputs the flag
                // keeps whatever value CheckCAdESOrCreateNew set.
                if (input.WAPI is WebAPISignData)
                {
                    output.CMS.Detached = ((input.WAPI as WebAPISignData).CAdESType == WebAPISignData.e_CAdESType.Detached);
                }
                args.Result = output;
            }

            /// <summary>
            /// Wraps the instance call so it can be used as a Func delegate, such as
            /// CachedToListViewItem.
            /// </summary>
            internal ListViewItem ToListViewItem(PDFResolvedAttachment attachment)
            {
                return attachment.ToListViewItem();
            }

            /// <summary>
            /// Only a non-null profile of type Signature has its certificate resolved. Any other
            /// value, including null, is passed to args.Result unchanged.
            /// </summary>
            internal void ResolveSigningProfile(object sender, DoWorkEventArgs args)
            {
                SigningProfile profile = args.Argument as SigningProfile;
                if (profile != null && profile.Type == SigningProfile.SigningProfileType.Signature)
                {
                    Logger.Log(StringTable.GetString2(391986), Logger.Verbosity.Error);
                    // Every check error reported during resolution is answered with false by
                    // RejectProfileError.
                    profile.ResolveCertificate(CachedProfileErrorHandler ?? (CachedProfileErrorHandler = new Func<SigningProfileCheckError, object, bool>(Instance.RejectProfileError)), null);
                }
                args.Result = profile;
            }

            internal bool RejectProfileError(SigningProfileCheckError error, object state)
            {
                return false;
            }

            internal bool IsPrimaryScreen(Screen screen)
            {
                return screen.Primary;
            }

            /// <summary>
            /// Tests the static CurrentDocument's Source, so both must be non-null when the
            /// predicate runs.
            /// </summary>
            internal bool SourceStartsWith(string prefix)
            {
                return SigningForm.CurrentDocument.Source.StartsWith(prefix);
            }

            internal void LogWebApiDone(WebAPIDetailedResult result)
            {
                Logger.Log(StringTable.GetString2(123129), Logger.Verbosity.Error);
            }

            internal bool AlwaysAllow(SigningProfileCheckError error, object state)
            {
                return true;
            }

            internal void LogWebApiCancelled(WebAPIDetailedResult result)
            {
                Logger.Log(StringTable.GetString2(127770), Logger.Verbosity.Error);
            }

            /// <summary>
            /// Seals one document on the worker thread. With no arguments it returns without
            /// setting a result, so the completed handler sees a null Result.
            /// </summary>
            internal void PrepareSigning(object sender, DoWorkEventArgs args)
            {
                if (args == null || args.Argument == null)
                {
                    return;
                }
                // The argument is expected to be a QwsSignDocument; the later casts rely on that
                // to read FileType, Label, SigType and Location.
                SignableDocument document = args.Argument as QwsSignDocument;
                DocumentSource result = null;
                try
                {
                    string format = StringTable.GetString2(392095);
                    // A null or empty file name is logged as an empty string.
                    string fileName = string.IsNullOrEmpty(document.FileName) ? "" : document.FileName;
                    string dataLength;
                    if (document.Data != null)
                    {
                        dataLength = document.Data.Length.ToString();
                    }
                    else
                    {
                        dataLength = StringTable.GetString2(26731);
                    }
                    string detachedText;
                    if (!document.IsDetached)
                    {
                        detachedText = StringTable.GetString2(392160);
                    }
                    else
                    {
                        detachedText = StringTable.GetString2(270988);
                    }
                    Logger.Log(string.Format(format, fileName, dataLength, detachedText), Logger.Verbosity.Error);
                    // The seal call returns the page number and writes the sealed data and source
                    // file straight into the new document's fields through out parameters.
                    result = new QwsDocument(document.FileName, document.IsDetached, document.IsPreserved, (document as QwsSignDocument).FileType);
                    result.PageNumber = AccessChecker.Seal.Seal(document.FileName, document.Data, (document as QwsSignDocument).FileType, "", (document as QwsSignDocument).Label, (document as QwsSignDocument).SigType, (document as QwsSignDocument).Location, out result.Data, out result.SourceFile);
                    // Cancellation is checked only after sealing finishes, so a cancel request
                    // does not stop a seal in progress. When it is honoured, args.Cancel is set
                    // and no result is stored.
                    if (sender is BackgroundWorker && (sender as BackgroundWorker).CancellationPending)
                    {
                        Logger.Log(StringTable.GetString2(392187), Logger.Verbosity.Error);
                        args.Cancel = true;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // On failure the result is marked with page number -1 and the exception
                    // message is put in SourceFile, so the completed handler can tell failure from
                    // success.
                    Logger.Log(StringTable.GetString2(392240) + ex.ToString(), Logger.Verbosity.Error);
                    result.PageNumber = -1;
                    result.SourceFile = ex.Message;
                }
                args.Result = result;
            }

            /// <summary>
            /// Variant of PrepareCms that can build the CMS directly from the current PDF file. In
            /// that branch ExistingSignatures is left untouched.
            /// </summary>
            internal void PrepareCmsFromFile(object sender, DoWorkEventArgs args)
            {
                PrepareCMSInput input = args.Argument as PrepareCMSInput;
                PrepareCMSOutput output = new PrepareCMSOutput(input);
                if (input.UsingCurrentPDF)
                {
                    output.CMS = Signer.CreateCMSFromFile(input.InputFile);
                }
                else
                {
                    output.CMS = Signer.CheckCAdESOrCreateNew(input.InputFile, out output.ExistingSignatures);
                }
                // Unlike PrepareCms, the detached flag always comes from the input, in both
                // branches.
                output.CMS.Detached = input.Detached;
                args.Result = output;
            }
        }

        /// <summary>
        /// Pairs the form with a status text so the label can be updated later from a parameterless
        /// callback.
        /// </summary>
        private sealed class StatusContext
        {
            public SigningForm Owner;

            public string StatusText;

            public StatusContext()
            {
            }

            /// <summary>
            /// Touches form controls, so under the usual WinForms rule it has to run on the thread
            /// that owns them.
            /// </summary>
            internal void ShowStatus()
            {
                this.Owner.pageCountStatusLabel.Visible = true;
                this.Owner.pageCountStatusLabel.Text = string.Format(ErrorMessages2.Status_eToken, this.StatusText);
            }
        }

        private sealed class TempFileContext
        {
            public bool Silent;

            public StringBuilder LogBuilder;

            public TempFileContext()
            {
            }

            /// <summary>
            /// Maps kind 1 to 7 to a temp-file path, deletes that file if it exists and records one
            /// of three statuses: deleted, delete failed, or not present. An unmapped kind leaves
            /// the path null; File.Exists returns false for null, so it is reported as not present.
            /// </summary>
            internal void DeleteTempFile(int kind)
            {
                string path = null;
                switch (kind)
                {
                    case 1:
                        path = Util.GetTempFile_Display(this.Silent, StringTable.GetString2(51102));
                        break;
                    case 2:
                        path = Util.GetTempFile_RemoveSignatures(this.Silent);
                        break;
                    case 3:
                        path = Util.GetTempFile_Save(this.Silent);
                        break;
                    case 4:
                        path = Util.GetTempFile_Signed(this.Silent, StringTable.GetString2(51102));
                        break;
                    case 5:
                        path = Util.GetTempFile_ToSign(false, this.Silent, null, StringTable.GetString2(51102));
                        break;
                    case 6:
                        path = Util.GetTempFile_Backup(this.Silent);
                        break;
                    case 7:
                        path = Util.GetTempFile_ToFix(this.Silent);
                        break;
                }
                string status;
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                        status = StringTable.GetString2(392291);
                    }
                    catch
                    {
                        status = StringTable.GetString2(392306);
                    }
                }
                else
                {
                    status = StringTable.GetString2(392331);
                }
                // In silent mode the status goes straight to the log. Otherwise it is appended
                // with the path to the shared builder.
                if (this.Silent)
                {
                    Logger.Log(StringTable.GetString2(3475) + status, Logger.Verbosity.Error);
                    return;
                }
                StringBuilder builder = this.LogBuilder;
                // The lock serialises appends when several calls write to the same builder.
                lock (builder)
                {
                    this.LogBuilder.AppendLine(Logger.CreateLogMessage(path + StringTable.GetString2(3475) + status));
                }
            }
        }

        /// <summary>
        /// Holds the form and an interval for the periodic login verification timer.
        /// </summary>
        private sealed class ValidationTimerContext
        {
            public SigningForm Owner;

            public int IntervalMinutes;

            public ValidationTimerContext()
            {
            }

            /// <summary>
            /// On each tick, sets the next interval from minutes, e.g. 30 gives 30 * 60 * 1000 =
            /// 1,800,000 ms. It then stores the check time in settings and verifies the login
            /// again.
            /// </summary>
            internal void OnVerificationTimer(object sender, ElapsedEventArgs args)
            {
                this.Owner.legacyTimer.Interval = this.IntervalMinutes * 60 * 1000;
                Logger.Log(StringTable.GetString2(392350), Logger.Verbosity.Error);
                try
                {
                    QuameLor.Properties.Settings.Default.Last602IDVerification = DateTime.Now;
                    QuameLor.Properties.Settings.Default.Save();
                }
                catch (Exception ex)
                {
                    Logger.Log(StringTable.GetString2(164450) + ex.Message, Logger.Verbosity.Error);
                }
                // If there is no user data, null credentials are passed on.
                this.Owner.VerifyUserLogin(Common.UserData?.UserName, Common.UserData?.Password);
            }
        }

        private sealed partial class LocalZfoContext
        {
            public string FilePath;

            public SigningForm ownerForm;

            public LocalZfoContext()
            {
            }

            /// <summary>
            /// Verifies a local ZFO file on the worker thread. Any exception, including the Warning
            /// for the compressed form, is stored as args.Result instead of being rethrown, so the
            /// completed handler must check whether Result is an Exception or a LocalZfoResult.
            /// </summary>
            internal void VerifyLocalZfo(object sender, DoWorkEventArgs args)
            {
                try
                {
                    using (FileStream stream = new FileStream(this.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        if (Util.CheckZFOStreamIsCompressedForm(stream))
                        {
                            Logger.Log(StringTable.GetString2(164545), Logger.Verbosity.Error);
                            throw new Warning(QuameLor.Core.Properties.Resources.Warning_LocalZFO_ZippedForm);
                        }
                        // Rewinds the stream so the signature reader starts from the first byte,
                        // whatever the compression check read.
                        stream.Position = 0L;
                        this.ownerForm.UpdateWaitMessage(ErrorMessages2.Message_Wait_LocalZFO_Verifying);
                        Stream content;
                        ZFOSignatureVerificationResult verificationResult;
                        SignatureVerificationContext verificationContext;
                        content = SignedContentReader.GetSignedContent(stream, out verificationResult, out verificationContext);
                        // A null content stream counts as failed verification and is turned into
                        // an exception, which the catch below stores as the result.
                        if (content == null)
                        {
                            throw new Exception(ErrorMessages2.Error_LocalZFO_VerificationFailed);
                        }
                        args.Result = new LocalZfoResult(this.FilePath, content, verificationResult, verificationContext);
                    }
                }
                catch (Exception ex)
                {
                    args.Result = ex;
                }
            }
        }
    }
}
