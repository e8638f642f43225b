/*
 * Sends login-management and session commands to another process through the Send method inherited
 * from PipeClient. Login records are serialized to a single XML element by LoginToXML. That
 * element is encrypted with a key looked up from a randomly chosen version number, and framed as a
 * tag, the version and the ciphertext joined by semicolons. Synchronous callers get a bool, and
 * sometimes an error message, parsed from the reply. The user switch runs on a BackgroundWorker
 * and reports through the OnSwitchUserResult event. The longer command methods catch and log
 * exceptions instead of throwing them, and pair Logger.Indent with Unindent in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using QuameLor.Core.Login;
using Newtonsoft.Json;
using System.Web;
using System.IO;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core.eToken
{
    public class eTokenCommunicationPipeClient : QuameLor.Core.Pipes.PipeClient
    {
        /// <summary>
        /// Connects under the pipe name returned by Util.GetDefaultPipeName; the second constructor
        /// lets a caller choose the pipe by id instead.
        /// </summary>
        public eTokenCommunicationPipeClient() : base(Util.GetDefaultPipeName())
        {
        }

        public eTokenCommunicationPipeClient(string pipeId) : base(pipeId)
        {
        }

        // PRIVATE

        private String LoginToXML(AppLogin login)
        {
            // A null login yields an empty string, which each caller checks with IsNullOrEmpty and
            // treats as a serialization failure.
            string result = string.Empty;
            if (login != null)
            {
                XmlDocument document = new XmlDocument();
                XmlElement loginElement = document.CreateElement("Login");
                // Text values pass through HtmlEncode, with ID, Alias, Username and Password also
                // wrapped in StringOrEmpty first; TypeString is encoded as it stands.
                loginElement.SetAttribute("ID", HttpUtility.HtmlEncode(Util.StringOrEmpty(login.ID)));
                loginElement.SetAttribute("TypeString", HttpUtility.HtmlEncode(login.TypeString));
                loginElement.SetAttribute("Alias", HttpUtility.HtmlEncode(Util.StringOrEmpty(login.Alias)));
                loginElement.SetAttribute("Username", HttpUtility.HtmlEncode(Util.StringOrEmpty(login.Username)));
                loginElement.SetAttribute("Password", HttpUtility.HtmlEncode(Util.StringOrEmpty(login.Password)));
                // Only AppLoginCompany instances get a URL attribute, so the element has no URL
                // attribute for other login types.
                if (login is AppLoginCompany)
                {
                    AppLoginCompany loginCompany = (AppLoginCompany)login;
                    loginElement.SetAttribute("URL", HttpUtility.HtmlEncode(Util.StringOrEmpty(loginCompany.URL)));
                }
                // Written as bool.TrueString or bool.FalseString, that is "True" or "False".
                loginElement.SetAttribute("IsDefault", login.IsDefault ? bool.TrueString : bool.FalseString);
                document.AppendChild(loginElement);

                using (var stringWriter = new StringWriter())
                {
                    // The declaration is omitted so the result is the bare element, e.g. <Login
                    // ID="7" TypeString="..." ... IsDefault="False" />, which callers then encrypt
                    // as the command body.
                    using (var xmlWriter = XmlWriter.Create(stringWriter, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    {
                        document.Save(xmlWriter);
                    }
                    // Read only after the inner using block has disposed the XmlWriter, which
                    // flushes its output into the StringWriter.
                    result = stringWriter.ToString();
                }
            }

            return result;
        }

        public void SendImportCommand(AppLogin login, string responseListenerID)
        {
            Logger.Log(nameof(SendImportCommand), Logger.Verbosity.DEFAULT);
            // Balanced by Unindent in finally, so early returns and exceptions leave the log depth
            // unchanged.
            Logger.Indent();

            try
            {
                string command = "";

                if (login != null)
                {
                    // A null login takes the else branch below, sending an abort marker instead of
                    // login data.
                    command = LoginToXML(login);
                    if (string.IsNullOrEmpty(command))
                    {
                        Logger.Log("LoginToXML failed", Logger.Verbosity.DEFAULT);
                        return;
                    }
                    Random rnd = new Random();
                    // Next(100) yields 0 to 99, so the version ranges from 2 to 101; e.g. 0 gives
                    // 2 and 99 gives 101.
                    int keyVersion = rnd.Next(100) + 2;
                    byte[] iv = Util.GetKeyForVersion(keyVersion);
                    // If no key is returned for the version, encryption is skipped and the null
                    // value falls into the failure branch, so nothing is sent.
                    String maybeEncryptedCommand = iv == null ? null : Util.EncryptAESToCompoundString(command, iv, false, true, out RetCodes encryptRetCode);
                    if (String.IsNullOrEmpty(maybeEncryptedCommand))
                    {
                        Logger.Log("EncryptAESToCompoundString failed", Logger.Verbosity.DEFAULT);
                    }
                    else
                    {
                        // Framed as tag, version, ciphertext and listener ID separated by
                        // semicolons, e.g. "<ImportLogin>42;<ciphertext>;listenerA".
                        String message = "<ImportLogin>" + keyVersion + ";" + maybeEncryptedCommand + ";" + Util.StringOrEmpty(responseListenerID);
                        // Sent without waiting for a reply, using the inherited
                        // CONNECTION_TIMEOUT.
                        this.Send(message, false, CONNECTION_TIMEOUT);
                    }
                }
                else
                {
                    // The abort form puts -1 inside an Abort element where the version and
                    // ciphertext would go, followed by the listener ID.
                    String message = "<ImportLogin><Abort>-1</Abort>;" + Util.StringOrEmpty(responseListenerID);
                    String response = this.Send(message, false, CONNECTION_TIMEOUT);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; this void method gives the caller no sign
                // of failure.
                Logger.Log("Exception occured: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("- End of GenerateLoginList(...)", Logger.Verbosity.DEFAULT);
            }
        }

        public void SendImportSuccessfulMessage()
        {
            // Status notifications like this one are sent without waiting for a reply.
            String response = this.Send("<ImportLogin><SuccessfullyImported/></ImportLogin>", false, CONNECTION_TIMEOUT);
        }

        public void SendLoginFailedMessage()
        {
            String response = this.Send("<Login><Status><Failed/></Status></Login>", false, CONNECTION_TIMEOUT);
        }

        public void SendLoginSuccessfulMessage()
        {
            String response = this.Send("<Login><Status><Success/></Status></Login>", false, CONNECTION_TIMEOUT);
        }

        public void SendLogoutCommand()
        {
            // Logout uses a fixed 2000 ms timeout rather than CONNECTION_TIMEOUT.
            String response = this.Send("<Logout></Logout>", false, 2000);
        }

        public String SetGetVersionCommand()
        {
            // Passes true as the reply flag and returns the reply text as Send gives it, without
            // parsing.
            String response = this.Send("<GetVersion></GetVersion>", true, CONNECTION_TIMEOUT);
            return response;
        }

        public bool SendAddLoginCommand(AppLogin login, out string errorMessage)
        {
            Logger.Log(nameof(SendAddLoginCommand), Logger.Verbosity.DEFAULT);
            Logger.Indent();

            bool result = false;
            // Stays null unless a validation step, the reply or an exception sets it.
            errorMessage = null;
            try
            {
                if (login == null)
                {
                    Logger.Log("Parameter login is null", Logger.Verbosity.DEFAULT);
                    // Local validation failures take their text from resource strings, while
                    // remote failures take it from the reply.
                    errorMessage = Properties.Resources.Error_InvalidParameter;
                    return result;
                }

                String command = LoginToXML(login);
                if (string.IsNullOrEmpty(command))
                {
                    Logger.Log("LoginToXML failed", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_LoginToXML;
                    return result;
                }

                Random rnd = new Random();
                int keyVersion = rnd.Next(100) + 2;
                byte[] iv = Util.GetKeyForVersion(keyVersion);
                String maybeEncryptedCommand = iv == null ? null : Util.EncryptAESToCompoundString(command, iv, false, true, out RetCodes encryptRetCode);
                if (!string.IsNullOrEmpty(maybeEncryptedCommand))
                {
                    String message = "<AddLogin>" + keyVersion + ";" + maybeEncryptedCommand;
                    // The reply is split on semicolons as "success;message"; if Send returns null,
                    // Split throws and the catch reports that exception's message instead.
                    string[] lines = Send(message, true, 10000).Split(';');
                    if (lines.Length > 0) ///[success;message]
                    {
                        // TryParse ignores letter case and leaves result false on unparsable text;
                        // e.g. "True;" gives true with an empty message, and "False;Duplicate"
                        // gives false with message "Duplicate". Fields after the second are
                        // ignored.
                        bool.TryParse(lines[0], out result);
                        if (lines.Length > 1) { errorMessage = lines[1]; }
                    }
                }
                else
                {
                    Logger.Log("EncryptAESToCompoundString failed", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception occured: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                // Only the exception message reaches the caller; the full exception text goes to
                // the log.
                errorMessage = ex.Message;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Return: " + result.ToString() + " - Close Add New Login.", Logger.Verbosity.DEFAULT);
            }

            return result;
        }

        /// <summary>
        /// Same flow as SendAddLoginCommand under the UpdateLogin tag; the whole serialized login
        /// is sent, not only changed fields.
        /// </summary>
        public bool SendUpdateLoginCommand(AppLogin updatedLogin, out string errorMessage)
        {
            Logger.Log(nameof(SendUpdateLoginCommand), Logger.Verbosity.DEFAULT);
            Logger.Indent();

            bool result = false;
            errorMessage = null;
            try
            {
                if (updatedLogin == null)
                {
                    Logger.Log("Parameter login is null", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_InvalidParameter;
                    return result;
                }

                String command = LoginToXML(updatedLogin);
                if (string.IsNullOrEmpty(command))
                {
                    Logger.Log("LoginToXML failed", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_LoginToXML;
                    return result;
                }

                Random rnd = new Random();
                int keyVersion = rnd.Next(100) + 2;
                byte[] iv = Util.GetKeyForVersion(keyVersion);
                String maybeEncryptedCommand = iv == null ? null : Util.EncryptAESToCompoundString(command, iv, false, true, out RetCodes _);
                if (!string.IsNullOrEmpty(maybeEncryptedCommand))
                {
                    String message = "<UpdateLogin>" + keyVersion + ";" + maybeEncryptedCommand;
                    string[] lines = Send(message, true, 10000).Split(';');
                    if (lines.Length > 0) ///[success;message]
                    {
                        bool.TryParse(lines[0], out result);
                        if (lines.Length > 1) { errorMessage = lines[1]; }
                    }
                }
                else
                {
                    Logger.Log("EncryptAESToCompoundString failed", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception occured: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorMessage = ex.Message;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Return: " + result.ToString() + " - Close Update Login.", Logger.Verbosity.DEFAULT);
            }

            return result;
        }

        public bool SendRemoveLoginCommand(AppLogin removedLogin, out string errorMessage)
        {
            Logger.Log(nameof(SendRemoveLoginCommand), Logger.Verbosity.DEFAULT);
            Logger.Indent();

            bool result = false;
            errorMessage = null;
            try
            {
                // Unlike add and update, a null login returns false here with errorMessage left
                // null.
                if (removedLogin == null)
                {
                    Logger.Log("Parameter login is null", Logger.Verbosity.DEFAULT);
                    return result;
                }

                // Only the ID is sent, built into the XML by string concatenation rather than
                // through LoginToXML, so no other login fields are included.
                String command = "<Logins><Login><ID>" + Util.StringOrEmpty(removedLogin.ID) + "</ID></Login></Logins>";

                Random rnd = new Random();
                int keyVersion = rnd.Next(100) + 2;
                byte[] iv = Util.GetKeyForVersion(keyVersion);
                String maybeEncryptedCommand = iv == null ? null : Util.EncryptAESToCompoundString(command, iv, false, true, out RetCodes _);
                if (!string.IsNullOrEmpty(maybeEncryptedCommand))
                {
                    String message = "<RemoveLogin>" + keyVersion + ";" + maybeEncryptedCommand;
                    string[] lines = Send(message, true, 10000).Split(';');
                    if (lines.Length > 0) ///[success;message]
                    {
                        bool.TryParse(lines[0], out result);
                        if (lines.Length > 1) { errorMessage = lines[1]; }
                    }
                }
                else
                {
                    Logger.Log("EncryptAESToCompoundString failed", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception occured: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorMessage = ex.Message;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Return: " + result.ToString() + " - Close Remove New Login.", Logger.Verbosity.DEFAULT);
            }

            return result;
        }

        /// <summary>
        /// Receives the sending client and whether the switch succeeded.
        /// </summary>
        public delegate void OnSwitchUserResultHandler(eTokenCommunicationPipeClient sender, bool result);

        public event OnSwitchUserResultHandler OnSwitchUserResult;

        public void SendSwitchUserCommandAsync(AppLogin switchTo)
        {
            // Check parameter
            if (string.IsNullOrWhiteSpace(switchTo?.ID))
            {
                // A null login, or an ID that is null, empty or whitespace, returns here without
                // starting a worker, so OnSwitchUserResult is not raised for that call.
                Logger.Log($"Parameter {nameof(switchTo)} is null", Logger.Verbosity.DEFAULT);
                return;
            }

            // A new worker is created per call, so each switch request raises its own
            // OnSwitchUserResult.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // The login travels as the worker argument; DoWork runs on a thread-pool thread and
            // this method returns at once.
            worker.RunWorkerAsync(switchTo);
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool result = false;

            AppLogin switchTo = e.Argument as AppLogin;

            String command = $"<Logins><Login><ID>{Util.StringOrEmpty(switchTo?.ID)}</ID></Login></Logins>";

            Random rnd = new Random();
            int keyVersion = rnd.Next(100) + 2;
            byte[] iv = Util.GetKeyForVersion(keyVersion);
            String maybeEncryptedCommand = iv == null ? null : Util.EncryptAESToCompoundString(command, iv, false, true, out RetCodes _);
            if (!string.IsNullOrEmpty(maybeEncryptedCommand))
            {
                try
                {
                    string message = $"<UserSwitch>{keyVersion};{maybeEncryptedCommand}";
                    // The whole reply must parse as a bool; any other text, or an exception from
                    // Send, leaves result false.
                    bool.TryParse(Send(message, true, CONNECTION_TIMEOUT), out result);
                }
                catch (Exception ex)
                {
                    Logger.Log($"Exception thrown: {ex}", Logger.Verbosity.DEFAULT);
                }
            }
            else
            {
                Logger.Log("EncryptAESToCompoundString failed", Logger.Verbosity.DEFAULT);
            }

            // The bool reaches Worker_RunWorkerCompleted through e.Result.
            e.Result = result;
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises this on the synchronization context captured by
            // RunWorkerAsync, such as a UI thread. A non-bool Result maps to false, and no event
            // fires if no handler is attached.
            OnSwitchUserResult?.Invoke(this, (e.Result is bool b && b));
        }

        /// <summary>
        /// Unlike the other login commands, the caller sets the timeout and no error message is
        /// returned; a null login or failed serialization yields false.
        /// </summary>
        public bool SendHasLoginCommand(AppLogin login, int timeOutMS) //In milliseconds
        {
            Logger.Log(nameof(SendHasLoginCommand), Logger.Verbosity.DEFAULT);
            Logger.Indent();

            bool result = false;
            try
            {
                if (login == null)
                {
                    Logger.Log("Parameter login is null", Logger.Verbosity.DEFAULT);
                    return result;
                }

                String command = LoginToXML(login);
                if (string.IsNullOrEmpty(command))
                {
                    Logger.Log("LoginToXML failed", Logger.Verbosity.DEFAULT);
                    return result;
                }

                Random rnd = new Random();
                int keyVersion = rnd.Next(100) + 2;
                byte[] iv = Util.GetKeyForVersion(keyVersion);
                String maybeEncryptedCommand = iv == null ? null : Util.EncryptAESToCompoundString(command, iv, false, true, out RetCodes _);
                if (!string.IsNullOrEmpty(maybeEncryptedCommand))
                {
                    String message = "<HasLogin>" + keyVersion + ";" + maybeEncryptedCommand;
                    // The reply is parsed whole as a bool, so "true" or "True" gives true and
                    // anything else gives false.
                    bool.TryParse(Send(message, true, timeOutMS), out result);
                }
                else
                {
                    Logger.Log("EncryptAESToCompoundString failed", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception occured: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Return: " + result.ToString() + " - Close SendHasLoginCommand.", Logger.Verbosity.DEFAULT);
            }

            return result;
        }

        /// <summary>
        /// Requests a list of all login IDs that can verify the list of given login IDs.
        /// </summary>
        /// <param name="idList">The list of IDs to verify.</param>
        /// <param name="timeOutMS">The time out for the operations in milliseconds.</param>
        /// <returns>A list of IDs (which can be an empty list) if the operation was successful, null otherwhise.</returns>
        public List<string> SendGetLoginIDIntersectionCommand(List<string> idList, int timeOutMS)
        {
            Logger.Indent();
            List<string> result = null;

            try
            {
                // The list is serialized to JSON and appended right after the tag, e.g. ["a","b"]
                // becomes <LoginIDIntersectionRequest>["a","b"]; a null list serializes as null.
                string response = Send("<LoginIDIntersectionRequest>" + JsonConvert.SerializeObject(idList), withResponse: true, timeOutMS: timeOutMS);

                if (!string.IsNullOrWhiteSpace(response))
                {
                    // A blank reply, or the literal null in any letter case, leaves the result
                    // null, meaning failure; "[]" gives an empty list, which counts as success.
                    if (!response.EqualsIgnoreCase("null"))
                    {
                        result = JsonConvert.DeserializeObject<List<string>>(response);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from Send or from JSON parsing are logged and leave the result null.
                Logger.Log($"Caught exception: {ex}", Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
            }

            return result;
        }

        public void SendOpenCommand()
        {
            try
            {
                // Uses a short 1500 ms timeout with no reply awaited; failures are only logged.
                string response = Send("<Open/>", false, timeOutMS: 1500);
            }
            catch (Exception e)
            {
                Logger.Log($"Caught exception: {e}", Logger.Verbosity.DEFAULT);
            }
        }
    }
}
