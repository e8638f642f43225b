using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Test;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace QuameLor.Core.Logging
{
    using Encoding = System.Text.Encoding; // QuameLor.Core.Encoding is a namespace
    /// <summary>
    /// <para>Helper class that allows us to store any logs that we need to output to a logging file.</para>
    /// </summary>
    public partial class Logger
    {
        /// <summary>
        /// Logging file name.
        /// </summary>
        internal const string LogName = "LTDSigner.log";

        /// <summary>
        /// Path to the stored log file.
        /// </summary>
        public static string LogFile = String.Empty;

        /// <summary>
        /// The user has the ability to log more information for diagnostic purposes.
        /// </summary>
        public static Verbosity CurrentVerbosity = Verbosity.DEFAULT;

        /// <summary>
        /// TRUE if the log file path is set.
        /// </summary>
        private static bool _logInitialized = false;

        /// <summary>
        /// Desired log file name. If not set, we'll try to look for one.
        /// </summary>
        private static string _desiredLogFileName = String.Empty;

        /// <summary>
        /// Stores log messages before there is a log file. These shall be appended to the beginning of the first log file.
        /// </summary>
        private static StringBuilder PreLogBuffer = null;

        /// <summary>
        /// The number of the currently running process.
        /// </summary>
        private static int _currentProcess = -1;

        /// <summary>
        /// Identifies which application is producing the logs. By default empty, but the loading party can set it to e.g. give the name of the application.
        /// </summary>
        private static string _applicationTag = string.Empty;

        /// <summary>
        /// Guards writing of log messages.
        /// </summary>
        private static readonly object SliderLock = new object();

        /// <summary>
        /// Indentation strings per managed thread id.
        /// </summary>
        private static Dictionary<int, string> indentLevelForThreads = null;

        /// <summary>
        /// Guards the thread indentation tracking.
        /// </summary>
        private static readonly object IndentLock = new object();

        /// <summary>
        /// Path to the user's desktop.
        /// </summary>
        private static string DesktopPath;

        /// <summary>
        /// Stores log messages that could not be written to the log file.
        /// </summary>
        private static readonly ForgettingStringBuilder LogStats = new ForgettingStringBuilder(256);

        public class Options
        {
            public string LogFilePath;
            public string AppTag;
        }

        public enum PreLogBufferOutputType
        {
            /// <summary>
            /// Buffered text is written ahead of the first message appended to the file.
            /// </summary>
            BeforeFirstFileRecord,
            /// <summary>
            /// Buffered text is written right after the first message appended to the file.
            /// </summary>
            AfterFirstFileRecord
        }

        /// <summary>
        /// Amount of detail that gets logged.
        /// </summary>
        public enum Verbosity
        {
            DEFAULT,
            VERBOSE,

            // Levels named by callers. Each one is logged like DEFAULT (always) or like VERBOSE
            // (only when CurrentVerbosity is VERBOSE), by the amount of detail its name tells.
            Normal = DEFAULT, NORMAL = DEFAULT, INFO = DEFAULT, Info = DEFAULT, Informational = DEFAULT,
            INFORMATIVE = DEFAULT, Basic = DEFAULT, BASIC = DEFAULT, CONCISE = DEFAULT, IMPORTANT = DEFAULT,
            REGULAR = DEFAULT, Essential = DEFAULT, Error = DEFAULT, ERROR = DEFAULT, Errors = DEFAULT,
            WARNING = DEFAULT, Warnings = DEFAULT, Main = DEFAULT, Minimal = DEFAULT, Release = DEFAULT,
            VERBOSITY_LOW = DEFAULT, Events = DEFAULT, FileAndEventLog = DEFAULT, L0_Min = DEFAULT,
            Verbose = VERBOSE, Verbose99 = VERBOSE, DEBUG = VERBOSE, Debug = VERBOSE, DebugSimple = VERBOSE,
            DEBUGGING_INFO = VERBOSE, Detailed = VERBOSE, DETAILED = VERBOSE, DETAILS = VERBOSE, Full = VERBOSE,
            FULL = VERBOSE, Fine = VERBOSE, ALL = VERBOSE, AllMessages = VERBOSE, EXTENSIVE = VERBOSE,
            LOG_CONTENT = VERBOSE, VERBOSITY_HIGH = VERBOSE, Trace = VERBOSE, TRACE = VERBOSE, L3_Output = VERBOSE
        }

        /// <summary>
        /// If InitPreLogBuffer is never called, this keeps its default value,
        /// BeforeFirstFileRecord.
        /// </summary>
        private static PreLogBufferOutputType mPreLogBufferOutputType;

        /// <summary>
        /// Gets whether logging is enabled.
        /// </summary>
        public static bool LogEnabled
        {
            get
            {
                return RegistrySettings.LogEnabled;
            }
        }

        /// <summary>
        /// <para>Initializes the pre log buffer.</para>
        /// </summary>
        /// <param name="outputType">Where to output the pre log buffer to.</param>
        public static void InitPreLogBuffer(PreLogBufferOutputType outputType = PreLogBufferOutputType.BeforeFirstFileRecord)
        {
            PreLogBuffer = new StringBuilder();
            mPreLogBufferOutputType = outputType;
            // Setting up indentation here lets Indent and Unindent work before InitLogging runs.
            InitThreadIndentationTracking();
        }

        /// <summary>
        /// Initialize the thread indentation tracking dictionary.
        /// </summary>
        private static void InitThreadIndentationTracking()
        {
            // The dictionary is created only once, so repeated initialization keeps existing
            // per-thread indents. Thread 1 starts with no indent.
            if (indentLevelForThreads != null) { return; }

            // Add an entry for the main thread
            indentLevelForThreads = new Dictionary<int, string>()
            {
                { 1, string.Empty }
            };
        }

        /// <summary>
        /// Initialize the location of the logging file.
        /// </summary>
        /// <param name="desiredLogFileName">File name in which to store the logs.</param>
        public static void InitLogging(string desiredLogFileName, int processID, string AppTag = null, bool allowCustomLogFile = true)
        {
            Util.CheckInitialized();

            // Process id, tag and file name are updated on every call, even after initialization.
            // Only the file lookup below runs once.
            _currentProcess = processID;
            _applicationTag = Util.StringOrEmpty(AppTag);
            _desiredLogFileName = desiredLogFileName;

            InitThreadIndentationTracking();

            // Initialize only once
            if (_logInitialized) { return; }

            // If logging is not enabled, do not keep the pre log buffer
            if (!RegistrySettings.LogEnabled)
            {
                // Dropping the buffer also makes later Log calls return early, because Log checks
                // LogEnabled only when the buffer is null.
                if (PreLogBuffer != null)
                {
                    PreLogBuffer.Clear();
                    PreLogBuffer = null;
                }

                return;
            }

            // There may be a custom log file defined in registry
            var registryCustomLogFile = allowCustomLogFile ? RegistrySettings.ReadCustomLogFile() : string.Empty;
            if (!string.IsNullOrWhiteSpace(registryCustomLogFile))
            {
                Log(
                    message: $"Registry custom log file: {registryCustomLogFile}"
                );

                // For example, "%TEMP%\Logs" becomes the user's temp folder followed by "\Logs".
                // The extra log line appears only when expansion changed the text.
                var expandedCustomLogFile = Environment.ExpandEnvironmentVariables(registryCustomLogFile);
                if (!registryCustomLogFile.EqualsIgnoreCase(expandedCustomLogFile))
                {
                    Log(
                        message: $"Registry custom log file - after expanding environment variables: {expandedCustomLogFile}"
                    );

                    registryCustomLogFile = expandedCustomLogFile;
                }

                try
                {
                    int lastBackslashIndex = registryCustomLogFile.LastIndexOf('\\');                    
                    // A path without a backslash skips both branches and is used exactly as given.
                    if(lastBackslashIndex != -1)
                    {
                        // A last segment containing a dot is taken as a file name. Only its parent
                        // folder is created, and the path itself stays unchanged.
                        if (registryCustomLogFile.Substring(lastBackslashIndex + 1).Contains("."))
                        {
                            Log("Registry custom path refers to a file, expecting a folder...");

                            var customLogDir = Directory.CreateDirectory(registryCustomLogFile.Substring(0, lastBackslashIndex));
                        }
                        else
                        {
                            Log("Registry custom path refers to a folder.");
                            var customLogDir = Directory.CreateDirectory(registryCustomLogFile);
                            // A folder path gets the desired file name appended, or LogName when
                            // none was given.
                            var customLogFilePath = Path.Combine(registryCustomLogFile, !string.IsNullOrEmpty(desiredLogFileName) ? desiredLogFileName : LogName);
                            Log(
                                message: $"Registry custom log file path: {customLogFilePath}"
                            );

                            registryCustomLogFile = customLogFilePath;
                        }
                    }

                }
                catch(Exception ex)
                {
                    Log(
                        message: $"Registry custom log file: Lookup failed: {ex}"
                    );
                    // On failure the path is emptied, so the search below falls through to
                    // FindLogFile. DesktopPath is not set on this route.
                    registryCustomLogFile = String.Empty;
                }
            }
            else
            {
                // First of all, we need to get the correct path to the user's desktop
                DesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                Log(
                    message: $"Desktop (may be superceded by other locations), got desktop: {DesktopPath}"
                );
            }

            if (!string.IsNullOrWhiteSpace(registryCustomLogFile))
            {
                if (IsLoggableFile(registryCustomLogFile, true))
                {
                    LogFile = registryCustomLogFile;
                    AddLogFileAppendix();
                    _logInitialized = true;
                    return;
                }
            }

            // Try to find the log file
            if (FindLogFile())
            {
                // AddLogFileAppendix runs before _logInitialized is set, so its own Log calls
                // still go to the pre-log buffer. They reach the file only on the first append,
                // after any clearing, so they are never copied into the ".old" backup.
                AddLogFileAppendix();
                _logInitialized = true;
                return;
            }

            // _logInitialized stays false here. Messages keep going to the pre-log buffer (if one
            // exists), and a later InitLogging call retries the lookup.
            Log(
                message: "WARNING: Could not find custom log path location, log file will be written to default location instead."
            );
        }

        /// <summary>
        /// Finds the correct location in which to store the log file.
        /// </summary>
        public static bool FindLogFile()
        {
            Util.CheckInitialized();

            // If the log file is already set correctly, stop here
            if (!String.IsNullOrEmpty(LogFile))
            {
                // A path that is set but whose file is gone triggers a new search.
                if (File.Exists(LogFile)) { return true; }
            }

            String logName = String.IsNullOrWhiteSpace(_desiredLogFileName) ? LogName : _desiredLogFileName;

            String appDataHomePath = String.Empty;
            String appDataPath = String.Empty;
            string homeFolder = Util.GetHomeFolder(null);
            // With no home folder, both home candidates stay empty, and IsLoggableFile rejects
            // empty paths.
            if (homeFolder != null)
            {
                appDataHomePath = Path.Combine(homeFolder, logName);
                appDataPath = String.Concat(appDataHomePath, ".tmp");
            }

            String desktopPath = DesktopPath + @"\" + logName;
            String deskTopTempPath = String.Concat(desktopPath, ".tmp");

            // Try to find the log paths
            if (IsLoggableFile(appDataHomePath, true)) { LogFile = appDataHomePath; }
            else if (IsLoggableFile(appDataPath, false)) { LogFile = appDataPath; }
            else if (IsLoggableFile(desktopPath, true)) { LogFile = desktopPath; }
            else if (IsLoggableFile(deskTopTempPath, false)) { LogFile = deskTopTempPath; }
            else
            {
                // Criteria not met, failure
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if can log to a filename
        /// </summary>
        /// <param name="filename">The file to check.</param>
        /// <param name="createIfNotExists">Whether to create the file if it does not exist.</param>
        /// <returns>TRUE if the file can be written to.</returns>
        static bool IsLoggableFile(string filename, bool createIfNotExists)
        {
            // Every attempt below logs through Log. Before initialization those lines land in the
            // pre-log buffer, so the chosen path and any failures are recorded in the file later.
            if (string.IsNullOrEmpty(filename)) { return false; }

            try
            {
                FileStream fileStream = null;
                if (!File.Exists(filename) && createIfNotExists)
                {
                    Log(
                        message: $"IsLoggableFile: File {filename} does not exist; will try to create"
                    );

                    fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write);
                }
                else
                {
                    Log(
                        message: $"IsLoggableFile: File {filename} exists; will try to append to"
                    );

                    // This branch also handles a missing file when createIfNotExists is false.
                    // FileMode.Open then throws, and the catch returns false, so the ".tmp"
                    // candidates are used only if they already exist.
                    fileStream = new FileStream(filename, FileMode.Open, FileAccess.Write);
                }

                if (fileStream != null)
                {
                    Log(
                        message: "IsLoggableFile: accessing FS"
                    );

                    // "\r\n" is two bytes in UTF-8 and two characters long, so newline.Length
                    // serves as the byte count both for the write and for trimming it back off
                    // when logging is disabled.
                    string newline = "\r\n";

                    // Seek to the end of the file
                    long fileLength = fileStream.Seek(0, SeekOrigin.End);

                    // Insert a newline character before the actual message (mimic classic logging)
                    fileStream.Write(Encoding.UTF8.GetBytes(newline), 0, newline.Length);

                    // Drop the newline if we are not configured to log (essentially keeping the file empty as if it didn't exist)
                    if (!LogEnabled) { try { fileStream.SetLength(fileStream.Length - newline.Length); } catch (Exception) { } }

                    // Close and clean up the file stream
                    fileStream.Close();
                    fileStream.Dispose();

                    Log(
                        message: "IsLoggableFile: closed FS, log file is ok"
                    );
                }

                Log(
                    message: $"Filename {filename} is a valid / usable"
                );
                return true;
            }
            catch (Exception ex)
            {
                Log(
                    message: $"Filename failure: {ex}"
                );
                return false;
            }
        }

        /// <summary>
        ///     <para>Creates a log message and returns it to the user.</para>
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <returns>A formatted log message</returns>
        public static string CreateLogMessage(string message)
        {
            int currentManagedThreadId = Util.GetCurrentManagedThreadId();
            string threadIndent = string.Empty;
            lock (IndentLock)
            {
                if (indentLevelForThreads != null)
                {
                    // Threads without their own entry borrow the main thread's indentation. Thread 1
                    // itself falls back to empty.
                    if (!indentLevelForThreads.TryGetValue(currentManagedThreadId, out threadIndent) && currentManagedThreadId > 1)
                    {
                        indentLevelForThreads.TryGetValue(1, out threadIndent);
                    }
                }
            }

            // For thread 5, process 1234 and tag "Signer" this yields "[<time> | 5p1234 | Signer |
            // <indent>]   message". With an empty tag, the " | Signer" part is left out.
            return string.Format(
                "[{0} | {1}p{2}{3} | {4}]   {5}",
                DateTime.Now,
                currentManagedThreadId,
                _currentProcess,
                string.IsNullOrEmpty(_applicationTag) ? string.Empty : " | " + _applicationTag,
                threadIndent,
                message
                );
        }

        /// <summary>
        /// <para>Appends a log message to the end of file at the file stream.</para>
        /// </summary>
        /// <param name="logMessage">The log message to be appended</param>
        /// <param name="addNewLine">Whether a new line character should be included for newly added logs.</param>
        public static void AppendToLog(String logMessage, bool addNewLine = true)
        {
            if(_logInitialized)
            {
                if (File.Exists(LogFile))
                {
                    try
                    {
                        using (StreamWriter sw = File.AppendText(LogFile))
                        {
                            // Order on each successful append: the pre-log buffer (for
                            // BeforeFirstFileRecord), then earlier failed messages from LogStats,
                            // then this message, then the pre-log buffer (for
                            // AfterFirstFileRecord). WritePreLogBuffer discards the buffer after
                            // writing, so it appears in the file only once.
                            if (mPreLogBufferOutputType == PreLogBufferOutputType.BeforeFirstFileRecord)
                            {
                                WritePreLogBuffer(sw);
                            }

                            if (LogStats.IsEmpty == false)
                            {
                                try
                                {
                                    sw.WriteLine(LogStats.ToString());
                                    // LogStats is cleared only after its text was written. If the
                                    // write fails, the saved messages are kept for the next
                                    // attempt.
                                    LogStats.Clear();

                                }
                                catch (Exception)
                                {
                                }
                            }

                            if (addNewLine)
                            {
                                sw.WriteLine(logMessage);
                            }
                            else
                            {
                                sw.Write(logMessage);
                            }

                            if (mPreLogBufferOutputType == PreLogBufferOutputType.AfterFirstFileRecord)
                            {
                                WritePreLogBuffer(sw);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // adding the message to the buffer
                        if (addNewLine)
                        {
                            // A failed write keeps the message in LogStats with a prefix, and the
                            // next successful append writes it out.
                            LogStats.AppendLine("Logging failed, adding to LogStats " + logMessage);
                        }
                        else
                        {
                            LogStats.Append("Logging failed, adding to LogStats " + logMessage);
                        }
                    }
                    return;
                }
            }

            // log initialization failed, check if we can buffer the values to print it later
            if (PreLogBuffer != null)
            {
                // The size is checked before appending, so one message may push the buffer past
                // 1024 * 1024 = 1048576 characters. After that, later messages are dropped until a
                // file takes over.
                if (PreLogBuffer.Length < 1024 * 1024)
                {
                    if (addNewLine) { PreLogBuffer.AppendLine(logMessage); }
                    else { PreLogBuffer.Append(logMessage); }
                }
            }
        }

        /// <summary>
        /// <para>Sets the current amount of indentation of the current thread.</para>
        /// </summary>
        /// <param name="amount">The indentation level for the thread</param>
        public static void SetCurrentThreadIndentation(int amount)
        {
            if (indentLevelForThreads == null) { return; }

            String indent = String.Empty;
            // Negative amounts produce an empty indent, and the value replaces the thread's
            // current indent rather than adding to it.
            for (int i = 0; i < Math.Max(0, amount); ++i)
            {
                indent += LoggerConstants.IndentString;
            }

            lock (IndentLock)
            {
                indentLevelForThreads[Util.GetCurrentManagedThreadId()] = indent;
            }
        }

        /// <summary>
        /// <para>Gets the indentation level for the current thread.</para>
        /// </summary>
        /// <returns>Indentation level for the current thread ID.</returns>
        public static int GetCurrentThreadIndentation()
        {
            return Logger.GetIndentation(Util.GetCurrentManagedThreadId());
        }

        /// <summary>
        /// <para>Gets the indentation level for a thread.</para>
        /// </summary>
        /// <returns>Indentation level for a thread ID.</returns>
        public static int GetIndentation(int threadId)
        {
            lock (IndentLock)
            {
                if (indentLevelForThreads != null)
                {
                    if (indentLevelForThreads.TryGetValue(threadId, out string indent))
                    {
                        return indent.Length;
                    }
                }

                return 0;
            }
        }

        private static void WritePreLogBuffer(StreamWriter sw)
        {
            if (PreLogBuffer != null)
            {
                if (PreLogBuffer.Length > 0)
                {
                    sw.WriteLine("Pre-log buffer");
                    sw.Write(PreLogBuffer.ToString());
                    sw.WriteLine("Pre-log buffer ends");
                    PreLogBuffer.Clear();
                    PreLogBuffer = null;
                }
            }
        }

        /// <summary>
        ///     <para>Logs a message in the log file.</para>
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void Log(string message, Verbosity messageVerbosityLevel = Verbosity.DEFAULT)
        {
            if (String.IsNullOrEmpty(message)) { return; }

            // In case logging is disabled, we don't allocate the pre-log stringbuilder, it is null 
            if (PreLogBuffer == null)
            {
                if (!LogEnabled)
                {
                    return;
                }
            }

            // DEFAULT is 0 and VERBOSE is 1, so VERBOSE messages pass only when CurrentVerbosity
            // is VERBOSE.
            if (messageVerbosityLevel > CurrentVerbosity) return;

            try
            {
                // Exceptions are swallowed here so that logging never throws into the caller.
                lock (SliderLock)
                {
                    AppendToLog(CreateLogMessage(message));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Log if a given condition is true.
        /// </summary>
        /// <param name="condition">Condition to check before logging.</param>
        /// <param name="message">Message to log.</param>
        /// <param name="messageVerbosityLevel">The verbosity level to log with.</param>
        public static void LogIf(bool condition, string message, Verbosity messageVerbosityLevel = Verbosity.DEFAULT)
        {
            if (!condition) { return; }
            Log(message, messageVerbosityLevel);
        }

        /// <summary>
        /// Log if a given condition is true.
        /// </summary>
        /// <param name="predicate">Condition to check before logging.</param>
        /// <param name="message">Message to log.</param>
        /// <param name="messageVerbosityLevel">The verbosity level to log with.</param>
        public static void LogIf(Func<bool> predicate, string message, Verbosity messageVerbosityLevel = Verbosity.DEFAULT)
        {
            if (!predicate()) { return; }
            Log(message, messageVerbosityLevel);
        }

        /// <summary>
        /// Logs a composite format string filled with the given arguments.
        /// </summary>
        public static void Log(string format, Verbosity messageVerbosityLevel, params object[] args)
        {
            Log(args == null || args.Length == 0 ? format : string.Format(format, args), messageVerbosityLevel);
        }

        /// <summary>
        /// Logs a composite format string filled with the given texts.
        /// </summary>
        public static void Log(string format, string[] args)
        {
            Log(format, Verbosity.DEFAULT, args);
        }

        /// <summary>
        /// Logs a message followed by the exception it is about.
        /// </summary>
        public static void Log(Exception ex, string message, Verbosity messageVerbosityLevel = Verbosity.DEFAULT)
        {
            Log(ex == null ? message : message + ": " + ex, messageVerbosityLevel);
        }

        public static void DebugLog(string message)
        {
        }

        private static void AddLogFileAppendix()
        {
            int desiredLogFileSizeMax = 5; // Default size 5 MB

            int shadowMaxSize = (int)Util.Registry_GetValue_Safe(Util.GetCallerHKCU(), "LOG_MaxSize", -1, false);
            // -1 is the fallback passed to the registry read, so it means "not set".
            if (shadowMaxSize == -1)
            {
                // The log file max size was not set in the registry; use default.
                desiredLogFileSizeMax = 5;  // default size 5 Mb
            }
            else if (shadowMaxSize < 1 || shadowMaxSize > 30)
            {
                // The log file max size set in the registry is outside the range of 1-30; use default size.
                Log($"The log file size set in the registry is {shadowMaxSize}, outside the accepted range of 1-40; using default size {desiredLogFileSizeMax}");
                desiredLogFileSizeMax = 5;  // default size 5 Mb
            }
            else
            {
                // Use log file max size set in the registry.
                Log($"Use locally set log file size {shadowMaxSize}");
                desiredLogFileSizeMax = shadowMaxSize;
            }

            // Check if actual log file should be cleared, i.e. maximum file size exceeded.
            try
            {
                // Clear the current log file if we exceed the maximum size.
                if (File.Exists(LogFile))
                {
                    FileInfo f = new FileInfo(LogFile);
                    // The comparison uses >=, so a file of exactly the limit is cleared. For
                    // example, the default 5 gives 5 * 1024 * 1024 = 5242880 bytes, and the
                    // maximum 30 gives 31457280.
                    if (f.Length >= (desiredLogFileSizeMax) * 1024 * 1024)
                    {
                        // Add indicator that log file will be cleared.
                        using (StreamWriter sw = File.AppendText(LogFile))
                        {
                            // This notice is appended before the copy, so it ends up as the last
                            // line of the ".old" backup. The cleared file does not contain it.
                            sw.WriteLine($"{Util.ExtractFileName(LogFile, true, "")} size exceeded; file will be cleared.");
                            sw.Flush();
                        }
                        // Create old log file backup before clearing.
                        File.Copy(LogFile, String.Concat(LogFile, ".old"), true);
                        File.WriteAllText(LogFile, string.Empty);
                        // Veldaren is notified only when a file was actually cleared.
                        if (Common.SpecMode == SpecialMode.VELDAREN)
                        {
                            Veldaren.OnLogCleared();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log($"Logger append appendix exception: {e.ToString()}");
            }
        }

        /// <summary>
        /// Indents logs following this call by the specified amount.
        /// 
        /// If a negative value is given, the call an unindent instead.
        /// </summary>
        /// <param name="amount">The amount of indentation to apply.</param>
        public static void Indent(int amount = 1)
        {
            // Unindent if the amount is negative
            if (amount < 0) { Unindent(Math.Abs(amount)); return; }
            else if (amount == 0) { return; }

            if (indentLevelForThreads == null) { return; }
            lock (IndentLock)
            {
                string indent = string.Empty;

                int currentThreadId = Util.GetCurrentManagedThreadId();
                // A thread with no entry starts from the main thread's current indent and gets its
                // own entry from then on.
                if (!indentLevelForThreads.TryGetValue(currentThreadId, out indent))
                {
                    if (currentThreadId != 1)
                    {
                        indentLevelForThreads.TryGetValue(1, out indent);
                    }
                }

                // At least one level is added. Zero and negative amounts have already returned or
                // been redirected above.
                for (int i = 0; i < Math.Max(1, amount); ++i)
                {
                    indent += LoggerConstants.IndentString;
                }

                indentLevelForThreads[currentThreadId] = indent;
            }
        }

        /// <summary>
        /// Indents logs following this call if condition is true.
        /// 
        /// If a negative value is given, the call an unindent instead.
        /// </summary>
        /// <param name="condition">Condition to check before indenting.</param>
        /// <param name="amount">The amount of indentation to apply.</param>
        public static void IndentIf(bool condition, int amount = 1)
        {
            if (!condition) { return; }
            Indent(amount);
        }

        /// <summary>
        /// Unindents logs following this call by the specified amount.
        /// </summary>
        /// <param name="amount">The amount of indentation to remove.</param>
        public static void Unindent(int amount = 1)
        {
            if (amount == 0) { return; }
            if (indentLevelForThreads == null) { return; }

            lock (IndentLock)
            {
                string indent = string.Empty;
                var currentThreadId = Util.GetCurrentManagedThreadId();
                // A thread that never indented has no entry to reduce, so nothing changes.
                if (!indentLevelForThreads.TryGetValue(currentThreadId, out indent))
                {
                    return;
                }

                int indents = Math.Max(1, amount);
                // The amount is taken off as that many characters from the end, and the result
                // never goes below an empty string.
                if (indent.Length <= indents)
                {
                    indent = "";
                }
                else
                {
                    indent = indent.Substring(0, indent.Length - indents);
                }

                indentLevelForThreads[currentThreadId] = indent;
            }
        }

        /// <summary>
        /// Unindents logs following this call if condition is true.
        /// </summary>
        /// <param name="condition">Condition to check before unindenting.</param>
        /// <param name="amount">The amount of indentation to remove.</param>
        public static void UnindentIf(bool condition, int amount = 1)
        {
            if (!condition) { return; }
            Unindent(amount);
        }

        /// <summary>
        /// Sets the logger state to disabled, no longer logging.
        /// </summary>
        public static void Disable()
        {
            // After this, messages are buffered only if a pre-log buffer still exists, and
            // InitLogging can find a file again.
            LogFile = String.Empty;
            _logInitialized = false;
        }

        /// <summary>
        /// Log exception HResult and its message (also HResult and the message of possible inner exception)
        /// </summary>
        /// <param name="ex">Exception have HRESULT and Message attributes</param>
        public static void LogExceptionDetails(Exception ex)
        {
            Log(
                string.Format("Exception HResult {0}, message = \"{1}\"", Marshal.GetHRForException(ex), ex.ToString()),
                Verbosity.DEFAULT
                );

            if (ex.InnerException == null)
            {
                Log("Exception had no inner exception",
                    Verbosity.DEFAULT
                    );
            }
            else
            {
                // Only the first inner exception gets its own HRESULT line. Deeper levels appear
                // only through ToString of the outer exceptions.
                Log(
                string.Format("Exception's inner exception -> HResult {0}, message = \"{1}\"", Marshal.GetHRForException(ex.InnerException), ex.InnerException.ToString()),
                Verbosity.DEFAULT
                );
            }
        }
    }
}
