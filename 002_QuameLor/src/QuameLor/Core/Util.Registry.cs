/*
 * Utility helpers for reading an HTTP response as UTF-8 text, handling null strings, checking file
 * extensions, comparing dotted version strings, doing small numeric and character searches, and
 * reading, writing, copying and deleting registry values. The registry wrappers log failures and
 * return a default or false, and they rethrow only when the caller asks. The per-application
 * lookups try the machine key first and fall back to the user key, and fromHKLM reports which one
 * supplied the value. The HTTP reader and Protect call CheckInitialized before doing any work, and
 * CompareVersions pairs a Logger indent with an unindent around its own log lines.
 */
using QuameLor.Core.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// Reads the whole body as text and returns null when response is null or when reading
        /// fails, after logging the failure. Only the response stream is disposed here.
        /// </summary>
        public static String GetHttpWebResponseText(HttpWebResponse response)
        {
            CheckInitialized();

            if (response == null)
                return null;

            try
            {
                StringBuilder sb = new StringBuilder();

                using (Stream responseStream = response.GetResponseStream())
                {
                    int bytesRead;
                    byte[] buff = new byte[2048];
                    // One Decoder is kept across every read so that a multi-byte UTF-8 sequence
                    // split between two 2048-byte chunks is joined on the next call rather than
                    // decoded in halves.
                    Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
                    // GetMaxCharCount covers the worst case for a full buffer plus any bytes the
                    // decoder carries over, so GetChars can never overrun this array.
                    char[] chars = new char[System.Text.Encoding.UTF8.GetMaxCharCount(buff.Length)];

                    do
                    {
                        // Read returns 0 only at end of stream, and that ends the loop. A short
                        // read that is still positive is decoded and the loop continues.
                        bytesRead = responseStream.Read(buff, 0, buff.Length);

                        if (bytesRead > 0)
                            sb.Append(chars, 0, decoder.GetChars(buff, 0, bytesRead, chars, 0));
                    }
                    while (bytesRead > 0);
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                QuameLor.Core.Logging.Logger.Log("Error occurred while converting data to string: " + ex.Message, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                return null;
            }
        }
        public static String StringOrEmpty(String str)
        {
            return str != null ? str : String.Empty;
        }

        /// <summary>
        /// The rule decides which inputs count as empty. Null replaces only null. NullOrWhiteSpace
        /// also replaces "" and "  ". NullOrEmpty, the default, and any unlisted enum value replace
        /// null and "". For example, " " is returned unchanged under NullOrEmpty but becomes
        /// defaultValue under NullOrWhiteSpace.
        /// </summary>
        public static String StringOrDefault(String str, String defaultValue, EInputStringEmptiness defaultValueUsageRule = EInputStringEmptiness.NullOrEmpty)
        {
            switch (defaultValueUsageRule)
            {
                case EInputStringEmptiness.Null: return str ?? defaultValue;
                case EInputStringEmptiness.NullOrWhiteSpace: return !String.IsNullOrWhiteSpace(str) ? str : defaultValue;
                case EInputStringEmptiness.NullOrEmpty:
                default: return !String.IsNullOrEmpty(str) ? str : defaultValue;
            }
        }

        public static String StringOrNullStr(String str)
        {
            return str != null ? str : Constants.STR_NULL;
        }

        public static String StringValueOrNullStr(String str)
        {
            // The quotes tell a real string apart from the null marker in log output, so abc is
            // shown as "abc" while null is shown as STR_NULL.
            return str != null ? "\"" + str + "\"" : Constants.STR_NULL;
        }

        public static String UriToSafeFileName(String uri)
        {
            // Each Replace works on the result of the previous one, so the order of this array
            // matters. The scheme and port tokens are removed before the single-character tokens
            // they may contain.
            String[] delim = new String[10] { Constants.STR_SCHEME_HTTPS, Constants.STR_SCHEME_HTTP, Constants.STR_PORT_80, Constants.STR_SLASH, Constants.STR_BACKSLASH, Constants.STR_DOT, Constants.STR_QUESTION_MARK, Constants.STR_COLON, Constants.STR_ASTERISK, Constants.STR_UNDERSCORE };
            // A null uri throws at the first Replace and is not caught here.
            String fileName = uri;
            foreach (String delimElem in delim)
                fileName = fileName.Replace(delimElem, Constants.STR_EMPTY_STRING);

            Logger.Log(String.Format("URI '{0}' modified to file name '{1}'", uri, fileName), Logger.Verbosity.DEFAULT);

            return fileName;
        }

        public static Boolean HasPDFExtension(String fileName)
        {
            // ToLower makes the check case-insensitive. Null or whitespace names return false
            // without calling EndsWith.
            return !String.IsNullOrWhiteSpace(fileName) ? fileName.ToLower().EndsWith(QuameLor.Core.Constants.PDF_FILENAMEEXT) : false;
        }

        public static Boolean HasZFOExtension(String fileName)
        {
            return !String.IsNullOrWhiteSpace(fileName) ? fileName.ToLower().EndsWith(QuameLor.Core.Constants.ZFO_FILENAMEEXT) : false;
        }

        public static Boolean HasOfficeExtension(String fileName)
        {
            // ExtractExtension may return the extension with or without its dot. IsOfficeExtension
            // accepts either form.
            return IsOfficeExtension(Util.ExtractExtension(fileName, false));
        }

        public static Boolean IsOfficeExtension(String extension)
        {
            if (String.IsNullOrEmpty(extension))
                return false;

            // Only one leading dot is stripped, so ".docx" and "docx" match but "..docx" does not.
            var extensionWithoutDot = extension.StartsWith(Constants.STR_DOT) ? extension.Substring(1) : extension;
            var officeExtensions = new[] { Constants.DOCX, Constants.DOCM, Constants.DOC, Constants.XLSX, Constants.XLSM, Constants.XLS, Constants.PPTX, Constants.PPTM, Constants.PPT };
            foreach (var officeExtension in officeExtensions)
            {
                // Ordinal, case-insensitive comparison against the nine office constants, so
                // "DOCX" matches.
                if (extensionWithoutDot.Equals(officeExtension, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public static Boolean IsContainerExtension(String extension)
        {
            if (String.IsNullOrEmpty(extension))
                return false;

            // Same dot handling as IsOfficeExtension, applied to the five container constants.
            var extensionWithoutDot = extension.StartsWith(Constants.STR_DOT) ? extension.Substring(1) : extension;
            var containerExtensions = new[] { Constants.ZFO, Constants.ASICE, Constants.ASICS ,Constants.CMS, Constants.GEN };
            foreach (var containerExtension in containerExtensions)
            {
                if (extensionWithoutDot.Equals(containerExtension, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The result always has at least two zeros. Each pass adds one zero and divides the value
        /// by 10, and the loop repeats while the scaled value is still at least 10. For example, 5
        /// gives one pass (0.5) and returns "00", while 999 gives two passes (99.9, then 9.99) and
        /// returns "000". Zero and negative inputs also return "00".
        /// </summary>
        public static String GetOptimumLeadingZeros(int maxValue)
        {
            double value = maxValue;
            var sb = new StringBuilder().Append(Constants.STR_ZERO);
            do
                sb = sb.Append(Constants.STR_ZERO);
            while ((value = value * 0.1) >= 10);
            return sb.ToString();
        }

        public static CompareVersionsResult CompareVersions(String version1, String version2)
        {
            Logger.Log("Comparing versions '" + version1 + "' and '" + version2 + "'", Logger.Verbosity.DEFAULT);
            // The finally block undoes this indent on every return path, including the early
            // empty-input return, and also logs the final retValue.
            Logger.Indent();

            CompareVersionsResult retValue = CompareVersionsResult.Error;
            try
            {
                if (String.IsNullOrEmpty(version1) || String.IsNullOrEmpty(version2))
                {
                    Logger.Log("Error occurred while comparing versions - empty input", Logger.Verbosity.DEFAULT);
                    return retValue;
                }

                String[] delims = { Constants.STR_DOT };
                // RemoveEmptyEntries makes "1..2" compare like "1.2". A component that int.Parse
                // rejects throws, and the catch turns that into Error.
                String[] v1 = version1.Split(delims, StringSplitOptions.RemoveEmptyEntries);
                String[] v2 = version2.Split(delims, StringSplitOptions.RemoveEmptyEntries);

                int min = Math.Min(v1.Length, v2.Length);
                // Components are compared as numbers, not as text, so "1.2.10" against "1.2.9"
                // returns FirstHigher at index 2.
                for (int i = 0; i < min; i++)
                {
                    int first = int.Parse(v1[i]);
                    int second = int.Parse(v2[i]);
                    if (first < second)
                    {
                        retValue = CompareVersionsResult.SecondHigher;
                        return retValue;
                    }
                    else if (first > second)
                    {
                        retValue = CompareVersionsResult.FirstHigher;
                        return retValue;
                    }
                }

                if (v1.Length > v2.Length)
                {
                    for (int i = min; i < v1.Length; i++)
                    {
                        if (!v1[i].Equals(Constants.STR_ZERO))
                        {
                            retValue = CompareVersionsResult.FirstHigher;
                            return retValue;
                        }
                    }
                }
                else if (v1.Length < v2.Length)
                {
                    for (int i = min; i < v2.Length; i++)
                    {
                        if (!v2[i].Equals(Constants.STR_ZERO))
                        {
                            retValue = CompareVersionsResult.SecondHigher;
                            return retValue;
                        }
                    }
                }

                Logger.Log("Versions are equal", Logger.Verbosity.DEFAULT);
                retValue = CompareVersionsResult.Equal;
                return retValue;
            }
            catch (Exception e)
            {
                Logger.Log("Error occured while comparing versions: " + e.ToString(), Logger.Verbosity.DEFAULT);
                retValue = CompareVersionsResult.Error;
                return retValue;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(String.Format("Comparing versions result: '{0}'", retValue), Logger.Verbosity.DEFAULT);
            }
        }

        public static long GetUnixTimestamp(DateTime dt)
        {
            // The epoch DateTime has Kind Unspecified and Subtract ignores Kind, so dt must
            // already be in UTC to get a true Unix time. The cast truncates fractional seconds
            // toward zero, and dates before 1970 give negative values.
            return (long)dt.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static int ComputeOccurrences(String str, char c)
        {
            int count = 0;
            // Starting at -1 makes the first search begin at index 0. Each later search begins one
            // past the previous hit, so "abca" with 'a' counts 2. A null str throws.
            int lastIndex = -1;

            while ((lastIndex = str.IndexOf(c, lastIndex + 1)) >= 0)
                count++;

            return count;
        }

        /// <summary>
        /// A positive n counts matches from the start and a negative n counts from the end. The
        /// method returns -1 when n is 0, when str is null or empty, or when there are fewer than
        /// |n| matches. For "a/b/c" and '/', n = 2 gives 3, n = -1 gives 3 and n = -2 gives 1.
        /// </summary>
        public static int FindNthOccurence(String str, char c, int n)
        {
            if (String.IsNullOrEmpty(str) || n == 0)
                return -1;

            int i = 0;
            if (n > 0)
            {
                // Because && short-circuits, i increases only on a matching character, so i counts
                // matches rather than positions.
                for (int k = 0; k < str.Length; k++)
                    if ((str[k] == c) && (++i == n))
                        return k;
            }
            else if (n < 0)
            {
                for (int k = str.Length - 1; k >= 0; k--)
                    if ((str[k] == c) && (++i == -n))
                        return k;
            }
            return -1;
        }

        /// <summary>
        /// Maps one of four root-name constants, case-insensitively, to the shared predefined base
        /// key. Any other name, including a full subkey path, returns null.
        /// </summary>
        public static RegistryKey GetRegistryKey(String keyName)
        {
            if (Constants.Registry.Keys.User.ROOT.Equals(keyName, StringComparison.OrdinalIgnoreCase))
                return Registry.CurrentUser;
            else if (Constants.Registry.Keys.Machine.ROOT.Equals(keyName, StringComparison.OrdinalIgnoreCase))
                return Registry.LocalMachine;
            else if (Constants.Registry.Keys.Classes.ROOT.Equals(keyName, StringComparison.OrdinalIgnoreCase))
                return Registry.ClassesRoot;
            else if (Constants.Registry.Keys.Machine.CONFIG.Equals(keyName, StringComparison.OrdinalIgnoreCase))
                return Registry.CurrentConfig;
            return null;
        }

        /// <summary>
        /// Returns defaultValue when the value is missing, when its runtime type differs from
        /// defaultValue's type, or when an exception occurs. An exception is rethrown only if
        /// rethrowException is true. If defaultValue is null, any non-null value found is returned.
        /// </summary>
        public static Object Registry_GetValue_Safe(String keyName, String valueName, Object defaultValue, Boolean rethrowException = false)
        {
            try
            {
                Logger.DebugLog("Registry_GetValue_Safe('" + keyName + "', '" + valueName + "')");

                Object result = null;

                // A valueName ending in a slash is treated as a subkey path under the root named
                // by keyName, and that subkey's unnamed default value is read. In this case
                // keyName must be one of the root names GetRegistryKey recognises, otherwise
                // result stays null and defaultValue is returned.
                if (valueName != null && valueName.EndsWith(Constants.STR_SLASH))
                {
                    RegistryKey regKey = GetRegistryKey(keyName);
                    if (regKey != null)
                    {
                        using (regKey = regKey.OpenSubKey(valueName.Substring(0, valueName.Length - 1)))
                        {
                            result = regKey.GetValue(Constants.STR_EMPTY_STRING);
                        }
                    }
                }
                else
                    result = Registry.GetValue(keyName, valueName, defaultValue);

                if (result == null)
                    return defaultValue;
                if (defaultValue == null)
                    return result;
                // Exact type equality is used, so with a default of -1 (Int32) a string value is
                // ignored and -1 is returned.
                if (result.GetType().Equals(defaultValue.GetType()))
                    return result;
            }
            catch (Exception ex)
            {
                Logger.Log("Error occurred while reading value '" + valueName + "' from registry '" + keyName + "'", Logger.Verbosity.DEFAULT);
                Logger.Log("Exception: " + ex.ToString(), Logger.Verbosity.DEFAULT);

                if (rethrowException)
                    throw;
            }
            return defaultValue;
        }

        /// <summary>
        /// Looks in the machine SIGNER key first, then in the user SIGNER key. A stored value equal
        /// to notFoundValue counts as absent, so notFoundValue must be something never stored on
        /// purpose. If the machine value has a type other than exactly T, the method returns false
        /// without trying the user key. The called reader already drops mismatched types when
        /// notFoundValue is non-null, so these checks matter mainly when notFoundValue is null.
        /// </summary>
        public static Boolean Registry_TryGetValue_Safe<T>(String valueName, T notFoundValue, out T value, out Boolean fromHKLM)
        {
            fromHKLM = false;
            value = default(T);
            Object resultHKLM = Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, valueName, notFoundValue);
            if (resultHKLM != null && !resultHKLM.GetType().Equals(typeof(T)))
                return false;

            T result = (T)resultHKLM;
            if (!EqualityComparer<T>.Default.Equals(result, notFoundValue))
            {
                fromHKLM = true;
                value = result;
                return true;
            }

            Object resultHKCU = Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, valueName, notFoundValue);
            if (resultHKCU != null && !resultHKCU.GetType().Equals(typeof(T)))
                return false;

            T resultUser = (T)resultHKCU;
            if (!EqualityComparer<T>.Default.Equals(resultUser, notFoundValue))
            {
                value = resultUser;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overload for an already opened key. RegistryKey.GetValue returns defaultValue for a
        /// missing value, and any exception, including one from a null key, yields defaultValue
        /// unless rethrow is true.
        /// </summary>
        public static Object Registry_GetValue_Safe(RegistryKey key, String valueName, Object defaultValue, Boolean rethrow = false)
        {
            try
            {
                return key.GetValue(valueName, defaultValue);
            }
            catch (Exception)
            {
                if (rethrow)
                    throw;
            }
            return defaultValue;
        }

        public static int Registry_GetIntValue_Safe(eCallingApp app, String valueName, out Boolean fromHKLM)
        {
            return Registry_GetIntValue_Safe(app, valueName, null, out fromHKLM);
        }

        /// <summary>
        /// Only Signer and eToken select key pairs. Any other app returns -1 with fromHKLM false.
        /// Because -1 is passed as the default, only values stored as 32-bit integers get through,
        /// and -1 also serves as the not-found result.
        /// </summary>
        public static int Registry_GetIntValue_Safe(eCallingApp app, String valueName, Func<int, bool> acceptHklmValuePredicate, out Boolean fromHKLM)
        {
            String keyNameHKLM = null, keyNameHKCU = null;

            switch(app)
            {
                case eCallingApp.Signer:
                    keyNameHKLM = Constants.Registry.Keys.Machine.SIGNER;
                    keyNameHKCU = Constants.Registry.Keys.User.SIGNER;
                    break;
                case eCallingApp.eToken:
                    keyNameHKLM = Constants.Registry.Keys.Machine.ETOKEN;
                    keyNameHKCU = Constants.Registry.Keys.User.ETOKEN;
                    break;
            }

            if (keyNameHKLM != null)
            {
                int pkiSettingsHKLM = Convert.ToInt32(Util.Registry_GetValue_Safe(keyNameHKLM, valueName, -1));
                // Without a predicate, any machine value of 0 or more wins. With a predicate such
                // as v => v == 1, a machine value of 0 is rejected and the user key is read
                // instead.
                if (acceptHklmValuePredicate != null ? acceptHklmValuePredicate(pkiSettingsHKLM) : pkiSettingsHKLM > -1)
                {
                    fromHKLM = true;
                    return pkiSettingsHKLM;
                }
            }

            fromHKLM = false;
            // Any rejected machine value is discarded. The user value is returned as found, with
            // -1 when it is missing, and no predicate is applied to it.
            return keyNameHKCU != null ? Convert.ToInt32(Util.Registry_GetValue_Safe(keyNameHKCU, valueName, -1)) : -1;
        }

        public static String Registry_GetStringValue_Safe(eCallingApp app, String valueName, out Boolean fromHKLM)
        {
            String keyNameHKLM = null, keyNameHKCU = null;
            
            switch (app)
            {
                case eCallingApp.Signer:
                    keyNameHKLM = Constants.Registry.Keys.Machine.SIGNER;
                    keyNameHKCU = Constants.Registry.Keys.User.SIGNER;
                    break;
                case eCallingApp.eToken:
                    keyNameHKLM = Constants.Registry.Keys.Machine.ETOKEN;
                    keyNameHKCU = Constants.Registry.Keys.User.ETOKEN;
                    break;
            }

            if(keyNameHKLM != null)
            {
                // Because the default is null, the type check in Registry_GetValue_Safe is
                // skipped, so this cast relies on the stored value being a string. A non-null
                // machine string wins, even an empty one.
                String pkiSettingsHKLM = (String)Util.Registry_GetValue_Safe(keyNameHKLM, valueName, null);
                if (pkiSettingsHKLM != null)
                {
                    fromHKLM = true;
                    return pkiSettingsHKLM;
                }
            }

            fromHKLM = false;
            return keyNameHKCU != null ? (String)Util.Registry_GetValue_Safe(keyNameHKCU, valueName, null) : null;
        }

        public static Boolean Registry_SetValue_Safe(String keyName, String valueName, Object value, RegistryValueKind valueKind, Boolean rethrow = false)
        {
            try
            {
                // Registry.SetValue takes the full key path and creates the key if it does not
                // exist.
                Registry.SetValue(keyName, valueName, value, valueKind);
                return true;
            }
            catch (Exception ex)
            {
                // On the rethrow path the exception propagates before the log line, so only
                // swallowed failures are logged.
                if (rethrow)
                    throw;
                QuameLor.Core.Logging.Logger.Log(String.Format("Cannot set registry value '{0}' (in key '{1}') - {2}", valueName, keyName, ex), QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
            }
            return false;
        }


        public static Boolean Registry_SetValue_Safe(RegistryKey key, String valueName, Object value, RegistryValueKind valueKind, Boolean rethrow = false)
        {
            try
            {
                // The key must have been opened writable, otherwise SetValue throws and the method
                // returns false or rethrows.
                key.SetValue(valueName, value, valueKind);
                return true;
            }
            catch (Exception ex)
            {
                if (rethrow)
                    throw;
                QuameLor.Core.Logging.Logger.Log(String.Format("Cannot set registry value '{0}' (in key '{1}') - {2}", valueName, key?.Name ?? "null", ex), QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
            }
            return false;
        }

        public static Boolean Registry_CopyValue_Safe(RegistryKey srcKey, String srcValueName, RegistryValueKind valueKind, RegistryKey destKey, String destValueName = null, Boolean rethrow = false)
        {
            try
            {
                // The source is read with a null default, so a missing value gives null and is
                // reported as not found rather than copied.
                Object value = Registry_GetValue_Safe(srcKey, srcValueName, null, rethrow);
                if (value == null)
                {
                    QuameLor.Core.Logging.Logger.Log("Failed to copy registry value '" + srcValueName + "' - source value was not found. In source key '" + srcKey.Name + "'", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                    return false;
                }

                // The caller's valueKind is used for the write rather than the source value's
                // kind. A null destValueName reuses the source name. The rethrow flag is passed to
                // both calls, so their failures reach the catch below.
                Boolean result = Registry_SetValue_Safe(destKey, destValueName != null ? destValueName : srcValueName, value, valueKind, rethrow);

                if (result)
                    QuameLor.Core.Logging.Logger.Log("Copied registry value '" + srcValueName + "' in source key '" + srcKey.Name + "' into destination key '" + destKey.Name + "' successfully.", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                else
                    QuameLor.Core.Logging.Logger.Log("Failed to copy registry value '" + srcValueName + "' in source key '" + srcKey.Name + "' into destination key '" + destKey.Name + "'", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                return result;
            }
            catch (Exception ex)
            {
                if (rethrow)
                    throw;

                QuameLor.Core.Logging.Logger.Log(String.Format("{0} '{1}' in source key '{2}' into destination key '{3}' - Reason: {4}",
                    "Failed to copy registry value", srcValueName, srcKey.Name, destKey.Name, ex), QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// A null key returns false without any registry call.
        /// </summary>
        public static Boolean Registry_DeleteValue_Safe(RegistryKey regKey, String valueName, Boolean bRethrowException = false)
        {
            if (regKey == null)
                return false;

            try
            {
                // The single-argument DeleteValue throws when the value does not exist, so a
                // missing value also yields false unless bRethrowException is set.
                regKey.DeleteValue(valueName);
                return true;
            }
            catch (Exception)
            {
                if (bRethrowException)
                    throw;
            }
            return false;
        }

        /// <summary>
        /// Encrypts with Windows DPAPI under the given user or machine scope and returns Base64.
        /// The same entropy and scope are needed to unprotect the result. An empty string is
        /// returned for null or empty data and for any failure, so the caller cannot tell those
        /// cases apart from the result alone.
        /// </summary>
        public static String Protect(Byte[] data, Byte[] entropy, System.Security.Cryptography.DataProtectionScope scope)
        {
            CheckInitialized();

            if (data == null || data.Length == 0)
                return "";
            try
            {
                Byte[] encryptedData = System.Security.Cryptography.ProtectedData.Protect(data, entropy, scope);
                if (encryptedData == null)
                    return "";
                return Convert.ToBase64String(encryptedData);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
