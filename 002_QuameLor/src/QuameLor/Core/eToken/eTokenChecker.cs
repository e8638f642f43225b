/*
 * Detects whether the eToken component is installed, running under the current user and reachable
 * over its connection-check pipe. It does this once through Check or repeatedly on a background
 * thread. StartChecking starts a thread that calls Check every interval and raises
 * OnPeriodicalCheck with the resulting eTokenStatus. Terminate sets the abort flag, disposes the
 * shared pipe client and aborts that thread. Check runs its three stages in order, each only if
 * the previous one succeeded: file present, matching process found, pipe answers.
 */
using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using System.Diagnostics;
using System.Reflection;
using System.Reflection.Emit;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// One instance holds the thread, the reusable pipe client and the last logged exception. Check
    /// can run both on the checking thread and on a caller's thread.
    /// </summary>
    public class eTokenChecker
    {

        /// <summary>
        /// Expected GuidAttribute value of the running component's executable. A process counts as
        /// the component only when its GUID equals this, ignoring case.
        /// </summary>
        private const string APP_GUID = "d4576aff-8472-46c2-ab51-ca4be225d7b8";
        private Thread mCheckingThread;
        private int mInterval;
        private eTokenConnectionCheckPipeClient mPipeClient;
        /// <summary>
        /// Set by Terminate and read by the loop and the tick. Once it is true, the loop exits
        /// after its current sleep, and a result still being computed is not reported.
        /// </summary>
        private bool mCheckingAborted;
        /// <summary>
        /// Becomes true after the first completed Check and is never reset in this class.
        /// </summary>
        private bool mChecked;
        /// <summary>
        /// Делегат события <see cref="OnPeriodicalCheck"/> периодической проверки наличия eToken.
        /// </summary>
        /// <param name="status">Информация о статусе работы eToken.</param>
        public delegate void CheckResultHandler(eTokenStatus status);
        /// <summary>
        /// Событие периодической проверки наличия eToken. Генерируется в потоке старта проверки
        /// </summary>
        public event CheckResultHandler OnPeriodicalCheck;
        /// <summary>
        /// Last exception logged by IsProcessConnected, kept together with mExceptionDate so that
        /// repeats of the same exception type are not logged within five minutes.
        /// </summary>
        private Exception mException;
        private DateTime mExceptionDate;
        private bool mIsActive;

        /// <summary>
        /// Проверялась ли работа внешнего модуля.
        /// </summary>
        public bool Checked {
            get { return mChecked; }
            private set { mChecked = value; }
        }
        /// <summary>
        /// Запущен ли поточный чекинг
        /// </summary>
        public bool IsActive {
            get { return mIsActive; }
            private set { mIsActive = value; }
        }

        /// <summary>
        /// Выполняет периодическую запускаемую в планировщике проверку наличия в системе eToken.
        /// Информация о результатах проверки передается в событии <see cref="OnPeriodicalCheck"/>.
        /// </summary>
        /// <remarks>Метод не выполняется в UI-потоке.</remarks>
        /// <param name="interval">Период проверки сообщений в миллисекундах.</param>
        public void StartChecking(int interval)
        {
            // Read by the loop on every pass, so it must be zero or positive. Thread.Sleep rejects
            // negatives other than -1, and -1 waits forever.
            mInterval = interval;
            mCheckingThread = new Thread(new ThreadStart(CheckingPingTimer));
            // The apartment state must be set before Start, because it cannot be changed once the
            // thread runs.
            mCheckingThread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive when the application exits.
            mCheckingThread.IsBackground = true;
            mCheckingThread.Start();
        }

        private void CheckingPingTimer()
        {
            // IsActive turns true only once the thread is running, not when StartChecking returns.
            IsActive = true;
            // Clearing the flag here lets the loop run again when StartChecking is called after
            // Terminate.
            mCheckingAborted = false;
            while (!mCheckingAborted)
            {

                // The check comes before the sleep, so the first result arrives without waiting
                // one interval.
                CheckingPingTimer_Tick(null);

                Thread.Sleep(mInterval);

            }

        }

        private void CheckingPingTimer_Tick(Object stateInfo)
        {
            // With no subscribers the tick skips Check entirely, so nothing is probed and Checked
            // stays unchanged.
            if (OnPeriodicalCheck == null) return;
            eTokenStatus status = Check();
            if (!mCheckingAborted)
                OnPeriodicalCheck(status);
        }

        /// <summary>
        /// Выполняет проверку наличия в системе eToken.
        /// </summary>
        /// <returns>Информация о статусе работы eToken.</returns>
        public eTokenStatus Check(int connectionTimeoutMS = 40000)
        {
            var processVersion = string.Empty;
            bool isInstalled = IsETokenInstalled();

            // The && short-circuits, so the process search runs only when the file exists.
            // Otherwise processVersion keeps its empty value.
            bool isProcessConnected = isInstalled && IsProcessConnected(true, out processVersion);
            var isExtensionConnected = false;
            string extensionVersion = null;

            if (isProcessConnected)
            {
                try
                {
                    // The client is created on first use and kept for later checks until Terminate
                    // or the directory-not-found case below discards it.
                    if (mPipeClient == null)
                    {
                        mPipeClient = eTokenConnectionCheckPipeClient.CreateInstance(true);
                    }
                    // Sends the alias from eTokenConnectionCheckPipeClient.LoginData and passes
                    // connectionTimeoutMS, 40000 ms by default. The extension version comes back
                    // through the out parameter.
                    isExtensionConnected = mPipeClient.SendIsConnectedCommand(connectionTimeoutMS, eTokenConnectionCheckPipeClient.LoginData.Alias, out extensionVersion);
                }
                catch (Exception ex)
                {
                    // A failure leaves isExtensionConnected false and is reported only through the
                    // returned status, never thrown.
                    Logger.Log("eTokenChecker.Check: " + ex.Message, Logger.Verbosity.DEFAULT);

                    if (ex is IOException)
                    {
                        IOException ioe = ex as IOException;
                        // For the HResult that the next line logs as directory not found, the
                        // cached client is disposed and cleared so the next Check creates a fresh
                        // one. Other errors keep the client.
                        if (ioe.HResult == -2147024663)
                        {
                            Logger.Log("eTokenChecker.Check directory not found", Logger.Verbosity.DEFAULT);
                            mPipeClient.Dispose();
                            mPipeClient = null;
                        }
                    }
                    
                }
            }
            // Checked is set even when every stage failed.
            Checked = true;
            return new eTokenStatus(isInstalled, isProcessConnected, isExtensionConnected, processVersion, extensionVersion);
        }

        public static bool IsETokenInstalled()
        {
            // Installed means only that a file exists at the path from Util.GetETokenLocation.
            return File.Exists(Util.GetETokenLocation());
        }

        /// <summary>
        /// Returns true when a process with the component's name is found and, when required, it
        /// runs as the current user and its executable carries APP_GUID. That executable's version
        /// is written to processVersion. Any exception outside the per-process handler is logged
        /// and gives false.
        /// </summary>
        private bool IsProcessConnected(bool bothProcessAndAppMustRunAsSameUser, out string processVersion)
        {

            processVersion = string.Empty;
            Process[] processes;

            try
            {
                processes = Process.GetProcessesByName(Util.GetProcessName());
                if (processes != null && processes.Length > 0)
                {
                    // When the same user is not required, any process with the name is enough, and
                    // processVersion stays empty.
                    if (bothProcessAndAppMustRunAsSameUser)
                    {
                        var username = Process.GetCurrentProcess().GetUser();
                        // Without the current user name no process can be matched, so the check
                        // fails.
                        if (string.IsNullOrEmpty(username))
                        {
                            Logger.Log("Cannot get current user.", Logger.Verbosity.DEFAULT);
                            return false;
                        }

                        // Assemblies loaded through this domain are released only when it is
                        // unloaded in the finally below, which also runs on the early return true.
                        AppDomain loadDomain = AppDomain.CreateDomain("eTokenVersionLoadAppDomain");
                        try
                        {
                        foreach (var process in processes)
                        {
                            // Only processes whose owner matches the current user, as compared by
                            // EqualsIgnoreCase, are inspected.
                            if (username.EqualsIgnoreCase(process.GetUser()))
                            {
                                // This line is outside the per-process try. An exception here
                                // reaches the outer catch, and the method returns false without
                                // looking at the remaining processes.
                                var processFileName = process.MainModule?.FileName;
                                if (string.IsNullOrEmpty(processFileName))
                                {
                                    Logger.Log($"Cannot get FileName of the process with the id of {process.Id}. Skipped.", Logger.Verbosity.DEFAULT);
                                    continue;
                                }
                                //
                                // Не выгружается ассембли, который загружался через Assembly.ReflectionOnlyLoadFrom. 
                                // Alternative solution of ReflectionOnly
                                // https://stackoverflow.com/questions/8407091/alternative-to-reflectiononlyloadfrom

                                AssemblyName assemblyExeName = null;
                                string guid = "";
                                Assembly exeAssembly = null;
                                try
                                {                                        
                                    // Executables outside this application's base directory,
                                    // compared ignoring case, go through AssemblyContainer and are
                                    // unloaded at once. Executables inside it are loaded into
                                    // loadDomain.
                                    if (!process.MainModule.FileName.StartsWith(AppDomain.CurrentDomain.BaseDirectory, StringComparison.OrdinalIgnoreCase))
                                    {
                                        AssemblyContainer assemblyContainer = AssemblyContainer.LoadAssembly(File.ReadAllBytes(process.MainModule.FileName), false);
                                        // The null-conditional reads give a null name and GUID
                                        // when the container is null, and those then fail the
                                        // APP_GUID comparison.
                                        assemblyExeName = assemblyContainer?.AssemblyName;
                                        guid = assemblyContainer?.GUID;

                                        if (assemblyContainer != null)
                                        {
                                            assemblyContainer.Unload();
                                            assemblyContainer = null;
                                        }
                                    }
                                    else
                                    {
                                        exeAssembly = loadDomain.Load(File.ReadAllBytes(process.MainModule.FileName));
                                        if (exeAssembly == null)
                                        {
                                            continue;
                                        }

                                        assemblyExeName = exeAssembly?.GetName();
                                        // Indexing [0] throws when the assembly has no
                                        // GuidAttribute. The catch below logs that and moves on to
                                        // the next process.
                                        GuidAttribute exeGuidAttribute = exeAssembly.GetCustomAttributes(typeof(GuidAttribute), true)[0] as GuidAttribute;
                                        if (exeGuidAttribute == null)
                                        {
                                            continue;
                                        }

                                        guid = exeGuidAttribute.Value;

                                    }

                                    // Both branches arrive here with a name and a GUID. A match
                                    // returns true at once, leaving later processes unchecked.
                                    if (APP_GUID.Equals(guid, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Возможно, компонент запущен.
                                        try
                                        {
                                            // A failure while formatting the version is swallowed,
                                            // so a match still returns true and processVersion may
                                            // stay empty.
                                            processVersion = Util.GetVersionString(assemblyExeName?.Version);
                                        }
                                        catch (Exception)
                                        {
                                            // version can't be found
                                        }

                                        // Компонент точно запущен.
                                        return true;
                                    }
                                }
                                catch(Exception exc)
                                {
                                    // Logs only when no exception is remembered, the type differs
                                    // from the last one, or five minutes have passed. Example: the
                                    // same exception type at minute 0 and minute 3 is logged once,
                                    // and at minute 5 it is logged again.
                                    if (mException == null || (exc.GetType() != mException.GetType()) || (DateTime.Now.Subtract(mExceptionDate).TotalMinutes >= 5))
                                    {
                                        Logger.Log($"eTokenChecker.IsProcessConnected with process id = {process.Id}. eToken process isn't connected. {exc}", Logger.Verbosity.DEFAULT);
                                        mException = exc;
                                        mExceptionDate = DateTime.Now;
                                    }                                        
                                }
                                finally
                                {                                        
                                    if (exeAssembly != null)
                                    {
                                        exeAssembly = null;
                                    }
                                }                                    
                            }
                        }
                        }
                        finally
                        {
                            // Выгружаем домен
                            AppDomain.Unload(loadDomain);
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                
            }
            catch (Exception ex)
            {
                Logger.Log($"{nameof(eTokenChecker)}.{nameof(IsProcessConnected)} método Error: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            return false;
        }

        /// <summary>
        /// Stops periodic checking in this order: flag, pipe client, thread. Any failure is logged
        /// and not rethrown.
        /// </summary>
        public void Terminate()
        {
            Logger.Log("eTokenChecker.Terminate", Logger.Verbosity.DEFAULT); Logger.Indent(1);
            try
            {
                // The flag is set before the client is disposed, so a tick whose Check ends now
                // does not raise OnPeriodicalCheck.
                mCheckingAborted = true;
                mPipeClient?.Dispose();
                mPipeClient = null;

                IsActive = false;
                if (mCheckingThread != null)
                {
                    mCheckingThread.Abort();
                    mCheckingThread = null;
                }

                Logger.Log("eTokenChecker.Terminate success", Logger.Verbosity.DEFAULT);
            }
            catch (Exception ex)
            {
                Logger.Log($"eTokenChecker.Terminate error: {ex.ToString()}", Logger.Verbosity.DEFAULT);
            }
            finally { Logger.Unindent(1); }
        }
    }
}
