/*
 * Converts between a stored-logins XML string and a list of AppLogin objects, and decides how
 * passwords are encrypted on each side. ParseStoredLoginsXml loads the document and gets the
 * encryption mode of the first root match through ResolveEncryptionMode. It then builds an
 * AppLogin602, AppLoginCompany or AppLoginSofa for each login element according to its type
 * attribute. ResolveEncryptionMode compares the file's mode with a desired mode read from the
 * registry and reports through resaveNeeded whether the file should be written again.
 * BuildXmlDocument reads the same registry value, writes the chosen mode as an integer root
 * attribute and appends each item's ToXml output.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Interfaces;
using QuameLor.Core.Login;
using System;
using System.Collections.Generic;
using System.Xml;
using IO = System.IO;

namespace QuameLor.Core.Login
{
    /// <summary>
    /// Converts logins written in xml format to List Of AppLogin and vice-versa.
    /// </summary>
    public class StoredLoginXmlHelper
    {
        public static LoginEncryptionMode ResolveEncryptionMode(string encryptionModeAttributeValue, 
            LoginEncryptionMode fallbackEncryptionMode, out bool resaveNeeded)
        {
            // The result starts at the fallback and is replaced by the parsed mode before the
            // registry is read, so a later exception leaves the parsed mode in place.
            var result = fallbackEncryptionMode;
            Logger.Log($"Resolving encryption mode, fallback: {fallbackEncryptionMode} ...", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                // Enum.TryParse accepts names and numeric strings, so the integer written by
                // BuildXmlDocument parses back; a missing attribute arrives as an empty string,
                // fails to parse and takes the legacy branch.
                if (Enum.TryParse(encryptionModeAttributeValue, out LoginEncryptionMode mode))
                {
                    result = mode;
                    Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(236832) + result, Logger.Verbosity.DEFAULT);
                    string src = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(16763);
                    // The machine value wins; -1 is the default that means not set, and only then
                    // is the user value read, with src switched to show the source. A stored value
                    // that is not an int makes the cast throw, which is handled by the catch
                    // below.
                    int desired = (int)Util.Registry_GetValue_Safe
                           (Util.GetCallerHKLM(), A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(236897), -1, false);
                    if (desired == -1)
                    {
                        desired = (int)Util.Registry_GetValue_Safe(Util.GetCallerHKCU(), 
                            A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(236897), -1, false);
                        src = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(16754);
                    }
                    if (Enum.IsDefined(typeof(LoginEncryptionMode), desired)) 
                    {
                        Logger.Log($"Desired login encryption mode from registry: {(LoginEncryptionMode)desired} ({src})", Logger.Verbosity.DEFAULT);
                        // Example: a file in NoEncryption with a registry value naming
                        // ProtectedPassword gives resaveNeeded true, while the returned mode stays
                        // NoEncryption so passwords in the file are still read with the file's own
                        // mode.
                        resaveNeeded = result != (LoginEncryptionMode)desired;
                        if (resaveNeeded)
                        {
                            Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(237015), Logger.Verbosity.DEFAULT);
                        }
                        else
                        {
                            Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(237207), Logger.Verbosity.DEFAULT);
                        }
                    }
                    else
                    {
                        // With no usable registry value the target is ProtectedPassword, and a
                        // file already in that mode needs no resave; an undefined value other than
                        // -1 is also logged.
                        if (desired != -1)
                        {
                            Logger.Log($"Unsupported login encryption mode from registry: {desired} ({src}), falling back to {LoginEncryptionMode.ProtectedPassword} ...", Logger.Verbosity.DEFAULT);
                        }
                        resaveNeeded = result != LoginEncryptionMode.ProtectedPassword;
                        if (resaveNeeded)
                        {
                            Logger.Log($"Desired login encryption mode not specified in registry, falling back to {LoginEncryptionMode.ProtectedPassword} and indicating resave needed...", Logger.Verbosity.DEFAULT);
                        }
                        else
                        {
                            Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(237717), Logger.Verbosity.DEFAULT);
                        }
                    }
                }
                else
                {
                    // legacy
                    Logger.Log($"Unsupported login encryption mode: {encryptionModeAttributeValue.StringValueOrNullStr()} falling back to fallback arg: {fallbackEncryptionMode}", Logger.Verbosity.DEFAULT);
                    // An unparsable or missing attribute uses the fallback and always requests a
                    // resave.
                    result = fallbackEncryptionMode;
                    resaveNeeded = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Failed to resolve login encryption mode, falling back to fallback arg: {fallbackEncryptionMode}, error: {ex}", Logger.Verbosity.DEFAULT);
                // Any exception returns the current result without requesting a resave.
                resaveNeeded = false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"Login encryption mode final: {result}", Logger.Verbosity.DEFAULT);
            }
            return result;
        }

        /// <summary>
        /// Returns an empty list for null or empty input, or when no root element is found.
        /// Malformed XML makes LoadXml throw; that exception is not caught here, though the finally
        /// still unindents the log.
        /// </summary>
        public static List<AppLogin> ParseStoredLoginsXml(string xml, LoginEncryptionMode fallbackEncryptionMode, out bool resaveNeeded)
        {
            Logger.Log($"Parsing stored logins xml, fallback passwords encryption mode: {fallbackEncryptionMode} ...", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            var mode = LoginEncryptionMode.NoEncryption;
            var result = new List<AppLogin>();
            int saved = 0;
            int nSaved602_darKod = 0;
            int nSavedCompany = 0;
            int nSavedSofa = 0;
            resaveNeeded = false; // supply it with a value in all cases, but do it before possibly bailing out early and make it default to false
            try
            {
                if (string.IsNullOrEmpty(xml))
                {
                    Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238379), Logger.Verbosity.DEFAULT);
                    return result;
                }
                Logger.DebugLog(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238436) + xml.Length + A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(4232));
                XmlDocument xmlDoc = new XmlDocument();
                // With no XmlResolver, external entities and DTD references are not resolved
                // during LoadXml.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xml);
                XmlNodeList xnl = xmlDoc.GetElementsByTagName(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238457));
                if (xnl == null || xnl.Count == 0)
                {
                    Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238470), Logger.Verbosity.DEFAULT);
                    return result;
                }

                // Only the first matching element's attribute is read, and the resolved mode
                // applies to every login in the document.
                mode = ResolveEncryptionMode((xnl[0] as XmlElement)?.GetAttribute(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238535)), fallbackEncryptionMode, out resaveNeeded);

                // The search covers the whole document, so login elements are read wherever they
                // sit, not only directly under the root.
                xnl = xmlDoc.GetElementsByTagName(AppLogin.NODE_LOGIN);
                foreach (XmlElement xnl_el in xnl)
                {
                    string type = xnl_el.GetAttribute(AppLogin.ATTR_TYPE);
                    // Type names match ignoring case; elements with an unknown or empty type are
                    // logged and skipped, so they do not appear in the result.
                    if (!string.IsNullOrEmpty(type))
                    {
                        if (type.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_602.ToString()))
                        {
                            nSaved602_darKod++;
                            saved++;
                            result.Add(new AppLogin602(xnl_el, mode));
                        }
                        else if (type.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_COMPANY.ToString()))
                        {
                            nSavedCompany++;
                            saved++;
                            result.Add(new AppLoginCompany(xnl_el, mode));
                        }
                        else if (type.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_SOFA.ToString()))
                        {
                            nSavedSofa++;
                            saved++;
                            result.Add(new AppLoginSofa(xnl_el, mode));
                        }
                        else
                        {
                            Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238566) + type + A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238617), Logger.Verbosity.DEFAULT);
                        }
                    }
                    else
                    {
                        Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238662), Logger.Verbosity.DEFAULT);
                    }
                }

                // saved counts only the logins added to the result, not skipped elements.
                if (saved == 0)
                {
                    Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238743), Logger.Verbosity.DEFAULT);
                }
                else
                {
                    Logger.Log($"Number of logins loaded: {saved}, of which: {nSavedCompany} company ids, {nSaved602_darKod} 602 ids and {nSavedSofa} phone logins", Logger.Verbosity.DEFAULT);

                }
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238903), Logger.Verbosity.DEFAULT);
            }
            return result;
        }

        /// <summary>
        /// Unlike ResolveEncryptionMode, this method has no catch, so a failure in the registry
        /// reads or in ToXml propagates to the caller after the log is unindented.
        /// </summary>
        public static XmlDocument BuildXmlDocument<T>(List<T> logins, string rootName) where T : IMyXmlConvertible
        {
            Logger.Log($"Building stored logins xml document, to save {logins?.Count ?? 0} logins, uisng xml node root: {rootName}...", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            // ProtectedPassword is used unless the registry holds a defined mode, with the machine
            // key taking precedence over the user key.
            var mode = LoginEncryptionMode.ProtectedPassword;
            try
            {
                string src = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(16763);
                int desired = (int)Util.Registry_GetValue_Safe
                    (Constants.Registry.Keys.Machine.SIGNER, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(236897), -1, false);
                if (desired == -1)
                {
                    desired = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                        A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(236897), -1, false);
                    src = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(16754);
                }
                if (Enum.IsDefined(typeof(LoginEncryptionMode), desired))
                {
                    Logger.Log($"Desired login encryption mode from registry: {(LoginEncryptionMode)desired} ({src})", Logger.Verbosity.DEFAULT);
                    mode = (LoginEncryptionMode)desired;
                }
                else
                {
                    if (desired != -1)
                    {
                        Logger.Log($"Unsupported login encryption mode from registry: {desired} ({src}), falling back to {LoginEncryptionMode.ProtectedPassword} ...", Logger.Verbosity.DEFAULT);
                    }
                }

                XmlDocument xmlDoc = new XmlDocument();
                XmlElement xnlRoot = xmlDoc.CreateElement(rootName);
                // The mode is written as its integer value, which ResolveEncryptionMode parses
                // back on the next load.
                xnlRoot.SetAttribute(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(238535), ((int)mode).ToString());

                if (logins != null)
                {
                    foreach (T login in logins)
                    {
                        // Each item writes itself with the same mode that is recorded on the root,
                        // and null results are skipped.
                        XmlElement xe = login.ToXml(ref xmlDoc, mode);
                        if (xe != null)
                        {
                            xnlRoot.AppendChild(xe);
                        }
                    }
                }

                // The root is attached to the document only after all its children have been
                // appended.
                xmlDoc.AppendChild(xnlRoot);
                return xmlDoc;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Done building stored logins xml document", Logger.Verbosity.DEFAULT);
            }
        }
    }
}
