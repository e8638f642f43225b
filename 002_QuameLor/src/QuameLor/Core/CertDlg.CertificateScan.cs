/*
 * Enumerates certificates from the owner's Windows certificate storage and filters them by
 * suitability, code-signing, EC and eToken rules. Each surviving certificate becomes a coloured
 * list view item, which is added to a concurrent bag shared through ScanContext. Threads that run
 * ScanCertificates on the same ScanWorker draw distinct indexes from its CertIndex through
 * Interlocked.Increment. A TimerContext logs a timeout and tries to save a running-process list if
 * a scan is still going after ten seconds. Two further helpers serve as parallel loop bodies that
 * look up one certificate by ID or by serial number and stop the loop at the first match.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using SBPublicKeyCrypto;
using SBWinCertStorage;
using SBX509;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        /// <summary>
        /// Data shared by every worker of one scan. The collections are concurrent bags because
        /// several threads may add to them at once.
        /// </summary>
        private sealed class ScanContext
        {
            public CertDlg Owner;
            public ConcurrentBag<int> FoundIndexes;
            public bool ETokenAllowed;
            public ConcurrentBag<ListViewItem> ListItems;

            internal void RunDelayedUpdate()
            {
                Owner.StartCheckTimer(5, 2000);
            }
        }

        private sealed class ScanState
        {
            /// <summary>
            /// Exclusive upper bound on certificate indexes: a worker stops as soon as the index it
            /// draws reaches this value.
            /// </summary>
            public int MaxCount;
            /// <summary>
            /// When set, the index of every non-null certificate is recorded before any filtering,
            /// so FoundIndexes also holds certificates that are later rejected.
            /// </summary>
            public bool RecordIndexes;
            /// <summary>
            /// When set, items keep black text and an empty storage note, and the owner's QSCD and
            /// non-QSCD counters are never incremented.
            /// </summary>
            public bool SkipColoring;
            public ScanContext Context;
        }

        private sealed class ScanWorker
        {
            /// <summary>
            /// Guards ProcessesSaved so that timer ticks from several TimerContexts sharing this
            /// worker save the process list at most once.
            /// </summary>
            public object SyncLock;
            public bool ProcessesSaved;
            public CancellationToken CancelToken;
            /// <summary>
            /// Shared index counter. Interlocked.Increment returns the new value, so the first
            /// index handed out is one more than the starting value; a start of -1 gives 0.
            /// </summary>
            public int CertIndex;
            public ScanState State;
            public Action<object> OnCompleted;

            /// <summary>
            /// sessionState must be a boxed int, because the unboxing cast below throws for any
            /// other type.
            /// </summary>
            internal void ScanCertificates(object sessionState)
            {
                TimerContext timerContext = new TimerContext();
                timerContext.Worker = this;
                timerContext.SessionId = (int)sessionState;
                bool running = true;
                DateTime beginning = DateTime.Now;
                // A ten-second one-shot watchdog: OnReportTick disables the timer on its first
                // tick, and the timer is also disabled once the loop ends.
                timerContext.ReportTimer = new System.Windows.Forms.Timer
                {
                    Interval = 10000
                };
                timerContext.ReportTimer.Tick += timerContext.OnReportTick;
                timerContext.ReportTimer.Enabled = true;

                int processed = 0;

                // The loop ends in two ways: by break when the drawn index reaches MaxCount, or by
                // cancellation, which clears running. Any other exception only skips the current
                // index.
                while (running)
                {
                    bool filteredOut = false;
                    bool hardwareFound = false, qesSigFound = false, nonQesFound = false;
                    bool fromEToken = false;
                    bool canBeUsedForSigning = false;
                    bool isAvailable = true;
                    int index = -1;

                    try
                    {
                        CancelToken.ThrowIfCancellationRequested();

                        // With MaxCount 3 and CertIndex starting at -1, this thread may receive
                        // indexes 0, 1 and 2. The call that returns 3 logs the summary and leaves
                        // the loop.
                        index = Interlocked.Increment(ref CertIndex);
                        if (index >= State.MaxCount)
                        {
                            DateTime endd = DateTime.Now;
                            TimeSpan duration = endd.Subtract(beginning);
                            Logger.Log($"soft_certs[{timerContext.SessionId}]: {processed} {duration.TotalSeconds} sec", Logger.Verbosity.DEFAULT);
                            break; // No more certs
                        }
                        // Counts every index this thread drew, including those whose certificate
                        // is null or rejected.
                        processed++;

                        CertDlg owner = State.Context.Owner;

                        TElX509Certificate cert = owner.winCertStorage.get_Certificates(index);
                        if (cert == null)
                        {
                            Logger.Log($"WARNING! Obtained certificate at index {index} is null", Logger.Verbosity.DEFAULT);
                            continue;
                        }
                        if (State.RecordIndexes)
                        {
                            State.Context.FoundIndexes.Add(index);
                        }
                        // cert is passed by ref, so IsSuitableCertificate may replace it, and
                        // every later step uses whatever certificate it leaves there.
                        if (!IsSuitableCertificate(ref cert, owner.pelderiaFilter, owner.webApiFilter, owner.Options.CertType, owner.Options.SuitabilityOptions, out filteredOut))
                        {
                            // filteredCount grows only when the filter reports filteredOut, not
                            // for every rejection.
                            if (filteredOut)
                            {
                                Interlocked.Increment(ref owner.filteredCount);
                            }
                            continue;
                        }

                        // Unlike the EC and eToken rules, a certificate without code-signing use
                        // is excluded in this configuration even during a refresh.
                        if (owner.Options.Configuration == CertDlgOptions.DialogConfiguration.CodeSigningCertsOnly)
                        {
                            if (!cert.IsCodeSigning())
                            {
                                Util.LogCertificateExclusionReason(cert, "not marked for codesigning");
                                continue;
                            }
                        }

                        // Outside a refresh, EC certificates are dropped when not allowed. During
                        // a refresh they stay listed but are greyed out by clearing
                        // isAvailable.
                        if (cert.KeyMaterial as TElECKeyMaterial != null && !owner.Options.AllowECCertificatesListing)
                        {
                            if (!owner.isRefreshing)
                            {
                                Util.LogCertificateExclusionReason(cert, "certificate is excluded from signing operation");
                                continue;
                            }

                            Logger.Log($"[EC SUPPORT][EXCLUDED]\t[{cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonName)}][{BitConverter.ToString(cert.SerialNumber)}] Excluding EC certificate from listing due to signing configuration.", Logger.Verbosity.DEFAULT);
                            isAvailable = false;
                        }

                        fromEToken = cert.IsFromEToken();
                        if (fromEToken)
                        {
                            // The certificate is excluded when either the dialog options or the
                            // scan context forbid eToken listing.
                            if (!owner.Options.AllowETokenCertificatesListing || !State.Context.ETokenAllowed)
                            {
                                if (!owner.isRefreshing)
                                {
                                    Util.LogCertificateExclusionReason(cert, $"certificate from SafeNet eToken - AllowListCertsFromEToken={owner.Options.AllowETokenCertificatesListing}, ETokenAllowed={State.Context.ETokenAllowed}");
                                    continue;
                                }

                                Logger.Log($"[EC SUPPORT][EXCLUDED]\t[{cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonName)}][{BitConverter.ToString(cert.SerialNumber)}][SigningConfiguration(AllowListCertsFromEToken={owner.Options.AllowETokenCertificatesListing}, ETokenAllowed={State.Context.ETokenAllowed})] Excluding eToken certificate from listing due to signing configuration.", Logger.Verbosity.DEFAULT);
                                isAvailable = false;
                            }
                        }

                        // Cancellation is checked again between the expensive steps. The throw is
                        // caught below, which stops the loop without adding an item.
                        CancelToken.ThrowIfCancellationRequested();

                        canBeUsedForSigning = cert.CanBeUsedForDigitalSignature();

                        Logger.Log($"LocalCert - Sub: {cert.SubjectName.CommonName}, " +
                            $"Desc: {cert.GetCertDisplayName(2, CertDisplayNameOptions.CommonName)}, " +
                            $"ValidTo: {cert.ValidTo.ToLocalTime().ToShortDateString()}, " +
                            $"SerialNo: {BitConverter.ToString(cert.SerialNumber)}, " +
                            $"PrivateKeyExists: {cert.PrivateKeyExists}, " +
                            $"CanBeUsedToSign: {canBeUsedForSigning}", Logger.Verbosity.DEFAULT);

                        Color color = Color.Black;
                        string whereNote = "";

                        // Native HSM and eToken certificates take precedence. Only other hardware
                        // certificates update the shared QSCD counters, and they use Interlocked
                        // because several workers write to them.
                        if (!State.SkipColoring)
                        {
                            if (cert.IsFromNativeHSM() || fromEToken)
                            {
                                color = Constants.Colors.LVI_HSM;
                                whereNote = fromEToken ? Resources.CertDlg_Storage_Quadavik : Resources.CertDlg_Storage_HSM;
                            }
                            else if (cert.IsOnHardware(out _))
                            {
                                hardwareFound = true;

                                if (cert.IsQualifiedOnQSCD())
                                {
                                    color = Constants.Colors.LVI_QSCD;
                                    Interlocked.Increment(ref owner.qscdCount);
                                    qesSigFound = true;
                                }
                                else
                                {
                                    color = Constants.Colors.LVI_NONQSCD;
                                    Interlocked.Increment(ref owner.nonQscdCount);
                                    nonQesFound = true;
                                }
                            }
                        }
                        // Separates only eToken certificates from the Windows store, with no HSM
                        // case. The value is used only in the log line below.
                        string locationName = (fromEToken ? QuameLor.Core.Properties.Resources.CertDlg_Storage_Quadavik : QuameLor.Core.Properties.Resources.CertDlg_Storage_WinStore);

                        Logger.Log($"LocalCert - SerialNo: {Util.BytesToHex(cert.SerialNumber, true)}," +
                            $"IsOnHardware: {hardwareFound}," +
                            $"IsQualifiedOnQSCD: {qesSigFound}," +
                            $"IsNonQualified: {nonQesFound}," +
                            $"storageName: {locationName}", Logger.Verbosity.DEFAULT);

                        if (fromEToken)
                        {
                            Logger.Log($"LocalCert_eToken - SubjectDN: {cert.SubjectName.CommonName}, " +
                                       $"IssuerDN: {cert.IssuerName.CommonName}, " +
                                       $"CryptoProviderName: {Util.StringValueOrNullStr(cert.GetCryptoProviderName())}", Logger.Verbosity.DEFAULT);
                        }

                        CancelToken.ThrowIfCancellationRequested();

                        ListViewItem lvi = cert.ToListViewItem($"{whereNote}");
                        // A cleared isAvailable overrides any colour chosen above with the
                        // unavailable colour.
                        lvi.ForeColor = (isAvailable ? color : Constants.Colors.LVI_UNAVAILABLE);

                        // The certificate is kept in Tag so that a selected row can be mapped back
                        // to it.
                        lvi.Tag = cert;
                        // The item is added to the bag before the preselection check, so Selected
                        // is set on an item that is already shared.
                        State.Context.ListItems.Add(lvi);

                        // A certificate whose ID equals preselectedCertificateId by ordinal,
                        // case-sensitive comparison is preselected. Without that text, nothing is
                        // preselected.
                        if (string.IsNullOrWhiteSpace(owner.preselectedCertificateId))
                            continue;

                        // The certificate ID is computed only when a preselected ID is present.
                        if (owner.preselectedCertificateId.Equals(cert.CreateCertificateID()))
                        {
                            lvi.Selected = true;
                        }
                    }
                    catch (Exception x)
                    {
                        // The catch covers the whole loop body, so a failure on one certificate
                        // skips only that index. Cancellation clears running, which ends the loop
                        // after this iteration.
                        if (x is OperationCanceledException)
                        {
                            Logger.Log($"QuameLor certs enumeration {timerContext.SessionId} was cancelled. Exiting caller loop.", Logger.Verbosity.DEFAULT);
                            running = false;
                        }
                        else
                        {
                            Logger.Log($"WARNING! Run cert-processing loop exception for certindex {index} {x} ", Logger.Verbosity.DEFAULT);
                        }
                    }
                }

                // Disabling the timer here stops a timeout report after a scan that finished
                // normally.
                timerContext.ReportTimer.Enabled = false;
            }
        }

        private sealed class TimerContext
        {
            public System.Windows.Forms.Timer ReportTimer;
            public int SessionId;
            public ScanWorker Worker;

            internal void OnReportTick(object sender, EventArgs e)
            {
                // The timer is disabled first, so each TimerContext reports the timeout at most
                // once.
                ReportTimer.Enabled = false;
                Logger.Log($"ERROR! Have not completed certificate enumeration {SessionId} in timely manner - {ReportTimer.Interval} ms passed.", Logger.Verbosity.DEFAULT);

                lock (Worker.SyncLock)
                {
                    // ProcessesSaved is set only when SaveRunningProcessesList returns a name. A
                    // null result leaves it clear, so another tick sharing this worker may try
                    // again.
                    if (!Worker.ProcessesSaved)
                    {
                        string archfile = Util.SaveRunningProcessesList(null);
                        if (archfile != null)
                        {
                            Logger.Log($"[NON-PLAN ARCHIVEFILE ID 10] Active emulator processes were saved in archive '{archfile}' cause of certificate enumeration {SessionId} timeout", Logger.Verbosity.DEFAULT);
                            Worker.ProcessesSaved = true;
                        }
                    }
                }
            }
        }

        private sealed class CertIdHolder
        {
            public string CertificateId;
        }

        private sealed class LocalCertSearch
        {
            public TElWinCertStorage Storage;
            public bool FilteredOut;
            public CertIdHolder Context;
        }

        /// <summary>
        /// Body for a parallel loop over storage indexes. The iteration that finds a suitable
        /// certificate stores it in Result.
        /// </summary>
        private sealed class ParallelCertSearch
        {
            public CertSuitabilityOptions SuitabilityOptions;
            public TElX509Certificate Result;
            public LocalCertSearch State;

            /// <summary>
            /// Certificate IDs are compared ignoring case. A match is logged and then checked for
            /// suitability with no filters, the default certificate type and the given suitability
            /// options.
            /// </summary>
            internal void MatchCertificate(int index, ParallelLoopState loopState)
            {
                TElX509Certificate cert = State.Storage.get_Certificates(index);
                if (cert == null)
                    return;

                if (!cert.CreateCertificateID().Equals(State.Context.CertificateId, StringComparison.OrdinalIgnoreCase))
                    return;

                Logger.Log(string.Concat(new string[]
                {
                    CertificateFilters.StringTable.Get(289742),
                    State.Context.CertificateId,
                    CertificateFilters.StringTable.Get(289787),
                    cert.SubjectName.CommonName,
                    CertificateFilters.StringTable.Get(289812),
                    cert.IssuerName.CommonName,
                    CertificateFilters.StringTable.Get(289839),
                    cert.GetSerialNumberAsHexString(true),
                    CertificateFilters.StringTable.Get(289854),
                    cert.ValidTo.ToString(Resources.Format_DateTime_HMS),
                    CertificateFilters.StringTable.Get(4075)
                }), Logger.Verbosity.DEFAULT);

                // The out argument writes into the shared LocalCertSearch, so FilteredOut holds
                // the outcome of the most recent suitability check by any iteration.
                if (IsSuitableCertificate(ref cert, null, null, default(CertDlgOptions.CertificateType), SuitabilityOptions, out State.FilteredOut))
                {
                    Result = cert;
                    // Stop keeps new iterations from starting. Iterations already running may
                    // still finish.
                    loopState.Stop();
                    return;
                }

                // A rejected match does not stop the loop, so another certificate with the same ID
                // can still be accepted.
                Logger.Log(CertificateFilters.StringTable.Get(289885), Logger.Verbosity.DEFAULT);
            }
        }

        private sealed class SerialSearchState
        {
            public TElWinCertStorage Storage;
            public string SerialNumberHex;
        }

        /// <summary>
        /// Parallel loop body that finds a certificate by serial number. The stored hex is compared
        /// ignoring case with GetSerialNumberAsHexString(false), so the input must use that same
        /// format.
        /// </summary>
        private sealed class SerialLookup
        {
            public TElX509Certificate Result;
            public SerialSearchState Context;

            internal void MatchSerial(int index, ParallelLoopState loopState)
            {
                TElX509Certificate cert = Context.Storage.get_Certificates(index);
                if (cert == null)
                    return;

                if (Context.SerialNumberHex.Equals(cert.GetSerialNumberAsHexString(false), StringComparison.OrdinalIgnoreCase))
                {
                    Logger.Log(string.Concat(
                        CertificateFilters.StringTable.Get(289998),
                        cert.SubjectName.CommonName,
                        CertificateFilters.StringTable.Get(290053),
                        cert.IssuerName.CommonName), Logger.Verbosity.DEFAULT);
                    Result = cert;
                    // The first matching serial wins and stops further iterations. The match is
                    // accepted without any suitability check.
                    loopState.Stop();
                }
            }
        }

        private sealed partial class BluetoothCertEntry
        {
            public BTCertificateInfo BluetoothInfo;
        }
    }
}
