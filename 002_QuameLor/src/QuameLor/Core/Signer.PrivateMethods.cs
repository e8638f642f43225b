/*
 * Private helpers of Signer that obtain signatures and prepare signing inputs. The Bluetooth path
 * sends a hash through the Callbacks.OnBTSignHash delegate. It prompts for the certificate
 * password, lets the user retry on failure, and returns the decoded signature bytes. Other helpers
 * fill Office signature info, set the PDF user password, log and record SecureBlackBox warning and
 * validation events, and set text and glyph encodings for PDF. GenerateCsrStream builds a new
 * certificate request for one of two providers, writes the request and its key into streams, and
 * reports the outcome through SetError.
 */
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using System;
using System.IO;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public partial class Signer
    {
        #region Private methods

        /// <summary>
        /// Performs bluetooth signing, which requires a special signing process.
        /// </summary>
        private byte[] SignHashViaBluetooth(SignatureProperties props, byte[] tbsHash)
        {
            // Only one of the two branches below assigns this. Each path either leaves an OK
            // response here or throws, so the final Base64 decode is reached only after an OK
            // result.
            Core.Bluetooth.Responses.BTPlainResponse signingResult;

            // The user is prompted when batch remembering is off or no password is stored yet.
            // Otherwise the stored password is used for a single attempt, with no dialog and no
            // retry.
            if (props.BluetoothRememberBatchSigningCertPass == false ||
                props.BluetoothCertInfo.Password == null)
            {
                //
                // ask for password
                //
                Logger.Log(Resources.LogBeforeRequestBtCertPasswordUsingDlg, Logger.Verbosity.DEFAULT);

                // Each pass asks for the password, signs, and on a non-OK result offers Retry.
                // Retry starts a new pass with a fresh prompt, so a wrong password can be
                // re-entered. The loop ends only on an OK result or an exception.
                while (true)
                {
                    Logger.Log(Resources.LogRequestBtCertPasswordUsingDlg, Logger.Verbosity.DEFAULT);

                    // The entered password is written back into props.BluetoothCertInfo.Password.
                    // That is the same field the else branch reads when remembering is enabled.
                    props.BluetoothCertInfo.Password =
                        Util.InvokeAskForPassword(props.UIContext, PasswordDlg.PasswordDlgMode.BluetoothRemoteCertificate,
                        props.BluetoothCertInfo.SubjectCN);
                    // A null password is treated as a cancel. It raises BTFailureException with
                    // the cancel message rather than a BTException.
                    if (props.BluetoothCertInfo.Password == null)
                        throw new CertificateFilters.BTFailureException(Resources.Error_Sign_Cancelled);

                    // The ?. operator makes an unset OnBTSignHash yield null. The check below then
                    // turns that into a Failed BTException, the same as an empty reply.
                    var resp = Callbacks.OnBTSignHash?.Invoke(tbsHash, props.BluetoothCertInfo.Alias, props.BluetoothCertInfo.Password, props.HashAlgorithm);

                    if (resp == null)
                    {
                        Logger.Log(Resources.LogNoResponseBt, Logger.Verbosity.DEFAULT);
                        throw new Bluetooth.Model.BTException(Bluetooth.Model.BTResultCode.Failed.ToString());
                    }

                    signingResult = resp as Core.Bluetooth.Responses.BTPlainResponse;

                    // A failed result is logged and shown with its localized text. Only a Retry
                    // answer keeps the loop running; any other button throws with the result code
                    // as the message.
                    if (signingResult.resultCode != Bluetooth.Model.BTResultCode.OK)
                    {
                        Logger.Log($"{Resources.LogSigningResultsBtError}: {signingResult.resultCode}", Logger.Verbosity.DEFAULT);
                        DialogResult result = Util.InvokeMessageBox(Common.MainForm,
                            string.Format(Resources.Error_Sign_General, Util.GetLocalizedBTResult(signingResult.resultCode)), Resources.Error,
                            MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);

                        if (result != DialogResult.Retry)
                            throw new Bluetooth.Model.BTException(signingResult.resultCode.ToString());
                    }

                    // After Retry on a failed result this test is false, so the loop prompts
                    // again.
                    if (signingResult.resultCode == Bluetooth.Model.BTResultCode.OK)
                        break;
                }
            }
            else
            {
                // This is the same call as in the loop, but a failure here throws at once without
                // a dialog.
                var resp = Callbacks.OnBTSignHash?.Invoke(tbsHash, props.BluetoothCertInfo.Alias, props.BluetoothCertInfo.Password, props.HashAlgorithm);

                if (resp == null)
                {
                    Logger.Log(Resources.LogNoResponseBt, Logger.Verbosity.DEFAULT);
                    throw new Bluetooth.Model.BTException(Bluetooth.Model.BTResultCode.Failed.ToString());
                }

                signingResult = resp as Core.Bluetooth.Responses.BTPlainResponse;

                if (signingResult.resultCode != Bluetooth.Model.BTResultCode.OK)
                {
                    Logger.Log($"{Resources.LogSigningResultsBtError}: {signingResult.resultCode}", Logger.Verbosity.DEFAULT);
                    throw new Bluetooth.Model.BTException(signingResult.resultCode.ToString());
                }
            }

            // base64Data must be valid Base64, otherwise Convert throws FormatException.
            return Convert.FromBase64String(signingResult.base64Data);
        }

        /// <summary>
        /// Initializes signature properties that are common for all signatures.
        /// </summary>
        /// <param name="signatureInfo">Where to store the settings</param>
        private void ApplyOfficeSignatureInfo(SBOfficeXMLCore.TElOfficeXMLSignatureInfoV1 signatureInfo, SignatureProperties props)
        {
            signatureInfo.Included = true;
            signatureInfo.SignatureText = "";

            // SignatureText is cleared on every call, but SignatureComments is written only when a
            // reason exists. An empty or null reason therefore leaves any comments already on
            // signatureInfo in place.
            if (!String.IsNullOrEmpty(props.Reason))
            {
                signatureInfo.SignatureComments = props.Reason;
            }

            // Built as the short application name, one space, then the version.
            signatureInfo.ApplicationVersion = Common.APP_NAME_SHORT + " " + Common.AppVersion;
        }

        /// <summary>
        /// Sets the document password on the PDF password security handler and checks it.
        /// </summary>
        /// <param name="sender"></param>
        private void ValidatePdfUserPassword(object sender)
        {
            {
                // The direct cast requires sender to be a TElPDFDocument and throws
                // InvalidCastException otherwise. The as-cast then yields null when the document
                // has no handler or a non-password handler, and such documents are left untouched.
                SBPDFSecurity.TElPDFPasswordSecurityHandler passwdHandler =
                        ((SBPDF.TElPDFDocument)sender).EncryptionHandler as SBPDFSecurity.TElPDFPasswordSecurityHandler;

                if (passwdHandler != null)
                {
                    passwdHandler.UserPassword = DocumentPassword;
                    // The password is assigned first so that this check runs against
                    // DocumentPassword. The returned validity value is not kept.
                    passwdHandler.IsUserPasswordValid();
                }
            }
        }

        /// <summary>
        /// This is a warning event handler for SecureBlackBox components.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="warningID">The ID of the warning that is causing the event.</param>
        private void OnSignProgress(object sender, int warningID)
        {
            // The warning ID is logged as received.
            Logger.Log($"{Resources.LogSigningOnSBWarning} {warningID}", Logger.Verbosity.DEFAULT);

            // Each warning replaces RetryCount with its ID, so only the most recent warning
            // remains.
            RetryCount = warningID;
        }
        /// <summary>
        /// This is a validation event handler for SecureBlackBox components.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="flipAlg">The validation code</param>
        /// <param name="signatureValid">Whether the signature is valid</param>
        /// <param name="chainValid">Whether the chain is valid</param>
        static private void LogSignatureState(Object sender, int flipAlg, bool signatureValid,
                                bool chainValid)
        {
            // IsInitialized is the static flag that CheckIssuerCertificate stores. Because this
            // method is static, only static state can be logged here.
            Logger.Log(String.Format(Resources.LogSigningOnSBValidated,
                                                        flipAlg, signatureValid, chainValid, IsInitialized),
                                                        Logger.Verbosity.DEFAULT);

            return;
        }

        /// <summary>
        /// Assists the OnSBPortX509CertificateImportRequired event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="certificate">X.509 certificate</param>
        /// <param name="validationResult">The certificate validation result</param>
        /// <param name="chainValidationResult">The chain validation result</param>
        static void CheckIssuerCertificate(object sender, SBX509.TElX509Certificate certificate,
                                                  ref SBX509.TSBCertificateValidity validationResult,
                                                  ref int chainValidationResult)
        {
            //
            // remember whether a root CA issued the certificate
            //
            if (certificate != null)
            {
                // The test is a case-sensitive substring match on the issuer common name. For
                // example, "Example Root CA 2" gives true, while "Example ROOT CA" gives false. A
                // null certificate keeps the previous flag, and the ref validation results are
                // never changed.
                IsInitialized = certificate.IssuerName.CommonName.Contains("Root CA") ||
                                certificate.IssuerName.CommonName.Contains("SolraLix_RootCA");
            }
        }

        /// <summary>
        /// Encodes the given text to bytes.
        /// </summary>
        private byte[] EncodeStringBytes(object sender, string txt)
        {
            // Code page 1250 is used whatever sender is. Characters missing from that code page
            // are replaced by the encoding's default fallback rather than causing an exception.
            return System.Text.Encoding.GetEncoding(1250).GetBytes(txt);
        }

        /// <summary>
        /// Sets the glyph name differences of the encoding.
        /// </summary>
        /// <param name="pdfencoding"></param>
        private void SetWinAnsiDifferences(SBPDF.TElPDFEncoding pdfencoding)
        {
            // Each call overrides the glyph name for one byte code. Codes not listed keep the base
            // encoding's glyph, and several codes may share one glyph name. Every code here
            // appears only once, so the order of the calls does not matter.
            pdfencoding.set_Differences(127, "Bullet");
            pdfencoding.set_Differences(131, "Bullet");
            pdfencoding.set_Differences(136, "Bullet");
            pdfencoding.set_Differences(140, "Ecircumflex");
            pdfencoding.set_Differences(141, "Edieresis");
            pdfencoding.set_Differences(143, "Iring");
            pdfencoding.set_Differences(152, "Bullet");
            pdfencoding.set_Differences(156, "uni25A0");
            pdfencoding.set_Differences(157, "uni25AC");
            pdfencoding.set_Differences(159, "scommaaccent");
            pdfencoding.set_Differences(160, "space");
            pdfencoding.set_Differences(161, "degree");
            pdfencoding.set_Differences(162, "Delta");
            pdfencoding.set_Differences(163, "gamma");
            pdfencoding.set_Differences(165, "beta");
            pdfencoding.set_Differences(170, "alpha");
            pdfencoding.set_Differences(173, "space");
            pdfencoding.set_Differences(175, "Ccedilla");
            pdfencoding.set_Differences(176, "uniF667");
            pdfencoding.set_Differences(178, "uniF661");
            pdfencoding.set_Differences(179, "Eng");
            pdfencoding.set_Differences(185, "udieresis");
            pdfencoding.set_Differences(186, "udieresis");
            pdfencoding.set_Differences(188, "thorn");
            pdfencoding.set_Differences(189, "OE");
            pdfencoding.set_Differences(190, "Otilde");
            pdfencoding.set_Differences(191, "oe");
            pdfencoding.set_Differences(192, "Ccircumflex");
            pdfencoding.set_Differences(195, "Imacron");
            pdfencoding.set_Differences(197, "uni2202");
            pdfencoding.set_Differences(198, "minus");
            pdfencoding.set_Differences(200, "Uogonek");
            pdfencoding.set_Differences(202, "ecircumflex");
            pdfencoding.set_Differences(204, "Iring");
            pdfencoding.set_Differences(207, "Utilde");
            pdfencoding.set_Differences(208, "callargs");
            pdfencoding.set_Differences(209, "nsuperior");
            pdfencoding.set_Differences(210, "Gthingoodie");
            pdfencoding.set_Differences(213, "dzecyr");
            pdfencoding.set_Differences(216, "KAdescender");
            pdfencoding.set_Differences(217, "uni2562");
            pdfencoding.set_Differences(219, "Iringecircumflex");
            pdfencoding.set_Differences(222, "cdsuperior");
            pdfencoding.set_Differences(224, "Icircumflex");
            pdfencoding.set_Differences(227, "uni2569");
            pdfencoding.set_Differences(229, "uni2521");
            pdfencoding.set_Differences(230, "Uogonek");
            pdfencoding.set_Differences(232, "ascendercmid");
            pdfencoding.set_Differences(234, "atilde");
            pdfencoding.set_Differences(236, "Udieresis");
            pdfencoding.set_Differences(239, "Zacute");
            pdfencoding.set_Differences(240, "Icircumflex");
            pdfencoding.set_Differences(241, "Ntilde");
            pdfencoding.set_Differences(242, "uni2567");
            pdfencoding.set_Differences(245, "ccaron");
            pdfencoding.set_Differences(248, "uni2510");
            pdfencoding.set_Differences(249, "gbreve");
            pdfencoding.set_Differences(251, "uniF6D4");
            pdfencoding.set_Differences(254, "space");
            pdfencoding.set_Differences(255, "afii10087");
        }

        /// <summary>
        /// Creates the certificate signing request stream in PEM format (as well as keyfile to member TimeStampResponseStream).
        /// </summary>
        /// <param name="csr"></param>
        /// <returns></returns>
        private Stream GenerateCsrStream(SigningProvider csr)
        {
            //
            // Generate certificate request
            //
            CertificateRequest = new SBPKCS10.TElCertificateRequest();

            // CertificateRequest is replaced on every call, so any request held earlier in the
            // field is dropped before the new one is filled.
            const int algorithm = 0;
            const int bitsInKey = 8;
            const int modulusBits = 2048;

            //
            // fill subject fields
            //
            if (csr == SigningProvider.Secustamp)
            {
                // Count sets the number of subject entries before indexes 0 to 4 are assigned.
                // Each OID at an index pairs with the UTF-8 value at the same index.
                CertificateRequest.Subject.Count = 5;

                CertificateRequest.Subject.set_OIDs(0, SBConstants.__Global.SB_CERT_OID_COMMON_NAME);
                CertificateRequest.Subject.set_Values(0, SBStrUtils.__Global.StrToUTF8("SecuStamp"));

                CertificateRequest.Subject.set_OIDs(1, SBConstants.__Global.SB_CERT_OID_ORGANIZATION);
                CertificateRequest.Subject.set_Values(1, SBStrUtils.__Global.StrToUTF8("Example Signing Authority"));

                CertificateRequest.Subject.set_OIDs(2, SBConstants.__Global.SB_CERT_OID_LOCALITY);
                CertificateRequest.Subject.set_Values(2, SBStrUtils.__Global.StrToUTF8("Exampletown"));

                CertificateRequest.Subject.set_OIDs(3, SBConstants.__Global.SB_CERT_OID_COUNTRY);
                CertificateRequest.Subject.set_Values(3, SBStrUtils.__Global.StrToUTF8("ENG"));

                CertificateRequest.Subject.set_OIDs(4, SBConstants.__Global.SB_CERT_OID_EMAIL);
                CertificateRequest.Subject.set_Values(4, SBStrUtils.__Global.StrToUTF8("signature-service@signing-authority.example"));
            }
            else if (csr == SigningProvider.SolraLix)
            {
                // A single common-name entry at index 0.
                CertificateRequest.Subject.Count = 1;

                CertificateRequest.Subject.set_OIDs(0, SBConstants.__Global.SB_CERT_OID_COMMON_NAME);
                CertificateRequest.Subject.set_Values(0, SBStrUtils.__Global.StrToUTF8("Ing. John Example"));
            }

            // Flags are OR-ed in so that bits already set on the new request stay set. For any
            // provider other than the two above, the subject stays as created, a request is still
            // generated, and an empty stream is returned with OK.
            CertificateRequest.Extensions.Included |= 2;
            CertificateRequest.Options |= 1;

            // The arguments go in the order algorithm, modulusBits, bitsInKey, which differs from
            // the order in which the constants are declared above.
            CertificateRequest.Generate(algorithm, modulusBits, bitsInKey);

            //
            // write CRQ
            //
            MemoryStream ms = new MemoryStream();

            // Only failures while saving are caught here; an exception from Generate above
            // propagates to the caller.
            try
            {
                if (csr == SigningProvider.Secustamp)
                {
                    CertificateRequest.SaveToStreamPEM(ms);

                    // The previous key stream is disposed before being replaced, so the field
                    // holds only the key of this request.
                    TimeStampResponseStream?.Dispose();

                    TimeStampResponseStream = new MemoryStream();
                    // For this provider the private key goes to TimeStampResponseStream, kept
                    // apart from the returned request stream.
                    CertificateRequest.SaveKeyToStream(TimeStampResponseStream);
                }
                else if (csr == SigningProvider.SolraLix)
                {
                    byte[] identifier = CertificateRequest.Extensions.SubjectKeyIdentifier.Value;

                    CertificateRequest.SaveToStreamPEM(ms);

                    // The key PEM is written into the same stream starting at offset 2000.
                    // MemoryStream fills any gap after a shorter request with zero bytes.
                    ms.Position = 2000;
                    CertificateRequest.SaveKeyToStreamPEM(ms, "KEY_PASSWORD_PLACEHOLDER");
                }
            }
            catch (Exception)
            {
                // On a save failure the new request is discarded and null is returned, with the
                // error code set to Exception.
                CertificateRequest = null;

                SetError(RetCodes.Exception);

                return null;
            }

            SetError(RetCodes.OK);

            // The stream is returned with Position left after the last write, not rewound to the
            // start.
            return ms;
        }

#endregion
    }
}
