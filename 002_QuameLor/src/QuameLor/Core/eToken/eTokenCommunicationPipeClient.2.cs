/*
 * Sends login records and control commands to a pipe server through the inherited Send method, and
 * turns its text replies into results. Commands that carry a login first turn it into XML, either
 * through LoginToXML or as a bare ID wrapped in <root><ID>. They then encrypt it with the key for
 * a randomly chosen version and send "command;version;ciphertext". Replies are split on ';', with
 * the first field read as a bool and any second field taken as an error message. Most methods log
 * and swallow exceptions, and pair Logger.Indent with Unindent in finally. The user switch runs on
 * a BackgroundWorker and reports its outcome through OnSwitchUserResult.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Login;
using QuameLor.Core.Pipes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Xml;
using static QuameLor.Core.Pipes.PipeMessageData;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// This class is meant to provide communication with the COM server.
    /// </summary>
    public class eTokenCommunicationPipeClient : PipeClient
    {
        /// <summary>
        /// Connects to the pipe name returned by Util.GetDefaultETokenCommPipeServerName; the other
        /// constructor targets a caller-chosen pipe id instead.
        /// </summary>
        public eTokenCommunicationPipeClient()
            : base(Util.GetDefaultETokenCommPipeServerName()) { }
        public eTokenCommunicationPipeClient(string pipeId)
            : base(pipeId) { }

        #region public methods

        #region Import methods

        /// <summary>
        /// Returns an empty string for a null login, and every caller here checks for that and
        /// stops. Otherwise it returns a single element named "login" (taken from the parameter
        /// name via nameof) with one attribute per field.
        /// </summary>
        private string LoginToXML(AppLogin login)
			    {
            string xml = string.Empty;
			      if (login != null) {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement($"{nameof(login)}");

                // Null fields become empty attributes. Each value is HTML-encoded before
                // SetAttribute, and the XML writer escapes it again, so a receiver must undo both
                // layers. For example, an '&' in a password is saved as "&amp;amp;".
                root.SetAttribute($"{AppLogin.ATTRIBUTE_LOGIN_ID}",
                                  HttpUtility.HtmlEncode(Util.StringOrEmpty(login.ID)));
					       root.SetAttribute($"{AppLogin.ATTRIBUTE_LOGIN_TYPE}",
                                  HttpUtility.HtmlEncode(login.TypeString));
                root.SetAttribute($"{AppLogin.ATTRIBUTE_LOGIN_ALIAS}",
                                  HttpUtility.HtmlEncode(Util.StringOrEmpty(login.Alias)));
                root.SetAttribute($"{AppLogin.ATTRIBUTE_USERNAME}",
                                  HttpUtility.HtmlEncode(Util.StringOrEmpty(login.Username)));
                root.SetAttribute($"{AppLogin.ATTRIBUTE_PASSWORD}",
                                  HttpUtility.HtmlEncode(Util.StringOrEmpty(login.Password)));
                // The URL attribute is written only for AppLoginCompany instances, so a receiver
                // sees logins both with and without it.
                if (login is AppLoginCompany)
					{
                    root.SetAttribute($"{AppLoginCompany.ATTRIBUTE_COMP_URL}",
                                      HttpUtility.HtmlEncode(Util.StringOrEmpty(
                                          (login as AppLoginCompany).URL)));
					}

				// IsDefault is written as bool.TrueString or bool.FalseString, so the attribute
				// holds "True" or "False" and needs no HTML encoding.
				root.SetAttribute($"{AppLogin.ATTRIBUTE_DEFAULT}",
                                  login.IsDefault ? bool.TrueString : bool.FalseString);

                doc.AppendChild(root);

                using (StringWriter sw = new StringWriter())
                {
                    // OmitXmlDeclaration keeps the output to the element alone, so the text that
                    // gets encrypted starts directly with <login.
                    using (XmlWriter xw = XmlWriter.Create(sw, new XmlWriterSettings() { OmitXmlDeclaration = true }))
                    {
                        doc.Save(xw);
                    }
                    // Read only after the inner using has ended, because disposing the XmlWriter
                    // flushes its buffered output into sw.
                    xml = sw.ToString();
				      }
            }
			      return xml;
    }

        /// <summary>
        /// Sends an XML document with login data to the true2FA driver so that it can
        /// import the login information for use during authentication.
        /// </summary>
        /// <remarks>
        /// This method executes silently with respect to any synchronous errors it may
        /// encounter, logging the incident and returning to its caller. No errors
        /// or exceptions are returned from this method.
        /// </remarks>
        /// <param name="login">
        /// Login data encapsulated in an AppLogin object to be imported into the driver.
        /// </param>
        public void SendImportCommand(AppLogin login, string responseListenerID)
        {
            // The finally block below undoes this indent on every exit path, including the early
            // returns, so log indentation stays balanced.
            Logger.Log("SendImportCommand()", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            try
            {
                string xmlLogins = "";
                // A null login is not treated as an error: the else branch sends the import
                // command with only the listener ID, so that message has two fields instead of
                // four.
                if (login != null)
                {
                    xmlLogins = LoginToXML(login);
                    // Silently ignore empty import list
                    if (string.IsNullOrEmpty(xmlLogins))
                    {
                        Logger.Log("Input string list is empty! Returning..", Logger.Verbosity.DEFAULT);
                        return;
                    }

                    // Encrypt the import data using AES/DER
                    int version = new Random().Next(100) + 2;
                    // Random().Next(100) yields 0..99, so version lies in 2..101. For example, a
                    // draw of 37 gives version 39, whose key is looked up here and whose number
                    // travels in the message. A null key leads to a null ciphertext, which the
                    // next check treats as empty.
                    byte[] key  = Util.GetKeyForVersion(version);
                    string xmlLoginsEncrypted = (key == null)
                        ? null
                        : Util.EncryptAESToCompoundString(xmlLogins, key, false, true, out _);

                    // Covers both a missing key and an encryption that returned nothing; in either
                    // case nothing is sent.
                    if (string.IsNullOrEmpty(xmlLoginsEncrypted))
                    {
                        Logger.Log("Encrypted String is empty! Returning..", Logger.Verbosity.DEFAULT);
                        return;
                    }

                    // Fields are command;version;ciphertext;listener ID, in that order. The reply
                    // from Send is discarded.
                    Send($"{PacketsImport.CMD_IMPORT};{version};{xmlLoginsEncrypted};{Util.StringOrEmpty(responseListenerID)}", false, CONNECTION_TIMEOUT);
                }
                else
                {
                    Send($"{PacketsImport.CMD_IMPORT};{Util.StringOrEmpty(responseListenerID)}", false, CONNECTION_TIMEOUT);
                }
            }
            catch (Exception e) { Logger.Log("...:" + e.ToString(), Logger.Verbosity.DEFAULT); }
            finally
            {
                Logger.Unindent();
                Logger.Log("exiting..", Logger.Verbosity.DEFAULT);
            }
        }
        #endregion // Import methods

        #region Send Message methods

        /// <summary>
        /// Notifies the server that an import succeeded; nothing is returned to the caller and
        /// exceptions from Send are not caught here.
        /// </summary>
        public void SendImportSuccessfulMessage()
        {
            string response = Send(PipeMessages.MSG_IMPORT_SUC, false, CONNECTION_TIMEOUT);
        }

        /// <summary>
        /// Notifies the server of a failed login; the reply is ignored and exceptions propagate to
        /// the caller.
        /// </summary>
        public void SendLoginFailedMessage()
        {
            Send(PipeMessages.MSG_LOGIN_FAILED, false, CONNECTION_TIMEOUT);
        }

        /// <summary>
        /// Notifies the server of a successful login; the reply is ignored and exceptions propagate
        /// to the caller.
        /// </summary>
        public void SendLoginSuccessfulMessage()
        {
            string response = Send(PipeMessages.MSG_LOGIN_SUC, false, CONNECTION_TIMEOUT);
        }

        #endregion // Send Message methods

        /// <summary>
        /// Sends a Logout command to the true2FA driver. The driver is expected to log
        /// out of any active PKI authentication sessions and become lock down until the
        /// next import/login event.
        /// </summary>
        public void SendLogoutCommand()
        {
            // account for the driver blocking on non-ack'ed message, wait a short timeout
            string response = Send(PacketsLogout.CMD_LOGOUT, false, timeOutMS: 2000);
        }

        /// <summary>
        /// Returns the server's raw reply to the version command. Unlike most methods here,
        /// exceptions from Send are not caught.
        /// </summary>
        public string SetGetVersionCommand()
        {
            return Send(PacketsVersion.CMD_VERS, true, CONNECTION_TIMEOUT);
        }

        /// <summary>
        /// Returns true only when the first field of the reply parses as true, e.g. "True;" or
        /// "true;text". Any validation, encryption or parsing failure leaves it false. errorMessage
        /// receives a resource string on bad input, the reply's second field, or an exception
        /// message.
        /// </summary>
        public bool SendAddLoginCommand(AppLogin login, out string errorMessage)
        {
            Logger.Log("SendAddLoginCommand()", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            bool result = false;
            errorMessage = null;

            try
            {
                if (login == null)
                {
                    Logger.Log("Input (login) parameter null!..", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_InvalidParameter;
                    return result;
                }

                string xmlLogins = LoginToXML(login);

                if (string.IsNullOrEmpty(xmlLogins))
                {
                    Logger.Log("Input (login) empty!..", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_LoginToXML;
                    return result;
                }

                // Encrypt the import data using AES/DER
                int version = new Random().Next(100) + 2;
                // Same random version and key lookup as in SendImportCommand. A missing key ends
                // in the "Encrypted String is empty" log with a false result and errorMessage
                // still null.
                byte[] key  = Util.GetKeyForVersion(version);
                string xmlLoginsEncrypted = (key == null)
                    ? null
                    : Util.EncryptAESToCompoundString(xmlLogins, key, false, true, out _);

                if (!string.IsNullOrEmpty(xmlLoginsEncrypted))
                {
                    // Waits up to 10000 ms for a reply. If Send returns null, Split throws and the
                    // catch below reports that exception's message.
                    string[] response = Send($"{PacketsAddLogin.CMD_ADDLOGIN};{version};{xmlLoginsEncrypted}",
                                              true, 
                                              10000)
                                       .Split(';');

                    if (response.Length > 0)
                    {
                        // TryParse sets result to false on an unparsable field. Example:
                        // "False;Duplicate" gives false with errorMessage "Duplicate". An error
                        // text that itself contains ';' keeps only its first piece.
                        bool.TryParse(response[0], out result);
                        if (response.Length > 1)
                        {
                            errorMessage = response[1];
                        }
                    }
                }
                else { Logger.Log("Encrypted String is empty!..", Logger.Verbosity.DEFAULT); }
            }
            catch (Exception e) {
                Logger.Log("...:" + e.ToString(), Logger.Verbosity.DEFAULT);
                // Only e.Message reaches the caller; the full exception text goes to the log.
                errorMessage = e.Message;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"exiting.. result:({result})..", Logger.Verbosity.DEFAULT);
            }
			      return result;
        }

        /// <summary>
        /// Mirrors SendAddLoginCommand with the update command: same validation, encryption, 10000
        /// ms wait and "bool;message" reply handling.
        /// </summary>
        public bool SendUpdateLoginCommand(AppLogin updatedLogin, out string errorMessage)
        {
            Logger.Log("SendUpdateLoginCommand()", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            bool result = false;
            errorMessage = null;

            try
            {
                if (updatedLogin == null)
                {
                    Logger.Log("Empty (updatedLogin) parameter!..", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_InvalidParameter;
                    return result;
                }

                string xmlLogins = LoginToXML(updatedLogin);
                if (string.IsNullOrEmpty(xmlLogins))
                {
                    Logger.Log("Empty (updatedLogin) parameter!..", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_LoginToXML;
                    return result;
                }

                // Encrypt the import data using AES/DER
                int version = new Random().Next(100) + 2;
                byte[] key  = Util.GetKeyForVersion(version);
                string xmlLoginsEncrypted = (key == null)
                    ? null
                    : Util.EncryptAESToCompoundString(xmlLogins, key, false, true, out _);

                if (!string.IsNullOrEmpty(xmlLoginsEncrypted))
                {
                    string[] response = Send($"{PacketsUpdateLogin.CMD_UPDATELOGIN};{version};{xmlLoginsEncrypted}", 
                                             true, 
                                             10000).
                                                Split(';');

                    if (response.Length > 0)
                    {
                        bool.TryParse(response[0], out result);
                        if (response.Length > 1)
                        {
                            errorMessage = response[1];
                        }
                    }
                }
                else { Logger.Log("Encrypted String is empty!..", Logger.Verbosity.DEFAULT); }
            }
            catch (Exception e) {
                Logger.Log("...:" + e.ToString(), Logger.Verbosity.DEFAULT);
                errorMessage = e.Message;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"exiting.. result:({result})..", Logger.Verbosity.DEFAULT);
            }
			      return result;
        }

        /// <summary>
        /// Sends only the login's ID, not the full LoginToXML output. A null login returns false
        /// with errorMessage left null, unlike the add and update methods.
        /// </summary>
        public bool SendRemoveLoginCommand(AppLogin removedLogin, out string errorMessage)
        {
            Logger.Log("SendRemoveLoginCommand()", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            bool result = false;
            errorMessage = null;

            try
            {
                if (removedLogin == null)
                {
                    Logger.Log("Input (removedLogin) parameter is null!..", Logger.Verbosity.DEFAULT);
                    return result;
                }

                // Produces <root><ID>value</ID></root>, since nameof(AppLogin.ID) evaluates to
                // "ID".
                string xmlLogins = $"<root><{nameof(AppLogin.ID)}>" + 
                                   Util.StringOrEmpty(removedLogin.ID) + 
                                   $"</{nameof(AppLogin.ID)}></root>";

                // Encrypt the import data using AES/DER
                int version = new Random().Next(100) + 2;
                byte[] key  = Util.GetKeyForVersion(version);
                string xmlLoginsEncrypted = (key == null)
                    ? null
                    : Util.EncryptAESToCompoundString(xmlLogins, key, false, true, out _);

                if (!string.IsNullOrEmpty(xmlLoginsEncrypted))
                {
                    string[] response = Send($"{PacketsRemoveLogin.CMD_REMLOGIN};{version};{xmlLoginsEncrypted}", 
                                             true, 
                                             10000).
                                                Split(';');

                    // Reply handling matches SendAddLoginCommand: the first field is read as a
                    // bool and an optional second field becomes errorMessage.
                    if (response.Length > 0)
                    {
                        bool.TryParse(response[0], out result);
                        if (response.Length > 1)
                        {
                            errorMessage = response[1];
                        }
                    }
                }
                else { Logger.Log("Encrypted String is empty!..", Logger.Verbosity.DEFAULT); }
            }
            catch (Exception e) {
                Logger.Log("...:" + e.ToString(), Logger.Verbosity.DEFAULT);
                errorMessage = e.Message;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"exiting.. result:({result})..", Logger.Verbosity.DEFAULT);
            }
			      return result;
        }

        /// <summary>
        /// Handlers receive the client that sent the command and whether the server's reply parsed
        /// as true.
        /// </summary>
        public delegate void OnSwitchUserResultHandler(eTokenCommunicationPipeClient sender, bool result);

        public event OnSwitchUserResultHandler OnSwitchUserResult;

        /// <summary>
        /// Returns at once in every case. A null login or blank ID is logged and no event is
        /// raised; otherwise the switch is sent on a BackgroundWorker and OnSwitchUserResult fires
        /// when it completes.
        /// </summary>
        public void SendSwitchUserCommandAsync(AppLogin switchTo)
        {
            if (string.IsNullOrWhiteSpace(switchTo?.ID))
            {
                Logger.Log("Empty login (ID) - aborting operation", Logger.Verbosity.DEFAULT);
                return;
            }

            // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised on the
            // SynchronizationContext captured by RunWorkerAsync, if one exists, such as a UI
            // thread.
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (sender, e) =>
            {
                bool result = false;
                // The login arrives through e.Argument, which carries the switchTo value passed to
                // RunWorkerAsync below.
                AppLogin user = e.Argument as AppLogin;

                string xmlLogins = $"<root><{nameof(AppLogin.ID)}>"
                                 + Util.StringOrEmpty(user?.ID)
                                 + $"</{nameof(AppLogin.ID)}></root>";

                // Encrypt the import data using AES/DER
                int version = new Random().Next(100) + 2;
                byte[] key  = Util.GetKeyForVersion(version);
                string xmlLoginsEncrypted = (key == null)
                    ? null
                    : Util.EncryptAESToCompoundString(xmlLogins, key, false, true, out _);

                if (!string.IsNullOrEmpty(xmlLoginsEncrypted))
                {
                    // Only Send and the parse are guarded. The whole reply must be a bool string
                    // such as "True"; anything else leaves result false.
                    try
                    {
                        bool.TryParse(Send($"{PacketsSwitchUser.CMD_SWITCHUSER};"
                                          + $"{version};{xmlLoginsEncrypted}", 
                                           true, 
                                           CONNECTION_TIMEOUT), 
                                      out result);
                    }
                    catch (Exception ex) { Logger.Log($"Exception switching users:\n{ex}", Logger.Verbosity.DEFAULT); }
                }
                else { Logger.Log("Encrypted String is empty!..", Logger.Verbosity.DEFAULT); }

                // Stored so the completed handler can read it after the worker finishes.
                e.Result = result;
            };
            // The pattern match turns any non-bool Result into false. With no subscribers, the
            // null-conditional skips the call.
            bw.RunWorkerCompleted += (sender, e) =>
                                     OnSwitchUserResult?.Invoke(this, 
                                         e.Result is bool r && r);
            bw.RunWorkerAsync(switchTo);
        }

        /// <summary>
        /// Sends a command to the COM Server instructing it to determine whether
        /// it has knowledge of a login matching the specified parameters.
        /// </summary>
        /// <param name="login">
        /// The login to ascertain the presence of in the COM Server.
        /// </param>
        /// <returns>
        /// True iff the COM Server has knowledge of the presence of the
        /// specified login.
        /// </returns>
        public bool SendHasLoginCommand(AppLogin login, int timeOutMS)
        {
            // Uses the caller's timeout. A null or empty login, a missing key or an exception all
            // return false with no error detail.
            Logger.Log("SendHasLoginCommand()", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            bool result = false;
            try
            {
                if (login == null)
                {
                    Logger.Log("Input (login) parameter null!..", Logger.Verbosity.DEFAULT);
                    return result;
                }

                string xmlLogin = LoginToXML(login);
                if (string.IsNullOrEmpty(xmlLogin))
                {
                    Logger.Log("Input (login) empty!..", Logger.Verbosity.DEFAULT);
                    return result;
                }

                // Encrypt the import data using AES/DER
                int version = new Random().Next(100) + 2;
                byte[] key  = Util.GetKeyForVersion(version);
                string xmlLoginsEncrypted = (key == null)
                    ? null
                    : Util.EncryptAESToCompoundString(xmlLogin, key, false, true, out _);

                if (!string.IsNullOrEmpty(xmlLoginsEncrypted))
                {
                    // The entire reply must parse as a bool, so a reply such as "True;extra" fails
                    // TryParse and yields false.
                    bool.TryParse(Send($"{PacketsHasLogin.CMD_HASLOGIN};"
                                       + $"{version};{xmlLoginsEncrypted}", 
                                       true, 
                                       timeOutMS),
                                  out result);
                }
                else { Logger.Log("Encrypted String is empty!..", Logger.Verbosity.DEFAULT); }
            }
            catch (Exception e) { Logger.Log("...:" + e.ToString(), Logger.Verbosity.DEFAULT); }
            finally
            {
                Logger.Unindent();
                Logger.Log("exiting.. result:(" + result + ")..", Logger.Verbosity.DEFAULT);
            }
            return result;
        }

        /// <summary>
        /// Sends a command to the driver instructing it to determine whether it has knowledge of 
        /// a set of logins matching the ID's passed.  It then returns the ones it thinks it knows
        /// about (intersection).
        /// </summary>
        /// <param name="idList">
        /// ID list of logins to ascertain the presence of in the driver.
        /// </param>
        /// <remarks>
        /// This is just to determine which ones the driver thinks it has, it is just an informational operation.
        /// </remarks>
        /// <returns>
        /// Intersection of the logins passed and the logins which the driver registers.  Null if none.
        /// </returns>
        public List<string> SendGetLoginIDIntersectionCommand(List<string> idList, int timeOutMS)
        {
            // Unlike the other methods, no entry message is logged; only the indentation is added,
            // and the finally removes it.
            Logger.Indent();

            List<string> result = null;

            try
            {
                // The JSON array is appended directly after the command text with no ';'
                // separator. For example, IDs a and b give the command followed by ["a","b"], and
                // a null idList serializes as "null".
                string response = Send($"{PacketsKnownLoginIDIntersection.CMD_KNOWNLOGIN_418_ID}" 
                                       + Newtonsoft.Json.JsonConvert.SerializeObject(idList), 
                                       true, 
                                       timeOutMS);

                // A blank reply or the UNS reply (compared case-insensitively) leaves result null.
                // Any other reply must be a JSON string array; a JSON null also yields null, and
                // malformed JSON throws into the catch, which returns null as well.
                if (!string.IsNullOrWhiteSpace(response)
                    && !response.EqualsIgnoreCase(PipeMessages.UNS))
                    result = Newtonsoft.Json.JsonConvert
                                        .DeserializeObject<List<string>>(response);
            }
            catch (Exception e)  {
                Logger.Log($"Exception - returning null results:\n{e}", Logger.Verbosity.DEFAULT);
            }
            finally { Logger.Unindent(); }

            return result;
        }

        /// <summary>
        /// Sends the true2FA driver an open command with a short timeout.
        /// Any exception is logged.
        /// </summary>
        public void SendOpenCommand()
        {
            try
            {
                // Uses a fixed 1500 ms timeout instead of CONNECTION_TIMEOUT, and the reply is
                // discarded.
                string response = Send(PacketsOpen.CMD_OPEN, false, timeOutMS: 1500);
            }
            catch (Exception e)
            {
                Logger.Log($"Failed to open driver:{e}", Logger.Verbosity.DEFAULT);
            }
        }
        #endregion // public Send methods
    }
}
