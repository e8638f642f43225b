/*
 * Writes timestamped, thread-tagged messages to one log file chosen at start-up, keeping messages
 * in memory until a file is found. InitPreLogBuffer can be called first so that messages from the
 * start-up path are held in a StringBuilder. InitLogging then resolves a path from a custom
 * registry setting, or falls back to FindLogFile, and both routes check each candidate with
 * TryLogPath. Once a file is accepted and initiated is set, Log formats each message with
 * CreateLogMessage under a lock, and AppendToLog writes it, emptying the buffer into the file once
 * around the first file record. Per-thread indent strings in a shared dictionary are changed by
 * Indent and Unindent and are put in front of messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Dalvavia.Util;
using Dalvavia.Util.DateTime;
using QuameLor.Core.ClassExtensions;

#pragma warning disable 1591
namespace QuameLor.Core
{
    public class Logger
    {
        private const string LOG_FILE_NAME = "LTDSigner.log";
        /// <summary>
        /// Set by InitLogging or FindLogFile when a path passes TryLogPath, and cleared by Disable.
        /// </summary>
        public static string LogFile = null;
        private static string strDesktopFolder;
        /// <summary>
        /// AppendToLog writes to disk only while this is true; until then messages go to the prelog
        /// buffer, if one exists.
        /// </summary>
        private static bool initiated = false;
        /// <summary>
        /// Holds the name passed to InitLogging; FindLogFile uses it as the file name in place of
        /// LOG_FILE_NAME when it is not blank.
        /// </summary>
        private static string customLogFilePath = null;
        /// <summary>
        /// Decides whether buffered text is written before or after the message that triggers the
        /// first file write.
        /// </summary>
        private static PreLogBufferOutputType preLogBufferOutputType;
        /// <summary>
        /// Null means nothing is buffered. AppendToLog stops adding to it once it reaches 1048576
        /// characters.
        /// </summary>
        private static StringBuilder preLogBuffer = null;
        /// <summary>
        /// Stays -1 until InitLogging sets it, and is printed after "P" in every message prefix.
        /// </summary>
        private static int ProcessID = -1;
        private static string AppTag = string.Empty;

        public class Options
        {
            public string LogFilePath = null;
            public string AppTag = null;
        }

        /// <summary>
        /// Initiates the prelog buffer.
        /// If not called before call of the InitLogging() method, all the logging commands will be lost (!).
        /// Depending on outputType, the pre-buffer records are outputed 
        /// (not outputed at all if the desired log file is not accessible or logging disabled):
        /// BeforeFirstFileRecord - To the title, that means after pre-buffer initiation. 
        /// AfterFirstFileRecord - to the title and timestamp record, that means after pre-buffer initiation, 
        /// when the log message about the log file found is writen too.
        /// </summary>
        /// <param name="outputType">When to outpu the prelog buffer content to log file.</param>
        public static void InitPreLogBuffer (PreLogBufferOutputType outputType = PreLogBufferOutputType.BeforeFirstFileRecord)
        {
            // Replaces any existing buffer, so text buffered by an earlier call is dropped.
            preLogBuffer = new StringBuilder();

            preLogBufferOutputType = outputType;

            // Creating the dictionary here lets Indent and Unindent take effect for messages
            // logged before InitLogging.
            InitThreadIndents();
        }

        public static bool LogEnabled
        {
            // Enabled only when the registry settings are loaded and their flag is set. Log and
            // InitLogging test the same condition inline.
            get { return Common.RegSettings != null && Common.RegSettings.LogEnabled; }
        }

        private static void InitThreadIndents()
        {
            // Repeat calls keep the indents already recorded.
            if (threadIndents != null)
            {
                return;
            }

            // Seeds thread id 1 with an empty indent. CreateLogMessage and Indent fall back to
            // this entry for threads that have none of their own.
            threadIndents = new Dictionary<int, string> { { 1, string.Empty } };
        }

        /// <summary>
        /// Initiates the logger.
        /// Checks if there is a custom log file or folder preset and uses it or searches a proper file otherwise. 
        /// </summary>
        /// <param name="desiredLogFileName">The optional name of the log file. If not given, the standard log file name will be used.</param>
        /// <param name="processID">The ordinal number of current process.</param>
        public static void InitLogging(string desiredLogFileName, int processID, string AppTag = null)
        {
            Util.CheckInitialized();

            // Process id, tag and custom name are updated on every call, even after initiation, so
            // later calls change the prefix but not the chosen file.
            Logger.ProcessID = processID;
            Logger.AppTag = Util.StringOrEmpty(AppTag);

            customLogFilePath = desiredLogFileName;

            InitThreadIndents();

            if (initiated)
            {
                return;
            }

            // When logging is disabled the buffer is released, and from then on Log returns early
            // because both the buffer and the flag are absent.
            if (Common.RegSettings == null || !Common.RegSettings.LogEnabled)
            {
                // log is disabled - delete prelog buffer
                if (preLogBuffer != null)
                {
                    preLogBuffer.Clear();
                    preLogBuffer = null;
                }
                return;
            }

            if (initiated)
            {
                return;
            }

            // The value may name a file or only a folder; the branches below tell them apart.
            string logFileOrDir = Common.RegSettings?.ReadCustomLogFile();

            if (!string.IsNullOrWhiteSpace(logFileOrDir))
            {
                // These messages go to the prelog buffer, if any, because initiated is still
                // false.
                Log("Start of custom file path processing: " + logFileOrDir);

                string logFileOrDir_expanded = Environment.ExpandEnvironmentVariables(logFileOrDir);
                // Only an expansion that changed the text replaces the value, for example
                // "%TEMP%\Logs" becoming a full folder path.
                if (!logFileOrDir.EqualsIgnoreCase(logFileOrDir_expanded))
                {
                    Log("Environment expanded log file or directory path: " + logFileOrDir_expanded);
                    logFileOrDir = logFileOrDir_expanded;
                }

                try
                {
                    // Splits at the last backslash. "C:\Logs\app.log" has a last segment
                    // containing ".log", so only "C:\Logs" is created and the path is kept.
                    // "C:\Logs" counts as a folder: it is created and becomes "C:\Logs\" plus
                    // LOG_FILE_NAME.
                    int lastSlashIndex = logFileOrDir.LastIndexOf('\\');
                    if (lastSlashIndex != -1)
                    {
                        if (logFileOrDir.Substring(lastSlashIndex + 1).Contains(".log"))
                        {
                            // the value contains log file name
                            Log("Custom log path definition with log file name");
                            DirectoryInfo di = Directory.CreateDirectory(logFileOrDir.Substring(0, lastSlashIndex));
                        }
                        else
                        {
                            // the value contains only folder name, logging to {folder}\LTDSigner.log
                            Log("Custom log path definition with LOG folder");
                            Directory.CreateDirectory(logFileOrDir);
                            logFileOrDir = Path.Combine(logFileOrDir, LOG_FILE_NAME);
                            Log("Log file after using folder definition: " + logFileOrDir);
                        }
                    }
                    else if (logFileOrDir.EndsWith(":"))
                    {
                        logFileOrDir += "\\" + LOG_FILE_NAME;
                        Log("Log file after ':' ending definition: " + logFileOrDir);
                    }
                }
                catch (Exception ex)
                {
                    // Clearing the value sends control past the custom branch to FindLogFile.
                    Log(string.Format("Custom log path definition invalid: {0}", ex));
                    logFileOrDir = null;
                }
            }
            else
            {
                // The desktop folder is resolved only when no custom value exists; FindLogFile
                // builds its desktop candidates from it.
                strDesktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                Log("Common desktop folder is: " + strDesktopFolder);
            }

            if (!string.IsNullOrWhiteSpace(logFileOrDir))
            {
                // Passing true lets a missing custom file be created.
                if (TryLogPath(logFileOrDir, true))
                {
                    LogFile = logFileOrDir;
                    // Runs before initiated is set, so its own messages still go to the buffer.
                    DeleteIfTooBig();
                    initiated = true;
                    return;
                }
            }

            // custom log path not defined or file not found
            if (FindLogFile())
            {
                DeleteIfTooBig();
                initiated = true;
            }
            else
            {
                // initiated stays false, so messages keep collecting in the buffer and a later
                // InitLogging call searches again.
                Log("No log file found to append the log messages to");
            }
        }

        /// <summary>
        /// Returns at once if LogFile already exists. Otherwise it tries, in order: the name under
        /// Util.GetHomeFolder (created if missing), the same path plus ".log" (existing only), the
        /// name under the desktop Log folder (created if missing), and that path plus ".log"
        /// (existing only). The first candidate that passes TryLogPath becomes LogFile. Creation
        /// fails when the Log folder is absent, because FileMode.Create does not make directories.
        /// </summary>
        public static bool FindLogFile()
        {
            Util.CheckInitialized();

            if (!string.IsNullOrEmpty(LogFile))
            {
                if (File.Exists(LogFile))
                {
                    return true;
                }
            }

            string logFileName = string.IsNullOrWhiteSpace(customLogFilePath) ? LOG_FILE_NAME : customLogFilePath;

            string tryHomeLogFile = Path.Combine(Util.GetHomeFolder(null, null), logFileName);
            string tryHomeLogDirLogFile = tryHomeLogFile + ".log";
            string tryDesktopDirLogFile = strDesktopFolder + "\\Log\\" + logFileName;
            string tryDesktopDirLogDirLogFile = tryDesktopDirLogFile + ".log";

            if (TryLogPath(tryHomeLogFile, true))
            {
                LogFile = tryHomeLogFile;
            }
            else if (TryLogPath(tryHomeLogDirLogFile, false))
            {
                LogFile = tryHomeLogDirLogFile;
            }
            else if (TryLogPath(tryDesktopDirLogFile, true))
            {
                LogFile = tryDesktopDirLogFile;
            }
            else if (TryLogPath(tryDesktopDirLogDirLogFile, false))
            {
                LogFile = tryDesktopDirLogDirLogFile;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks write access by opening the file, seeking to its end and writing a newline. Any
        /// exception, including FileNotFoundException when the file is missing and creation is not
        /// allowed, is logged and gives false.
        /// </summary>
        private static bool TryLogPath(string logFilePath, bool createIfNotFound)
        {
            if (string.IsNullOrEmpty(logFilePath))
            {
                return false;
            }

            try
            {
                FileStream fs = null;

                if (!File.Exists(logFilePath) && createIfNotFound)
                {
                    Log("Log file '" + logFilePath + "' not found - creating a new one");
                    fs = new FileStream(logFilePath, FileMode.Create, FileAccess.Write);
                }
                else
                {
                    Log("Log file '" + logFilePath + "' checking access...");
                    // Reached both for existing files and for missing files when createIfNotFound
                    // is false; FileMode.Open throws in the second case.
                    fs = new FileStream(logFilePath, FileMode.Open, FileAccess.Write);
                }

                if (fs != null)
                {
                    Log("Writing empty string to check permissions");
                    string strTest = Environment.NewLine;
                    // Seeking to the end first means the test write appends and never overwrites
                    // existing content.
                    long posToDiscard = fs.Seek(0, SeekOrigin.End);
                    fs.Write(Encoding.UTF8.GetBytes(strTest), 0, strTest.Length);

                    // The test newline is truncated away only when logging is disabled; with
                    // logging enabled it stays in the file.
                    if (Common.RegSettings == null || !Common.RegSettings.LogEnabled)
                    {
                        try
                        {
                            fs.SetLength(fs.Length - strTest.Length);
                        }
                        catch (Exception) { }
                    }

                    fs.Close();
                    fs.Dispose();

                    Log("Write to log file succeeded");
                }

                Log("Log file access check for file '" + logFilePath + "' succeeded");

                return true;
            }
            catch (Exception ex)
            {
                Log(string.Format("Failed while accessing log file: {0}", ex));
                return false;
            }
        }

        /// <summary>
        /// Builds "[time T thread :P process tag:] indent message". For example, thread 5, process
        /// 2, tag "App" and a two-space indent give "[&lt;now&gt;T5:P2App:]   msg". The time uses
        /// the default DateTime formatting of the current culture.
        /// </summary>
        public static string CreateLogMessage(string message)
        {
            int managedThreadId = Thread.CurrentThread == null ? 1 : Thread.CurrentThread.ManagedThreadId;
            string threadIndent = string.Empty;
            if (threadIndents != null)
            {
                // A thread with no entry of its own uses the indent of thread 1.
                if (!threadIndents.TryGetValue(managedThreadId, out threadIndent) && managedThreadId > 1)
                {
                    threadIndents.TryGetValue(1, out threadIndent);
                }
            }
            return string.Format
                (
                "[{0}T{1}:P{2}{3}] {4}{5}",
                DateTime.Now,
                managedThreadId,
                ProcessID,
                string.IsNullOrEmpty(AppTag) ? string.Empty : AppTag + ":",
                threadIndent,
                message
                );
        }

        /// <summary>
        /// Directly appends a log message to the log file with no any processing.
        /// </summary>
        /// <param name="logMessage">The log message.</param>
        /// <param name="addNewLine">Indicates whether new line is added at the end.</param>
        public static void AppendToLog(string logMessage, bool addNewLine = true)
        {
            // NOTE: There is no need to lock the file usage as it is only used 
            // from the Log(...) method that is already locked

            if (initiated)
            {
                // If the file has disappeared since initiation, control falls through to the
                // buffer.
                if (File.Exists(LogFile))
                {
                    using (StreamWriter sw = File.AppendText(LogFile))
                    {
                        // The buffer is written only once, because writing non-empty content
                        // releases it; the enum decides whether it lands before or after this
                        // message.
                        if (preLogBufferOutputType == PreLogBufferOutputType.BeforeFirstFileRecord)
                        {
                            WritePreLogBufferToLogFileStreamWriter(sw);
                        }

                        if (addNewLine)
                        {
                            sw.WriteLine(logMessage);
                        }
                        else
                        {
                            sw.Write(logMessage);
                        }

                        if (preLogBufferOutputType == PreLogBufferOutputType.AfterFirstFileRecord)
                        {
                            WritePreLogBufferToLogFileStreamWriter(sw);
                        }
                    }

                    return;
                }
            }

            // log to log prebuffer if possible
            if(preLogBuffer != null)
            {
                // Messages that arrive after the buffer reaches the limit are dropped.
                if (preLogBuffer.Length < 1048576)
                {
                    if (addNewLine)
                    {
                        preLogBuffer.AppendLine(logMessage);
                    }
                    else
                    {
                        preLogBuffer.Append(logMessage);
                    }
                }
            }
        }

        /// <summary>
        /// An empty buffer is left in place and goes on collecting; a non-empty one is written
        /// between marker lines and then released.
        /// </summary>
        private static void WritePreLogBufferToLogFileStreamWriter(StreamWriter sw)
        {
            if (preLogBuffer != null)
            {
                if (preLogBuffer.Length > 0)
                {
                    sw.WriteLine("--- LOG PREBUFFER START ---");
                    sw.Write(preLogBuffer.ToString());
                    sw.WriteLine("--- LOG PREBUFFER END ---");

                    preLogBuffer.Clear();
                    preLogBuffer = null;
                }
            }
        }

        /// <summary>
        /// Comparison uses the enum order, so VERBOSE messages pass only when CurrentVerbosity is
        /// VERBOSE.
        /// </summary>
        public enum Verbosity { DEFAULT, VERBOSE }
        public static Verbosity CurrentVerbosity = Logger.Verbosity.DEFAULT;

        public enum PreLogBufferOutputType
        {
            BeforeFirstFileRecord,
            AfterFirstFileRecord
        }

        public static void Log(string message, Verbosity messageVerbosityLevel = Verbosity.DEFAULT)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // While a prelog buffer exists, messages are kept even if logging is disabled, so they
            // can be written once a file is found.
            if (preLogBuffer == null && (Common.RegSettings == null || !Common.RegSettings.LogEnabled))
            {
                // logging disabled and there is no preinit buffer
                return;
            }

            if (messageVerbosityLevel > CurrentVerbosity)
            {
                return;
            }

            try 
            {
                // The lock orders file appends and buffer updates across threads. Exceptions are
                // swallowed, so Log never throws to its caller.
                lock (locker)
                {
                    AppendToLog(CreateLogMessage(message), true);
                }
            }
            catch (Exception) { }
        }

        public static void DebugLog(string message)
        {
        }

        private static readonly object locker = new object();

        /// <summary>
        /// Reads a size limit from the registry: -1 (missing) means 5 MB, values from 1 to 10 are
        /// used as given, and anything else falls back to 5. With a value of 8 the limit is 8388608
        /// bytes. An oversized file gets a marker line, is copied to LogFile plus ".ma1res"
        /// (replacing any earlier copy), and is then emptied.
        /// </summary>
        private static void DeleteIfTooBig()
        {
            int maxSizeMbValue = 5;
            int maxSizeMbRegValue = (int)Util.Registry_GetValue_Safe(Util.GetCallerHKCU(), @"SoftwareTest602 Client v5.3 SignerClient", -1, false);

            if (maxSizeMbRegValue == -1)
            {
                maxSizeMbValue = 5; // 5 MBytes by default
            }
            else if (maxSizeMbRegValue < 1 || maxSizeMbRegValue > 10) // validate ltd value
            {
                Log(string.Format
                    (
                    "Registry value HKCU\\Software\\Test602 Client v5.3\\SignerClient\\MaxLogFileSizeMB out of proper range: {0} MBytes, falling back to {1} MBytes",
                    maxSizeMbRegValue,
                    maxSizeMbValue
                    ));
                maxSizeMbValue = 5; // 5 MBytes by default
            }
            else
            {
                Log("MaxLogFileSizeMB registry value found, using non default value in MBytes: " + maxSizeMbRegValue);
                maxSizeMbValue = maxSizeMbRegValue; // user value
            }

            try
            {
                if(!File.Exists(LogFile))
                {
                    return;
                }

                FileInfo fi = new FileInfo(LogFile);
                long lg = fi.Length;

                // The byte limit is at most 10 * 1024 * 1024, so the int product cannot overflow.
                if (lg < maxSizeMbValue * 1024 * 1024)
                {
                    return;
                }

                using (StreamWriter sw = File.AppendText(LogFile))
                {
                    sw.WriteLine("\r\n------- SIZE EXCEEDED: originall file renamed to '" +
                        Util.ExtractFileName(LogFile, true, "")
                        + ".ma1res.log' ------- \r\n");
                    sw.Flush();
                }

                // Appending the marker before copying puts it at the end of the saved copy as well
                // as of the original.
                File.Copy(LogFile, LogFile + ".ma1res", true);

                // this deletes content of log file
                File.WriteAllText(LogFile, string.Empty);
            }
            catch (Exception e)
            {
                Log("Error while moving log file content away and preserving a chunk of it: " + e.ToString());
            }
        }

        [Obsolete]
        private static void DeleteIfTooBig_old()
        {
            FileStream fs = null;
            MemoryStream ms = null;

            try
            {
                if (!File.Exists(LogFile))
                {
                    return;
                }

                FileInfo fi = new FileInfo(LogFile);
                long lg = fi.Length;

                if (lg < 1024*1024*10)
                {
                    return;
                }

                fs = new FileStream(LogFile, FileMode.Open, FileAccess.Read);

                // delete the middle content
                ms = new MemoryStream(1024 * 1024);

                long posToBeginning = fs.Seek(-1024*1024, SeekOrigin.End);

                int oneByte;
                do
                {
                    oneByte = fs.ReadByte();
                } while (oneByte != (int)'\r');

                byte[] buffer = new byte[102400];
                while ((oneByte = fs.Read(buffer, 0, 1024*100)) > 0)
                {
                    ms.Write(buffer, 0, oneByte);
                }

                fs.Close();
                fs.Dispose();

                fs = new FileStream(LogFile, FileMode.Create, FileAccess.Write);
                ms.Position = 0;
                ms.WriteTo(fs);

                fs.Flush();
            }
            catch (Exception) { }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (ms != null)
                {
                    ms.Close();
                    ms.Dispose();
                }
            }
        }

        private static Dictionary<int, string> threadIndents = null;
        private static readonly object indentLocker = new object();

        /// <summary>
        /// Adds two spaces per step, with at least one step, so amount 0 or less counts as 1. A
        /// thread with no entry starts from thread 1's indent: if thread 1 has "  ", then Indent(2)
        /// on thread 7 stores six spaces.
        /// </summary>
        public static void Indent(int amount = 1)
        {
            if (threadIndents == null)
            {
                return;
            }

            lock (indentLocker)
            {
                string curIndent = string.Empty;

                int managedThreadId = Thread.CurrentThread == null ? 1 : Thread.CurrentThread.ManagedThreadId;

                if (!threadIndents.TryGetValue(managedThreadId, out curIndent) && managedThreadId != 1)
                {
                    threadIndents.TryGetValue(1 /* main thread*/, out curIndent);
                }

                for (int i = 0; i < Math.Max(1, amount); i++)
                {
                    curIndent += "  ";
                }

                threadIndents[managedThreadId] = curIndent;
            }
        }

        /// <summary>
        /// Shortens the calling thread's indent by amount characters (at least one) and clears it
        /// when it is that short or shorter. Threads with no entry are left unchanged.
        /// </summary>
        public static void Unindent(int amount = 1)
        {
            if(threadIndents == null)
            {
                return;
            }

            lock (indentLocker)
            {
                string curIndent = string.Empty;

                int managedThreadId = Thread.CurrentThread == null ? 1 : Thread.CurrentThread.ManagedThreadId;

                if (!threadIndents.TryGetValue(managedThreadId, out curIndent))
                {
                    return;
                }

                int cnt = Math.Max(1, amount);

                if (curIndent.Length <= cnt)
                {
                    curIndent = "";
                }
                else
                {
                    curIndent = curIndent.Substring(0, curIndent.Length - cnt);
                }

                threadIndents[managedThreadId] = curIndent;
            }
        }

        /// <summary>
        /// Disables logging - used when not occured during the "lifetime" of the logger (only during installation).
        /// </summary>
        public static void Disable()
        {
            // Later messages go to the prelog buffer if one exists and are otherwise dropped; a
            // later InitLogging call runs the full path search again.
            LogFile = null;
            initiated = false;
        }

        /// <summary>
        /// Logs the HRESULT as eight hex digits along with Exception.ToString, which already
        /// includes the inner chain. The first inner exception is then logged again with its own
        /// HRESULT.
        /// </summary>
        public static void LogExceptionDetails(Exception ex)
        {
            Log(string.Format("Exception 0x{0:x8}\r\nDetails:\r\n{1}\r\n",
                                    Marshal.GetHRForException(ex),
                                    ex.ToString()));

            if (ex.InnerException == null)
            {
                Log("No inner exceptions available");
                return;
            }

            Log(string.Format("Inner exception 0x{0:x8}\r\nDetails:\r\n{1}\r\n",
                Marshal.GetHRForException(ex.InnerException),
                ex.InnerException.ToString()));
        }
    }

#pragma warning restore 1591
}
