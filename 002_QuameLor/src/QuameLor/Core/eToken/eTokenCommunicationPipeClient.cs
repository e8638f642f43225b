/*
 * Client side of a named-pipe protocol for the token app. Each public method builds a
 * semicolon-separated command string and hands it to the inherited Send, together with a bool flag
 * and a timeout in milliseconds; the flag is true exactly where the reply is read. Login data is
 * first turned into a one-element XML chunk by CreateLoginChunk and then encrypted by
 * eTokenPipeServer.EncryptedParam.Encrypt. The cipher version and the Base64 ciphertext travel as
 * extra fields after the command name. Replies are plain text: a bool, a '<bool>;<message>' pair,
 * a version string or a JSON array. Switching user runs on a BackgroundWorker and reports back
 * through the OnSwitchUserResult event.
 */
using QuameLor.Core.Login;
using QuameLor.Core.Logging;
using QuameLor.Core.Pipes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Xml;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// The only state the class keeps beyond the base pipe connection is the OnSwitchUserResult
    /// event, so the Send methods can be called in any order.
    /// </summary>
    public class eTokenCommunicationPipeClient : PipeClient
    {
        /// <summary>
        /// result is true only when the server's reply parsed as true; an encryption failure, an
        /// exception or an unparsable reply all give false.
        /// </summary>
        public delegate void OnSwitchUserResultHandler(eTokenCommunicationPipeClient sender, bool result);
        /// <summary>
        /// Raised once per SendSwitchUserCommandAsync call that passes the ID check; with no
        /// subscriber the outcome is dropped.
        /// </summary>
        public event OnSwitchUserResultHandler OnSwitchUserResult = null;

        /// <summary>
        /// Takes the pipe name from Util.GetEtokenPipeName; the second constructor passes a
        /// caller-chosen pipe id straight to PipeClient.
        /// </summary>
        public eTokenCommunicationPipeClient()
            : this(Util.GetEtokenPipeName()) { }

        public eTokenCommunicationPipeClient(string pipeId) : base(pipeId) { }

        /// <summary>
        /// Serializes a login into one XML element with no declaration, named by NODENAME_LOGIN and
        /// with attribute names from eTokenPipeServer constants. Returns string.Empty for a null
        /// login, and every caller checks for an empty result as a serialization failure.
        /// </summary>
        private string CreateLoginChunk(AppLogin login)
        {
            var loginChunk = string.Empty;
            if (login != null)
            {
                var loginDoc = new XmlDocument();
                var loginEl = loginDoc.CreateElement(eTokenPipeServer.NODENAME_LOGIN);
                // Values are HtmlEncoded before SetAttribute, and the XML writer escapes them
                // again, so "a&b" appears in the chunk as "a&amp;amp;b". The receiver has to undo
                // both layers.
                loginEl.SetAttribute(eTokenPipeServer.ATTRIBUTE_ID, HttpUtility.HtmlEncode(Util.StringOrEmpty(login?.ID)));
                loginEl.SetAttribute(eTokenPipeServer.ATTRIBUTE_TYPE, HttpUtility.HtmlEncode(login?.TypeString));
                loginEl.SetAttribute(eTokenPipeServer.ATTRIBUTE_ALIAS, HttpUtility.HtmlEncode(Util.StringOrEmpty(login?.Alias)));
                loginEl.SetAttribute(eTokenPipeServer.ATTRIBUTE_USER_NAME, HttpUtility.HtmlEncode(Util.StringOrEmpty(login?.Username)));
                loginEl.SetAttribute(eTokenPipeServer.ATTRIBUTE_PASSWORD, HttpUtility.HtmlEncode(Util.StringOrEmpty(login?.Password)));

                // Only AppLoginCompany instances get a URL attribute; for other login types the
                // attribute is absent, not empty.
                var company = login as AppLoginCompany;
                if (company != null)
                {
                    loginEl.SetAttribute(eTokenPipeServer.ATTRIBUTE_URL, HttpUtility.HtmlEncode(Util.StringOrEmpty(company?.URL)));
                }

                // Written as bool.TrueString or bool.FalseString ("True"/"False") without
                // HtmlEncode, since neither string needs escaping; a null IsDefault becomes
                // "False".
                loginEl.SetAttribute(eTokenPipeServer.ATTRIBUTE_IS_DEFAULT, (login?.IsDefault ?? false) ? bool.TrueString : bool.FalseString);
                
                // The element becomes the document root, so the saved text is just this one
                // element.
                loginDoc.AppendChild(loginEl);

                using (var stringWriter = new StringWriter())
                {
                    // This inner using has to close before stringWriter.ToString() runs: disposing
                    // the XmlWriter flushes its buffer, and reading earlier could give an empty or
                    // cut-off chunk.
                    using (var xmlWriter = XmlWriter.Create(stringWriter, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    {
                        loginDoc.Save(xmlWriter);
                    }
                    loginChunk = stringWriter.ToString();
                }
            }
            return loginChunk;
        }

        /// <summary>
        /// Send import command to server
        /// </summary>
        public void SendImportCommand(AppLogin login, string responseListenerID)
        {
            Logger.Log("eTokenPipeClient -- sendImportCommand", Logger.Verbosity.DEFAULT);
            // Indent is paired with Unindent in the finally block, so log indentation stays
            // balanced even on the early returns below.
            Logger.Indent();
            try
            {
                // With a login, the _EXT command carries the encrypted chunk; without one, the
                // plain import command carries only the listener id. In both cases the reply is
                // not read and Send gets false.
                if (login != null)
                {
                    var loginChunk = CreateLoginChunk(login);
                    if (string.IsNullOrEmpty(loginChunk))
                    {
                        Logger.Log("eTokenPipeClient -- sendImportCommand -- serialize login failed", Logger.Verbosity.DEFAULT);
                        return;
                    }
                    // Encrypt reports trouble both through retCode and through a missing or empty
                    // Base64 string; only the string is checked, and retCode is just logged.
                    var encryptedParam = eTokenPipeServer.EncryptedParam.Encrypt(loginChunk, out RetCodes retCode);
                    if (string.IsNullOrEmpty(encryptedParam?.EncryptedDataInBase64))
                    {
                        Logger.Log($"eTokenPipeClient -- sendImportCommand -- encryption login failed ({retCode})", Logger.Verbosity.DEFAULT);
                        return;
                    }
                    // Fields are joined with ';', giving '<command>;<CIPHER_VERSION>;<cipher
                    // version>;<Base64>;<listener id>'. The Base64 alphabet has no ';', so the
                    // ciphertext cannot shift the fields. A null listener id becomes an empty last
                    // field.
                    var responseChunk = Send($"{eTokenPipeServer.COMMAND_IMPORT_EXT};{eTokenPipeServer.CIPHER_VERSION};{encryptedParam.CipherVersion};{encryptedParam.EncryptedDataInBase64};{Util.StringOrEmpty(responseListenerID)}", false, CONNECTION_TIMEOUT);
                }
                else
                {
                    var responseChunk = Send($"{eTokenPipeServer.COMMAND_IMPORT};{Util.StringOrEmpty(responseListenerID)}", false, CONNECTION_TIMEOUT);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so the caller cannot tell whether the import reached
                // the server.
                Logger.Log($"eTokenPipeClient -- sendImportCommand -- {ex}", Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("eTokenPipeClient -- sendImportCommand -- exit", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Send import and display command to server
        /// </summary>
        public void SendImportAndDisplayCommand(AppLogin login, string responseListenerID)
        {
            Logger.Log("eTokenPipeClient -- sendImportAndDisplayCommand", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                // Same flow as SendImportCommand, only with the import-and-display command pair;
                // the reply is likewise ignored.
                if (login != null)
                {
                    var loginChunk = CreateLoginChunk(login);
                    if (string.IsNullOrEmpty(loginChunk))
                    {
                        Logger.Log("eTokenPipeClient -- sendImportCommand -- serialize login failed", Logger.Verbosity.DEFAULT);
                        return;
                    }
                    var encryptedParam = eTokenPipeServer.EncryptedParam.Encrypt(loginChunk, out RetCodes retCode);
                    if (string.IsNullOrEmpty(encryptedParam?.EncryptedDataInBase64))
                    {
                        Logger.Log($"eTokenPipeClient -- sendImportCommand -- encryption login failed ({retCode})", Logger.Verbosity.DEFAULT);
                        return;
                    }
                    var responseChunk = Send($"{eTokenPipeServer.COMMAND_IMPORT_AND_DISPLAY_EXT};{eTokenPipeServer.CIPHER_VERSION};{encryptedParam.CipherVersion};{encryptedParam.EncryptedDataInBase64};{Util.StringOrEmpty(responseListenerID)}", false, CONNECTION_TIMEOUT);
                }
                else
                {
                    var responseChunk = Send($"{eTokenPipeServer.COMMAND_IMPORT_AND_DISPLAY};{Util.StringOrEmpty(responseListenerID)}", false, CONNECTION_TIMEOUT);
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"eTokenPipeClient -- sendImportAndDisplayCommand -- {ex}", Logger.Verbosity.DEFAULT);
            }
            finally 
            {
                Logger.Unindent();
                Logger.Log("eTokenPipeClient -- sendImportAndDisplayCommand -- exit", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Clear logins stored in tokens
        /// </summary>
        public void SendLogoutCommand()
        {
            // Fixed 2000 ms timeout and no try/catch, so any exception thrown by Send reaches the
            // caller.
            Send(eTokenPipeServer.COMMAND_CLEAR, false, 2000);
        }

        public string SendGetVersionCommand()
        {
            // Returns the raw reply text unparsed; exceptions from Send are not caught here
            // either.
            return Send(eTokenPipeServer.COMMAND_GET_VERSION, true, CONNECTION_TIMEOUT);
        }

        /// <summary>
        /// Returns true only when the first ';' field of the reply parses as true. errorMessage
        /// ends up holding a resource string (null login or serialization failure), the reply's
        /// second field, or the exception message; it stays null when encryption fails.
        /// </summary>
        public bool SendAddLoginCommand(AppLogin login, out string errorMessage)
        {
            Logger.Log("eTokenPipeClient -- sendAddLoginCommand", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            bool result = false;
            errorMessage = null;
            try
            {
                if (login == null)
                {
                    Logger.Log("eTokenPipeClient -- sendAddLoginCommand -- nothing to store", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_InvalidParameter;
                    return result;
                }
                var loginChunk = CreateLoginChunk(login);
                if (string.IsNullOrEmpty(loginChunk))
                {
                    Logger.Log("eTokenPipeClient -- sendImportCommand -- serialize login failed", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_LoginToXML;
                    return result;
                }
                var encryptedParam = eTokenPipeServer.EncryptedParam.Encrypt(loginChunk, out RetCodes retCode);
                if (!string.IsNullOrEmpty(encryptedParam?.EncryptedDataInBase64))
                {
                    // The full login chunk, password included, is sent encrypted with a fixed
                    // 10000 ms timeout.
                    var responseChunk = Send($"{eTokenPipeServer.COMMAND_ADD_LOGIN};{eTokenPipeServer.CIPHER_VERSION};{encryptedParam.CipherVersion};{encryptedParam.EncryptedDataInBase64}", true, 10000);
                    // The reply has the form '<bool>;<message>'. For "False;Duplicate ID" the
                    // result is false and errorMessage is "Duplicate ID". For "True" alone
                    // errorMessage stays null. Anything after a second ';' is dropped.
                    var resultAndError = responseChunk.Split(';');
                    if (resultAndError?.Length > 0)
                    {
                        // TryParse accepts "True" or "false" in any case and sets result to false
                        // on any other text, so an unparsable reply counts as failure.
                        bool.TryParse(resultAndError[0], out result);
                        if (resultAndError.Length > 1)
                        {
                            errorMessage = resultAndError[1];
                        }
                    }
                }
                else
                {
                    Logger.Log("eTokenPipeClient -- sendAddLoginCommand -- encryption login failed", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"eTokenPipeClient -- sendAddLoginCommand -- {ex}", Logger.Verbosity.DEFAULT);
                errorMessage = ex.Message;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"eTokenPipeClient -- sendAddLoginCommand -- exit with result '{result}'", Logger.Verbosity.DEFAULT);
            }
            return result;
        }

        /// <summary>
        /// Same protocol as SendAddLoginCommand but with the update command: the whole login is
        /// re-sent encrypted, and the reply is parsed the same '&lt;bool&gt;;&lt;message&gt;' way.
        /// </summary>
        public bool SendUpdateLoginCommand(AppLogin updatedLogin, out string errorMessage)
        {
            Logger.Log("eTokenPipeClient -- sendUpdateLoginCommand", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            bool result = false;
            errorMessage = null;
            try
            {
                if (updatedLogin == null)
                {
                    Logger.Log("eTokenPipeClient -- sendAddLoginCommand -- nothing to store", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_InvalidParameter;
                    return result;
                }
                var loginChunk = CreateLoginChunk(updatedLogin);
                if (string.IsNullOrEmpty(loginChunk))
                {
                    Logger.Log("eTokenPipeClient -- sendImportCommand -- serialize login failed", Logger.Verbosity.DEFAULT);
                    errorMessage = Properties.Resources.Error_LoginToXML;
                    return result;
                }
                var encryptedParam = eTokenPipeServer.EncryptedParam.Encrypt(loginChunk, out RetCodes retCode);
                if (!string.IsNullOrEmpty(encryptedParam?.EncryptedDataInBase64))
                {
                    var responseChunk = Send($"{eTokenPipeServer.COMMAND_UPDATE_LOGIN};{eTokenPipeServer.CIPHER_VERSION};{encryptedParam.CipherVersion};{encryptedParam.EncryptedDataInBase64}", true, 10000);
                    var resultAndError = responseChunk.Split(';');
                    if (resultAndError?.Length > 0)
                    {
                        bool.TryParse(resultAndError[0], out result);
                        if (resultAndError.Length > 1)
                        {
                            errorMessage = resultAndError[1];
                        }
                    }
                }
                else
                {
                    Logger.Log("eTokenPipeClient -- sendAddLoginCommand -- encryption login failed", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"eTokenPipeClient -- sendUpdateLoginCommand -- {ex}", Logger.Verbosity.DEFAULT);
                errorMessage = ex.Message;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"eTokenPipeClient -- sendUpdateLoginCommand -- exit with result '{result}'", Logger.Verbosity.DEFAULT);
            }
            return result;
        }

        /// <summary>
        /// Unlike add and update, a null login here returns false without setting errorMessage.
        /// </summary>
        public bool SendRemoveLoginCommand(AppLogin removedLogin, out string errorMessage)
        {
            Logger.Log($"eTokenPipeClient -- sendRemoveLoginCommand", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            var result = false;
            errorMessage = null;

            try
            {
                if (removedLogin == null)
                {
                    Logger.Log("eTokenPipeClient -- sendAddLoginCommand -- nothing to store", Logger.Verbosity.DEFAULT);
                    return result;
                }
                // Only the ID is sent, not the XML chunk: the encrypted payload is
                // '<ATTRIBUTE_ID>=<id>;', with a null ID becoming empty.
                var encryptedParam = eTokenPipeServer.EncryptedParam.Encrypt($"{eTokenPipeServer.ATTRIBUTE_ID}={Util.StringOrEmpty(removedLogin.ID)};", out RetCodes retCode);
                if (!string.IsNullOrEmpty(encryptedParam.EncryptedDataInBase64))
                {
                    var responseChunk = Send($"{eTokenPipeServer.COMMAND_REMOVE_LOGIN};{eTokenPipeServer.CIPHER_VERSION};{encryptedParam.CipherVersion};{encryptedParam.EncryptedDataInBase64}", true, 10000);
                    var resultAndError = responseChunk.Split(';');
                    if (resultAndError?.Length > 0)
                    {
                        bool.TryParse(resultAndError[0], out result);
                        if (resultAndError.Length > 1)
                        {
                            errorMessage = resultAndError[1];
                        }
                    }
                }
                else
                {
                    Logger.Log("eTokenPipeClient -- sendAddLoginCommand -- encryption login failed", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"eTokenPipeClient -- sendRemoveLoginCommand -- {ex}", Logger.Verbosity.DEFAULT);
                errorMessage = ex.Message;
            }
            finally 
            {
                Logger.Unindent();
                Logger.Log($"eTokenPipeClient -- sendRemoveLoginCommand -- exit with result '{result}'", Logger.Verbosity.DEFAULT);
            }
            return result;
        }

        /// <summary>
        /// Returns at once. The ID check runs synchronously, so a null login or a blank ID only
        /// logs and raises no event; otherwise the outcome arrives later through
        /// OnSwitchUserResult.
        /// </summary>
        public void SendSwitchUserCommandAsync(AppLogin switchTo)
        {
            if (string.IsNullOrWhiteSpace(switchTo?.ID))
            {
                Logger.Log("eTokenPipeClient -- sendSwitchUserCommandAsync -- login invalid", Logger.Verbosity.DEFAULT);
                return;
            }
            // call in background
            var workerThread = new BackgroundWorker();
            // Runs on a thread-pool thread. The login comes in through e1.Argument, the object
            // handed to RunWorkerAsync. The payload has the same '<ATTRIBUTE_ID>=<id>;' form as
            // removal, and the whole reply is parsed as a single bool.
            workerThread.DoWork += delegate (object s, DoWorkEventArgs e1)
            {
                var result = false;
                var login = e1.Argument as AppLogin;
                var encryptedParam = eTokenPipeServer.EncryptedParam.Encrypt($"{eTokenPipeServer.ATTRIBUTE_ID}={Util.StringOrEmpty(login?.ID)};", out RetCodes retCode);
                if (!string.IsNullOrEmpty(encryptedParam?.EncryptedDataInBase64))
                {
                    try
                    {
                        bool.TryParse(Send($"{eTokenPipeServer.COMMAND_SWITCH_USER};{eTokenPipeServer.CIPHER_VERSION};{encryptedParam.CipherVersion};{encryptedParam.EncryptedDataInBase64}", true, CONNECTION_TIMEOUT), out result);
                    }
                    catch (Exception exception)
                    {
                        Logger.Log($"eTokenPipeClient ** sendSwitchUserCommandAsync ** {exception}", Logger.Verbosity.DEFAULT);
                    }
                }
                else
                {
                    Logger.Log("eTokenPipeClient ** sendSwitchUserCommandAsync ** encryption login failed", Logger.Verbosity.DEFAULT);
                }
                // Stored as a boxed bool for the completion handler to unwrap.
                e1.Result = result;
            };
            // BackgroundWorker raises this on the synchronization context that was current when
            // RunWorkerAsync was called, so subscribers run there rather than on the worker
            // thread.
            workerThread.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs e1)
            {
                // Copied to a local so that an unsubscribe between the null check and the call
                // cannot lead to invoking null.
                var caller = OnSwitchUserResult;
                if (caller == null)
                {
                    return;
                }
                // The "as bool? ?? false" pattern turns a missing or non-bool result into false.
                caller(this, (e1.Result as bool?) ?? false);
            };
            workerThread.RunWorkerAsync(switchTo);
        }

        /// <summary>
        /// notice details stored by Token App are not sensitive and hence result is unencrypted
        /// </summary>
        public bool SendHasLoginCommand(AppLogin login, int timeOutMS)
        {
            // Sends the full encrypted login chunk and reads the reply as one bool, using the
            // timeout the caller supplies. A null login, a serialization or encryption failure, an
            // exception or an unparsable reply all return false.
            Logger.Log("eTokenPipeClient ** hasLoginByID", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            var result = false;
            try
            {
                if (login == null)
                {
                    Logger.Log("eTokenPipeClient -- sendAddLoginCommand -- nothing to store", Logger.Verbosity.DEFAULT);
                    return result;
                }
                var loginChunk = CreateLoginChunk(login);
                if (string.IsNullOrEmpty(loginChunk))
                {
                    Logger.Log("eTokenPipeClient -- sendImportCommand -- serialize login failed", Logger.Verbosity.DEFAULT);
                    return result;
                }
                var encryptedParam = eTokenPipeServer.EncryptedParam.Encrypt(loginChunk, out RetCodes retCode);
                if (!string.IsNullOrEmpty(encryptedParam?.EncryptedDataInBase64))
                {
                    bool.TryParse(Send($"{eTokenPipeServer.COMMAND_HAS_LOGIN};{eTokenPipeServer.CIPHER_VERSION};{encryptedParam.CipherVersion};{encryptedParam.EncryptedDataInBase64}", true, timeOutMS), out result);
                }
                else
                {
                    Logger.Log("eTokenPipeClient -- sendAddLoginCommand -- encryption login failed", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception exception)
            {
                Logger.Log($"eTokenPipeClient ** hasLoginByID ** {exception}", Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"eTokenPipeClient ** hasLoginByID ** exit with result '{result.ToString()}'", Logger.Verbosity.DEFAULT);
            }
            return result;
        }

        /// <summary>
        /// notice details stored by Token App are not sensitive and hence result is unencrypted
        /// </summary>
        public List<string> SendGetLoginIDIntersectionCommand(List<string> idList, int timeOutMS)
        {
            // Unlike the other login commands, the ID list goes unencrypted as JSON after the
            // command, for example '<command>;["a","b"]'. The reply is expected to be a JSON array
            // of strings.
            Logger.Indent();
            // Starts as an empty list, so a blank reply, a reply flagged by PipeServer.IsFailure,
            // or an exception all return an empty list.
            var result = new List<string>();
            try
            {
                var responseChunk = Send($"{eTokenPipeServer.COMMAND_GET_LOGIN_ID_INTERSECTION};" + JsonConvert.SerializeObject(idList), true, timeOutMS);
                if (!string.IsNullOrWhiteSpace(responseChunk))
                {
                    // IsFailure is checked before parsing, so a failure reply is never handed to
                    // the JSON parser; any other non-JSON reply throws, and the catch keeps the
                    // empty list.
                    if (!PipeServer.IsFailure(responseChunk))
                    {
                        result = JsonConvert.DeserializeObject<List<string>>(responseChunk);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log($"eTokenPipeClient ** getLoginIDIntersectionCommand ** {exception}", Logger.Verbosity.DEFAULT);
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
                // Fixed 1500 ms timeout; the reply is not read, and exceptions are only logged.
                var responseChunk = Send(eTokenPipeServer.COMMAND_OPEN, false, 1500);
            }
            catch (Exception exception)
            {
                Logger.Log($"eTokenPipeClient ** sendOpenCommand ** {exception}", Logger.Verbosity.DEFAULT);
            }
        }
    }
}
