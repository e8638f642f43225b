using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Dalvavia;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.HSM;
using QuameLor.Core.Isolation;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using SBHTTPSClient;
using SBPDF;
using SBPDFSecurity;
using SBPublicKeyCrypto;
using SBStringList;
using SBX509;
using SBXMLCore;
using Logger = QuameLor.Core.Logging.Logger;

namespace QuameLor.Core
{
    /// <summary>
    /// The members the signing engine's pieces share: names and codes, the PDF signing through the
    /// SignPDF engine (visible signatures, batch signing, document timestamps), the callbacks the
    /// SecureBlackbox components raise (remote signing, HTTP data and headers) and the HTTP client
    /// set-up for timestamp authorities.
    /// </summary>
    public partial class Signer
    {
        #region Names and codes

        // Display names of the SecureBlackbox hash algorithms (SBB_GetHashAlgName).
        public const string UNKNOWN_HASH_NAME = "Unknown";
        public const string CRC32_HASH_NAME = "CRC32";
        public const string MD2_HASH_NAME = "MD2";
        public const string MD4_HASH_NAME = "MD4";
        public const string MD5_HASH_NAME = "MD5";
        public const string SHA1_HASH_NAME = "SHA-1";
        public const string SHA224_HASH_NAME = "SHA-224";
        public const string SHA256_HASH_NAME = "SHA-256";
        public const string SHA384_HASH_NAME = "SHA-384";
        public const string SHA512_HASH_NAME = "SHA-512";
        public const string RIPEMD160_HASH_NAME = "RIPEMD-160";
        public const string WHIRLPOOL_HASH_NAME = "Whirlpool";

        /// <summary>Base font of the visible signature widget's text.</summary>
        private const string ArialFontName = "ArialMT";

        /// <summary>
        /// Build properties written into a signature dictionary that carries the build entry
        /// (AddSignatureDictionaries): dict[_AONAME][_PONAME] holds the application's name
        /// (_TNAME) and version (_VNAME).
        /// </summary>
        private const string AddDocumentMDPPermission_RefName = "Prop_Build";
        private const string _AONAME = "App";
        private const string _PONAME = "Product";
        private const string _TNAME = "Name";
        private const string _VNAME = "REx";

        /// <summary>OID of SHA-256, as the HSM service expects the hash algorithm.</summary>
        private const string SHA256_OID = "2.16.840.1.101.3.4.2.1";

        /// <summary>Outcome class of the last PDF signing run through the SignPDF engine.</summary>
        public enum SigningStatusCode
        {
            NoWarnings = 0,
            Error = 1,
            ExceptionInternal = 2
        }

        #endregion

        #region State of the last signing

        /// <summary>Path of the file the last PDF signing run produced (or handed back).</summary>
        public string OutFileSigned { get; private set; }

        public SigningStatusCode LastSigningStatusCode { get; private set; } = SigningStatusCode.NoWarnings;

        /// <summary>
        /// Set when the engine refused to place the signature into the named field on a page shown
        /// rotated; the user may choose another place and sign again.
        /// </summary>
        private bool fieldInRotationRejected;

        /// <summary>The SignPDF engine's code of the last run (0 = signed).</summary>
        private int LastSignResultCode;

        /// <summary>
        /// The result handed to SignPDF602FinishedDelegate for a run that ended with outputFile:
        /// signed (code 0) only when the run's status says so and the file exists.
        /// </summary>
        private SignResultData CreateSignResult(string outputFile, TElX509Certificate cert, DocumentSigningParams inParams)
        {
            bool signed = LastSigningStatusCode == SigningStatusCode.NoWarnings
                && !string.IsNullOrEmpty(outputFile) && File.Exists(outputFile);
            return new SignResultData
            {
                ResultCode = signed ? 0 : (LastSignResultCode != 0 ? LastSignResultCode : SignPDF.ERR_FAILED),
                OutputFile = signed ? outputFile : null,
                SigningCertificate = cert,
                InParams = inParams,
                RecoverableError = !signed && fieldInRotationRejected
            };
        }

        #endregion

        #region Helpers of the pieces

        /// <summary>
        /// Adobe Reader shows signing times in local time to the second; the same value is shown
        /// here (milliseconds dropped, the local offset kept).
        /// </summary>
        public static DateTimeOffset GetAdobeLikeTime(DateTimeOffset time)
        {
            DateTimeOffset local = time.ToLocalTime();
            return new DateTimeOffset(local.Year, local.Month, local.Day, local.Hour, local.Minute, local.Second, local.Offset);
        }

        /// <summary>
        /// The option telling the SignPDF engine how the page is shown, e.g. "DisplayRotation=90",
        /// so the visible signature is placed upright on the displayed page.
        /// </summary>
        private static string GetDisplayRotationKeyValuePair(pdftron.PDF.Page.Rotate rotation)
        {
            return "DisplayRotation=" + ((int)rotation * 90);
        }

        /// <summary>
        /// Whether the document may be rewritten as a whole when a signature cannot be appended
        /// incrementally: only when the registry value ReassembleAfterSign is positive, because a
        /// rewrite breaks signatures already in the document.
        /// </summary>
        private static bool IsReassemblingAllowedAfterSign()
        {
            int value = Util.Registry_GetIntValue_Safe(eCallingApp.Signer, Constants.Registry.Values.Signer.ReassembleAfterSign, out bool fromHKLM);
            return value > 0;
        }

        /// <summary>
        /// Widget text is converted to bytes with code page 1250 (EncodeStringBytes) while the
        /// font's base encoding is Cp1252: every code whose character differs between the two gets
        /// the glyph of its code page 1250 character as an encoding difference.
        /// </summary>
        private void addCp1252DifferencesToFont(TElPDFSimpleFont font)
        {
            if (font == null)
                return;
            if (font.EncodingObject == null)
                font.EncodingObject = new TElPDFEncoding();

            System.Text.Encoding cp1250, cp1252;
            try
            {
                cp1250 = System.Text.Encoding.GetEncoding(1250);
                cp1252 = System.Text.Encoding.GetEncoding(1252);
            }
            catch (Exception e)
            {
                Logger.Log("Code pages 1250/1252 not available, no encoding differences added: " + e.Message, Logger.Verbosity.DEFAULT);
                return;
            }

            byte[] code = new byte[1];
            for (int i = 0x80; i <= 0xFF; i++)
            {
                code[0] = (byte)i;
                char central = cp1250.GetChars(code)[0];
                char western = cp1252.GetChars(code)[0];
                if (central == western)
                    continue;
                font.EncodingObject.set_Differences(i, GlyphName(central));
            }
        }

        /// <summary>Adobe glyph names of the code page 1250 letters and accents Cp1252 lacks.</summary>
        private static readonly Dictionary<char, string> Cp1250GlyphNames = new Dictionary<char, string>
        {
            { '\u0104', "Aogonek" }, { '\u0105', "aogonek" }, { '\u0102', "Abreve" }, { '\u0103', "abreve" },
            { '\u0106', "Cacute" }, { '\u0107', "cacute" }, { '\u010C', "Ccaron" }, { '\u010D', "ccaron" },
            { '\u010E', "Dcaron" }, { '\u010F', "dcaron" }, { '\u0110', "Dcroat" }, { '\u0111', "dcroat" },
            { '\u0118', "Eogonek" }, { '\u0119', "eogonek" }, { '\u011A', "Ecaron" }, { '\u011B', "ecaron" },
            { '\u0139', "Lacute" }, { '\u013A', "lacute" }, { '\u013D', "Lcaron" }, { '\u013E', "lcaron" },
            { '\u0141', "Lslash" }, { '\u0142', "lslash" }, { '\u0143', "Nacute" }, { '\u0144', "nacute" },
            { '\u0147', "Ncaron" }, { '\u0148', "ncaron" }, { '\u0150', "Ohungarumlaut" }, { '\u0151', "ohungarumlaut" },
            { '\u0154', "Racute" }, { '\u0155', "racute" }, { '\u0158', "Rcaron" }, { '\u0159', "rcaron" },
            { '\u015A', "Sacute" }, { '\u015B', "sacute" }, { '\u015E', "Scedilla" }, { '\u015F', "scedilla" },
            { '\u0160', "Scaron" }, { '\u0161', "scaron" }, { '\u0162', "Tcommaaccent" }, { '\u0163', "tcommaaccent" },
            { '\u0164', "Tcaron" }, { '\u0165', "tcaron" }, { '\u016E', "Uring" }, { '\u016F', "uring" },
            { '\u0170', "Uhungarumlaut" }, { '\u0171', "uhungarumlaut" }, { '\u0179', "Zacute" }, { '\u017A', "zacute" },
            { '\u017B', "Zdotaccent" }, { '\u017C', "zdotaccent" }, { '\u017D', "Zcaron" }, { '\u017E', "zcaron" },
            { '\u02C7', "caron" }, { '\u02D8', "breve" }, { '\u02D9', "dotaccent" }, { '\u02DB', "ogonek" },
            { '\u02DD', "hungarumlaut" }, { '\u00A0', "space" }
        };

        private static string GlyphName(char c)
        {
            return Cp1250GlyphNames.TryGetValue(c, out string name) ? name : "uni" + ((int)c).ToString("X4");
        }

        /// <summary>
        /// Whether the tag text occurs in the file (e.g. the mark FixPDF leaves in processed PDFs).
        /// </summary>
        private static bool ContainsTag(string path, string tag)
        {
            byte[] data = File.ReadAllBytes(path);
            return ContainsTag(data, data.Length, tag);
        }

        /// <summary>
        /// Whether the tag's ASCII bytes occur in the first dataLen bytes of data. The data is
        /// searched in parallel chunks of 64 KB.
        /// </summary>
        private static bool ContainsTag(byte[] data, int dataLen, string tag)
        {
            if (data == null || string.IsNullOrEmpty(tag))
                return false;
            int length = Math.Min(dataLen, data.Length);
            byte[] pattern = System.Text.Encoding.ASCII.GetBytes(tag);
            if (length < pattern.Length)
                return false;
            if (length < data.Length)
            {
                byte[] part = new byte[length];
                Buffer.BlockCopy(data, 0, part, 0, length);
                data = part;
            }

            var search = new ParallelSearchState
            {
                Pattern = pattern,
                ChunkSize = 64 * 1024,
                State = new SearchState { Data = data }
            };
            int chunks = (length + search.ChunkSize - 1) / search.ChunkSize;
            Parallel.For(0, chunks, search.SearchChunk);
            return search.State.Found;
        }

        /// <summary>
        /// An enveloped XAdES signature is added only to a document with a document element that
        /// holds no XML signature yet: several enveloped signatures would each cover the others.
        /// </summary>
        private static bool IsEnvelopedSupportedForXmlDocument(TElXMLDOMDocument document)
        {
            if (document == null || document.DocumentElement == null)
                return false;
            var namespaces = new TElXMLNamespaceMap();
            namespaces.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            using (TElXMLNodeSet signatures = document.SelectNodes("//ds:Signature", namespaces))
                return signatures == null || signatures.Count == 0;
        }

        /// <summary>
        /// The EZAK profile: the whole document gets an enveloped XAdES-BES signature with the
        /// job's certificate.
        /// </summary>
        private static string SignXAdES_EZAK(XAdESSigning job)
        {
            Logger.Log("XAdES EZAK: " + Util.StringValueOrNullStr(job?.InputFile), Logger.Verbosity.DEFAULT);
            var enveloped = new XAdESSigning(job.InputFile, job.SigningCertificate, CustomUrlScheme.WebAPI.WebAPISignData.e_XAdESType.Enveloped);
            return SignXAdES(enveloped, new SignatureProperties());
        }

        /// <summary>The signing repeated once in the VELDAREN test mode (SignHash).</summary>
        private static class RepeatedTasks
        {
            internal delegate byte[] SignHashRepeat(TElX509Certificate cert, string signatureAlgorithm, byte[] input, bool bInputIsHash, string hashAlg, out TSBPublicKeyVerificationResult verificationResult);

            /// <summary>The pause before the repeat, giving the token or provider time to recover.</summary>
            private const int RepeatDelayMilliseconds = 1000;

            /// <summary>Signs again after the pause; a failure of the repeat is not repeated.</summary>
            internal static readonly SignHashRepeat RepeatedSignHash =
                (TElX509Certificate cert, string signatureAlgorithm, byte[] input, bool bInputIsHash, string hashAlg, out TSBPublicKeyVerificationResult verificationResult) =>
                {
                    Thread.Sleep(RepeatDelayMilliseconds);
                    return SignHash(cert, signatureAlgorithm, input, bInputIsHash, hashAlg, false, out verificationResult);
                };
        }

        /// <summary>Records an exception that ended a signing run: logged with details, its text kept as the error text.</summary>
        private static class ExceptionsHandler
        {
            internal static void HandleException(Exception ex)
            {
                if (ex == null)
                    return;
                Logger.LogExceptionDetails(ex);
                SetErrorText(ex.Message);
            }
        }

        private sealed partial class SignAsyncContext
        {
            /// <summary>The signer whose Bluetooth signing SignHash uses.</summary>
            public Signer Owner;

            /// <summary>Receives the result when the run completes.</summary>
            public SignPDF602FinishedDelegate FinishedHandler;
        }

        #endregion

        #region Callbacks of the SecureBlackbox components

        /// <summary>
        /// Remote signing of a PDF signature on the Bluetooth device: the handler raising the event
        /// carries the signature properties in its Tag.
        /// </summary>
        private void OnBluetoothEmailSign(object Sender, byte[] Hash, ref byte[] SignedHash)
        {
            SignatureProperties props = (Sender as TElPDFSecurityHandler)?.Tag as SignatureProperties;
            if (props == null || props.BluetoothCertInfo == null)
                throw new InvalidOperationException("Remote signing without Bluetooth certificate properties");
            SignedHash = SignHashViaBluetooth(props, Hash);
        }

        /// <summary>
        /// Remote signing of an XML (Office) signature on the Bluetooth device: the signer raising
        /// the event carries the signature properties in its Tag (PrepareRemoteSign).
        /// </summary>
        private void signer_OnRemoteSign(object Sender, byte[] Hash, ref byte[] SignedHash)
        {
            SignatureProperties props = (Sender as SBBaseClasses.TSBControlBase)?.Tag as SignatureProperties;
            if (props == null || props.BluetoothCertInfo == null)
                throw new InvalidOperationException("Remote signing without Bluetooth certificate properties");
            SignedHash = SignHashViaBluetooth(props, Hash);
        }

        /// <summary>
        /// A new response starts: the body collected for the previous one is dropped.
        /// </summary>
        private void HttpClient_OnReceivingHeaders(object Sender, TElStringList Headers)
        {
            LogHeaders(Headers);
            SignatureBuffer?.Clear();
        }

        private static void OnHttpReceivingHeaders(object Sender, TElStringList Headers)
        {
            LogHeaders(Headers);
        }

        private static void LogHeaders(TElStringList headers)
        {
            if (headers == null)
                return;
            Logger.Log("HTTP response headers:", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                for (int i = 0; i < headers.Count; i++)
                    Logger.Log(headers.get_Strings(i), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
            }
        }

        /// <summary>
        /// Collects the timestamp authority's response as it arrives. Once the collected body reads
        /// as a timestamp response, its attributes become LastTSResponseAttributes.
        /// </summary>
        private void OnHttpClientData(object Sender, byte[] Buffer)
        {
            if (SignatureBuffer == null)
                SignatureBuffer = new ByteArrayBuffer();
            SignatureBuffer.Append(Buffer);

            TimeStampResponse attributes = TimeStampResponse.TryParse(SignatureBuffer.ToArray());
            if (attributes != null)
                LastTSResponseAttributes = attributes;
        }

        private void httpsClient_OnData(object Sender, byte[] Buffer)
        {
            OnHttpClientData(Sender, Buffer);
        }

        #endregion

        #region HTTP client set-up

        /// <summary>
        /// Prepares an HTTP(S) client for requests to url: the configured proxy (Util.ApplyProxy),
        /// and HTTP/1.0 when asked for or when the proxy settings require it.
        /// </summary>
        private static void ConfigureHttpsClient(ref TElHTTPSClient client, string url, bool useHttp10)
        {
            if (client == null)
                return;
            Util.ApplyProxy(ref client, url);
            if (useHttp10 || (Common.ProxySettings != null && Common.ProxySettings.HTTP10Compatibility))
                client.HTTPVersion = SBHTTPSConstants.TSBHTTPVersion.hvHTTP10;
        }

        private static void _configureProxy(ref TElHTTPSClient client, string url, bool useHttp10)
        {
            ConfigureHttpsClient(ref client, url, useHttp10);
        }

        /// <summary>
        /// Prepares the client for the timestamp authority at url; without a url, for the default
        /// authority.
        /// </summary>
        private static void loadTSUrl(ref TElHTTPSClient client, string url, bool useHttp10)
        {
            if (string.IsNullOrEmpty(url))
                url = !string.IsNullOrEmpty(Common.DefaultTSA?.Url) ? Common.DefaultTSA.Url : Util.GetDefaultTSAURL();
            ConfigureHttpsClient(ref client, url, useHttp10);
        }

        #endregion

        #region PDF signing through the SignPDF engine

        /// <summary>What the engine's server-signing callback signs with, and what went wrong.</summary>
        private sealed class PdfServerSigning
        {
            public TElX509Certificate Certificate;
            public SignatureProperties Properties;
            public Exception Failure;
            public int FailureCode;
        }

        /// <summary>
        /// Signs the document hash the SignPDF engine hands over: on the HSM service for HSM
        /// certificates, on the Bluetooth device for Bluetooth certificates, otherwise with the
        /// certificate's own key (PKCS#1 v1.5 / ECDSA over SHA-256).
        /// </summary>
        private int SignHashForSignPDF(object data, byte[] hash, int hashLength, out byte[] signature, out int signatureLength)
        {
            signature = null;
            signatureLength = 0;
            var state = data as PdfServerSigning;
            if (state == null || hash == null)
                return SignPDF.ERR_INVALID_PARAMETER;

            byte[] toSign = hash;
            if (hashLength >= 0 && hashLength < hash.Length)
            {
                toSign = new byte[hashLength];
                Buffer.BlockCopy(hash, 0, toSign, 0, hashLength);
            }

            try
            {
                TElX509Certificate cert = state.Certificate;
                if (state.Properties != null && state.Properties.BluetoothCertInfo != null)
                {
                    int result = new SignAsyncContext { Owner = this }.SignHash(state.Properties, toSign, toSign.Length, out signature, out signatureLength);
                    if (result != 0)
                        throw new InvalidOperationException("The Bluetooth device returned no signature");
                }
                else if (cert.IsFromNativeHSM())
                {
                    if (Common.HSMService == null)
                        Common.HSMService = new HSMWebServiceEx(Common.UserData);
                    int result = Common.HSMService.SignHashEx(toSign, SHA256_OID, cert.GetNativeHSMAlias(false), null, state.Properties?.UIContext, string.Empty, out signature, out string message);
                    if (result != 0)
                        throw new InvalidOperationException(message);
                }
                else
                {
                    string algorithm = cert.KeyMaterial is TElECKeyMaterial ? "EcdsaSha256" : Common.GetName(Common.Algos.RsaPkcs1Sha256);
                    signature = SignHash(cert, algorithm, toSign, true, "SHA256", Common.SpecMode == SpecialMode.VELDAREN, out TSBPublicKeyVerificationResult verification);
                }

                if (signature == null || signature.Length == 0)
                    throw new InvalidOperationException("No signature was created");
                signatureLength = signature.Length;
                return SignPDF.ERR_OK;
            }
            catch (Exception e)
            {
                Logger.Log("SignPDF server signing failed: " + e, Logger.Verbosity.DEFAULT);
                state.Failure = e;
                state.FailureCode = Util.IsProviderException_Cancelled(e) ? SignPDF.ERR_SIGN_CANCELLED : SignPDF.ERR_BUILD_SIGNATURE;
                signature = null;
                signatureLength = 0;
                return state.FailureCode;
            }
        }

        /// <summary>
        /// The engine's description of the signature: the certificate (signed through
        /// SignHashForSignPDF), the texts, the timestamp, and for a visible signature its place,
        /// field, texts and image.
        /// </summary>
        private static PDF_SIGNATURE_INFO CreateSignatureInfo(TElX509Certificate cert, SignatureProperties props)
        {
            var info = new PDF_SIGNATURE_INFO
            {
                dwFlags = SignPDF.PDF_SIGN_ON_SERVER,
                wszCertificateID = "X509:" + Convert.ToBase64String(cert.CertificateBinary),
                wszHashAlgorithm = "SHA256",
                wszAppName = Common.APP_NAME_SHORT,
                wszAppVer = Common.AppVersion,
                wszReason = props.Reason,
                wszLocation = props.Locality,
                wszContact = props.Contact,
                dwReservedSpace = props.ReservedSpace,
                ByteRange = new uint[4]
            };

            if (props.AddTimestamp)
                info.dwFlags |= SignPDF.PDF_SIGN_ADD_TIMESTAMP;

            if (props.VisSignRect != null)
            {
                System.Drawing.Rectangle rect = (System.Drawing.Rectangle)props.VisSignRect;
                info.PosX = rect.Left;
                info.PosY = rect.Top;
                info.SizeX = rect.Width;
                info.SizeY = rect.Height;
                info.nPage = props.VisSignPage;
                info.wszSigFieldName = props.EmptySignatureFieldName;

                if (props.UseText && !string.IsNullOrEmpty(props.Text))
                {
                    info.dwFlags |= SignPDF.PDF_SIGN_SHOW_TEXT;
                    info.wszText = props.Text;
                }
                if (props.UseHeaderText && !string.IsNullOrEmpty(props.HeaderText))
                {
                    info.dwFlags |= SignPDF.PDF_SIGN_HEADER_WITH_TEXT;
                    info.wszTextHeader = props.HeaderText;
                }
                if (props.UseImage && !string.IsNullOrEmpty(props.ImagePath))
                {
                    info.dwFlags |= SignPDF.PDF_SIGN_SHOW_IMAGE;
                    info.wszImagePath = props.ImagePath;
                    if (props.UseTransparency)
                        info.dwFlags |= SignPDF.PDF_SIGN_TRANSPARENT;
                }
                if (!string.IsNullOrEmpty(props.BGLogoPath))
                    info.wszLogoFile = props.BGLogoPath;
                if (props.DisplayRotation != pdftron.PDF.Page.Rotate.e_0)
                    info.wszAdditionalOptions = GetDisplayRotationKeyValuePair(props.DisplayRotation);
            }
            else if (!string.IsNullOrEmpty(props.EmptySignatureFieldName))
            {
                // Signing into an existing empty field: the field decides the place.
                info.wszSigFieldName = props.EmptySignatureFieldName;
            }

            return info;
        }

        /// <summary>
        /// Signs InputFile (opened with DocPass) into saveAs with Cert and the signature properties,
        /// visible when SigProps.VisSignRect is set. With runIsolated the isolated service signs
        /// first; when it cannot be reached the engine signs in this process. ResultCode 0 and
        /// OutputFile report success; LastSigningStatusCode and the error text are set either way.
        /// </summary>
        public SignResultData SignPDF_DLL_Visual(string InputFile, string DocPass, TElX509Certificate Cert, SignatureProperties SigProps,
            DocumentSigningParams SigParams, string saveAs, bool runIsolated)
        {
            var result = new SignResultData { SigningCertificate = Cert, InParams = SigParams };
            Logger.Log("SignPDF_DLL_Visual: " + Util.StringValueOrNullStr(InputFile), Logger.Verbosity.DEFAULT);
            Logger.Indent();
            bool opened = false;
            try
            {
                Util.CheckInitialized();
                LastTSResponseAttributes = null;
                LastSigningStatusCode = SigningStatusCode.Error;
                fieldInRotationRejected = false;

                if (Cert == null || SigProps == null)
                {
                    SetErrorText(Resources.Error_Sign_Certificate_NULL);
                    return Finish(result, SignPDF.ERR_SIGN_NO_CERT, null);
                }
                if (string.IsNullOrEmpty(saveAs))
                    saveAs = Util.GetTempFile_ToSign(false, true, null, "signed.pdf");

                if (runIsolated)
                {
                    SignPDFIsolation.ResultCode code = SignPDFIsolation.TrySign(InputFile, DocPass, Cert, SigProps, SigParams, saveAs, out Response response);
                    Logger.Log("Isolated signing: " + code, Logger.Verbosity.DEFAULT);
                    if (code == SignPDFIsolation.ResultCode.Finished)
                    {
                        if (response.Result == 0 && File.Exists(saveAs))
                        {
                            SetErrorText(null);
                            return Finish(result, SignPDF.ERR_OK, saveAs);
                        }
                        SetErrorText(response.ErrorMessage);
                        return Finish(result, response.Result != 0 ? response.Result : SignPDF.ERR_SAVING_FAILED, null);
                    }
                    if (code == SignPDFIsolation.ResultCode.ResponseNotReturned)
                    {
                        SetErrorText(Resources.Error_Sign_General);
                        return Finish(result, SignPDF.ERR_FAILED, null);
                    }
                    Logger.Log("Proceed to execute in-process as backup.", Logger.Verbosity.DEFAULT);
                }

                if (PdfSigner == null)
                    PdfSigner = CreateSignPDFInstance();

                if (!PdfSigner.Open(InputFile, DocPass ?? string.Empty))
                {
                    Logger.Log("SignPDF: Open() failed: " + PdfSigner.LastErrorMessage, Logger.Verbosity.DEFAULT);
                    SetErrorText(PdfSigner.LastErrorMessage);
                    return Finish(result, PdfSigner.LastError != 0 ? PdfSigner.LastError : SignPDF.ERR_LOAD, null);
                }
                opened = true;

                PdfSignatureInfo = CreateSignatureInfo(Cert, SigProps);
                string tsaUrl = !string.IsNullOrEmpty(SigProps.TSAURL) ? SigProps.TSAURL : Common.DefaultTSA?.Url;
                TsaInfo = new TSA_INFO
                {
                    bUseTSAService = SigProps.AddTimestamp,
                    wszAddress = tsaUrl,
                    wszUser = Util.StringOrEmpty(SigProps.TSAUsername),
                    wszPassword = Util.StringOrEmpty(SigProps.TSAPassword)
                };

                var serverSigning = new PdfServerSigning { Certificate = Cert, Properties = SigProps };
                PdfSigner.GetTimeStamp = new SignPDF.GetTimeStampCallback(GetTimeStamp);
                PdfSigner.GetServerSignature = new SignPDF.GetServerSignatureCallback(SignHashForSignPDF);
                PdfSigner.ServerSigningData = serverSigning;

                IsSigningInProgress = true;
                int signCode = PdfSigner.Sign(PdfSignatureInfo, ref TsaInfo);
                IsSigningInProgress = false;

                if (serverSigning.Failure != null)
                {
                    result.SigningException = serverSigning.Failure;
                    SetErrorText(serverSigning.FailureCode == SignPDF.ERR_SIGN_CANCELLED ? Resources.Error_Sign_Cancelled : serverSigning.Failure.Message);
                    return Finish(result, serverSigning.FailureCode, null);
                }

                if (signCode != SignPDF.ERR_OK)
                {
                    RetryCount = (int)TsaInfo.dwHTTP_status;
                    Logger.Log(string.Format("SignPDF: Sign() returned {0}, TSA HTTP status {1}: {2}", signCode, TsaInfo.dwHTTP_status, PdfSigner.LastErrorMessage), Logger.Verbosity.DEFAULT);
                    if (signCode == SignPDF.ERR_ADDING_TIMESTAMP && TsaInfo.dwHTTP_status == 401)
                        SetErrorText(Resources.Error_Sign_TSAUnauthorized);
                    else if (signCode == SignPDF.ERR_ADDING_TIMESTAMP && TsaInfo.dwHTTP_status == 402)
                        SetErrorText(Resources.Error_Sign_EmptyCartridge);
                    else if (signCode == SignPDF.ERR_ADDING_TIMESTAMP && TsaInfo.dwHTTP_status == 404)
                        SetErrorText(Resources.Error_Sign_TSANotFound);
                    else
                        SetErrorText(PdfSigner.LastErrorMessage);

                    fieldInRotationRejected = signCode == SignPDF.ERR_PLACE_SIGNATURE
                        && SigProps.DisplayRotation != pdftron.PDF.Page.Rotate.e_0
                        && !string.IsNullOrEmpty(SigProps.EmptySignatureFieldName);
                    result.RecoverableError = fieldInRotationRejected;
                    return Finish(result, signCode, null);
                }

                if (!PdfSigner.Save(saveAs))
                {
                    Logger.Log(string.Format("SignPDF: Save() failed: {0} {1}", PdfSigner.LastError, PdfSigner.LastErrorMessage), Logger.Verbosity.DEFAULT);
                    SetErrorText(PdfSigner.LastErrorMessage);
                    return Finish(result, SignPDF.ERR_SAVING_FAILED, null);
                }

                SigProps.TimeStampAdded = SigProps.AddTimestamp;
                SetErrorText(null);
                return Finish(result, SignPDF.ERR_OK, saveAs);
            }
            catch (Exception e)
            {
                Logger.Log("SignPDF_DLL_Visual: " + e, Logger.Verbosity.DEFAULT);
                result.SigningException = e;
                SetErrorText(e.Message);
                Finish(result, SignPDF.ERR_FAILED, null);
                LastSigningStatusCode = SigningStatusCode.ExceptionInternal;
                return result;
            }
            finally
            {
                IsSigningInProgress = false;
                if (opened)
                    PdfSigner.Close();
                Logger.Unindent();
                Logger.Log("SignPDF_DLL_Visual: done, result " + result.ResultCode, Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>Records the run's code and output (null when nothing was signed) on the signer and the result.</summary>
        private SignResultData Finish(SignResultData result, int code, string outputFile)
        {
            LastSignResultCode = code;
            SetError(code);
            result.ResultCode = code;
            result.OutputFile = code == SignPDF.ERR_OK ? outputFile : null;
            LastSigningStatusCode = code == SignPDF.ERR_OK ? SigningStatusCode.NoWarnings : SigningStatusCode.Error;
            if (code == SignPDF.ERR_OK)
                OutFileSigned = outputFile;
            return result;
        }

        /// <summary>
        /// As the SignResultData variant, into a temporary file named by saveAsLocation; returns
        /// that path when signed, otherwise null.
        /// </summary>
        public string SignPDF_DLL_Visual(string InputFile, string DocPass, TElX509Certificate Cert, SignatureProperties SigProps,
            DocumentSigningParams SigParams, out string saveAsLocation, bool runIsolated = false)
        {
            saveAsLocation = Util.GetTempFile_ToSign(false, true, null, "signed.pdf");
            SignResultData result = SignPDF_DLL_Visual(InputFile, DocPass, Cert, SigProps, SigParams, saveAsLocation, runIsolated);
            return result.ResultCode == SignPDF.ERR_OK ? result.OutputFile : null;
        }

        /// <summary>
        /// Signs InputFile into saveAs (a temporary file when null); runIsolated tries the isolated
        /// service first. Returns the engine's code, 0 when signed.
        /// </summary>
        public int SignPDF_DLL(string InputFile, string DocPass, TElX509Certificate Cert, SignatureProperties SigProps, bool runIsolated, string saveAs = null)
        {
            return SignPDF_DLL_Visual(InputFile, DocPass, Cert, SigProps, null, saveAs, runIsolated).ResultCode;
        }

        /// <summary>As above, in this process, for the given signing request.</summary>
        public int SignPDF_DLL(string InputFile, string DocPass, TElX509Certificate Cert, SignatureProperties SigProps, string saveAs, DocumentSigningParams SigParams)
        {
            return SignPDF_DLL_Visual(InputFile, DocPass, Cert, SigProps, SigParams, saveAs, false).ResultCode;
        }

        /// <summary>
        /// Adds a document timestamp to the PDF in stream (opened with docPass) from the authority
        /// at tsaUrl; the stream then holds the timestamped document. False when the timestamp
        /// could not be added; the stream is unchanged then.
        /// </summary>
        private bool TimestampPDFstream(Stream stream, string docPass, string tsaUrl, string tsaUser, string tsaPassword)
        {
            if (stream == null)
                return false;
            string input = Util.GetTempFile_ToSign(false, true, null, "tsinput.pdf");
            string output = Util.GetTempFile_ToSign(false, true, null, "timestamped.pdf");
            try
            {
                stream.Position = 0;
                using (FileStream copy = new FileStream(input, FileMode.Create, FileAccess.Write))
                    stream.CopyTo(copy);

                var props = new SignatureProperties
                {
                    AddTimestamp = true,
                    TSAURL = !string.IsNullOrEmpty(tsaUrl) ? tsaUrl : Common.DefaultTSA?.Url,
                    TSAUsername = tsaUser,
                    TSAPassword = tsaPassword
                };
                if (!SignPDF_DLL_DocTimeStamp(input, docPass, props, false, output))
                    return false;

                byte[] stamped = File.ReadAllBytes(output);
                stream.Position = 0;
                stream.SetLength(0);
                stream.Write(stamped, 0, stamped.Length);
                stream.Flush();
                return true;
            }
            catch (Exception e)
            {
                Logger.Log("TimestampPDFstream: " + e, Logger.Verbosity.DEFAULT);
                SetErrorText(e.Message);
                return false;
            }
            finally
            {
                foreach (string temp in new[] { input, output })
                {
                    try
                    {
                        if (File.Exists(temp))
                            File.Delete(temp);
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Removal of a temp file " + temp + " failed: " + e.Message, Logger.Verbosity.DEFAULT);
                    }
                }
            }
        }

        /// <summary>
        /// Option of GetTimeStamp (MyTSPClient.MyTSPClientOptions.ExtractSignedDataSequence): the
        /// timestamp token (the SignedData sequence) is returned instead of the whole response.
        /// </summary>
        private const long TIMESTAMP_EXTRACT_SIGNED_DATA = 1024;

        /// <summary>
        /// Gets a timestamp (the SignPDF engine's callback, also used by MyTSPClient). Hash is
        /// "TSRequest:" and a Base64 RFC 3161 request, or the hash to stamp (hex or Base64; its
        /// length tells the digest) for which a request is built here. The request goes to
        /// CustomURL (the default authority when empty) with the given credentials. Returned is the
        /// Base64 response, or its token with the TIMESTAMP_EXTRACT_SIGNED_DATA flag; "" with Error
        /// and HTTPStatus on failure. A good response becomes LastTSResponseAttributes.
        /// </summary>
        public string GetTimeStamp(string UserAgent, string Hash, long Flags, out string Error, string CustomURL, string Username, string Password, out int HTTPStatus)
        {
            Error = string.Empty;
            HTTPStatus = 0;
            const string requestPrefix = "TSRequest:";
            try
            {
                byte[] request;
                if (Hash != null && Hash.StartsWith(requestPrefix, StringComparison.Ordinal))
                {
                    request = Convert.FromBase64String(Hash.Substring(requestPrefix.Length));
                }
                else
                {
                    byte[] hash = DecodeHash(Hash);
                    var generator = new TimeStampRequestGenerator();
                    generator.SetCertReq(true);
                    request = generator.Generate(DigestOidForLength(hash.Length), hash,
                        new BigInteger(63, new SecureRandom())).GetEncoded();
                }

                string url = !string.IsNullOrEmpty(CustomURL) ? CustomURL
                    : (!string.IsNullOrEmpty(Common.DefaultTSA?.Url) ? Common.DefaultTSA.Url : Util.GetDefaultTSAURL());
                Logger.Log(string.Format("GetTimeStamp: {0}, URL {1}, HTTPAuth={2}", UserAgent, url, Util.HideUserName(Username)), Logger.Verbosity.DEFAULT);

                byte[] response;
                TElHTTPSClient client = new TElHTTPSClient();
                try
                {
                    using (var body = new MemoryStream())
                    {
                        client.OutputStream = body;
                        client.RequestParameters.CustomHeaders.Add("Content-Type: application/timestamp-query");
                        if (!string.IsNullOrEmpty(UserAgent))
                            client.RequestParameters.CustomHeaders.Add("User-Agent: " + UserAgent);
                        if (!string.IsNullOrEmpty(Username))
                        {
                            client.RequestParameters.Username = Username;
                            if (Constants.CARTRIDGE_TSA_USERNAME.Equals(Username) && Common.UserData != null && Common.UserData.FFAuth != null)
                            {
                                client.RequestParameters.Password = Common.UserData.FFAuth.FetchNewToken();
                            }
                            else
                            {
                                client.RequestParameters.Password = Password;
                                client.UseNTLMAuth = true;
                            }
                        }
                        client.OnCertificateValidate += CheckIssuerCertificate;
                        client.OnError += LogSignatureState;
                        client.OnReceivingHeaders += OnHttpReceivingHeaders;
                        client.OnBeforeWebSocketClientUsed += NotifyRequestingTimeStamp;
                        ConfigureHttpsClient(ref client, url, false);

                        HTTPStatus = client.Post(url, request);
                        response = body.ToArray();
                    }
                }
                finally
                {
                    client.Dispose();
                }

                RetryCount = HTTPStatus;
                if (HTTPStatus != 200)
                {
                    Error = "The timestamp authority answered HTTP " + HTTPStatus;
                    return string.Empty;
                }

                TimeStampResponse attributes = new TimeStampResponse(response);
                LastTSResponseAttributes = attributes;
                return Convert.ToBase64String((Flags & TIMESTAMP_EXTRACT_SIGNED_DATA) != 0 ? attributes.Token : response);
            }
            catch (Exception e)
            {
                Logger.Log("GetTimeStamp failed: " + e, Logger.Verbosity.DEFAULT);
                Error = e.Message;
                return string.Empty;
            }
        }

        /// <summary>A hash given as hex digits (e.g. "0AFF...") or as Base64.</summary>
        private static byte[] DecodeHash(string hash)
        {
            if (string.IsNullOrEmpty(hash))
                throw new ArgumentException("No hash to timestamp");
            bool hex = hash.Length % 2 == 0 && DigestLengths.Contains(hash.Length / 2);
            for (int i = 0; hex && i < hash.Length; i++)
                hex = Uri.IsHexDigit(hash[i]);
            if (!hex)
                return Convert.FromBase64String(hash);

            byte[] bytes = new byte[hash.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hash.Substring(2 * i, 2), 16);
            return bytes;
        }

        private static readonly HashSet<int> DigestLengths = new HashSet<int> { 20, 28, 32, 48, 64 };

        /// <summary>The digest a hash of this length was made with (SHA-1 ... SHA-512).</summary>
        private static string DigestOidForLength(int length)
        {
            switch (length)
            {
                case 20: return TspAlgorithms.Sha1;
                case 28: return TspAlgorithms.Sha224;
                case 32: return TspAlgorithms.Sha256;
                case 48: return TspAlgorithms.Sha384;
                case 64: return TspAlgorithms.Sha512;
                default: throw new ArgumentException("Unexpected hash length " + length);
            }
        }

        #endregion
    }
}
