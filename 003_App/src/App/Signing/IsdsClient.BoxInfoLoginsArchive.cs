/*
 * Covers three jobs: a data box info request, sending a file to the archive endpoint, and the
 * local store of saved logins. SendInfoRequest and DownloadMessage each build a SOAP envelope in
 * an XmlDocument and post it to an endpoint from GetEndPointUrl. Each returns null on transport
 * failure, wraps the raw HTTP response when validation fails, and otherwise wraps the parsed
 * result. Their Async variants put the arguments and a completion callback into a context object
 * whose handlers run on a new BackgroundWorker. LoadStoredLogins merges legacy registry logins
 * with those in an encrypted XML file, re-saves through SaveStoredLogins when migration or mode
 * conversion is needed, and deletes the registry value only after a successful save.
 */
using QuameLor.Core;
using QuameLor.Core.EncryptedFiles;
using QuameLor.Core.Login;
using QuameLor.Core.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace App.Signing
{
    public partial class IsdsClient
    {
        /// <summary>
        /// Sends a data box information request to ISDS.
        /// </summary>
        /// <returns> If successful, returns a response containing the requested data. If unsuccessful, returns null. </returns>
        internal SimpleResponse SendInfoRequest(string dbId, bool processingIndications, string dbType, string ico, string name, string dbOpenOrdinalId)
        {
            // Indent is paired with Unindent in the finally block, so every exit path restores the
            // log indentation, including early returns and exceptions.
            Logger.Log(StringTable.GetString2(330072), Logger.Verbosity.Basic);
            Logger.Indent();
            try
            {
                // The same version value goes to every CreateSoapElement call and to
                // SendXmlRequest, so changing it here changes both; DownloadMessage uses Soap12
                // instead.
                SoapVersion soapVersion = SoapVersion.Soap11;
                XmlDocument xml = new XmlDocument();
                XmlElement envelope = CreateSoapElement(xml, StringTable.GetString2(320208), soapVersion, null);
                envelope.SetAttribute(StringTable.GetString2(320225), StringTable.GetString2(313522));
                envelope.AppendChild(CreateSoapElement(xml, StringTable.GetString2(195819), soapVersion, null));
                XmlElement body = CreateSoapElement(xml, StringTable.GetString2(320244), soapVersion, null);
                XmlElement request = CreateWrapperElement(xml, StringTable.GetString2(330119));
                // The box ID is always appended, even when null or empty. The optional fields
                // below are appended only when non-empty, and the append order sets the child
                // order in the request.
                request.AppendChild(CreateElementWithValue(xml, StringTable.GetString2(321665), dbId));

                if (!string.IsNullOrEmpty(dbType))
                {
                    request.AppendChild(CreateElementWithValue(xml, StringTable.GetString2(330154), dbType));
                }

                if (!string.IsNullOrEmpty(ico))
                {
                    request.AppendChild(CreateElementWithValue(xml, StringTable.GetString2(330169), ico));
                }

                if (!string.IsNullOrEmpty(name))
                {
                    request.AppendChild(CreateElementWithValue(xml, StringTable.GetString2(330184), name));
                }

                // bool.ToString gives "True" or "False", so ToLower yields "true" or "false". This
                // flag is always sent and sits between the name and the opening ordinal.
                request.AppendChild(CreateElementWithValue(xml, StringTable.GetString2(330197), processingIndications.ToString().ToLower()));

                if (!string.IsNullOrEmpty(dbOpenOrdinalId))
                {
                    request.AppendChild(CreateElementWithValue(xml, StringTable.GetString2(330224), dbOpenOrdinalId));
                }

                body.AppendChild(request);
                envelope.AppendChild(body);
                xml.AppendChild(envelope);

                HttpWebResponse response = SendXmlRequest(xml, GetEndPointUrl(ISDSEndPoint.Info), soapVersion, null, null);
                // A null response means nothing usable came back; the caller gets null, the same
                // as when an exception is thrown.
                if (response == null)
                {
                    Logger.Log(StringTable.GetString2(320282), Logger.Verbosity.Basic);
                    return null;
                }

                // A failed validation returns the raw HTTP response wrapped rather than parsed, so
                // callers can tell a server-side error from a transport failure (null).
                if (!ValidateResponse(response))
                {
                    return new SimpleResponse(response);
                }

                Logger.Log(StringTable.GetString2(320343), Logger.Verbosity.Basic);
                // The request document is reused for the response; RemoveAll drops the envelope
                // built above before the response body is loaded.
                xml.RemoveAll();
                // Disposing here closes the response as soon as its stream has been read into the
                // document.
                using (response)
                {
                    xml.Load(response.GetResponseStream());
                }

                XmlNodeList responseItems = xml.GetElementsByTagName(StringTable.GetString2(330233), StringTable.GetString2(313522));
                if (responseItems == null)
                {
                    Logger.Log(StringTable.GetString2(330284), Logger.Verbosity.Basic);
                    return null;
                }

                Logger.Log(StringTable.GetString2(35091), Logger.Verbosity.Basic);
                // Only the first matching element in the given namespace is wrapped. When nothing
                // matches, the indexer yields null, and that null is passed to SimpleResponse.
                return new SimpleResponse(responseItems[0] as XmlElement);
            }
            catch (Exception ex)
            {
                // Any exception, including an XML parse error in the response, is logged with its
                // full text and turned into a null result.
                Logger.Log(string.Format(StringTable.GetString2(97453), ex), Logger.Verbosity.Basic);
                return null;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(330399), Logger.Verbosity.Basic);
            }
        }

        /// <summary>
        /// Sends a data box information request to ISDS in the background.
        /// </summary>
        internal void SendInfoRequestAsync(string dbId, bool processingIndications, string dbType, string ico, string name, string dbOpenOrdinalId, Action<SimpleResponse> completion)
        {
            // The context carries every argument and the callback to the worker. Its property
            // names differ from the parameter names, so this block is the one place that pairs
            // them.
            SearchContext context = new SearchContext();
            context.Client = this;
            context.Payload = dbId;
            context.IncludeArchived = processingIndications;
            context.SearchOwner = dbType;
            context.SearchAddress = ico;
            context.SearchSubject = name;
            context.SearchReference = dbOpenOrdinalId;
            context.OnCompleted = completion;

            Logger.Log(StringTable.GetString2(330442), Logger.Verbosity.Basic);
            try
            {
                // A new worker is created for each call and is not stored on the client, so
                // several info requests can be in flight at once.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += context.OnDoWork;
                worker.RunWorkerCompleted += context.OnWorkCompleted;

                if (!worker.IsBusy)
                    worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(16818) + ex.ToString(), Logger.Verbosity.Basic);
                // If starting the worker throws, the callback runs synchronously with null on the
                // calling thread, so callers must handle completion on either path.
                context.OnCompleted?.Invoke(null);
            }
        }

        /// <summary>
        /// Gets all stored logins
        /// </summary>
        /// <returns> List containing LoginInfo objects </returns>
        public static List<LoginInfo> LoadStoredLogins()
        {
            // Set when legacy registry data is read; together with a mode conversion, it triggers
            // the re-save into the encrypted file further down.
            bool loginsFound = false;
            List<LoginInfo> result = new List<LoginInfo>();
            Logger.Indent();
            try
            {
                string logins = QuameLor.Core.RegistrySettings.ISDS.Login;
                if (logins != null)
                {
                    Logger.Log(StringTable.GetString2(330501), Logger.Verbosity.Basic);
                    // A value containing the separator is the single-login form with separately
                    // protected user name and password. Otherwise, the whole value is one
                    // protected block of logins split by carriage returns.
                    if (logins.Contains(StringTable.GetString2(292724)))
                    {
                        // If parsing fails, loginsFound stays false, so that registry value is
                        // neither migrated nor deleted.
                        LoginInfo loginData = ParseStoredLogin(logins);
                        if (loginData != null)
                        {
                            result.Add(loginData);
                            loginsFound = true;
                        }
                    }
                    else
                    {
                        bool conversionOccurred;
                        // RemoveEmptyEntries skips blank segments, so a block such as "a\r\rb\r"
                        // yields two logins. An empty block still sets loginsFound, so the
                        // registry value is deleted after a successful save.
                        foreach (string loginDataString in QuameLor.Core.Util.Unprotect(logins, Constants.REG_ENT_ISDS_LOGINS, out conversionOccurred, System.Security.Cryptography.DataProtectionScope.CurrentUser).Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries))
                            result.Add(new LoginInfo(loginDataString));
                        loginsFound = true;
                    }
                    Logger.Log(StringTable.GetString2(330570), Logger.Verbosity.Basic);
                    if (loginsFound) Logger.Log(StringTable.GetString2(330633), Logger.Verbosity.Basic);
                }

                bool encryptedConversionOccurred = false;
                // A null or empty decrypted string means there are no file logins. Registry logins
                // gathered above still go through the migration step.
                string encryptedLogins = new EncryptedStringFile(GetLoginFilePath()).DecryptContent(false);
                if (!String.IsNullOrEmpty(encryptedLogins))
                {
                    Logger.Log(StringTable.GetString2(330740), Logger.Verbosity.Basic);

                    XmlDocument encryptedLoginsDoc = new XmlDocument();
                    encryptedLoginsDoc.LoadXml(encryptedLogins);
                    XmlNodeList loginsNodeList = encryptedLoginsDoc.GetElementsByTagName(StringTable.GetString2(330769));
                    if (loginsNodeList == null || loginsNodeList.Count == 0)
                    {
                        Logger.Log(StringTable.GetString2(330790), Logger.Verbosity.Basic);
                        // This early return skips the migration save, the registry deletion and
                        // the sorting, so any registry logins are returned as read and unsorted.
                        return result;
                    }

                    XmlElement loginsNode = loginsNodeList[0] as XmlElement;
                    // The encryption mode comes from the root element's attribute and falls back
                    // to LoginEncryptionMode.ProtectedPassword. The out flag marks a conversion, and that
                    // alone forces a re-save below even when no registry logins exist.
                    LoginEncryptionMode loginsNodeEncryptionMode = StoredLoginXmlHelper.ResolveEncryptionMode(
                        loginsNode?.GetAttribute(StringTable.GetString2(330863)), LoginEncryptionMode.ProtectedPassword, out encryptedConversionOccurred);

                    // Login elements are looked up across the whole document, not only under the
                    // root element, and each one is read with the mode resolved from the root.
                    XmlNodeList data = encryptedLoginsDoc.GetElementsByTagName(StringTable.GetString2(310621));
                    foreach (XmlElement storedLoginNode in data)
                    {
                        try
                        {
                            // A malformed entry is logged and skipped, so the remaining logins
                            // still load.
                            result.Add(new LoginInfo(storedLoginNode, loginsNodeEncryptionMode));
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(StringTable.GetString2(330894) + ex.Message + StringTable.GetString2(2623), Logger.Verbosity.Basic);
                        }
                    }
                }

                // Legacy logins found or encryption mode converted: store the data again
                if (loginsFound || encryptedConversionOccurred)
                {
                    Logger.Log(StringTable.GetString2(330957), Logger.Verbosity.Basic);
                    // The merged list of registry and file logins is written back. The registry
                    // value is removed only when the save reports success, so after a failed save
                    // the legacy data is read again on the next load.
                    if (SaveStoredLogins(ref result))
                    {
                        try
                        {
                            // A failed deletion is only logged; the loaded list is still returned.
                            QuameLor.Core.RegistrySettings.ISDS.DeleteLogin();
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(StringTable.GetString2(331024) + ex.ToString(), Logger.Verbosity.Basic);
                        }
                    }
                }

                // Sorting happens after the save, so the file keeps load order, while callers
                // receive the list in LoginOrdering order.
                if (result.Count > 1)
                    result.Sort(LoginOrdering.Instance.CompareOrder);

            }
            catch (Exception ex)
            {
                // Any other exception is logged, and the logins gathered so far are returned
                // instead of null.
                Logger.Log(string.Format(StringTable.GetString2(331111), ex), Logger.Verbosity.Basic);
            }
            finally
            {
                Logger.Unindent();
            }
            return result;
        }

        private static LoginInfo ParseStoredLogin(string connection)
        {
            LoginInfo fromstring = null;
            try
            {
                // Empty entries are removed, so "u<sep>p<sep>x" gives three parts of which only
                // the first two are used, while "<sep>p" gives one part and the method returns
                // null.
                string[] elements = connection.Split(new[] { StringTable.GetString2(292724) }, StringSplitOptions.RemoveEmptyEntries);
                if (elements.Length >= 2)
                {
                    bool dataConverted;
                    // The user name and the password are each unprotected with their own entropy
                    // constant and the current-user scope.
                    string username = QuameLor.Core.Util.Unprotect(elements[0], Constants.REG_ENT_ISDS_USER, out dataConverted, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                    bool passwordConverted;
                    string password = QuameLor.Core.Util.Unprotect(elements[1], Constants.REG_ENT_ISDS_PASS, out passwordConverted, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                    Logger.Log(StringTable.GetString2(107543), Logger.Verbosity.Basic);
                    // The stored value holds no display name, so the default name is used, and the
                    // login is given the Basic type.
                    fromstring = new LoginInfo(new[] { ErrorMessages.DataboxLogin_DefaultName, QuameLor.Core.Util.StringOrEmpty(username), QuameLor.Core.Util.StringOrEmpty(password) }, LoginInfo.LoginType.Basic);

                }
            }
            catch (Exception ex)
            {
                // Any decryption or split failure is logged, and null is returned.
                Logger.Log(StringTable.GetString2(331170) + ex.ToString(), Logger.Verbosity.Basic);

            }
            return fromstring;
        }

        /// <summary>
        /// Writes the stored logins to the encrypted file.
        /// </summary>
        /// <param name="logins"> List containing LoginInfo objects </param>
        /// <returns> True if succesfull </returns>
        public static bool SaveStoredLogins(ref List<LoginInfo> logins)
        {
            // ClearedFlag is the return value. It starts as true, so a null list or a null file
            // path returns true without anything being written.
            FlagResetContext context = new FlagResetContext();
            context.ClearedFlag = true;
            if (logins != null)
            {
                try
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    StringBuilder builder = new StringBuilder();
                    using (XmlWriter writer = XmlWriter.Create(builder, settings))
                    {
                        // If BuildXmlDocument returns null, the null-conditional skips Save, and
                        // the builder then holds no document content.
                        StoredLoginXmlHelper.BuildXmlDocument(logins, StringTable.GetString2(330769))?.Save(writer);
                    }
                    string filePath = GetLoginFilePath();
                    if (filePath != null)
                    {
                        // The content is encrypted with the context's ResetFlag callback. The flag
                        // is set to true once EncryptContent returns, so a completed write always
                        // reports true.
                        new EncryptedStringFile(filePath).EncryptContent(
                            builder.ToString(), 3, context.ResetFlag);
                        context.ClearedFlag = true;
                        // Hidden is added on top of the existing attributes and is re-applied on
                        // every save.
                        File.SetAttributes(filePath, File.GetAttributes(filePath) | FileAttributes.Hidden);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(StringTable.GetString2(331243) + ex.ToString(), Logger.Verbosity.Basic);
                    // A failure in building, encrypting or setting the attributes returns false,
                    // which makes LoadStoredLogins keep the registry value.
                    context.ClearedFlag = false;
                }
            }
            return context.ClearedFlag;
        }

        public X509Certificate2 GetClientCertificate() { return ClientCertificate; }

        /// <summary>
        /// CancelAsync only requests a stop, and the DoWork handler must observe it. Nothing
        /// happens when Worker is null or idle.
        /// </summary>
        public void CancelRequest() {
            if (Worker != null)
                if (Worker.IsBusy)
                {
                    Logger.Log(StringTable.GetString2(331300), Logger.Verbosity.Basic);
                    Worker.CancelAsync();
                }
        }

        private static string GetLoginFilePath()
        {
            // LastEndPointUrl holds the login file path here. It is kept while that file exists
            // and is otherwise rebuilt from the home folder, so reads and writes then use the
            // default location.
            if (null == LastEndPointUrl || !File.Exists(LastEndPointUrl))
            {
                LastEndPointUrl = QuameLor.Core.Util.GetHomeFolder(null) + StringTable.GetString2(331359);
                Logger.DebugLog(StringTable.GetString2(331376) + LastEndPointUrl);
            }
            return LastEndPointUrl;
        }

        /// <summary>
        /// Sends the file to the archive service and returns the resulting document.
        /// </summary>
        /// <param name="filePath"> Path of the file to send </param>
        /// <returns> The response, or null if unsuccessful. </returns>
        internal ResultDocumentResponse DownloadMessage(string filePath)
        {
            Logger.Log(StringTable.GetString2(331417), Logger.Verbosity.Basic);
            Logger.Indent();
            try
            {
                string fileName = QuameLor.Core.Util.ExtractFileName(filePath, true, "");
                // The file is described as an attachment. FileInfo.Length throws for a missing
                // file, and the catch below turns that into a null result.
                EnvelopeInfo attachment = new EnvelopeInfo()
                {
                    Sender = fileName,
                    Subject = StringTable.GetString2(319591),
                    Identifier = filePath,
                    Size = new FileInfo(filePath).Length,
                    IsEnabled = false
                };

                SoapVersion soapVersion = SoapVersion.Soap12;
                XmlDocument xml = new XmlDocument();
                XmlElement envelope = CreateSoapElement(xml, StringTable.GetString2(320208), soapVersion, null);
                envelope.SetAttribute(StringTable.GetString2(320225), StringTable.GetString2(313522));
                envelope.AppendChild(CreateSoapElement(xml, StringTable.GetString2(195819), soapVersion, null));
                XmlElement body = CreateSoapElement(xml, StringTable.GetString2(320244), soapVersion, null);
                XmlElement request = CreateWrapperElement(xml, StringTable.GetString2(331468));
                XmlElement content = CreateWrapperElement(xml, StringTable.GetString2(326861));
                // The include element refers to the attachment by its Label, which ties the SOAP
                // body to the multipart part that carries the file.
                XmlElement include = xml.CreateElement(StringTable.GetString2(327207), StringTable.GetString2(327214), StringTable.GetString2(327229));
                include.SetAttribute(StringTable.GetString2(327304), StringTable.GetString2(327313) + attachment.Label);
                content.AppendChild(include);
                request.AppendChild(content);
                body.AppendChild(request);
                envelope.AppendChild(body);
                xml.AppendChild(envelope);

                // The header value is the same string that is checked against the response content
                // type further down.
                WebHeaderCollection headers = new WebHeaderCollection()
                {
                    { StringTable.GetString2(318518), StringTable.GetString2(322131) }
                };

                // The request name passed here is the same string used for the request wrapper
                // element above.
                HttpWebResponse response = SendMultipartRequest(GetEndPointUrl(ISDSEndPoint.Arch), xml, StringTable.GetString2(331468), attachment, headers, null);
                if (response == null)
                {
                    Logger.Log(StringTable.GetString2(320282), Logger.Verbosity.Basic);
                    return null;
                }

                if (!ValidateResponse(response))
                {
                    Logger.Log(string.Format(StringTable.GetString2(319783), response.StatusCode, QuameLor.Core.Util.StringValueOrNullStr(response.StatusDescription)), Logger.Verbosity.Basic);
                    return new ResultDocumentResponse(response);
                }

                Logger.Log(StringTable.GetString2(320343), Logger.Verbosity.Basic);
                // A response whose content type contains that value is handed over directly as the
                // document, with the original file name. Any other successful response is parsed
                // as SOAP XML.
                if (response.ContentType != null && response.ContentType.Contains(StringTable.GetString2(322131)))
                {
                    return new ResultDocumentResponse(response, fileName);
                }

                xml.RemoveAll();
                using (response)
                {
                    xml.Load(response.GetResponseStream());
                }
                XmlNodeList responseItems = xml.GetElementsByTagName(StringTable.GetString2(331507), StringTable.GetString2(313522));
                if (responseItems == null)
                {
                    Logger.Log(StringTable.GetString2(331562), Logger.Verbosity.Basic);
                    return null;
                }

                Logger.Log(StringTable.GetString2(35091), Logger.Verbosity.Basic);
                // When nothing matches, the indexer yields null, the cast passes it through, and
                // the response wraps a null element.
                return new ResultDocumentResponse((XmlElement)responseItems[0], fileName);
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(StringTable.GetString2(97453), ex), Logger.Verbosity.Basic);
                return null;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(331681), Logger.Verbosity.Basic);
            }
        }

        /// <summary>
        /// Sends the file to the archive service in the background.
        /// </summary>
        internal void DownloadMessageAsync(string filePath, Action<ResultDocumentResponse> completion)
        {
            // The file path is not kept in the context; it reaches the DoWork handler as the
            // RunWorkerAsync argument.
            DataBoxDetailContext context = new DataBoxDetailContext();
            context.Client = this;
            context.OnCompleted = completion;

            Logger.Log(StringTable.GetString2(331728), Logger.Verbosity.Basic);
            try
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += context.OnDoWork;
                worker.RunWorkerCompleted += context.OnWorkCompleted;
                worker.RunWorkerAsync(filePath);
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(16818) + ex.ToString(), Logger.Verbosity.Basic);
                // As in SendInfoRequestAsync, a failure to start reports null synchronously
                // through the callback.
                context.OnCompleted?.Invoke(null);
            }
        }
    }
}
