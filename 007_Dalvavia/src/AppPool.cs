/*
 * Keeps a fixed-size array of external worker processes that exchange text lines with this program
 * over redirected stdin and stdout, starting them lazily and handing each to one caller at a time.
 * GetProcess polls GetFreeProcess every 100 ms; GetFreeProcess, under a lock, scans the slots and
 * either reuses an idle worker or starts a process in an empty or exited slot, checking its
 * startup line and sending the init and config commands. ProcessCommand takes a worker, sends one
 * command through WorkerProcessInfo.GetResponse and returns it with FreeProcess, which sets the
 * status that later scans read. WaitingForCommand makes a worker reusable, Assigned and Working
 * keep it taken, and Exitting keeps it skipped until its process has ended.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Dalvavia
{
    /// <summary>
    /// Application pool http://www.aspheute.com/english/20040105.asp, http://www.codeproject.com/dotnet/threadpools.asp, http://support.microsoft.com/kb/q119398/
    /// </summary>
    public class AppPool
    {
        /// <summary>
        /// One slot per allowed process, sized by MaxProcesses in Init; slots start null and are
        /// filled by GetFreeProcess, which also replaces a slot whose process has exited.
        /// </summary>
        WorkerProcessInfo[] _pool;
        string _ExecPath; // EXE to be spawned for each process in the pool
        string _WorkingDirectory;
        string _Arguments;
        /// <summary>
        /// Zero or a negative value turns the per-worker usage limit in ProcessCommand off; with 5,
        /// a worker is sent "Exit" after its sixth command.
        /// </summary>
        int _MaxUsageCount = -1;
        bool _WaitForStartupResponse;
        /// <summary>
        /// Compared with the first stdout line of a new worker once trailing CR and LF are trimmed;
        /// when empty, no startup line is awaited even if _WaitForStartupResponse is set.
        /// </summary>
        string _StartupResponse = "";
        /// <summary>
        /// Written to each newly started worker, and only then, before it is handed out; a reused
        /// idle worker does not get it again.
        /// </summary>
        string _InitCommand = "";
        private string _ConfigCommand = string.Empty;
        /// <summary>
        /// Lets the startup wait skip stdout lines that do not start with _StartupResponse, and is
        /// copied into each new WorkerProcessInfo as IgnoreUnexpectedLines.
        /// </summary>
        bool _IgnoreUnexpectedResponse;

        int Locker;
        /// <summary>
        /// Serializes the slot scan and the process start, so two callers cannot claim the same
        /// idle worker or start two processes in one slot.
        /// </summary>
        object GetFreeProcLock = new object();
        /// <summary>
        /// Limits the "All processes are busy" message to at most one per 60 seconds.
        /// </summary>
        DateTime LastBusyLog = DateTime.MinValue;
        /// <summary>
        /// When set, ProcessCommand sends SetDebugLogID, and SetDebugLogSignPDF if DebugLogSignPDF
        /// is on, before each command and ignores their replies.
        /// </summary>
        public bool setDebugLogInProcessCommand = false;
        /// <summary>
        /// Keeps a worker with a wrong startup line running; the start still counts as failed and
        /// throws.
        /// </summary>
        public bool DontEndOnUnexpectedResponse = false;

        /// <summary>
        /// The shorter constructors fill in defaults: 32 processes, no usage limit, no startup
        /// wait, empty init and config commands, and unexpected lines not ignored.
        /// </summary>
        public AppPool(string ExecPath, string WorkingDirectory, string Arguments)
        {
            Init(ExecPath, WorkingDirectory, Arguments, 32, -1, false, "", "", "", false);
        }

        public AppPool(string ExecPath, string WorkingDirectory, string Arguments, int MaxProcesses)
        {
            Init(ExecPath, WorkingDirectory, Arguments, MaxProcesses, -1, false, "", "", "", false);
        }

        public AppPool(string ExecPath, string WorkingDirectory, string Arguments, int MaxProcesses, int MaxUsageCount)
        {
            Init(ExecPath, WorkingDirectory, Arguments, MaxProcesses, MaxUsageCount, false, "", "", "", false);
        }

        public AppPool(string ExecPath, string WorkingDirectory, string Arguments, int MaxProcesses, int MaxUsageCount, bool WaitForStartupResponse, string StartupResponse)
        {
            Init(ExecPath, WorkingDirectory, Arguments, MaxProcesses, MaxUsageCount, WaitForStartupResponse, StartupResponse, "", "", false);
        }

        public AppPool(string ExecPath, string WorkingDirectory, string Arguments, int MaxProcesses, int MaxUsageCount, bool WaitForStartupResponse, string StartupResponse, bool IgnoreUnexpectedResponse)
        {
            Init(ExecPath, WorkingDirectory, Arguments, MaxProcesses, MaxUsageCount, WaitForStartupResponse, StartupResponse, "", "", IgnoreUnexpectedResponse);
        }

        public AppPool(string ExecPath, string WorkingDirectory, string Arguments, int MaxProcesses, int MaxUsageCount, bool WaitForStartupResponse, string StartupResponse, string InitCommand, bool IgnoreUnexpectedResponse)
        {
            Init(ExecPath, WorkingDirectory, Arguments, MaxProcesses, MaxUsageCount, WaitForStartupResponse, StartupResponse, InitCommand, "", IgnoreUnexpectedResponse);
        }

        public AppPool(string ExecPath, string WorkingDirectory, string Arguments, int MaxProcesses, int MaxUsageCount, bool WaitForStartupResponse, string StartupResponse, string InitCommand, string ConfigCommand, bool IgnoreUnexpectedResponse)
        {
            Init(ExecPath, WorkingDirectory, Arguments, MaxProcesses, MaxUsageCount, WaitForStartupResponse, StartupResponse, InitCommand, ConfigCommand, IgnoreUnexpectedResponse);
        }

        void Init(string ExecPath, string WorkingDirectory, string Arguments, int MaxProcesses, int MaxUsageCount,
            bool WaitForStartupResponse, string StartupResponse, string InitCommand, string ConfigCommand, bool IgnoreUnexpectedResponse)
        {
            // The executable is checked before any field is set, so a failing constructor leaves
            // nothing half stored.
            if (!File.Exists(ExecPath))
            {
                throw new FileNotFoundException(string.Format("Worker process not found: '{0}'", ExecPath));
            }

            _Arguments = Arguments;

            // The non-greedy pattern masks each PWD(...) group on its own, so "-u a PWD(x) PWD(y)"
            // is logged as "-u a *** ***".
            var argumentsForLog = new Regex(@"PWD\(.*?\)").Replace(Arguments, "***");

            Utils.Log(Utils.LogLevels.Info, "Creating application pool for {0}", Path.GetFileName(ExecPath));
            Utils.Log(Utils.LogLevels.Info, " - Executable path: '{0}'", _ExecPath = ExecPath);
            Utils.Log(Utils.LogLevels.Info, " - Working dir: '{0}'", _WorkingDirectory = WorkingDirectory);
            Utils.Log(Utils.LogLevels.Info, " - Arguments: '{0}'", argumentsForLog);
            Utils.Log(Utils.LogLevels.Info, " - WaitForStartupResponse: {0}", _WaitForStartupResponse = WaitForStartupResponse);
            Utils.Log(Utils.LogLevels.Info, " - IgnoreUnexpectedResponse: '{0}", _IgnoreUnexpectedResponse = IgnoreUnexpectedResponse);
            Utils.Log(Utils.LogLevels.Info, " - MaxUsageCount: {0}", _MaxUsageCount = MaxUsageCount);
            Utils.Log(Utils.LogLevels.Info, " - StartupResponse: '{0}'", _StartupResponse = StartupResponse);
            Utils.Log(Utils.LogLevels.Info, " - MaxProceses: {0}", MaxProcesses);
            // Only the lengths of the init and config commands are logged, such as "12B", or
            // "null" when empty.
            Utils.Log(Utils.LogLevels.Info, " - InitCommand: {0}", !string.IsNullOrEmpty(InitCommand) ? InitCommand.Length + "B" : "null");
            _InitCommand = InitCommand;
            Utils.Log(Utils.LogLevels.Info, " - ConfigCommand: {0}", !string.IsNullOrEmpty(ConfigCommand) ? ConfigCommand.Length + "B" : "null");
            _ConfigCommand = ConfigCommand;
            _pool = new WorkerProcessInfo[MaxProcesses];
        }

        ~AppPool()
        {

        }

        /// <summary>
        /// Returns the text between the first '(' and the next ')' of a match, so "PWD(abc)"
        /// becomes "abc"; the process gets the bare value while the logs show ***.
        /// </summary>
        string PasswordMatchEvaluator(Match match)
        {
            var first = match.Value.IndexOf('(');
            var last = match.Value.IndexOf(')', first);
            return match.Value.Substring(first + 1, last - first - 1);
        }

        /// <summary>
        /// Runs on its own thread per worker when LogStdErrOfWorkerProcesses is on, logging each
        /// stderr line at Error level until ReadLine returns null at the end of the stream.
        /// </summary>
        void StdErrorHandler(object obj)
        {
            var p = obj as System.Diagnostics.Process;
            var sr = p.StandardError;
            string s;
            var procName = Path.GetFileName(p.StartInfo.FileName);
            Utils.Log(Utils.LogLevels.Error, "Monitoring stderr of {0}, processID = {1}", procName, p.Id);

            while ((s = sr.ReadLine()) != null)
            {
                Utils.Log(Utils.LogLevels.Error, "{0} error: {1}", procName, s);
            }
        }

        /// <summary>
        /// Returns an idle worker, starts one in an empty or exited slot, or returns null when
        /// every slot is busy. A startup failure, also one that throws, is thrown as
        /// InvalidOperationException only after the lock is released.
        /// </summary>
        WorkerProcessInfo GetFreeProcess()
        {
            // Empty means success; any text put here by the startup check or the catch below turns
            // the call into an InvalidOperationException.
            var s = "";
            WorkerProcessInfo wp = null;

            lock (GetFreeProcLock)
            {
                Locker++;
                try
                {
                    // The scan stops at the first slot that is null, idle or holds an exited
                    // process; with slots [Working, null, WaitingForCommand] it stops at 1, so a
                    // new process is started even though slot 2 is idle.
                    var r = 0;

                    while (r < _pool.Length && _pool[r] != null && (_pool[r].Status != WorkerProcessStatus.WaitingForCommand && !_pool[r].HasExited)) r++;
                    // The scan passed every slot, so each one holds a busy, running worker.
                    if (r == _pool.Length) // all busy, none free
                    {
                        if ((DateTime.Now - LastBusyLog).TotalSeconds > 60)
                        {
                            Utils.Log("AppPool - All processes are busy");
                            LastBusyLog = DateTime.Now;
                        }
                        wp = null;
                    }
                    else if (_pool[r] == null || _pool[r].Process == null || _pool[r].HasExited) // empty or exited slot
                    {
                        // Exit details are logged only for a slot whose old process has exited,
                        // and reading them is wrapped so a failure there does not stop the
                        // restart.
                        if (_pool[r] != null && _pool[r].Process != null && _pool[r].HasExited)
                        {
                            try
                            {
                                Utils.Log("AppPool - Process #{0} exitted. ExitCode = {1}, ExitTime = {2}", r, _pool[r].Process.ExitCode, _pool[r].Process.ExitTime);
                            }
                            catch
                            {
                                // ignore
                            }
                        }
                        Utils.Log("AppPool - Creating new process in slot #{0}", r);
                        _pool[r] = new WorkerProcessInfo { IgnoreUnexpectedLines = _IgnoreUnexpectedResponse };
                        System.Diagnostics.Process p = _pool[r].Process = new System.Diagnostics.Process();
                        // The started process gets the arguments with each PWD(x) replaced by x;
                        // the logged copy has *** instead.
                        var strippedPassword = new Regex(@"PWD\(.*?\)").Replace(_Arguments, PasswordMatchEvaluator);
                        var argumentsForLog = new Regex(@"PWD\(.*?\)").Replace(_Arguments, "***");

                        p.StartInfo.FileName = _ExecPath;
                        if (_WorkingDirectory != null && _WorkingDirectory != "")
                        {
                            p.StartInfo.WorkingDirectory = _WorkingDirectory;
                        }
                        p.StartInfo.Arguments = strippedPassword;
                        Utils.Log("Starting process {0} {1}", p.StartInfo.FileName, argumentsForLog);
                        // Shell execution is turned off because .NET allows stream redirection
                        // only then; the three redirected pipes are how WorkerProcessInfo talks to
                        // the worker.
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.RedirectStandardInput = true;
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.RedirectStandardError = true;
                        p.StartInfo.CreateNoWindow = true;
                        p.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                        p.StartInfo.StandardErrorEncoding = System.Text.Encoding.UTF8;
                        p.Start();
                        Utils.Log("Default StandardInput.AutoFlush = {0}", p.StandardInput.AutoFlush);
                        // Each command written then reaches the worker at once instead of waiting
                        // in the writer's buffer.
                        p.StandardInput.AutoFlush = true;
                        // The setting is read each time a process starts, so a change applies to
                        // workers started later.
                        var logStdErr = Configuration.GetBool("LogStdErrOfWorkerProcesses", false);
                        if (logStdErr)
                        {
                            var thr = new Thread(StdErrorHandler);
                            thr.Start(p);
                        }
                        if (_WaitForStartupResponse && _StartupResponse != "")
                        {
                            Utils.Log("Waiting for worker process startup response...");
                            string resp = "";
                            while (true)
                            {
                                // ReadLine gives null at the end of stdout; null is never skipped,
                                // so a worker that exits ends the loop.
                                resp = p.StandardOutput.ReadLine();
                                if (_IgnoreUnexpectedResponse && resp != null && !resp.StartsWith(_StartupResponse))
                                {
                                    Utils.Log("Skipping WP response: {0}", resp);
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            Utils.Log("Worker process response: '{0}'", resp);
                            // Refresh is needed before HasExited so a worker that died instead of
                            // answering is detected.
                            p.Refresh();
                            var hasExited = p.HasExited;
                            Utils.Log(Utils.LogLevels.Info, "HasExited = {0}", hasExited);
                            if (hasExited)
                            {
                                s = string.Format("Unable to start worker process: {0} {1}", _ExecPath, argumentsForLog);
                                // The error text takes stderr or, when that is empty, the startup
                                // line plus the rest of stdout, with CRLF turned into "; " and
                                // tabs into spaces to keep it on one log line.
                                var se = p.StandardError.ReadToEnd();
                                if (se == "") se = resp + p.StandardOutput.ReadToEnd();
                                if (se != "")
                                {
                                    s += ". Process returned error: " + se.Replace("\r\n", "; ").Replace('\t', ' ');
                                }
                            }
                            else
                            {
                                // A null line from a process not yet seen as exited throws here
                                // and is reported by the catch below as a failed start.
                                resp = resp.TrimEnd(new char[] { '\r', '\n' });
                                if (resp != _StartupResponse)
                                {
                                    s = string.Format("Unexpected worker process response: '{0}'", resp);
                                    // The worker is killed unless DontEndOnUnexpectedResponse is
                                    // set; either way s is non-empty, so the call throws.
                                    if (!DontEndOnUnexpectedResponse) _pool[r].KillProcess();
                                }
                            }
                            Utils.Log(Utils.LogLevels.Info, "StartupError = '{0}'", s);
                        }
                        // Without the stderr log, stderr is drained from here on, so a full pipe
                        // cannot block the worker; a failed start has read it above for its error.
                        if (!logStdErr && !p.HasExited)
                            new Thread(() => { while (p.StandardError.ReadLine() != null) { } }) { IsBackground = true }.Start();
                        if (s == "")
                        {
                            // Assigned makes later scans skip the worker before GetProcess marks
                            // it Working.
                            _pool[r].Status = WorkerProcessStatus.Assigned;
                            wp = _pool[r];
                            Utils.Log("AppPool - process created, ID = {0}", wp != null ? wp.Process.Id.ToString() : "(null)");

                            // The init command goes before the config command, and each reply is
                            // checked; a failed check throws into the catch, which kills the new
                            // worker.
                            if (!string.IsNullOrEmpty(_InitCommand))
                            {
                                Utils.Log(Utils.LogLevels.Trace, "Sending init command...");
                                wp.WriteString(_InitCommand);
                                wp.CheckResponseError("AdES_WP response");
                                Utils.Log(Utils.LogLevels.Trace, "Init command sent");
                            }

                            // A config command that is only "AdES_WP_config" after trimming is not
                            // sent.
                            if (!string.IsNullOrEmpty(this._ConfigCommand) && !this._ConfigCommand.Trim().Equals("AdES_WP_config"))
                            {
                                Utils.Log(Utils.LogLevels.Trace, "Sending config command...");
                                wp.WriteString(this._ConfigCommand);
                                wp.CheckResponseError("AdES_WP response");
                                Utils.Log(Utils.LogLevels.Trace, "Config command sent");
                            }
                        }
                    }
                    else
                    {
                        // The scan stopped at a live slot, so its worker is idle and is reused as
                        // it is.
                        Utils.Log("AppPool - Returning worker process #{0}", r);
                        _pool[r].Status = WorkerProcessStatus.Assigned;
                        wp = _pool[r];
                    }
                }
                catch (Exception ex)
                {
                    Utils.Log(Utils.LogLevels.Error, "AppPool - Exception in GetFreeProcess: {0}", ex.ToString());
                    if (wp != null)
                    {
                        // A worker whose init or config command failed is a failed start: it is
                        // ended and the failure thrown below, as for a bad startup response.
                        try { wp.KillProcess(); } catch { }
                        wp = null;
                        s = string.Format("Worker process initialization failed: {0}", ex.Message);
                    }
                    else s = string.Format("Unable to start worker process: {0}. {1}", _ExecPath, ex.Message);
                }
                Locker--;
            }
            // Thrown outside the lock, so other callers are not blocked while this one handles the
            // failure.
            if (s != "") throw new InvalidOperationException(s);
            return wp;
        }

        /// <summary>
        /// Has no time limit: null results are retried every 100 ms, the first
        /// InvalidOperationException is swallowed and retried, and a second one is rethrown.
        /// </summary>
        public WorkerProcessInfo GetProcess()
        {
            WorkerProcessInfo wp = null;
            Utils.Log("Waiting for free worker process...");
            var start = DateTime.Now;
            var isFirstTry = true;
            while (true)
            {
                try
                {
                    if ((wp = GetFreeProcess()) != null) break;
                }
                catch (InvalidOperationException ex)
                {
                    if (isFirstTry) isFirstTry = false;
                    else throw ex;
                }
                Thread.Sleep(100);
            }
            Utils.Log("Free worker process received in {0}ms", (DateTime.Now - start).TotalMilliseconds);
            if (wp != null) wp.Status = WorkerProcessStatus.Working;
            return wp;
        }

        /// <summary>
        /// A null worker is ignored; an Exitting worker is skipped by later scans until its process
        /// has ended, and then its slot gets a new process.
        /// </summary>
        public void FreeProcess(WorkerProcessInfo wp, bool SetAsExitting)
        {
            if (wp != null)
                wp.Status = SetAsExitting ? WorkerProcessStatus.Exitting : WorkerProcessStatus.WaitingForCommand;
        }

        public void FreeProcess(WorkerProcessInfo wp)
        {
            FreeProcess(wp, false);
        }

        /// <summary>
        /// Returns 0 on success, 1 when the executable is gone, and 2 when no worker is obtained,
        /// the command times out or a fatal error is reported; Output carries the reply text.
        /// </summary>
        public int ProcessCommand(string Input, out string Output, int timeout = -1)
        {
            Output = "";

            var start = DateTime.Now;

            Utils.Log("AppPool.ProcessCommand({0}) - START", Input);

            // A timeout of zero or less is taken from DefaultConversionTimeoutSec, with 300 as its
            // default.
            if (timeout <= 0) timeout = Configuration.GetInt("DefaultConversionTimeoutSec", 300);

            if (!File.Exists(_ExecPath))
            {
                Utils.Log(Utils.LogLevels.Error, "AppPool.ProcessCommand({0}) - ERROR, file not found: {1}", Input, _ExecPath);
                return 1;
            }

            var wp = GetProcess();
            if (wp == null) return 2;
            // The count is raised before the command, so the usage limit check below sees this
            // command too.
            wp.UsageCount++;
            bool FatalError;

            if (setDebugLogInProcessCommand)
            {
                bool fatalError;
                wp.GetResponse("SetDebugLogID|" + Utils.LogID, timeout, out fatalError);
                if (Configuration.GetBool("DebugLogSignPDF", true))
                {
                    wp.GetResponse("SetDebugLogSignPDF|true", timeout, out fatalError);
                }
            }
            Output = wp.GetResponse(Input, timeout, out FatalError);

            // A timed-out worker is killed and not freed; its slot stays Working until the scan
            // sees the exited process and starts a new one there.
            if (Output == "Timeout")
            {
                wp.KillProcess();
                return 2;
            }
            bool toldToExit = _MaxUsageCount > 0 && wp.UsageCount > _MaxUsageCount;
            // When the worker is told to exit, FatalError is overwritten by the flag from the
            // "Exit" call.
            if (toldToExit) wp.GetResponse("Exit", timeout, out FatalError);
            // A worker told to exit, or a reply field of exactly "128", is marked as exiting
            // instead of idle.
            FreeProcess(wp, toldToExit || (!string.IsNullOrEmpty(Output) && Output.Split('|').Contains("128")));
            var dur = DateTime.Now - start;
            Utils.Log("AppPool.ProcessCommand finished in {0}ms", dur.TotalMilliseconds);
            // A null reply becomes an empty string only after FreeProcess has used it.
            if (Output == null)
            {
                Utils.Log("ReadLine returned null !!!");
                Output = "";
            }
            Utils.Log("AppPool.ProcessCommand - END('{0}')", Output.Length < 32 ? Output : (Output.Substring(0, 32) + "..."));
            if (!FatalError) return 0;
            return 2;
        }

        /// <returns>status code</returns>
        public int ParseResponse(string Response, string ExpectedHeader, out string StatusMessage)
        {
            // Expects "header|code|message": "HDR|3|busy" with header "HDR" returns 3 and sets
            // StatusMessage to "busy"; a wrong header, fewer than two fields or a non-numeric code
            // throws, and fields after the third are ignored.
            StatusMessage = "";
            var ss = Response.Split(new char[] { '|' });
            if (ss.Length < 2 || ss[0] != ExpectedHeader)
            {
                throw new Exception(string.Format("Unexpected worker process response: '{0}'", Response));
            }
            var SatusCode = 0;
            try
            {
                SatusCode = Convert.ToInt32(ss[1]);
            }
            catch (Exception ex)
            {
                throw new Exception("Error parsing worker process status code: " + ex.Message);
            }
            if (ss.Length > 2) StatusMessage = ss[2];
            Utils.Log("AppPool.ParseResponse returning {0} ({1})", SatusCode, StatusMessage);
            return SatusCode;
        }

        public void Recycle()
        {
            // Counts workers whose stdin was closed; slots and statuses are not changed and the
            // processes are not waited for.
            var n = 0;
            foreach (var wp in _pool)
            {
                if (wp != null && wp.Process != null && wp.Process.StandardInput != null && wp.Process.StandardInput.BaseStream != null)
                {
                    try
                    {
                        Utils.Log("Closing stdin stream of process #{0}", wp.Process.Id);
                        wp.Process.StandardInput.BaseStream.Close();
                        n++;
                    }
                    catch (Exception ex)
                    {
                        Utils.Log(Utils.LogLevels.Error, "Exception raised: {0}", ex.ToString());
                    }
                }
            }
            Utils.Log("AppPool.Recycle - {0} processes detached", n);
        }

        private static void WatchDogThread(object param)
        {
        }
    }
}
