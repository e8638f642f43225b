using Microsoft.Win32;
using SBLDAPSClient;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using QuameLor.Core.ClassExtensions;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;
using System.Security;
using System.Security.Policy;

namespace QuameLor.Core
{
	public partial class Util
	{
		/// <summary>
		/// Returns the same client instance after setting its SOCKS fields, or null when client is
		/// null. Any failure leaves SOCKS disabled instead of throwing.
		/// </summary>
		public static TElLDAPSClient ApplyProxy(ref TElLDAPSClient client, string url)
		{
			Logger.Log("Util.ApplyProxy(). url=" + StringValueOrNullStr(url) + ".", Logger.Verbosity.DEFAULT);
			Logger.Indent();

			if (client == null)
			{
				Logger.Log("Util.ApplyProxy(): client is null.", Logger.Verbosity.DEFAULT);
				return null;
			}

			try
			{
				Logger.Log("Proxy mode:" + Common.ProxySettings.Mode, Logger.Verbosity.DEFAULT);
				// A CUSTOM_PROXY mode with an empty URL falls through to the system proxy branch.
				if (Common.ProxySettings.Mode == ProxySettings.ProxyMode.NO_PROXY)
				{
					Logger.Log("Util.ApplyProxy(): No proxy.", Logger.Verbosity.DEFAULT);
					client.UseSocks = false;
				}
				else if (Common.ProxySettings.Mode == ProxySettings.ProxyMode.CUSTOM_PROXY && !string.IsNullOrEmpty(Common.ProxySettings.URL))
				{
					Logger.Log("Util.ApplyProxy(): Custom proxy.", Logger.Verbosity.DEFAULT);
					// Only host and port are taken from the proxy URL; when it has no explicit
					// port, Uri supplies the scheme's default port. An invalid URL throws into the
					// catch, which turns SOCKS off.
					Uri proxyUri = new Uri(Common.ProxySettings.URL);
					client.SocksServer = proxyUri.Host;
					client.SocksPort = proxyUri.Port;
					client.UseSocks = true;
				}
				else
				{
					Logger.Log("Util.ApplyProxy(): System proxy.", Logger.Verbosity.DEFAULT);
					Uri proxyUri = GetSystemProxyUri(url);
					if (proxyUri == null)
					{
						client.UseSocks = false;
					}
					else
					{
						client.UseSocks = true;
						client.SocksServer = proxyUri.Host;
						client.SocksPort = proxyUri.Port;
					}
				}
				// UseSocks is read back rather than tracked in a local, so the log reflects
				// whatever the branches above left on the client.
				if (client.UseSocks == true)
				{
					Logger.Log(string.Format("Proxy applied: {0}:{1}", client.SocksServer, client.SocksPort), Logger.Verbosity.DEFAULT);
				}
			}
			catch (Exception ex)
			{
				Logger.Log("Error: " + ex.ToString(), Logger.Verbosity.DEFAULT);
				Logger.Log("Util.ApplyProxy(): Exception occured, no proxy will be applied.", Logger.Verbosity.DEFAULT);
				client.UseSocks = false;
			}
			finally
			{
				// Unindent in finally keeps the logger's indentation balanced on every path after
				// Indent, including the exception path.
				Logger.Unindent();
				Logger.Log("Util.ApplyProxy(): End.", Logger.Verbosity.DEFAULT);
			}

			return client;
		}

		/// <summary>
		/// Runs CryptUI certificate importer wizard for a cert file.
		/// </summary>
		/// <param name="file">File to import.</param>
		/// <param name="owner">Parent window handle.</param>
		/// <returns></returns>
		public static bool RunSystemCertImporter(string file, IntPtr owner)
		{
			CheckInitialized();

			//http://msdn.microsoft.com/en-us/library/windows/desktop/aa380209(v=vs.85).aspx
			Native.CRYPTUI_WIZ_IMPORT_SRC_INFO fileInfo = new Native.CRYPTUI_WIZ_IMPORT_SRC_INFO();
			// dwSize must be the marshalled size of the struct so the native call reads the layout
			// that was filled in.
			fileInfo.dwSize = Marshal.SizeOf(fileInfo);
			fileInfo.dwSubjectChoice = 1; //CRYPTUI_WIZ_IMPORT_SUBJECT_FILE
			fileInfo.pwszFileName = StringOrEmpty(file);
			fileInfo.pwszPassword = "";
			fileInfo.dwFlags = 3; //CRYPT_EXPORTABLE | CRYPT_USER_PROTECTED

			// The flag limits the wizard to certificate import.
			if (!Native.CryptUIWizImport(0x00020000 /*CRYPTUI_WIZ_IMPORT_ALLOW_CERT*/, owner, IntPtr.Zero, ref fileInfo, IntPtr.Zero))
			{
				Logger.Log(@"Util.RunSystemCertImporter. Import wizard failed. Last error: " + Marshal.GetLastWin32Error(), Logger.Verbosity.DEFAULT);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Runs CryptUI certificate info dialog.
		/// </summary>
		/// <param name="cert"></param>
		/// <param name="parent"></param>
		/// <returns></returns>
		public static int RunSystemCertInfo(X509Certificate cert, IntPtr parent, string title)
		{
			CheckInitialized();

			if (cert == null)
				return Native.ERROR_INVALID_PARAMETER;

			var viewInfo = new Native.CRYPTUI_VIEWCERTIFICATE_STRUCT();
			viewInfo.dwSize = Marshal.SizeOf<Native.CRYPTUI_VIEWCERTIFICATE_STRUCT>(viewInfo);
			// The dialog uses the native context behind cert.Handle, so cert must stay alive until
			// the call returns.
			viewInfo.pCertContext = cert.Handle;

			if(title != null)
			{
				viewInfo.szTitle = title;
			}

			//http://msdn.microsoft.com/en-us/library/windows/desktop/aa380202(v=vs.85).aspx
			viewInfo.dwFlags = 0x10; //CRYPTUI_DISABLE_ADDTOSTORE
			viewInfo.nStartPage = 0;
			viewInfo.hwndParent = parent;

			var propsChanged = false;
			if (!Native.CryptUIDlgViewCertificate(ref viewInfo, ref propsChanged))
			{
				var lastError = Marshal.GetLastWin32Error();
				// Closing the dialog by cancelling is reported as success; only other errors are
				// returned.
				if (lastError != Native.ERROR_CANCELLED)
				{
					Logger.Log("Util.RunSystemCertInfo. Parsing failed or no access to contents. Last error: " + lastError, Logger.Verbosity.DEFAULT);
					return lastError;
				}
			}

			return Native.S_OK;
		}

		/// <summary>
		/// Parses HttpWebResponse.GetResponseStream into string.
		/// </summary>
		/// <param name="response"></param>
		/// <returns></returns>
		public static string GetHttpWebResponseText(HttpWebResponse response)
		{
			CheckInitialized();

			if (response == null)
				return null;

			try
			{
				var sb = new StringBuilder();

				// The response stream is disposed here, but the response itself is left to the
				// caller. Any read error returns null.
				using (var responseStream = response.GetResponseStream())
				{
					int bytesRead;
					byte[] buffer = new byte[2048];
					Decoder decoder = Encoding.UTF8.GetDecoder();
					char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
					do
					{
						bytesRead = responseStream.Read(buffer, 0, buffer.Length);
						if (bytesRead > 0)
							sb.Append(chars, 0, decoder.GetChars(buffer, 0, bytesRead, chars, 0));

					} while (bytesRead > 0);
				}

				return sb.ToString();
			}
			catch (Exception ex)
			{
				Logger.Log("Error: Util.cs.GetHttpWebResponseText: " + ex.Message, Logger.Verbosity.DEFAULT);
				return null;
			}
		}

		/// <summary>
		/// Returns passed string or empty as string.Empty.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string StringOrEmpty(string str)
		{
			return str ?? String.Empty;
		}

		/// <summary>
		/// Returns passed string if it's valid (null, empty or white spaces, as specified) or the passed default value otherwise.
		/// </summary>
		/// <param name="str"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static string StringOrDefault(string str, string defaultValue, QuameLor.Core.Util.EInputStringEmptiness defaultValueUsageRule = QuameLor.Core.Util.EInputStringEmptiness.NullOrEmpty)
		{
			// Example: "  " with NullOrWhiteSpace gives defaultValue, with the default NullOrEmpty
			// rule it is returned as is.
			switch(defaultValueUsageRule)
			{
				case EInputStringEmptiness.Null:
					return str ?? defaultValue;
				case EInputStringEmptiness.NullOrWhiteSpace:
					return string.IsNullOrWhiteSpace(str) ? defaultValue : str;
				default: //NullOrEmpty
					return string.IsNullOrEmpty(str) ? defaultValue : str;
			}
		}

		/// <summary>
		/// Returns passed string or "null" as string "null".
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string StringOrNullStr(string str)
		{
			return str ?? @"null";
		}

		/// <summary>
		/// Returns string with quotes if not null else without them, i.e. string or null literal.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string StringValueOrNullStr(string str)
		{
			if (str == null)
				return @"null";
			return @"""" + str + @"""";
		}

		/// <summary>
		/// Makes safe string for Windows filename/URI scheme.
		/// </summary>
		/// <param name="uri"></param>
		/// <returns>Safe string</returns>
		public static string UriToSafeFileName(string uri)
		{
			string[] strArray = new[] { @"/", @"\", @"//", @"\\", @"_", @":", @"*", @"?", @"""", @"/." };
			string str = uri;
			foreach (string value in strArray)
				str = str.Replace(value, "_");
			Logger.Log($"Util.UriToSafeFileName. uri {uri}, safe {str}", Logger.Verbosity.DEFAULT);
			return str;
		}

		/// <summary>
		/// Returns file looks be an Office file by the extension
		/// </summary>
		/// <param name="fileName">File name or path</param>
		public static bool HasOfficeExtension(string fileName)
		{
			return IsOfficeExtension(ExtractExtension(fileName, false));
		}

		/// <summary>
		/// Returns file looks be an Office file by the extension
		/// </summary>
		/// <param name="extension">File extension, with leading dot or without it</param>
		public static bool IsOfficeExtension(string extension)
		{
			if (string.IsNullOrEmpty(extension))
				return false;

			// Only one leading dot is stripped; matching is case-insensitive, so ".DOCX" and
			// "docx" both match.
			string ext = extension.StartsWith(".") ? extension.Substring(1) : extension; //strip leading dot

			foreach (string officeExt in new string[] { "doc", "dot", "docx", "dotx", "xls", "xlt", "xlsx", "xltx", "ppt" })
				if (ext.Equals(officeExt, StringComparison.OrdinalIgnoreCase))
					return true;

			return false;
		}

		/// <summary>
		/// Returns extension looks be a container (zip) by the extension
		/// </summary>
		/// <param name="extension">File extension, with leading dot or without it</param>
		public static bool IsContainerExtension(string extension)
		{
			if (string.IsNullOrEmpty(extension))
				return false;

			// Only one leading dot is stripped; matching is case-insensitive.
			string ext = extension.StartsWith(".") ? extension.Substring(1) : extension; //strip leading dot

			foreach (string containerExt in new string[] { "zip", "zipsign", "7z", "7zsign", "tar" })
				if (ext.Equals(containerExt, StringComparison.OrdinalIgnoreCase))
					return true;

			return false;
		}

		public static string GetOptimumLeadingZeros(int maxValue)
		{
			// Builds a zero-padding format whose length is the decimal digit count of maxValue,
			// but never fewer than two zeros. Example: 5 gives "00", 99 gives "00", 1234 gives
			// "0000" (1234, 123.4, 12.34, 1.234).
			double value = maxValue;

			StringBuilder sb = new StringBuilder();
			sb = sb.Append(@"0");

			do
			{
                sb = sb.Append(@"0");
				value = value * 0.1;
			} while (value >= 10);

			return sb.ToString();
		}

		public static CompareVersionsResult CompareVersions(string version1, string version2)
		{
			Logger.Log("Util.CompareVersions. Start. version1 " + version1 + " vs. version2 " + version2 + ".", Logger.Verbosity.DEFAULT);
			Logger.Indent();

			CompareVersionsResult ret = CompareVersionsResult.Error;

			try
			{
				if (string.IsNullOrEmpty(version1) || string.IsNullOrEmpty(version2))
				{
					Logger.Log("Util.CompareVersions. Unable to compare for empty string.", Logger.Verbosity.DEFAULT);
					return ret;
				}

				char[] separators = new char[] { '.' };
				// RemoveEmptyEntries makes "1..2" compare the same as "1.2".
				string[] verSplitted1 = version1.Split(separators, StringSplitOptions.RemoveEmptyEntries);
				string[] verSplitted2 = version2.Split(separators, StringSplitOptions.RemoveEmptyEntries);

				int numChunksToEval = Math.Min(verSplitted1.Length, verSplitted2.Length);
				for (int iC = 0; iC < numChunksToEval; ++iC)
				{
					string currentChunkVer1 = verSplitted1[iC];
					string currentChunkVer2 = verSplitted2[iC];

					// Chunks are compared as numbers, so "1.10" is newer than "1.9". A non-numeric
					// chunk makes int.Parse throw, which yields Error.
					int currentChunkNumVer1 = int.Parse(currentChunkVer1);
					int currentChunkNumVer2 = int.Parse(currentChunkVer2);

					if (currentChunkNumVer1 < currentChunkNumVer2)
					{
						ret = CompareVersionsResult.SecondNewer;
						return ret;
					}
					else if (currentChunkNumVer1 > currentChunkNumVer2)
					{
						ret = CompareVersionsResult.FirstNewer;
						return ret;
					}
				}

				// When the common chunks are equal, extra trailing chunks count only if they are
				// not "0", so "1.2.0" equals "1.2" while "1.2.1" is newer.
				if (verSplitted1.Length > verSplitted2.Length)
				{
					for (int iC = numChunksToEval; iC < verSplitted1.Length; ++iC)
					{
						string currentChunkVer1 = verSplitted1[iC];
						if (currentChunkVer1 != "0")
						{
							ret = CompareVersionsResult.FirstNewer;
							return ret;
						}
					}
				}
				else if (verSplitted1.Length < verSplitted2.Length)
				{
					for (int iC = numChunksToEval; iC < verSplitted2.Length; ++iC)
					{
						string currentChunkVer2 = verSplitted2[iC];
						if (currentChunkVer2 != "0")
						{
							ret = CompareVersionsResult.SecondNewer;
							return ret;
						}
					}
				}

				Logger.Log("Util.CompareVersions. Versions equal.", Logger.Verbosity.DEFAULT);
				ret = CompareVersionsResult.Equal;
				return ret;
			}
			catch (Exception ex)
			{
				Logger.Log("Util.CompareVersions. Exception: " + ex.ToString(), Logger.Verbosity.DEFAULT);
				ret = CompareVersionsResult.Error;
				return ret;
			}
			finally
			{
				Logger.Unindent();
				Logger.Log($"Util.CompareVersions. End. ret {ret}.", Logger.Verbosity.DEFAULT);
			}
		}

		public static long GetUnixTimestamp(DateTime dt)
		{
			// The Kind of dt is not taken into account, so pass a UTC value to get a UTC-based
			// timestamp. Fractional seconds are truncated.
			return (long)(dt.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
		}

		/// <summary>
		/// str must not be null, since IndexOf is called on it directly.
		/// </summary>
		public static int ComputeOccurrences(string str, char c)
		{
			int num = 0, pos = -1;
			while ((pos = str.IndexOf(c, pos + 1)) >= 0) num++;
			return num;
		}

		/// <summary>
		/// n counts from the start when positive and from the end when negative; zero, an empty
		/// string or too few matches give -1. Example for "a.b.c" and '.': n=2 gives 3, n=-1 gives
		/// 3, n=-2 gives 1.
		/// </summary>
		public static int FindNthOccurence(string str, char c, int n)
		{
			if (string.IsNullOrEmpty(str) || n == 0)
				return -1;
			int numOccurences = 0;
			if (n > 0)
			{
				for (int i = 0; i < str.Length; ++i)
				{
					if (str[i] != c)
						continue;
					if (++numOccurences == n)
					{
						return i;
					}
				}
			}
			else if (n < 0)
			{
				for (int i = str.Length - 1; i >= 0; --i)
				{
					if (str[i] != c)
						continue;
					if (++numOccurences == -n)
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the hive for a case-insensitive abbreviation, or null for anything else,
		/// including full hive names.
		/// </summary>
		public static RegistryKey GetRegistryKey(string keyName)
		{
			if(@"HKCU".Equals(keyName, StringComparison.OrdinalIgnoreCase))
			{
				return Registry.CurrentUser;
			}
			if (@"HKLM".Equals(keyName, StringComparison.OrdinalIgnoreCase))
			{
				return Registry.LocalMachine;
			}
			if (@"HKCR".Equals(keyName, StringComparison.OrdinalIgnoreCase))
			{
				return Registry.ClassesRoot;
			}
			if (@"HKCC".Equals(keyName, StringComparison.OrdinalIgnoreCase))
			{
				return Registry.CurrentConfig;
			}
			return null;
		}

		/// <summary>
		/// Same as Microsoft.Win32.Registry.GetValue, but doesn't throw if not found or on errors in data and returns the specified default value in this cases.
		/// Also can get value in subkey without having a key opened, subkey name shoud go to valueName with backslash at the end, 
		/// e.g. "HKLM", "Software\Aktiv Co.\Rutoken Certificate Manager Provider\Devices\Rutoken\", "Driver" - to retrieve "Driver" value in the 
		/// "Software\Aktiv Co.\Rutoken Certificate Manager Provider\Devices\Rutoken\" subkey (in this case key variable is ignored)
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="valueName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static object Registry_GetValue_Safe(string keyName, string valueName, object defaultValue, bool rethrowException = false)
		{
			try
			{
				Logger.DebugLog("Util.Registry_GetValue_Safe(). Retrieving value in registry key " + keyName + ", value name " + valueName + "...");

				object val = null;
				// A trailing backslash means valueName is a subkey path; the default (unnamed)
				// value of that subkey is read and keyName must be a hive abbreviation accepted by
				// GetRegistryKey.
				if (valueName != null && valueName.EndsWith(@"\"))
				{
					//Retrieve value in another key
					RegistryKey rKey = GetRegistryKey(keyName);
					if (rKey != null)
					{
						// Reassigning rKey here means only the opened subkey is disposed, not the
						// hive root. A missing subkey ends in the catch below, so defaultValue is
						// returned or the exception rethrown.
						using (rKey = rKey.OpenSubKey(valueName.Substring(0, valueName.Length - 1)))
						{
							val = rKey.GetValue(null);
						}
					}
				}
				else
				{
					val = Registry.GetValue(keyName, valueName, defaultValue);
				}

				if (val == null)
				{
					return defaultValue;
				}
				if (defaultValue == null)
				{
					return val;
				}
				// A value whose type differs from defaultValue's type, for example an int DWORD
				// when a string default was given, is ignored and defaultValue is returned.
				if (val.GetType() == defaultValue.GetType())
				{
					return val;
				}
			}
			catch (Exception ex)
			{
				Logger.Log("Util.Registry_GetValue_Safe. Failed to retrieve value " + valueName + " from registry key " + keyName + ":", Logger.Verbosity.DEFAULT);
				Logger.Log("Error: " + ex.ToString(), Logger.Verbosity.DEFAULT);
				if (rethrowException)
					throw;
			}
			return defaultValue;
		}

		/// <summary>
		/// Gets value from registry key safe, i.e. in such a way that no exceptions are expected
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
				return key.GetValue(valueName, defaultValue);
			}
			catch (Exception)
			{
				if (rethrow)
					throw;
			}
			return defaultValue;
		}

		/// <summary>
		/// Sets registry key's value in a safe way, i.e. so that it never throws
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="valueName"></param>
		/// <param name="value"></param>
		/// <param name="valueKind"></param>
		/// <param name="rethrow"></param>
		/// <returns></returns>
		public static bool Registry_SetValue_Safe(string keyName, string valueName, object value, RegistryValueKind valueKind, bool rethrow = false)
		{
			try
			{
				Registry.SetValue(keyName, valueName, value, valueKind);
				return true;
			}
			catch(Exception ex)
			{
				if (rethrow)
					throw;
				Logger.Log(string.Format("Util.Registry_SetValue_Safe(). Failed to set value {0} of {1}, error: {2}", valueName, keyName, ex), Logger.Verbosity.DEFAULT);
			}
			return false;
		}

		/// <summary>
		/// Sets registry key's value in a safe way, i.e. so that it never throws
		/// </summary>
		/// <param name="key"></param>
		/// <param name="valueName"></param>
		/// <param name="value"></param>
		/// <param name="valueKind"></param>
		/// <param name="rethrow"></param>
		/// <returns></returns>
		public static bool Registry_SetValue_Safe(RegistryKey key, string valueName, object value, RegistryValueKind valueKind, bool rethrow = false)
		{
			try
			{
				key.SetValue(valueName, value, valueKind);
				return true;
			}
			catch (Exception ex)
			{
				if (rethrow)
					throw;
				Logger.Log(string.Format("Util.Registry_SetValue_Safe(). Failed to set value {0} of {1}, error: {2}", valueName, key?.Name ?? "null_key", ex), Logger.Verbosity.DEFAULT);
			}
			return false;
		}

		/// <summary>
		/// Copies registry value from one key to another safely, i.e. so that it never throws exceptions,
		/// returns true if copied successfully or false otherwise.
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
				object val = Registry_GetValue_Safe(srcKey, srcValueName, null, rethrow);
				// A null result means the source value is missing or unreadable, because the
				// getter is given null as its default.
				if (val == null)
				{
					Logger.Log("Util.Registry_CopyValue_Safe(). Unable to get value " + srcValueName + " of " + srcKey.Name + ", nothing will be copied.", Logger.Verbosity.DEFAULT);
					return false;
				}

				// The destination is written with valueKind regardless of the source value's kind;
				// destValueName defaults to the source name.
				bool ret = Registry_SetValue_Safe(destKey, destValueName ?? srcValueName, val, valueKind, rethrow);
				if (ret)
				{
					Logger.Log($"Util.Registry_CopyValue_Safe(). Succesfully copied registry value {srcValueName} of {srcKey.Name} into {destKey.Name}.", Logger.Verbosity.DEFAULT);
				}
				else
				{
					Logger.Log($"Util.Registry_CopyValue_Safe(). Failed to copy registry value {srcValueName} of {srcKey.Name} into {destKey.Name}.", Logger.Verbosity.DEFAULT);
				}
				return ret;
			}
			catch(Exception ex)
			{
				if (rethrow)
					throw;
				Logger.Log(string.Format("Util.Registry_CopyValue_Safe(). Failed to copy registry value {0} of {1} key to another {2} to {3} kind, error: {4}", new object[] { "Registry_CopyValue_Safe", srcValueName, srcKey.Name, destKey.Name, ex}), Logger.Verbosity.DEFAULT);
			}
			return false;
		}

		/// <summary>
		/// Deletes registry value in a safe way, i.e. so that it never throws
		/// </summary>
		/// <param name="regKey"></param>
		/// <param name="valueName"></param>
		/// <param name="bRethrowException"></param>
		/// <returns></returns>
		public static bool Registry_DeleteValue_Safe(RegistryKey regKey, string valueName, bool bRethrowException = false)
		{
			if (regKey == null)
				return false;

			bool ret;
			try
			{
				// DeleteValue throws when the value is absent, so a missing value also yields
				// false unless rethrow is requested.
				regKey.DeleteValue(valueName);
				ret = true;
			}
			catch (Exception)
			{
				if (bRethrowException)
					throw;
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// Protects data using WinAPI.
		/// </summary>
		/// <param name="data">Data to encrypt.</param>
		/// <param name="entropy">A supplementary byte array that is used in conjunction with the encryption.</param>
		/// <param name="scope">Scope of data protection.</param>
		/// <returns>Protected base64-encoded string or an empty string.</returns>
		public static string Protect(byte[] data, byte[] entropy, DataProtectionScope scope)
		{
			CheckInitialized();

			// Null or empty input and any protection failure both give an empty string, never
			// null.
			if (data == null || data.Length == 0)
				return "";

			try
			{
				byte[] encrypted = ProtectedData.Protect(data, entropy, scope);

				if (encrypted == null)
					return "";

				var encryptedBase64 = Convert.ToBase64String(encrypted);

				return encryptedBase64;
			}
			catch (Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Protects the specified data with optional entropy and returns a base64-encoded string.
		/// </summary>
		/// <param name="data">The data to protect; if null, the function returns null.</param>
		/// <param name="entropy">An optional entropy string used to further protect the data; if null or empty, no entropy is used.</param>
		/// <param name="scope">The scope of the data protection, such as DataProtectionScope.CurrentUser.</param>
		/// <returns>
		/// The protected data as a base64-encoded string, or null if the input data is null.
		/// </returns>
		public static string Protect(string data, string entropy, DataProtectionScope scope)
		{
			if (data == null)
				return null;

			// Null or empty entropy both mean no entropy, so they produce interchangeable results.
			return Protect(Encoding.UTF8.GetBytes(data), string.IsNullOrEmpty(entropy) ? null : Encoding.UTF8.GetBytes(entropy), scope);
		}

		/// <summary>
		/// Protects the specified data with optional entropy and returns a base64-encoded string.
		/// </summary>
		/// <param name="data">The data to protect; if null, the function returns null.</param>
		/// <param name="entropy">An optional entropy string used to further protect the data; if null or empty, no entropy is used.</param>
		/// <param name="scope">The scope of the data protection, such as DataProtectionScope.CurrentUser.</param>
		/// <returns>
		/// The protected data as a base64-encoded string, or null if the input data is null.
		/// </returns>
		public static string Protect(byte[] data, string entropy, DataProtectionScope scope)
		{
			if (data == null)
				return null;

			return Protect(data, string.IsNullOrEmpty(entropy) ? null : Encoding.UTF8.GetBytes(entropy), scope);
		}

		/// <summary>
		/// Encrypts the specified data using the provided entropy and re-encrypts it in the registry under the specified key and value.
		/// </summary>
		/// <param name="key">The registry key under which the encrypted value will be stored.</param>
		/// <param name="value">The name of the registry value to update.</param>
		/// <param name="data">The data to protect; if null, the function returns false.</param>
		/// <param name="entropy">An optional entropy string to enhance data protection; may be null.</param>
		/// <param name="scope">The scope of the data protection, such as user or machine-level.</param>
		/// <returns>True if the data was protected and stored successfully; otherwise, false.</returns>
		public static bool ReEncryptInRegistry(string key, string value, string data, string entropy, DataProtectionScope scope)
		{
			CheckInitialized();

			try
			{
				// Null data makes Protect return null, which SetValue rejects, so false is
				// returned. The string is stored with the default kind for strings.
				string protectedData = Protect(data, entropy, scope);
				if (protectedData != null && protectedData.Length == 0 && !string.IsNullOrEmpty(data))
				{
					Logger.Log("GuiDesktopUtil.cs: ReEncryptInRegistry error: data protection failed.", Logger.Verbosity.DEFAULT);
					return false;
				}
				Registry.SetValue(key, value, protectedData);
				return true;
			}
			catch (Exception ex)
			{
				Logger.Log("GuiDesktopUtil.cs: ReEncryptInRegistry error: " + ex.ToString(), Logger.Verbosity.DEFAULT);
			}
			return false;
		}

		/// <summary>
		/// Unprotects data protected with Protect().
		/// </summary>
		/// <param name="data">Base64 -encoded data to unprotect.</param>
		/// <param name="entropy">A supplementary byte array that is used in conjunction with the encryption.</param>
		/// <param name="bDecodedWithNullEntropy">Set to true if decoded with null entropy.</param>
		/// <param name="scope">Scope of data protection.</param>
		/// <returns>Unprotected string or null.</returns>
		public static string Unprotect(string data, byte[] entropy, out bool bDecodedWithNullEntropy, DataProtectionScope scope)
		{
			CheckInitialized();

			bDecodedWithNullEntropy = false;

			if (string.IsNullOrEmpty(data))
				return null;

			// Indent comes after the early return, so the finally block's Unindent always pairs
			// with it.
			Logger.Indent();

			try
			{
				byte[] encrypted = Convert.FromBase64String(data);

				byte[] decrypted = null;
				try
				{
					// Decryption is tried with the given entropy first; if that throws and entropy
					// was supplied, it is retried with null entropy and bDecodedWithNullEntropy is
					// set so the caller can tell which form the stored value was in.
					decrypted = ProtectedData.Unprotect(encrypted, entropy, scope);
				}
				catch (Exception)
				{
					if (entropy == null)
						throw;

					decrypted = ProtectedData.Unprotect(encrypted, null, scope);
					bDecodedWithNullEntropy = true;
				}

				string decryptedBase64 = Encoding.UTF8.GetString(decrypted);

				return decryptedBase64;
			}
			catch (System.FormatException ex)
			{
				Logger.Log("Util.Unprotect: Error: " + ex.Message, Logger.Verbosity.DEFAULT);
				Logger.Log("Util.Unprotect: Original string was not encrypted, return original string.", Logger.Verbosity.DEFAULT);
				return data;
			}
			catch (CryptographicException ex)
			{
				Logger.Log("Util.Unprotect: Error: " + ex.Message, Logger.Verbosity.DEFAULT);
				Logger.Log("Util.Unprotect: Both using given entropy and using null entropy failed to decrypt string, it is either corrupt or HMAC security token is invalid. If HMAC security token is invalid, string is considered to be not protected, return original string.", Logger.Verbosity.DEFAULT);
				return data;
			}
			catch (Exception ex)
			{
				Logger.Log("Util.Unprotect: General error: " + ex.ToString(), Logger.Verbosity.DEFAULT);
				Logger.Log("Util.Unprotect: Return original string.", Logger.Verbosity.DEFAULT);
				return data;
			}
			finally
			{
				Logger.Unindent();
			}
		}

		/// <summary>
		/// Unprotects the specified data using optional entropy and indicates whether decoding was performed with null entropy.
		/// </summary>
		/// <param name="data">The data to be unprotected; if null or empty, null is returned.</param>
		/// <param name="entropy">An optional entropy string used during decryption; if null or empty, null entropy is used.</param>
		/// <param name="bDecodedWithNullEntropy">Outputs true if the data was successfully decoded using null entropy.</param>
		/// <param name="scope">The scope of the data protection, such as user or machine.</param>
		/// <returns>
		/// The unprotected data as a string, or null if the input data is null or empty.
		/// </returns>
		public static string Unprotect(string data, string entropy, out bool bDecodedWithNullEntropy, DataProtectionScope scope)
		{
			// Empty entropy is treated as null, matching the Protect overloads.
			return Unprotect(data, string.IsNullOrEmpty(entropy) ? null : Encoding.UTF8.GetBytes(entropy), out bDecodedWithNullEntropy, scope);
		}

		/// <summary>
		/// Returns file name from path or an URI.
		/// </summary>
		/// <param name="path">File name or path or URI.</param>
		/// <param name="bKeepExtension">true to keep extension, false to strip.</param>
		/// <param name="defaultName">Default name that is returned if would return empty string otherwise.</param>
		/// <returns>File name or an empty string.</returns>
		public static string ExtractFileName(string path, bool bKeepExtension, string defaultName = "")
		{
			if (path == null)
				return defaultName;

			string ret = string.Empty;

			// Http and https strings, and strings starting with "tel" or "mailto" (case-sensitive,
			// colon not required), are parsed as URIs; the query is cut off at '?'.
			if (path.HasHttpScheme() || path.HasHttpsScheme() || path.StartsWith(@"tel") || path.StartsWith(@"mailto"))
			{
				//http://some-url/some_file?some_param
				try
				{
					Uri uri = new Uri(path);
					string nameAndParams = uri.PathAndQuery;
					//Strip path
					int startOfFileName = nameAndParams.LastIndexOf('/');
					if (startOfFileName >= 0)
						nameAndParams = nameAndParams.Substring(startOfFileName + 1);
					//Strip params
					int startOfParams = nameAndParams.IndexOf('?');
					if (startOfParams > 0)
						nameAndParams = nameAndParams.Substring(0, startOfParams);

					ret = nameAndParams;

					if (bKeepExtension)
						return ret;
				}
				catch (Exception ex)
				{
					Logger.Log("Util.ExtractFileName: Appears to be an URI but failed to parse and retrieve file name: " + ex.ToString(), Logger.Verbosity.DEFAULT);
					// A parse failure returns defaultName, since ret is still empty at that point.
					return string.IsNullOrEmpty(ret) ? defaultName : ret;
				}
			}
			else
			{
				//Strip path
				int lastInd = path.LastIndexOf('\\');
				ret = path.Substring(lastInd + 1);
			}

			if (!bKeepExtension)
			{
				// Only the last extension is removed, so "a.tar.gz" becomes "a.tar".
				int startOfExt = ret.LastIndexOf('.');
				if (startOfExt > -1)
				{
					ret = ret.Substring(0, startOfExt);
				}
			}

			// An empty result, for example a path ending in a backslash, falls back to
			// defaultName.
			if (!string.IsNullOrEmpty(ret))
				return ret;

			return defaultName;
		}

		private string CompactPath(string path)
		{
			StringBuilder sb = new StringBuilder(255);
			// A zero return from PathCompactPath means failure, and the path is then returned
			// unchanged; the buffer holds 255 characters.
			return Native.PathCompactPath(path, sb, sb.Capacity) == 0 ? path : sb.ToString();
		}
	}
}
