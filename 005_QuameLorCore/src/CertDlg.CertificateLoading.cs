namespace QuameLor.Core
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using QuameLor.Core.ClassExtensions;
    using QuameLor.Core.CustomUrlScheme.WebAPI;
    using QuameLor.Core.PELDERIA.CertificateFilter;
    using SBCustomCertStorage;
    using SBWinCertStorage;
    using SBX509;

    public partial class CertDlg : FormWithWait
    {
        /// <summary>
        /// Each system store is added on its own, so a failure in one is only logged and the others
        /// are still loaded. The storage is always returned, possibly with fewer stores or none,
        /// and is opened read-only.
        /// </summary>
        public static SBWinCertStorage.TElWinCertStorage CreateWinCertStorage(bool storeMY = true, bool storeCA = true, bool storeROOT = true)
        {
            var certStorage = new TElWinCertStorage() { ReadOnly = true };
            if (storeMY)
            {
                try
                {
                    int n = certStorage.SystemStores.Add("MY");
                }
                catch (Exception ex)
                {
                    Logger.Log("CreateWinCertStorage, MY failed: " + ex.Message, Logger.Verbosity.DEFAULT);
                }
            }
            if (storeCA)
            {
                try
                {
                    int n = certStorage.SystemStores.Add("CA");
                }
                catch (Exception ex)
                {
                    Logger.Log("CreateWinCertStorage, CA failed: " + ex.Message, Logger.Verbosity.DEFAULT);
                }
            }
            if (storeROOT)
            {
                try
                {
                    int n = certStorage.SystemStores.Add("ROOT");
                }
                catch (Exception ex)
                {
                    Logger.Log("CreateWinCertStorage, ROOT failed: " + ex.Message, Logger.Verbosity.DEFAULT);
                }
            }

            return certStorage;
        }

        /// <summary>
        /// This overload only maps the two flags onto CertSuitabilityOptions. Disabling the time
        /// check adds AllowNotValid, and allowing self-signed certificates adds AllowSelfSigned.
        /// </summary>
        public static bool IsSuitableCertificate(
                ref TElX509Certificate cert,
                PELDERIACertificateFilter pelderiaFilter,
                WebAPICertificateFilter wapiFilter,
                bool checkTimeValidity,
                CertDlgOptions.CertificateType certType,
                bool allowSelfSigned,
                out bool bFiltered)
        {
            CertSuitabilityOptions options = CertSuitabilityOptions.None;
            if (!checkTimeValidity)
                options |= CertSuitabilityOptions.AllowNotValid;
            if (allowSelfSigned)
                options |= CertSuitabilityOptions.AllowSelfSigned;

            return IsSuitableCertificate(ref cert, pelderiaFilter, wapiFilter, certType, options, out bFiltered);
        }

        [Obsolete]
        private void cwb_DowkWork_Async(object sender, DoWorkEventArgs e)
        {
            var parallelData = new
            {
                Signer = this,
                sfc = new ConcurrentBag<int>(),
                sclvi = new ConcurrentBag<ListViewItem>()
            };

            // The counters are reset before every run because the completed handler reads them to
            // decide which filter labels to show.
            allcount = allcount_wRemote = allcount_wTB = 0;

            // Firstly resolve all Windows certificates, as it takes the most time
            AppendMessage(Properties.Resources.CertDlg_Resolving_Windows);
            certStorageWin = CreateWinCertStorage(storeMY: true, storeCA: true, storeROOT: true);
            Logger.Log("cwb_DowkWork_Async, Windows certificates in store: " + certStorageWin.Count + " certificate(s)" + (Options.ShowValidCertificatesOnly ? "; showing valid certificates only" : "") + ".", Logger.Verbosity.DEFAULT);

            bool iOSKeyHasRemote = false;
            var UserDataObj = Common.UserData;
            if (UserDataObj != null)
            {
                if (Common.WasInvokedByPELDERIA())
                {
                    iOSKeyHasRemote = UserDataObj.IsETokenAllowedForCurrentType();
                }
                else
                {
                    iOSKeyHasRemote = UserDataObj.HasRemoteSigningAvailable();
                }
            }

            if (certStorageWin.Count > 0)
            {
                // The registry default is 0, so the diagnostic dump stays off unless the machine
                // value is set to a positive number.
                bool bOrigVerify = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, Constants.Registry.Values.SaveMyFileToConnectedCards, 0) > 0;
                Logger.Log("cwb_DowkWork_Async, save certificates configuration: " + (bOrigVerify ? "true" : "false"), Logger.Verbosity.DEFAULT);

                bool skipSave;
                bool skipSaveFallback = RegistrySettings.GetSkipCertOriginCheck(out skipSave);
                if (skipSaveFallback)
                {
                    Logger.Log("cwb_DowkWork_Async, omitting cert origin certificate", Logger.Verbosity.DEFAULT);
                }

                int n = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.HSMLoadingEnabled, 1);
                enable_hsm = n > 0;

                // Offload to parallel processing
                try
                {
                    // This runs on the worker thread, so the controls must be changed through
                    // Invoke. A failure here is only logged and loading continues.
                    Invoke(new MethodInvoker(parallelData.Signer.ShowFilterProgressControls));
                }
                catch (Exception ex1)
                {
                    Logger.Log("cwb_DowkWork_Async, could not set filter progress visible: " + ex1.Message, Logger.Verbosity.DEFAULT);
                }
                // Every index is processed with no time limit. The results land in a thread-safe
                // bag in no particular order.
                System.Threading.Tasks.Parallel.For(0, certStorageWin.Count, (idx) =>
                {
                    TElX509Certificate cert = certStorageWin[idx];
                    if (cert != null)
                    {
                        // NOTE: If we wish to only show certificates with private keys
                        // To save time, we might skip certificates without them before
                        // doing all other check (since this part is potentially expensive)
                        var lvi = ProcessCertificate(ref cert, bOrigVerify, skipSaveFallback);
                        if (lvi != null)
                        {
                            parallelData.sclvi.Add(lvi);
                        }
                    }
                });
                UpdateFilterProgressPanel();

                // Certificates were observed to disappear from certStorageWin during processing and the issue is not reproducible,
                // so the missed ones are saved to a file just in case
                if (bOrigVerify)
                {
                    // The dump runs only when the count of recorded indices differs from the
                    // storage count. When they match, no file is written.
                    if (certStorageWin.Count != parallelData.sfc.Count)
                    {
                        try
                        {
                            // Don't filter again, let's just save everything there is in that list
                            TElMemoryCertStorage mCS = new TElMemoryCertStorage();
                            certStorageWin.ExportTo(mCS);
                            // Indices are removed from the highest down, so each removal leaves
                            // the positions of the lower indices still to be removed unchanged.
                            // With indices 2, 5 and 7, removing 7 first keeps 5 and 2 pointing at
                            // the same certificates.
                            var sfclist = parallelData.sfc.OrderByDescending(v => v).ToList();
                            for (int i = 0; i < sfclist.Count; i++)
                                mCS.Remove(sfclist[i]);
                            // mCS contains missed certificates and what is more important it does not have ALL OTHER resolved certificates
                            //  so any potential access to certificate "handle" returned by certStorageWin will cause AV
                            //  but at least we will know the immediate reason (not just missing a certificate) if it happen again
                            if (mCS.Count > 0)
                            {
                                string filename = Path.Combine(Util.GetHomeFolder(), "CertDlg"); // GetHomeFolder cannot fail
                                Logger.Log("cwb_DowkWork_Async, " + mCS.Count + " certificates were skipped for unknown reasons and backed to certDlg file. " +
                                           "The data you may request from local KM admin of your organization is available in directory " + filename, Logger.Verbosity.DEFAULT);
                                // FileMode.Create overwrites a dump left by an earlier run.
                                using (var fs = new FileStream(filename, FileMode.Create))
                                    if (!mCS.SaveToStreamPEM(fs, String.Empty))
                                        Logger.Log("cwb_DowkWork_Async, SaveToStreamPEM failed", Logger.Verbosity.DEFAULT);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("cwb_DowkWork_Async, mCS exception: " + (ex.ToString()), Logger.Verbosity.DEFAULT);
                        }
                    }
                }
            }
            Logger.Log("cwb_DowkWork_Async, end without error", Logger.Verbosity.DEFAULT);
            // The bag is unordered. The completed handler adds it to the list and then sorts on
            // the first run.
            e.Result = parallelData.sclvi;
        }

        private void cwb_DowkWork_Sync(object sender, DoWorkEventArgs e)
        {
            var parallelData = new
            {
                Signer = this,
                sfc = new ConcurrentBag<int>(),
                sclvi = new ConcurrentBag<ListViewItem>()
            };

            // The counters are reset before every run because the completed handler reads them to
            // decide which filter labels to show.
            allcount = allcount_wRemote = allcount_wTB = 0;

            // Firstly resolve all Windows certificates, as it takes the most time
            AppendMessage(Properties.Resources.CertDlg_Resolving_Windows);
            certStorageWin = CreateWinCertStorage(storeMY: true, storeCA: true, storeROOT: true);
            Logger.Log(string.Format("cwb_DowkWork_Sync, Windows certificates in store: {0}{1}", certStorageWin.Count, Options.ShowValidCertificatesOnly ? "; showing valid certificates only" : string.Empty), Logger.Verbosity.DEFAULT);

            bool iOSKeyHasRemote = false;
            var UserDataObj = Common.UserData;
            if (UserDataObj != null)
            {
                if (Common.WasInvokedByPELDERIA())
                {
                    iOSKeyHasRemote = UserDataObj.IsETokenAllowedForCurrentType();
                }
                else
                {
                    iOSKeyHasRemote = UserDataObj.HasRemoteSigningAvailable();
                }
            }

            if (certStorageWin.Count > 0)
            {
                // The registry default is 0, so the diagnostic dump stays off unless the machine
                // value is set to a positive number.
                bool bOrigVerify = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, Constants.Registry.Values.SaveMyFileToConnectedCards, 0) > 0;
                Logger.Log("cwb_DowkWork_Async, save certificates configuration: " + (bOrigVerify ? "true" : "false"), Logger.Verbosity.DEFAULT);
                bool skipSave;
                bool skipSaveFallback = RegistrySettings.GetSkipCertOriginCheck(out skipSave);
                if (skipSaveFallback)
                {
                    Logger.Log("cwb_DowkWork_Async, omitting cert origin certificate", Logger.Verbosity.DEFAULT);
                }

                // HSM loading requires both that the client settings allow it (or that there are
                // no settings) and that the user registry value is positive. The registry value
                // defaults to 1.
                enable_hsm = (ClientSettings == null || ClientSettings.HSMAllowed) && (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.HSMLoadingEnabled, 1) > 0;

                // The count is captured once, and this snapshot bounds the index handed out to
                // every task.
                int lolen = certStorageWin.Count;
                if (lolen > 0)
                {
                    object criticalObject = new object();
                    bool isTimedOut = false;
                    CancellationTokenSource cancTokSource = new CancellationTokenSource();
                    CancellationToken cancToken = cancTokSource.Token;

                    // The timeout is read in seconds, defaulting to 45. The value 0 disables the
                    // limit, as handled at the WaitAll call.
                    int certprocessing_Timeout = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.CertStorageDataOps_TimeOut, 45);
                    int dynCerToProcess = -1;
                    int certprocessing_TasksCountFallback = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.CertStorageDataOps_TasksCount, 2);
                    // At least one task always runs, even if the registry value is 0 or negative.
                    int certprocessing_TasksCount = Math.Max(1, certprocessing_TasksCountFallback);
                    try
                    {
                        // This runs on the worker thread, so the controls must be changed through
                        // Invoke. A failure here is only logged and loading continues.
                        Invoke(new MethodInvoker(parallelData.Signer.ShowFilterProgressControls));
                    }
                    catch (Exception ex1)
                    {
                        Logger.Log("cwb_DowkWork_Async, could not set filter progress visible: " + ex1.Message, Logger.Verbosity.DEFAULT);
                    }
                    Logger.Log($"cwb_DowkWork_Async, certStorageWin.Count = {lolen}; CertStorageDataOps_TasksCount = {certprocessing_TasksCount}; Attempt to Process certificated faster with Parallel.For Timeout = {certprocessing_Timeout}", Logger.Verbosity.DEFAULT);

                    List<Task> subTasks = new List<Task>();
                    for (int task_i = 0; task_i < certprocessing_TasksCount; task_i++)
                    {
                        subTasks.Add(
                            Task.Factory.StartNew((paramTask) =>
                            {
                                int certIndex;
                                // The shared counter starts at -1, so the first Increment returns
                                // 0. Each index is handed to exactly one task. A task stops when
                                // the indices run out or when the timeout flag is set.
                                while ((certIndex = Interlocked.Increment(ref dynCerToProcess)) < lolen && !isTimedOut)
                                {
                                    TElX509Certificate cert = certStorageWin[certIndex];
                                    if (cert != null)
                                    {
                                        // NOTE: If we wish to only show certificates with private keys
                                        // To save time, we might skip certificates without them before
                                        // doing all other check (since this part is potentially expensive)
                                        var lvi = ProcessCertificate(ref cert, bOrigVerify, skipSaveFallback);
                                        if (lvi != null)
                                        {
                                            parallelData.sclvi.Add(lvi);
                                        }
                                        // Cancellation is checked only after a certificate has
                                        // been processed, so a ProcessCertificate call already
                                        // running is never interrupted. A timed-out task can still
                                        // finish its current certificate after WaitAll has
                                        // returned.
                                        if (cancToken.IsCancellationRequested)
                                            break;
                                    }
                                }
                            },
                            task_i
                            )
                            );
                    }

                    try
                    {
                        // A timeout of 0 means wait without limit (-1). Any other value is in
                        // seconds, so the default 45 becomes 45000 ms. A false result means at
                        // least one task was still running when the wait ended.
                        if (Task.WaitAll(subTasks.ToArray(), certprocessing_Timeout == 0 ? -1 : certprocessing_Timeout * 1000))
                        {
                            Logger.Log("cwb_DowkWork_Sync, sch_ProcessCertificate all sub tasks completed successfully", Logger.Verbosity.DEFAULT);
                        }
                        else
                        {
                            Logger.Log($"cwb_DowkWork_Sync, sch_ProcessCertificate did not complete certificate processing after {certprocessing_Timeout} seconds, but was stopped", Logger.Verbosity.DEFAULT);
                            cancTokSource.Cancel();
                        }
                        cancTokSource.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("cwb_DowkWork_Sync, task abonormally terminated: " + ex, Logger.Verbosity.DEFAULT);
                    }
                    UpdateFilterProgressPanel();
                }

                // Certificates were observed to disappear from certStorageWin during processing and the issue is not reproducible,
                // so the missed ones are saved to a file just in case
                if (bOrigVerify)
                {
                    // The dump runs only when the count of recorded indices differs from the
                    // storage count. When they match, no file is written.
                    if (certStorageWin.Count != parallelData.sfc.Count)
                    {
                        try
                        {
                            // Don't filter again, let's just save everything there is in that list
                            TElMemoryCertStorage mCS = new TElMemoryCertStorage();
                            certStorageWin.ExportTo(mCS);
                            // Indices are removed from the highest down, so each removal leaves
                            // the positions of the lower indices still to be removed unchanged.
                            // With indices 2, 5 and 7, removing 7 first keeps 5 and 2 pointing at
                            // the same certificates.
                            var sfclist = parallelData.sfc.OrderByDescending(v => v).ToList();
                            for (int i = 0; i < sfclist.Count; i++)
                                mCS.Remove(sfclist[i]);
                            // mCS contains missed certificates and what is more important it does not have ALL OTHER resolved certificates
                            //  so any potential access to certificate "handle" returned by certStorageWin will cause AV
                            //  but at least we will know the immediate reason (not just missing a certificate) if it happen again
                            if (mCS.Count > 0)
                            {
                                string filename = Path.Combine(Util.GetHomeFolder(), "CertDlg"); // GetHomeFolder cannot fail
                                Logger.Log(string.Format("cwb_DowkWork_Sync, {0} certificates were skipped for unknown reasons and backed to certDlg file. " +
                                           "The data you may request from local KM admin of your organization is available in directory {1}", mCS.Count, filename), Logger.Verbosity.DEFAULT);
                                // FileMode.Create overwrites a dump left by an earlier run.
                                using (var fs = new FileStream(filename, FileMode.Create))
                                    if (!mCS.SaveToStreamPEM(fs, String.Empty))
                                        Logger.Log("cwb_DowkWork_Async, SaveToStreamPEM failed", Logger.Verbosity.DEFAULT);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("cwb_DowkWork_Async, mCS exception: " + (ex.ToString()), Logger.Verbosity.DEFAULT);
                        }
                    }
                }
            }
            Logger.Log("cwb_DowkWork_Async, end without error", Logger.Verbosity.DEFAULT);
            // The bag is unordered. The completed handler adds it to the list and then sorts on
            // the first run.
            e.Result = parallelData.sclvi;
        }

        private void cwb_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            btn_ForceFilter.Visible = false; lbl_Wait.Visible = false;

            // Old items are cleared before the new result is added, so reloading does not
            // duplicate rows.
            if (lv_Certificates.Items != null)
            {
                if (lv_Certificates.Items.Count > 0)
                {
                    lv_Certificates.Items.Clear();
                }
            }

            if (e.Error == null && e.Result != null)
            {
                if (e.Result is ConcurrentBag<ListViewItem>)
                {
                    ConcurrentBag<ListViewItem> lvis = e.Result as ConcurrentBag<ListViewItem>;
                    if (lvis != null && lvis.Count > 0)
                    {
                        Logger.Log("cwb_RunWorkerCompleted, adding " + lvis.Count + " certificate(s)", Logger.Verbosity.DEFAULT);
                        try
                        {
                            // A failure while filling the list is shown to the user instead of
                            // ending the dialog.
                            lv_Certificates.Items.AddRange(lvis.ToArray());
                        }
                        catch (Exception ex)
                        {
                            DialogResult r = (new DetailedMessage(Properties.Resources.Error_DisplayCertList, QuameLor.Core.Properties.Resources.Error, ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error)).ShowDialog(this, false);
                        }
                    }
                    else
                    {
                        Logger.Log("cwb_RunWorkerCompleted, no certificates to display", Logger.Verbosity.DEFAULT);
                    }
                }
            }

            if (firstRun)
            {
                if (!Options.AllowBluetoothCertificatesListing && !Options.AllowNativeHSMCertificatesListing && !enable_hsm)
                {
                    // The storage column takes over the removed column's space minus 10 pixels.
                    // For example, a 100-pixel column widens the storage column by 90.
                    colfld_Storage.Width += colfld_HasRemote.Width - 10;

                    lv_Certificates.Columns.Remove(colfld_HasRemote);
                }

                // The default ascending sort on the first column is applied only on the first run
                // that has items. Later runs keep whatever order the user chose.
                if (lv_Certificates.Items.Count > 0)
                {
                    lvColumnSortInfo.Order = SortOrder.Ascending;
                    lvColumnSortInfo.SortColumn = 0;
                    lv_Certificates.Sort();
                    try
                    {
                        // A Win32Exception from setting the sort icon is ignored because the icon
                        // only affects appearance and the list is already sorted.
                        lv_Certificates.SetSortIcon(lvColumnSortInfo.SortColumn, lvColumnSortInfo.Order);
                    }
                    catch (Win32Exception)
                    {
                    }
                }

                firstRun = false;
            }
            // Each label appears only when its counter from the last run is positive.
            lbl_ForceFilter.Visible = allcount > 0;
            lbl_forceFilter4APDUerr.Visible = allcount_wRemote > 0;
            lbl_forceFilter4BT.Visible = allcount_wTB > 0;
            UpdateFilterPanelLayout();
            if (allcount > 0)
            {
                lbl_Filter.Text = string.Format(QuameLor.Core.Properties.Resources.CertDlg_Filter_Active, allcount);
                Logger.Log(String.Format("cwb_RunWorkerCompleted, Filtering is active ({0} certificates have been filtered out)", allcount), Logger.Verbosity.DEFAULT);
            }

            // Selecting requires both a non-empty store and a selected row.
            selectcert_button.Enabled = certStorageWin.Count > 0 && lv_Certificates.SelectedItems.Count > 0;

            lv_Certificates.Enabled = true;
            cancel_button.Enabled = settings_button.Enabled = true;
            if (pnl_Settings.Visible)
            {
                btn_Settings.Enabled = Options.AllowShowAll;

                // On a first run with an alternative, the settings panel is hidden and the layout
                // is recalculated to fill the freed space.
                if (firstrun_with_alternative)
                {
                    pnl_Settings.Visible = false;
                    UpdateFilterPanelLayout();
                }
            }

            this.Cursor = Cursors.Default;
            Logger.Log("cwb_RunWorkerCompleted, end", Logger.Verbosity.DEFAULT);
        }

        private void CertDlg_Load(object sender, EventArgs e)
        {
            Logger.Log("CertDlg_Load, start", Logger.Verbosity.DEFAULT);
            Common.LogCertificateExclusionReason = RegistrySettings.GetLogCertificateExclusionReason();
            Options.Log();

            // The radio buttons mirror the requested certificate type. Any type other than Public
            // or QualifiedSigning selects Both.
            if (Options.CertType == CertDlgOptions.CertificateType.Public)
            {
                rb_PublicCerts.Checked = true;
                rb_Both.Checked = false;
                rb_Qual.Checked = false;
            }
            else if(Options.CertType == CertDlgOptions.CertificateType.QualifiedSigning)
            {
                rb_PublicCerts.Checked = false;
                rb_Both.Checked = false;
                rb_Qual.Checked = true;
            }
            else
            {
                rb_PublicCerts.Checked = false;
                rb_Both.Checked = true;
                rb_Qual.Checked = false;
            }

            try
            {
                // Let's mask that CertDlg is starting
                this.Cursor = Cursors.WaitCursor;

                if (pnl_Settings.Visible)
                {
                    btn_Settings.Enabled = false;
                }
                cancel_button.Enabled = settings_button.Enabled = false;
                selectcert_button.Enabled = false;

                if (lv_Certificates.Items.Count == 0)
                {
                    // The wait label is centred over the list. For example, a list 400 pixels wide
                    // with a label 100 pixels wide puts the label 150 pixels in from the list's
                    // left edge.
                    lbl_Wait.Left = lv_Certificates.Left + (lv_Certificates.Width - lbl_Wait.Width) / 2;
                    lbl_Wait.Top = lv_Certificates.Top + (lv_Certificates.Height - lbl_Wait.Height) / 2;
                    lbl_Wait.Visible = true;
                }
                lv_Certificates.Enabled = false;

                // The worker and its handlers are created only once, so the handlers are never
                // attached twice. The IsBusy check keeps a second load from starting while one is
                // running.
                if (cwb == null)
                {
                    cwb = new BackgroundWorker();
                    cwb.DoWork += new DoWorkEventHandler(cwb_DowkWork_Sync);
                    cwb.RunWorkerCompleted += new RunWorkerCompletedEventHandler(cwb_RunWorkerCompleted);
                }
                if (!cwb.IsBusy)
                {
                    cwb.RunWorkerAsync();
                }
            }
            catch (Exception x)
            {
                // Any failure during setup is only logged, so the controls may stay disabled.
                Logger.Log("Error while loading certificates. " + x.ToString(), Logger.Verbosity.DEFAULT);
            }
        }
    }
}
