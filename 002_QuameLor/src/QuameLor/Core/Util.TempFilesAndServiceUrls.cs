// Members of Util that only the older copy (005_QuameLorCore/src/Util*.cs, left out of the build)
// has and that callers use, joined into 002's Util.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using Dalvavia.ADIdentity;

namespace QuameLor.Core
{
    public partial class Util
    {
        // Fields that the joined members use (the older copy names them without declaring them).
        /// <summary>Application data folder found by GetApplicationDataFolder.</summary>
        private static string cachedApplicationDataFolder;
        /// <summary>eToken executable path found by GetETokenLocation.</summary>
        private static string cachedETokenLocation;
        /// <summary>Number of the last message box logged by LogMessageStart.</summary>
        private static int lastMessageId;
        /// <summary>Handler that may take over ShowMessage (returns true when it did).</summary>
        private static ShowMessageHandler showMessageHandler;
        /// <summary>Timestamp of this signer session, made once by GetTempFileTimestamp.</summary>
        private static string sessionTimestamp;
        /// <summary>Whether GetTempFolder adds the application's own subfolder to the temp path.</summary>
        public static bool UseTempFolderSignerPart = true;
        /// <summary>Whether that subfolder is per session (with a timestamp).</summary>
        public static bool UseTempFolderTimestamp = true;
        /// <summary>Folder name of the per-user copy of installed data.</summary>
        public static readonly string INSTALL_PATH_USER = Common.APP_NAME_SHORT;

        public static string ChangeExtension(string fileName, string newExtension)
        {
            string extension = "";
            // A null or empty extension leaves the name without any extension; a leading dot is
            // added when it is missing.
            if (!string.IsNullOrEmpty(newExtension))
            {
                extension = newExtension.StartsWith(".") ? newExtension : "." + newExtension;
            }
            return ExtractFileName(fileName, false) + extension;
        }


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
                    // The short-form ending is recognised, but it is accepted only when the debug
                    // setting enables short URLs. isInShortForm is set either way.
                    return RegistrySettings.Debug != null && RegistrySettings.Debug.UrlShortFormEnabled;
                }
            }
            return false;
        }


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
                    // Same rule as for the LTD ending: short form needs UrlShortFormEnabled in the
                    // debug settings.
                    return RegistrySettings.Debug != null && RegistrySettings.Debug.UrlShortFormEnabled;
                }
            }
            return false;
        }

        public static string ComputeFileHashHex(string file, HashAlg alg, bool useDashes = false)
        {
            CheckInitialized();
            try
            {
                return BytesToHex(ComputeFileHash(file, alg), false, false);
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: ComputeFileHashHex: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
        }


        public static string CreateErrorTitle()
        {
            return Util.CreateMsgBoxTitle(Resources.Error);
        }


        public static string CreateMsgBoxTitle(string title)
        {
            // When started from outside, the app name is put in front, e.g. a short name X and
            // "Error" give "X (Error)".
            if (Common.WasInvokedExternally())
                return String.Format("{0} ({1})", Common.APP_NAME_SHORT, title);
            else
                return title;
        }


        public static XmlReaderSettings CreateXMLInjectionPreventingSettings()
        {
            //injection denial
            return new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        }


        public static String DecryptAESToString(String base64CompoundData, Byte[] keyData, bool bRethrowException, out RetCodes errorCode)
        {
            Logger.Log("Entering Util.DecryptAESToString...", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            errorCode = RetCodes.DecryptionError;

            try
            {
                if (string.IsNullOrEmpty(base64CompoundData))
                {
                    Logger.Log("Invalid Parameter: Util.DecryptAESToString - data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }

                String[] splittedCompoundData = base64CompoundData.Split('|');
                Byte[] encryptedBytes = Convert.FromBase64String(splittedCompoundData[0]);
                Byte[] iv = splittedCompoundData.Length > 1 ? Convert.FromBase64String(splittedCompoundData[1]) : null;
                if (null == iv)
                {
                    Logger.Log("Invalid Parameter: Util.DecryptAESToString - IV cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                String plainText = null;
                using (Aes aes = Aes.Create())
                {
                    aes.Key = SHA256.Create().ComputeHash(keyData ?? System.Text.Encoding.UTF8.GetBytes("Signer AES encryption key (DO NOT CHANGE, LTSA)"));
                    aes.IV = iv;
                    ICryptoTransform cryptoDecryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                    using (MemoryStream msDecrypt = new MemoryStream(encryptedBytes))
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, cryptoDecryptor, CryptoStreamMode.Read))
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        plainText = srDecrypt.ReadToEnd();
                    }
                }
                errorCode = RetCodes.OK;
                return plainText;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: Util.DecryptAESToString: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    throw;
                }
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("Returning from Util.DecryptAESToString with errorCode of " + errorCode + "...", Logger.Verbosity.DEFAULT);
            }
        }



        /// <summary>
        /// Wrapper for File.Delete, with logging and optional rethrowing.
        /// </summary>
        public static bool Delete(string file, bool throwEx, bool log)
        {
            try
            {
                if (log)
                    Logger.Log("Removing file " + file, Logger.Verbosity.DEFAULT);

                // File.Delete does not throw for a missing file, so true does not prove the file
                // existed.
                File.Delete(file);

                return true;
            }
            catch (Exception e)
            {
                if (log) Logger.Log("Failed: " + e.Message, Logger.Verbosity.DEFAULT);
                if (throwEx)
                    throw;

                return false;
            }
        }


        public static bool DeleteTempFolder()
        {
            Logger.Log("DeleteTempFolder()", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            CheckInitialized();

            bool removed = false;
            string strTempFolder = "";

            try
            {
                strTempFolder = GetTempFolder();

                DirectoryInfo diTempFolder = new DirectoryInfo(strTempFolder);

                if (diTempFolder.Exists)
                {
                    foreach (FileInfo file in diTempFolder.EnumerateFiles())
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch (Exception e)
                        {
                            Logger.Log("Error deleting file '" + file.FullName + "': " + e.Message, Logger.Verbosity.DEFAULT);
                        }
                    }

                    // Only files are deleted, not subfolders such as the ToSign subfolder. Any
                    // leftover file or subdirectory makes Delete throw, which is caught below and
                    // reports false.
                    if (diTempFolder.GetFiles().Length == 0) // .. if empty
                    {
                        diTempFolder.Delete();
                        Logger.Log("Deleted '" + diTempFolder.FullName + "'.", Logger.Verbosity.DEFAULT);
                    }
                }

                // True also when the folder did not exist or some individual files could not be
                // deleted.
                removed = true;
            }
            catch (Exception e)
            {
                Logger.Log(string.Format("Error deleting temp folder '{0}': {1}", strTempFolder, e), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(string.Format("...removed: {0}.", removed), Logger.Verbosity.DEFAULT);

            }

            return removed;
        }


        /// <summary>
        /// Gets application data folder (%AppData%/ + short application name)
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationDataFolder()
        {
            CheckInitialized();
            // The folder path is cached and worked out again only if it was never set or the
            // directory has since disappeared.
            if (cachedApplicationDataFolder == null || !Directory.Exists(cachedApplicationDataFolder))
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + Common.APP_NAME_SHORT + Path.DirectorySeparatorChar;

                try
                {
                    if (!Directory.Exists(path))
                    {
                        DirectoryInfo dir = Directory.CreateDirectory(path);
                    }
                    // If the roaming folder cannot be created or written to, a per-user location
                    // from MoveFromInstallPathToUser is used instead.
                    if (!IsDirectoryWriteable(path))
                    {
                        path = MoveFromInstallPathToUser(Util.INSTALL_PATH_USER, null, Util.GetHomeFolder(Util.INSTALL_PATH_USER, null));
                    }
                }
                catch (Exception)
                {
                    path = MoveFromInstallPathToUser(Util.INSTALL_PATH_USER, null, Util.GetHomeFolder(Util.INSTALL_PATH_USER, null));
                }
                // A null fallback is cached as an empty string, so callers always receive a
                // non-null value.
                cachedApplicationDataFolder = path ?? string.Empty;
            }
            return cachedApplicationDataFolder;
        }

        public static string GetCallerHKCU()
        {
            return GetHKCUKeyFor(GetCallingApp());
        }


        public static string GetCallerHKLM()
        {
            return GetHKLMKeyFor(GetCallingApp());
        }


        public static string GetCoreVersion()
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            if (asm != null)
                return GetVersionString(asm.GetName().Version);
            else return null;
        }


        public static string GetDefaultPDFServiceUrl()
        {
            if (RegistrySettings.Debug != null)
            {
                // Unlike the TSA lookup, the debug address is returned as is and LTDDisabled is
                // not checked.
                if (!string.IsNullOrEmpty(RegistrySettings.Debug.PDFA_Url))
                {
                    Logger.DebugLog("Using PDF service URL from debug settings: " + RegistrySettings.Debug.PDFA_Url);
                    return RegistrySettings.Debug.PDFA_Url;
                }
            }
            if (RegistrySettings.Loaded)
            {
                if (RegistrySettings.IsDebugPre())
                {
                    return Constants.URL.PdfaPreServiceUrl;
                }
                if (RegistrySettings.IsDebugDev())
                {
                    return Constants.URL.PdfaDev2ServiceUrl;
                }
                else if (RegistrySettings.IsDebugTest())
                {
                    return Constants.URL.PdfaTestServiceUrl;
                }
            }

            return Constants.URL.PdfaServiceUrl;
        }


        public static string GetDefaultQWSUrl()
        {
            if (RegistrySettings.Debug != null)
            {
                if (!string.IsNullOrEmpty(RegistrySettings.Debug.QWS_Url))
                {
                    Logger.DebugLog("Using QWS URL from debug settings: " + RegistrySettings.Debug.QWS_Url);
                    return RegistrySettings.Debug.QWS_Url;
                }
            }
            if (RegistrySettings.Loaded)
            {
                if (RegistrySettings.IsDebugPre())
                {
                    return Constants.URL.QwsPreServiceUrl;
                }
                if (RegistrySettings.IsDebugDev())
                {
                    return Constants.URL.QwsDev2ServiceUrl;
                }
                if (RegistrySettings.IsDebugTest())
                {
                    return Constants.URL.QwsTestServiceUrl;
                }
            }

            return Constants.URL.QwsServiceUrl;
        }


        public static string GetDefaultTSAURL()
        {
            if (RegistrySettings.Debug != null)
            {
                // The debug PDF address is used only while LTD is enabled; otherwise the
                // environment checks below decide.
                if (!string.IsNullOrEmpty(RegistrySettings.Debug.PDFA_Url) && !RegistrySettings.LTDDisabled)
                {
                    return TranslateWSToTSA(RegistrySettings.Debug.PDFA_Url);
                }
                // Pre wins over dev, and dev over test, when more than one debug mode is set.
                if (RegistrySettings.IsDebugPre())
                {
                    return TranslateWSToTSA(Constants.URL.PdfaPreServiceUrl);
                }
                else if (RegistrySettings.IsDebugDev())
                {
                    return TranslateWSToTSA(Constants.URL.PdfaDev2ServiceUrl);
                }
                else if (RegistrySettings.IsDebugTest())
                {
                    return TranslateWSToTSA(Constants.URL.PdfaTestServiceUrl);
                }
            }

            return TranslateWSToTSA(Constants.URL.PdfaServiceUrl);
        }


		public static DocTypeGeneral GetDocType_General(string filename)
		{
			DocTypeGeneral result = DocTypeGeneral.OTHER;
			// The extension is lowered first, so ".PDF" and ".pdf" are both treated as PDF.
			// Unknown or missing extensions give OTHER.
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


        public static string GetETokenLocation()
        {
            CheckInitialized();
            // The registry install directory is consulted only while no location is set yet, and
            // then the result is kept for later calls.
            if (string.IsNullOrEmpty(cachedETokenLocation))
            {
                string eTokenDir = RegistrySettings.GetETokenInstallDir();
                if (!string.IsNullOrEmpty(eTokenDir))
                {
                    Logger.Log("Got eToken install dir from registry: " + eTokenDir + "; attaching executable name...");
                    cachedETokenLocation = Path.Combine(eTokenDir, Constants.FILE.ETOKEN_EXE);
                }
                else
                {
                    Logger.Log("Cannot find eToken install dir in registry; using eToken location from settings...");
                }
            }

            if (!string.IsNullOrEmpty(cachedETokenLocation))
            {
                FileInfo info = new FileInfo(cachedETokenLocation);
                // A configured path whose file is missing yields null, but the stored path is kept
                // and checked again next time.
                if (!info.Exists)
                {
                    return null;
                }
                return info.FullName;
            }

            return null;
        }

        public static string GetHKCUKeyFor(eCallingApp app)
        {
            return app == eCallingApp.eToken ? Constants.Registry.Keys.User.ETOKEN : Constants.Registry.Keys.User.SIGNER;
        }




        public static string GetHKLMKeyFor(eCallingApp app)
        {
            return app == eCallingApp.eToken ? Constants.Registry.Keys.Machine.ETOKEN : Constants.Registry.Keys.Machine.SIGNER;
        }

		//may return null if version is too low or file could not be loaded
		public static byte[] GetKeyForVersion(int v)
		{
			Logger.Log("Util.GetKeyForVersion("+v+")");
			Logger.Indent(1);
			try
			{
				// Versions below 2 have no key and return null rather than throwing.
				if (v < 2)
				{
					Logger.Log(String.Format("GetKeyForVersion: v < 2: {0}", v));
					return null;
				}
				int keyLength = 128;
				byte[] result = null;
				
				Assembly assembly = Assembly.GetExecutingAssembly();
                Logger.DebugLog("keysfilename:" + "QuameLor.Core.Properties.Resources.keysfilename");

                using (System.IO.Stream keysStream =  Assembly.GetExecutingAssembly().GetManifestResourceStream("QuameLor.Core.Properties.Resources.keysfilename"))
				{
					// Keys are 128-byte windows starting at offset v - 1, so the highest accepted
					// v still leaves a full key before the end of the resource.
					if (v > keysStream.Length - keyLength ) //beware the minus
					{
						Logger.Log(String.Format("GetKeyForVersion: v is too high: {0}", v));
						return null;
					}
                    Logger.DebugLog(String.Format("reading key of length {0} from position {1}", keyLength, v - 1));
                    // Version 2 starts reading at byte 1 and version 3 at byte 2, so the keys for
                    // neighbouring versions share 127 bytes.
                    keysStream.Seek(v - 1, SeekOrigin.Begin);

					int readCount;
					int totalRead = 0;
					result = new byte[keyLength];
					// Stream.Read may return fewer bytes than asked for, so reading continues
					// until all 128 bytes are in the buffer.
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
				// Any exception is logged and turned into null, so callers only have to handle
				// null.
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


        //..for debug-logging purposes..
        public static int GetParentProcessPid(int procId)
        {
            CheckInitialized();
            Stopwatch sw = new Stopwatch();

            int parentPid = -1;

            try
            {

                Logger.Log("Getting parent process for " + procId + "...", Logger.Verbosity.DEFAULT);


                IntPtr snapshotHandle = IntPtr.Zero; //..should hopefully be init by the call below..
                IntPtr invalidHandleValue = new IntPtr(-1);

                sw.Start();
                // The process id argument is ignored by TH32CS_SNAPPROCESS, and the snapshot lists
                // all processes.
                snapshotHandle = Native.CreateToolhelp32Snapshot(Native.TH32CS_SNAPPROCESS, (uint)(procId));


                if (!snapshotHandle.Equals(invalidHandleValue))
                {
                    Native.PROCESSENTRY32 procEntry = new Native.PROCESSENTRY32() { dwSize = (uint)Marshal.SizeOf(typeof(Native.PROCESSENTRY32)) };

                    if (Native.Process32First(snapshotHandle, ref procEntry))
                    {
                        do
                        {
                            if (procId == procEntry.th32ProcessID)
                            {
                                // GetProcessById throws if the parent has already exited. The
                                // catch below then leaves parentPid at -1.
                                Process parentProcess = Process.GetProcessById((int)(procEntry.th32ParentProcessID));
                                break;
                            }
                        }

                        while (Native.Process32Next(snapshotHandle, ref procEntry));

                        // When the loop ends without a match, procEntry holds the last enumerated
                        // process, so this value is that process's parent rather than -1.
                        parentPid = (int)(procEntry.th32ParentProcessID);
                    }
                    else
                    {
                        Logger.Log("ERROR Process32First failed: " + Native.GetLastError(), Logger.Verbosity.DEFAULT);
                    }

                    bool ok = Native.CloseHandle(snapshotHandle);
                }
            }
            catch (Exception e)
            {
                Logger.Log("Error finding parent process: " + e.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                sw.Stop();
                Logger.Log(string.Format("result: {0}, took = {1} ms", parentPid, sw.ElapsedMilliseconds), Logger.Verbosity.DEFAULT);
            }

            return parentPid;
        }


        public static WebProxy GetSystemProxy(string forUrl)
        {
            Logger.Indent();
            try
            {
                var proxyUri = GetSystemProxyUri(forUrl);
                if (proxyUri == null)
                {
                    Logger.Log("System proxy not found.", Logger.Verbosity.DEFAULT);
                    return null;
                }

                Logger.Log("System proxy: " + proxyUri.Host + ":" + proxyUri.Port, Logger.Verbosity.DEFAULT);
                return new WebProxy(proxyUri);
            }
            finally
            {
                Logger.Unindent();
            }
        }


        public static Uri GetSystemProxyUri(string forUrl)
        {
            if (string.IsNullOrEmpty(forUrl))
            {
                return null;
            }
            var uri = new Uri(forUrl);
            var proxyUri = WebRequest.DefaultWebProxy.GetProxy(uri);
            if (proxyUri == null
                || proxyUri.Host.Equals(uri.Host))
            {
                Logger.Log("System proxy equals to uri, so no system proxy.", Logger.Verbosity.DEFAULT);
                return null;
            }
            return proxyUri;
        }


        public static string GetTempFile(string desiredNameWithoutExtension = null, string desiredExtension = null, bool requestDeletionOnExit = false)
        {
            CheckInitialized();

            string folderPath = GetTempFolder();

            string name = string.IsNullOrWhiteSpace(desiredNameWithoutExtension) ? Path.GetRandomFileName() : desiredNameWithoutExtension;
            // Starts at -1 so the first pre-increment yields 0, which means the bare name with no
            // number suffix.
            int suffixNumber = -1;
            string candidate;
            string extension = StringOrDefault(desiredExtension, "tmp", EInputStringEmptiness.NullOrWhiteSpace);
            if (!extension.StartsWith(".")) extension = "." + extension;

            // Appends 1, 2, 3... to the name until no file exists there, so "doc.tmp" then
            // "doc1.tmp", "doc2.tmp". Only existence is checked and nothing is created, so another
            // caller can still claim the same name before this one writes it.
            do
                candidate = folderPath
                            + name
                            + ((suffixNumber += 1) == 0 ? "" : suffixNumber.ToString())
                            + extension;
            while (File.Exists(candidate));

            if (requestDeletionOnExit)
                Common.RequestFileDeletionOnExit(candidate);

            return candidate;
        }

        public static string GetTempFile_Backup(bool log = true)
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string name = Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".backup";

            if (log) Logger.Log("TempFile_Backup: '" + folderPath + name + "'...", Logger.Verbosity.DEFAULT);

            return folderPath + name;
        }


        public static string GetTempFile_Display(bool log = true, string extension = "pdf")
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string filePath = folderPath + Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".display";
            if (!"tosign".Equals(extension, StringComparison.OrdinalIgnoreCase) && !"tosigndata".Equals(extension, StringComparison.OrdinalIgnoreCase))
            {
                filePath = Path.ChangeExtension(filePath, extension);
            }

            if (log) Logger.Log("TempFile_Display: '" + filePath + "'...", Logger.Verbosity.DEFAULT);

            return filePath;
        }


        public static string GetTempFile_RemoveSignatures(bool log = true)
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string name = Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".remove";

            if (log) Logger.Log("TempFile_ToRemove: '" + folderPath + name + "'...", Logger.Verbosity.DEFAULT);

            return folderPath + name;
        }


        public static string GetTempFile_Save(bool log = true)
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string name = Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".save";

            if (log) Logger.Log("TempFile_ToSave: '" + folderPath + name + "'...", Logger.Verbosity.DEFAULT);

            return folderPath + name;
        }


        public static string GetTempFile_Signed(bool log = true, string extension = "pdf")
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string filePath = folderPath + Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".signed";
            if (!"tosign".Equals(extension, StringComparison.OrdinalIgnoreCase) && !"tosigndata".Equals(extension, StringComparison.OrdinalIgnoreCase))
            {
                filePath = Path.ChangeExtension(filePath, extension);
            }

            if (log) Logger.Log("TempFile_Signed: '" + filePath + "'...", Logger.Verbosity.DEFAULT);

            return filePath;
        }


        public static string GetTempFile_ToFix(bool log = true)
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string name = Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".tofix";

            if (log) Logger.Log("TempFile_ToFix: '" + folderPath + name + "'...", Logger.Verbosity.DEFAULT);

            return folderPath + name;
        }


        public static string GetTempFile_ToSign(bool bCreate = false, bool log = true, string subFolder = null, string extension = "pdf")
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            if (!string.IsNullOrWhiteSpace(subFolder))
            {
                string innerFolderPath = Path.Combine(folderPath, subFolder);
                if (!Directory.Exists(innerFolderPath))
                {
                    if (log) Logger.Log("Creating folder " + subFolder + " for ToSign files...", Logger.Verbosity.DEFAULT);
                    try
                    {
                        DirectoryInfo diinfo = Directory.CreateDirectory(innerFolderPath);
                        // folderPath switches to the subfolder only after creation succeeds. On
                        // failure the file goes into the root temp folder instead.
                        folderPath = innerFolderPath;
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error while creating ToSign subfolder " + innerFolderPath + ": " + e.Message, Logger.Verbosity.DEFAULT);
                        Logger.Log("Will use the root signer temp folder for ToSign instead..", Logger.Verbosity.DEFAULT);
                    }
                }
                else
                    folderPath = innerFolderPath;

                // The trailing backslash is required because file names below are appended by
                // plain string concatenation, not Path.Combine.
                if (!folderPath.EndsWith("\\"))
                    folderPath += "\\";
            }

            // Every ToSign, Signed, Display, Save, Backup, ToFix and Remove name is APP_NAME_SHORT
            // plus the session timestamp, so each kind has exactly one path per session and
            // repeated calls return the same file.
            string filePath = folderPath + Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".tosign";

            // "tosign" and "tosigndata" keep the ".tosign" suffix. Any other value, including the
            // default "pdf", replaces it, so "...\\X123.tosign" becomes "...\\X123.pdf".
            if (!"tosign".Equals(extension, StringComparison.OrdinalIgnoreCase) && !"tosigndata".Equals(extension, StringComparison.OrdinalIgnoreCase))
            {
                filePath = Path.ChangeExtension(filePath, extension);
            }

            try
            {
                if (bCreate)
                {
                    if (!File.Exists(filePath))
                    {
                        using (FileStream fs = File.Create(filePath, 1, FileOptions.None))
                        {
                        }
                    }
                }
            }
            catch (Exception)
            { }

            if (log) Logger.Log("TempFile_ToSign: '" + filePath + "'", Logger.Verbosity.DEFAULT);

            return filePath;
        }


        /// <summary>
        /// Return full path of the folder where temporary files are will be located..
        /// </summary>
        public static string GetTempFolder(bool log = true)
        {
            // Every temp-path helper calls CheckInitialized first, so none of them can be used
            // before the class is set up.
            CheckInitialized();

            String strTempFolder = null;

            try
            {
                if (Common.StartedFromIEProtectedMode)
                {
                    //
                    // We can't save files in the regular temp folder, so resort to the alternate provided by IE-specific API.

                    strTempFolder = Util.IE_GetLocalLowFolder();

                    if (string.IsNullOrEmpty(strTempFolder))
                        strTempFolder = Path.GetTempPath();
                }
                else
                    strTempFolder = Path.GetTempPath();

                if (UseTempFolderSignerPart)
                {
                    // With the timestamp, each session gets its own "signer<timestamp>" folder
                    // under APP_NAME_SHORT, so DeleteTempFolder then removes only this session's
                    // files.
                    if (UseTempFolderTimestamp) strTempFolder = Path.Combine(strTempFolder, Common.APP_NAME_SHORT, "signer" + GetTempFileTimestamp());
                    else strTempFolder = Path.Combine(strTempFolder, Common.APP_NAME_SHORT);
                }

                try
                {
                    // CreateDirectory also normalizes to a full path and does nothing if the
                    // folder already exists.
                    strTempFolder = Directory.CreateDirectory(strTempFolder).FullName; //..folder might not exists, so make sure it does.
                }
                catch (Exception e)
                {
                    Logger.DebugLog("Error building temp folder path: " + e.Message);
                }

                // Callers concatenate file names directly onto this value, so it must end with a
                // backslash or be empty. If empty, names become relative to the current directory.
                if (strTempFolder == null) strTempFolder = "";
                else if (!strTempFolder.EndsWith("\\")) strTempFolder += "\\";
            }
            catch (Exception e)
            {
                Logger.Log("Error getting executed directory: " + e.ToString(), Logger.Verbosity.DEFAULT);
                strTempFolder = "";
            }

            if (log) Logger.DebugLog("Temp folder: " + strTempFolder);

            return strTempFolder;    
        }


        public static string GetVersionString(Version version)
        {
            if (version == null) return null;

            return version.Major + "." + version.Minor + "." + version.Build + "." +
                (version.Revision >= 1000 ? "" : "-") + version.Revision;
        }

		
		
		public static string HideXmlAttributeValue(string xmlString, string attributeName)
		{
			int offset = 0; //starting position in the xmlString
			int indexOfNodeAttribName;
			char quote;
			string nodeAttributeNameToStart = String.Format("<{0}=", attributeName);
			string attributeNameWithClosingQuote = nodeAttributeNameToStart + "*****";
			string result = xmlString;
			
			// Turns <name="secret" into <name=*****, removing the quotes along with the value.
			do {
				indexOfNodeAttribName = result.IndexOf(nodeAttributeNameToStart, offset);
				if (indexOfNodeAttribName > 0) //not found or at the first character of xmlString
				{	
					// The character right after '=' is taken as the quote, so single and double
					// quotes are both handled.
					quote = result[indexOfNodeAttribName + nodeAttributeNameToStart.Length];
					int nextClosingQuote = result.IndexOf(quote, indexOfNodeAttribName + nodeAttributeNameToStart.Length + 1);
					// An empty value ("") has nothing to hide and is left as it is.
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


		public static string HideXmlNodeValue(string xmlString, string nodeName)
		{
			string result = xmlString;
			string startTag = String.Format("<{0}>", nodeName);
			string endTag = String.Format("</{0}>", nodeName);
			string tagGap = startTag + "*****" + endTag;
			int offset = 0;
			int startIndex;
			do
			{
				startIndex = result.IndexOf(startTag, offset);
				// A match at index 0 is not masked, because the loop treats 0 the same as "not
				// found".
				if (startIndex > 0)
				{
					int endIndex = result.IndexOf(endTag, startIndex);
					// The text between the tags is replaced with five asterisks, keeping the tags
					// so the log still shows which element was there.
					result = result.Substring(0, startIndex) + tagGap + result.Substring(endIndex + endTag.Length);
					// Scanning resumes just past the start of the masked element, so each
					// replacement is made only once.
					offset = startIndex + endTag.Length;
				}
			} while (startIndex > 0);	
						
			return result;
		}

        public static DialogResult InvokeDetailedMessage(IWin32Window owner, string text, string title, string details,
            DetailedMessage.DMButtons buttons, MessageBoxIcon icon, bool showDetails = false)
        {
            if (owner is Form && ((Form)owner).InvokeRequired)
            {
                return (DialogResult)((Form)owner).Invoke(((dShowDetailedMessage)ShowDetailedMessage), owner, text, title, details, buttons, icon, showDetails);
            }
            else
            {
                return ShowDetailedMessage(owner, text, title, details, buttons, icon, showDetails);
            }
        }

        public static DialogResult InvokeDetailedMessage(IWin32Window owner, DetailedMessage detailedMessage, bool showDetails = false)
        {
            if (owner is Form && ((Form)owner).InvokeRequired)
            {
                return (DialogResult)((Form)owner).Invoke(((dShowDetailedMessage_2)ShowDetailedMessage), owner, detailedMessage, showDetails);
            }
            else
            {
                return ShowDetailedMessage(owner, detailedMessage, showDetails);
            }
        }

        public static DialogResult InvokeMessageBox(IWin32Window owner, string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (owner is Form && ((Form)owner).InvokeRequired)
            {
                return (DialogResult)((Form)owner).Invoke(((dShowMessage)ShowMessage), owner, text, title, buttons, icon, false);
            }
            else
            {
                return ShowMessage(owner, text, title, buttons, icon, false);
            }
        }


        public static bool IsAzureActiveDomainUser(SecurityIdentifier sid)
        {
            // A null SID or SID value counts as not Azure AD.
            return sid?.Value != null && sid.Value.StartsWith(GUIConstants.AZUREAD_USER_SID_PREFIX);
        }



        /// <summary>
        /// Simplistic detection if client was started from the certification authority, e.g.
        /// if an IHE folder/path was passed as an argument. 
        /// </summary>
        public static bool IsCUS(string[] args)
        {
            CheckInitialized();
            if (args == null || args.Length < 1) return false;

            // Only the first argument is inspected, using a culture-sensitive, case-sensitive
            // prefix match on the UNC-style prefix.
            // A link of the program's custom URL scheme (call-signer:...), which the browser hands
            // over as the first argument, is one too.
            return args[0].StartsWith(@"\\IHE") || args[0].StartsWith(@"\\CIP")
                || args[0].StartsWith(Constants.SCHEME_CALL_SIGNER + ":", StringComparison.OrdinalIgnoreCase);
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
        /// Check whether provided string value is a valid name of the KSP provider
        /// </summary>
        /// <param name="providerName">Provider name to be tested</param>
        /// <returns>True if the name matches KSP, false otherwise</returns>
        public static bool IsKSPProvider(string providerName)
        {
            return Resources.KSPProvider.Equals(providerName, StringComparison.OrdinalIgnoreCase) || Resources.KSPProviderLess.Equals(providerName, StringComparison.OrdinalIgnoreCase);
        }


		public static bool IsLegacyOffice(string filename)
		{
			string extension = ExtractExtension(filename).ToLower();
			return (extension.Equals(GUIConstants.doc)) || (extension.Equals(GUIConstants.xls)) || (extension.Equals(GUIConstants.ppt));
		}


        public static bool IsOS64Bit()
        {
            // A 64-bit process implies a 64-bit OS. A 32-bit process has to ask whether it runs
            // under WOW64.
            if (IntPtr.Size == 8)
                return true;
            if (IntPtr.Size == 4)
                return Is32BitProcessOn64BitProcessor();
            else
                return false;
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
        /// Check whether provided string value is a valid name of the CSP provider
        /// </summary>
        /// <param name="providerName">Provider name to be tested</param>
        /// <returns>True if the name matches CSP, false otherwise</returns>
        public static bool IsCSPProvider(string providerName)
        {
            return Resources.PELNODEXProvider.Equals(providerName, StringComparison.OrdinalIgnoreCase);
        }


        public static bool IsProviderException_Cancelled(System.Exception ex)
        {
            return false;
        }


        public static bool IsProviderException_WrongPIN(System.Exception ex)
        {
            return false;
        }



		public static void LogInnerException(Exception ex)
		{
			// Only the inner exception is logged. Without one, nothing is written and the indent
			// level stays unchanged.
			if (ex.InnerException == null)
				return;
			Logger.Indent(1);
			Logger.Log("\nInnerException: " + ex.InnerException.ToString());
			// The HTTP details are taken from the outer exception, not from the inner one.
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


        public static void LogMessageResult(int msgId, DialogResult dr)
        {
            Logger.Log(string.Format("Message {0} result: {1}", msgId, dr));
        }


        public static int LogMessageStart(string text, string caption, string buttons)
        {
            // The running number ties the logged start of a message to its logged result.
            int msgId = ++lastMessageId;
            Logger.Log(string.Format("Message {0} text: {1} caption: {2} buttons: {3}", msgId,
                Ellipsize(text.Replace("\n", Constants.TextSymbols.GENERATED_NEWLINE_SHORT).Replace("\r", Constants.TextSymbols.GENERATED_NEWLINE_SHORT), 100, 1), caption, buttons));
            return msgId;
        }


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
                        var adUser = ADUser.Get(id);
                        Logger.Log("DomainName: " + adUser.DomainName);
                        Logger.Log("ActiveDomainType: " + adUser.ActiveDomainType.ToString());
                        Logger.Log("My username: " + StringOrEmpty(adUser.Name));
                        Logger.Log("My SID: " + adUser.SID);
                        Logger.Log("My GUID: " + StringOrEmpty(adUser.ObjectGuid));
                        Logger.Log("Immutable ID (GUID encoded in BASE64): " + StringOrEmpty(adUser.ConsistencyGuid));
                        var innerLog = adUser.InnerLog;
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


        // File moving helper (since we can't master File.Copy/File.Move etc. to behave decently) ...
        public static bool Move( string srcFile, string destFile, MoveOptions options)
        {
            Logger.Log(string.Format("Move(src='{0}',dst='{1}',options={2}) ...", srcFile, destFile, options), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            try
            {
                // Returning false here leaves the source in place, and the newer destination stays
                // untouched.
                if ((options & MoveOptions.KeepNewerFiles) != 0) //..parameter flag set and..
                {
                    if (File.Exists(destFile)) //..destination file exists...
                    {
                        DateTime destWriteTime = File.GetLastWriteTimeUtc(destFile);

                        if (destWriteTime.CompareTo(File.GetLastWriteTimeUtc(srcFile)) > 0) //..destination file is NEWER than source file..
                        {
                            Logger.Log("keeping newer target file '" + destFile + "'...", Logger.Verbosity.DEFAULT);
                            return false;
                        }
                    }
                }


                // Overwrite is the default and is disabled only by FailIfTargetExists.
                bool overwrite = (options & MoveOptions.FailIfTargetExists) == 0; //..setting flag removes copy-overwrite..

                bool setHiddenAtEnd = false;

                // File.Copy cannot overwrite a hidden destination, so Hidden is cleared first and
                // restored after the copy. Errors are ignored, including when the destination does
                // not exist.
                if (overwrite) //..we are gonna overwrite ALLWAYS so...
                {
                    try
                    {
                        //..end we are copying..but destination file exists and has a hidden attribute...
                        FileAttributes destAttributes = File.GetAttributes(destFile);
                        if ((destAttributes & FileAttributes.Hidden) != 0)
                        {
                            Logger.Log("hidden attribute detected..removing temporarily..", Logger.Verbosity.DEFAULT);
                            File.SetAttributes(destFile, destAttributes & ~(FileAttributes.Hidden));

                            if ((File.GetAttributes(destFile) & FileAttributes.Hidden) == 0)
                            {
                                Logger.Log("Hidden attribute removed.", Logger.Verbosity.DEFAULT);
                                setHiddenAtEnd = true;
                            }
                            else
                            {
                                Logger.Log("Hidden attribute remove FAIL.", Logger.Verbosity.DEFAULT);
                            }
                        }
                    }
                    catch (Exception)
                    { }
                }

                //
                // Previous experience (at least with the Windows XP) has shown that the Move is not atomic
                // and operation fails when the destination file already exists.
                //
                // Also with MoveFile, source attributes are NOT preserved!
                //

                File.Copy(srcFile, destFile, overwrite);
                // Hidden is restored only if this call was the one that removed it.
                if (setHiddenAtEnd)
                {
                    Logger.Log("Restoring hidden attribute...", Logger.Verbosity.DEFAULT);
                    try
                    {
                        File.SetAttributes(destFile, File.GetAttributes(destFile) | FileAttributes.Hidden);
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error setting attribute 'hidden' to file '" + destFile + "': " + e.Message, Logger.Verbosity.DEFAULT);
                    }
                }

                // Copy then delete stands in for a move. If the delete fails, the copy remains at
                // the destination while the source also remains.
                try
                {
                    FileAttributes srcAttributes = File.GetAttributes(srcFile);
                    // A read-only source cannot be deleted, so the flag is cleared before
                    // deleting.
                    if ((srcAttributes & FileAttributes.ReadOnly) != 0) //..remove READ-ONLY attribute..
                    {
                        Logger.Log("Removing READ-ONLY attribute from file '" + srcFile + "' to be able to delete it ...", Logger.Verbosity.DEFAULT);
                        File.SetAttributes(srcFile, srcAttributes & ~(FileAttributes.ReadOnly));
                    }

                    File.Delete(srcFile);
                }
                catch (Exception) //..delete failed..
                {
                    // A throw here escapes to the outer catch, where RethrowException decides
                    // whether it propagates.
                    if ((options & MoveOptions.FailIfCannotDelete) != 0) //flag set..
                        throw; //..we should throw exc..

                    Logger.Log("FAILED to delete source file '" + srcFile + "' after copy.", Logger.Verbosity.DEFAULT);
                    return false; //..otherwise return false.. 
                }


                return true; //..all good..
            }
            catch (Exception e)
            {
                // Any failure earlier, including the copy, ends up here. Without RethrowException
                // the method only reports false.
                if ((options & MoveOptions.RethrowException) != 0) //..if the flag is set..
                    throw; //..rethrow..

                //..otherwise report 'not moved'..
                Logger.Log(string.Format("Failed to move '{0}' (attr {1}) to '{2}' (attr {3}), error:\n{4}",
                    srcFile, GetAttributesForLog(srcFile), destFile, GetAttributesForLog(destFile), e), Logger.Verbosity.DEFAULT);
                return false;
            }
            finally
            {
                Logger.Unindent(1);
            }
        }


        public static string ReadStringFile(string path, int maxRead = 4096, bool rethrow = false)
        {
            string result = null;

            Logger.Log("Entering: Util.ReadStringFile of path:[" + path + "], maxRead:[" + maxRead + "], rethrow:[" + rethrow + "]", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                using (var fsSource = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    Logger.Log("File opened for reading", Logger.Verbosity.DEFAULT);
                    using (StreamReader sr = new StreamReader(fsSource))
                    {
                        char[] buffer = new char[2048];
                        StringBuilder sb = new StringBuilder();
                        int bytesRead;
                        int totalRead = 0;
                        while (totalRead < maxRead &&
                            (bytesRead = sr.Read(buffer, 0, Math.Min((maxRead - totalRead), 2048))) > 0)
                        {
                            sb.Append(buffer, 0, bytesRead);
                            totalRead += bytesRead;
                        }
                        result = sb.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                if (rethrow)
                {
                    throw;
                }
                else
                {
                    Logger.Log("Exception: Util.ReadStringFile: " + ex.Message, Logger.Verbosity.DEFAULT);
                }
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("Exit: Util.ReadStringFile", Logger.Verbosity.DEFAULT);
            }

            return result;
        }


        public static SpecialMode ResolveSpecialMode(String value)
        {
            CheckInitialized();
            // Empty or unknown values both yield NONE, and only unknown values are logged.
            if (string.IsNullOrEmpty(value))
            {
                return SpecialMode.NONE;
            }
            else if (value.EqualsIgnoreCase("Quamelix"))
            {
                return SpecialMode.QUAMELIX;
            }
            else if (value.EqualsIgnoreCase("CTU"))
            {
                return SpecialMode.CTU;
            }
            else if (value.EqualsIgnoreCase("MIVOVEL")) {
                return SpecialMode.MIVOVEL;
            }
            else if (value.EqualsIgnoreCase("SYNOFEN")) {
                return SpecialMode.SYNOFEN;
            }
            else if (value.EqualsIgnoreCase("Veldaren"))
            {
                return SpecialMode.VELDAREN;
            }
            else if (value.EqualsIgnoreCase("ZENSAVIK"))
            {
                return SpecialMode.ZENSAVIK;
            }
            else if (value.EqualsIgnoreCase("TelroTix"))
            {
                // The string "TelroTix" maps to SpecialMode.KB. The names do not match by design of
                // the mapping, so keep both sides when renaming.
                return SpecialMode.KB;
            }
            else if (value.EqualsIgnoreCase(nameof(SpecialMode.CardApiTest)))
            {
                // The card API test window (Program's card test switch) runs only in this mode.
                return SpecialMode.CardApiTest;
            }
            else if (value.EqualsIgnoreCase(nameof(SpecialMode.EGovernmentPortugal)))
            {
                // Signed files go on to SharePoint (SigningForm.OnCertificateSelected) only in this mode.
                return SpecialMode.EGovernmentPortugal;
            }
            else
            {
                Logger.Log("ERROR could not parse '" + StringValueOrNullStr(value) + "' as SpecialMode! Returning ...NONE", Logger.Verbosity.DEFAULT);
                return SpecialMode.NONE;
            }
        }

		
		public static bool RunCommand(string command, string logFile)
		{
			Logger.Log("RunCommand");
			try
			{
				ProcessStartInfo startInfo = new ProcessStartInfo
				{
					CreateNoWindow = true,
                    FileName = "signer.comsuite.connector.exe",
					WindowStyle = ProcessWindowStyle.Hidden
				};
				if (String.IsNullOrEmpty(logFile))
					startInfo.Arguments = "guiSign " + command;
				else
					startInfo.Arguments = String.Format("guiSign {0} -file \"{1}\"", command, logFile);

                Logger.Log(command);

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


        public static string SaveRunningProcessesList(string toFile)
        {
            try
            {
                string fileToWrite = toFile;

                // With no target given, the list goes to the home folder. If that cannot be found,
                // nothing is written and null is returned.
                if (String.IsNullOrWhiteSpace(fileToWrite))
                {
                    string folder = GetHomeFolder(null);

                    fileToWrite = folder == null ? null : Path.Combine(folder, GUIConstants.RUNNING_PROCESSES_FILENAME);
                }

                if (fileToWrite != null)
                {
                    Process[] processlist = Process.GetProcesses();
                    // Sorting by process ID keeps the output order stable between runs.
                    Array.Sort(processlist, delegate (Process a, Process b) { return a.Id.CompareTo(b.Id); });

                    StringBuilder text = new StringBuilder(4096);
                    foreach (Process process in processlist)
                    {
                        // Some processes throw when their properties are read. Those processes are
                        // skipped so the rest of the list is still written.
                        try
                        {
                            text.AppendFormat("Process: {0} ID: {1} MainWindowTitle: {2}\r\n", process.ProcessName, process.Id, process.MainWindowTitle);
                        }
                        catch (Exception)
                        {
                            //probably invalid window functor, not a valid Windows process
                        }
                    }

                    File.WriteAllText(fileToWrite, text.ToString(), System.Text.Encoding.UTF8);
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


        public static DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool forceShow = false)
        {
            if (showMessageHandler != null)
            {
                // When the handler takes the message and forceShow is false, no box is shown and
                // Cancel is returned.
                if (showMessageHandler(new StatusMessageData(owner, caption, text, buttons, icon, forceShow)))
                {
                    if (!forceShow)
                    {
                        return DialogResult.Cancel;
                    }
                }
            }
            int msgId = LogMessageStart(text, caption, buttons.ToString());

            // The taskbar is flashed before the modal box blocks, so a message from a background
            // window is still noticed.
            TaskbarFlasher.Flash(owner);

            var dr = MessageBox.Show(owner, text, caption, buttons, icon);

            LogMessageResult(msgId, dr);
            return dr;
        }


        public static DialogResult ShowMessage(string text)
        {
            return ShowMessage(null, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }


        public static DialogResult ShowMessage(IWin32Window owner, string text)
        {
            return ShowMessage(owner, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }


        public static DialogResult ShowMessage(IWin32Window owner, string text, string caption)
        {
            return ShowMessage(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }


        /// <summary>
        /// This overload skips the message handler, so the box is always shown.
        /// </summary>
        public static DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            int msgId = LogMessageStart(text, caption, buttons.ToString());
            TaskbarFlasher.Flash(owner);

            var dr = MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, options);

            LogMessageResult(msgId, dr);
            return dr;
        }


        public static string TranslateQWSToWS(string QWSURL)
        {
            Logger.Log("Util.TranslateQWSToWS for arg (" + StringValueOrNullStr(QWSURL) + ") entering...",
                            Logger.Verbosity.DEFAULT);

            Logger.Indent();
            try
            {
                if (string.IsNullOrEmpty(QWSURL))
                {
                    Logger.Log("Util.TranslateQWSToWS arg cannot be null",
                                                 Logger.Verbosity.DEFAULT);
                    return null;
                }

                //Legacy urls should still be supported
                bool oldStyle;
                if (!CheckUrlEnding_QWS(QWSURL, out oldStyle))
                {
                    Logger.Log("Util.TranslateQWSToWS arg is not null but doesnt have a known layout: " + QWSURL + "",
                                                 Logger.Verbosity.DEFAULT);
                    return null;
                }
                int pos = QWSURL.IndexOf(oldStyle ? "/qws/qws/" : "/qws/", StringComparison.OrdinalIgnoreCase);
                if (pos <= 0)
                {
                    Logger.Log("Util.TranslateQWSToWS arg is not null but doesnt have a known layout: " + QWSURL + "",
                                                 Logger.Verbosity.DEFAULT);
                    return null;
                }
                var wsUrl = QWSURL.Substring(0, pos) + (oldStyle ? "/ws/ws/" : "/ws/");

                Logger.Log("Util.TranslateQWSToWS returns: " + wsUrl + "", Logger.Verbosity.DEFAULT);
                return wsUrl;
            }
            finally
            {
                Logger.Unindent();
            }
        }


        public static string TranslateWSToQWS(string WSURL)
        {
            Logger.Log("Util.TranslateWSToQWS for arg (" + WSURL + ") entering...",
                            Logger.Verbosity.DEFAULT);

            if (string.IsNullOrEmpty(WSURL))
            {
                Logger.Log("Util.TranslateWSToQWS arg cannot be null",
                                             Logger.Verbosity.DEFAULT);
                return null;
            }

            //Legacy urls should still be supported
            bool oldStyle;
            if (!CheckUrlEnding_LTD(WSURL, out oldStyle))
            {
                Logger.Log("Util.TranslateWSToQWS arg is not null but doesnt have a known layout: " + WSURL,
                                             Logger.Verbosity.DEFAULT);
                return null;
            }
            int pos = WSURL.IndexOf(oldStyle ? "/ws/ws/" : "/ws/", StringComparison.OrdinalIgnoreCase);
            if (pos <= 0)
            {
                Logger.Log("Util.TranslateWSToQWS arg is not null but doesnt have a known layout: " + WSURL,
                                             Logger.Verbosity.DEFAULT);
                return null;
            }
            var qwsUrl = WSURL.Substring(0, pos) + (oldStyle ? "/qws/qws/" : "/qws/");

            Logger.Log("Util.TranslateWSToQWS returns: " + qwsUrl, Logger.Verbosity.DEFAULT);
            return qwsUrl;
        }

        public static string TranslateWSToTSA(string WSURL)
        {
            try
            {
                Logger.Indent();
                Logger.Log("Called");

                if (string.IsNullOrEmpty(WSURL))
                {
                    Logger.Log("Returning default TSA (because WSURL is empty)");
                    return Constants.URL.DEFAULT_TIMESTAMP;
                }

                // Everything returned from here on is lowercase, host and path included.
                var url = WSURL.ToLower();
                Logger.Log("Scanning WSURL=" + url);
                if (url.EndsWith(""))
                {
                    var tsaService = "pdf.asmx";
                    // Only a slash after position 0 counts; a URL with no slash, or only a leading
                    // one, falls through to the default timestamp address.
                    var slashIndex = url.LastIndexOf('/');
                    if (slashIndex > 0)
                    {
                        var serviceName = url.Substring(slashIndex + 1);
                        Logger.Log("Detected service name: " + serviceName);
                        var fixedUrl = url.Replace("/" + serviceName, "/" + tsaService);
                        Logger.Log("Returning fixed TSA=" + fixedUrl);
                        return fixedUrl;
                    }
                }
                else
                {
                    Logger.Log("Not fixing WS URL because it doesn't match pattern");
                }
            }
            finally
            {
                // Runs on every return path, so each Indent above is matched by exactly one
                // Unindent.
                Logger.Unindent();
            }

            return Constants.URL.DEFAULT_TIMESTAMP;
        }
        public static byte[] ComputeFileHash(string file, HashAlg alg)
        {
            CheckInitialized();
            if (string.IsNullOrEmpty(file))
            {
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(file))
                {
                    return ComputeStreamHash(stream, alg);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: ComputeFileHash: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
        }


        private static string GetAttributesForLog(string path)
        {
            try
            {
                // Used only for log output, so a missing path gives "n/a" instead of an exception.
                return File.GetAttributes(path).ToString();
            }
            catch (Exception)
            {
                return "n/a";
            }
        }


        private static string GetTempFileTimestamp()
        {
            // The timestamp is computed once per process and cached, so every temp file name and
            // the per-session "signer" subfolder share the same value for the whole session.
            if (string.IsNullOrWhiteSpace(sessionTimestamp))
            {
                StringBuilder sb = new StringBuilder();

                sb = sb.Append(DateTime.Now.Ticks);

                try
                {
                    byte[] b = new byte[4];
                    RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                    rng.GetBytes(b);
                    // Four random bytes can form a negative BigInteger, hence Abs. The result is
                    // ticks followed by up to ten digits, e.g. ticks 638000000000000000 with
                    // random value 12345 gives "63800000000000000012345".
                    BigInteger bi = new BigInteger(b);
                    sb.Append(BigInteger.Abs(bi).ToString());
                }
                catch (Exception e)
                {
                    Logger.Log("Error generating timestamp for temp folder: " + e.ToString(), Logger.Verbosity.DEFAULT); 

                    // Fallback when the crypto RNG throws, so a suffix is still appended, though
                    // from a weaker source.
                    sb.Append(new Random().Next(10000));
                }

                sessionTimestamp = sb.ToString();

                Logger.Log("Timestamp for signer session: " + sessionTimestamp, Logger.Verbosity.DEFAULT);
            }

            return sessionTimestamp;
        }


        //..this seems to be the recommended way to decide this
        private static bool Is32BitProcessOn64BitProcessor()
        {
            IsWow64ProcessDelegate fnDelegate = GetIsWow64ProcessDelegate();

            // Without the function, or if the call fails, the OS is reported as 32-bit.
            if (fnDelegate == null)
            {
                return false;
            }

            bool retVal;

            if (!fnDelegate(Process.GetCurrentProcess().Handle, out retVal))
            {
                return false;
            }

            return retVal;
        }


        private static DialogResult ShowDetailedMessage(IWin32Window owner, string text, string title, string details,
            DetailedMessage.DMButtons buttons, MessageBoxIcon icon, bool showDetails)
        {
            return new DetailedMessage(text, title, details, buttons, icon).ShowDialog(owner, showDetails, null);
        }


        private static DialogResult ShowDetailedMessage(IWin32Window owner, DetailedMessage detailedMessage, bool showDetails)
        {
            return detailedMessage.ShowDialog(owner, showDetails, null);
        }
        public static byte[] ComputeStreamHash(Stream stream, HashAlg alg)
        {
            if (stream == null) return null;

            Logger.Log("ComputeStreamHash using hash " + alg.ToString() + " started", Logger.Verbosity.DEFAULT);

            if (stream.Position > 0)
            {
                stream.Position = 0;
            }
            try
            {
                switch (alg)
                {
                    case HashAlg.MD5:
                        return (new MD5Cng()).ComputeHash(stream);
                    case HashAlg.SHA1:
                        return (new SHA1Managed()).ComputeHash(stream);
                    case HashAlg.SHA256:
                        return (new SHA256Managed()).ComputeHash(stream);
                    case HashAlg.SHA384:
                        return (new SHA384Managed()).ComputeHash(stream);
                    case HashAlg.SHA512:
                        return (new SHA512Managed()).ComputeHash(stream);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: ComputeStreamHash: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
            return null;
        }


        public static Byte[] DecryptAES(String base64CompoundData, Byte[] keyData, bool bRethrowException, out RetCodes errorCode)
        {
            Logger.Log("Entering Util.DecryptAES...", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            errorCode = RetCodes.DecryptionError;

            try
            {
                if (string.IsNullOrEmpty(base64CompoundData))
                {
                    Logger.Log("Invalid Parameter: Util.DecryptAES - data cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }

                String[] splittedCompoundData = base64CompoundData.Split('|');
                Byte[] encryptedBytes = Convert.FromBase64String(splittedCompoundData[0]);
                Byte[] iv = splittedCompoundData.Length > 1 ? Convert.FromBase64String(splittedCompoundData[1]) : null;
                if (null == iv)
                {
                    Logger.Log("Invalid Parameter: Util.DecryptAES - IV cannot be null", Logger.Verbosity.DEFAULT);
                    errorCode = RetCodes.InvalidParameter;
                    return null;
                }
                Byte[] decryptedBytes = null;
                using (Aes aes = Aes.Create())
                {
                    aes.Key = SHA256.Create().ComputeHash(keyData ?? System.Text.Encoding.UTF8.GetBytes("Signer AES encryption key (DO NOT CHANGE, LTSA)"));
                    aes.IV = iv;
                    ICryptoTransform cryptoDecryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                    using (MemoryStream msDecrypt = new MemoryStream(encryptedBytes))
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, cryptoDecryptor, CryptoStreamMode.Read))
                    {
                        decryptedBytes = new Byte[encryptedBytes.Length];
                        int bytesRead = csDecrypt.Read(decryptedBytes, 0, encryptedBytes.Length);
                        Logger.Log(bytesRead + " read", Logger.Verbosity.DEFAULT);
                        Array.Resize(ref decryptedBytes, bytesRead);
                    }
                }
                errorCode = RetCodes.OK;
                return decryptedBytes;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: Util.DecryptAES: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                errorCode = RetCodes.DecryptionError;
                if (bRethrowException)
                {
                    throw;
                }
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("Returning from Util.DecryptAES with errorCode of " + errorCode + "...", Logger.Verbosity.DEFAULT);
            }
        }


        /// <summary>
        /// IsWow64Process is resolved at runtime rather than through a static import, so a kernel32
        /// without that export yields null instead of a load failure.
        /// </summary>
        private static IsWow64ProcessDelegate GetIsWow64ProcessDelegate()
        {
            IntPtr handle = Native.LoadLibrary("kernel32");

            if (handle != IntPtr.Zero)
            {
                IntPtr fnPtr = Native.GetProcAddress(handle, "IsWow64Process");

                if (fnPtr != IntPtr.Zero)
                {
                    return (IsWow64ProcessDelegate)Marshal.GetDelegateForFunctionPointer(fnPtr, typeof(IsWow64ProcessDelegate));
                }
            }

            return null;
        }


        delegate DialogResult dShowDetailedMessage(IWin32Window owner, string text, string title = null, string details = null, DetailedMessage.DMButtons buttons = DetailedMessage.DMButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, bool showDetails = false);

        delegate DialogResult dShowDetailedMessage_2(IWin32Window owner, DetailedMessage detailedMessage, bool showDetails = false);


        delegate DialogResult dShowMessage(IWin32Window owner, string text, string title = null, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, bool rightToLeft = false);
    }
}
