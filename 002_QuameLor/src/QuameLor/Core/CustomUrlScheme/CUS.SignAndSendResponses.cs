/*
 * Builds the replies sent back after custom-URL-scheme requests are handled: plugin info, hash
 * signing, client HTTP sends, PDF signature-area selection, anonymization and certificate lists.
 * Each operation has two forms. A Create...Response method returns an XML fragment as a string. A
 * Send...Response method builds a full XmlDocument through CreateResponse, marks the result on its
 * root with SetRespResult and posts it to BaseUrl + RespUrl with PostXmlDocument. Both signing
 * flows call GetSignature and run the same retry loop, which lets the user pick another
 * certificate when the signature fails verification. When the registry setting is on, a signature
 * can be written to the history log.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Exceptions;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.Properties;
using QuameLor.Core.SignLog;
using nsoftware.SecureBlackbox;
using SBPublicKeyCrypto;
using SBX509;
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using static CertDlg.CertDlgOptions;
using static QuameLor.Core.DetailedMessage;

namespace QuameLor.Core.CustomUrlScheme
{
    public partial class CUS
    {
        /// <summary>
        /// The data argument is not read; the fragment always reports ok with an empty error
        /// element, the short application name and the current version.
        /// </summary>
        public static string CreatePluginInfoResponse(FormPluginInfoData data)
        {
            return "<resp><AcroSignClient>AcroSignClient</AcroSignClient><result>ok</result><error></error><app>" + Common.APP_NAME_SHORT + "</app><version>" + Common.AppVersion + "</version></resp>";
        }

        public static HttpWebResponse SendPluginInfoResponse(FormPluginInfoData data)
        {
            // Null data is logged and null is returned without posting, so callers get no response
            // object and must handle that.
            if (data == null)
            {
                Logger.Log("CUS:SendPluginInfoResponse: data is null", Logger.Verbosity.DEFAULT);
                return null;
            }
            // CreateResponse returns the document and, through the out parameter, its root
            // element; results and child elements are attached to that root.
            XmlDocument docResp = CreateResponse("pluginInfo", data.DocID, out XmlElement respRoot);

            SetRespResult(respRoot, AppResponseResult.OK);

            XmlElement el = docResp.CreateElement("info");

            el.SetAttribute("version", Common.AppVersion);
            el.SetAttribute("name", Common.APP_NAME_SHORT);

            respRoot.AppendChild(el);

            // The two URL parts are joined as they are, with no separator added, so RespUrl must
            // already fit directly after BaseUrl.
            return PostXmlDocument(data.BaseUrl + data.RespUrl, docResp);
        }

        /// <summary>
        /// Null data or a null certificate yields null outputs together with vrSuccess. A caller
        /// that checks only the verification result therefore leaves its loop with signedData still
        /// null, and the response builders then report a missing selection.
        /// </summary>
        public static void GetSignature(FormSignData data, TElX509Certificate cert, out byte[] signedData, out string certAsBase64, out TSBPublicKeyVerificationResult verificationResult)
        {
            if (data == null)
            {
                Logger.Log("CUS:SignHash: data is null", Logger.Verbosity.DEFAULT);
                signedData = null;
                certAsBase64 = null;
                verificationResult = TSBPublicKeyVerificationResult.vrSuccess;
                return;
            }

            if (cert == null)
            {
                Logger.Log("CUS:SignHash: cert is null", Logger.Verbosity.DEFAULT);
                signedData = null;
                certAsBase64 = null;
                verificationResult = TSBPublicKeyVerificationResult.vrSuccess;
                return;
            }

            // The input arrives as Base64 and is decoded here; a malformed string throws
            // FormatException, which callers send to the generic error dialog. The last flag is
            // true only when Common.SpecMode is VELDAREN.
            signedData = Signer.SignHash(cert, data.DataAlg, Convert.FromBase64String(data.DataInBase64), true, data.DataHashAlg, Common.SpecMode == SpecialMode.VELDAREN, out verificationResult);

            // This is reached only if SignHash returned; any exception from signing propagates to
            // the caller before the certificate is encoded.
            certAsBase64 = Convert.ToBase64String(cert.CertificateBinary);
        }

        /// <summary>
        /// Returns the sign outcome as a string fragment. When bCancelled is true, all signing is
        /// skipped and CreateSignResponse yields the CANCEL fragment. Null data sets the error
        /// text, which becomes an error element.
        /// </summary>
        public static string SignAndCreateResponse(FormSignData data, TElX509Certificate cert, bool bCancelled, CertDlg certDlg, IWin32Window owner)
        {
            string reason = null;
            string locality = null;

            byte[] signedData = null;
            string error = null;

            if (!bCancelled)
            {
                if (data == null)
                {
                    error = "Not selected!";
                }
                else
                {
                    // Stays null until the user asks to choose another certificate. Reason and
                    // locality are read from it at the top of each pass, so they are null on the
                    // first attempt and take the dialog's values after a re-pick.
                    CertDlg newCertDlg = null;
                    // The loop ends in four ways: break on a verified signature, break on No to
                    // keep the unverified one, return a cancel fragment on Cancel or a dismissed
                    // dialog, and continue after a new certificate is chosen.
                    while (true)
                    {
                        reason = newCertDlg?.Reason;
                        locality = newCertDlg?.Locality;

                        DialogResult result;

                        try
                        {
                            // The certificate Base64 output is discarded here; CreateSignResponse
                            // encodes the certificate itself.
                            GetSignature(data, cert, out signedData, out _, out TSBPublicKeyVerificationResult verificationResult);

                            if (verificationResult == TSBPublicKeyVerificationResult.vrSuccess)
                            {
                                break;
                            }

                            // The code handles the three buttons as follows: Yes opens certificate
                            // selection and signs again, No keeps the signature that failed
                            // verification, and Cancel aborts with a cancel fragment.
                            result = Util.InvokeMessageBox(owner, Resources.Error_SignHash_SignatureVerification, Util.CreateErrorTitle(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error);
                        }
                        catch (Exception ex)
                        {
                            // Each exception branch ends with result set to Cancel, so any
                            // exception stops the loop with a cancel fragment. A provider cancel
                            // or a wrong PIN is only logged, with no dialog shown.
                            if (Util.IsProviderException_Cancelled(ex))
                            {
                                Logger.Log("CUS: User CANCELLED certificate selection", Logger.Verbosity.DEFAULT);
                            }
                            else if (Util.IsProviderException_WrongPIN(ex))
                            {
                                Logger.Log("CUS: Wrong PIN", Logger.Verbosity.DEFAULT);
                            }
                            else if (ex is AlgorithmMismatchException)
                            {
                                Util.InvokeMessageBox(owner, ex.Message, Util.CreateErrorTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                string sMessage;

                                // The match depends on the exact wording of the exception message;
                                // when it matches, the raw text is replaced by the resource
                                // message about acquiring the key context.
                                if (ex.Message.Contains("key container could not be found."))
                                {
                                    sMessage = Resources.Error_FailedToAcquireKeyContext;
                                }
                                else
                                {
                                    sMessage = ex.Message;
                                }
                                // The full ex.ToString() output, including the stack trace, goes
                                // into the detail part of the dialog, while the short message is
                                // formatted into the resource text.
                                DialogResult dRes = Util.InvokeDetailedMessage(owner, string.Format(Resources.Error_SignHash_Exception, sMessage), Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DMButtons.OK, MessageBoxIcon.Error, bVerticalScrollBar: false);
                            }
                            result = DialogResult.Cancel;
                        }
                        if (result == DialogResult.Yes)
                        {
                            // The dialog is created once and reused on later retries; a dialog
                            // supplied by the caller is preferred over a new ChooseCert dialog.
                            if (newCertDlg == null)
                            {
                                newCertDlg = certDlg ?? new CertDlg(DialogConfiguration.ChooseCert);
                                newCertDlg.ShowInTaskbar = true;
                            }
                            if (newCertDlg.ShowDialog(owner) == DialogResult.OK)
                            {
                                // The newly chosen certificate replaces cert, both for the next
                                // signing attempt and for the response and history record.
                                cert = newCertDlg.selectedCert;
                                continue;
                            }

                            // Closing the selection dialog without OK is reported the same way as
                            // Cancel.
                            return CreateSignResponse(null, null, null, null, true, null);
                        }
                        // signedData still holds the signature that failed verification; it is
                        // logged and returned as a normal result.
                        if (result == DialogResult.No)
                        {
                            break;
                        }

                        // A result other than Yes, No or Cancel would fall through and sign again
                        // with the same certificate.
                        if (result == DialogResult.Cancel)
                        {
                            return CreateSignResponse(null, null, null, null, true, null);
                        }
                    }

                    #region Log signature in the history
                    // The record is built only on the non-cancelled path with non-null data; the
                    // certificate fields are filled only when a certificate is present.
                    if (RegistrySettings.LogSignaturesHistory)
                    {
                        var signedDoc = new SignRecord()
                        {
                            DocumentInput = "[non-paper]",
                            SigningTime = DateTime.Now
                        };

                        if (cert != null)
                        {
                            signedDoc.SigningCertSubjectCN = cert.SubjectName.CommonName;
                            // BitConverter.ToString turns the serial bytes into hyphen-separated
                            // hex, for example bytes 0x01, 0xA2 become "01-A2".
                            signedDoc.SigningCertSerial = BitConverter.ToString(cert.SerialNumber);
                            signedDoc.SigningCertID = cert.CreateCertificateID();

                        }
                        signedDoc.Save();
                    }
                    #endregion
                }
            }

            // This return covers three cases: cancelled, null data and a finished signing loop.
            // CreateSignResponse decides which fragment applies.
            return CreateSignResponse(signedData, cert, reason, locality, bCancelled, error);
        }

        /// <summary>
        /// The checks run in order of precedence: cancellation first, then an explicit error, then
        /// a missing signature or certificate, and only then a success fragment.
        /// </summary>
        public static string CreateSignResponse(byte[] signedData, TElX509Certificate cert, string reason, string locality, bool bCancelled, string error)
        {
            string return_ = null;

            if (bCancelled)
            {
                return_ = "<sign>CANCEL</sign>";
            }
            else if (error != null)
            {
                return_ = "<error>" + error + "</error>";
            }
            else if (signedData == null || cert == null)
            {
                return_ = "<error>not selected</error>";
            }
            else
            {
                // A null reason or locality becomes an empty string through StringOrEmpty. The
                // certificate's binary form goes Base64-encoded into a CDATA section.
                return_ = string.Format("<result selectedCert=\"{0}\" reason=\"{2}\" locality=\"{3}\">{1}</result><certificate><![CDATA[{4}]]></certificate>", Convert.ToBase64String(signedData), cert.CreateCertificateID(), Util.StringOrEmpty(reason), Util.StringOrEmpty(locality), Convert.ToBase64String(cert.CertificateBinary));
            }

            return return_;
        }

        /// <summary>
        /// Follows the same signing and retry flow as SignAndCreateResponse, but posts a full XML
        /// document through SendSignResponse. It returns null whenever data is null, because
        /// nothing is posted then.
        /// </summary>
        public static HttpWebResponse SignAndSendResponse(FormSignData data, TElX509Certificate cert, bool bCancelled, CertDlg certDlg, IWin32Window owner)
        {
            XmlDocument docResp = CreateResponse("sign", (data == null) ? "" : data.DocID, out XmlElement respRoot);
            if (bCancelled)
            {
                // The certificate is passed only for completeness; SendSignResponse checks
                // bCancelled first, so the posted result is CANCEL.
                return SendSignResponse(data, null, cert, null, null, true, null);
            }

            if (data == null)
            {
                // With null data, SendSignResponse builds a reply but does not post it and returns
                // null.
                return SendSignResponse(null, null, null, null, null, false, null);
            }

            if (cert == null)
            {
                // A null certificate is posted with its own "not selected" result text.
                return SendSignResponse(data, null, null, null, null, false, null);
            }

            byte[] signedData = null;
            CertDlg newCertDlg = null;

            string reason;
            string locality;

            while (true)
            {
                reason = newCertDlg?.Reason;
                locality = newCertDlg?.Locality;

                DialogResult result;

                try
                {
                    GetSignature(data, cert, out signedData, out _, out TSBPublicKeyVerificationResult verificationResult);

                    if (verificationResult == TSBPublicKeyVerificationResult.vrSuccess)
                    {
                        break;
                    }

                    // Yes, No and Cancel lead to the same outcomes as in SignAndCreateResponse.
                    result = Util.ShowMessage(owner, Resources.Error_SignHash_SignatureVerification, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error);
                }
                catch (Exception ex)
                {
                    if (Util.IsProviderException_Cancelled(ex))
                    {
                        Logger.Log("CUS: User CANCELLED certificate selection", Logger.Verbosity.DEFAULT);
                    }
                    else if (Util.IsProviderException_WrongPIN(ex))
                    {
                        Logger.Log("CUS: Wrong PIN", Logger.Verbosity.DEFAULT);
                    }
                    else if (ex is AlgorithmMismatchException)
                    {
                        DialogResult res = Util.InvokeMessageBox(owner, ex.Message, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        string sMessage;

                        if (ex.Message.Contains("key container could not be found."))
                        {
                            sMessage = Resources.Error_FailedToAcquireKeyContext;
                        }
                        else
                        {
                            sMessage = ex.Message;
                        }
                        DialogResult res = Util.InvokeDetailedMessage(owner, string.Format(Resources.Error_SignHash_Exception, sMessage), Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error, bVerticalScrollBar: false);
                    }
                    // Any exception, including a provider cancel or a wrong PIN, is answered by
                    // posting a cancel result.
                    result = DialogResult.Cancel;
                }
                if (result == DialogResult.Yes)
                {
                    if (newCertDlg == null)
                    {
                        // The caller's dialog is reused when given; otherwise one ChooseCert
                        // dialog is created and kept for every later retry.
                        newCertDlg = certDlg ?? new CertDlg(CertDlgOptions.DialogConfiguration.ChooseCert);
                        newCertDlg.ShowInTaskbar = true;
                    }
                    if (newCertDlg.ShowDialog(owner) == DialogResult.OK)
                    {
                        cert = newCertDlg.selectedCert;
                        continue;
                    }

                    // A dismissed certificate dialog is posted as a cancellation, just like the
                    // Cancel button.
                    return SendSignResponse(data, null, cert, null, null, true, null);
                }
                if (result == DialogResult.No)
                {
                    // The unverified signature is kept and sent as a normal OK result.
                    break;
                }

                if (result == DialogResult.Cancel)
                {
                    return SendSignResponse(data, null, cert, null, null, true, null);
                }
            }

            #region Log signature in the history
            // Unlike SignAndCreateResponse, the history record is written here only when a
            // signature was actually produced.
            if (signedData != null && RegistrySettings.LogSignaturesHistory)
            {
                var signedDoc = new SignRecord()
                {
                    DocumentInput = "[non-paper]",
                    SigningTime = DateTime.Now
                };

                if (cert != null)
                {
                    signedDoc.SigningCertSubjectCN = cert.SubjectName.CommonName;
                    signedDoc.SigningCertSerial = BitConverter.ToString(cert.SerialNumber);
                    signedDoc.SigningCertID = cert.CreateCertificateID();

                }
                signedDoc.Save();
            }
            #endregion

            // reason and locality come from the last re-pick dialog; they are null if no dialog
            // was shown, and then their attributes are omitted.
            return SendSignResponse(data, signedData, cert, reason, locality, false, null);
        }

        /// <summary>
        /// The checks run in this order: cancellation, missing data, missing certificate, missing
        /// signature, success. A document is built in every case, but it is posted only when data
        /// is non-null.
        /// </summary>
        public static HttpWebResponse SendSignResponse(FormSignData data, byte[] signedData, TElX509Certificate cert, string reason, string locality, bool bCancelled, string error)
        {
            string docID;
            if (data != null)
            {
                docID = data.DocID;
            }
            else
            {
                // An empty DocID is used when there is no data, so CreateResponse still receives a
                // string.
                docID = "";
            }

            XmlDocument docResp = CreateResponse("sign", docID, out XmlElement respRoot);
            if (bCancelled)
            {
                SetRespResult(respRoot, AppResponseResult.CANCEL);
            }
            else if (data == null)
            {
                SetRespResult(respRoot, "Not selected!");
            }
            else if (cert == null)
            {
                SetRespResult(respRoot, "Not selected 2!");
            }
            else
            {
                string sCert = Convert.ToBase64String(cert.CertificateBinary);

                if (signedData == null || string.IsNullOrEmpty(sCert))
                {
                    SetRespResult(respRoot, "Not selected3 ! " + sCert == null ? "true" : "false" + cert.CertificateBinary == null ? "true" : "false");
                }
                else
                {
                    SetRespResult(respRoot, AppResponseResult.OK);

                    // On success, the result element carries the Base64 signature. A separate
                    // certificate element carries the Base64 certificate as text, with the
                    // certificate ID in selectedCert.
                    XmlElement el = docResp.CreateElement("result");
                    el.InnerText = Convert.ToBase64String(signedData);

                    respRoot.AppendChild(el);

                    XmlElement certEl = docResp.CreateElement("certificate");
                    certEl.SetAttribute("selectedCert", cert.CreateCertificateID());
                    // reason and locality appear only when non-null, whereas CreateSignResponse
                    // always writes them, using empty strings.
                    if (reason != null)
                    {
                        certEl.SetAttribute("reason", reason);
                    }
                    if (locality != null)
                    {
                        certEl.SetAttribute("locality", locality);
                    }
                    certEl.InnerText = sCert;

                    XmlNode xmlNodeResult = respRoot.AppendChild(certEl);
                }
            }

            return data == null ? null : PostXmlDocument(data.BaseUrl + data.RespUrl, docResp);
        }

        /// <summary>
        /// data must not be null, because its auth field is read first. The log line shows the
        /// username but never the password.
        /// </summary>
        public static WebResponse SendClientData(FormSendData data, string token, bool useWinInet = false)
        {
            if (data.auth == AuthMethod.none)
            {
                Logger.Log("CUS:SendData_Client: Trying to send request without HTTP authentication!", Logger.Verbosity.DEFAULT);
            }
            else
            {
                Logger.Log("CUS:SendData_Client: Trying HTTP authentication of type: '" + data.auth.ToString() + "' using username: '" + data.AuthUsername + "'", Logger.Verbosity.DEFAULT);
            }

            // The Base64 body is decoded here, so malformed input throws FormatException. The NTLM
            // flag is true only for AuthMethod.NTLM. The client certificate argument is null when
            // no AuthCertificate is set, and the WinInet choice is passed through unchanged.
            var result = HttpData.PostData_Ex("appSend", data.sUrl, Convert.FromBase64String(data.sBase64in), data.sHeadersIn, data.Cookies, data.AuthUsername, data.AuthPassword, data.auth == AuthMethod.NTLM, data?.AuthCertificate?.ToX509Certificate2(true), token, useWinInet: useWinInet);

            return result;
        }

        /// <summary>
        /// Cancellation takes precedence over null data. On success, the return code, the
        /// CDATA-wrapped response headers and the Base64 output are inserted as they are.
        /// </summary>
        public static string CreateClientResponse(FormSendData data, bool bCanceled = false)
        {
            string ret = null;

            if (bCanceled)
            {
                ret = "<result>CANCEL</result><data></data>";
            }
            else if (data == null)
            {
                ret = "<result>Not selected!</result><data></data>";
            }
            else
            {
                ret = string.Format("<result>{0}</result><headers><![CDATA[{1}]]></headers><data>{2}</data>", data.nRetCode, data.sHeadersOut, data.OutputBase64);
            }

            return ret;
        }

        /// <summary>
        /// The outcome is written twice, on the document root and on the clientSend child element,
        /// so a reader of either one sees the same result.
        /// </summary>
        public static HttpWebResponse SendClientResponse(FormSendData data, bool bCanceled = false)
        {
            string docID;
            if (data != null)
            {
                docID = data.DocID;
            }
            else
            {
                docID = "";
            }

            XmlDocument docResp = CreateResponse("clientSend", docID, out XmlElement respRoot);

            XmlElement el = docResp.CreateElement("clientSend");

            if (bCanceled)
            {
                SetRespResult(respRoot, AppResponseResult.CANCEL);
                SetRespResult(el, AppResponseResult.CANCEL);
            }
            else if (data == null)
            {
                SetRespResult(respRoot, AppResponseResult.ERROR);
                SetRespResult(el, AppResponseResult.ERROR);
            }
            else
            {
                SetRespResult(respRoot, AppResponseResult.OK);
                SetRespResult(el, AppResponseResult.OK);
                el.InnerText = data.OutputBase64;
            }

            // returnCode and headers are empty strings unless the call succeeded; for example, an
            // nRetCode of 200 becomes returnCode="200".
            el.SetAttribute("reqID", docID);
            el.SetAttribute("returnCode", (bCanceled || data == null) ? "" : Convert.ToString(data.nRetCode));
            el.SetAttribute("headers", (bCanceled || data == null) ? "" : data.sHeadersOut);

            XmlNode xmlNodeResult = respRoot.AppendChild(el);

            // Null data produces no post and a null return, although the document was built.
            return data == null ? null : PostXmlDocument(data.BaseUrl + data.RespUrl, docResp);
        }

        /// <summary>
        /// An empty signature field ID takes precedence over coordinates; a whitespace-only ID
        /// counts as absent.
        /// </summary>
        public static string CreatePdfAreaResponse(FormGetAreaData data)
        {
            Logger.Log("CUS:CreatePdfAreaResponse()", Logger.Verbosity.DEFAULT);
            string response;
            if (data == null || data.Result == CUSResult.ERROR)
            {
                Logger.Log("data is null or result is ERROR", Logger.Verbosity.DEFAULT);
                response = "<result>ERROR</result>";
            }
            else if (data.Result == CUSResult.CANCEL)
            {
                Logger.Log("result is CANCEL", Logger.Verbosity.DEFAULT);
                response = "<result>ERROR</result>";
            }
            else if (data.Result == CUSResult.OK)
            {
                if (!string.IsNullOrWhiteSpace(data.EmptySignatureFieldId))
                {
                    response = "<emptySignatureFieldId>" + data.EmptySignatureFieldId + "</emptySignatureFieldId>";
                }
                else
                {
                    // For example, Page 2 with X1 50, Y1 60, X2 200, Y2 120 gives <area
                    // page="2"><x1>50</x1><y1>60</y1><x2>200</x2><y2>120</y2></area> followed by
                    // an OK result.
                    response = string.Format("<area page=\"{0}\"><x1>{1}</x1><y1>{2}</y1><x2>{3}</x2><y2>{4}</y2></area><result>OK</result>", data.Page, data.X1, data.Y1, data.X2, data.Y2);
                }
            }
            else
            {
                response = "<result>ERROR: " + data.Result + "</error>";
            }
            // The full fragment is logged before it is returned.
            Logger.Log(response, Logger.Verbosity.DEFAULT);
            return response;
        }

        /// <summary>
        /// The reply uses the "sign" response type, with a signatureField child that repeats the
        /// root's result.
        /// </summary>
        public static HttpWebResponse SendGetAreaResponse(FormGetAreaData data)
        {
            Logger.Log("CUS:SendGetAreaResponse()", Logger.Verbosity.DEFAULT);
            XmlDocument docResp = CreateResponse("sign", (data == null) ? "" : data.DocID, out XmlElement respRoot);
            XmlElement output = docResp.CreateElement("signatureField");
            if (data == null || data.Result == CUSResult.ERROR)
            {
                Logger.Log("data is null or result is ERROR", Logger.Verbosity.DEFAULT);
                SetRespResult(respRoot, AppResponseResult.ERROR);
                SetRespResult(output, AppResponseResult.ERROR);
            }
            else if (data.Result == CUSResult.CANCEL)
            {
                Logger.Log("result is CANCEL", Logger.Verbosity.DEFAULT);
                SetRespResult(respRoot, AppResponseResult.CANCEL);
                SetRespResult(output, AppResponseResult.CANCEL);
            }
            else
            {
                SetRespResult(respRoot, AppResponseResult.OK);
                SetRespResult(output, AppResponseResult.OK);

                XmlElement position = docResp.CreateElement("position");
                if (!string.IsNullOrWhiteSpace(data.EmptySignatureFieldId))
                {
                    Logger.Log("result is emptySignatureFieldId = " + data.EmptySignatureFieldId, Logger.Verbosity.DEFAULT);
                    position.SetAttribute("emptySignatureFieldId", data.EmptySignatureFieldId);
                }
                else
                {
                    Logger.Log(string.Format("page = {0}, x1={1}, y1={2}, x1={3}, y1={4}", data.Page, data.X1, data.Y1, data.X2, data.Y2), Logger.Verbosity.DEFAULT);
                    // The area is packed into one semicolon-separated attribute; the example above
                    // becomes "2;50;60;200;120".
                    position.SetAttribute("area", string.Format("{0};{1};{2};{3};{4}", data.Page, data.X1, data.Y1, data.X2, data.Y2));
                }
                output.AppendChild(position);
            }

            // The signatureField element is appended in every case; a position child is present
            // only on success.
            XmlNode xmlNodeResult = respRoot.AppendChild(output);

            return data == null ? null : PostXmlDocument(data.BaseUrl + data.RespUrl, docResp);
        }

        public static string CreateAnonymizeResponse(FormAnonymizeData data)
        {
            Logger.Log("CUS:CreateAnonymizeResponse()", Logger.Verbosity.DEFAULT);
            // The selected attribute is the CUSResult name in lower case, for example "ok"; null
            // data gives <result selected="error"></result>.
            string response = "<result selected=\"" + (data == null ? CUSResult.ERROR : data.Result).ToString().ToLower() + "\">";
            if (data != null && data.Output != null)
            {
                if (data.Result == CUSResult.OK)
                {
                    // Output is included only when the result is OK and Output is non-null; any
                    // other combination leaves the element empty.
                    response += Convert.ToBase64String(data.Output);
                }
            }

            response += "</result>";
            return response;
        }

        public static HttpWebResponse SendAnonymizeResponse(FormAnonymizeData data)
        {
            Logger.Log("CUS:SendAnonymizeResponse()", Logger.Verbosity.DEFAULT);
            XmlDocument docResp = CreateResponse("anonymize", (data == null) ? "" : data.DocID, out XmlElement respRoot);
            XmlElement output = docResp.CreateElement("output");
            // A null Output counts as an error even when Result is OK, so a successful reply
            // always carries data.
            if (data == null || data.Output == null || data.Result == CUSResult.ERROR)
            {
                Logger.Log("data is null or result is ERROR", Logger.Verbosity.DEFAULT);
                SetRespResult(respRoot, AppResponseResult.ERROR);
            }
            else if (data.Result == CUSResult.CANCEL)
            {
                Logger.Log("result is CANCEL", Logger.Verbosity.DEFAULT);
                SetRespResult(respRoot, AppResponseResult.CANCEL);
            }
            else
            {
                SetRespResult(respRoot, AppResponseResult.OK);
                XmlNode node = output.AppendChild(docResp.CreateTextNode(Convert.ToBase64String(data.Output)));
            }

            // The output element is always appended; its text is filled only on success.
            XmlNode xmlNodeResult = respRoot.AppendChild(output);
            return data == null ? null : PostXmlDocument(data.BaseUrl + data.RespUrl, docResp);
        }

        /// <summary>
        /// Null data is logged and returns null without posting. Otherwise the result is always OK,
        /// and the list element carries the requested format.
        /// </summary>
        public static HttpWebResponse SendListCertsResponse(FormListCertsData data)
        {
            Logger.Log("CUS:SendListCertsResponse()", Logger.Verbosity.DEFAULT);
            if (data == null)
            {
                Logger.Log("CUS:SendListCertsResponse: data is null", Logger.Verbosity.DEFAULT);
                return null;
            }
            XmlDocument docResp = CreateResponse("listCerts", (data == null) ? "" : data.DocID, out XmlElement respRoot);

            SetRespResult(respRoot, AppResponseResult.OK);

            XmlElement output = docResp.CreateElement("list");
            output.SetAttribute("format", data.Format);

            // The format is compared with EqualsIgnoreCase; only JSON gets a text body, and any
            // other format leaves the list element empty apart from its format attribute.
            if ("JSON".EqualsIgnoreCase(data.Format))
            {
                XmlNode node = output.AppendChild(docResp.CreateTextNode(data.GetJSONString()));
            }

            XmlNode xmlNodeResult = respRoot.AppendChild(output);
            return PostXmlDocument(data.BaseUrl + data.RespUrl, docResp);
        }

        /// <summary>
        /// data must not be null. Returns null for any format other than JSON; the JSON string is
        /// wrapped in a CDATA section.
        /// </summary>
        public static string CreateListCertsResponse(FormListCertsData data)
        {
            string ret = null;
            if ("JSON".EqualsIgnoreCase(data.Format))
            {
                ret = "<list format=\"JSON\"><![CDATA[" + data.GetJSONString() + "]]></list>";
            }

            return ret;
        }
    }
}
