/*
 * Builds the replies that the custom URL scheme handler sends back for each operation: choosing a
 * certificate, attaching a file, making a certificate request or PFX, reporting plugin info, and
 * signing. Each operation has two forms. The Create* methods return a plain-text reply of
 * "OPERATION=" and "RESULT=" lines, sometimes followed by XML-like fragments. The Send* methods
 * fill an XmlDocument from BuildResponseDocument through SetResponseResult and SetResponseMessage,
 * then post it with PostXml to data.BaseUrl + data.RespUrl. Signing runs SignAndCreateResponse,
 * which calls GetSignature (and through it Signer.SignHash) in a retry loop driven by dialogs,
 * then formats the result with CreateSignResponse.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using SBX509;
using SBPublicKeyCrypto;
using System.IO;
using System.Text;
using System.Web;

using QuameLor.Core.Logging;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.SignLog;
using QuameLor.Core.Properties;

namespace QuameLor.Core.CustomUrlScheme
{
    public partial class CertificateRequestHandler
    {
        /// <summary>
        /// Text reply for a certificate choice; cert is dereferenced only on the non-cancelled
        /// path, so it must be non-null there.
        /// </summary>
        public static string CreateChooseCertResponse(FormChooseCertData data, TElX509Certificate cert, bool bCanceled = false, string reason = null, string location = null, string signImgFile = null)
        {
            // A null data yields an empty string rather than a CANCEL or ERROR reply.
            if (data == null)
            {
                Logger.Log("Invalid argument in CreateChooseCertResponse", Logger.Verbosity.DEFAULT);
                return "";
            }

            string response;
            if (bCanceled)
            {
                // The cancelled reply gets no EOF_Message_Tag, while the OK reply below always
                // ends with it.
                response = "\nOPERATION=CERT_CHOOSE\nRESULT=CANCEL";
            }
            else
            {
                response = "\nOPERATION=CERT_CHOOSE\nRESULT=OK";
                response += string.Format("\n<cert ID=\"{0}\" Reason=\"{1}\" Locality=\"{2}\">{3}</cert>", cert.CreateCertificateID(), Util.StringOrEmpty(reason), Util.StringOrEmpty(location), Convert.ToBase64String(cert.CertificateBinary));
                // The signature image is optional: it is appended after the cert element only when
                // the file produces non-empty base64, otherwise the reply goes out without it and
                // only a log line records this.
                if(!string.IsNullOrEmpty(signImgFile))
                {
                    var img = ReadFileAsBase64(signImgFile);
                    if(!string.IsNullOrEmpty(img))
                    {
                        response = response + "<img>" + img + "</img>";
                    }
                    else
                    {
                        Logger.Log("Challenge is an empty string!", Logger.Verbosity.DEFAULT);
                    }
                }
                response = response + CustomUrlParser.EOF_Message_Tag;
            }

            return response;
        }

        /// <summary>
        /// XML counterpart of CreateChooseCertResponse, posted straight to the caller's response
        /// URL; returns null without posting when data is null.
        /// </summary>
        public static HttpWebResponse SendChooseCertResponse(FormChooseCertData data, TElX509Certificate cert, bool bCanceled = false, string reason = null, string location = null, string signImgFile = null)
        {
            if (data == null)
            {
                Logger.Log("Invalid argument in SendChooseCertResponse", Logger.Verbosity.DEFAULT);
                return null;
            }

            XmlElement appElem;
            // BuildResponseDocument hands back through appElem the element under which every
            // payload element and result marker of this reply is placed.
            XmlDocument doc = BuildResponseDocument(Localization.PluginResponseTemplateRootElem, data.DocID, out appElem);
            SetResponseResult(appElem, bCanceled ? AppResponseResult.CANCEL : AppResponseResult.OK);

            if (!bCanceled)
            {
                XmlElement certElem = doc.CreateElement("cert");
                certElem.SetAttribute("ID", cert.CreateCertificateID());
                // Reason and Locality attributes are left out when null, whereas the text reply
                // always writes them through Util.StringOrEmpty.
                if (reason != null) certElem.SetAttribute("Reason", reason);
                if (location != null) certElem.SetAttribute("Locality", location);
                certElem.InnerText = Convert.ToBase64String(cert.CertificateBinary);
                appElem.AppendChild(certElem);
                if(!string.IsNullOrEmpty(signImgFile))
                {
                    var img = ReadFileAsBase64(signImgFile);
                    if(!string.IsNullOrEmpty(img))
                    {
                        XmlElement imgElem = doc.CreateElement("img");
                        imgElem.InnerText = img;
                        appElem.AppendChild(imgElem);
                    }
                    else
                    {
                        Logger.Log("Challenge is an empty string!", Logger.Verbosity.DEFAULT);
                    }
                }
            }

            // The target URL is a plain concatenation, so any separator between the two parts must
            // already be in BaseUrl or RespUrl.
            return PostXml(data.BaseUrl + data.RespUrl, doc, null);
        }

        /// <summary>
        /// Text reply for an attachment; the file is read whole into memory and base64-encoded, and
        /// name falls back to the file name taken from the path.
        /// </summary>
        public static string CreateAttachmentResponse(string filePath, string name = null, bool bCanceled = false)
        {
            string response = "";
            if (bCanceled)
            {
                // A CANCEL reply is still produced after logging.
                Logger.Log("Cancel at attachment is not supported for response.", Logger.Verbosity.DEFAULT);
                response = "\nOPERATION=ATTACHMENT\nRESULT=CANCEL";
            }
            else if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                // Both an empty path and a path that does not exist give the same ERROR reply.
                Logger.Log(Localization.AttachmentResponseCreate_NonexistentOrCorruptedFile, Logger.Verbosity.DEFAULT);
                response = "\nOPERATION=ATTACHMENT\nRESULT=ERROR";
            }
            else
            {
                // CUS message does not contain end-of-file mark except the last message added. CUS messages are terminated in other way.
                response = string.Format("\nOPERATION=ATTACHMENT\nRESULT=OK\n" +
                    "<attachment name=\"{0}\">{1}</attachment>", name ?? Util.ExtractFileName(filePath), Convert.ToBase64String(File.ReadAllBytes(filePath)));
            }

            return response;
        }

        /// <summary>
        /// XML reply for an attachment; it is posted in every case, including cancel and failure.
        /// </summary>
        public static HttpWebResponse SendAttachmentResponse(FormAttachData data, string filePath, string name = null, bool bCanceled = false)
        {
            XmlElement appElem;
            XmlDocument doc = BuildResponseDocument(Localization.PluginResponseTemplateRootElem, data.DocID, out appElem);

            if (bCanceled)
            {
                SetResponseResult(appElem, AppResponseResult.CANCEL);
            }
            else if (!File.Exists(filePath))
            {
                // A missing file sets only a message on the app element; no result value is set on
                // this path.
                SetResponseMessage(appElem, "Nonexistent attachment file path");
            }
            else
            {
                try
                {
                    // Reading and encoding happen before any element is added, so a read failure
                    // leaves the document without an attachment element.
                    string attBase64 = Convert.ToBase64String(File.ReadAllBytes(filePath));
                    XmlElement attElem = doc.CreateElement("attachment");
                    attElem.SetAttribute("name", name ?? Util.ExtractFileName(filePath));
                    attElem.InnerText = attBase64;
                    appElem.AppendChild(attElem);

                    // OK is set only after the attachment element is in place.
                    SetResponseResult(appElem, AppResponseResult.OK);
                }
                catch (Exception ex)
                {

                    Logger.Log(Localization.AttachmentResponseCreate_UnknownException + ex.ToString(), Logger.Verbosity.DEFAULT);
                    // On failure the exception text becomes the reply message and, as with a
                    // missing file, no result is set.
                    SetResponseMessage(appElem, ex.Message);
                }
            }

            return PostXml(data.BaseUrl + data.RespUrl, doc, null);
        }

        /// <summary>
        /// Text reply for a certificate request; unlike most other text replies, every branch here
        /// ends with EOF_Message_Tag.
        /// </summary>
        public static string CreateCertRequestResponse(FormCertRequest req, bool bCancelled = false)
        {
            string response;
            if (bCancelled)
            {
                response = "\nOPERATION=MAKE_CERT\nRESULT=CANCEL" + CustomUrlParser.EOF_Message_Tag;
            }
            else if (req == null)
            {
                response = "\nOPERATION=MAKE_CERT\nRESULT=ERROR" + CustomUrlParser.EOF_Message_Tag;
            }
            else
            {
                string request = req.GetRequestInBase64();
                // An empty base64 request is treated like a null req and reported as ERROR.
                if (string.IsNullOrEmpty(request))
                {
                    response = "\nOPERATION=MAKE_CERT\nRESULT=ERROR" + CustomUrlParser.EOF_Message_Tag;
                }
                else
                {
                    response = "\nOPERATION=MAKE_CERT\nRESULT=OK\n<request Encoding=\"base64\">"
                        + request + "</request>" + CustomUrlParser.EOF_Message_Tag;
                }
            }

            return response;
        }

        /// <summary>
        /// The request element is created up front and appended in every branch, so the reply
        /// always has one, carrying its own result beside the app element's.
        /// </summary>
        public static HttpWebResponse SendCreateCertResponse(FormCertRequestData data, FormCertRequest req, bool bCanceled = false)
        {
            XmlElement appElem;
            XmlDocument doc = BuildResponseDocument(Localization.PluginResponseTemplateRootElem, data.DocID, out appElem);
            XmlElement reqElem = doc.CreateElement("request");

            if (bCanceled)
            {
                SetResponseResult(appElem, AppResponseResult.CANCEL);
                SetResponseResult(reqElem, AppResponseResult.CANCEL);
            }
            else
            {
                if (req == null)
                {
                    // For a null req the app element gets only a message while the request element
                    // is marked ERROR.
                    SetResponseMessage(appElem, "Internal Error");
                    SetResponseResult(reqElem, AppResponseResult.ERROR);
                }
                else
                {
                    string tmp = req.GetRequestInBase64();
                    if (string.IsNullOrEmpty(tmp))
                    {
                        SetResponseMessage(appElem, "Internal Error while inner XML generation.");
                        SetResponseResult(reqElem, AppResponseResult.ERROR);
                    }
                    else
                    {
                        reqElem.InnerText = tmp;
                        SetResponseResult(appElem, AppResponseResult.OK);
                        SetResponseResult(reqElem, AppResponseResult.OK);
                    }
                }
            }
            appElem.AppendChild(reqElem);

            return PostXml(data.BaseUrl + data.RespUrl, doc, null);
        }

        /// <summary>
        /// The nested conditional checks cancel first, then a null data or empty sPub64; the reply
        /// carries no payload, only whether the public key is present.
        /// </summary>
        public static string CreateMakePfxResponse(FormCertRequestData data, bool bCanceled = false)
        {
            return bCanceled ? "\nOPERATION=MAKE_CERT\nRESULT=CANCEL"
                : ((data == null) || string.IsNullOrEmpty(data.sPub64)
                    ? "\nOPERATION=MAKE_CERT\nRESULT=ERROR\n<error>Invalid argument</error>"
                    : "\nOPERATION=MAKE_CERT\nRESULT=OK");
        }

        /// <summary>
        /// Like SendCreateCertResponse, but the always-appended certificate element stays empty and
        /// only carries a result.
        /// </summary>
        public static HttpWebResponse SendMakePfxResponse(FormCertRequestData data, bool bCanceled = false)
        {
            XmlElement appElem;
            XmlDocument doc = BuildResponseDocument(Localization.PluginResponseTemplateRootElem, data.DocID, out appElem);
            XmlElement certElem = doc.CreateElement("certificate");

            if (bCanceled)
            {
                SetResponseResult(appElem, AppResponseResult.CANCEL);
                SetResponseResult(certElem, AppResponseResult.CANCEL);
            }
            else
            {
                // data is dereferenced here, so this path needs a non-null data.
                if (string.IsNullOrEmpty(data.sPub64))
                {
                    SetResponseMessage(appElem, "Invalid argument");
                    SetResponseResult(certElem, AppResponseResult.ERROR);
                }
                else
                {
                    SetResponseResult(appElem, AppResponseResult.OK);
                    SetResponseResult(certElem, AppResponseResult.OK);

                }
            }
            appElem.AppendChild(certElem);

            return PostXml(data.BaseUrl + data.RespUrl, doc, null);
        }

        public static string CreatePluginInfoResponse(FormPluginInfoData data)
        {
            // data is not read; the pluginInfo element follows RESULT=OK on the same line, with
            // NAME and VERSION taken from Common.
            return "\nOPERATION=GET_PLUGIN_INFO\nRESULT=OK"
                + "<pluginInfo NAME=\"" + Common.APP_NAME_SHORT
                + "\" VERSION=\"" + Common.AppVersion + "\" />";
        }

        public static HttpWebResponse SendPluginInfoResponse(FormPluginInfoData data)
        {
            if (data == null)
            {
                Logger.Log("Invalid argument in SendPluginInfoResponse", Logger.Verbosity.DEFAULT);
                return null;
            }

            XmlElement appElem;
            XmlDocument doc = BuildResponseDocument(Localization.PluginResponseTemplateRootElem, data.DocID, out appElem);
            SetResponseResult(appElem, AppResponseResult.OK);
            XmlElement infoElem = doc.CreateElement("pluginInfo");
            // The XML form uses attribute names VERSION and lowercase name, unlike NAME in the
            // text reply.
            infoElem.SetAttribute("VERSION", Common.AppVersion);
            infoElem.SetAttribute("name", Common.APP_NAME_SHORT);
            appElem.AppendChild(infoElem);

            return PostXml(data.BaseUrl + data.RespUrl, doc, null);
        }

        /// <summary>
        /// Decodes the base64 payload from data, signs it with cert through Signer.SignHash and
        /// returns the signature, the certificate in base64 and the verification outcome.
        /// </summary>
        public static void GetSignature(FormSignData data, TElX509Certificate cert, out Byte[] signedData, out string certAsBase64, out TSBPublicKeyVerificationResult verificationResult)
        {
            if (data == null)
            {
                Logger.Log("Invalid argument in GetSignature", Logger.Verbosity.DEFAULT);
                signedData = null;
                certAsBase64 = null;
                // For null input the outcome is still pkvrSuccess with null outputs, so
                // SignAndCreateResponse leaves its loop at once and CreateSignResponse answers
                // "Invalid argument" because signedData is null.
                verificationResult = TSBPublicKeyVerificationResult.pkvrSuccess;
                return;
            }
            if (cert == null)
            {
                Logger.Log("SBX509.TElX509Certificate cert is null", Logger.Verbosity.DEFAULT);
                signedData = null;
                certAsBase64 = null;
                verificationResult = TSBPublicKeyVerificationResult.pkvrSuccess;
                return;
            }

            bool isVeldaren = (Common.SpecMode == SpecialMode.VELDAREN);

            // Convert.FromBase64String throws FormatException on malformed input; that exception,
            // like any from SignHash, reaches the catch in SignAndCreateResponse.
            signedData = Signer.SignHash(cert, data.DataAlg, Convert.FromBase64String(data.DataInBase64), true, data.DataHashAlg, isVeldaren, out verificationResult);
            certAsBase64 = Convert.ToBase64String(cert.CertificateBinary);
        }

        /// <summary>
        /// Signs the request, letting the user retry with another certificate when verification
        /// fails, optionally records the signing in the history, and returns the text reply.
        /// </summary>
        public static string SignAndCreateResponse(FormSignData data, TElX509Certificate cert, bool bCancelled, CertDlg certDlg, IWin32Window owner)
        {
            string reason = null;
            string locality = null;
            byte[] data2Sign = null;
            string error = null;

            // When cancelled, nothing is signed or logged and CreateSignResponse returns CANCEL
            // because that flag is checked first.
            if (!bCancelled)
            {
                if (data == null)
                {
                    // This error string makes CreateSignResponse return an ERROR reply with it in
                    // an error element.
                    error = "Invalid argument";
                }
                else
                {
                    CertDlg cdlg = null;
                    while (true)
                    {
                        // Reason and locality come from the certificate dialog only after the user
                        // has picked another certificate through it; on the first pass both are
                        // null.
                        reason = cdlg != null ? cdlg.Reason : null;
                        locality = cdlg != null ? cdlg.Locality : null;
                        DialogResult answer;
                        try
                        {
                            string certBase64;
                            TSBPublicKeyVerificationResult result;

                            GetSignature(data, cert, out data2Sign, out certBase64, out result);

                            if (result == TSBPublicKeyVerificationResult.pkvrSuccess)
                            {
                                // Verified successfully: leave the loop with data2Sign holding the
                                // signature.
                                break;
                            }
                            // Verification failed: Yes opens the certificate dialog to retry, No
                            // keeps this signature, and Cancel returns a CANCEL reply.
                            answer = Util.InvokeMessageBox(owner, Resources.Error_SignHash_SignatureVerification
                                , Util.CreateErrorTitle(), MessageBoxButtons.YesNoCancel
                                , MessageBoxIcon.Error);
                        }
                        catch (Exception ex)
                        {
                            // User cancellation and a wrong PIN are only logged, with no dialog
                            // shown.
                            if (Util.IsProviderException_Cancelled(ex))
                            {
                                Logger.Log("Cancelled by user.", Logger.Verbosity.DEFAULT);
                            }
                            else if (Util.IsProviderException_WrongPIN(ex))
                            {
                                Logger.Log("Wrong PIN entered by user.", Logger.Verbosity.DEFAULT);
                            }
                            else if (CertificateFilters.TryCastToAlgorithmMismatchException.TryCast(ex) != null)
                            {
                                Util.InvokeMessageBox(owner, ex.Message
                                    , Util.CreateErrorTitle(), MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }
                            else
                            {
                                // Exception messages are mainly wrong in plugins, colloquial strings are matched then
                                String msg;
                                // Matches on message text so this one provider failure gets a
                                // resource message instead of the raw exception text.
                                if (ex.Message.Contains("Failed to acquire key context"))
                                {
                                    msg = Resources.Error_FailedToAcquireKeyContext;
                                }
                                else
                                {
                                    msg = ex.Message;
                                }
                                Util.InvokeDetailedMessage(owner
                                    , System.String.Format(Resources.Error_SignHash_Exception, msg)
                                    , Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DetailedMessageDlg.DMButtons.OK,
                                    MessageBoxIcon.Error);
                            }
                            // Every exception path ends as Cancel, so any signing exception yields
                            // a CANCEL reply, not ERROR.
                            answer = DialogResult.Cancel;
                        }

                        if (answer == DialogResult.Yes)
                        {
                            if (cdlg == null)
                            {
                                // The dialog is created or taken from certDlg only once and reused
                                // on later retries, which keeps its Reason and Locality across
                                // passes.
                                cdlg = certDlg ?? new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.ChooseCert, null);
                                cdlg.ShowInTaskbar = true;
                            }
                            if (cdlg.ShowDialog(owner) == DialogResult.OK)
                            {
                                // Retry the loop with the newly chosen certificate.
                                cert = cdlg.selectedCert;
                                continue;
                            }
                            // Closing the dialog without OK cancels the whole operation; the early
                            // returns here and below skip the history record.
                            return "\nOPERATION=SIGN\nRESULT=CANCEL";
                        }
                        if (answer == DialogResult.Cancel)
                        {
                            return "\nOPERATION=SIGN\nRESULT=CANCEL";
                        }
                        if (answer == DialogResult.No)
                        {
                            // No accepts the signature that failed verification; data2Sign still
                            // holds it and is sent as OK.
                            break;
                        }
                    }

                    // The history record is written only when the loop ended by break, including
                    // the null-cert case where no signature exists.
                    if (RegistrySettings.LogSignaturesHistory)
                    {
                        var signRecord = new SignRecord();
                        {
                            signRecord.DocumentInput = "Custom URL scheme";
                            signRecord.SigningTime = DateTime.Now;
                        };
                        // Certificate details are filled only when a certificate is present; for a
                        // null cert the record is saved without them.
                        if (cert != null)
                        {
                            signRecord.SigningCertSubjectCN = cert.SubjectName.CommonName;
                            signRecord.SigningCertSerial = BitConverter.ToString(cert.SerialNumber);
                            signRecord.SigningCertID      = cert.CreateCertificateID();
                        }
                        signRecord.Save();
                    }
                }
            }

            return CreateSignResponse(data2Sign, cert, reason, locality, bCancelled, error);
        }

        /// <summary>
        /// Formats the sign reply; precedence is cancel, then a given error, then missing signature
        /// or certificate, then OK.
        /// </summary>
        public static string CreateSignResponse(Byte[] signedData, TElX509Certificate cert, String reason, String locality, bool bCancelled, String error)
        {
            string response;
            if (bCancelled)
            {
                response = "\nOPERATION=SIGN\nRESULT=CANCEL";
            }
            else if (error != null)
            {
                response = "\nOPERATION=SIGN\nRESULT=ERROR\n<error>" + error + "</error>";
            }
            else
            {
                if ((signedData == null) || (cert == null))
                {
                    response = "\nOPERATION=SIGN\nRESULT=ERROR\n<error>Invalid argument</error>";
                }
                else
                {
                    // The verbatim template begins with a line break, and its line breaks are
                    // those stored in this source file; no EOF_Message_Tag is appended.
                    response = @"
OPERATION=SIGN
RESULT=OK
<signature>{0}</signature>
<certificate ID=""{1}"" Reason=""{2}"" Locality=""{3}"">{4}</certificate>";
                    // Placeholders receive the signature, certificate ID, reason, locality and
                    // certificate, in that order, with reason and locality passed through
                    // Util.StringOrEmpty.
                    response = string.Format(response, Convert.ToBase64String(signedData), cert.CreateCertificateID(), Util.StringOrEmpty(reason), Util.StringOrEmpty(locality), Convert.ToBase64String(cert.CertificateBinary));
                }
            }

            return response;
        }
    }
}
