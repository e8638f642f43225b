/*
 * Converts the stored-login list between XML and login objects. ParseStoredLoginsXml loads the
 * text and asks ResolveEncryptionMode which mode the credentials are stored in, and whether the
 * list should be saved again. It then hands each StoredLogin element to the Parse method of the
 * login class named by its type attribute. BuildXmlDocument goes the other way: it reads the
 * wanted mode from the registry (machine first, then current user), stamps it on the root as an
 * integer, and lets each item serialize itself with that mode. Each method pairs its log Indent
 * with an Unindent in a finally block, so indentation stays balanced on early returns and
 * exceptions.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Xml;

namespace QuameLor.Core.Login
{
    /// <summary>
    /// Holds no state, and its methods are static.
    /// </summary>
    public class StoredLoginXmlHelper
    {
        public StoredLoginXmlHelper() { }

        // SPECIAL << encryption 

        /// <summary>
        /// Determines what <c>LoginEncryptionMode</c> should be used and whether a conversion is needed.
        /// </summary>
        /// <returns>encryption mode to be used</returns>
        public static LoginEncryptionMode ResolveEncryptionMode(string encryptionModeAttributeValue, LoginEncryptionMode fallbackEncryptionMode, out bool resaveNeeded)
        {
            // Starts at the fallback, so an exception thrown before the attribute is parsed
            // returns the fallback.
            LoginEncryptionMode resolvedEncryptionMode = fallbackEncryptionMode; 

            Logger.Log($"ResolveEncryptionMode: (fallback: \"{fallbackEncryptionMode}\")", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                // This overload is case-sensitive and accepts either a member name or numeric
                // text, so the integer written by BuildXmlDocument parses back. Null or empty text
                // fails and goes to the else branch.
                if (Enum.TryParse(encryptionModeAttributeValue, out LoginEncryptionMode encryptionModeAttr))
                {
                    // In this branch the attribute's mode is what gets returned. The registry only
                    // decides resaveNeeded.
                    resolvedEncryptionMode = encryptionModeAttr;

                    Logger.Log($"Using mode from login info: {resolvedEncryptionMode}", Logger.Verbosity.DEFAULT);

                    // Check registry value
                    string txtDesc = "machine";

                    // HKLM
                    int encModeReg = (int)Util.Registry_GetValue_Safe(Util.GetCallerHKLM(), Registries.LOGINS_ENCRYPTION_REG, -1);
                    // -1 is the default passed to the read and means the machine hive has no
                    // value, so the current-user hive is tried. Any machine value, even an unknown
                    // one, stops the lookup there.
                    if (encModeReg == -1)
                    {
                        // HKCU
                        encModeReg = (int)Util.Registry_GetValue_Safe(Util.GetCallerHKCU(), Registries.LOGINS_ENCRYPTION_REG, -1);
                        txtDesc = "current user";
                    }
                    // Example: the attribute parses to NoEncryption, the machine hive returns -1,
                    // and the user hive holds the number of ProtectedPassword. The modes differ,
                    // so resaveNeeded becomes true.
                    if (Enum.IsDefined(typeof(LoginEncryptionMode), encModeReg))
                    {
                        Logger.Log($"Using {(LoginEncryptionMode)encModeReg} encryption mode from Registry ({txtDesc})", Logger.Verbosity.DEFAULT);
                        resaveNeeded = (resolvedEncryptionMode != (LoginEncryptionMode)encModeReg);
                        if (resaveNeeded)
                        {
                            Logger.Log($"Credentials saved for this entry will return to using encryption mode specified in registry", Logger.Verbosity.DEFAULT);
                        }
                        else
                        {
                            Logger.Log($"Credentials saved for this entry will remain using encryption mode specified in registry", Logger.Verbosity.DEFAULT);
                        }
                    }
                    else
                    {
                        // -1 here means neither hive had a value, which is not logged.
                        if (encModeReg != -1)
                        {
                            Logger.Log($"Unknown encryption mode in registry: {encModeReg} ({txtDesc})", Logger.Verbosity.DEFAULT);
                        }

                        // With no usable registry value the target is ProtectedPassword, so any
                        // other attribute mode flags a resave.
                        resaveNeeded = (resolvedEncryptionMode != LoginEncryptionMode.ProtectedPassword);
                        if (resaveNeeded)
                        {
                            Logger.Log($"Credentials saved for this entry will return to using default encryption mode: {LoginEncryptionMode.ProtectedPassword}", Logger.Verbosity.DEFAULT);
                        }
                        else
                        {
                            Logger.Log($"Credentials saved for this entry will remain using default encryption mode", Logger.Verbosity.DEFAULT);
                        }
                    }
                }
                else
                {
                    Logger.Log($"Invalid encryption mode in login info: {Util.StringValueOrNullStr(encryptionModeAttributeValue)} (using fallback: \"{fallbackEncryptionMode}\")", Logger.Verbosity.DEFAULT);
                    resolvedEncryptionMode = fallbackEncryptionMode;
                    // A resave is forced so the stored list is rewritten with a valid mode.
                    resaveNeeded = true;
                }
            }
            catch (Exception e)
            {
                // Any exception lands here, such as a registry value that is not a boxed int
                // failing the cast. Whatever resolvedEncryptionMode holds at that point is
                // returned, with no resave.
                Logger.Log($"Exception while parsing login info encryption mode. Using fallback encryption mode: \"{fallbackEncryptionMode}\"\nexception: \"{e}\"", Logger.Verbosity.DEFAULT);
                resaveNeeded = false;
            }
            finally
            {
                Logger.Unindent(1);

                Logger.Log($"Resolved encryption mode: {resolvedEncryptionMode}", Logger.Verbosity.DEFAULT);
            }

            return resolvedEncryptionMode;
        }

        public static List<AppLogin> ParseStoredLoginsXml(string xml, LoginEncryptionMode fallbackEncryptionMode, out bool resaveNeeded)
        {
            Logger.Log($"ParseStoredLoginsXml: (fallback fallbackEncryptionMode: \"{fallbackEncryptionMode}\")", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            // Placeholder until the real mode is resolved. Early returns never use it.
            LoginEncryptionMode _loginsEncryptionMode = LoginEncryptionMode.NoEncryption; //dummy
            List<AppLogin> tmpList = new List<AppLogin>();
            int nLoginCountAll = 0;
            int nLoginCount602 = 0, nLoginCountCompany = 0, nLoginCountSofa = 0, nLoginCountOAuth = 0;
            // Set before the try, so both early returns report no resave.
            resaveNeeded = false;

            try
            {
                if (string.IsNullOrEmpty(xml))
                {
                    Logger.Log("XML is empty -> skipping", Logger.Verbosity.DEFAULT);
                    return tmpList;
                }

                Logger.DebugLog($"ParseStoredLoginsXml: xml length: {xml.Length}");

                XmlDocument xmlDoc = new XmlDocument();
                // LoadXml throws on malformed text. With no catch here, the exception reaches the
                // caller after the finally block logs EXIT.
                xmlDoc.LoadXml(xml);

                XmlNodeList nodes = xmlDoc.GetElementsByTagName(Constants.Xml.ELEM_NAME_STORED_LOGINS);
                if (nodes is null || nodes.Count == 0)
                {
                    Logger.Log($"XML invalid: {Constants.Xml.ELEM_NAME_STORED_LOGINS} not found", Logger.Verbosity.DEFAULT);
                    return tmpList;
                }
                // Only the first StoredLogins element's attribute counts. If that node is not an
                // XmlElement, the null attribute takes the invalid branch: fallback mode and a
                // forced resave.
                XmlElement elStoredLogins = nodes[0] as XmlElement;
                // Every login below is parsed with this single resolved mode.
                _loginsEncryptionMode = ResolveEncryptionMode(elStoredLogins?.GetAttribute("encryption"), fallbackEncryptionMode, out resaveNeeded);

                // Searches the whole document, not only the children of the first StoredLogins
                // element.
                nodes = xmlDoc.GetElementsByTagName(Constants.Xml.ELEM_NAME_STORED_LOGIN); //all 'StoredLogin's
                foreach (XmlElement node in nodes)
                {
                    // The type text is compared ignoring case against the StoredLoginType member
                    // names, so "sl_sofa" also selects the Sofa parser.
                    string loginType = node.GetAttribute(Constants.Xml.ATTRIB_NAME_LOGINTYPE);
                    if (string.IsNullOrEmpty(loginType))
                    {
                        Logger.Log("Login type is empty -> skipping", Logger.Verbosity.DEFAULT);
                    }
                    else if (loginType.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_602.ToString()))
                    {
                        AppLogin602 l = AppLogin602.Parse(node, _loginsEncryptionMode);
                        // A null parse result is neither added nor counted.
                        if (l != null)
                        {
                            tmpList.Add(l);
                            nLoginCount602++;
                            nLoginCountAll++;
                        }
                    }
                    else if (loginType.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_COMPANY.ToString()))
                    {
                        AppLoginCompany l = AppLoginCompany.Parse(node, _loginsEncryptionMode);
                        if (l != null)
                        {
                            tmpList.Add(l);
                            nLoginCountCompany++;
                            nLoginCountAll++;
                        }
                    }
                    else if (loginType.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_SOFA.ToString()))
                    {
                        AppLoginSofa l = AppLoginSofa.Parse(node, _loginsEncryptionMode);
                        if (l != null)
                        {
                            tmpList.Add(l);
                            nLoginCountSofa++;
                            nLoginCountAll++;
                        }
                    }
                    else if (loginType.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_OAUTH.ToString()))
                    {
                        // The OAuth type is handled by the MSEntra login class and kept as the
                        // base type.
                        AppLogin l = AppLoginMSEntra.Parse(node, _loginsEncryptionMode);
                        if (l != null)
                        {
                            tmpList.Add(l);
                            nLoginCountOAuth++;
                            nLoginCountAll++;
                        }
                    }
                    else
                    {
                        // Unknown types are only logged. They do not set resaveNeeded.
                        Logger.Log($"Unknown login type '{loginType}' -> skipping", Logger.Verbosity.DEFAULT);
                    }
                }

                // Example: two Sofa and one Company login log "Found 3 (1 Company, 2 Sofa, 0
                // 602Desktop, 0 MS OAuth) logins". The "s" is added only when the count is above
                // one.
                if (nLoginCountAll == 0)
                    Logger.Log($"No supported login were found", Logger.Verbosity.DEFAULT);
                else
                    Logger.Log($"Found {nLoginCountAll} ({nLoginCountCompany} Company, {nLoginCountSofa} Sofa, {nLoginCount602} 602Desktop, {nLoginCountOAuth} MS OAuth) login{((nLoginCountAll > 1) ? "s" : "")}", Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log($"ParseStoredLoginsXml: EXIT", Logger.Verbosity.DEFAULT);
            }
            return tmpList;
        }

        /// <summary>
        /// Generic method to build the XML document of the given items
        /// </summary>
        public static XmlDocument BuildXmlDocument<T>(List<T> logins, string rootName) where T : Interfaces.IMyXmlConvertible
        {
            Logger.Log($@"BuildXmlDocument: (logins: ""{logins?.Count ?? 0}"", rootName: ""{Util.StringValueOrNullStr(rootName)}"")", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            // ProtectedPassword is kept when the registry has no usable value.
            LoginEncryptionMode desiredEncryptionMode = LoginEncryptionMode.ProtectedPassword;
            try
            {
                string txtDesc = "machine";

                // HKLM
                int encModeReg = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, Registries.LOGINS_ENCRYPTION_REG, -1);
                if (encModeReg == -1)
                {
                    // HKCU
                    encModeReg = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Registries.LOGINS_ENCRYPTION_REG, -1);
                    txtDesc = "current user";
                }
                // A defined value is used. An unknown value is logged and the default kept. -1,
                // meaning no value in either hive, keeps the default silently.
                if (Enum.IsDefined(typeof(LoginEncryptionMode), encModeReg))
                {
                    Logger.Log($"Using {(LoginEncryptionMode)encModeReg} encryption mode from Registry ({txtDesc})", Logger.Verbosity.DEFAULT);
                    desiredEncryptionMode = (LoginEncryptionMode)encModeReg;
                }
                else if (encModeReg != -1)
                {
                    Logger.Log($"Unknown encryption mode in registry: {encModeReg} ({txtDesc})\nUsing default encryption mode: {LoginEncryptionMode.ProtectedPassword}", Logger.Verbosity.DEFAULT);
                }

                XmlDocument resultXmlDoc = new XmlDocument();
                XmlElement resultXmlEl = resultXmlDoc.CreateElement(rootName);
                // The mode is written as its integer, which the numeric parsing in
                // ResolveEncryptionMode accepts on reading.
                resultXmlEl.SetAttribute(Constants.Xml.ATTRIB_NAME_LOGINSENCRYPTION, ((int)desiredEncryptionMode).ToString());

                if (logins != null)
                {
                    foreach (T confInfo in logins)
                    {
                        // The document is passed so each item creates its nodes in resultXmlDoc.
                        // AppendChild rejects nodes created by a different XmlDocument.
                        XmlElement newXmlSignatureEl = confInfo.ToXml(ref resultXmlDoc, desiredEncryptionMode);

                        // Items whose ToXml returns null are left out.
                        if (newXmlSignatureEl != null)
                        {
                            XmlNode item = resultXmlEl.AppendChild(newXmlSignatureEl);
                        }
                    }
                }
                // The root is attached last, after its children. An XmlDocument holds only one
                // root element.
                XmlNode rootItem = resultXmlDoc.AppendChild(resultXmlEl);

                return resultXmlDoc;
            }
            finally
            {
                // Runs before the return completes, so EXIT is logged after the document is built
                // or after any exception.
                Logger.Unindent(1);
                Logger.Log($"BuildXmlDocument: EXIT", Logger.Verbosity.DEFAULT);
            }
        }
    }
}
