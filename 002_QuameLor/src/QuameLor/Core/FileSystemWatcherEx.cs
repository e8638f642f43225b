/*
 * Watches a single file for last-write changes and raises ChangeComplete only once the writes have
 * settled and the file can be opened exclusively. Each Changed event cancels any pending check and
 * starts a new one. That check waits the configured delay, then polls every 100 ms until an
 * exclusive read open succeeds, so a burst of writes yields one notification after the last. A
 * lock guards the shared cancellation source between the watcher's event thread and the async
 * checks. Watching starts disabled; WatchForFileChanges and IgnoreFileChanges toggle it and log
 * the switch.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public class FileSystemWatcherEx : FileSystemWatcher
    {
        public delegate void ChangedCompleteDelegate();
        
        private const int ChangeCompleteDelay = 500;
        private readonly string _path;
        private CancellationTokenSource _cancellationTokenSource = null;
        private readonly int _changeCompleteDelay = ChangeCompleteDelay;

        public event ChangedCompleteDelegate ChangeComplete;
        private readonly object _objectLock = new object();

        public FileSystemWatcherEx(string filePath, int changeCompleteDelay = ChangeCompleteDelay )
            : base(Util.ExtractPath(filePath), Util.ExtractFileName(filePath))
        {
            _path = filePath;

            IncludeSubdirectories = false;

            NotifyFilter = NotifyFilters.LastWrite;
            EnableRaisingEvents = false;

            // Zero or negative delays keep the 500 ms default.
            if (changeCompleteDelay > 0)
            {
                _changeCompleteDelay = changeCompleteDelay;
            }
            
            Changed += OnChanged;
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            // With no subscriber, no check is started at all.
            if (ChangeComplete == null)
                return;

            if(!e.ChangeType.HasFlag(WatcherChangeTypes.Changed)) 
                return;
            
            lock (_objectLock)
            {
                // Debounce: with a 500 ms delay, changes at 0 and 300 ms cancel the first check,
                // so notification comes at 800 ms or later.
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource = new CancellationTokenSource();
                Task _ = TryToAcquireExclusiveReadAccess(_cancellationTokenSource.Token);
            }
        }

        private async Task TryToAcquireExclusiveReadAccess(CancellationToken cancellationToken)
        {
            try
            {
                // A cancelled delay or poll throws, and the catch below swallows it, so superseded
                // checks raise nothing.
                await Task.Delay(_changeCompleteDelay, cancellationToken);
                await ShareFile(cancellationToken);
                
                ChangeComplete?.Invoke();
            }
            catch(Exception)
            {
                //ignore
            }
            finally
            {
                lock (_objectLock)
                {
                    // Clears the source only if it is still this check's, so a newer check's
                    // source is not lost.
                    if (_cancellationTokenSource?.Token == cancellationToken)
                        _cancellationTokenSource = null;
                }
            }
        }

        private async Task ShareFile(CancellationToken cancellationToken)
        {
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (TryToOpenFile())
                    break;

                await Task.Delay(100, cancellationToken);
            }

            
        }

        private bool TryToOpenFile()
        {
            try
            {
                // FileShare.None fails while any other handle is open, which signals the writer
                // has not finished.
                using(var fileStream = File.Open(_path, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return true;
                }
            }
            catch(Exception)
            {
                return false;
            }
        }

        public void IgnoreFileChanges()
        {
            try
            {
                if (EnableRaisingEvents == false)
                    return;

                EnableRaisingEvents = false;
                Logger.Log($"FileSystemWatcher on {_path} stopped.");
            }
            catch (Exception e)
            {
                Logger.Log($"{e}");
            }
        }

        public void WatchForFileChanges()
        {
            try
            {
                if (EnableRaisingEvents)
                    return;
                
                EnableRaisingEvents = true;
                Logger.Log($"FileSystemWatcher on {_path} started.");
            }
            catch (Exception e)
            {
                Logger.Log($"{e}");
            }
        }

        /// <summary>
        /// This hides rather than overrides the base Dispose, so the handler is removed only when
        /// called through this type.
        /// </summary>
        public new void Dispose()
        {
            Changed -= OnChanged;
            base.Dispose();
        }
    }
}
