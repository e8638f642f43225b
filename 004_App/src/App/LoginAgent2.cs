/*
 * Keeps a cached login-data JSON string, refreshes it on a Windows Forms timer, and pushes each
 * refresh to every registered broadcast recipient. LoadLoginDataAsync serves callers from the
 * cache, fetching when it is empty or a reload is forced, and the first call starts the timer on
 * the form's UI thread. Each tick then refetches and calls EmitLoginResults. Both paths take the
 * same single-slot semaphore, so only one load runs at a time. Recipient ids and their failure
 * counts are static and guarded by one static lock, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using System.Threading.Tasks;
using QuameLor.Core;
using QuameLor.Core.Login;
using QuameLor.Core.Login.Agent;
using QuameLor.Core.Logging;

namespace App
{
    internal partial class LoginAgent2 : ILoginAgent, IDisposable
    {
        /// <summary>
        /// Raised with the new value, and only when SetIsConnected sees the connection flag
        /// actually change.
        /// </summary>
        public delegate void ConnectionChangedHandler(bool connected);

        /// <summary>
        /// Reads the semaphore timeout and poll interval from registry settings once, so later
        /// setting changes need a new instance. The form is kept so the timer can be created on its
        /// UI thread.
        /// </summary>
        public LoginAgent2(System.Windows.Forms.Form form)
        {
            _loadSemaphoreTimeout =
                TimeSpan.FromSeconds(RegistrySettings.LoginAgent.GetLoginDataSemaphoreTimeout());
            Logger.Log(string.Format("Timeout for LoginDataSemaphore wait: {0:F1}s", _loadSemaphoreTimeout.TotalSeconds),
                Logger.Verbosity.Events);

            _checkIntervalSeconds = RegistrySettings.LoginAgent.GetLoginCheckInterval();
            Logger.Log(string.Format("Login agent check interval: {0}", _checkIntervalSeconds),
                Logger.Verbosity.Events);

            _form = form;
        }

        private readonly System.TimeSpan _loadSemaphoreTimeout;
        private System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Whole seconds, scaled to milliseconds for the timer Interval; for example 30 becomes
        /// 30000.
        /// </summary>
        private readonly int _checkIntervalSeconds;
        private readonly System.Windows.Forms.Form _form;
        /// <summary>
        /// Null until the first fetch; LoadLoginDataAsync treats null as a cache miss and fetches.
        /// </summary>
        private string _loadedLoginDataJson;
        private bool _newDataApplied;
        private bool _isConnected;

        /// <summary>
        /// Initial and maximum count of 1, so at most one caller or tick holds it; every successful
        /// wait must be paired with one Release.
        /// </summary>
        private readonly SemaphoreSlim _loadSemaphore = new SemaphoreSlim(1, 1);

        public event ConnectionChangedHandler ConnectionChanged;

        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that created it, so creation is
        /// marshalled to the form's thread; Invoke blocks until InitializeTimer returns. With no
        /// form no timer is created and no polling happens.
        /// </summary>
        private void InvokeInitializeTimer()
        {
            var form = _form;
            if (form == null)
            {
                return;
            }
            object result = form.Invoke((System.Windows.Forms.MethodInvoker)InitializeTimer);
        }

        /// <summary>
        /// Sends the cached JSON to each registered id, then drops ids whose failure count has
        /// reached 3. The whole pass runs under the emit lock, so ids cannot be added or removed
        /// mid-send.
        /// </summary>
        private void EmitLoginResults()
        {
            var emitLock = _emitLock;
            {
                bool lockWasTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(emitLock, ref lockWasTaken);
                    if (_broadcastIds.Count == 0)
                    {
                        Logger.Log("No broadcast recipients registered - skipping emit", Logger.Verbosity.Trace);
                        return;
                    }

                    Logger.Log(string.Format("Emitting login results to {0} registered recipients", _broadcastIds.Count),
                        Logger.Verbosity.Debug);

                    foreach (string registeredId in _broadcastIds)
                    {
                        try
                        {
                            using (var broadcaster = new LoginAgentBroadcaster(registeredId))
                            {
                                broadcaster.SendLoginResult(_loadedLoginDataJson, 0, false);

                                // A success resets the count, so only consecutive failures lead to
                                // removal.
                                _broadcastRemovalCountDowns[registeredId] = 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(string.Format("Failed to send login results to client '{0}': {1}", registeredId, ex),
                                Logger.Verbosity.Warnings);

                            // Counts failures per id; three failed emits in a row take the count
                            // 1, 2, 3, and the id is removed at the end of the third pass.
                            if (_broadcastRemovalCountDowns.TryGetValue(registeredId, out int countDown))
                            {
                                _broadcastRemovalCountDowns[registeredId] = countDown + 1;
                            }
                            else
                            {
                                _broadcastRemovalCountDowns[registeredId] = 1;
                            }
                        }
                    }

                    // Materialized with ToArray because the loop below removes entries from the
                    // same dictionary.
                    var removals = _broadcastRemovalCountDowns
                        .Where(kvp => kvp.Value >= 3)
                        .Select(kvp => kvp.Key)
                        .ToArray();

                    for (int removeIndex = 0; removeIndex < removals.Length; removeIndex++)
                    {
                        string idToRemove = removals[removeIndex];
                        try
                        {
                            // Re-enters the emit lock this thread already holds; Monitor is
                            // reentrant, so this does not block. The count entry is dropped even
                            // if the id was already gone from the list.
                            if (RemoveBroadcastId(idToRemove))
                            {
                                Logger.Log("Removed unresponsive broadcast recipient: " + idToRemove,
                                    Logger.Verbosity.Events);
                            }
                            _broadcastRemovalCountDowns.Remove(idToRemove);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                finally
                {
                    if (lockWasTaken)
                    {
                        System.Threading.Monitor.Exit(emitLock);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the current user's data and attaches the app login matching its login type. A
        /// 602ID login is attached only when an ID is present, and a Sofa login only when a user
        /// name is set. Any other type is returned with no login attached.
        /// </summary>
        private QuameLor.Core.CurrentUserData GetCurrentUserData()
        {
            var data = new QuameLor.Core.CurrentUserData(false);

            if (data.Type == CurrentUserData.LoginType.Login602ID)
            {
                if (data.Has602ID())
                {
                    data.AssociateWithAppLogin(new AppLogin602(data, null, ServiceEnvironment.Prod), null);
                }
            }
            else if (data.Type == CurrentUserData.LoginType.LoginCompany)
            {
                data.AssociateWithAppLogin(new AppLoginCompany(data, null), null);
            }
            else if (data.Type == CurrentUserData.LoginType.LoginSofa)
            {
                var userName = data.UserName;
                if (!string.IsNullOrEmpty(userName))
                {
                    data.AssociateWithAppLogin(new AppLoginSofa(data, null, ServiceEnvironment.Prod), null);
                }
            }

            return data;
        }

        /// <summary>
        /// Returns the cached JSON, fetching first when nothing is cached or forceReload is true.
        /// Returns "NoData" when the semaphore is not obtained within the timeout, or when waiting
        /// throws; Release is skipped on those paths because nothing was acquired.
        /// </summary>
        public async Task<string> LoadLoginDataAsync(bool forceReload)
        {
            try
            {
                bool semaphoreAcquired = await _loadSemaphore.WaitAsync(_loadSemaphoreTimeout);
                if (!semaphoreAcquired)
                {
                    Logger.Log(string.Format("Login data load skipped because other instance did not respond within timeout: {0:F1}s", _loadSemaphoreTimeout.TotalSeconds),
                        Logger.Verbosity.Warnings);
                    return "NoData";
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to load login data asynchronously: " + ex.Message, Logger.Verbosity.Warnings);
                return "NoData";
            }
            try
            {
                if (_loadedLoginDataJson == null || forceReload)
                {
                    Logger.Log("Login agent has no login data", Logger.Verbosity.Events);

                    string loginDataJson = await FetchLoginDataAsync();
                    _loadedLoginDataJson = loginDataJson;
                }
                // The first successful load starts polling; later calls find the timer already
                // set.
                if (_timer == null)
                {
                    InvokeInitializeTimer();
                }
                Logger.DebugLog("Returning login data (async version): '" + _loadedLoginDataJson + "'");
                return _loadedLoginDataJson;
            }
            finally
            {
                // Released even when the fetch throws, so the exception reaches the caller without
                // leaving the semaphore held.
                _loadSemaphore.Release();
            }
        }

        /// <summary>
        /// Null ids are ignored. The list allows duplicates, so an id added twice receives two
        /// sends per emit.
        /// </summary>
        public void AddBroadcastId(string id)
        {
            if (id == null)
                return;
            var emitLock = _emitLock;
            {
                bool lockWasTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(emitLock, ref lockWasTaken);
                    _broadcastIds.Add(id);
                }
                finally
                {
                    if (lockWasTaken)
                    {
                        System.Threading.Monitor.Exit(emitLock);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if the id was in the list; a duplicate loses just its first
        /// occurrence.
        /// </summary>
        public bool RemoveBroadcastId(string id)
        {
            if (id == null)
                return false;

            var emitLock = _emitLock;
            {
                bool lockWasTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(emitLock, ref lockWasTaken);

                    return _broadcastIds.Remove(id);
                }
                finally
                {
                    if (lockWasTaken)
                    {
                        System.Threading.Monitor.Exit(emitLock);
                    }
                }
            }
        }

        private void SetNewDataApplied(bool value)
        {
            _newDataApplied = value;
        }

        /// <summary>
        /// The handler is copied to a local so an unsubscribe between the null check and the call
        /// cannot leave it null.
        /// </summary>
        private void SetIsConnected(bool isConnected)
        {
            if (_isConnected != isConnected)
            {
                _isConnected = isConnected;
                var handler = ConnectionChanged;
                if (handler == null)
                    return;

                handler(_isConnected);
            }
        }

        /// <summary>
        /// Stops and disposes the timer, then clears the static recipient list, which every
        /// instance shares, and disposes the semaphore.
        /// </summary>
        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
            var emitLock = _emitLock;
            {
                bool lockWasTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(emitLock, ref lockWasTaken);

                    _broadcastIds.Clear();
                }
                finally
                {
                    if (lockWasTaken)
                    {
                        System.Threading.Monitor.Exit(emitLock);
                    }
                }
            }
            _loadSemaphore?.Dispose();
        }

        /// <summary>
        /// Interval is in milliseconds; starting here means the first tick comes one full interval
        /// after the first load.
        /// </summary>
        private void InitializeTimer()
        {
            _timer = new System.Windows.Forms.Timer()
            {
                Interval = _checkIntervalSeconds * 1000
            };
            _timer.Tick += OnPollTimerTick;
            _timer.Start();
        }

        /// <summary>
        /// Stops the timer while it works so a slow fetch cannot overlap the next tick, and
        /// restarts it at the end whether or not the load ran. Failures inside are caught and
        /// logged, since this handler is async void.
        /// </summary>
        private async void OnPollTimerTick(object sender, System.EventArgs e)
        {
            var timer = sender as System.Windows.Forms.Timer;
            timer?.Stop();

            bool semaphoreAcquired = false;
            try
            {
                semaphoreAcquired = await _loadSemaphore.WaitAsync(_loadSemaphoreTimeout);
            }
            catch (Exception ex)
            {
                Logger.Log("Login agent detected semaphore timeout exception: " + ex.Message, Logger.Verbosity.Warnings);
            }

            // A timed-out wait skips only this tick; the timer still restarts below.
            if (!semaphoreAcquired)
            {
                Logger.Log(string.Format("Skipped load of login data after {0:F1}s - semaphore is busy by other instance", _loadSemaphoreTimeout.TotalSeconds),
                    Logger.Verbosity.Debug);
            }
            else
            {
                try
                {
                    Logger.Log("Loading updated login data to LoginAgent", Logger.Verbosity.Events);
                    string loginDataJson = await FetchLoginDataAsync();
                    _loadedLoginDataJson = loginDataJson;
                    EmitLoginResults();
                }
                catch (Exception ex)
                {
                    Logger.Log(string.Format("Loading login data failed: {0}", ex), Logger.Verbosity.Warnings);
                }
                finally
                {
                    try
                    {
                        // The semaphore may have been disposed by Dispose while the fetch was
                        // awaited, so that exception is swallowed here.
                        _loadSemaphore.Release();
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
            timer?.Start();
        }

        /// <summary>
        /// Static, so the lock, recipient ids and failure counts are shared across all LoginAgent2
        /// instances.
        /// </summary>
        private static readonly object _emitLock = new object();
        private static readonly List<string> _broadcastIds = new List<string>();
        private static readonly Dictionary<string, int> _broadcastRemovalCountDowns = new Dictionary<string, int>();
    }
}
