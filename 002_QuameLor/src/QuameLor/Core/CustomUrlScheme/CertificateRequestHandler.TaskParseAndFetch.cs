/*
 * Turns a custom URL scheme link into a task object, downloads the package that task points to,
 * checks it and builds a form from its XML. Parse strips the scheme prefixes, Base64-decodes when
 * it can, loads the XML and returns a web API task or a PELDERIATask, chosen by the root node and
 * the elements it finds. Fetch sends a GET to the task's PackageUrl, and the caller passes the
 * response stream to VerifyTask. VerifyTask gets the task XML from Signer.GetTrustedTask and hands
 * it to onTaskFetched. onTaskFetched stores a base FormData in the static lastFormData before
 * ResolveFormData picks a builder by root name, and builders such as CreateChooseCertData read
 * that shared field, so the order matters.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.PELDERIA;

namespace QuameLor.Core.CustomUrlScheme
{
    public partial class CertificateRequestHandler
    {
        /// <summary>
        /// Base form data of the task loaded most recently; onTaskFetched overwrites it for each
        /// task, and CreateChooseCertData builds on it, so it is shared by all callers.
        /// </summary>
        private static PELDERIA.FormData lastFormData;
        private static PELDERIA.FormCertRequest pendingCertRequest;
        private static ServiceLoginDlg loginDialog;

        public static Func<bool> LoginCallback;

        private static string lastError;

        public static string RequestError
        {
            get { return lastError; }
        }

        #region Custom URL Scheme Parsing and Signing

        /// <summary>
        /// Returns a JNLPTask, a WebAPITask, a PELDERIATask or null. With bAllowRequestElement a
        /// &lt;request&gt; element may stand in when no &lt;signString&gt; exists. CheckInitialized
        /// runs before the try block, so anything it throws is not caught here.
        /// </summary>
        public static CUSTask Parse(string cus, bool bAllowRequestElement = false)
        {
            Logger.Log("CUS.Parse", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            Util.CheckInitialized();

            try
            {
                Logger.DebugLog("Parameter cus:" + cus);

                // A link in the sign scheme goes whole to JNLPTask without unescaping or decoding;
                // the prefix test ignores case.
                if (cus.StartsWith(RegistrySettings.CUSsignScheme + ":", StringComparison.OrdinalIgnoreCase))
                {
                    Logger.Log("CUS.Parse matched webAPI.", Logger.Verbosity.DEFAULT);
                    return new JNLPTask(cus);
                }

                // Percent-encoding is undone first; then Replace removes every occurrence of the
                // resource prefix and of the sign scheme plus colon, not only a leading one, and
                // matches case-sensitively.
                string encodedXML = Uri.UnescapeDataString(cus).Replace(Resources.CUSSchemePrefix, "").Replace(RegistrySettings.CUSsignScheme + ":", "");
                // The scheme of a task link (PELDERIATask.SCHEME_CUS, as NativeMessenger accepts
                // it) goes too when the resource prefix did not remove it.
                if (encodedXML.StartsWith(PELDERIATask.SCHEME_CUS + "://", StringComparison.OrdinalIgnoreCase))
                    encodedXML = encodedXML.Substring(PELDERIATask.SCHEME_CUS.Length + 3);

                // Only one trailing slash is removed, e.g. "PGE+/" becomes "PGE+", while "abc//"
                // becomes "abc/".
                if (encodedXML.EndsWith("/"))
                {
                    encodedXML = encodedXML.Substring(0, encodedXML.Length - 1);
                }

                // The payload may be Base64 text or plain XML; when decoding fails the text is
                // parsed as it stands.
                if (Util.TryDecodeFromBase64ToString(encodedXML, out var decodedXml))
                {
                    encodedXML = decodedXml;
                    Logger.DebugLog("decodedXml: " + encodedXML);
                }
                else
                {
                    Logger.DebugLog("Input is not Base64 encoded: " + encodedXML);
                }

                // Malformed XML makes Load throw XmlException, which the catch below rethrows to
                // the caller.
                using (var xmlTextReader = XmlReader.Create(new StringReader(encodedXML), Util.CreateXMLInjectionPreventingSettings()))
                {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.Load(xmlTextReader);

                    var firstChild = xmlDocument.FirstChild;

                    // Only a leading XML declaration is skipped, so the name tests below look at
                    // the node right after it; a comment in that place would be tested instead of
                    // the root element.
                    if (firstChild is XmlDeclaration firstChildAsXmlDeclarationNode)
                    {
                        firstChild = firstChildAsXmlDeclarationNode.NextSibling;
                    }

                    if (firstChild == null)
                    {
                        Logger.Log("firstChild is null!", Logger.Verbosity.DEFAULT);
                        return null;
                    }

                    // A browserWebAPIcmdPackage root yields a WebAPITask built from the first
                    // element of that name; if HasElements finds none, control falls through to
                    // the signString search.
                    if (firstChild.LocalName.Equals("browserWebAPIcmdPackage", StringComparison.OrdinalIgnoreCase))
                    {
                        var webapiTachChildren = xmlDocument.GetElementsByTagName("browserWebAPIcmdPackage");

                        if (HasElements(webapiTachChildren))
                        {
                            var webAPItask = CreateWebApiTask(webapiTachChildren[0] as XmlElement);

                            var wasInvokedByBrowser = Common.WasInvokedByBrowser();

                            return webAPItask;
                        }
                    }
                    else if (firstChild.LocalName.Equals("webAPIcmdPackage", StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.Log("webAPI.cmdPackage neither included in <firstChild> nor in another XmlNodeList of <xmlDocument.GetElementsByTagName>.", Logger.Verbosity.DEFAULT);
                        throw new FormatException(Resources.Error_CUS_InvalidFormat_WebAPI_Batch);
                    }

                    // Only the first matching element anywhere in the document is used, whatever
                    // its depth; further matches are ignored.
                    var nodeList = xmlDocument.GetElementsByTagName("signString");

                    if (!HasElements(nodeList))
                    {
                        if (!bAllowRequestElement)
                        {
                            Logger.Log("signString element count <= 0 when not allowing request element", Logger.Verbosity.DEFAULT);
                            return null;
                        }

                        nodeList = xmlDocument.GetElementsByTagName("request");

                        if (!HasElements(nodeList))
                        {
                            Logger.Log("<signString> and <request> document element count <=0", Logger.Verbosity.DEFAULT);
                            return null;
                        }
                    }

                    // The PELDERIA mark is set before the PELDERIATask constructor runs. If the constructor
                    // throws, the mark stays set while Parse returns null.
                    Common.SetInvokedByPELDERIA();

                    return new PELDERIATask(nodeList[0] as XmlElement);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception occured while parsing CUS! Ex: " + ex, Logger.Verbosity.DEFAULT);
                // These three exception types reach the caller with their stack trace kept by
                // throw; every other exception is logged and Parse returns null.
                if (ex is ArgumentNullException || ex is FormatException || ex is XmlException)
                    throw;
                return null;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("CUS.Parse exited.", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Wraps the PELDERIATask constructor so that any exception becomes null;
        /// ArgumentNullException is written only through DebugLog, other exceptions through Log.
        /// </summary>
        [Obsolete]
        private static PELDERIATask CreatePelderiaTask(XmlElement requestElement)
        {
            try
            {
                return new PELDERIATask(requestElement);
            }
            catch (ArgumentNullException ex)
            {
                Logger.DebugLog("Exception in PELDERIATask constructor. ex.Message: " + ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in PELDERIATask constructor. ex.Message: " + ex.Message, Logger.Verbosity.DEFAULT);
                return null;
            }
        }

        private static WebAPI.WebAPITask CreateWebApiTask(XmlElement requestElement)
        {
            // A null element throws ArgumentNullException, which Parse passes on to its caller.
            if (requestElement == null)
            {
                throw new ArgumentNullException("signString");
            }

            return new WebAPI.WebAPITask(requestElement, false, false, null);
        }

        /// <summary>
        /// Downloads the task package from the URL of the task.
        /// </summary>
        /// <param name="cusTask">task</param>
        /// <param name="result">result code</param>
        /// <param name="exception">exception (if any)</param>
        /// <returns>response</returns>
        public static HttpWebResponse Fetch(PELDERIATask cusTask, out RetCodes result, out Exception exception)
        {
            Logger.Log("CUSes.Fetch", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            // exception stays null unless the catch block runs; result is assigned on every path
            // out.
            exception = null;
            try
            {
                Util.CheckInitialized();

                // A null task returns InvalidParameter before any request is built.
                if (cusTask == null)
                {
                    Logger.Log("cusTask == null", Logger.Verbosity.DEFAULT);
                    result = RetCodes.InvalidParameter;
                    return null;
                }

                Logger.Log("Fetching from: " + cusTask.PackageUrl, Logger.Verbosity.DEFAULT);

                // A null or malformed PackageUrl makes the Uri constructor throw, which ends in
                // RetCodes.Exception.
                var request = (HttpWebRequest) WebRequest.Create(new Uri(cusTask.PackageUrl));
                request.Method = "GET";

                var acc = cusTask.Acc;
                // The Authorization header carries Acc's ToString text and is left out when Acc is
                // null or that text is empty.
                var acs = acc == null ? null : acc.ToString();

                if (!String.IsNullOrEmpty(acs))
                {
                    request.Headers.Add("Authorization", acs);
                }

                var proxyRequest = Util.ApplyProxy(request);

                // GetResponse throws WebException for HTTP error statuses such as 404 or 500, so
                // those land in the catch with RetCodes.Exception rather than Unsuccessful.
                var response = request.GetResponse() as HttpWebResponse;
                if (response == null)
                {
                    // A response that is not an HttpWebResponse falls through to the final return
                    // null with Unsuccessful.
                    Logger.Log("response == null", Logger.Verbosity.DEFAULT);
                    result = RetCodes.Unsuccessful;
                }
                else
                {
                    Logger.Log(response.StatusCode.ToString(), Logger.Verbosity.DEFAULT);
                    // Any non-OK status that does not throw, e.g. 204, still returns the response
                    // but with Unsuccessful; the caller receives the open response and must
                    // dispose it.
                    result = response.StatusCode == HttpStatusCode.OK ? RetCodes.OK : RetCodes.Unsuccessful;
                    return response;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception occurred while fetching: " + ex, Logger.Verbosity.DEFAULT);
                result = RetCodes.Exception;
                exception = ex;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("CUSes.Fetch exited.", Logger.Verbosity.DEFAULT);
            }

            return null;
        }


        #endregion Custom URL Scheme Parsing and Signing

        #region Import

        #region Common

        /// <summary>
        /// Verifies the task package read from <paramref name="taskStream"/> and stores the form built from it in <paramref name="task"/>.
        /// </summary>
        /// <param name="taskStream">Stream with the downloaded task package.</param>
        /// <param name="task">Task whose form is filled in.</param>
        /// <returns>result code of the verification</returns>
        public static RetCodes VerifyTask(Stream taskStream, ref PELDERIATask task)
        {
            // No catch here, so exceptions from GetTrustedTask or the form builders' callers reach
            // the caller; the finally block still logs and unindents.
            Logger.Log("Util.VerifyTask", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                Util.CheckInitialized();

                // A null task returns InvalidParameter without anything being written into it.
                if (task == null)
                {
                    Logger.Log("Task == null", Logger.Verbosity.DEFAULT);
                    return RetCodes.InvalidParameter;
                }

                // For a missing URL or stream, task.task is cleared so that no form from an
                // earlier run stays attached.
                if (string.IsNullOrEmpty(task.PackageUrl))
                {
                    Logger.Log("pk.msgURL == null", Logger.Verbosity.DEFAULT);
                    task.task = null;
                    return RetCodes.InvalidParameter;
                }
                if (taskStream == null)
                {
                    Logger.Log("taskStream == null", Logger.Verbosity.DEFAULT);
                    task.task = null;
                    return RetCodes.InvalidParameter;
                }

                RetCodes result = RetCodes.OK;

                var url = new Uri(task.PackageUrl);

                // The stream and package URL go to Signer.GetTrustedTask with the SkipTaskCheck
                // debug setting; only an OK result lets its XML be used.
                var taskXml = Signer.GetTrustedTask(taskStream, url, RegistrySettings.Debug.SkipTaskCheck, out result);

                if (result == RetCodes.OK)
                {
                    Logger.DebugLog("taskXml: " + taskXml);
                    // A null form, from unparseable XML, a missing root or an unknown root name,
                    // turns an OK check into UnsupportedRequest.
                    task.task = onTaskFetched(taskXml, url);

                    if (task.task == null)
                    {
                        result = RetCodes.UnsupportedRequest;
                    }
                }
                else
                {
                    // On a failed check task.task is cleared, so the result code and the task
                    // state agree.
                    task.task = null;
                }

                return result;
            }
            finally
            {
                Logger.Log("Util.VerifyTask exited.", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
        }
        #endregion

        #region PELDERIA

        /// <summary>
        /// Loads the task XML and builds the form for it, storing the URI passed.
        /// </summary>
        /// <param name="task">Task XML.</param>
        /// <param name="uri">Task delivery URI.</param>
        public static PELDERIA.FormData onTaskFetched(string task, Uri uri)
        {
            // Returns null for null input, XML that does not load or a document without a root
            // element.
            Logger.Log("CUS.onTaskFetched() enter", Logger.Verbosity.DEFAULT);

            if (task == null || uri == null)
            {
                Logger.Log("Exit CUS.onTaskFetched due to null parameter", Logger.Verbosity.DEFAULT);
                return null;
            }

            var doc = new XmlDocument();
            XmlElement node;
            try
            {
                Logger.Log("Load task to document", Logger.Verbosity.DEFAULT);
                doc.LoadXml(task);
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to load XML document. ex: " + ex, Logger.Verbosity.DEFAULT);
                return null;
            }

            if (doc == null)
            {
                Logger.Log("doc == null", Logger.Verbosity.DEFAULT);
                return null;
            }

            // LoadXml keeps an XML declaration or a comment as the first child, so the root
            // element is taken from DocumentElement instead.
            node = doc.DocumentElement;
            if (node == null)
            {
                Logger.Log("node == null", Logger.Verbosity.DEFAULT);
                return null;
            }

            // lastFormData must be set before ResolveFormData runs because builders copy from it;
            // it is replaced even when ResolveFormData then returns null, and an exception from
            // the FormData constructor is not caught here.
            lastFormData = new PELDERIA.FormData(node, uri);
            return ResolveFormData(doc, node, uri);
        }

        /// <summary>
        /// Builds the form for the received task according to the name of its root element.
        /// </summary>
        private static PELDERIA.FormData ResolveFormData(XmlDocument xmlDocument, XmlElement node, Uri uri)
        {
            Logger.Log("CUS.onTaskFetched() enter", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            bool wrongNode = false;
            string lnName;

            try
            {
                if (node == null)
                {
                    Logger.Log("CUS.onTaskFetched() error: node==null (Perhaps there was a parsing error?) Exiting", Logger.Verbosity.DEFAULT);
                    return null;
                }

                // The root name is lowercased with the current culture before matching, so a case
                // only matches if its SchemaNodes constant is all lowercase.
                lnName = node.LocalName.ToLower();
                Logger.Log("onTaskFetched (xmldoc): nodeName is: -" + lnName, Logger.Verbosity.DEFAULT);

                switch (lnName)
                {
                    case PELDERIA.SchemaNodes.checkApp:
                        return CreateCheckAppData(node, uri);

                    case PELDERIA.SchemaNodes.chooseCert:
                        return CreateChooseCertData(node, uri);

                    case PELDERIA.SchemaNodes.pluginInfo:
                        return CreatePluginInfoData(node, uri);

                    case PELDERIA.SchemaNodes.sign:
                        return CreateSignData(node, uri);

                    case PELDERIA.SchemaNodes.attach:
                        return CreateAttachData(node, uri);

                    case PELDERIA.SchemaNodes.sendData:
                        // A send-data form whose auth method came out UNKNOWN gets it filled in by
                        // DetectAuthMethod through ref before it is returned; a null form yields
                        // null.
                        FormSendData sd = CreateSendData(node, uri);
                        if (sd == null)
                        {
                            Logger.Log("No form returned from onTaskFetched_getData. Returning null!", Logger.Verbosity.DEFAULT);
                            return null;
                        }
                        if (sd.auth == AuthMethod.UNKNOWN)
                        {
                            DetectAuthMethod(ref sd);
                            Logger.Log("onTaskFetched (xmldoc): getData updated AuthMethod to: " + sd.auth, Logger.Verbosity.DEFAULT);
                        }
                        return sd;

                    case PELDERIA.SchemaNodes.barcode:
                        return CreateBarcodeData(node, uri);

                    case PELDERIA.SchemaNodes.certRequest:
                        return CreateCertRequestData(node, uri);

                    case PELDERIA.SchemaNodes.makePfx:
                        return CreateMakePfxData(node, uri);

                    case PELDERIA.SchemaNodes.getArea:
                        return CreateGetAreaData(node, uri);

                    case PELDERIA.SchemaNodes.anonymize:
                        return CreateAnonymizeData(node, uri);

                    case PELDERIA.SchemaNodes.listCerts:
                        return CreateListCertsData(node, uri);

                    // An unknown root name is only logged, and the method ends at the final return
                    // null.
                    default:
                        wrongNode = true;
                        break;
                }

                if (wrongNode)
                {
                    Logger.Log("Wrong node name: " + lnName + "!", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex)
            {
                // Any exception from a builder is logged and swallowed, so the caller sees null
                // just as for an unknown root name.
                Logger.Log("CUSes.onTaskFetched() error: Perhaps there was a parsing error? E: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("CUS.onTaskFetched() exit", Logger.Verbosity.DEFAULT);
            }
            return null;
        }

        /// <summary>
        /// Combines the shared lastFormData that onTaskFetched set with the chooseCert node and the
        /// URI; a null node yields null.
        /// </summary>
        private static FormChooseCertData CreateChooseCertData(XmlElement node, Uri uri)
        {
            if (node == null)
            {
                return null;
            }

            return new FormChooseCertData(lastFormData, uri, node);
        }
        #endregion PELDERIA
        #endregion

    }
}
