/*
 * Builds per-user folder and temp-file paths for the signer, and holds assorted file, process and
 * parsing helpers. GetTempFolder picks a base folder, adds the app folder and optionally a
 * "signer"+timestamp session folder, creates it and appends a trailing backslash. The
 * GetTempFile_* helpers then add fixed names built from the one timestamp cached in
 * sessionTimestamp, so repeated calls in a session return the same path for each role.
 * DeleteTempFolder clears that folder, and Move emulates a move as copy-then-delete under
 * MoveOptions flags. Further helpers detect a 64-bit OS, look up a parent PID, map special-mode
 * names, parse Set-Cookie strings and format versions.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.DirectoryServices;
using System.Security.Principal;
using System.Numerics;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Net;
using QuameLor;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    public partial class Util
    {
        /// <summary>
        /// Both branches produce a folder under My Documents. The GARBEZA variant adds the signer
        /// directory between My Documents and the app folder.
        /// </summary>
        public static string BuildDocumentsFolderPathForApp(eCallingApp forApp, bool useSW602Folder, bool createIfNotExists)
        {
            // Both branches only assign this path; it is normalized and optionally created once,
            // after the branch.
            string path;

            if (useSW602Folder)
            {
                string myDocuments = GetMyDocumentsFolder();
                string signerFolderName = Constants.GetSignerDirName();
                string subFolder;

                // eToken selects APP_NAME_ETOKEN; every other eCallingApp value falls through to
                // APP_NAME_SHORT.
                switch (forApp)
                {
                    case eCallingApp.eToken:
                        subFolder = Constants.APP_NAME_ETOKEN;
                        break;

                    default:
                        subFolder = Constants.APP_NAME_SHORT;
                        break;
                }

                // Gives My Documents\<signer dir>\<app folder>, for example
                // ...\Documents\<GetSignerDirName()>\<APP_NAME_ETOKEN> for eToken.
                path = Path.Combine(myDocuments, signerFolderName, subFolder);
            }
            
            else
            {
                // Same app-folder choice as the switch above, but directly under My Documents with
                // no signer directory between.
                path = Path.Combine(GetMyDocumentsFolder(), forApp == eCallingApp.eToken ? Constants.APP_NAME_ETOKEN : Constants.APP_NAME_SHORT);
            }

            try
            {
                // CreateDirectory also succeeds when the folder already exists; with
                // createIfNotExists false, DirectoryInfo only resolves the full path and does not
                // touch the disk.
                DirectoryInfo diInfo = createIfNotExists ? Directory.CreateDirectory(path) : new DirectoryInfo(path);

                // FullName replaces the combined path with its absolute, normalized form; if the
                // call above threw, the raw combined path is kept.
                if (diInfo != null)
                    path = diInfo.FullName;

            }
            catch (Exception e)
            {
                // The error is logged and swallowed, so the caller still receives a path, which
                // may not exist on disk.
                Logger.Log("Error building path: " + e, Logger.Verbosity.DEFAULT);
            }

            return path;
        }

        /// <summary>
        /// Computes the session suffix lazily and caches it in sessionTimestamp; once that is
        /// non-blank, every later call returns the same string, which keeps all role-specific temp
        /// names stable within the session.
        /// </summary>
        private static string GetTempFileTimestamp()
        {
            if (string.IsNullOrWhiteSpace(sessionTimestamp))
            {
                StringBuilder sb = new StringBuilder();

                // Ticks is the local time in 100-nanosecond units, so this starts with a long run
                // of decimal digits.
                sb = sb.Append(DateTime.Now.Ticks);

                try
                {
                    byte[] b = new byte[4];
                    RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                    rng.GetBytes(b);
                    // Four random bytes read as a signed little-endian integer give a value from
                    // -2147483648 to 2147483647. Abs keeps the digits free of a minus sign;
                    // BigInteger holds 2147483648 without overflow.
                    BigInteger bi = new BigInteger(b);
                    sb.Append(BigInteger.Abs(bi).ToString());
                }
                catch (Exception e)
                {
                    Logger.Log("Error generating timestamp for temp folder: " + e.ToString(), Logger.Verbosity.DEFAULT); 

                    // Fallback when the crypto provider fails: appends a number from 0 to 9999 so
                    // the suffix still varies.
                    sb.Append(new Random().Next(10000));
                }

                // Digits are joined with no separator, e.g. ticks 638000000000000000 and random
                // 12345 give "63800000000000000012345".
                sessionTimestamp = sb.ToString();

                Logger.Log("Timestamp for signer session: " + sessionTimestamp, Logger.Verbosity.DEFAULT);
            }

            return sessionTimestamp;
        }

        /// <summary>
        /// Return full path of the folder where temporary files are will be located..
        /// </summary>
        public static string GetTempFolder(bool log = true)
        {
            CheckInitialized();

            String strTempFolder = null;

            try
            {
                // In IE protected mode the normal temp folder is not writable, so the LocalLow
                // folder is used, falling back to the normal temp path when none is returned.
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

                // With both flags set the result is like
                // %TEMP%\<APP_NAME_SHORT>\signer<timestamp>\; with only UseTempFolderSignerPart it
                // is %TEMP%\<APP_NAME_SHORT>\.
                if (UseTempFolderSignerPart)
                {
                    if (UseTempFolderTimestamp) strTempFolder = Path.Combine(strTempFolder, Common.APP_NAME_SHORT, "signer" + GetTempFileTimestamp());
                    else strTempFolder = Path.Combine(strTempFolder, Common.APP_NAME_SHORT);
                }

                try
                {
                    // Creating the folder also yields its full path; if creation fails the
                    // uncreated path is used anyway.
                    strTempFolder = Directory.CreateDirectory(strTempFolder).FullName; //..folder might not exists, so make sure it does.
                }
                catch (Exception e)
                {
                    Logger.DebugLog("Error building temp folder path: " + e.Message);
                }

                // The trailing backslash matters because callers build file paths by plain string
                // concatenation, e.g. folderPath + name.
                if (strTempFolder == null) strTempFolder = "";
                else if (!strTempFolder.EndsWith("\\")) strTempFolder += "\\";
            }
            catch (Exception e)
            {
                Logger.Log("Error getting executed directory: " + e.ToString(), Logger.Verbosity.DEFAULT);
                // On failure an empty string is returned, so callers concatenating a name get a
                // path relative to the current directory.
                strTempFolder = "";
            }

            // Callers pass log false to keep this quiet.
            if (log) Logger.DebugLog("Temp folder: " + strTempFolder);

            return strTempFolder;    
        }

        /// <summary>
        /// Clears the current temp folder: deletes its top-level files one by one, then removes the
        /// folder itself if no files remain.
        /// </summary>
        public static bool DeleteTempFolder()
        {
            Logger.Log("DeleteTempFolder()", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            CheckInitialized();

            bool ret = false;
            string strTempFolder = "";

            try
            {
                // GetTempFolder also creates the folder, so the Exists check below normally
                // passes.
                strTempFolder = GetTempFolder();

                DirectoryInfo diTempFolder = new DirectoryInfo(strTempFolder);

                if (diTempFolder.Exists)
                {
                    // Each file delete is guarded on its own, so a locked file is logged and
                    // skipped without stopping the rest.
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

                    // Only files are counted; DirectoryInfo.Delete() is non-recursive and throws
                    // if subfolders such as a ToSign subfolder remain, which the outer catch turns
                    // into a false result.
                    if (diTempFolder.GetFiles().Length == 0) // .. if empty
                    {
                        diTempFolder.Delete();
                        Logger.Log("Deleted '" + diTempFolder.FullName + "'.", Logger.Verbosity.DEFAULT);
                    }
                }

                // True means no exception escaped; undeletable files or a folder left in place
                // still give true.
                ret = true;
            }
            catch (Exception e)
            {
                Logger.Log(string.Format("Error deleting temp folder '{0}': {1}", strTempFolder, e), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                // Unindent runs in finally to balance the Indent(1) above on every path.
                Logger.Unindent(1);
                Logger.Log(string.Format("...removed: {0}.", ret), Logger.Verbosity.DEFAULT);

            }

            return ret;
        }

        /// <summary>
        /// Returns a path that did not exist when checked; the file itself is not created.
        /// </summary>
        public static string GetTempFile(string desiredNameWithoutExtension = null, string desiredExtension = null, bool requestDeletionOnExit = false)
        {
            CheckInitialized();

            string folderPath = GetTempFolder();

            // Path.GetRandomFileName returns an 8.3-style name that already has a dot part, e.g.
            // "abcd1234.xyz" becomes "abcd1234.xyz.tmp" after the extension is added.
            string name = string.IsNullOrWhiteSpace(desiredNameWithoutExtension) ? Path.GetRandomFileName() : desiredNameWithoutExtension;
            int n = -1;
            string candidate;
            // A null or blank extension becomes "tmp", and a missing leading dot is added, so
            // "pdf" becomes ".pdf".
            string extension = StringOrDefault(desiredExtension, "tmp", EInputStringEmptiness.NullOrWhiteSpace);
            if (!extension.StartsWith(".")) extension = "." + extension;

            // n starts at -1 and is incremented inside the expression, so the first candidate has
            // no number. If "report.pdf" exists, the next tries are "report1.pdf", "report2.pdf"
            // and so on.
            do
                candidate = folderPath
                            + name
                            + ((n += 1) == 0 ? "" : n.ToString())
                            + extension;
            while (File.Exists(candidate));

            // Only registers the path for deletion on exit; nothing is written here.
            if (requestDeletionOnExit)
                Common.RequestFileDeletionOnExit(candidate);

            return candidate;
        }
        /// <summary>
        /// Name is fixed for the session (APP_NAME_SHORT + timestamp + ".backup"), so every call
        /// returns the same path; the file is not created.
        /// </summary>
        public static string GetTempFile_Backup(bool log = true)
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string name = Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".backup";

            if (log) Logger.Log("TempFile_Backup: '" + folderPath + name + "'...", Logger.Verbosity.DEFAULT);

            return folderPath + name;
        }

        public static string GetTempFile_ToSign(bool bCreate = false, bool log = true, string subFolder = null, string extension = "pdf")
        {
            CheckInitialized();

            // The folder path already ends with a backslash, so names are appended directly.
            string folderPath = GetTempFolder(log);

            // A subfolder is created on demand; if creation fails, the root temp folder is used
            // and the failure is only logged.
            if (!string.IsNullOrWhiteSpace(subFolder))
            {
                string innerFolderPath = Path.Combine(folderPath, subFolder);
                if (!Directory.Exists(innerFolderPath))
                {
                    if (log) Logger.Log("Creating folder " + subFolder + " for ToSign files...", Logger.Verbosity.DEFAULT);
                    try
                    {
                        DirectoryInfo diinfo = Directory.CreateDirectory(innerFolderPath);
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

                // Path.Combine gives no trailing separator, so one is added for the concatenation
                // below.
                if (!folderPath.EndsWith("\\"))
                    folderPath += "\\";
            }

            // The base name ends in ".tosign"; "tosign" or "tosigndata" (any case) keep that
            // suffix, while any other extension replaces it.
            string filePath = folderPath + Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".tosign";

            if (!"tosign".Equals(extension, StringComparison.OrdinalIgnoreCase) && !"tosigndata".Equals(extension, StringComparison.OrdinalIgnoreCase))
            {
                // ChangeExtension swaps only the last suffix, e.g. "pdf" gives
                // <APP_NAME_SHORT><timestamp>.pdf.
                filePath = Path.ChangeExtension(filePath, extension);
            }

            try
            {
                // bCreate makes an empty file if none exists; any error is swallowed and the path
                // is returned whether or not the file was created.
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
        /// Same fixed-name scheme with a ".signed" suffix; that suffix is kept only for "tosign" or
        /// "tosigndata", and replaced for any other extension.
        /// </summary>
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

        /// <summary>
        /// Fixed per-session ".save" path in the temp folder; the file is not created.
        /// </summary>
        public static string GetTempFile_Save(bool log = true)
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string name = Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".save";

            if (log) Logger.Log("TempFile_ToSave: '" + folderPath + name + "'...", Logger.Verbosity.DEFAULT);

            return folderPath + name;
        }

        /// <summary>
        /// Fixed per-session ".remove" path in the temp folder; the file is not created.
        /// </summary>
        public static string GetTempFile_RemoveSignatures(bool log = true)
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string name = Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".remove";

            if (log) Logger.Log("TempFile_ToRemove: '" + folderPath + name + "'...", Logger.Verbosity.DEFAULT);

            return folderPath + name;
        }

        /// <summary>
        /// Same scheme as GetTempFile_Signed with a ".display" suffix, replaced by any extension
        /// other than "tosign" or "tosigndata".
        /// </summary>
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

        /// <summary>
        /// Fixed per-session ".tofix" path in the temp folder; the file is not created.
        /// </summary>
        public static string GetTempFile_ToFix(bool log = true)
        {
            CheckInitialized();

            string folderPath = GetTempFolder(log);

            string name = Common.APP_NAME_SHORT + GetTempFileTimestamp() + ".tofix";

            if (log) Logger.Log("TempFile_ToFix: '" + folderPath + name + "'...", Logger.Verbosity.DEFAULT);

            return folderPath + name;
        }

        /// <summary>
        /// Copies a file to the session's display path and returns the copy's path.
        /// </summary>
        public static string CopyToTempFile_Display(string file)
        {
            CheckInitialized();

            try
            {
                if (!string.IsNullOrEmpty(file))
                {
                    // Passing "tosign" keeps the ".display" suffix; the name is fixed per session,
                    // so each call overwrites the previous display copy.
                    string tempCopy = Util.GetTempFile_Display(true, "tosign");
                    File.Copy(file, tempCopy, true);

                    // Calls SetReadOnly_Safe on the copy with false arguments; the returned flag
                    // is not consulted.
                    bool permOk = Util.SetReadOnly_Safe(tempCopy, false, false);

                    return tempCopy;
                }
            }
            catch (Exception e)
            {
                Logger.Log("Unable to copy file to temp pdf file: " + e.ToString(), Logger.Verbosity.DEFAULT);
            }

            // For a null or empty file, or when the copy fails, the original path comes back, so
            // callers may receive their own input.
            return file;
        }

        /// <summary>
        /// A 64-bit process implies a 64-bit OS; a 32-bit process asks whether it runs under WOW64;
        /// any other pointer size yields false.
        /// </summary>
        public static bool IsOS64Bit()
        {
            if (IntPtr.Size == 8)
                return true;
            if (IntPtr.Size == 4)
                return Is32BitProcessOn64BitProcessor();
            else
                return false;
        }

        /// <summary>
        /// Looks up IsWow64Process at run time, so a kernel32 without that export gives null
        /// instead of a failure when the delegate is bound.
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

        //..this seems to be the recommended way to decide this
        private static bool Is32BitProcessOn64BitProcessor()
        {
            IsWow64ProcessDelegate fnDelegate = GetIsWow64ProcessDelegate();

            // Without the function the process is treated as not running under WOW64.
            if (fnDelegate == null)
            {
                return false;
            }

            bool retVal;

            // If the call fails, the result is also treated as not WOW64.
            if (!fnDelegate(Process.GetCurrentProcess().Handle, out retVal))
            {
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Maps a configuration string to SpecialMode using EqualsIgnoreCase comparisons; null or
        /// empty quietly gives NONE, and any unrecognised value is logged before NONE is returned.
        /// </summary>
        public static SpecialMode ResolveSpecialMode(String value)
        {
            CheckInitialized();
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
            else
            {
                Logger.Log("ERROR could not parse '" + StringValueOrNullStr(value) + "' as SpecialMode! Returning ...NONE", Logger.Verbosity.DEFAULT);
                return SpecialMode.NONE;
            }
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
                // Toolhelp reports a failed snapshot as a handle value of -1, not zero.
                IntPtr invalidHandleValue = new IntPtr(-1);

                sw.Start();
                snapshotHandle = Native.CreateToolhelp32Snapshot(Native.TH32CS_SNAPPROCESS, (uint)(procId));


                if (!snapshotHandle.Equals(invalidHandleValue))
                {
                    // dwSize must hold the structure size before Process32First, or enumeration
                    // fails.
                    Native.PROCESSENTRY32 procEntry = new Native.PROCESSENTRY32() { dwSize = (uint)Marshal.SizeOf(typeof(Native.PROCESSENTRY32)) };

                    if (Native.Process32First(snapshotHandle, ref procEntry))
                    {
                        do
                        {
                            if (procId == procEntry.th32ProcessID)
                            {
                                // GetProcessById throws if the parent has already exited; the
                                // catch below then leaves the result at -1.
                                Process myInfo = Process.GetProcessById((int)(procEntry.th32ParentProcessID));
                                break;
                            }
                        }

                        while (Native.Process32Next(snapshotHandle, ref procEntry));

                        // The parent ID is read from the entry where the loop stopped.
                        parentPid = (int)(procEntry.th32ParentProcessID);
                    }
                    else
                    {
                        Logger.Log("ERROR Process32First failed: " + Native.GetLastError(), Logger.Verbosity.DEFAULT);
                    }

                    // The snapshot handle is closed after enumeration; the return value is not
                    // checked.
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
                // Logged in finally, so the result and elapsed milliseconds appear on both success
                // and failure.
                Logger.Log(string.Format("result: {0}, took = {1} ms", parentPid, sw.ElapsedMilliseconds), Logger.Verbosity.DEFAULT);
            }

            return parentPid;
        }


        /// <summary>
        /// Simplistic detection if client was started from the certification authority, e.g.
        /// if an IHE folder/path was passed as an argument. 
        /// </summary>
        public static bool IsCUS(string[] args)
        {
            CheckInitialized();
            if (args == null || args.Length < 1) return false;

            return args[0].StartsWith(@"\\IHE") || args[0].StartsWith(@"\\CIP");
        }


        /// <summary>
        /// Parses a Set-Cookie header into a Cookie; a null string throws from Split and is not
        /// caught.
        /// </summary>
        public static Cookie ProcessSetCookie(string setCookieString)
        {
            CheckInitialized();
            Cookie objCookie = new Cookie();

            // Splitting on spaces as well as semicolons breaks values containing spaces, e.g. an
            // expires date, into pieces; pieces with no '=' are ignored, as are flags like
            // HttpOnly.
            string[] cookieDetailsArr = setCookieString.Split(new char[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < cookieDetailsArr.Length; i++)
            {
                if (cookieDetailsArr[i].Contains("="))
                {
                    // Empty entries are kept, so "a=" yields an empty value. Values containing "="
                    // are cut at the first inner "=".
                    string[] cookieValArr = cookieDetailsArr[i].Split(new char[] { '=' }, StringSplitOptions.None);

                    // Attribute names are compared case-sensitively, so "Path=/" is not taken as
                    // the path and can only become the name if no name was set yet.
                    if (cookieValArr[0].Equals("path"))
                    {
                        objCookie.Path = cookieValArr[1];
                    }
                    else if (cookieValArr[0].Equals("domain"))
                    {
                        objCookie.Domain = cookieValArr[1];
                    }
                    else if (string.IsNullOrEmpty(objCookie.Name))
                    {
                        // Only the first other key=value pair sets Name and Value. Later
                        // attributes such as expires and max-age do not overwrite them.
                        objCookie.Name = cookieValArr[0];
                        objCookie.Value = cookieValArr[1];
                    }
                }
            }

            return objCookie;
        }

        // File moving helper (since we can't master File.Copy/File.Move etc. to behave decently) ...
        public static bool Move( string srcFile, string destFile, MoveOptions op)
        {
            Logger.Log(string.Format("Move(src='{0}',dst='{1}',options={2}) ...", srcFile, destFile, op), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            try
            {
                // With KeepNewerFiles, a destination whose UTC write time is later than the
                // source's stops the move; equal times still proceed.
                if ((op & MoveOptions.KeepNewerFiles) != 0) //..parameter flag set and..
                {
                    if (File.Exists(destFile)) //..destination file exists...
                    {
                        DateTime dtDest = File.GetLastWriteTimeUtc(destFile);

                        if (dtDest.CompareTo(File.GetLastWriteTimeUtc(srcFile)) > 0) //..destination file is NEWER than source file..
                        {
                            Logger.Log("keeping newer target file '" + destFile + "'...", Logger.Verbosity.DEFAULT);
                            return false;
                        }
                    }
                }


                // FailIfTargetExists turns off overwriting, so File.Copy throws if the destination
                // exists and the outer catch handles it.
                bool overwrite = (op & MoveOptions.FailIfTargetExists) == 0; //..setting flag removes copy-overwrite..

                bool setHiddenAtEnd = false;

                // Copying over a hidden file is refused, so the Hidden flag is cleared first and
                // put back after the copy; a missing destination makes GetAttributes throw, which
                // the empty catch ignores.
                if (overwrite) //..we are gonna overwrite ALLWAYS so...
                {
                    try
                    {
                        //..end we are copying..but destination file exists and has a hidden attribute...
                        FileAttributes faDest = File.GetAttributes(destFile);
                        if ((faDest & FileAttributes.Hidden) != 0)
                        {
                            Logger.Log("hidden attribute detected..removing temporarily..", Logger.Verbosity.DEFAULT);
                            File.SetAttributes(destFile, faDest & ~(FileAttributes.Hidden));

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
                // The flag is restored only if clearing it was confirmed; a failure to restore is
                // logged and does not fail the move.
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

                try
                {
                    // A read-only source cannot be deleted, so that attribute is cleared first.
                    FileAttributes att = File.GetAttributes(srcFile);
                    if ((att & FileAttributes.ReadOnly) != 0) //..remove READ-ONLY attribute..
                    {
                        Logger.Log("Removing READ-ONLY attribute from file '" + srcFile + "' to be able to delete it ...", Logger.Verbosity.DEFAULT);
                        File.SetAttributes(srcFile, att & ~(FileAttributes.ReadOnly));
                    }

                    File.Delete(srcFile);
                }
                catch (Exception) //..delete failed..
                {
                    // This throw is caught by the outer catch, so it leaves the method only if
                    // RethrowException is also set; otherwise the move returns false with the copy
                    // already made.
                    if ((op & MoveOptions.FailIfCannotDelete) != 0) //flag set..
                        throw; //..we should throw exc..

                    Logger.Log("FAILED to delete source file '" + srcFile + "' after copy.", Logger.Verbosity.DEFAULT);
                    return false; //..otherwise return false.. 
                }


                return true; //..all good..
            }
            catch (Exception e)
            {
                // RethrowException passes any failure to the caller; without it the failure is
                // logged with both files' attributes and false is returned.
                if ((op & MoveOptions.RethrowException) != 0) //..if the flag is set..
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

        /// <summary>
        /// Never throws; returns the attribute list, or "n/a" when the file is missing or
        /// unreadable.
        /// </summary>
        private static string GetAttributesForLog(string path)
        {
            try
            {
                return File.GetAttributes(path).ToString();
            }
            catch (Exception)
            {
                return "n/a";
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

                File.Delete(file);

                return true;
            }
            catch (Exception e)
            {
                if (log) Logger.Log("Failed: " + e.Message, Logger.Verbosity.DEFAULT);
                // With throwEx the original exception propagates after logging; otherwise false is
                // returned.
                if (throwEx)
                    throw;

                return false;
            }
        }

        /// <summary>
        /// Reports the version of the assembly containing this code.
        /// </summary>
        public static string GetCoreVersion()
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            if (asm != null)
                return GetVersionString(asm.GetName().Version);
            else return null;
        }

        public static string GetVersionString(Version v)
        {
            if (v == null) return null;

            return v.Major + "." + v.Minor + "." + v.Build + "." +
                (v.Revision >= 1000 ? "" : "-") + v.Revision;
        }
    }
}
