/*
 * Gathers small static helpers for the partial Util class, with no state shared between calls.
 * Some read resources embedded in the assembly: a key slice picked by version number, and eToken
 * provider names. Others mask secrets in XML text before it is logged, and others classify files
 * and URLs by ending. A few check the environment: running processes, named pipes, the Windows
 * identity and the assembly's own file version. OpenEToken starts the eToken application when
 * needed, then sends it an import request over a pipe client.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using Dalvavia.Utils.NET;
using SecureBlackbox;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using Dalvavia.Document;
using Dalvavia.PDFUtils.Internal;
using Dalvavia.Document.Internal;
using Dalvavia.Document.Internal.Provider.COM.Creator;
using System.Runtime.Serialization.Json;
using System.Windows.Forms.VisualStyles;
using Dalvavia.ADIdentity;
using QuameLor.Core.Properties;
using QuameLor.Core.eToken;

namespace QuameLor.Core
{
	public partial class Util
	{
		//may return null if version is too low or file could not be loaded
		public static byte[] GetKeyForVersion(int v)
		{
			// Returns a 128-byte slice of an embedded resource stream, starting at byte offset v -
			// 1; for example v = 2 reads bytes 1 through 128. Returns null when v is below 2, when
			// the slice would run past the end of the stream, or on any exception, which is
			// logged.
			Logger.Log("Util.GetKeyForVersion("+v+")");
			Logger.Indent(1);
			try
			{
				if (v < 2)
				{
					Logger.Log(String.Format("GetKeyForVersion: v < 2: {0}", v));
					return null;
				}
				int keyLength = 128;
				byte[] result = null;
				
				Assembly a = Assembly.GetExecutingAssembly();
                Logger.DebugLog("keysfilename:" + "QuameLor.Core.Properties.Resources.keysfilename");

                using (System.IO.Stream keysStream =  Assembly.GetExecutingAssembly().GetManifestResourceStream("QuameLor.Core.Properties.Resources.keysfilename"))
				{
					// Keeps the whole 128-byte window inside the stream; with a stream of length
					// L, the largest accepted v is L - 128.
					if (v > keysStream.Length - keyLength ) //beware the minus
					{
						Logger.Log(String.Format("GetKeyForVersion: v is too high: {0}", v));
						return null;
					}
                    Logger.DebugLog(String.Format("reading key of length {0} from position {1}", keyLength, v - 1));
                    keysStream.Seek(v - 1, SeekOrigin.Begin);

					int readCount;
					int totalRead = 0;
					result = new byte[keyLength];
					// Stream.Read may return fewer bytes than asked, so reading repeats until all
					// 128 bytes are filled.
					do
					{
						readCount = keysStream.Read(result, totalRead, keyLength - totalRead);
						if (readCount < 0)
						{
                            Logger.DebugLog(String.Format("readCount after reading key = -1. This shouldn't really happen."));
							break;
						}
						totalRead += readCount;
					}
					while (totalRead != keyLength);

                    Logger.DebugLog(String.Format("totalRead = {0}", totalRead));
				}
				return result;
			}
			catch (Exception e)
			{
				Logger.Log(String.Format("GetKeyForVersion(v: {0}) error: {1}", v, e));
			}
			finally
			{
				Logger.Unindent(1);
				Logger.Log("GetKeyForVersion end");
			}
			return null;
		}
		
		public static bool RunCommand(string command, string logFile)
		{
			Logger.Log("RunCommand");
			try
			{
				// Starts the connector executable with no visible window; the caller's command
				// always follows the guiSign verb.
				ProcessStartInfo startInfo = new ProcessStartInfo
				{
					CreateNoWindow = true,
                    FileName = "signer.comsuite.connector.exe",
					WindowStyle = ProcessWindowStyle.Hidden
				};
				// When a log file is given it is appended as a quoted -file argument, so a path
				// containing spaces stays one argument.
				if (String.IsNullOrEmpty(logFile))
					startInfo.Arguments = "guiSign " + command;
				else
					startInfo.Arguments = String.Format("guiSign {0} -file \"{1}\"", command, logFile);

                Logger.Log(command);

                // Blocks until the child process exits. The result is true whenever start and wait
                // succeed; the exit code is not read.
                Process.Start(startInfo).WaitForExit();
            }
			catch(Exception e)
			{
				Logger.Log("Exception while running a console command: "+e.ToString());
				return false;
			}
			finally
			{
				Logger.Log("RunCommand");
			}
			return true;
		}

		/// <summary>
		/// Replaces the text between each &lt;nodeName&gt; and its matching &lt;/nodeName&gt; with
		/// five asterisks, so "a&lt;pwd&gt;secret&lt;/pwd&gt;" becomes
		/// "a&lt;pwd&gt;*****&lt;/pwd&gt;". Only the exact opening tag without attributes is
		/// matched.
		/// </summary>
		public static string HideXmlNodeValue(string str, string nodeName)
		{
			string result = str;
			string startTag = String.Format("<{0}>", nodeName);
			string endTag = String.Format("</{0}>", nodeName);
			string tagGap = startTag + "*****" + endTag;
			int offset = 0;
			int startIndex;
			do
			{
				startIndex = result.IndexOf(startTag, offset);
				// A search result of zero or -1 ends the loop; only matches after the first
				// character are masked.
				if (startIndex > 0)
				{
					int endIndex = result.IndexOf(endTag, startIndex);
					result = result.Substring(0, startIndex) + tagGap + result.Substring(endIndex + endTag.Length);
					// The next search starts inside the masked span, past the new opening tag, so
					// the same tag is not masked twice.
					offset = startIndex + endTag.Length;
				}
			} while (startIndex > 0);	
						
			return result;
		}
		
		
		/// <summary>
		/// Masks the quoted value that follows "&lt;attributeName=" and drops its quotes; for
		/// x&lt;pw="abc"&gt; with attributeName pw the result is x&lt;pw=*****&gt;.
		/// </summary>
		public static string HideXmlAttributeValue(string xmlString, string attributeName)
		{
			int offset = 0; //starting position in the xmlString
			int indexOfNodeAttribName;
			char quote;
			string nodeAttributeNameToStart = String.Format("<{0}=", attributeName);
			string attributeNameWithClosingQuote = nodeAttributeNameToStart + "*****";
			string result = xmlString;
			
			do {
				indexOfNodeAttribName = result.IndexOf(nodeAttributeNameToStart, offset);
				if (indexOfNodeAttribName > 0) //not found or at the first character of xmlString
				{	
					// The character right after the equals sign is taken as the quote, so single
					// and double quotes both work; the closing quote is searched from the next
					// position.
					quote = result[indexOfNodeAttribName + nodeAttributeNameToStart.Length];
					int nextClosingQuote = result.IndexOf(quote, indexOfNodeAttribName + nodeAttributeNameToStart.Length + 1);
					// If the closing quote comes right after the opening one, the value is empty;
					// it is left as is and the search moves past it.
					if (nextClosingQuote != (indexOfNodeAttribName + nodeAttributeNameToStart.Length + 1))
					{
						result = result.Substring(0, indexOfNodeAttribName) + attributeNameWithClosingQuote + result.Substring(nextClosingQuote + 1);
						// The offset is taken just past the replacement in the shortened result,
						// so the next occurrence is still found.
						offset = indexOfNodeAttribName + attributeNameWithClosingQuote.Length; //whole 'nodeAttributeNameToStart' + the password has been cut out, starting here, 'result' should be scanned again
					}
					else
					{
						offset = nextClosingQuote + 1;
					}
				}
			} while (indexOfNodeAttribName > 0);
			return result;
		}

		
		public static bool IsValidEmail(string email)
		{
			try
			{
				MailAddress address = new MailAddress(email);
				return address.Address.Equals(email);
			}
			catch
			{
				return false;
			}
		}


		public static void LogInnerException(Exception ex)
		{
			// Does nothing when there is no inner exception; the WebException details below are
			// logged only in that case.
			if (ex.InnerException == null)
				return;
			Logger.Indent(1);
			Logger.Log("\nInnerException: " + ex.InnerException.ToString());
			// The type test is on the outer exception, not on the inner one that was just logged.
			if (ex is WebException)
			{
				WebException wEx = ex as WebException;
				Logger.Log("wEx.Status: " + wEx.Status);
				if (wEx.Response != null)
				{
					HttpWebResponse webResponse = wEx.Response as HttpWebResponse;
					Logger.Log("webResponse.StatusCode: " + webResponse.StatusCode + "\nwebResponse.StatusDescription: " + webResponse.StatusDescription);
					Logger.Log("webResponse.Headers: " + String.Join(", ", webResponse.Headers));
				}
			}
			Logger.Unindent(1);
		}

		/// <summary>
		/// Maps the lowercased extension to PDF, OFFICE (OpenDocument and Microsoft Office, old and
		/// new formats) or OTHER; a name without an extension yields OTHER.
		/// </summary>
		public static DocTypeGeneral GetDocType_General(string filename)
		{
			DocTypeGeneral result = DocTypeGeneral.OTHER;
			string extension = Path.GetExtension(filename).ToLower();
			switch (extension)
			{
				case ".pdf":
					result = DocTypeGeneral.PDF;
					break;
				case ".odt":
				case ".ods":
				case ".odp":
				case ".doc":
				case ".docx":
				case ".xls":
				case ".xlsx":
				case ".ppt":
				case ".pptx":
					result = DocTypeGeneral.OFFICE;
					break;
			}
			return result;
		}

		/// <summary>
		/// These three checks compare a lowercased extension from ExtractExtension with
		/// GUIConstants values: legacy binary Office, Office Open XML, and OpenDocument formats.
		/// </summary>
		public static bool IsLegacyOffice(string filename)
		{
			string extension = ExtractExtension(filename).ToLower();
			return (extension.Equals(GUIConstants.doc)) || (extension.Equals(GUIConstants.xls)) || (extension.Equals(GUIConstants.ppt));
		}

		public static bool IsOffice(string filename)
		{
			string extension = ExtractExtension(filename).ToLower();
			return (extension.Equals(GUIConstants.docx)) || (extension.Equals(GUIConstants.xlsx)) || (extension.Equals(GUIConstants.pptx));
		}

		public static bool IsOpenOffice(string filename)
		{
			string extension = ExtractExtension(filename).ToLower();
			return (extension.Equals(GUIConstants.odt) || extension.Equals(GUIConstants.ods) || extension.Equals(GUIConstants.odp));
		}

        /// <summary>
        /// Writes one line per running process (name, ID, main window title) to toFile, or to a
        /// fixed file name in the home folder when toFile is blank. Returns the path written, or
        /// null when no home folder is found or writing fails.
        /// </summary>
        public static string SaveRunningProcessesList(string toFile)
        {
            try
            {
                string fileToWrite = toFile;

                if (String.IsNullOrWhiteSpace(fileToWrite))
                {
                    string folder = GetHomeFolder();

                    fileToWrite = folder == null ? null : Path.Combine(folder, GUIConstants.RUNNING_PROCESSES_FILENAME);
                }

                if (fileToWrite != null)
                {
                    Process[] processlist = Process.GetProcesses();
                    // Sorting by process ID keeps the order of the written list stable.
                    Array.Sort(processlist, delegate (Process a, Process b) { return a.Id.CompareTo(b.Id); });

                    StringBuilder text = new StringBuilder(4096);
                    foreach (Process theprocess in processlist)
                    {
                        // A process that cannot be read is skipped, so the rest of the list is
                        // still written.
                        try
                        {
                            text.AppendFormat("Process: {0} ID: {1} MainWindowTitle: {2}\r\n", theprocess.ProcessName, theprocess.Id, theprocess.MainWindowTitle);
                        }
                        catch (Exception)
                        {
                            //probably invalid window functor, not a valid Windows process
                        }
                    }

                    File.WriteAllText(fileToWrite, text.ToString(), Encoding.UTF8);
                    text.Clear();
                    return fileToWrite;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error while saving running processes list: " + ex);
            }

            return null;
        }

        /// <summary>
        /// A null SID or SID value gives false; otherwise the SID string must begin with the
        /// configured prefix.
        /// </summary>
        public static bool IsAzureActiveDomainUser(SecurityIdentifier sid)
        {
            return sid?.Value != null && sid.Value.StartsWith(GUIConstants.AZUREAD_USER_SID_PREFIX);
        }

        /// <summary>
        /// Builds a little-endian integer from count bytes starting at startingIndex; bytes {0x01,
        /// 0x02} with count 2 give 0x0201 = 513. Each byte is widened before shifting, so no sign
        /// bits spread; count should be at most 8.
        /// </summary>
        public static long BytesToLong(ref byte[] bytes, int startingIndex, int count)
        {
            long result = 0;
            for (int i = 0; i < count; ++i)
            {
                result |= (long)bytes[startingIndex + i] << (i * 8);
            }
            return result;
        }

		/// <summary>
		/// Splits the value into 8 little-endian bytes, the reverse of BytesToLong with count 8;
		/// 513 gives {0x01, 0x02, 0, 0, 0, 0, 0, 0}.
		/// </summary>
		public static byte[] LongToBytes(long longValue)
		{
			byte[] result = new byte[8];
			for (int i = 7; i >= 0; --i)
			{
				result[i] = (byte)((longValue >> (i * 8)) & 0xff); 
			}

			return result;
		}

        /// <summary>
        /// Uses a zero-timeout wait on the pipe path as an existence test. When the wait fails,
        /// last error 0 or file-not-found means the pipe is absent; any other error, such as a busy
        /// pipe, still counts as present. Exceptions give false.
        /// </summary>
        public static bool CheckNamedPipeExists(string pipeName)
        {
            try
            {
                if (!Native.WaitNamedPipe(System.IO.Path.GetFullPath(string.Format(@"\\.\pipe\{0}", pipeName)), 0))
                {
                    switch (Marshal.GetLastWin32Error())
                    {
                        case 0:
                            return false;
                        case Native.ERROR_FILE_NOT_FOUND:
                            // Pipe does not exist.
                            return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Always logs the current account name. With detailed set it also logs directory data from
        /// ADUser, passing optional fields through StringOrEmpty. Any failure is logged with its
        /// message only and not thrown.
        /// </summary>
        public static void LogWindowsIdentity(bool detailed)
        {
            try
            {
                var id = WindowsIdentity.GetCurrent();
                if (id == null)
                {
                    Logger.Log("WindowsIdentity.GetCurrent() not avaliable - not in a domain?");
                    return;
                }
                else
                {
                    Logger.Log("WindowsIdentity: " + id.Name);

                    if (detailed)
                    {
                        var myUser = ADUser.Get(id);
                        Logger.Log("DomainName: " + myUser.DomainName);
                        Logger.Log("ActiveDomainType: " + myUser.ActiveDomainType.ToString());
                        Logger.Log("My username: " + StringOrEmpty(myUser.Name));
                        Logger.Log("My SID: " + myUser.SID);
                        Logger.Log("My GUID: " + StringOrEmpty(myUser.ObjectGuid));
                        Logger.Log("Immutable ID (GUID encoded in BASE64): " + StringOrEmpty(myUser.ConsistencyGuid));
                        var innerLog = myUser.InnerLog;
                        if (!string.IsNullOrEmpty(innerLog))
                        {
                            Logger.Log("Inner log: " + innerLog);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error while logging Windows identity: " + ex.Message);
            }
        }

        /// <summary>
        /// Both paths hang off the same HKLM base key; getMachineKey below picks between them.
        /// </summary>
        private static string GetHKLM_SIGNER() { return Registry.HKLM_602 + @"\Signer"; }
        private static string GetHKLM_ETOKEN() { return Registry.HKLM_602 + @"\603Signer"; }

        /// <summary>
        /// Ignoring DTDs and leaving no resolver stops a reader built with these settings from
        /// expanding inline entities or fetching external ones.
        /// </summary>
        public static XmlReaderSettings CreateXMLInjectionPreventingSettings()
        {
            //injection denial
            return new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        }

        /// <summary>
        /// Check whether provided string value is a valid name of the KSP provider
        /// </summary>
        /// <param name="providerName">Provider name to be tested</param>
        /// <returns>True if the name matches KSP, false otherwise</returns>
        public static bool IsKSPProvider(string providerName)
        {
            // Two KSP names are accepted, compared without regard to case; a null argument gives
            // false.
            return Resources.KSPProvider.Equals(providerName, StringComparison.OrdinalIgnoreCase) || Resources.KSPProviderLess.Equals(providerName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Check whether provided string value is a valid name of the CSP provider
        /// </summary>
        /// <param name="providerName">Provider name to be tested</param>
        /// <returns>True if the name matches CSP, false otherwise</returns>
        public static bool IsCSPProvider(string providerName)
        {
            return Resources.PELNODEXProvider.Equals(providerName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Check whether provided string value is a valid name either of the CSP or KSP provider
        /// </summary>
        /// <param name="providerName">Provider name to be tested</param>
        /// <returns>True if the name matches either CSP or KSP, false otherwise</returns>
        public static bool IsETokenProvider(string providerName)
        {
            return IsKSPProvider(providerName) || IsCSPProvider(providerName);
        }

        /// <summary>
        /// Creates encryption stream for encrypted password, which is transmitted together with initialization vector, for use in ETokens
        /// </summary>
        /// <param name="encData">Encrypted password</param>
        /// <param name="iv">Initialization vector</param>
        /// <returns>String joining encrypted data and iv for transport</returns>
        public static string CreateEncryptionCompoundStream(ref byte[] encData, ref byte[] iv)
        {
            // Puts the Base64 of the encrypted data first and the Base64 of the IV second, joined
            // by the password delimiter.
            return Convert.ToBase64String(encData) + GUIConstants.PWD_DELIMITER + Convert.ToBase64String(iv);
        }

        /// <summary>
        /// The long suffix .ltd.asice is always accepted. The short suffix .ltds.asice sets
        /// isInShortForm but passes only when the debug settings enable short-form URLs; for
        /// example doc.LTDS.ASICE with that setting off gives false with isInShortForm true.
        /// </summary>
        public static bool CheckUrlEnding_LTD(string url, out bool isInShortForm)
        {
            isInShortForm = false;

            if (!string.IsNullOrWhiteSpace(url))
            {
                if (url.EndsWith(".ltd.asice", StringComparison.OrdinalIgnoreCase))
                    return true;

                if (url.EndsWith(".ltds.asice", StringComparison.OrdinalIgnoreCase))
                {
                    isInShortForm = true;
                    return Common.RegSettings?.Debug != null && Common.RegSettings.Debug.UrlShortFormEnabled;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as CheckUrlEnding_LTD, with .ltde.asice as the long suffix and .ltdes.asice as
        /// the short one.
        /// </summary>
        public static bool CheckUrlEnding_QWS(string url, out bool isInShortForm)
        {
            isInShortForm = false;

            if (!string.IsNullOrWhiteSpace(url))
            {
                if (url.EndsWith(".ltde.asice", StringComparison.OrdinalIgnoreCase))
                    return true;

                if (url.EndsWith(".ltdes.asice", StringComparison.OrdinalIgnoreCase))
                {
                    isInShortForm = true;
                    return Common.RegSettings?.Debug != null && Common.RegSettings.Debug.UrlShortFormEnabled;
                }
            }
            return false;
        }

        #region eToken

        /// <summary>
        /// Checks the eToken application in three steps: it must be installed, it is started if not
        /// running, and then it gets an import request. Returns the result for each exit path; a
        /// start failure shows an error dialog first.
        /// </summary>
        public static OpenETokenResult OpenEToken(IWin32Window parent)
        {
            if (!Common.eTokenStatus.Installed)
            {
                Logger.Log(@"Util.OpenEToken: error: eToken is not installed");
                return OpenETokenResult.NotInstalled;
            }

            if (!Common.eTokenStatus.Running)
            {
                try
                {
                    if (!StartEToken(noLog: false, noHideWindow: false))
                    {
                        DialogResult result = ShowMessage(parent, Resources.Error_StartEToken, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return OpenETokenResult.NotStarted;
                    }
                }
                catch (Exception e)
                {
                    DialogResult result = new DetailedMessage(Resources.Error_StartEToken, Resources.Error, e.ToString()).ShowDialog(parent);
                    return OpenETokenResult.Failure; 
                }
            }
            
            // Each attempt uses a new pipe client; after a failure the user may retry or cancel,
            // and only Cancel or success leaves the loop.
            while (true)
            {
                try
                {
                    eTokenCommunicationPipeClient eTokenClient = new eTokenCommunicationPipeClient();
                    eTokenClient.SendImportCommand();
                    eTokenClient.Close();
                    return OpenETokenResult.OpenRequested;
                }
                catch (Exception ex)
                {
                    Logger.Log("Util.OpenEToken: error: " + ex.ToString());
                    var msgResult = ShowMessage(parent, string.Format(Resources.Error_OpenKeychain_Import, ex.Message), Resources.Error, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                    if (msgResult == DialogResult.Cancel)
                        return OpenETokenResult.Failure;
                }
            }

        }

        #endregion

        #region Registry & callers

        /// <summary>
        /// The eToken caller maps to the eToken keys; any other calling app maps to the signer
        /// keys, for both the machine and the user hive.
        /// </summary>
        public static string GetHKLMKeyFor(eCallingApp app)
        {
            return app == eCallingApp.eToken ? Constants.Registry.Keys.Machine.ETOKEN : Constants.Registry.Keys.Machine.SIGNER;
        }
        public static string GetHKCUKeyFor(eCallingApp app)
        {
            return app == eCallingApp.eToken ? Constants.Registry.Keys.User.ETOKEN : Constants.Registry.Keys.User.SIGNER;
        }

        public static string GetCallerHKLM()
        {
            return GetHKLMKeyFor(GetCallingApp());
        }
        public static string GetCallerHKCU()
        {
            return GetHKCUKeyFor(GetCallingApp());
        }

        #endregion

        #region Measurement conversions

        //cm = inches * 2.54
        public static double DotsToInches(double dots)
        {
            // The factor is about 1/72, so 72 dots make one inch; 72 dots convert to about 2.54
            // cm.
            return dots * 0.013888888;
        }

        public static double InchesToCMs(double inches)
        {
            return inches * 2.54;
        }

        public static double DotsToCMs(double dots)
        {
            double inches = DotsToInches(dots);

            return InchesToCMs(inches);
        }

        #endregion

        /// <summary>
        /// Compares this assembly's file version with minimumVersion through CompareVersions;
        /// FirstNewer or Equal give true. Any error, including an unreadable version, gives false,
        /// and the result is logged on exit.
        /// </summary>
        public static bool IsMyVersionAtLeast(String minimumVersion)
        {
            Logger.Log("Util.IsMyVersionAtLeast(" + minimumVersion + ")");
            Logger.Indent(1);
            bool result = false;
            try
            {
                string myver = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
                Logger.Log("myver = " + myver);
                Util.CompareVersionsResult res = Util.CompareVersions(myver, minimumVersion);
                result = (res == Util.CompareVersionsResult.FirstNewer) || (res == Util.CompareVersionsResult.Equal);
            }
            catch (Exception ex)
            {
                Logger.Log(String.Format("Util.IsMyVersionAtLeast: error: {0}", ex));
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(String.Format("Util.IsMyVersionAtLeast ({0})", result));
            }
            return result;
        }

        #region ZZ
        /// <summary>
        /// Picks the eToken HKLM path only for the eToken caller and the signer path for all
        /// others, built from the HKLM_602 base rather than the Constants keys above.
        /// </summary>
        private static string getMachineKey()
        {
            return GetCallingApp() != eCallingApp.eToken ? GetHKLM_SIGNER() : GetHKLM_ETOKEN();
        }

        #endregion
    }
}
