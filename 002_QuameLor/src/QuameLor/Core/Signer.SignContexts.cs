/*
 * Runs PDF signing off the caller's thread and defines small context objects that carry state into
 * library and worker callbacks. The async method runs one Open, Sign, Save, Close sequence on the
 * shared PdfSigner inside Task.Run. It turns each outcome into a SignResultData result code and
 * passes that to the finished delegate after the task completes. The nested classes hold the
 * owning Signer and its inputs so BackgroundWorker events, XML before-sign events and PDF password
 * requests can reach them. Handlers keeps static delegate slots and a formatter that wraps long
 * text at 76 characters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading.Tasks;
using QuameLor.Core.Logging;
using SBPDFSecurity;

namespace QuameLor.Core
{
    public partial class Signer
    {
        // uses async API call SigniPDF 
        public async Task BeginSignPDFFromStdInAsync_InSameThread(string tempDocToUseForSign, string Certificate, SignatureProperties signatureProps,
            SignPDF602FinishedDelegate SignPDF602FinishedHnd)
        {
            // The whole signing sequence runs on a thread-pool thread. The delegate reports
            // failure through a result code instead of throwing, because the catch turns any
            // exception inside the try into code 1.
            Task<SignResultData> signTask = Task.Run(() =>
            {
                string[] logStr;

                logStr = new string[5];
                logStr[0] = "documentPath: ";
                logStr[1] = tempDocToUseForSign;
                logStr[2] = ", certificateBinary length: ";
                logStr[3] = Util.StringValueOrNullStr((signatureProps != null) ? signatureProps.EmptySignatureFieldName : null);
                logStr[4] = " BST";
                Logger.Log(string.Concat(logStr), Logger.Verbosity.DEFAULT);
                // This indent is undone by the Unindent in the finally block once the try is
                // entered, so the log lines of this signing run are nested under the opening
                // entry.
                Logger.Indent(1);
                Util.CheckInitialized();
                try
                {
                    // Cleared at the start so timestamp-response attributes from an earlier
                    // signing are not left in place for this one.
                    LastTSResponseAttributes = null;
                    // The signer instance is created on first use and kept on the Signer for later
                    // calls. The second null check catches a failed creation and returns code 1.
                    if (PdfSigner == null)
                        PdfSigner = CreateSignPDFInstance();
                    if (PdfSigner == null)
                    {
                        Logger.Log("SignPDFEx: CreateSignPDFInstance() failed!", Logger.Verbosity.DEFAULT);
                        return new SignResultData { ResultCode = 1 };
                    }

                    // This only writes a note to the log; signing continues either way.
                    if (!RegistrySettings.SignPDFLogEnabled)
                    {
                        Logger.Log("SignPDFEx: logging is not enabled", Logger.Verbosity.DEFAULT);
                    }

                    // Each failure stage has its own code. A failed Open returns 9, a failed Sign
                    // returns the signer's own nonzero code, and a failed Save returns 6. In each
                    // case the signer's LastErrorMessage is copied into the error text first.
                    if (!PdfSigner.Open(tempDocToUseForSign, Certificate))
                    {
                        Logger.Log("SignPDFEx: ISignPDF.Open() failed!", Logger.Verbosity.DEFAULT);
                        SetErrorText(PdfSigner.LastErrorMessage);
                        return new SignResultData { ResultCode = 9 };
                    }

                    int ret;

                    // A new info struct is built for every call and stored in the PdfSignatureInfo
                    // field. Flags, app name and version are always set, while position, page and
                    // field name are set only for a visible signature.
                    PdfSignatureInfo = new Dalvavia.PDF_SIGNATURE_INFO();
                    PdfSignatureInfo.dwFlags = 0x10000u;
                    PdfSignatureInfo.wszAppName = Common.APP_NAME_SHORT;
                    PdfSignatureInfo.wszAppVer = Common.AppVersion;
                    if (signatureProps.VisSignRect != null)
                    {
                        // The rectangle maps directly onto the struct. For example, a rectangle at
                        // Left 50, Top 700 with size 200x60 gives PosX 50, PosY 700, SizeX 200,
                        // SizeY 60. Without a VisSignRect, the page and field name keep their
                        // default values.
                        Rectangle rect = (Rectangle)signatureProps.VisSignRect;

                        PdfSignatureInfo.PosX = rect.Left;
                        PdfSignatureInfo.PosY = rect.Top;
                        PdfSignatureInfo.SizeX = rect.Width;
                        PdfSignatureInfo.SizeY = rect.Height;
                        PdfSignatureInfo.nPage = signatureProps.VisSignPage;
                        PdfSignatureInfo.wszSigFieldName = signatureProps.EmptySignatureFieldName;

                        // Options are joined with ";". Only a non-zero display rotation adds an
                        // entry, so with rotation e_0 the list stays empty and
                        // wszAdditionalOptions is left unset.
                        List<string> opts = new List<string>();
                        if (signatureProps.DisplayRotation != pdftron.PDF.Page.Rotate.e_0)
                        {
                            opts.Add(GetDisplayRotationKeyValuePair(signatureProps.DisplayRotation));
                        }

                        if (opts.Count > 0)
                        {
                            PdfSignatureInfo.wszAdditionalOptions = String.Join(";", opts);
                        }
                    }

                    Logger.Log("SignerDLL.SignPDFEx: using SigniPDF.Sign()", Logger.Verbosity.DEFAULT);

                    // TsaInfo is passed by ref, so Sign can write back into the Signer's TsaInfo
                    // field.
                    if ((ret = PdfSigner.Sign(PdfSignatureInfo, ref TsaInfo)) != 0)
                    {
                        Logger.Log(String.Format("SignerDLL.SignPDFEx: ISignPDF.Sign() result code: {0}, error: {1}", ret, PdfSigner.LastErrorMessage), Logger.Verbosity.DEFAULT);
                        SetErrorText(PdfSigner.LastErrorMessage);
                        // unable to sign with device -> PIN
                        return new SignResultData { ResultCode = ret };
                    }

                    Logger.DebugLog("SignerDLL.SignPDFEx: TempFilePath: " + Util.StringValueOrNullStr(Dalvavia.Utils.GetShortPath(Util.GetTempFile_ToSign(false, true, null, "signed.pdf"))));
                    // The signed result is saved to a temporary file named "signed.pdf". Close is
                    // called only after a successful Save.
                    if (!PdfSigner.Save(Util.GetTempFile_ToSign(true, true, null, "signed.pdf")))
                    {
                        Logger.Log(String.Format("SignerDLL.SignPDFEx: ISignPDF.Save() failed! {0} {1}", PdfSigner.LastError, PdfSigner.LastErrorMessage), Logger.Verbosity.DEFAULT);
                        SetErrorText(PdfSigner.LastErrorMessage);
                        return new SignResultData { ResultCode = 6 };
                    }
                    Logger.Log("SignerDLL.SignPDFEx: ISignPDF.Save() OK", Logger.Verbosity.DEFAULT);
                    PdfSigner.Close();

                    // On success the error code and text are cleared. TimeStampAdded copies
                    // AddTimestamp, so a requested timestamp is reported as added.
                    SetError(0);
                    SetErrorText(null);
                    signatureProps.TimeStampAdded = signatureProps.AddTimestamp;
                    return new SignResultData { ResultCode = 0 };
                }
                catch (Exception e2)
                {
                    Logger.Log("SignPDFInSameThread error: " + e2.ToString(), Logger.Verbosity.DEFAULT);
                    return new SignResultData { ResultCode = 1 };
                }
                finally
                {
                    Logger.Unindent(1);
                    Logger.Log("SignerDLL.SignPDFEx: end--", Logger.Verbosity.DEFAULT);
                }
            });
            // Result is read only after the await, so it does not block here. A null finished
            // handler is skipped.
            await signTask;
            SignPDF602FinishedHnd?.Invoke(signTask.Result);
        }

        private sealed partial class SignAsyncContext
        {
            internal int SignHash(object data, byte[] hash, int hashLength, out byte[] signature, out int signatureLength)
            {
                // The data argument is cast with "as", so anything other than SignatureProperties
                // reaches SignHashViaBluetooth as null. The method returns 0 with the signature
                // and its length, or -1 with a null signature and length 0.
                signature = Owner.SignHashViaBluetooth(data as SignatureProperties, hash);
                signatureLength = (signature != null) ? signature.Length : 0;
                return signature != null ? 0 : -1;
            }

            internal void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs ea)
            {
                // A worker Result that is not a SignResultData reaches the handler as null.
                FinishedHandler?.Invoke(ea.Result as SignResultData);
            }
        }

        /// <summary>
        /// Carries the inputs of a visual signing into BackgroundWorker events. The fields are set
        /// before the worker starts, OnDoWork runs on the worker thread, and OnRunWorkerCompleted
        /// forwards the result.
        /// </summary>
        private sealed class SignVisualAsyncContext
        {
            public string TempDocToUseForSign;
            public Signer Owner;
            public string Certificate;
            public SBX509.TElX509Certificate SigningCertificate;
            public SignatureProperties SignatureProps;
            public DocumentSigningParams InParams;
            public bool TSR;
            public SignPDF602FinishedDelegate FinishedHandler;

            internal void OnDoWork(object o, DoWorkEventArgs ea)
            {
                Logger.Log(string.Concat("SignPDF_DLL_Visual: ", TempDocToUseForSign, " --"), Logger.Verbosity.DEFAULT);
                Logger.Indent(1);
                try
                {
                    // The result of SignPDF_DLL_Visual becomes the worker Result, with the signed
                    // output written to the "signed.pdf" temp path.
                    ea.Result = Owner.SignPDF_DLL_Visual(TempDocToUseForSign, Certificate, SigningCertificate, SignatureProps,
                        InParams, Util.GetTempFile_ToSign(false, true, null, "signed.pdf"), TSR);
                }
                catch (Exception e)
                {
                    Logger.Log("SignPDFInSameThread error: " + e.ToString(), Logger.Verbosity.DEFAULT);
                    // On an exception, code 1 still carries SigningCertificate and InParams, so
                    // the completion handler receives them just as it would after a normal return.
                    ea.Result = new SignResultData
                    {
                        ResultCode = 1,
                        SigningCertificate = SigningCertificate,
                        InParams = InParams
                    };
                }
                finally
                {
                    Logger.Unindent(1);
                    Logger.Log("SignPDF_DLL_Visual: end--", Logger.Verbosity.DEFAULT);
                }
            }

            internal void OnRunWorkerCompleted(object o, RunWorkerCompletedEventArgs ea)
            {
                FinishedHandler?.Invoke(ea.Result as SignResultData);
            }
        }

        private sealed class SignContext
        {
            public Signer Owner;
            public SignatureProperties Properties;

            /// <summary>
            /// Runs the owner's OnBeforeOpenOfficeSign first, then prepares remote signing only
            /// when the properties carry Bluetooth certificate info. Properties must be non-null.
            /// OnBeforeSign2 does the same steps.
            /// </summary>
            internal void OnBeforeSign(object sender, SBXMLSig.TElXMLSigner xmlSigner)
            {
                Owner.OnBeforeOpenOfficeSign(sender, xmlSigner);
                if (Properties.BluetoothCertInfo != null)
                {
                    Owner.PrepareRemoteSign(sender, xmlSigner, Properties);
                }
            }

            internal void OnBeforeSign2(object sender, SBXMLSig.TElXMLSigner xmlSigner)
            {
                Owner.OnBeforeOpenOfficeSign(sender, xmlSigner);
                if (Properties.BluetoothCertInfo != null)
                {
                    Owner.PrepareRemoteSign(sender, xmlSigner, Properties);
                }
            }
        }

        /// <summary>
        /// Holds a password callback and the source string passed to it. PasswordLookup keeps the
        /// password that callback returned.
        /// </summary>
        private sealed class PasswordQuery
        {
            public Func<string, string> GetPassword;
            public string Source;
        }

        private sealed class PasswordLookup
        {
            public string Password;
            public PasswordQuery Query;
        }

        private sealed class QueriedPasswordSetter
        {
            public SBPDF.TElPDFDocument Document;
            public PasswordLookup Lookup;

            /// <summary>
            /// The callback is asked only when the document's encryption handler is a password
            /// handler. The answer is also stored in Lookup.Password, so the password used can be
            /// read afterwards.
            /// </summary>
            internal void ApplyPassword(object sender)
            {
                TElPDFPasswordSecurityHandler handler = Document.EncryptionHandler as TElPDFPasswordSecurityHandler;
                if (handler != null)
                {
                    handler.UserPassword = Lookup.Password = Lookup.Query.GetPassword(Lookup.Query.Source);
                }
            }
        }

        private sealed class PasswordSetter
        {
            public SBPDF.TElPDFDocument Document;
            public string Password;

            /// <summary>
            /// Applies a fixed user password when the encryption handler is a password handler.
            /// With any other handler type nothing is set.
            /// </summary>
            internal void ApplyPassword(object sender)
            {
                TElPDFPasswordSecurityHandler handler = Document.EncryptionHandler as TElPDFPasswordSecurityHandler;
                if (handler != null)
                {
                    handler.UserPassword = Password;
                }
            }
        }

        private sealed class PasswordSetter2
        {
            public SBPDF.TElPDFDocument Document;
            public string Password;

            internal void ApplyPassword(object sender)
            {
                TElPDFPasswordSecurityHandler handler = Document.EncryptionHandler as TElPDFPasswordSecurityHandler;
                if (handler != null)
                {
                    handler.UserPassword = Password;
                }
            }
        }

        private sealed class LoggingPasswordSetter
        {
            public SBPDF.TElPDFDocument Document;
            public string Password;

            /// <summary>
            /// The first log line is written on every request, while the second appears only when a
            /// password is actually applied.
            /// </summary>
            internal void ApplyPassword(object sender)
            {
                Logger.Log("PDF decryption: password requested", Logger.Verbosity.DEFAULT);
                TElPDFPasswordSecurityHandler handler = Document.EncryptionHandler as TElPDFPasswordSecurityHandler;
                if (handler != null)
                {
                    Logger.Log("PDF decryption: setting user password", Logger.Verbosity.DEFAULT);
                    handler.UserPassword = Password;
                }
            }
        }

        [Serializable]
        private sealed partial class Handlers
        {
            public static SBX509.TSBCertificateValidateEvent CertificateValidateHandler;
            public static Func<int, bool> PositiveFilter;
            public static SBXMLSec.TSBXMLFormatTextEvent FormatTextHandler;
            public static SBCAdES.TSBCAdESBeforeSignEvent BeforeSignHandler;
            public static DoWorkEventHandler DoWorkHandler;
            public static SBCAdES.TSBCAdESBeforeSignEvent BeforeSignHandler2;
            public static SBUtils.TSBDataEvent DataHandler;
            public static SBHTTPTSPClient.TSBHTTPTSPErrorEvent HttpTspErrorHandler;
            public static SBTSPClient.TSBTSPErrorEvent TspErrorHandler;
            /// <summary>
            /// A single shared instance whose methods can be bound to the static delegate fields
            /// above.
            /// </summary>
            public static readonly Handlers Callbacks2 = new Handlers();

            internal void OnCertificateValidate(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
            {
            }

            internal bool IsPositive(int value)
            {
                // The test is strictly greater than zero, so 0 gives false.
                return value > 0;
            }

            internal void OnFormatText(object sender, ref string text, short textType, int level, string path)
            {
                // Only text of type 1 is rewritten. Text of 76 characters or fewer is left
                // unchanged.
                if (textType == 1)
                {
                    if (text.Length > 76)
                    {
                        StringBuilder builder = new StringBuilder();
                        // The text is cut into 76-character chunks with "\n" after each full chunk
                        // that has text after it. For example, 200 characters become 76, newline,
                        // 76, newline, 48. A 152-character text becomes 76, newline, 76, with no
                        // trailing newline.
                        while (text.Length > 0)
                        {
                            if (text.Length > 76)
                            {
                                builder.Append(text.Substring(0, 76)).Append("\n");
                                text = text.Remove(0, 76);
                            }
                            else
                            {
                                builder.Append(text);
                                text = "";
                            }
                        }
                        text = builder.ToString();
                    }
                }
            }
        }
    }
}
