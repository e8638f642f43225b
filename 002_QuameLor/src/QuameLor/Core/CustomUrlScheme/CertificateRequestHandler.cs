/*
 * Turns the XML payload of an incoming custom-URL-scheme request into a typed form-data object,
 * and builds the XML sent back. Every Create* factory returns null for a null element; otherwise
 * it builds its object from the shared static lastFormData plus the request Uri, so each object
 * carries whatever lastFormData holds at call time. Some factories also read child elements, and
 * CreateSendData may rewrite the target URL from the logged-in user's data. BuildResponseDocument
 * builds a nested reply and hands its innermost element back through an out parameter.
 * ReadFileAsBase64 encodes a file as base64, shrinking images above 102400 bytes first.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using CertificateFilters;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.Logging;

namespace QuameLor.Core.CustomUrlScheme
{
    /// <summary>
    /// A class for handling of Custom URL Scheme-incoming requests.
    /// Translates requests into events
    /// </summary>
    public partial class CertificateRequestHandler
    {
        #region Data

        /// <summary>
        /// The attach, sign, get-area, anonymize and list-certs factories pass the element itself
        /// to the constructor. The plugin-info, check-app and barcode factories use it only as a
        /// null gate.
        /// </summary>
        private static FormAttachData CreateAttachData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                return null;
            }
            FormAttachData newData = new FormAttachData(lastFormData, sUrl, data);
            return newData;
        }

        private static FormPluginInfoData CreatePluginInfoData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                return null;
            }
            FormPluginInfoData newData = new FormPluginInfoData(lastFormData, sUrl);
            return newData;
        }

        private static FormCheckAppData CreateCheckAppData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                return null;
            }
            FormCheckAppData newData = new FormCheckAppData(lastFormData, sUrl);
            return newData;
        }

        private static FormBarcodeData CreateBarcodeData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                return null;
            }
            FormBarcodeData newData = new FormBarcodeData(lastFormData, sUrl);
            return newData;
        }

        private static FormCertRequestData CreateCertRequestData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                return null;
            }
            // GetElementsByTagName searches all descendants, not just direct children, and only
            // the first match is used.
            XmlNodeList CertNodes = data.GetElementsByTagName("CertificateData");
            if (CertNodes == null || CertNodes.Count == 0 || CertNodes[0] == null)
            {
                return null;
            }

            FormCertRequestData newData = new FormCertRequestData(lastFormData, sUrl);

            XmlElement CertData = CertNodes[0] as XmlElement;

            // If the attribute is missing or not a number, TryParse leaves privKeyLen at 0 and
            // parsing goes on.
            Int32.TryParse(CertData.GetAttribute("privateKeyBits"), out newData.privKeyLen);

            CertNodes = CertData.GetElementsByTagName("CertPropertyDictionary");
            // A missing dictionary, or one with no items, discards the object built so far and
            // returns null, even after the key length was parsed.
            if (CertNodes == null || CertNodes.Count == 0 || CertNodes[0] == null)
            {
                return null;
            }

            XmlNodeList DictNodes = (CertNodes[0] as XmlElement).GetElementsByTagName("CertPropertyDictionaryItem");
            if (DictNodes == null || DictNodes.Count == 0)
            {
                return null;
            }

            foreach (XmlNode dict in DictNodes)
            {
                XmlElement cpdi = dict as XmlElement;
                if (cpdi != null)
                {
                    // Each item becomes one entry, keyed by its "key" attribute, with the item's
                    // whole inner text as its value.
                    newData.attrDict.Add(cpdi.GetAttribute("key"), cpdi.InnerText);
                }
            }
 
            return newData;
        }

        /// <summary>
        /// Builds the same FormCertRequestData type as CreateCertRequestData but switches it to
        /// MakePFX mode and fills only sPub64.
        /// </summary>
        private static FormCertRequestData CreateMakePfxData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                Logger.Log("CUSCertGenPFXData not sent, no data", Logger.Verbosity.DEFAULT);
                return null;
            }
            XmlNodeList CertNodes = data.GetElementsByTagName("CertificateRequest");
            if (CertNodes == null || CertNodes.Count == 0 || CertNodes[0] == null)
            {
                return null;
            }

            FormCertRequestData newData = new FormCertRequestData(lastFormData, sUrl);
            newData.mode = FormCertRequestData.RequestMode.MakePFX;

            XmlElement CertData = CertNodes[0] as XmlElement;
            // InnerText joins the text of all descendants of the first CertificateRequest element.
            newData.sPub64 = CertData.InnerText;

            return newData;
        }

        private static FormSendData CreateSendData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                Logger.Log("CUSSendData not sent, no data", Logger.Verbosity.DEFAULT);
                return null;
            }

            // GetAttribute returns an empty string for a missing attribute, so these fields are
            // never null. An empty targetUrl fails the https check below and is passed through
            // unchanged.
            var newData = new FormSendData(lastFormData, sUrl)
            {
                sUrl = data.GetAttribute("targetUrl"),
                sHeadersIn = data.GetAttribute("requestHeaders"),
                sMethod = data.GetAttribute("method")
            };

            if (newData.sUrl.StartsWith(@"https://"))
            { 
                // Only an https URL ending in a slash is considered for rewriting. Every other URL
                // is kept as sent, and only this branch indents the log.
                if (newData.sUrl.EndsWith(@"/"))
                {
                    Logger.Indent(1);

                    Logger.Log($"Original request is for URL {newData.sUrl}", Logger.Verbosity.DEFAULT);

                    if (newData.sUrl.Replace(@"https://",string.Empty).Replace(@"/",string.Empty).Equals(@"pelderia02.jaldarix.eu",StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.Log($"Converting PELDERIA request to URL for LTD", Logger.Verbosity.DEFAULT);

                        if (Common.UserData != null)
                        {
                            // A Login602ID or LoginSofa login counts only with a non-empty user
                            // name; otherwise it drops to the company check and then to the fixed
                            // live URL.
                            if (Common.UserData.Type == CurrentUserData.LoginType.Login602ID && !string.IsNullOrEmpty(Common.UserData.UserName))
                            {
                                newData.sUrl = Util.GetDefaultTSAURL();
                                Logger.Log($"OK default user url {newData.sUrl}", Logger.Verbosity.DEFAULT);
                            }
                            else
                            if (Common.UserData.Type == CurrentUserData.LoginType.LoginSofa && !string.IsNullOrEmpty(Common.UserData.UserName))
                            {
                                newData.sUrl = Util.GetDefaultTSAURL();
                                Logger.Log($"OK default user url - sofa {newData.sUrl}", Logger.Verbosity.DEFAULT);
                            }
                            else
                            if(Common.UserData.Type == CurrentUserData.LoginType.LoginCompany)
                            {
                                //server

                                newData.sUrl = Util.TranslateWSToTSA(Common.UserData.URL);
                                Logger.Log($@"OK company url - server {newData.sUrl}", Logger.Verbosity.DEFAULT);
                            }
                            else
                            {
                                //use DEFAULT Live TSA URL without login
                                newData.sUrl = @"https://live.melbebex.cz:443/request.php";
                                Logger.Log($"converted to default url - no login {newData.sUrl}", Logger.Verbosity.DEFAULT);
                            }

                            // Runs after every login branch, including the no-login one, so the
                            // user's stored name and password always replace the request's
                            // credentials and any certificate is cleared.
                            newData.AuthUsername = Common.UserData?.UserName;
                            newData.AuthPassword = Common.UserData?.Password;
                            newData.AuthCertificate = null;
                        }
                        else
                        {
                            // With no user data at all, only the URL changes and the
                            // authentication fields keep their constructor values.
                            newData.sUrl = @"https://live.melbebex.cz:443/request.php";
                            Logger.Log("converted to default url - no userdata " + newData.sUrl, Logger.Verbosity.DEFAULT);
                        }                       
                    }
                    else
                    {
                        Logger.Log("SSL Requested URL not PELDERIA, passing through", Logger.Verbosity.DEFAULT);
                    }
                    Logger.Unindent(1);
                }
            }

            var authType = data.GetAttribute("auth");
            // An empty or missing auth attribute leaves auth at its constructor default, and so
            // does an unknown value, which is only logged. Matching ignores case using the current
            // culture.
            if (!String.IsNullOrEmpty(authType))
            {
                if (authType.Equals("Basic", StringComparison.CurrentCultureIgnoreCase))
                {
                    newData.auth = AuthMethod.BASIC;
                    Logger.Log($"Updated auth method for neXus request to Basic", Logger.Verbosity.DEFAULT);
                }
                else if (authType.Equals(@"Certificate", StringComparison.CurrentCultureIgnoreCase))
                {
                    newData.auth = AuthMethod.CERT;
                    Logger.Log($"Updated auth method for neXus request to Certificate", Logger.Verbosity.DEFAULT);
                }
                else if (authType.Equals("SMS", StringComparison.CurrentCultureIgnoreCase))
                {
                    newData.auth = AuthMethod.SMS;
                    Logger.Log($"Updated auth method for neXus request to SMS", Logger.Verbosity.DEFAULT);
                }
                else if (authType.Equals("Token", StringComparison.CurrentCultureIgnoreCase))
                {
                    newData.auth = AuthMethod.TOKEN;
                    Logger.Log($"Updated auth method for neXus request to Token", Logger.Verbosity.DEFAULT);
                }
                else if (authType.Equals("NTLM", StringComparison.CurrentCultureIgnoreCase))
                {
                    newData.auth = AuthMethod.NTLM;
                    Logger.Log($"Updated auth method for neXus request to NTLM", Logger.Verbosity.DEFAULT);
                }
                else if (authType.Equals(@"MEP",StringComparison.CurrentCultureIgnoreCase))
                {
                    newData.auth = AuthMethod.MEP;
                    Logger.DebugLog("Automatickem's mep login setting");
                }
                else
                {
                    Logger.Log($"Unknown auth method {authType} for neXus request", Logger.Verbosity.DEFAULT);
                }
            }
  
            // The request body is the concatenated inner text of the whole element, child elements
            // included.
            newData.sBase64in = data.InnerText;
            return newData;
        }

        private static FormSignData CreateSignData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                return null;
            }
            FormSignData newData = new FormSignData(lastFormData, sUrl, data);
            return newData;
        }

        private static FormGetAreaData CreateGetAreaData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                return null;
            }
            return new FormGetAreaData(lastFormData, sUrl, data);
        }

        private static FormAnonymizeData CreateAnonymizeData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                return null;
            }
            return new FormAnonymizeData(lastFormData, sUrl, data);
        }

        private static FormListCertsData CreateListCertsData(XmlElement data, Uri sUrl)
        {
            if (data == null)
            {
                return null;
            }
            FormListCertsData newData = new FormListCertsData(lastFormData, sUrl, data);
            return newData;
        }
        #endregion


        #region Common functions

        /// <summary>
        /// Creates root XML envelope and returns element inside in which to continue appending new child elements/attributes
        /// </summary>
        /// <param name="doc">Root XML document</param>
        /// <param name="sName">Startning element name</param>
        /// <param name="sValue">Starting element inner text</param>
        /// <returns></returns>
        private static XmlElement CreateTextElement(XmlDocument doc, string sName, string sValue = null)
        {
            // Every element made here gets the "LTDEvent" prefix and the same fixed namespace URI.
            // The inner text is set only for a non-empty value, so null and "" both give an empty
            // element.
            XmlElement elem = doc.CreateElement("LTDEvent", sName, @"https://ltd.mivetor.com/");
            if (!string.IsNullOrEmpty(sValue))
            {
                elem.InnerText = sValue;
            }
            return elem;
        }

        public static string CreateGeneralErrorResponse(string errInfo)
        {
            // errInfo is placed into the Description attribute exactly as given.
            return $@"<LTDEvent xmlns=""https://ltd.mivetor.com/""><GeneralErrorResponse Description=""{errInfo}"" /></LTDEvent>";
        }

        /// <summary>
        /// Builds a nested response document and hands back its innermost element, into which the caller appends the content
        /// </summary>
        /// <param name="sName">Name of the element wrapping the response content</param>
        /// <param name="sValue">Attribute value of the inner element</param>
        /// <param name="content">Innermost element to be filled by the caller</param>
        /// <returns>XML document to be returned to plugin</returns>
        private static XmlDocument BuildResponseDocument(string sName, string sValue, out XmlElement content)
        {
            // Elements are created first and then linked from the innermost outward: content,
            // holder, inner, outer, named, body, root. Root is appended last so that the
            // document's only root element is complete after the declaration.
            XmlDocument xDoc = new XmlDocument();
            xDoc.AppendChild(xDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            // Root and body come from CreateTextElement and so carry its prefix and namespace. The
            // elements below them are created without a namespace.
            XmlElement root = CreateTextElement(xDoc, StringTable.Get(251386));
            root.SetAttribute(StringTable.Get(251403), StringTable.Get(251422));
            root.SetAttribute(StringTable.Get(251487), StringTable.Get(251506));
            XmlElement body = CreateTextElement(xDoc, StringTable.Get(251589));
            XmlElement named = xDoc.CreateElement(sName);
            named.SetAttribute(StringTable.Get(127664), StringTable.Get(251598));
            XmlElement outer = xDoc.CreateElement(StringTable.Get(251659));
            XmlElement inner = xDoc.CreateElement(StringTable.Get(251659));
            inner.SetAttribute(StringTable.Get(127664), StringTable.Get(251598));
            // If sValue is null, a fixed table string is used as the attribute value instead.
            inner.SetAttribute(StringTable.Get(149860), sValue ?? StringTable.Get(2346));
            XmlElement holder = xDoc.CreateElement(StringTable.Get(251668));
            // content is the element returned through the out parameter; whatever the caller
            // appends to it shows up in the returned document.
            content = xDoc.CreateElement(StringTable.Get(251681));
            holder.AppendChild(content);
            inner.AppendChild(holder);
            outer.AppendChild(inner);
            named.AppendChild(outer);
            body.AppendChild(named);
            root.AppendChild(body);
            xDoc.AppendChild(root);

            return xDoc;
        }

        /// <summary>
        /// Converts image to base64 string
        /// </summary>
        /// <param name="path">Path to image</param>
        /// <returns>Base64 representation of the image</returns>
        private static string ReadFileAsBase64(string path)
        {
            // Stays null for a missing path, a missing file or any exception, so callers must
            // handle null.
            string iBase64 = null;
            Logger.Log($"ConvertImageToBase64String({path})", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    Logger.Log(@"No path provided", Logger.Verbosity.DEFAULT);
                }
                else if (!File.Exists(path))
                {
                    Logger.Log(@"Path invalid", Logger.Verbosity.DEFAULT);
                }
                else
                {
                    FileInfo fi = new FileInfo(path);
                    // Only files strictly larger than 102400 bytes are resized; a file of exactly
                    // 102400 bytes is read as it is.
                    if (fi.Length > 102400)
                    {
                        Logger.Log($"{fi.Length} bytes exceeds {102400} limit", Logger.Verbosity.DEFAULT);
                        using (var image = Image.FromFile(path))
                        {
                            // Get width and height of image unnecessarily and unkrasasibly above limit
                            double actualFactor = Math.Ceiling((double)fi.Length / 102400);
                            int width = (int)(image.Width / actualFactor);
                            int height = (int)(image.Height / actualFactor);
                            var rectangle = new Rectangle(0, 0, width, height);
                            Logger.Log($"{width}px x {height}px", Logger.Verbosity.DEFAULT);
                            using (var resizedImage = new Bitmap(image, new Size(width, height)))
                            {
                                using (var storage = new MemoryStream())
                                {
                                    // The image is re-encoded in the source image's own format,
                                    // and the encoded bytes are not checked against the limit
                                    // again.
                                    resizedImage.Save(storage, image.RawFormat);
                                    iBase64 = Convert.ToBase64String(storage.ToArray());
                                }
                            }
                        }
                    }
                    else
                    {
                        Logger.Log("No resizing required", Logger.Verbosity.DEFAULT);
                        iBase64 = Convert.ToBase64String(File.ReadAllBytes(path));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Exception {ex.ToString()}", Logger.Verbosity.DEFAULT);
                iBase64 = null;
            }
            finally
            {
                // The finally block undoes the indent from the start on every path, including
                // after an exception.
                Logger.Unindent(1);
                Logger.Log("return ImageBase64String();", Logger.Verbosity.DEFAULT);
            }
            return iBase64;
        }
        #endregion

    }
}
