/*
 * Turns a link passed in by a browser into a task object. For package-based tasks it also
 * downloads the signed task package, verifies it and maps its XML to form data. Parse decodes the
 * link (base64 by default), loads it as XML and picks a JNLP, WebAPI or PELDERIA task by prefix or
 * root element. For a PELDERIATask, a caller runs Fetch to download its PackageUrl, then
 * VerifyTask on the response stream, which checks it through Signer.GetTrustedTask and passes the
 * trusted XML to onTaskFetched. onTaskFetched stores the static selectorData and then dispatches
 * on the root element's name to a form-data builder, and every builder reads that static field.
 */
using QuameLor.Core.PELDERIA;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme
{
    public partial class CUS
    {
        /// <summary>
        /// Base form data built from the verified task's document element and its source URI. Only
        /// onTaskFetched assigns it, and each form-specific object created in this file gets it as
        /// its first constructor argument.
        /// </summary>
        private static FormData selectorData;
        private static FormCertRequest formCertRequest;
        private static ServiceLoginDlg serviceLoginDlg;

        /// <summary>
        /// Login callback for CUS tasks
        /// </summary>
        public static System.Func<bool> LoginCallback = null;
        private static string requestError;
        public static string RequestError { get { return requestError; } }

        /// <summary>
        /// Returns true only when the list exists, has at least one item and its first item is
        /// non-null. This guards the nodeList[0] casts in Parse.
        /// </summary>
        private static bool CheckXmlNodeList(XmlNodeList nodeList)
        {
            if (nodeList != null)
            {
                if (nodeList.Count > 0)
                    return nodeList[0] != null;
            }
            return false;
        }

        /// <summary>
        /// Parses a browser link into a task: JNLP by prefix, WebAPI or PELDERIA by XML root.
        /// ArgumentNullException, FormatException and XmlException are rethrown; any other failure,
        /// including a null link, is logged and yields null.
        /// </summary>
        public static CUSTask Parse(string cus, bool bTaskInBase64 = true, bool bAllowRequestElement = false)
        {
            Logger.Log(A.Get(193751), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            Util.CheckInitialized();
            try
            {
                Logger.DebugLog(A.Get(193796) + cus);
                // A link with this prefix (matched case-insensitively) goes to JNLPTask unchanged,
                // so it skips unescaping, prefix removal and base64 decoding.
                if (cus.StartsWith(A.Get(93361), StringComparison.OrdinalIgnoreCase))
                    return new JNLPTask(cus);

                // Percent-decodes the link, removes every occurrence of two fixed substrings, and
                // then trims one trailing character if it matches. What remains is the task
                // payload.
                string base64 = Uri.UnescapeDataString(cus)
                    .Replace(A.Get(193807), "")
                    .Replace(A.Get(93336), "");
                if (base64.EndsWith(A.Get(68215)))
                    base64 = base64.Substring(0, base64.Length - 1);

                // Invalid base64 here raises FormatException, which the catch below rethrows
                // instead of returning null.
                if (bTaskInBase64)
                    base64 = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
                Logger.DebugLog(A.Get(193836) + base64);

                // Malformed XML raises XmlException during Load, which also propagates out of
                // Parse.
                using (XmlReader reader = XmlReader.Create(new StringReader(base64), Util.CreateXMLInjectionPreventingSettings()))
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(reader);
                    // Only an XML declaration is skipped. Any other leading node becomes the root
                    // and fails both name checks, so the lookup falls through to the PELDERIA element
                    // search.
                    XmlNode root = xDoc.FirstChild;
                    if (root is XmlDeclaration xmlDec)
                        root = xmlDec.NextSibling;
                    if (root == null)
                    {
                        Logger.Log(A.Get(193879), Logger.Verbosity.DEFAULT);
                        return null;
                    }
                    // LocalName is compared case-insensitively, but GetElementsByTagName matches
                    // case-sensitively. A root differing only in case finds no element here and
                    // falls through to the PELDERIA element lookup below.
                    if (root.LocalName.Equals(A.Get(193944), StringComparison.OrdinalIgnoreCase))
                    {
                        // GetElementsByTagName searches the whole document in document order. When
                        // the root's name matches exactly, the first hit is the root element
                        // itself.
                        XmlNodeList nodeListWebAPI = xDoc.GetElementsByTagName(A.Get(193944));
                        if (CheckXmlNodeList(nodeListWebAPI))
                        {
                            // If the WebAPITask constructor throws a type the catch does not
                            // rethrow, Parse returns null and WasInvokedByBrowser is never called.
                            QuameLor.Core.CustomUrlScheme.WebAPI.WebAPITask webApiTask = TryOpenWebAPITask((XmlElement)nodeListWebAPI[0]);
                            Common.WasInvokedByBrowser();
                            return webApiTask;
                        }
                    }
                    else if (root.LocalName.Equals(A.Get(193961), StringComparison.OrdinalIgnoreCase))
                    {
                        // A root with this second name is always rejected. The FormatException
                        // escapes Parse through the rethrow filter.
                        Logger.Log(A.Get(193972), Logger.Verbosity.DEFAULT);
                        throw new FormatException(QuameLor.Core.Properties.Resources.Error_CUS_InvalidFormat_WebAPI_Batch);
                    }

                    // Every other root ends up here. The first element with this tag anywhere in
                    // the document is used, even if it is not the root.
                    XmlNodeList nodeList = xDoc.GetElementsByTagName(A.Get(123694));
                    if (!CheckXmlNodeList(nodeList))
                    {
                        // The fallback tag is searched only when the caller passes
                        // bAllowRequestElement = true. Otherwise a document without the primary
                        // element gives null.
                        if (!bAllowRequestElement)
                        {
                            Logger.Log(A.Get(194122), Logger.Verbosity.DEFAULT);
                            return null;
                        }

                        nodeList = xDoc.GetElementsByTagName(A.Get(194189));
                        if (!CheckXmlNodeList(nodeList))
                        {
                            Logger.Log(A.Get(194204), Logger.Verbosity.DEFAULT);
                            return null;
                        }
                    }
                    // The PELDERIA flag is set before the PELDERIATask is built, so it stays set even if the
                    // constructor throws and Parse returns null or rethrows.
                    Common.SetInvokedByPELDERIA();

                    return new PELDERIATask((XmlElement)(nodeList[0]));
                }
            }
            catch (Exception ex)
            {
                Logger.Log(A.Get(194251) + ex.ToString(), Logger.Verbosity.DEFAULT);
                // The 'is' checks also match derived types. A UriFormatException, which derives
                // from FormatException, therefore propagates as well, while every other exception
                // becomes a null result.
                if (ex is ArgumentNullException || ex is FormatException || ex is XmlException)
                    throw;
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(A.Get(194310), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Builds a PELDERIATask and returns null on any exception. ArgumentNullException is logged
        /// only at debug level, and other failures are logged at default verbosity.
        /// </summary>
        [Obsolete]
        private static PELDERIATask TryOpenCUS_Request(XmlElement element)
        {
            try
            {
                return new PELDERIATask(element);
            }
            catch (ArgumentNullException nlex)
            {
                Logger.DebugLog(A.Get(194351) + nlex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(A.Get(194390) + ex.Message, Logger.Verbosity.DEFAULT);
                return null;
            }
        }

        /// <summary>
        /// Does not catch anything. A null element throws ArgumentNullException named with the same
        /// lookup key that Parse uses for the PELDERIA tag. Parse only calls it after
        /// CheckXmlNodeList has confirmed a non-null first node.
        /// </summary>
        private static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPITask TryOpenWebAPITask(XmlElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(A.Get(123694));
            }

            return new QuameLor.Core.CustomUrlScheme.WebAPI.WebAPITask(element, false, false, null);
        }

        /// <summary>
        /// Downloads the task package named by cusTask.PackageUrl and reports the outcome through
        /// result. A null task gives InvalidParameter. An HTTP 200 response gives OK. Any other
        /// status that reaches here gives Unsuccessful, and the response is still returned. Any
        /// exception gives RetCodes.Exception, stores the exception in the out parameter and
        /// returns null. The caller owns any returned response and is responsible for disposing it.
        /// </summary>
        public static HttpWebResponse Fetch(PELDERIATask cusTask, out RetCodes result, out Exception exception)
        {
            Logger.Log(A.Get(194449), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            exception = null;
            try
            {
                // Unlike Parse and VerifyTask, the initialization check here sits inside the try.
                // A failure therefore becomes RetCodes.Exception instead of propagating.
                Util.CheckInitialized();

                if (cusTask == null)
                {
                    Logger.Log(A.Get(194496), Logger.Verbosity.DEFAULT);
                    result = RetCodes.InvalidParameter;
                    return null;
                }

                Logger.Log(A.Get(194551) + cusTask.PackageUrl, Logger.Verbosity.DEFAULT);
                // A malformed PackageUrl makes the Uri constructor throw. The catch below turns
                // that into RetCodes.Exception.
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(cusTask.PackageUrl));
                webRequest.Method = A.Get(107814);
                // The extra header is added only when the Acc value exists and its string form is
                // non-empty.
                string acc = cusTask.Acc?.ToString();
                if (!string.IsNullOrEmpty(acc))
                {
                    webRequest.Headers.Add(A.Get(194580), acc);
                }
                WebRequest proxiedRequest = Util.ApplyProxy(webRequest);
                // By default GetResponse throws WebException for 4xx and 5xx replies. Those cases
                // end in the catch with RetCodes.Exception, not in the Unsuccessful branch below.
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                if (webResponse == null)
                {
                    Logger.Log(A.Get(8315), Logger.Verbosity.DEFAULT);
                    result = RetCodes.Unsuccessful;
                    return null;
                }
                Logger.Log(webResponse.StatusCode.ToString(), Logger.Verbosity.DEFAULT);
                if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                    result = RetCodes.OK;
                }
                else
                {
                    result = RetCodes.Unsuccessful;
                }
                return webResponse;
            }
            catch (Exception ex)
            {
                Logger.Log(A.Get(194593) + ex.ToString(), Logger.Verbosity.DEFAULT);
                result = RetCodes.Exception;
                exception = ex;
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(A.Get(194648), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Checks the downloaded package and writes the resulting form data into task.task. The
        /// method never replaces the task reference itself, only that field. A null task returns
        /// InvalidParameter untouched. A null stream or empty PackageUrl clears task.task and
        /// returns InvalidParameter. Otherwise the result comes from Signer.GetTrustedTask. It is
        /// downgraded to UnsupportedRequest when the verified XML maps to no form data. Exceptions
        /// are not caught here and propagate after the unindent.
        /// </summary>
        public static RetCodes VerifyTask(Stream taskStream, ref PELDERIATask task)
        {
            Util.CheckInitialized();
            Logger.Indent(1);
            try
            {
                if (task == null)
                {
                    return RetCodes.InvalidParameter;
                }
                if (taskStream == null || string.IsNullOrEmpty(task.PackageUrl))
                {
                    task.task = null;
                    return RetCodes.InvalidParameter;
                }

                RetCodes retCode = RetCodes.OK;
                Uri uri = new Uri(task.PackageUrl);
                // Comes from the debug registry settings. When no debug settings object exists it
                // defaults to false, and the value is passed straight to the signer.
                bool skipTaskCheck = RegistrySettings.Debug?.SkipTaskCheck ?? false;
                string t = Signer.GetTrustedTask(taskStream, uri, skipTaskCheck, out retCode);
                // An extra marker is inserted into the log message only when verification did not
                // return OK.
                Logger.Log(string.Format(A.Get(194691), (retCode == RetCodes.OK ? "" : A.Get(86167)), retCode), Logger.Verbosity.DEFAULT);
                if (retCode == RetCodes.OK)
                {
                    Logger.DebugLog(A.Get(194744) + t);
                    // onTaskFetched receives the same Uri that was used for verification, so the
                    // form data refers to the package's source address.
                    task.task = onTaskFetched(t, uri);
                    if (task.task == null)
                        retCode = RetCodes.UnsupportedRequest;
                }
                else
                {
                    task.task = null;
                }
                return retCode;
            }
            finally
            {
                Logger.Unindent(1);
            }
        }

        /// <summary>
        /// Parses the verified task XML and turns its document element into form data. It returns
        /// null for a null task or uri, unparsable XML, or a document without an element. Parse
        /// failures are logged and swallowed here rather than propagated.
        /// </summary>
        public static FormData onTaskFetched(string task, Uri uri)
        {
            Logger.Log(A.Get(194775), Logger.Verbosity.DEFAULT);

            if (task == null || uri == null)
            {
                Logger.Log(A.Get(194814), Logger.Verbosity.DEFAULT);
                return null;
            }

            //take task string, load it into XmlDocument
            XmlDocument xDoc = new XmlDocument();
            try
            {
                Logger.Log(A.Get(194891), Logger.Verbosity.DEFAULT);
                xDoc.LoadXml(task);
            }
            catch (Exception ex)
            {
                Logger.Log(A.Get(194942) + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
            if (xDoc == null)
            {
                Logger.Log(A.Get(47907), Logger.Verbosity.DEFAULT);
                return null;
            }

            XmlElement root = xDoc.DocumentElement;
            if (root == null)
            {
                Logger.Log(A.Get(194991), Logger.Verbosity.DEFAULT);
                return null;
            }

            // This assignment must come before processFormXmlAction. Every TryOpenForm builder
            // passes selectorData to its constructor, and without it they would see data from the
            // previous task.
            selectorData = new FormData(root, uri);

            return processFormXmlAction(xDoc, root, uri);
        }

        /// <summary>
        /// Selects a builder by the root element's local name, lowercased with the current
        /// culture's rules. Every branch returns that builder's result directly. An unknown name,
        /// or an exception thrown by any builder, is logged and ends in the null return after the
        /// finally block.
        /// </summary>
        static FormData processFormXmlAction(XmlDocument xDoc, XmlElement formXmlAction, Uri uri)
        {
            Logger.Log(A.Get(195068), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            bool bError = false;
            try
            {
                if (formXmlAction == null)
                {
                    Logger.Log(A.Get(195099), Logger.Verbosity.DEFAULT);
                    return null;
                }
                string action = formXmlAction.LocalName.ToLower();
                Logger.Log(A.Get(195154) + action, Logger.Verbosity.DEFAULT);
                if (action == A.Get(195175))
                {
                    return TryOpenFormCheckApp(formXmlAction, uri);
                }
                else if (action == A.Get(195192))
                {
                    return TryOpenFormChooseCert(formXmlAction, uri);
                }
                else if (action == A.Get(195213))
                {
                    return TryOpenFormPluginInfo(formXmlAction, uri);
                }
                else if (action == A.Get(195240))
                {
                    return TryOpenFormHash(formXmlAction, uri);
                }
                else if (action == A.Get(195249))
                {
                    return TryOpenFormAttach(formXmlAction, uri);
                }
                else if (action == A.Get(195270))
                {
                    // This is the only branch that post-processes its result. A null result is
                    // logged and returns null. An auth method left as UNKNOWN is resolved in place
                    // by DetermineAuthMethod before the object is returned.
                    FormSendData sendData = TryOpenFormSendData(formXmlAction, uri);
                    if (sendData == null)
                    {
                        Logger.Log(A.Get(195417), Logger.Verbosity.DEFAULT);
                        return null;
                    }
                    if (sendData.auth == AuthMethod.UNKNOWN)
                    {
                        DetermineAuthMethod(ref sendData);
                        Logger.Log(A.Get(195494) + sendData.auth, Logger.Verbosity.DEFAULT);
                    }
                    return sendData;
                }
                else if (action == A.Get(195279))
                {
                    return TryOpenFormBarcode(formXmlAction, uri);
                }
                else if (action == A.Get(195302))
                {
                    return TryOpenFormCertRequest(formXmlAction, uri);
                }
                else if (action == A.Get(195337))
                {
                    return TryOpenFormSetCert(formXmlAction, uri);
                }
                else if (action == A.Get(195352))
                {
                    return TryOpenFormDecrypt(formXmlAction, uri);
                }
                else if (action == A.Get(195373))
                {
                    return TryOpenFormSave(formXmlAction, uri);
                }
                else if (action == A.Get(195398))
                {
                    return TryOpenFormReceive(formXmlAction, uri);
                }
                else
                {
                    bError = true;
                    if (bError)
                    {
                        Logger.Log(A.Get(195541) + action + A.Get(195562), Logger.Verbosity.DEFAULT);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(A.Get(7052) + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(A.Get(195619), Logger.Verbosity.DEFAULT);
            }

            return null;
        }

        /// <summary>
        /// The small builders below return null only for a null element. Otherwise they wrap
        /// selectorData and uri. ChooseCert and Attach also hand over the element so its content
        /// can be read, while PluginInfo, CheckApp and Barcode use it only for the null check.
        /// </summary>
        static FormChooseCertData TryOpenFormChooseCert(XmlElement formXmlAction, Uri uri)
        {
            if (formXmlAction == null)
            {
                return null;
            }

            return new FormChooseCertData(selectorData, uri, formXmlAction);
        }

        static FormAttachData TryOpenFormAttach(XmlElement formXmlAction, Uri uri)
        {
            if (formXmlAction == null)
            {
                return null;
            }

            return new FormAttachData(selectorData, uri, formXmlAction);
        }

        static FormPluginInfoData TryOpenFormPluginInfo(XmlElement formXmlAction, Uri uri)
        {
            if (formXmlAction == null)
            {
                return null;
            }

            return new FormPluginInfoData(selectorData, uri);
        }

        static FormCheckAppData TryOpenFormCheckApp(XmlElement formXmlAction, Uri uri)
        {
            if (formXmlAction == null)
            {
                return null;
            }

            return new FormCheckAppData(selectorData, uri);
        }

        static FormBarcodeData TryOpenFormBarcode(XmlElement formXmlAction, Uri uri)
        {
            if (formXmlAction == null)
            {
                return null;
            }

            return new FormBarcodeData(selectorData, uri);
        }

        /// <summary>
        /// Walks three nested tag levels: the first matching descendant, then the first matching
        /// descendant under it, then every matching descendant under that. It returns null as soon
        /// as any of these levels is missing.
        /// </summary>
        static FormCertRequestData TryOpenFormCertRequest(XmlElement formXmlAction, Uri uri)
        {
            //extract attribute(s)
            if (formXmlAction == null)
            {
                return null;
            }
            // extract attributes
            XmlNodeList attrs = formXmlAction.GetElementsByTagName(A.Get(195646));
            if (attrs == null || attrs.Count == 0 || attrs[0] == null)
            {
                return null;
            }
            XmlElement attrsElem = (XmlElement)attrs[0];
            FormCertRequestData formCertRequestData = new FormCertRequestData(selectorData, uri);
            // TryParse writes 0 on failure, and its result is not consulted. A missing or
            // non-numeric key-length attribute therefore leaves privKeyLen at 0 and building
            // continues.
            bool result = int.TryParse(attrsElem.GetAttribute(A.Get(195663)), out formCertRequestData.privKeyLen);
            attrs = attrsElem.GetElementsByTagName(A.Get(118034));
            if (attrs == null || attrs.Count == 0 || attrs[0] == null)
            {
                return null;
            }
            XmlNodeList xNodes = (XmlNodeList)((XmlElement)attrs[0]).GetElementsByTagName(A.Get(195676));
            if (xNodes == null || xNodes.Count == 0)
            {
                return null;
            }
            foreach (var x in xNodes)
            {
                // GetElementsByTagName yields only element nodes, so the cast to XmlElement below
                // always holds.
                XmlNode xNode = (XmlNode)x;
                if (xNode != null)
                {
                    XmlElement xmlElement = (XmlElement)xNode;
                    // Each matching element adds one entry to attrDict, keyed by its key attribute
                    // and holding its inner text as the value. Matches nested at any depth under
                    // the container are included.
                    formCertRequestData.attrDict.Add(xmlElement.GetAttribute(A.Get(141241)), xmlElement.InnerText);
                }
            }
            return formCertRequestData;
        }

        /// <summary>
        /// Reuses FormCertRequestData in MakePFX mode. It carries only the inner text of the first
        /// matching descendant in sPub64, and the key length and attribute entries keep their
        /// defaults. It returns null when the element or that descendant is missing.
        /// </summary>
        static FormCertRequestData TryOpenFormSetCert(XmlElement formXmlAction, Uri uri)
        {
            if (formXmlAction == null)
            {
                Logger.Log(A.Get(195695), Logger.Verbosity.DEFAULT);
                return null;
            }
            //deal with no attribute 
            XmlNodeList attrs = (XmlNodeList)formXmlAction.GetElementsByTagName(A.Get(195782));
            if (attrs == null || attrs.Count == 0 || attrs[0] == null)
            {
                return null;
            }
            FormCertRequestData formSetCert = new FormCertRequestData(selectorData, uri);
            formSetCert.mode = FormCertRequestData.RequestMode.MakePFX;

            XmlElement attrsElem = (XmlElement)attrs[0];
            formSetCert.sPub64 = attrsElem.InnerText;
            return formSetCert;
        }
    }
}
