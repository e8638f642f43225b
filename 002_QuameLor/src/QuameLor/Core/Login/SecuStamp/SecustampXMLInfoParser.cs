/*
 * Parses an XML login response into the user fields of the base parser and reports failure through
 * the public Error string instead of throwing. The constructor first resets every field with
 * Clean. It then checks the status element, the credentials element and their authentication
 * methods, and finally reads the first user element. Each failing step sets Error and stops the
 * parse, and an exception anywhere in the constructor sets Error to the unauthorized message.
 * ParseUser and GetTagValues take a different route: they pull values out of quoted name=value
 * text instead of walking the XML tree.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Login.SecuStamp
{
    [System.Obsolete]
    public class SecustampXMLInfoParser : SecustampInfoParser
    {
        /// <summary>
        /// Empty after Clean. When parsing stops it holds the server's error text, the raw status,
        /// a resource message or an exception message.
        /// </summary>
        public string Error;
        public bool Enabled;
        /// <summary>
        /// Stays DateTime.MinValue unless a RegTS element is read; a RegTS that fails to parse also
        /// leaves MinValue, because TryParse writes its default.
        /// </summary>
        public DateTime RegTS;
        public SecustampXMLInfoParser(XmlElement getResponseNode)
        {
            Logger.Log($"Началась процедура SecustampXMLInfoParser.", Logger.Verbosity.DEFAULT);
            Util.CheckInitialized();
            try
            {
                // Must run before any parsing so every field starts from a known value: user ID
                // -1, empty strings, and SignerLicenseValidUntil at DateTime.MaxValue.
                Clean();
                // Криво вернулось
                if (getResponseNode == null)
                {
                    Logger.Log($"getResponseNode is null.", Logger.Verbosity.DEFAULT);
                    Error = Resources.Error_Login_Unauthorized;
                    return;
                }
                //Выдираем статус
                XmlNodeList status = getResponseNode.GetElementsByTagName($"status");
                if (status != null)
                {
                    if (status.Count > 0)
                    {
                        var statusInner = status[0].InnerText;
                        Logger.Log($"status: {statusInner}", Logger.Verbosity.DEFAULT);
                        // The comparison is exact and case-sensitive, so a status of "Success"
                        // counts as a failure.
                        if (!statusInner.Equals($"success"))
                        {
                            // Если есть сообщение об ошибке - берем его иначе возвращаем status
                            status = getResponseNode.GetElementsByTagName($"error");
                            if (status != null)
                            {
                                if (status.Count > 0)
                                {
                                    Logger.Log($"error: {status[0].InnerText}", Logger.Verbosity.DEFAULT);
                                    Error = status[0].InnerText;
                                    return;
                                }
                            }
                            // With no error element, the raw status text, for example "failed",
                            // becomes Error.
                            Error = statusInner;
                            return;
                        }
                    }
                }
                //Если оказались здесь значит status=success
                status = getResponseNode.GetElementsByTagName($"credentials");
                if (status == null || status.Count == 0)
                {
                    Logger.Log($"Отсутствует цепочка credentials.", Logger.Verbosity.DEFAULT);
                    Error = Resources.Error_Login_Unauthorized;
                    return;
                }

                // Проверяем учетку
                // Проверяем время жизни подписи 
                if (!FindCorrectCredentials((XmlElement)status[0])) return;
                //Ищем User
                status = getResponseNode.GetElementsByTagName($"user");
                if (status != null)
                {
                    if (status.Count > 0)
                    {
                        // Only the first user element is read. When none exists, the parse only
                        // logs it, and Error and the user fields keep their Clean values.
                        ParseUserNode((XmlElement)status[0]);
                        return;
                    }
                }
                Logger.Log($"Отсутствует цепочка user.", Logger.Verbosity.DEFAULT);
                return;
            }
            catch (Exception ex)
            {
                Logger.Log($"Exception: {ex}", Logger.Verbosity.DEFAULT);
                Error = Resources.Error_Login_Unauthorized;
                return;
            }
            finally
            {
                Logger.Log($"Закончилась процедура SecustampXMLInfoParser.", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Resets every field the parse can set. The ID sentinel -1 survives only when no IDUser
        /// element is found later.
        /// </summary>
        private void Clean()
        {
            Error = string.Empty;

            mIDUser = -1;
            mFirstName = mLastName = mAddress = string.Empty;

            Enabled = false;
            RegTS = DateTime.MinValue;

            SignerLicenseValidUntil = DateTime.MaxValue;
            mTSCount = 0;
            mIsMaster = false;
        }

        /// <summary>
        /// Проверяем время жизни подписи 
        /// </summary>
        private bool FindCorrectCredentials(XmlElement credentialsNode)
        {
            bool isValid = false;
            try
            {
                // TSCount and IsMaster are read before the method check, so they are kept even
                // when validation fails. A value that fails to parse becomes 0 or false.
                XmlNodeList TSCountNodeList = credentialsNode.GetElementsByTagName($"TSCount");
                if (TSCountNodeList != null)
                {
                    if (TSCountNodeList.Count > 0)
                        int.TryParse(TSCountNodeList[0].InnerText, out mTSCount);
                }
                XmlNodeList IsMasterNodeList = credentialsNode.GetElementsByTagName($"IsMaster");
                if (IsMasterNodeList != null)
                {
                    if (IsMasterNodeList.Count > 0)
                        bool.TryParse(IsMasterNodeList[0].InnerText, out mIsMaster);
                }
                XmlNodeList methodsOfAuthListNodeList = credentialsNode.GetElementsByTagName($"MetodsOfAuth");
                // Если вообще нет ноды с методами авторизации рубим и даем "невалидный пользователь"
                if (methodsOfAuthListNodeList == null || methodsOfAuthListNodeList.Count == 0)
                {
                    Logger.Log($"Ответ корректен но учетка не является действительной.", Logger.Verbosity.DEFAULT);
                    Error = Resources.Error_Login_Denied;
                    return false;
                }
                // Ищем в списке методов авторизации метод ServerSignature
                XmlElement serverSignatureNode = null;
                // The loop considers only the first method whose Name is exactly "server
                // signature" and stops there whatever its ValidUntil holds; every other method is
                // ignored.
                foreach (XmlElement xMethod in methodsOfAuthListNodeList)
                {
                    XmlNodeList authNameList = xMethod.GetElementsByTagName($"Name");
                    if (authNameList != null)
                    {
                        if (authNameList.Count != 0)
                        {
                            if (authNameList[0].InnerText.Equals($"server signature"))
                            {
                                isValid = true; // Есть такой метод - годится
                                // Validity rests only on the method being present, so a missing,
                                // empty or unparseable ValidUntil still returns true.
                                authNameList = xMethod.GetElementsByTagName($"ValidUntil");
                                if (authNameList != null && authNameList.Count > 0)
                                {
                                    serverSignatureNode = (XmlElement)authNameList[0];
                                    // TryParse writes its out argument even when it fails. An
                                    // unparseable ValidUntil therefore leaves
                                    // SignerLicenseValidUntil at DateTime.MinValue, while an empty
                                    // text skips TryParse and keeps the MaxValue set by Clean.
                                    if (string.IsNullOrEmpty(serverSignatureNode.InnerText) ||
                                        !DateTime.TryParse(serverSignatureNode.InnerText, out SignerLicenseValidUntil))
                                        break;
                                    else
                                    {
                                        Logger.Log(
                                            $"Лицензия подписи действительна до {SignerLicenseValidUntil.ToLocalTime()}",
                                            Logger.Verbosity.DEFAULT);
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }

                }
                // Если не смогли выдрать ServerSignature
                if (!isValid)
                {
                    Logger.Log($"Ответ корректен но учетка не является действительной.", Logger.Verbosity.DEFAULT);
                    Error = Resources.Error_Login_Denied;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Exception: {ex}", Logger.Verbosity.DEFAULT);
                // The exception keeps whatever isValid already held, so the method can return true
                // while Error carries the exception message.
                Error = ex.Message;
            }
            return isValid;
        }
        private void ParseUserNode(XmlElement userNode)
        {
            // A null node leaves all user fields at their Clean values.
            if (userNode == null)
                return;
            try
            {
                // When IDUser fails to parse, TryParse writes 0, so a non-numeric ID gives 0
                // rather than the -1 set by Clean.
                XmlNodeList nodeList = userNode.GetElementsByTagName($"IDUser");
                if (nodeList != null)
                {
                    if (nodeList.Count > 0)
                        long.TryParse(nodeList[0].InnerText, out mIDUser);
                }
                nodeList = userNode.GetElementsByTagName($"FirstName");
                if (nodeList != null)
                {
                    if (nodeList.Count > 0)
                        mFirstName = nodeList[0].InnerText;
                }
                nodeList = userNode.GetElementsByTagName($"LastName");
                if (nodeList != null)
                {
                    if (nodeList.Count > 0)
                        mLastName = nodeList[0].InnerText;
                }
                nodeList = userNode.GetElementsByTagName($"Address");
                if (nodeList != null)
                {
                    if (nodeList.Count > 0)
                        mAddress = nodeList[0].InnerText;
                }
                nodeList = userNode.GetElementsByTagName($"SecustampEnabled");
                // Only the exact text "T" enables it; "t", "true" or a missing element leave
                // Enabled false.
                Enabled = nodeList != null && nodeList.Count > 0 && nodeList[0].InnerText.Equals($"T");
                nodeList = userNode.GetElementsByTagName($"RegTS");
                if (nodeList != null)
                {
                    if (nodeList.Count > 0)
                        DateTime.TryParse(nodeList[0].InnerText, out RegTS);
                }
            }
            catch (Exception e)
            {
                // An exception stops reading the remaining elements but keeps those already set
                // and does not touch Error.
                Logger.Log($"Exception: {e}", Logger.Verbosity.DEFAULT);
            }
        }
        /// <summary>
        /// Writes the first FirstName, LastName and TSCount values into Common.UserData and all
        /// MetodsOfAuth values into tmpUserData.Roles. An empty result or a null tmpUserData makes
        /// it log and return without changing anything.
        /// </summary>
        private void ParseUser(string result, ref CurrentUserData tmpUserData)
        {
            if (string.IsNullOrEmpty(result))
            {
                Logger.Log($"SecustampInfoParser.Login: result is empty", Logger.Verbosity.DEFAULT);
                return;
            }
            if (tmpUserData == null)
            {
                Logger.Log($"SecustampInfoParser.Login: tmpUserData is NULL", Logger.Verbosity.DEFAULT);
                return;
            }
            try
            {
                List<string> values = GetTagValues(result, "FirstName");
                Common.UserData.FirstName = values.Count == 0 ? "" : values[0];
                values = GetTagValues(result, "LastName");
                Common.UserData.LastName = values.Count == 0 ? "" : values[0];
                values = GetTagValues(result, "TSCount");
                // The value -999999 marks a missing TSCount. A non-numeric TSCount makes int.Parse
                // throw, which is caught below after both names are written but before Roles is
                // set.
                Common.UserData.TSCount = values.Count == 0 ? -999999 : int.Parse(values[0]);
                values = GetTagValues(result, "MetodsOfAuth");
                tmpUserData.Roles = values;
            }
            catch (Exception e)
            {
                Logger.Log($"SecustampInfoParser.Login: Exceptions while parsing response: {e}", Logger.Verbosity.DEFAULT);
            }
        }
        /// <summary>
        /// Splits the text on double quotes and keeps each piece that starts with tagName=, taking
        /// everything after its first '='. For example, "FirstName=Ann" "FirstName=Bo" gives
        /// ["Ann", "Bo"], while a piece such as x FirstName=Ann does not match because the tag must
        /// come first.
        /// </summary>
        private List<string> GetTagValues(string source, string tagName)
        {
            List<string> resultValues = new List<string>();
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(tagName))
            {
                return resultValues;
            }
            var sourceParts = source.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
            if (sourceParts == null)
            {
                return resultValues;
            }

            for (int i = 0; i < sourceParts.Length; ++i)
            {
                if (sourceParts[i].StartsWith($"{tagName}="))
                {
                    resultValues.Add(sourceParts[i].Substring(sourceParts[i].IndexOf('=') + 1));
                }
            }
            return resultValues;
        }
    }
}
