/*
 * Polls for an eToken signing component on a background STA thread and reports its state as an
 * eTokenStatus. Each cycle of the loop started by StartChecking calls PeriodicalCheck, which runs
 * Check only when a subscriber is attached. Check tests three things in sequence: whether the
 * component file exists, whether a matching process runs under the current user with the expected
 * assembly GUID, and whether the component reports itself connected over a named pipe. The loop
 * and Terminate share the _needsStop flag; Terminate also closes the pipe and aborts the thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;

using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Login;

using Logger = QuameLor.Core.Logging.Logger;

namespace QuameLor.Core.eToken
{
    public class eTokenChecker
    {
        /// <summary>
        /// Compared case-insensitively with the GuidAttribute value of each candidate process's
        /// main assembly; only a match counts as the component running.
        /// </summary>
        private const string ETOKEN_CLSID = "d4576aff-8472-46c2-ab51-ca4be225d7b8";

        /// <summary>
        /// Thread created by StartChecking; Terminate aborts it and clears this field.
        /// </summary>
        private Thread _iniitializingThread;
        /// <summary>
        /// Milliseconds to sleep between checks, read by the loop on every cycle.
        /// </summary>
        private int _periodicalCheckInterval;
        private bool _needsStop;
        /// <summary>
        /// Created once in the constructor and reused by every Check; Terminate closes it.
        /// </summary>
        private eTokenConnectionCheckPipeClient _pipe;
        /// <summary>
        /// Together with _previousLogException this throttles the per-assembly error log: a failure
        /// is logged when none was logged before, when its type differs from the last logged one,
        /// or when five minutes have passed since that log.
        /// </summary>
        private DateTime _previousLogTimestamp = DateTime.MinValue;
        private Exception _previousLogException;

        public delegate void CheckResultHandler(eTokenStatus status);
        /// <summary>
        /// Raised on the polling thread after each check, not on the caller's thread.
        /// </summary>
        public event CheckResultHandler OnPeriodicalCheck;

        /// <summary>
        /// Set after any completed Check, including one where every stage failed; never reset here.
        /// </summary>
        private bool _checked;
        private bool _isActive;

        public bool Checked
        {
            get => _checked;
            private set => _checked = value;
        }

        public bool IsActive
        {
            get => _isActive;
            private set => _isActive = value;
        }

        public eTokenChecker()
        {
            _pipe = new eTokenConnectionCheckPipeClient();
        }

        /// <summary>
        /// Each call starts another thread; all loops read the same interval field, so the latest
        /// call's interval applies to every running loop.
        /// </summary>
        public void StartChecking(int interval)
        {
            _periodicalCheckInterval = interval;

            _iniitializingThread = new Thread(() =>
            {
                IsActive = true;
                // Reset here so a start after Terminate runs again; setting it true ends the loop
                // at its next test.
                _needsStop = false;

                while (!_needsStop)
                {
                    PeriodicalCheck();
                    Thread.Sleep(_periodicalCheckInterval);
                }
            });

            // The thread is marked background, so it does not keep the process alive on exit.
            _iniitializingThread.SetApartmentState(ApartmentState.STA);
            _iniitializingThread.IsBackground = true;
            _iniitializingThread.Start();
        }

        private void PeriodicalCheck(object _ = null)
        {
            // With no subscriber the loop keeps sleeping and waking but skips Check entirely.
            if (OnPeriodicalCheck == null)
                return;

            var status = Check();

            // Re-tested because Check can block for up to its pipe timeout; a Terminate during
            // that wait suppresses the event.
            if (!_needsStop)
                OnPeriodicalCheck(status);
        }

        /// <summary>
        /// Each stage runs only if the previous one passed, so a missing install yields all false.
        /// The version comes from the running check. The pipe query uses the given timeout, 40
        /// seconds by default, and asks for Alias login data; pipe exceptions are logged and leave
        /// connected false and loginData null.
        /// </summary>
        public eTokenStatus Check(int connectionTimeoutMS = 40000)
        {
            var version = string.Empty;
            var installed = IsETokenInstalled();

            var running = installed && IsETokenRunning(true, out version);
            var connected = false;
            string loginData = null;
            if (running)
            {
                try
                {
                    connected = _pipe.SendIsConnectedCommand(connectionTimeoutMS, eTokenConnectionCheckPipeClient.LoginData.Alias, out loginData);
                }
                catch(Exception ex)
                {
                    Logger.Log("eTokenConnectionCheckPipeClient tehrrew exception: " + ex.Message, Logger.Verbosity.DEFAULT);
                }
            }

            Checked = true;

            return new eTokenStatus(installed, running, connected, version, loginData);
        }

        public static bool IsETokenInstalled()
        {
            return File.Exists(QuameLor.Core.eToken.Util.GetETokenLocation());
        }

        /// <summary>
        /// Finds processes named SignAssistant523 owned by the same user as this process and
        /// confirms one by reading its executable's bytes and comparing the assembly GUID with
        /// ETOKEN_CLSID. With withVersion false, any process with that name returns true without
        /// ownership or GUID checks. Exceptions outside the per-candidate handler are logged and
        /// give false.
        /// </summary>
        private bool IsETokenRunning(bool withVersion, out string version)
        {
            version = string.Empty;

            try
            {
                var processes = Process.GetProcessesByName("SignAssistant523");
                if (processes != null && processes.Length > 0)
                {
                    if (!withVersion)
                        return true;

                    var userIdentity = Process.GetCurrentProcess().GetUser();
                    // Without the current user identity no candidate can be matched, so the method
                    // returns false rather than skipping the ownership test.
                    if (string.IsNullOrEmpty(userIdentity))
                    {
                        Logger.Log("Cannot detect CurrentProcess user identity, need Admin rights", Logger.Verbosity.DEFAULT);
                        return false;
                    }

                    // Created per candidate only when needed, and unloaded in that candidate's
                    // finally.
                    AppDomain domain = null;

                    foreach (var item in processes)
                    {
                        // Processes owned by other users are skipped.
                        if (userIdentity.EqualsIgnoreCase(item.GetUser()))
                        {
                            if (string.IsNullOrEmpty(item.MainModule?.FileName))
                            {
                                Logger.Log($"Cannot get path for the process {item.Id}, need Admin rights", Logger.Verbosity.DEFAULT);
                                continue;
                            }

                            AssemblyName itemAssemblyName = null;
                            string itemGuid = null;
                            Assembly loadedAssembly = null;
                            try
                            {
                                // For assemblies with attribute: [assembly: AssemblyCulture("")]
                                // 'Culture' info is lost after loading of such assemblies,
                                // so 'LoadAssembly' is performed on behalf of current process
                                if (!item.MainModule.FileName.StartsWith(AppDomain.CurrentDomain.BaseDirectory, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Executables outside the application base directory are read
                                    // through AssemblyContainer, which supplies the name and GUID
                                    // and is unloaded straight after.
                                    var assemblyContainer = AssemblyContainer.LoadAssembly(File.ReadAllBytes(item.MainModule.FileName), false);
                                    itemAssemblyName = assemblyContainer?.AssemblyName;
                                    itemGuid = assemblyContainer?.GUID;

                                    if (assemblyContainer != null)
                                    {
                                        assemblyContainer.Unload();
                                        assemblyContainer = null;
                                    }
                                }
                                else
                                {
                                    // For current fodler, we load assembly in separate domain (to be able to unload it),
                                    domain = AppDomain.CreateDomain("EToken checking");
                                    loadedAssembly = domain.Load(File.ReadAllBytes(item.MainModule.FileName));
                                    if (loadedAssembly == null)
                                        continue;

                                    itemAssemblyName = loadedAssembly?.GetName();
                                    // Takes the first GuidAttribute found, inherited ones
                                    // included.
                                    GuidAttribute justGuid = (GuidAttribute)loadedAssembly
                                        .GetCustomAttributes(typeof(GuidAttribute), true)[0];
                                    if (justGuid == null)
                                        continue;

                                    itemGuid = justGuid.Value;
                                }

                                // On a match the finally block still runs before the return,
                                // unloading any domain created for this candidate.
                                if (ETOKEN_CLSID.Equals(itemGuid, StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // A failed version format leaves version empty, but the
                                        // process still counts as running.
                                        version = Util.GetVersionString(itemAssemblyName?.Version);
                                    }
                                    catch (Exception)
                                    {
                                        // we don't care
                                    }

                                    return true;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Example: two exceptions of the same type one minute apart are
                                // logged once. A third of that type six minutes after the logged
                                // one is logged again. A failure of another type is logged at
                                // once.
                                if (_previousLogException == null
                                    || ex.GetType() != _previousLogException.GetType()
                                    || DateTime.Now.Subtract(_previousLogTimestamp).TotalMinutes >= 5)
                                {
                                    Logger.Log($"Cannot read assembly {item.Id} ({item.MainModule.FileName}): {ex.ToString()}", Logger.Verbosity.DEFAULT);
                                    _previousLogException = ex;
                                    _previousLogTimestamp = DateTime.Now;
                                }
                            }
                            finally
                            {
                                // Unloading per candidate, including on the continue paths, keeps
                                // domains from piling up across candidates and polling cycles.
                                if (domain != null)
                                    AppDomain.Unload(domain);
                                domain = null;
                                if (loadedAssembly != null)
                                    loadedAssembly = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("IsETokenRunning: " + ex, Logger.Verbosity.DEFAULT);
            }

            return false;
        }

        /// <summary>
        /// The stop flag is set first so the loop and PeriodicalCheck see it, then the pipe is
        /// closed, then the thread is aborted. Exceptions are logged rather than rethrown, and the
        /// finally block restores the log indent.
        /// </summary>
        public void Terminate()
        {
            Logger.Log("Trying to terminate eTokenChecker...", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            try
            {
                _needsStop = true;

                if (_pipe != null)
                {
                    _pipe.Close();
                }

                IsActive = false;

                if (_iniitializingThread != null)
                {
                    _iniitializingThread.Abort();
                    _iniitializingThread = null;
                }

                Logger.Log("Terminate finished without exceptions", Logger.Verbosity.DEFAULT);
            }
            catch (Exception ex)
            {
                Logger.Log("Terminate threw exception: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
            }
        }
    }
}
