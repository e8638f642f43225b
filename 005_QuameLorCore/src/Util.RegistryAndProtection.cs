/*
 * Static helpers grouped in one partial class cover several areas: version and string parsing,
 * registry access, Windows data protection (DPAPI), file names from paths or URLs, web proxy
 * setup, signature-image storage, a wait dialog, link opening and account checks. The registry
 * wrappers turn exceptions into a default value or false, unless the caller asks for a rethrow.
 * Protect stores DPAPI output as Base64, and Unprotect reverses it, retrying without entropy and
 * falling back to the input text. Several methods read or change shared static state:
 * Common.UserData, Common.ProxySettings, the single waitDialog and the cached application data
 * folder. Many methods call CheckInitialized before using that state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using QuameLor.Core.ClassExtensions;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using SecureBlackbox;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// Outcome of CompareVersions. Error covers both missing input and a part that cannot be
        /// parsed as an integer.
        /// </summary>
        public enum CompareVersionsResult
        {
            FirstNewer,
            SecondNewer,
            Equal,
            Error
        }

        /// <summary>
        /// Compares versions in format "x.y.z.w"
        /// </summary>
        /// <param name="version1"></param>
        /// <param name="version2"></param>
        /// <returns></returns>
        public static CompareVersionsResult CompareVersions(string version1, string version2)
        {
            // The log call comes before Indent, and the finally block calls Unindent, so every
            // return path, including the early null return, leaves the log indentation balanced.
            Logger.Log("Comparing versions '" + version1 + "' and '" + version2 + "'", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            // Starts as Error so that the finally block logs a meaningful result even if an
            // exception is thrown before any branch assigns it.
            CompareVersionsResult result = CompareVersionsResult.Error;
            try
            {
                // Only a null or empty string is rejected here. A string of dots such as "..."
                // gets past this check, splits to zero parts and falls through to Equal.
                if (string.IsNullOrEmpty(version1) || string.IsNullOrEmpty(version2))
                {
                    Logger.Log("Either of given versions is null - comparison canceled.", Logger.Verbosity.DEFAULT);
                    return result;
                }

                char[] delim = new char[] { '.' };
                // RemoveEmptyEntries drops empty parts, so "1..2" compares like "1.2" and a
                // trailing dot is ignored.
                string[] arr1 = version1.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                string[] arr2 = version2.Split(delim, StringSplitOptions.RemoveEmptyEntries);

                int iMinLen = Math.Min(arr1.Length, arr2.Length);
                int v1, v2;
                // Compares the shared leading parts numerically, so "1.2.3" vs "1.2.10" finds 3 <
                // 10 at index 2 and returns SecondNewer, although a plain string comparison would
                // say otherwise.
                for (int i = 0; i < iMinLen; i++)
                {
                    // Convert.ToInt32 throws FormatException on a non-numeric part such as "1.2b",
                    // and OverflowException on a part beyond Int32. Both are caught below and
                    // reported as Error.
                    v1 = Convert.ToInt32(arr1[i]);
                    v2 = Convert.ToInt32(arr2[i]);
                    if (v1 < v2)
                    {
                        result = CompareVersionsResult.SecondNewer;
                        return result;
                    }
                    if (v1 > v2)
                    {
                        result = CompareVersionsResult.FirstNewer;
                        return result;
                    }
                } // for each

                // Reached only when all shared parts are equal. Every extra part of the longer
                // version is then compared as text with VERSION_PART_ZERO, and any part that
                // differs makes the longer version newer.
                if ((arr1.Length > arr2.Length) && (iMinLen < arr1.Length))
                {
                    // if first version has more part and the other have all zeros - then it is newer (e.g. "x.y.z.0.1" vs "x.y.z" or "x.y.z.0.0.0.1" vs "x.y.z.0.0" ...
                    for (int i = iMinLen; i < arr1.Length; i++) { 
                        // This is a string comparison, not a numeric one, so an extra part counts
                        // as zero only if its text matches the constant exactly.
                        if (!arr1[i].Equals(QuameLor.Core.Util.VERSION_PART_ZERO))
                        {
                            result = CompareVersionsResult.FirstNewer;
                            return result;
                        }
                    }
                } else if ((arr1.Length < arr2.Length) && (iMinLen < arr2.Length))
                {
                    // if second version has more part and the other have all zeros - then it is newer (e.g. "x.y.z.0.1" vs "x.y.z" or "x.y.z.0.0.0.1" vs "x.y.z.0.0" ...
                    for (int i = iMinLen; i < arr2.Length; i++)
                    {
                        if (!arr2[i].Equals(QuameLor.Core.Util.VERSION_PART_ZERO))
                        {
                            result = CompareVersionsResult.SecondNewer;
                            return result;
                        }
                    }
                }

                // Reached when the shared parts match and any extra parts all equal the zero
                // constant. "1.2" vs "1.2" takes this path.
                Logger.Log("No difference found between versions", Logger.Verbosity.DEFAULT);
                result = CompareVersionsResult.Equal;
                return result;
            }
            catch (Exception e)
            {
                // Any parsing or conversion failure ends here. The method returns Error rather
                // than throwing, so callers must check for Error instead of relying on an
                // exception.
                Logger.Log("FAILED: " + e.ToString(), Logger.Verbosity.DEFAULT);
                result = CompareVersionsResult.Error;
                return result;
            } finally
            {
                Logger.Unindent();
                Logger.Log("Comparison result: '" + result + "'.", Logger.Verbosity.DEFAULT);
            }
            
        }

        /// <summary>
        /// Gets a UNIX timestamp from a datetime
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static long GetUnixTimestamp(DateTime dt)
        {
            // Subtracts the Unix epoch from dt, then truncates to whole seconds with the long
            // cast. The epoch DateTime has Kind Unspecified and no conversion is done, so dt is
            // taken as already being in the intended time zone.
            TimeSpan t = dt.Subtract(new DateTime(1970, 1, 1));
            return (long)t.TotalSeconds;
        }

        /// <summary>
        /// Returns count of given char in given string.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        public static int ComputeOccurrences(string str, char ch)
        {
            // Each IndexOf starts one past the previous hit, so every occurrence is counted once.
            // For "a.b.c" and '.' the hits are at 1 and 3, giving 2. A null str throws from
            // IndexOf.
            int cnt = 0;
            int index = -1;
            while ((index = str.IndexOf(ch, index + 1)) >= 0)
            {
                cnt++;
            }
            return cnt;
        }

        /// <summary>
        /// Finds nth occurence of given character. If negative value of n is given, searches from the end of the string.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ch"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int FindNthOccurence(string str, char ch, int n)
        {
            // n == 0 has no meaning as a position, so it returns -1 the same way as a null or
            // empty string or not enough matches.
            if (string.IsNullOrEmpty(str) || (n == 0))
            {
                return -1;
            }

            int found = 0;

            if (n > 0)
            {
                // Scans forward counting matches. For "a.b.c" with '.' and n = 2, the second dot
                // is at index 3.
                for (int i = 0; i < str.Length; i++)
                {
                    if (str[i] == ch)
                    {
                        if (++found == n)
                        {
                            return i;
                        }
                    }
                }
            } else if (n < 0)
            {
                // Negative n counts from the end. For "a.b.c" with n = -1 the result is 3, and
                // with n = -2 it is 1.
                for (int i = str.Length - 1; i >= 0; i--)
                {
                    if (str[i] == ch)
                    {
                        if (++found == -n)
                        {
                            return i;
                        }
                    }
                }
            }

            return -1;
        }


        /// <summary>
        /// Gets registry key by name.
        /// </summary>
        /// <param name="keyName">Name of the registry root key</param>
        /// <returns></returns>
        public static RegistryKey GetRegistryKey(string keyName)
        {
            // Matches only the four root hive names returned by RegistryKey.Name, such as
            // "HKEY_CURRENT_USER", ignoring case. Any other name, including a full subkey path,
            // yields null.
            if (Registry.CurrentUser.Name.Equals(keyName, StringComparison.OrdinalIgnoreCase))
            {
                return Registry.CurrentUser;
            }

            if (Registry.LocalMachine.Name.Equals(keyName, StringComparison.OrdinalIgnoreCase))
            {
                return Registry.LocalMachine;
            }

            if (Registry.ClassesRoot.Name.Equals(keyName, StringComparison.OrdinalIgnoreCase))
            {
                return Registry.ClassesRoot;
            }

            if (Registry.CurrentConfig.Name.Equals(keyName, StringComparison.OrdinalIgnoreCase))
            {
                return Registry.CurrentConfig;
            }

            // Callers treat null as "unknown root". Registry_GetValue_Safe then skips the read and
            // returns its default.
            return null;
        }

        /// <summary>
        /// Provide more ellegant "safe" Registry.GetValue function, which does not throw exceptions, and can be set to rethrow exceptions if parameter is set to true
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="valueName"></param>
        /// <param name="defaultValue"></param>
        /// <param name="rethrowException"></param>
        /// <returns></returns>
        public static object Registry_GetValue_Safe(string keyName, string valueName, object defaultValue, bool rethrowException = false)
        {
            try
            {

                Logger.DebugLog("Registry: Trying to get value '" + keyName + "' - '" + valueName + "'...");
                object value = null;

                // A valueName ending in a backslash is taken as a subkey path under the root named
                // by keyName, and that subkey's unnamed default value is read. For this branch
                // keyName must be a bare root name, because GetRegistryKey resolves nothing else.
                if (!string.IsNullOrEmpty(valueName) && valueName.EndsWith("\\"))
                {
                    RegistryKey ownerKey = Util.GetRegistryKey(keyName);
                    if (ownerKey != null)
                    {
                        // The trailing backslash is cut off before OpenSubKey. The subkey handle
                        // is disposed by the using block, while the root key it was opened from
                        // stays open.
                        using (ownerKey = ownerKey.OpenSubKey(valueName.Substring(0, valueName.Length - 1)))
                        {
                            value = ownerKey.GetValue(null);
                        }
                    }
                }
                else
                {
                    // Registry.GetValue returns null when the key itself is missing and
                    // defaultValue when only the value is missing. Both cases lead to defaultValue
                    // below.
                    value = Registry.GetValue(keyName, valueName, defaultValue);
                }

                if (value == null)
                {
                    return defaultValue;
                }

                // Type guard: a stored value whose type differs from defaultValue's is replaced by
                // the default. For example, a DWORD (int) read with a string default "" returns
                // "". With a null default any type passes through.
                if (defaultValue != null)
                {
                    if (value.GetType() != defaultValue.GetType())
                    {
                        return defaultValue;
                    }
                }

                return value;

            }
            catch (Exception e)
            {
                Logger.Log("Registry: Failed to get value '" + valueName + "' from '" + keyName + "'.", Logger.Verbosity.DEFAULT);
                Logger.Log(e.ToString(), Logger.Verbosity.DEFAULT);
                // Without rethrow the failure is only logged, and control falls to the final
                // return of defaultValue.
                if (rethrowException)
                {
                    throw;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets value from registry for given RegistryKey and valueName.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="valueName"></param>
        /// <param name="defaultValue"></param>
        /// <param name="rethrow"></param>
        /// <returns></returns>
        public static object Registry_GetValue_Safe(RegistryKey key, string valueName, object defaultValue, bool rethrow = false)
        {
            try
            {
                // RegistryKey.GetValue itself returns defaultValue when the value is missing. This
                // overload adds no type check and no logging, and a null key throws inside the
                // try.
                object value = key.GetValue(valueName, defaultValue);
                return value;
            }
            catch (Exception)
            {
                // Exceptions are swallowed silently unless rethrow is set, in which case the
                // caller sees the original exception.
                if (rethrow)
                {
                    throw;
                }
            }
            return defaultValue;
        }

        public static bool Registry_SetValue_Safe(string keyName, string valueName, object value, RegistryValueKind valueKind, bool rethrow = false)
        {
            try
            {
                // Registry.SetValue creates the key path if it does not exist. keyName must start
                // with a valid root name, or it throws and false is returned.
                Registry.SetValue(keyName, valueName, value, valueKind);
                return true;
            } catch (Exception e)
            {
                // The rethrow happens before the log line, so a rethrown failure is not logged
                // here.
                if (rethrow)
                {
                    throw;
                }
                Logger.Log(string.Format("Registry: Failed to set value '{0}' to '{1}': Exception: '{2}'", valueName, keyName, e), Logger.Verbosity.DEFAULT);
            }
            return false;
        }

        public static bool Registry_SetValue_Safe(RegistryKey key, string valueName, object value, RegistryValueKind valueKind, bool rethrow = false)
        {
            try
            {
                // Writes through an already opened key. The key must have been opened writable,
                // otherwise SetValue throws and the method returns false.
                key.SetValue(valueName, value, valueKind);
                return true;
            }
            catch (Exception e)
            {
                if (rethrow)
                {
                    throw;
                }
                // The null-conditional keeps the log line from throwing a second time when key
                // itself was null.
                Logger.Log(string.Format("Registry: Failed to set value '{0}' to '{1}': Exception: '{2}'", valueName, key?.Name ?? "null", e), Logger.Verbosity.DEFAULT);
            }
            return false;
        }
        

        /// <summary>
        /// Copies registry value from one reg key and value to another reg key and value.
        /// </summary>
        /// <param name="srcKey"></param>
        /// <param name="srcValueName"></param>
        /// <param name="valueKind"></param>
        /// <param name="destKey"></param>
        /// <param name="destValueName"></param>
        /// <param name="rethrow"></param>
        /// <returns></returns>
        public static bool Registry_CopyValue_Safe(RegistryKey srcKey, string srcValueName, RegistryValueKind valueKind, RegistryKey destKey, string destValueName = null, bool rethrow = false)
        {
            try
            {
                // A null default is passed so that a null result means the source value is
                // missing. This relies on the key-based overload returning the default for a
                // missing value.
                object value = Registry_GetValue_Safe(srcKey, srcValueName, null, rethrow);

                if (value == null)
                {
                    Logger.Log("Registry: Key value '" + srcValueName + "' does not exists in '" + srcKey.Name + "'.", Logger.Verbosity.DEFAULT);
                    return false;
                }

                // With no destValueName, the value keeps its source name. valueKind is applied to
                // the copy as given, not read from the source value.
                bool bSuccess = Registry_SetValue_Safe(destKey, destValueName ?? srcValueName, value, valueKind, rethrow);

                if (bSuccess)
                {
                    Logger.Log("Registry: Copied value '" + srcValueName + "' from '" + srcKey.Name + "' to '" + destKey.Name + "'.", Logger.Verbosity.DEFAULT);
                } else
                {
                    Logger.Log("Registry: Failed to copy values '" + srcValueName + "' from '" + srcKey.Name + "' to '" + destKey.Name + "'.", Logger.Verbosity.DEFAULT);
                }

                return bSuccess;
            }
            catch (Exception e)
            {
                // With rethrow set, inner failures are rethrown by the inner calls and pass
                // through here, where they are rethrown once more.
                if (rethrow)
                {
                    throw;
                }
                Logger.Log(string.Format("Registry: Failed to copy values{0} '{1}' from '{2}' to '{3}': Exception: '{4}'", "", srcValueName, srcKey.Name, destKey.Name, e), Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// Safely deletes value from the regKey
        /// </summary>
        /// <param name="regKey"></param>
        /// <param name="valueName"></param>
        /// <param name="bRethrowException">if true, rethrows potential exceptions</param>
        /// <returns></returns>
        public static bool Registry_DeleteValue_Safe(RegistryKey regKey, string valueName, bool bRethrowException = false)
        {
            // A null key returns false without throwing, even when bRethrowException is true.
            if (regKey == null)
            {
                return false;
            }
            try
            {
                // RegistryKey.DeleteValue(string) throws when the value does not exist, so
                // deleting a missing value returns false unless rethrow is requested.
                regKey.DeleteValue(valueName);
                return true;
            }
            catch (Exception)
            {
                if (bRethrowException)
                {
                    throw;
                }
            }
            return false;
        }

        /// <summary>
        /// Protects given data using windows API and using given entropy.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="entropy"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        public static string Protect(byte[] data, byte[] entropy, DataProtectionScope scope)
        {
            // Null or empty input and any DPAPI failure all return an empty string, never null. A
            // caller cannot tell "nothing to protect" from "protection failed".
            CheckInitialized();
            if (data == null || data.Length == 0)
            {
                return "";
            }
            try
            {
                // A null entropy is allowed by ProtectedData. The scope decides whether only the
                // current user or any user on the machine can unprotect the result.
                byte[] bytes = ProtectedData.Protect(data, entropy, scope);
                if (bytes == null)
                {
                    return "";
                }
                // Base64 makes the binary blob storable as a registry string. Unprotect expects
                // exactly this encoding.
                return Convert.ToBase64String(bytes);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string Protect(string data, string entropy, DataProtectionScope scope)
        {
            if (data == null)
            {
                return null;
            }
            // Text and entropy are UTF-8 encoded. An empty entropy string becomes null here and in
            // the string Unprotect overload, so a value protected with "" unprotects with "" or
            // null alike. A null data string returns null, but an empty one returns "".
            return Protect(Encoding.UTF8.GetBytes(data), string.IsNullOrEmpty(entropy) ? (byte[])null : Encoding.UTF8.GetBytes(entropy), scope);
        }

        public static string Protect(byte[] data, string entropy, DataProtectionScope scope)
        {
            if (data == null)
            {
                return null;
            }
            // Same entropy rule as the string overload: null or empty entropy means no entropy.
            return Protect(data, string.IsNullOrEmpty(entropy) ? (byte[])null : Encoding.UTF8.GetBytes(entropy), scope);
        }

        /// <summary>
        /// Protects given data and saves value back to registry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="data"></param>
        /// <param name="entropy"></param>
        /// <returns></returns>
        public static bool ReEncryptInRegistry(string key, string value, string data, string entropy, DataProtectionScope scope)
        {
            // Protect does not throw. It returns "" on failure and null for null data. The empty
            // string is then written as a normal value and the method still returns true.
            CheckInitialized();
            try
            {
                string data_enc = Protect(data, entropy, scope);
                // Registry.SetValue throws on a null value, so null data reaches the catch and the
                // method returns false.
                Registry.SetValue(key, value, data_enc);
                return true;
            }
            catch (Exception e)
            {
                Logger.Log("Encrypt failed - " + e.ToString(), Logger.Verbosity.DEFAULT);
            }
            return false;
        }

        /// <summary>
        /// Unprotects data using Windows API.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bDecodedWithNullEntropy"></param>
        /// <returns></returns>
        public static string Unprotect(string data, byte[] entropy, out bool bDecodedWithNullEntropy, DataProtectionScope scope)
        {
            CheckInitialized();
            // The out flag is set first so it has a defined value on every return path, including
            // the early null return.
            bDecodedWithNullEntropy = false;
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            // Indent comes after the empty check, so the early return needs no Unindent. From here
            // on the finally block balances it.
            Logger.Indent();
            try
            {
                // Input that is not Base64 throws FormatException here. It is treated as plain,
                // unprotected text and returned unchanged by the handler below.
                byte[] protData = Convert.FromBase64String(data);
                byte[] bytes = null;
                try
                {
                    bytes = ProtectedData.Unprotect(protData, entropy, scope);
                }
                catch (Exception)
                {
                    // With no entropy there is nothing else to try, so the original exception
                    // propagates to the outer handlers.
                    if (entropy == null)
                    {
                        throw;
                    }
                    // failed - try without specified entropy
                    bytes = ProtectedData.Unprotect(protData, null, scope);
                    bDecodedWithNullEntropy = true;
                }
                // The decrypted bytes are read as UTF-8, the reverse of the encoding used by the
                // string Protect overload.
                return Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException e)
            {
                Logger.Log("Failed to decode, not encoded text? - " + e.Message, Logger.Verbosity.DEFAULT);
                Logger.Log("Returning original, not decoded data", Logger.Verbosity.DEFAULT);
                // Returning the input means a caller gets the same string whether it was plain
                // text or protection failed.
                return data;
            }
            catch (CryptographicException e)
            {
                // Reached when DPAPI cannot decrypt, for example under a different user or scope,
                // or when both the entropy attempt and the no-entropy retry fail.
                Logger.Log("Decode failed - " + e.Message, Logger.Verbosity.DEFAULT);
                Logger.Log("Maybe we are dealing with 2.1.8 protection - returning original, not decoded data", Logger.Verbosity.DEFAULT);
                return data; // maybe we are dealing with 2.1.8 protection
            }
            catch (Exception e)
            {
                Logger.Log("Decoding failed: " + e.ToString(), Logger.Verbosity.DEFAULT);
                Logger.Log("Returning original, not decoded data", Logger.Verbosity.DEFAULT);
                return data;
            }
            finally
            {
                Logger.Unindent();
            }
        }

        /// <summary>
        /// Unprotects data using Windows API.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bDecodedWithNullEntropy"></param>
        /// <returns></returns>
        public static string Unprotect(string data, string entropy, out bool bDecodedWithNullEntropy, DataProtectionScope scope)
        {
            return Unprotect(data, string.IsNullOrEmpty(entropy) ? (byte[])null : Encoding.UTF8.GetBytes(entropy), out bDecodedWithNullEntropy, scope);
        }

        /// <summary>
        /// Extracts file name from a local path or URL
        /// </summary>
        /// <param name="path"></param>
        /// <param name="bKeepExtension">if false, extension will be stripped from filename.</param>
        /// <returns></returns>
        public static string ExtractFileName(string path, bool bKeepExtension, string defaultName = "")
        {
            if (path == null)
            {
                return defaultName;
            }

            string fileName = string.Empty;

            if (path.HasHttpScheme() || path.HasHttpsScheme() || path.StartsWith("ftp://") || path.StartsWith("ftps://"))
            {
                // we have URL
                // is this a file name?

                try
                {

                    Uri url = new Uri(path);
                    string lastSegment = url.PathAndQuery;

                    int idx = lastSegment.LastIndexOf('/');
                    if (idx >= 0)
                    {
                        // Keeps what follows the last '/', here "file.pdf?x=1".
                        lastSegment = lastSegment.Substring(idx + 1);
                    }

                    idx = lastSegment.IndexOf('?');
                    // The query is cut at the first '?', leaving "file.pdf". The check is idx > 0,
                    // so a '?' at the very start of the remaining text is not removed.
                    if (idx > 0)
                    {
                        lastSegment = lastSegment.Substring(0, idx);
                    }

                    fileName = lastSegment;

                    if (bKeepExtension)
                    {
                        // With bKeepExtension the URL result is returned at once, so an empty
                        // segment (a URL ending in '/') comes back as "" rather than defaultName.
                        return fileName;
                    }
                }
                catch (Exception e)
                {
                    Logger.Log("Failed to extract file name from URI: " + e.ToString(), Logger.Verbosity.DEFAULT);
                    // A malformed URL makes new Uri throw. fileName is still empty at that point,
                    // so defaultName is returned.
                    return string.IsNullOrEmpty(fileName) ? defaultName : fileName;
                }

            }
            else
            {
                // we have local path
                // to extract filename from path - just finds last '\\' and returns filename behind
                int idx = path.LastIndexOf('\\');
                // Only backslashes split the path. With none, LastIndexOf gives -1 and the whole
                // string is kept, so "a/b.txt" stays "a/b.txt".
                fileName = path.Substring(idx + 1);
            }

            // file extension should not be kept
            if (!bKeepExtension)
            {
                // Only the last dot is removed, so "archive.tar.gz" becomes "archive.tar", and
                // ".config" becomes "", which then falls back to defaultName.
                int idx = fileName.LastIndexOf('.');
                if (idx > -1)
                {
                    fileName = fileName.Substring(0, idx);
                }
            }

            return string.IsNullOrEmpty(fileName) ? defaultName : fileName;
        }

        #region Get some data


        /// <summary>
        /// Instance method, unlike the other helpers. A nonzero result from the native call is
        /// treated as success, and the qualified path is read from the 255-character buffer.
        /// Otherwise the input path is returned unchanged.
        /// </summary>
        private string GetTemporaryPath(string eligibleCheckPath)
        {
            StringBuilder str = new StringBuilder(255);

            if (Native.PathSearchAndQualify(eligibleCheckPath, str, str.Capacity) != 0)
            {
                return str.ToString();
            }
            return eligibleCheckPath;
        }

        public static bool IsWSEnabledForCurrentAccount()
        {

            CheckInitialized();
            // True only when user data exists, the login type is not LoginFree and the account is
            // not an expired trial. A missing UserData counts as not enabled.
            return ((Common.UserData != null) && (Common.UserData.Type != CurrentUserData.LoginType.LoginFree) && (Common.UserData.AccStatus != CurrentUserData.AccountStatus.ExpiredTrial));
        }

        #endregion


        #region Networking, proxy,...
        /// <summary>
        /// Modifies web-request according to proxy settings
        /// </summary>
        /// <param name="request"></param>
        public static WebRequest ApplyProxy (WebRequest request)
        {
            // The log line checks request for null before reading RequestUri, because it runs
            // before the null check below.
            Logger.Log ("Applying proxy settings to web request '" + StringValueOrNullStr (request == null ? null : request.RequestUri.ToString ()) + "'.", Logger.Verbosity.DEFAULT);
            Logger.Indent ();
            try
            {
                CheckInitialized ();
                if (request == null)
                {
                    Logger.Log ("Request is NULL - returning NULL.", Logger.Verbosity.DEFAULT);
                    return null;
                }

                Logger.Log ("Proxy settings mode: '" + Common.ProxySettings?.Mode + "'", Logger.Verbosity.DEFAULT);
                // Setting Proxy to null makes the request connect directly, which is different
                // from leaving the default system proxy in place.
                if (Common.ProxySettings == null || Common.ProxySettings.Mode == ProxySettings.ProxyMode.NO_PROXY)
                {
                    Logger.Log ("NO_PROXY - no proxy will be used", Logger.Verbosity.DEFAULT);
                    request.Proxy = null;
                    return request;
                }

                // A custom proxy needs both CUSTOM_PROXY mode and a non-empty URL. Custom mode
                // with an empty URL goes to the system-proxy branch below.
                if ((Common.ProxySettings.Mode == ProxySettings.ProxyMode.CUSTOM_PROXY) && (!string.IsNullOrEmpty (Common.ProxySettings.URL)))
                {
                    Logger.Log ("CUSTOM_PROXY: setting proxy for  HTTP and HTTPS", Logger.Verbosity.DEFAULT);
                    try
                    {
                        WebProxy proxy = new WebProxy ();

                        // Credentials are attached only when a username is set. The password is
                        // used as stored, even if empty.
                        if (!string.IsNullOrEmpty (Common.ProxySettings.Username))
                        {
                            proxy.Credentials = new NetworkCredential (Common.ProxySettings.Username, Common.ProxySettings.Password);
                        }

                        // new Uri throws UriFormatException for a malformed proxy URL, which sends
                        // control to the fallback in the catch.
                        proxy.Address = new Uri (Common.ProxySettings.URL);
                        Logger.Log ("Custom User-defined proxy '" + proxy.Address.ToString () + "' with user '" + HideUserName (Common.ProxySettings.Username) + "' used in custom request.", Logger.Verbosity.DEFAULT);
                        request.Proxy = proxy;
                    }
                    catch (Exception e)
                    {
                        Logger.Log (e.ToString (), Logger.Verbosity.DEFAULT);
                        Logger.Log ("Custom user proxy failed (url='" + Common.ProxySettings.URL + "'), falling back to IE settings.", Logger.Verbosity.DEFAULT);
                        // fallback to IE proxy

                        Common.ProxySettings.Mode = ProxySettings.ProxyMode.IE_PROXY;
                        // The catch above changes Mode on the shared Common.ProxySettings, so
                        // every later call in the process also uses the system proxy until the
                        // settings are changed again.
                        request.Proxy = GetSystemProxy (request.RequestUri.ToString ());
                    }
                    return request;


                }
                else
                {
                    Logger.Log ("NO_PROXY - no proxy will be used", Logger.Verbosity.DEFAULT);
                    // This branch covers every mode that is neither NO_PROXY nor a usable
                    // CUSTOM_PROXY. It also switches the shared Mode to IE_PROXY.
                    Common.ProxySettings.Mode = ProxySettings.ProxyMode.IE_PROXY;
                    request.Proxy = GetSystemProxy (request.RequestUri.ToString ());
                    if (request.Proxy != null)
                    {
                        // The default network credentials of the logged-in Windows user are looked
                        // up for the proxy URI and the SCHEME_BASIC scheme, then attached to the
                        // system proxy.
                        request.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials.GetCredential(GetSystemProxyUri (request.RequestUri.ToString ()), SCHEME_BASIC);

                    }
                    return request;
                }


            }
            finally
            {
                // Runs on every path, including the null-request return, so indentation is always
                // restored and the "finished" line is always logged.
                Logger.Unindent ();
                Logger.Log ("Applying proxy settings to web request finished.", Logger.Verbosity.DEFAULT);
            }
        }


        #endregion

        #region Signature image files

        /// <summary>
        /// Copies given image file to the default signatures image location (AppData/.../...)
        /// </summary>
        /// <returns>Path to resulting image</returns>
        /// <exception cref="Exception"></exception>
        public static string CreateSignatureImageCopy(string selectedImagePath)
        {
            CheckInitialized();
            if (string.IsNullOrEmpty(selectedImagePath))
            {
                return null;
            }

            try
            {
                // The target name is SIGNATURE_IMAGE_FILE plus the source file's extension, in the
                // application data folder. A .png source gives a .png copy.
                string destImagePath = GetApplicationDataFolder() + Path.DirectorySeparatorChar + SIGNATURE_IMAGE_FILE + Path.GetExtension(selectedImagePath);
                // Ordinal, case-sensitive string equality. If the user picks the already-stored
                // copy, nothing is copied and SigImagePath is left as it is.
                if (destImagePath.Equals(selectedImagePath))
                {
                    return destImagePath; // we are done (it is already here)
                }

                Logger.Log("Copying file '" + selectedImagePath + "' to  '" + destImagePath, Logger.Verbosity.DEFAULT);
                // Overwrite is true, so a previous signature image with the same extension is
                // replaced.
                File.Copy(selectedImagePath, destImagePath, true);
                Logger.Log("Copy signature image succeeded", Logger.Verbosity.DEFAULT);
                // The file is copied before UserData is touched. If this assignment throws, the
                // copy stays on disk while the exception is rethrown.
                Common.UserData.SigImagePath = destImagePath; // re-set the image path, so it will be saved
                return destImagePath;
            }
            catch (Exception e)
            {
                Logger.Log("Copy file failed: " + e.Message, Logger.Verbosity.DEFAULT);
                // Unlike most helpers here, failures go to the caller, so the UI can report that
                // the image could not be stored.
                throw; // rethrow it - should be handled by caller
            }
        }
        
        #endregion

        #region Wait dialog

        public static void DisplayWaitDialog(IWin32Window owner, string msg, bool showCancel)
        {
            // At most one wait dialog exists. A second call while one is shown is ignored, even
            // with a different message.
            if (waitDialog != null)
            {
                return;
            }
            waitDialog = new WaitDlg(msg, showCancel)
            {
                StartPosition = FormStartPosition.CenterScreen
            };
            // Show is non-modal, so the caller keeps running and must later call HideWaitDialog to
            // close it.
            waitDialog.Show(owner);
        }

        public static void HideWaitDialog()
        {
            if (waitDialog != null)
            {
                waitDialog.Close();
                // Clearing the field lets the next DisplayWaitDialog call create a fresh dialog.
                waitDialog = null;
            }
        }


        #endregion

        #region Windows shell stuff

        /// <summary>
        /// Opens given link. If openInApplication is given, first tries to open the link with that application. Otherwise, or if that fails, opens the link with the OS default application.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="openInApplication">path to user's application to open the link with</param>
        public static void OpenLink(Form form, string url, string openInApplication = null)
        {
            Logger.Log("Opening URL: '" + url + "' in application: '" + StringOrNullStr(openInApplication) + "'.", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            bool startProcess = true;
            try
            {
                if (!string.IsNullOrEmpty(openInApplication))
                {
                    // try to open in given app
                    try
                    {
                        // The url is passed as the whole argument string, so the chosen
                        // application receives it as its command line.
                        Process.Start(new ProcessStartInfo()
                        {
                            CreateNoWindow = false,
                            FileName = openInApplication,
                            Arguments = url
                        }
                        );
                        // Cleared only when the application started, so any failure above falls
                        // through to opening the link with the OS default.
                        startProcess = false;
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Unable to open process - '" + e.Message + "' - trying to open using specialized viewer is failed and has to be tried using the OS default.", Logger.Verbosity.DEFAULT);
                    }
                }

                if (startProcess)
                {
                    // Process.Start(url) relies on the shell file association for the link or
                    // file.
                    Process.Start(url);
                }
            }
            catch (Exception)
            {
                Logger.Log("Error! Failed to open file " + url, Logger.Verbosity.DEFAULT);
                // Only a failure of the default open reaches here. The user sees an error box
                // instead of an exception, and the finally block still restores logging.
                DialogResult res = Util.ShowMessage (form,

                    Properties.Resources.Error_NoDefaultApplication,
                    Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            } finally
            {
                Logger.Unindent();
                Logger.Log("Opening URL finished.", Logger.Verbosity.DEFAULT);
            }
            
        }

        #endregion

        
        public static void DisplayNotRegisteredWarning(Form parent)
        {

            // Modal dialog that offers a sign-up link from Get602IDRegistrationLink, so the
            // environment-based URL choice applies here too.
            NotRegisteredDlg dlgReg = new NotRegisteredDlg(Properties.Resources.NotRegistered_NoAccount, null, Get602IDRegistrationLink(), Properties.Resources.BtnSignUp);
            DialogResult result = dlgReg.ShowDialog(parent);
        }

        public static void DisplayNonQSUserWarning(Form parent)
        {
            
            // Same modal dialog, but with the non-QS message and the fixed Common.USER_WWW_QESOFT
            // link and register button.
            NotRegisteredDlg dlgReg = new NotRegisteredDlg(Properties.Resources.NotRegistered_NonQS, null, Common.USER_WWW_QESOFT, Properties.Resources.BtnRegister);
            DialogResult result = dlgReg.ShowDialog(parent);
        }

        public static string Get602IDRegistrationLink()
        {
            CheckInitialized();
            // The staging URL is used only when registration settings exist and report debug-dev
            // mode. In all other cases the production URL is used.
            if (Common.RegSettings != null && Common.RegSettings.IsDebugDev())
            {
                return Common.REGISTRATION_602ID_URL_STAG;
            }
            return Common.REGISTRATION_602ID_URL_PROD;
        }

        public static Stream GetDefaultSignatureImageResourceStream()
        {
            return null;
        }

        public static string GetDefaultSignatureImageFileFromResources()
        {
            return null;
        }

        public static ServiceEnvironment GetUserEnvForCurrentLogin()
        {
            // The debug environment override applies only to 602ID or Sofa logins and only when
            // debug settings are present. All other cases use production.
            if (Common.UserData != null && (Common.UserData.Type == CurrentUserData.LoginType.Login602ID || Common.UserData.Type == CurrentUserData.LoginType.LoginSofa) && Common.RegSettings?.Debug != null)
            {
                return Common.RegSettings.Debug.UserEnv;
            }
            return ServiceEnvironment.Prod;

        }

        /// <summary>
        /// Gets application data folder (%AppData%/ + short application name)
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationDataFolder()
        {
            CheckInitialized();
            // The cache is reused only while the folder still exists, so a deleted folder is
            // rebuilt on the next call.
            if (cachedApplicationDataFolder == null || !Directory.Exists(cachedApplicationDataFolder))
            {
                // The path ends with a separator. Callers that add their own separator, as
                // CreateSignatureImageCopy does, produce a doubled one.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + Common.APP_NAME_SHORT + Path.DirectorySeparatorChar;

                try
                {
                    if (!Directory.Exists(path))
                    {
                        DirectoryInfo dir = Directory.CreateDirectory(path);
                    }
                    // If %AppData% cannot be created or is not writeable, the path returned by
                    // MoveFromInstallPathToUser is used instead.
                    if (!IsDirectoryWriteable(path))
                    {
                        path = MoveFromInstallPathToUser(Util.INSTALL_PATH_USER, null, Util.GetHomeFolder(Util.INSTALL_PATH_USER, null));
                    }
                }
                catch (Exception)
                {
                    path = MoveFromInstallPathToUser(Util.INSTALL_PATH_USER, null, Util.GetHomeFolder(Util.INSTALL_PATH_USER, null));
                }
                // A null path is cached as "". Directory.Exists("") is false, so the lookup is
                // repeated on every call rather than fixed at an empty value.
                cachedApplicationDataFolder = path ?? string.Empty;
            }
            return cachedApplicationDataFolder;
        }

        /// <summary>
        /// Builds <code>My Documents\Signer</code> or <code> Users ~ (some language in current language) ~ Documents\Smartsign</code>.
        /// Optional parameters (<c>useSW602Folder</c>, <c>createIfNotExists</c>) can set from new to old, or create the folder if it doesn't exists.
        /// </summary>
        /// <param name="useSW602Folder">Use Signer folder, or old Smartsign</param>
        /// <param name="createIfNotExists">Create the folder or not</param>
        /// <returns>Path to the folder</returns>
        public static string BuildMyDocumentsSignerFolderPath(bool useSW602Folder, bool createIfNotExists)
        {
            //First determine which app called this method
            string callingApp = GetCallingApp();

            // The calling application's identity decides which documents folder is built. The two
            // flags are passed through unchanged.
            return BuildDocumentsFolderPathForApp(callingApp, useSW602Folder, createIfNotExists);
        }

    }
}
