/*
 * Runs a named-pipe server that turns semicolon-separated text commands into typed eTokenCommand
 * values and passes them to subscribers of OnCommandReceived, whose returned string becomes the
 * reply. Each constructor subscribes HandleIncomingCommand to the base PipeServer event, so every
 * incoming message goes through that one method. It matches the message against command prefixes
 * in a fixed order and splits out fields. For several commands it also decrypts an AES payload
 * with a key chosen by a numeric version field. Login XML, decrypted or plain, becomes an AppLogin
 * subclass through GetAppLoginFromXML. Failed validation replies ERROR_STRING, while unknown
 * commands, a missing subscriber and exceptions reply an empty string.
 */
using System;
using System.Reflection;
using System.Security.Principal;
using System.Threading.Tasks;
using QuameLor.Core.Login;
using QuameLor.Core.Pipes;
using QuameLor.Util;
using Newtonsoft.Json;
using static QuameLor.eToken.eTokenConnectionCheckPipeClient;
using static QuameLor.Util.Util;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// Keeps no state between messages apart from the subscriber list and the split separator, so
    /// each message is parsed on its own.
    /// </summary>
    public class eTokenPipeServer : PipeServer
    {
        /// <summary>
        /// The type of data depends on the command. IsConnected gets a boxed LoginData, Import gets
        /// eTokenImportCommandProperties and LogIn gets eTokenLogInCommandProperties. LogInEx gets
        /// a LoginExData or null, SavePinCache a string or null, and GetLoginIDIntersection a
        /// List&lt;string&gt;. The Add, Update, Remove, Switch and Has login commands get an
        /// AppLogin, which may be null. All others get null.
        /// </summary>
        public delegate Task<string> CommandReceivedHandler(eTokenCommand message, object data);

        /// <summary>
        /// If several handlers are attached, awaiting the multicast invocation yields the Task of
        /// the last handler only, so only that handler's string is returned.
        /// </summary>
        public event CommandReceivedHandler OnCommandReceived;

        /// <summary>
        /// Selects which pipe name the second constructor passes to the base class, through
        /// GetPipeServerName.
        /// </summary>
        public enum eTokenPipeServerType
        {
            Communication,
            ConnectionCheck
        }

        /// <summary>
        /// Reply sent back over the pipe when a command's fields, key version, key lookup or
        /// decryption fail validation.
        /// </summary>
        public const string ERROR_STRING = "ERROR";

        public const string ERROR_STRING_TIMEOUT = "TIMEOUT";

        /// <summary>
        /// Every command is split on this single separator, so no field value can itself contain a
        /// semicolon.
        /// </summary>
        private readonly char[] commandSplitArray = new char[] { ';' };

        /// <summary>
        /// Returns the reply string for one raw pipe message. Checks run top to bottom and the
        /// first matching prefix wins, so a prefix that is itself the start of a later one would
        /// take those messages too. Because every handler call is awaited inside the try,
        /// exceptions thrown by subscribers are logged and turned into an empty reply.
        /// </summary>
        private async Task<string> HandleIncomingCommand(string uiMsg)
        {
            // Without a subscriber no command can be served, so the message is dropped before any
            // parsing.
            if (string.IsNullOrEmpty(uiMsg) || OnCommandReceived == null) return string.Empty;

            try
            {

                if (uiMsg.StartsWith(IS_CONNECTED))
                {
                    LoginData lData = LoginData.None;
                    string[] isConnectedTable = uiMsg.Split(commandSplitArray);
                    if (isConnectedTable.Length > 1)
                    {
                        int enumVal;
                        // A failed parse leaves enumVal at 0, so a non-numeric field becomes
                        // whatever LoginData value 0 is, if one is defined; an undefined number
                        // keeps LoginData.None.
                        bool sucessfulParsed = int.TryParse(isConnectedTable[1], out enumVal);
                        if (Enum.IsDefined(typeof(LoginData), enumVal))
                            lData = (LoginData)enumVal;
                    }

                    return await OnCommandReceived(eTokenCommand.IsConnected, lData);
                }

                // Expected layout is prefix;keyVersion;cipherText;loginId. This split keeps empty
                // entries, so fields stay at their positions even when one is blank, for example
                // "prefix;;;id" still puts id at index 3.
                if (uiMsg.StartsWith(IMPORT))
                {
                    string decypherdLoginString = null;
                    string[] importArrayEtokenPKSnew = uiMsg.Split(commandSplitArray);
                    string kpVersion = (importArrayEtokenPKSnew.Length >= 2) ? importArrayEtokenPKSnew[1] : null;
                    string encryptedLoginString = (importArrayEtokenPKSnew.Length >= 3) ? importArrayEtokenPKSnew[2] : null;
                    // An import without cipher text is still forwarded. The version field is then
                    // not checked and the login stays null.
                    if (!string.IsNullOrEmpty(encryptedLoginString))
                    {
                        if (string.IsNullOrEmpty(kpVersion) || string.IsNullOrEmpty(encryptedLoginString))
                        {
                            return ERROR_STRING;
                        }

                        int kpVersionNumber;
                        // Version numbers must parse as positive integers, so "0", "-1" or "v2"
                        // all reply ERROR_STRING before any key lookup.
                        if (!int.TryParse(kpVersion, out kpVersionNumber) || kpVersionNumber <= 0)
                        {
                            return ERROR_STRING;
                        }

                        byte[] aesKey = GetKeyForVersion(kpVersionNumber);
                        if (aesKey == null)
                        {
                            return ERROR_STRING;
                        }

                        RetCodes retCode;
                        // The retCode result is not consulted; only a null or empty plaintext is
                        // treated as failure.
                        decypherdLoginString = DecryptAESToString(encryptedLoginString, aesKey, false, out retCode);
                        if (string.IsNullOrEmpty(decypherdLoginString))
                        {
                            return ERROR_STRING;
                        }
                    }

                    // The optional fourth field is passed through unchanged as the login
                    // identification for the import handler.
                    string loginIndentifcation = (importArrayEtokenPKSnew.Length >= 4) ? importArrayEtokenPKSnew[3] : null;
                    // With no decrypted text, or with XML that does not parse, this yields a null
                    // AppLogin rather than an error reply.
                    AppLogin importAppLogin = GetAppLoginFromXML(decypherdLoginString);
                    eTokenImportCommandProperties importProperties = new eTokenImportCommandProperties(importAppLogin, loginIndentifcation);
                    string responce = await OnCommandReceived(eTokenCommand.Import, importProperties);
                    // The handler is expected to fill ResponseReceiverId on the properties object.
                    // If it stays blank, the caller gets null instead of the handler's string.
                    if (string.IsNullOrWhiteSpace(importProperties.ResponseReceiverId))
                    {
                        return null;
                    }
                    return responce;
                }

                // Argument-less commands are matched with Equals, so any trailing text or
                // separator makes them fall through to the later checks.
                if (uiMsg.Equals(IMPORT_SUCCESSFUL))
                {
                    return await OnCommandReceived(eTokenCommand.ImportSuccessful, null); ;
                }

                // Unlike the encrypted commands, LOGIN carries its login XML in plain text in
                // field 1, with an optional last known PIN in field 2.
                if (uiMsg.StartsWith(LOGIN))
                {
                    string[] loginTabel = uiMsg.Split(commandSplitArray);
                    AppLogin loginAppLogin = (loginTabel.Length >= 2) ? GetAppLoginFromXML(loginTabel[1]) : null;
                    string lastKnownPin = (loginTabel.Length >= 3) ? (loginTabel[2]) : (null);
                    eTokenLogInCommandProperties logInProperties = new eTokenLogInCommandProperties(loginAppLogin, lastKnownPin);
                    return await OnCommandReceived(eTokenCommand.LogIn, logInProperties);
                }

                // Here empty entries are dropped, so "prefix;;v" still puts the version token at
                // index 1. Only the exact LOGIN_EX_V2 token is accepted.
                if (uiMsg.StartsWith(LOGIN_EX))
                {
                    string[] loginExTable = uiMsg.Split(commandSplitArray, StringSplitOptions.RemoveEmptyEntries);
                    string loginExKeyVersion = (loginExTable.Length >= 2) ? (loginExTable[1]) : (null);
                    if (!LOGIN_EX_V2.Equals(loginExKeyVersion))
                    {
                        return ERROR_STRING;
                    }

                    LoginExData loginExData = null;
                    if (loginExTable.Length > 2)
                    {
                        // All fields from index 2 onward are handed to LoginExData. With only the
                        // prefix and version token present, the handler receives null.
                        loginExData = new LoginExData(loginExTable, 2);
                    }

                    return await OnCommandReceived(eTokenCommand.LogInEx, loginExData);
                }

                if (uiMsg.Equals(LOGIN_FAILD))
                {
                    return await OnCommandReceived(eTokenCommand.LoginFailed, null);
                }

                if (uiMsg.Equals(LOGIN_SUCCESSFUL))
                {
                    return await OnCommandReceived(eTokenCommand.LoginSuccessful, null);
                }

                if (uiMsg.Equals(LOG_OUT))
                {
                    return await OnCommandReceived(eTokenCommand.LogOut, null);
                }

                if (uiMsg.Equals(GET_VERSION))
                {
                    return await OnCommandReceived(eTokenCommand.GetVersion, null);
                }

                // ADD_LOGIN, UPDATE_LOGIN, REMOVE_LOGIN, SWITCH_USER and HAS_LOGIN share one
                // layout, prefix;keyVersion;cipherText, and one check sequence: both fields
                // present, positive integer version, known key, non-empty plaintext. Because empty
                // entries are removed, "prefix;;3;abc" is read as version 3 with cipher text abc.
                if (uiMsg.StartsWith(ADD_LOGIN))
                {
                    string[] addLoginTable = uiMsg.Split(commandSplitArray, StringSplitOptions.RemoveEmptyEntries);
                    string addLoginKeyVersion = (addLoginTable.Length >= 2) ? (addLoginTable[1]) : (null);
                    string encryptedAddLogin = (addLoginTable.Length >= 3) ? (addLoginTable[2]) : (null);
                    if (string.IsNullOrEmpty(addLoginKeyVersion) || string.IsNullOrEmpty(encryptedAddLogin))
                    {
                        return ERROR_STRING;
                    }

                    int addLoginKeyVersionNumber;
                    if (!int.TryParse(addLoginKeyVersion, out addLoginKeyVersionNumber) || addLoginKeyVersionNumber <= 0)
                    {
                        return ERROR_STRING;
                    }

                    byte[] addLoginKey = GetKeyForVersion(addLoginKeyVersionNumber);
                    if (addLoginKey == null)
                    {
                        return ERROR_STRING;
                    }

                    RetCodes addLoginRetCode;
                    // The third argument is false for add, import and has-login, and true for
                    // update, remove and switch-user; keep these values per command when editing.
                    string decyrptedAddLogin = DecryptAESToString(encryptedAddLogin, addLoginKey, false, out addLoginRetCode);
                    if (string.IsNullOrEmpty(decyrptedAddLogin))
                    {
                        return ERROR_STRING;
                    }

                    Logger.DebugLog("----LoginXML received");
                    // A decrypted payload that is not valid login XML still reaches the handler,
                    // as a null AppLogin.
                    return await OnCommandReceived(eTokenCommand.AddLogin, GetAppLoginFromXML(decyrptedAddLogin));
                }

                if (uiMsg.StartsWith(UPDATE_LOGIN))
                {
                    string[] updateLoginTable = uiMsg.Split(commandSplitArray, StringSplitOptions.RemoveEmptyEntries);
                    string updateLoginKeyVersion = (updateLoginTable.Length >= 2) ? (updateLoginTable[1]) : (null);
                    string encryptedUpdateLogin = (updateLoginTable.Length >= 3) ? (updateLoginTable[2]) : (null);
                    if (string.IsNullOrEmpty(updateLoginKeyVersion) || string.IsNullOrEmpty(encryptedUpdateLogin))
                    {
                        return ERROR_STRING;
                    }

                    int updateLoginKeyVersionNumber;
                    if (!int.TryParse(updateLoginKeyVersion, out updateLoginKeyVersionNumber) || updateLoginKeyVersionNumber <= 0)
                    {
                        return ERROR_STRING;
                    }

                    byte[] updateLoginKey = GetKeyForVersion(updateLoginKeyVersionNumber);
                    if (updateLoginKey == null)
                    {
                        return ERROR_STRING;
                    }

                    RetCodes updateLoginRetCode;
                    // Passes true as the third argument, like the remove and switch-user branches.
                    string decyrptedUpdateLogin = DecryptAESToString(encryptedUpdateLogin, updateLoginKey, true, out updateLoginRetCode);
                    if (string.IsNullOrEmpty(decyrptedUpdateLogin))
                    {
                        return ERROR_STRING;
                    }

                    Logger.DebugLog("----UpdateLoginXML received");
                    return await OnCommandReceived(eTokenCommand.UpdateLogin, GetAppLoginFromXML(decyrptedUpdateLogin));
                }

                if (uiMsg.StartsWith(REMOVE_LOGIN))
                {
                    string[] removeLoginTable = uiMsg.Split(commandSplitArray, StringSplitOptions.RemoveEmptyEntries);
                    string removeLoginKeyVersion = (removeLoginTable.Length >= 2) ? (removeLoginTable[1]) : (null);
                    string encryptedRemoveLogin = (removeLoginTable.Length >= 3) ? (removeLoginTable[2]) : (null);
                    if (string.IsNullOrEmpty(removeLoginKeyVersion) || string.IsNullOrEmpty(encryptedRemoveLogin))
                    {
                        return ERROR_STRING;
                    }

                    int removeLoginKeyVersionNumber;
                    if (!int.TryParse(removeLoginKeyVersion, out removeLoginKeyVersionNumber) || removeLoginKeyVersionNumber <= 0)
                    {
                        return ERROR_STRING;
                    }

                    byte[] removeLoginKey = GetKeyForVersion(removeLoginKeyVersionNumber);
                    if (removeLoginKey == null)
                    {
                        return ERROR_STRING;
                    }

                    RetCodes removeLoginRetCode;
                    // Passes true as the third argument, as update does.
                    string decyrptedRemoveLogin = DecryptAESToString(encryptedRemoveLogin, removeLoginKey, true, out removeLoginRetCode);
                    if (string.IsNullOrEmpty(decyrptedRemoveLogin))
                    {
                        return ERROR_STRING;
                    }

                    Logger.DebugLog("----removeLoginXML received");
                    return await OnCommandReceived(eTokenCommand.RemoveLogin, GetAppLoginFromXML(decyrptedRemoveLogin));
                }

                if (uiMsg.StartsWith(SWITCH_USER))
                {
                    string[] switchUserTable = uiMsg.Split(commandSplitArray, StringSplitOptions.RemoveEmptyEntries);
                    string switchUserKeyVersion = (switchUserTable.Length >= 2) ? (switchUserTable[1]) : (null);
                    string encryptedSwitchUser = (switchUserTable.Length >= 3) ? (switchUserTable[2]) : (null);
                    if (string.IsNullOrEmpty(switchUserKeyVersion) || string.IsNullOrEmpty(encryptedSwitchUser))
                    {
                        return ERROR_STRING;
                    }

                    int switchUserKeyVersionNumber;
                    if (!int.TryParse(switchUserKeyVersion, out switchUserKeyVersionNumber) || switchUserKeyVersionNumber <= 0)
                    {
                        return ERROR_STRING;
                    }

                    byte[] switchUserKey = GetKeyForVersion(switchUserKeyVersionNumber);
                    if (switchUserKey == null)
                    {
                        return ERROR_STRING;
                    }

                    RetCodes switchUserRetCode;
                    string decyrptedSwitchUser = DecryptAESToString(encryptedSwitchUser, switchUserKey, true, out switchUserRetCode);
                    if (string.IsNullOrEmpty(decyrptedSwitchUser))
                    {
                        return ERROR_STRING;
                    }

                    // Passes false so that an empty login name is kept empty instead of being
                    // replaced by the certificate value.
                    return await OnCommandReceived(eTokenCommand.SwitchUser, GetAppLoginFromXML(decyrptedSwitchUser, false));
                }

                if (uiMsg.StartsWith(HAS_LOGIN))
                {
                    string[] hasLoginTable = uiMsg.Split(commandSplitArray, StringSplitOptions.RemoveEmptyEntries);
                    string hasLoginKeyVersion = (hasLoginTable.Length >= 2) ? (hasLoginTable[1]) : (null);
                    string encryptedHasLogin = (hasLoginTable.Length >= 3) ? (hasLoginTable[2]) : (null);
                    if (string.IsNullOrEmpty(hasLoginKeyVersion) || string.IsNullOrEmpty(encryptedHasLogin))
                    {
                        return ERROR_STRING;
                    }

                    int hasLoginKeyVersionNumber;
                    if (!int.TryParse(hasLoginKeyVersion, out hasLoginKeyVersionNumber) || hasLoginKeyVersionNumber <= 0)
                    {
                        return ERROR_STRING;
                    }

                    byte[] hasLoginKey = GetKeyForVersion(hasLoginKeyVersionNumber);
                    if (hasLoginKey == null)
                    {
                        return ERROR_STRING;
                    }

                    RetCodes hasLoginRetCode;
                    // Passes false as the third argument, like add and import.
                    string decyrptedHasLogin = DecryptAESToString(encryptedHasLogin, hasLoginKey, false, out hasLoginRetCode);
                    if (string.IsNullOrEmpty(decyrptedHasLogin))
                    {
                        return ERROR_STRING;
                    }

                    Logger.DebugLog("----hasLoginXML received");
                    return await OnCommandReceived(eTokenCommand.HasLogin, GetAppLoginFromXML(decyrptedHasLogin));
                }

                if (uiMsg.StartsWith(LOAD_PIN_CACHE))
                {
                    string[] loadPinCacheTable = uiMsg.Split(commandSplitArray, StringSplitOptions.RemoveEmptyEntries);
                    string loadPinCacheIdentifier = (loadPinCacheTable.Length >= 2) ? (loadPinCacheTable[1]) : (null);
                    // The version token must equal LOAD_PIN_CACHE_V2 exactly; a missing token
                    // fails too, because Equals on a constant with null is false.
                    if (!LOAD_PIN_CACHE_V2.Equals(loadPinCacheIdentifier))
                    {
                        return ERROR_STRING;
                    }

                    return await OnCommandReceived(eTokenCommand.LoadPinCache, null);
                }

                if (uiMsg.StartsWith(SAVE_PIN_CACHE))
                {
                    string[] savePinCacheTable = uiMsg.Split(commandSplitArray, StringSplitOptions.RemoveEmptyEntries);
                    string savePinCacheIdentifier = (savePinCacheTable.Length >= 2) ? (savePinCacheTable[1]) : (null);
                    if (!SAVE_PIN_CACHE_V2.Equals(savePinCacheIdentifier))
                    {
                        return ERROR_STRING;
                    }

                    // Field 2, if present, is forwarded as a raw string with no decryption or
                    // parsing.
                    return await OnCommandReceived(eTokenCommand.SavePinCache, savePinCacheTable.Length >= 3 ? savePinCacheTable[2] : null);
                }

                if (uiMsg.StartsWith(GET_LOGIN_ID_INTERSECTION))
                {
                    // Field 1 must be a JSON array of strings such as ["a","b"]. Invalid JSON
                    // throws, and the outer catch turns that into an empty reply.
                    var commandArray = uiMsg.Split(commandSplitArray, StringSplitOptions.RemoveEmptyEntries);
                    if (commandArray.Length > 1)
                    {
                        return await OnCommandReceived(eTokenCommand.GetLoginIDIntersection,
                            JsonConvert.DeserializeObject<System.Collections.Generic.List<string>>(commandArray[1]));
                    }
                    // With no JSON field the handler is not called, and the reply is empty.
                    return string.Empty;
                }

                // OPEN is matched by prefix, so any trailing text is ignored.
                if (uiMsg.StartsWith(OPEN))
                {
                    return await OnCommandReceived(eTokenCommand.Open, null);
                }

                // Unrecognised messages are logged and fall through to the empty reply below.
                Logger.Log("--non supported request from pipe is received: " + uiMsg, Logger.Verbosity.DEFAULT);
            }
            catch (Exception ex)
            {
                // Catches failures from parsing and from subscribers alike; the message still gets
                // the empty reply.
                Logger.Log("--exception in api recv message  " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds an AppLogin from the first element named Constants.LOGIN_DATA, reading values
        /// from its attributes. It returns null for null or empty input, when no such element
        /// exists, or when the XML fails to load or read, and logs that last case.
        /// </summary>
        private AppLogin GetAppLoginFromXML(string xml, bool useIssuerIdForLoginName = true)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                try
                {
                    System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                    xmlDocument.LoadXml(xml);
                    // Only the first matching element is used; any further login elements are
                    // ignored.
                    System.Xml.XmlNodeList nodeList = xmlDocument.GetElementsByTagName(Constants.LOGIN_DATA);
                    if (nodeList != null)
                    {
                        if (nodeList.Count > 0)
                        {
                            System.Xml.XmlElement rootElement = nodeList[0] as System.Xml.XmlElement;
                            if (rootElement != null)
                            {
                                AppLogin retLogin = null;
                                // GetAttribute returns an empty string for a missing attribute, so
                                // absent values reach the constructors as empty strings rather
                                // than null, after HTML entity decoding.
                                string userName = System.Web.HttpUtility.HtmlDecode(rootElement.GetAttribute(Constants.LOGIN_NAME));
                                string password = System.Web.HttpUtility.HtmlDecode(rootElement.GetAttribute(Constants.PASSWD));
                                string certificate = System.Web.HttpUtility.HtmlDecode(rootElement.GetAttribute(Constants.CERT));
                                string serviceProvider = System.Web.HttpUtility.HtmlDecode(rootElement.GetAttribute(Constants.SERVICE_PROVIDER));
                                string companyId = System.Web.HttpUtility.HtmlDecode(rootElement.GetAttribute(Constants.LOGIN_COMPANY_ID));
                                string lognInType = System.Web.HttpUtility.HtmlDecode(rootElement.GetAttribute(Constants.LOGIN_TYPE));
                                // With the default flag, an empty login name is filled from the
                                // certificate attribute.
                                if (string.IsNullOrEmpty(userName) && useIssuerIdForLoginName)
                                {
                                    userName = certificate;
                                }
                                bool useTLS;
                                // A missing or unparseable value leaves useTLS false.
                                bool parsed = bool.TryParse(rootElement.GetAttribute(Constants.USE_TLS), out useTLS);
                                // A non-empty company id always produces AppLoginCompany, whatever
                                // the login type says. Only without one does the type attribute
                                // choose between the other two classes.
                                if (string.IsNullOrEmpty(companyId))
                                {
                                    // Matches the name of the SL_SOFA enum value
                                    // case-insensitively; any other or missing type falls back to
                                    // AppLogin602.
                                    if (StoredLoginManager.StoredLoginType.SL_SOFA.ToString().Equals(lognInType, StringComparison.OrdinalIgnoreCase))
                                    {
                                        retLogin = new AppLoginSofa(password, userName, certificate, serviceProvider, AppLogin.eOrigin.NotSet, useTLS, ServiceEnvironment.Prod);
                                    }
                                    else
                                    {
                                        retLogin = new AppLogin602(password, userName, certificate, serviceProvider, AppLogin.eOrigin.NotSet, useTLS, ServiceEnvironment.Prod);
                                    }
                                }
                                else
                                {
                                    // Unlike the other two branches, this constructor receives no
                                    // ServiceEnvironment argument.
                                    retLogin = new AppLoginCompany(password, userName, certificate, serviceProvider, companyId, AppLogin.eOrigin.NotSet, useTLS);
                                }

                                return retLogin;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Parse errors are logged and end in the null return below, so callers see
                    // them only as a null login.
                    Logger.Log("Error during parsing login xml: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the given pipe name directly. Subscribing here means the base server delivers every
        /// message to HandleIncomingCommand.
        /// </summary>
        public eTokenPipeServer(string pipeId)
            : base(pipeId)
        {
            base.OnCommandReceived += HandleIncomingCommand;
        }

        /// <summary>
        /// Chooses the pipe name from the server type, then subscribes the same handler as the
        /// other constructor.
        /// </summary>
        public eTokenPipeServer(eTokenPipeServerType kpsType)
            : base(GetPipeServerName(kpsType))
        {
            base.OnCommandReceived += HandleIncomingCommand;
        }

        /// <summary>
        /// ConnectionCheck maps to the connection-check pipe name; every other value, including
        /// Communication, maps to the communication pipe name.
        /// </summary>
        private static string GetPipeServerName(eTokenPipeServerType kpsType)
        {
            if (kpsType == eTokenPipeServerType.ConnectionCheck)
            {
                return GetConnectionCheckPipeServerName();
            }

            return GetCommunicationPipeServerName();
        }
    }
}
