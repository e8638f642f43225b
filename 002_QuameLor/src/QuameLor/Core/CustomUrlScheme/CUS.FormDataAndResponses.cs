/// \file
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core.CustomUrlScheme
{
    //Class for executing methods from custom URL scheme invokes
    public partial class CUS
    {
        #region Form data reader services

        /// <summary>
        /// Returns FormSendData initialized from command XML element
        /// </summary>
        private static FormSendData GetFormSendData(XmlElement node, Uri uri)
        {
            if (node == null)
            {
                Logger.Log("FormSendData is empty", Logger.Verbosity.DEFAULT);
                return null;
            }
            FormSendData data = new FormSendData(selectorData, uri) {
                sUrl = node.GetAttribute("url"),
                sHeadersIn = node.GetAttribute("headers"),
                sMethod = node.GetAttribute("method")
            };
            // Only URLs that start with the HTTP scheme prefix and end in "/ws/" are checked for
            // redirection. Any other URL is kept exactly as given, and only the auth attribute and
            // payload are applied to it.
            if ((data.sUrl.StartsWith(AppUriScheme.UriSchemeHTTP)) && (data.sUrl.EndsWith(("/ws/"))))
            {
                Logger.Indent();
                Logger.Log("Detected WS port in URL: " + data.sUrl, Logger.Verbosity.DEFAULT);
                // Removing the scheme prefix and "/ws/" leaves host and port. For example, the
                // prefix followed by "localhost:7375/ws/" becomes "localhost:7375", which matches
                // regardless of case. Any other host counts as a third-party service and keeps its
                // URL.
                if (data.sUrl.Replace(AppUriScheme.UriSchemeHTTP, string.Empty).Replace(("/ws/"), string.Empty).Equals("localhost:7375", StringComparison.OrdinalIgnoreCase))
                {
                    Logger.Log("URL is local signing service", Logger.Verbosity.DEFAULT);
                    // The replacement endpoint depends on the current user. Either of the two
                    // personal login types with a non-empty user name gets the default TSA URL. A
                    // company login gets a URL derived from its stored address. Every other
                    // logged-in case gets the fixed fallback address.
                    if (Common.UserData != null)
                    {
                        if ((Common.UserData.Type == CurrentUserData.LoginType.Login602ID) && (!string.IsNullOrEmpty(Common.UserData.UserName)))
                        {
                            data.sUrl = Util.GetDefaultTSAURL();
                            Logger.Log("Switched to central service: " + data.sUrl, Logger.Verbosity.DEFAULT);
                        }
                        else if ((Common.UserData.Type == CurrentUserData.LoginType.LoginSofa) && (!string.IsNullOrEmpty(Common.UserData.UserName)))
                        {
                            data.sUrl = Util.GetDefaultTSAURL();
                            Logger.Log("Switched to SOFA service: " + data.sUrl, Logger.Verbosity.DEFAULT);
                        }
                        else if (Common.UserData.Type == CurrentUserData.LoginType.LoginCompany)
                        {
                            // The company branch does not look at the user name. Its target comes
                            // only from the stored user URL, passed through TranslateWSToTSA.
                            data.sUrl = Util.TranslateWSToTSA(Common.UserData.URL);
                            Logger.Log("Switched to company service: " + data.sUrl, Logger.Verbosity.DEFAULT);
                        }
                        else
                        {
                            data.sUrl = "https://timestamp.example/ws/";
                            Logger.Log("Switched to fallback service: " + data.sUrl, Logger.Verbosity.DEFAULT);
                        }
                        // Credentials are copied from the current user after every logged-in
                        // branch, the fallback included. The password is turned into text with
                        // ToString, and any authentication certificate is cleared.
                        data.AuthUsername = Common.UserData?.UserName;
                        data.AuthPassword = Common.UserData?.Password?.ToString();
                        data.AuthCertificate = null;
                    }
                    else
                    {
                        // With no user data, only the URL changes. No credentials are set, and the
                        // certificate field is left as the constructor made it.
                        data.sUrl = "https://timestamp.example/ws/";
                        Logger.Log("Switched to fallback service, not logged in: " + data.sUrl, Logger.Verbosity.DEFAULT);
                    }
                }
                else
                {
                    Logger.Log("URL is 3rd party service", Logger.Verbosity.DEFAULT);
                }
                Logger.Unindent();
            }
            // The optional auth attribute overrides the authentication method. Matching is
            // case-insensitive under the current culture. An unrecognised value is only logged, so
            // the method set by the FormSendData constructor stays in place.
            var method = node.GetAttribute("auth");
            if (!string.IsNullOrEmpty(method))
            {
                if (method.Equals("basic", StringComparison.CurrentCultureIgnoreCase))
                {
                    data.auth = AuthMethod.BASIC;
                    Logger.Log("Changed authentication method to BASIC", Logger.Verbosity.DEFAULT);
                }
                else if (method.Equals("cert", StringComparison.CurrentCultureIgnoreCase))
                {
                    data.auth = AuthMethod.CERT;
                    Logger.Log("Changed authentication method to CERT", Logger.Verbosity.DEFAULT);
                }
                else if (method.Equals("sms", StringComparison.CurrentCultureIgnoreCase))
                {
                    data.auth = AuthMethod.SMS;
                    Logger.Log("Changed authentication method to SMS", Logger.Verbosity.DEFAULT);
                }
                else if (method.Equals("token", StringComparison.CurrentCultureIgnoreCase))
                {
                    data.auth = AuthMethod.TOKEN;
                    Logger.Log("Changed authentication method to TOKEN", Logger.Verbosity.DEFAULT);
                }
                else if (method.Equals("ntlm", StringComparison.CurrentCultureIgnoreCase))
                {
                    data.auth = AuthMethod.NTLM;
                    Logger.Log("Changed authentication method to NTLM", Logger.Verbosity.DEFAULT);
                }
                else if (method.Equals("mep", StringComparison.CurrentCultureIgnoreCase))
                {
                    data.auth = AuthMethod.MEP;
                    // The MEP branch writes only to the debug log, while every other branch logs
                    // at default verbosity.
                    Logger.DebugLog("Changed authentication method to MEP");
                }
                else
                {
                    Logger.Log("Invalid URL custom authentication method: " + method, Logger.Verbosity.DEFAULT);
                }
            }
            // The element's whole text content is stored as the base64 payload. It is read last
            // and is not decoded or validated here.
            data.sBase64in = node.InnerText;
            return data;
        }

        /// <summary>
        /// Returns FormSignData initialized from command XML element
        /// </summary>
        private static FormSignData GetFormSignData(XmlElement node, Uri uri)
        {
            // The four readers below share one pattern: a null element yields null. Otherwise the
            // whole element goes, together with the shared selectorData and the invoking URI, to
            // the type's constructor, which reads the element itself.
            if (node == null)
                return null;
            return new FormSignData(selectorData, uri, node);
        }

        /// <summary>
        /// Returns FormGetAreaData initialized from command XML element
        /// </summary>
        private static FormGetAreaData GetFormGetAreaData(XmlElement node, Uri uri)
        {
            if (node == null)
                return null;
            return new FormGetAreaData(selectorData, uri, node);
        }

        /// <summary>
        /// Returns FormAnonymizeData initialized from command XML element
        /// </summary>
        private static FormAnonymizeData GetFormAnonymizeData(XmlElement node, Uri uri)
        {
            if (node == null)
                return null;
            return new FormAnonymizeData(selectorData, uri, node);
        }


        /// <summary>
        /// Returns FormListCertsData initialized from command XML element
        /// </summary>
        private static FormListCertsData GetFormListCertsData(XmlElement node, Uri uri)
        {
            if (node == null)
                return null;
            return new FormListCertsData(selectorData, uri, node);
        }

        #endregion

        #region XML document services

        /// <summary>
        /// Creates an element with the app-response base prefix in the app-response namespace. A
        /// null or empty value adds no text node, so such an element serialises as empty.
        /// </summary>
        private static XmlElement CreateAppRespElement(XmlDocument ownerDoc, string elementName, string elementValue = null)
        {
            XmlElement respElement = ownerDoc.CreateElement(AppUriScheme.ElementAppRespBase, elementName, AppUriScheme.XmlNamespaceAppRespBase);
            if (!string.IsNullOrEmpty(elementValue))
                respElement.InnerText = elementValue;
            return respElement;
        }

        /// <summary>
        /// Builds the response skeleton and hands back, through respElement, the innermost block
        /// element. Callers append their content and status to that block and then post the whole
        /// document. The nesting is declaration, then root, then a request element named by
        /// elementName, then a general element, then a general head carrying result OK and the
        /// document id, then the result element, then the block. A null docID is written as "1".
        /// </summary>
        private static XmlDocument CreateAppRespDoc(string elementName, string docID, out XmlElement respElement)
        {
            
            XmlDocument respDoc = new XmlDocument();
            respDoc.AppendChild(respDoc.CreateXmlDeclaration(QuameLor.Core.xml.XmlConstants.VERSIONNUMBER, QuameLor.Core.xml.XmlConstants.ENCODING, null));
            XmlElement response = CreateAppRespElement(respDoc, AppUriScheme.ElementAppResponse);
            response.SetAttribute(AppUriScheme.AttributeAppRespVersion, AppUriScheme.AppRespVersion);
            response.SetAttribute(AppUriScheme.AttributeAppRespGenerated, AppUriScheme.AppRespGenerated);
            XmlElement root = CreateAppRespElement(respDoc, AppUriScheme.ElementAppRespRoot);
            XmlElement respRequest = respDoc.CreateElement(elementName);
            // The request element and the general head are both marked OK up front. Senders record
            // the real outcome only on the block through AddAppRespBlockResultStatus, so these two
            // attributes stay OK even for a cancel or an error.
            respRequest.SetAttribute(AppUriScheme.AttributeAppRespResult, AppUriScheme.DescriptionAppRespResultOK);
            XmlElement respHead = respDoc.CreateElement(AppUriScheme.ElementAppRespGeneral);
            XmlElement generalHead = respDoc.CreateElement(AppUriScheme.ElementAppRespGeneral);
            generalHead.SetAttribute(AppUriScheme.AttributeAppRespResult, AppUriScheme.DescriptionAppRespResultOK);
            generalHead.SetAttribute(AppUriScheme.AttributeAppRespDocId, docID ?? "1");
            XmlElement respResult = respDoc.CreateElement(AppUriScheme.ElementAppRespResult);
            respElement = respDoc.CreateElement(AppUriScheme.ElementAppRespBlock);
            // Children are linked from the inside out. The root is appended to the document last,
            // after the XML declaration. An XmlDocument accepts only one element child, so the
            // root must be the single top-level element.
            XmlNode dummyNode1 = respResult.AppendChild(respElement);
            XmlNode dummyNode2 = generalHead.AppendChild(respResult);
            XmlNode dummyNode3 = respHead.AppendChild(generalHead);
            XmlNode dummyNode4 = respRequest.AppendChild(respHead);
            XmlNode dummyNode5 = root.AppendChild(respRequest);
            XmlNode dummyNode6 = respDoc.AppendChild(root);
            return respDoc;
        }

        #endregion

        #region XML document generation


        /// <summary>
        /// Wraps the given text in bracketed general tags. The text is inserted as is, without
        /// escaping.
        /// </summary>
        public static string CreateGeneralErrorResponse(string errInfo)
        {
            return @"[APP-RESP-GENERAL]" + errInfo + @"[/APP-RESP-GENERAL]";
        }

        /// <summary>
        /// Returns the image file as base64 text. It returns null when the path is empty, the file
        /// does not exist, or reading or resizing throws. Exceptions are logged here and never
        /// passed to the caller.
        /// </summary>
        private static string GetSignImage(string sImageFileName)
        {
            string signImg = null;

            Logger.Log(@"Reading sign image file: " + sImageFileName + @" ...", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                if (string.IsNullOrEmpty(sImageFileName))
                {
                    Logger.Log(@"The required 'imgPath' input is missing", Logger.Verbosity.DEFAULT);
                }
                else if (!File.Exists(sImageFileName))
                {
                    Logger.Log(@"The specified file does not exist", Logger.Verbosity.DEFAULT);
                }
                else
                {
                    FileInfo info = new FileInfo(sImageFileName);
                    // Files over 102400 bytes are scaled down by a whole-number factor based on
                    // file size, not pixel count. For example, a 250000-byte file gives ceil(2.44)
                    // = 3, so a 900x600 image becomes 300x200. The re-encoded size is not checked
                    // again.
                    if (info.Length > 102400)
                    {
                        Logger.Log(@"The specified file is large: " + info.Length + @"Bytes (over " + 102400 + @"Bytes), resizing ...", Logger.Verbosity.DEFAULT);
                        using (var img = Image.FromFile(sImageFileName))
                        {
                            // Casting the divisor to double keeps the fraction, so Ceiling can
                            // round up. Integer division would truncate instead, and a file just
                            // over the limit would get a factor of 1.
                            double ratio = Math.Ceiling(info.Length / (double)102400);
                            int cx = (int)(img.Width / ratio);
                            int cy = (int)(img.Height / ratio);
                            Logger.Log(@"Resized to scale " + cx + @":" + cy, Logger.Verbosity.DEFAULT);
                            using (var newImg = new Bitmap(img, new Size(cx, cy)))
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    // The bitmap is saved in the source image's RawFormat while
                                    // img is still open inside its using block. Reading RawFormat
                                    // after disposal would not work.
                                    newImg.Save(ms, img.RawFormat);
                                    signImg = Convert.ToBase64String(ms.ToArray());
                                }
                            }
                        }
                    }
                    else
                    {
                        Logger.Log(@"The specified file is acceptable, using it as is", Logger.Verbosity.DEFAULT);
                        signImg = Convert.ToBase64String(File.ReadAllBytes(sImageFileName));
                    }
                }
                return signImg;
            }
            catch (Exception ex)
            {
                Logger.Log(@"" + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
            finally
            {
                // The finally block runs on success, on the early null results and after an
                // exception, so the log indent opened above is always closed.
                Logger.Unindent();
                Logger.Log(@"Done reading", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Builds the choose-cert reply as a string. Null data always produces an error string,
        /// whatever bCanceled is. When the call is not canceled, cert is dereferenced, so it must
        /// be non-null in that case.
        /// </summary>
        public static string CreateChooseCertResponse(FormChooseCertData data, SBX509.TElX509Certificate cert, bool bCanceled = false, string reason = null, string location = null, string signImgFile = null)
        {
            if (data == null)
            {
                Logger.Log(@"ChooseCertData is empty, using dummy output", Logger.Verbosity.DEFAULT);
                return @"<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""E"">Internal error</APP-RESP-RESULT></APP-RESP-GENERAL>";
            }
            string xmlOut;
            if (bCanceled)
            {
                xmlOut = @"<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""CANCEL"">Action cancelled by user</APP-RESP-RESULT></APP-RESP-GENERAL>";
            }
            else
            {
                xmlOut = @"<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""OK"">OK</APP-RESP-RESULT></APP-RESP-GENERAL>";
                // An angle-bracket general OK block is followed by a bracketed choose-cert
                // element. Its attributes hold the certificate ID, the reason and location
                // (written as empty strings when null), and the base64 of the certificate binary.
                // All values are inserted unescaped.
                xmlOut += string.Format(@"[APP-RESP-CHOOSE-CERT APP-RESP-RESULT=""OK"" ID=""{0}"" REASON=""{1}"" LOCATION=""{2}"" BASE64CERT=""{3}"">", cert.CreateCertificateID(), Util.StringOrEmpty(reason), Util.StringOrEmpty(location), Convert.ToBase64String(cert.CertificateBinary));
                if (!string.IsNullOrEmpty(signImgFile))
                {
                    // If the sign image cannot be prepared, the failure is only logged. The image
                    // element is left out and the result stays OK.
                    var img = GetSignImage(signImgFile);
                    if (!string.IsNullOrEmpty(img))
                    {
                        xmlOut += @"[APP-RESP-CHOOSE-CERT-SIGN-IMAGE]" + img + @"[/APP-RESP-CHOOSE-CERT-SIGN-IMAGE]";
                    }
                    else
                    {
                        Logger.Log(@"Failed to prepare sign image, ignoring", Logger.Verbosity.DEFAULT);
                    }
                }
                xmlOut += @"[/APP-RESP-CHOOSE-CERT]";
            }
            return xmlOut;
        }

        /// <summary>
        /// XML counterpart of CreateChooseCertResponse. It builds the response document, posts it
        /// to BaseUrl plus RespUrl through SendDocument, and returns that HTTP response. Null data
        /// returns null and sends nothing.
        /// </summary>
        public static HttpWebResponse SendChooseCertResponse(FormChooseCertData data, SBX509.TElX509Certificate cert, bool bCanceled = false, string reason = null, string location = null, string signImgFile = null)
        {
            if (data == null)
            {
                Logger.Log(@"ChooseCertData is empty, using dummy output", Logger.Verbosity.DEFAULT);
                return null;
            }
            XmlDocument xmlDoc;
            XmlElement elemBlock;

            xmlDoc = CreateAppRespDoc(AppUriScheme.ElementAppRespChooseCert, data.DocID, out elemBlock);

            // The block status is added before any content. On cancel it is the only thing added,
            // and cert is not touched.
            AddAppRespBlockResultStatus(elemBlock, (bCanceled ? AppResponseResult.CANCEL : AppResponseResult.OK));

            if (!bCanceled)
            {
                XmlElement chooseCert = xmlDoc.CreateElement(AppUriScheme.ElementAppRespChooseCertBlock);
                chooseCert.SetAttribute(AppUriScheme.AttributeAppRespChooseCertId, cert.CreateCertificateID());
                // Reason and location attributes are omitted when null but written when empty. The
                // string variant writes empty attributes in both cases.
                if (reason != null)
                {
                    chooseCert.SetAttribute(AppUriScheme.AttributeAppRespChooseCertReason, reason);
                }
                if (location != null)
                {
                    chooseCert.SetAttribute(AppUriScheme.AttributeAppRespChooseCertLocation, location);
                }
                chooseCert.InnerText = Convert.ToBase64String(cert.CertificateBinary);
                XmlNode dummyNode = elemBlock.AppendChild(chooseCert);
                if (!string.IsNullOrEmpty(signImgFile))
                {
                    var img = GetSignImage(signImgFile);
                    if (!string.IsNullOrEmpty(img))
                    {
                        XmlElement chooseCertSignImage = xmlDoc.CreateElement(AppUriScheme.ElementAppRespChooseCertSignImage);
                        chooseCertSignImage.InnerText = img;
                        // The sign image is appended to the block as a sibling of the choose-cert
                        // element, not inside it.
                        elemBlock.AppendChild(chooseCertSignImage);
                    }
                    else
                    {
                        Logger.Log(@"Failed to prepare sign image, ignoring", Logger.Verbosity.DEFAULT);
                    }
                }
            }
            return SendDocument(data.BaseUrl + data.RespUrl, xmlDoc, null);
        }

        /// <summary>
        /// Cancel is checked first, so a canceled call never checks the file. An empty path or a
        /// missing file gives the error string. Otherwise the name defaults to the one extracted
        /// from the path, and the whole file is read into memory and base64-encoded.
        /// </summary>
        public static string CreateAttachmentResponse(string filePath, string name = null, bool bCanceled = false)
        {
            string xmlOut = "";
            if (bCanceled)
            {
                Logger.Log(@"Attachment input was cancelled", Logger.Verbosity.DEFAULT);
                xmlOut = @"<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""CANCEL"">Action cancelled by user</APP-RESP-RESULT></APP-RESP-GENERAL>";
            }
            else if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                Logger.Log(@"File not found", Logger.Verbosity.DEFAULT);
                xmlOut = @"<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""E"">Internal error</APP-RESP-RESULT></APP-RESP-GENERAL>";
            }
            else
            {
                xmlOut = string.Format(@"[APP-RESP-ATTACHMENT name=""{0}"" base64=""{1}""/]", name ?? Util.ExtractFileName(filePath, true), Convert.ToBase64String(File.ReadAllBytes(filePath)));
            }
            return xmlOut;
        }

        /// <summary>
        /// data is dereferenced at once, so it must not be null. Cancel is checked before the file.
        /// File.Exists returns false for a null path, so that case takes the not-found branch.
        /// </summary>
        public static HttpWebResponse SendAttachmentResponse(FormAttachData data, String filePath, string name = null, bool bCanceled = false)
        {
            XmlDocument xmlDoc;
            XmlElement elemBlock;

            xmlDoc = CreateAppRespDoc(AppUriScheme.ElementAppRespAttachment, data.DocID, out elemBlock);

            if (bCanceled) {
                AddAppRespBlockResultStatus(elemBlock, AppResponseResult.CANCEL);
            }
            else if (!File.Exists(filePath))
            {
                AddAppRespBlockResultStatus(elemBlock, @"Internal error: Specified file not found");
            }
            else
            {
                try
                {
                    // Any exception while reading or building the element is caught. Its message
                    // becomes the block status, so the document is still sent, carrying an error
                    // instead of content.
                    String b64 = Convert.ToBase64String(File.ReadAllBytes(filePath));
                    XmlElement attachment = xmlDoc.CreateElement(AppUriScheme.ElementAppRespAttachmentBlock);
                    attachment.SetAttribute(AppUriScheme.AttributeAppRespAttachmentName, name ?? Util.ExtractFileName(filePath, true));
                    attachment.InnerText = b64;
                    elemBlock.AppendChild(attachment);
                    // The OK status is added after the attachment element, so in a successful
                    // block the attachment comes before the status. The cancel and error branches
                    // add only a status.
                    AddAppRespBlockResultStatus(elemBlock, AppResponseResult.OK);
                }
                catch (Exception ex)
                {
                    Logger.Log(@"Failed to load file: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                    AddAppRespBlockResultStatus(elemBlock, ex.Message);
                }
            }
            return (SendDocument(data.BaseUrl + data.RespUrl, xmlDoc, null));
        }

        /// <summary>
        /// Cancel is checked before the null request, so a canceled call with no request still
        /// reports CANCEL rather than an error.
        /// </summary>
        public static string CreateCertRequestResponse(FormCertRequest req, bool bCancelled = false)
        {
            if (bCancelled)
            {
                return @"<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""CANCEL"">Action cancelled by user</APP-RESP-RESULT></APP-RESP-GENERAL>";
            }
            else if (req == null)
            {
                return @"<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""E"">Internal error</APP-RESP-RESULT></APP-RESP-GENERAL>";
            }
            else
            {
                string xmlOut;
                // A null or empty base64 request counts as failure and is reported as an internal
                // error. Otherwise the encoded request is wrapped in KEYREQ inside the bracketed
                // create-cert element.
                string p10b64 = req.GetRequestInBase64();
                if (string.IsNullOrEmpty(p10b64))
                {
                    xmlOut = @"<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""E"">Internal error</APP-RESP-RESULT></APP-RESP-GENERAL>";
                }
                else
                {
                    xmlOut = @"[APP-RESP-CREATE-CERT][KEYREQ]" + p10b64 + @"[/KEYREQ][/APP-RESP-CREATE-CERT]";
                }
                return xmlOut;
            }
        }

        /// <summary>
        /// Two statuses are written. The block gets the overall result, with descriptive text on
        /// failure, and the data element gets its own OK, CANCEL or ERROR. data is dereferenced
        /// first, so it must not be null.
        /// </summary>
        public static HttpWebResponse SendCreateCertResponse(FormCertRequestData data, FormCertRequest req, bool bCanceled = false)
        {
            XmlDocument xmlDoc;
            XmlElement elemBlock;

            xmlDoc = CreateAppRespDoc(AppUriScheme.ElementAppRespCreateCert, data.DocID, out elemBlock);

            XmlElement elemData = xmlDoc.CreateElement(AppUriScheme.ElementAppRespCreateCertResult);

            if (bCanceled)
            {
                AddAppRespBlockResultStatus(elemBlock, AppResponseResult.CANCEL);
                AddAppRespBlockResultStatus(elemData, AppResponseResult.CANCEL);
            }
            else if (req == null)
            {
                AddAppRespBlockResultStatus(elemBlock, @"Internal error: Request to create certificate is empty");
                AddAppRespBlockResultStatus(elemData, AppResponseResult.ERROR);
            }
            else
            {
                string p10b64 = req.GetRequestInBase64();
                if (string.IsNullOrEmpty(p10b64))
                {
                    AddAppRespBlockResultStatus(elemBlock, @"Internal error: Failed to request create certificate");
                    AddAppRespBlockResultStatus(elemData, AppResponseResult.ERROR);
                }
                else
                {
                    elemData.InnerText = p10b64;
                    AddAppRespBlockResultStatus(elemBlock, AppResponseResult.OK);
                    AddAppRespBlockResultStatus(elemData, AppResponseResult.OK);
                }
            }
            // The data element is appended to the block in every branch, after both statuses have
            // been set. This means a canceled or failed reply still contains an empty result
            // element.
            XmlNode dummy2 = elemBlock.AppendChild(elemData);
            return (SendDocument(data.BaseUrl + data.RespUrl, xmlDoc, null));
        }

        /// <summary>
        /// Only the presence of sPub64 is checked. The OK string carries no PFX content, only an OK
        /// attribute. The error literal is a verbatim string that starts with a line break before
        /// the general element.
        /// </summary>
        public static string CreateMakePfxResponse(FormCertRequestData data, bool bCanceled = false)
        {
            if (bCanceled)
            {
                return @"<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""CANCEL"">Action cancelled by user</APP-RESP-RESULT></APP-RESP-GENERAL>";
            }
            else if (data == null || string.IsNullOrEmpty(data.sPub64))
            {
                return @"
<APP-RESP-GENERAL><APP-RESP-RESULT APP-RESP-RESULT=""E"">Internal error: there is no PFX to send</APP-RESP-RESULT></APP-RESP-GENERAL>";
            }
            else
            {
                return @"[APP-RESP-MAKE-PFX][PFX APFX-RESULT=""OK""][/PFX][/APP-RESP-MAKE-PFX]";
            }
        }

        /// <summary>
        /// Same shape as SendCreateCertResponse, but the PFX data element never receives text. An
        /// OK reply therefore carries status only. data must not be null, since DocID and sPub64
        /// are read from it.
        /// </summary>
        public static HttpWebResponse SendMakePfxResponse(FormCertRequestData data, bool bCanceled = false)
        {
            XmlDocument xmlDoc;
            XmlElement elemBlock;

            xmlDoc = CreateAppRespDoc(AppUriScheme.ElementAppRespMakePfx, data.DocID, out elemBlock);

            XmlElement elemData = xmlDoc.CreateElement(AppUriScheme.ElementAppRespPfxData);

            if (bCanceled)
            {
                AddAppRespBlockResultStatus(elemBlock, AppResponseResult.CANCEL);
                AddAppRespBlockResultStatus(elemData, AppResponseResult.CANCEL);
            }
            else if (string.IsNullOrEmpty(data.sPub64))
            {
                AddAppRespBlockResultStatus(elemBlock, @"Internal error: PFX is empty");
                AddAppRespBlockResultStatus(elemData, AppResponseResult.ERROR);
            }
            else
            {
                AddAppRespBlockResultStatus(elemBlock, AppResponseResult.OK);
                AddAppRespBlockResultStatus(elemData, AppResponseResult.OK);
            }
            // As in SendCreateCertResponse, the data element is attached to the block whatever the
            // outcome, and the document is then posted to BaseUrl plus RespUrl.
            XmlNode dummy2 = elemBlock.AppendChild(elemData);
            return (SendDocument(data.BaseUrl + data.RespUrl, xmlDoc, null));
        }

        #endregion
    }
}
