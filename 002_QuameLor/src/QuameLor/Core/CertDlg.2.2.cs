/*
 * Lays out the certificate dialog and turns the chosen list item into a confirmed signing
 * certificate. OK_Clicked (also reached by double-click) reads reason, locality and timestamp
 * choices. It then resolves the item's Tag into selectedCert and a matching chainStorage: a
 * Bluetooth entry goes through Callbacks.OnBTGetCertChain, a PKCS11CertInfo2 entry through
 * HSMWebServiceEx, and any other entry is a local certificate whose chain
 * BuildChainForLocalCertificate builds from Windows storage. DoAfterChecks then runs key-length
 * and revocation checks before the dialog closes with OK. For hardware-backed local certificates,
 * a reusable WinForms timer keeps polling the device after confirmation and shows a countdown in
 * waitDlg.
 */
using QuameLor.Configuration;
using QuameLor.Core.Bluetooth.Constant;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Bluetooth.Responses;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.eToken;
using QuameLor.Core.HSM;
using QuameLor.Core.HSMService;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;

using SBCustomCertStorage;
using SBWinCertStorage;
using SBX509;

using System;
using System.Linq;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        /// <summary>
        /// Runs the window-mode setup first and then moves the reason and locality controls.
        /// Form1_Load runs last, so it sees the controls at their new positions.
        /// </summary>
        private void OnLoad(object sender, EventArgs ev)
        {
            // OK_Clicked and DoAfterChecks read Options.ReasonCombo and Options.Configuration
            // directly, so Options must be set by the time the user confirms.
            if (Options != null)
            {
                Logger.Log(@"Options.Configuration: " + Options.Configuration, Logger.Verbosity.DEFAULT);
            }
            ConfigureForWindowMode();
            // This is the dismiss button's right edge in client coordinates, not a width; the
            // reason combo is stretched to end two pixels past it.
            int buttonWidth = this.dismissButton.Right;
            // Example: reasonLabel at Left 10 with Width 100 puts
            // reasonComboBox at 130. If dismissButton has
            // Right 400, its width becomes 400 - 130 + 2 = 272.
            this.reasonComboBox.Left = this.reasonLabel.Left + this.reasonLabel.Width + 20;
            this.reasonComboBox.Width = buttonWidth - this.reasonComboBox.Left + 2;
            // With the example above, the combo at 130 puts the locality text box at 127.
            localityTextBox.Left = reasonComboBox.Left - 3; //borders
            this.Form1_Load(sender, ev);
        }

        private void OnCertList_SelectedIndexChanged(object sender, EventArgs ev)
        {
            // The null-conditional makes a null SelectedIndices compare as null against 1, which
            // disables the button just like a multi-selection does.
            selectButton.Enabled = certListView.SelectedIndices?.Count == 1;

            if (certListView.SelectedItems.Count > 0)
            {
                ListViewItem li = certListView.SelectedItems[0];
                // An item without a Tag leaves the pending settings untouched, so they are applied
                // at the next selection of a tagged item instead.
                if (li?.Tag == null) return;

                // The pending values are one-shot: they are applied at the first tagged selection
                // and then cleared, so later selection changes never reapply them or override
                // later user edits.
                if (pendingCheckBoxOptions != null)
                {
                    visualizationCheckBox.SetConf(pendingCheckBoxOptions);
                    pendingCheckBoxOptions = null;
                }

                if (pendingReasonEnabled.HasValue)
                {
                    reasonComboBox.Enabled = pendingReasonEnabled.Value;
                    pendingReasonEnabled = null;
                }

                if (pendingLocalityEnabled.HasValue)
                {
                    localityPanel.Enabled = pendingLocalityEnabled.Value;
                    pendingLocalityEnabled = null;
                }
            }

        }
        /// <summary>
        /// Every refusal or caught exception returns while the dialog is still open. Only a run
        /// that passes every check reaches the lines that set isConfirmed, DialogResult.OK and
        /// Close.
        /// </summary>
        private void OK_Clicked(object sender, EventArgs ev)
        {
            try
            {
                // With nothing selected the click is ignored silently, with no message.
                if (certListView.SelectedIndices == null || certListView.SelectedIndices.Count == 0) return;

                ListViewItem selectedItem = certListView.SelectedItems[0];

                if (selectedItem == null || selectedItem.Tag == null)
                {
                    Logger.Log(@"selectedItem.Tag is null", Logger.Verbosity.DEFAULT);
                    DialogResult ds = Util.ShowMessage(this, Resources.Error_CertDlg_EmptyTag, Resources.Error);
                    return;
                }

                Logger.Log(@"selected certificate: " + selectedItem.Text + @"""", Logger.Verbosity.DEFAULT);

                // A PKCS11CertInfo2 entry is refused while visualizationCheckBox is
                // checked.
                if (selectedItem.Tag is PKCS11CertInfo2)
                {
                    if (this.visualizationCheckBox.Checked)
                    {
                        Logger.Log("clicked VIS, but hsm cert is selected", Logger.Verbosity.DEFAULT);
                        DialogResult ds = Util.ShowMessage(this, Resources.Warning_VisualizationNotAvailableForSelectedCertificate, Resources.Warning, MessageBoxButtons.OK,
                                                  MessageBoxIcon.Warning);
                        return;
                    }
                }

                if (forceBluetoothListing)
                {
                    // Items drawn in LVI_UNAVAILABLE are refused only when
                    // forceBluetoothListing is set.
                    if (selectedItem.ForeColor == Constants.Colors.LVI_UNAVAILABLE)
                    {
                        Util.ShowMessage(this, Resources.Warning_CertificateNotAvailableForCurrentAction, Resources.Warning, MessageBoxButtons.OK,
                                                              MessageBoxIcon.Warning);
                        return;
                    }
                }

                // Timestamp, reason and locality are stored before the certificate is resolved.
                // They therefore keep their new values even when a later check refuses the
                // selection.
                UseTimeStamp = timeStampCheckBox.Checked;

                // Order of precedence: preset text wins and is also written into the combo. Index
                // 1 uses CustomReason only when allowCustomReason is set,
                // otherwise the item text. Any other index above 0 uses the item text, and index 0
                // or -1 gives a null Reason.
                if (Options.ReasonCombo.PresetText != null)
                {
                    Reason = reasonComboBox.Text = Options.ReasonCombo.PresetText;
                }
                else if ((reasonComboBox.SelectedIndex == 1) && allowCustomReason)
                {
                    Reason = CustomReason;
                }
                else if (reasonComboBox.SelectedIndex > 0)
                {
                    Reason = (string)reasonComboBox.SelectedItem;
                }
                else
                {
                    Reason = null;
                }

                // The text is copied as typed, whether or not localityPanel is enabled.
                Locality = localityTextBox.Text;

                // Read-only mode skips resolving the item and also skips DoAfterChecks. The
                // profile's certificate is taken as is, and a null signingProfile gives a null
                // selectedCert that is still confirmed.
                if (isReadOnlyMode)
                {
                    selectedCert = signingProfile?.Certificate;
                }
                else
                {
                    // Cleared on every non-read-only confirm so that a Bluetooth choice from an
                    // earlier click does not make DoAfterChecks log Bluetooth fields for a
                    // different certificate.
                    BluetoothCertInfo = null;
                    if (selectedItem.Tag is BTCertificateInfo)
                    {
                        BluetoothCertInfo = selectedItem.Tag as BTCertificateInfo;

                        // Without this callback no chain is fetched, and selectedCert keeps
                        // whatever value it held before this click when DoAfterChecks examines it.
                        if (Callbacks.OnBTGetCertChain != null)
                        {
                            BTResponse lresp = Callbacks.OnBTGetCertChain(BluetoothCertInfo.Alias);

                            if (lresp != null && lresp.resultCode == BTResultCodes.SUCCESS)
                            {
                                // The cast assumes a successful response has this type. Any other
                                // response type throws InvalidCastException, which the catch below
                                // reports.
                                BTGetCertificateChainResponse resp = (BTGetCertificateChainResponse)lresp;
                                // chainStorage is shared by all three branches and by
                                // BuildChainForLocalCertificate. It is created once and emptied on
                                // each use so that certificates from an earlier choice never mix
                                // into the new chain.
                                if (chainStorage == null)
                                {
                                    chainStorage = new TElMemoryCertStorage();
                                }
                                else
                                {
                                    chainStorage.Clear();
                                }

                                if (resp.certList != null)
                                {
                                    for (int i = 0; i < resp.certList.Count; i++)
                                    {
                                        BTCertificateInfo cInfo = resp.certList.ElementAt(i);
                                        TElX509Certificate newCert = new TElX509Certificate();
                                        // Double-quote characters are removed before decoding.
                                        // Text that is still not valid Base64 throws
                                        // FormatException and ends in the detailed error message
                                        // below.
                                        newCert.LoadFromBuffer(Convert.FromBase64String(cInfo.Base64Public.Replace(@"""", "")));
                                        // The second argument to Add differs by source: false for
                                        // these chain entries, true for the HSM certificate, and
                                        // in BuildChainForLocalCertificate true unless the
                                        // configuration is ChooseCert.
                                        chainStorage.Add(newCert, false);

                                        // The first entry of the returned list is treated as the
                                        // signer. Its cleaned Base64 is written back into
                                        // BluetoothCertInfo, and the stored copy is tagged with
                                        // the Bluetooth alias.
                                        if (i == 0)
                                        {
                                            BluetoothCertInfo.Base64Public = cInfo.Base64Public.Replace(@"""", "");
                                            chainStorage.Certificates[i].SetSBTAlias(BluetoothCertInfo.Alias);
                                        }
                                    }

                                    // An empty but non-null list leaves chainStorage empty and
                                    // selectedCert null, which DoAfterChecks then reports as an
                                    // error.
                                    selectedCert = chainStorage.Count > 0 ? chainStorage.Certificates[0] : null;
                                }
                                else
                                {
                                    Logger.Log(@"Error_SBT_NoCertificateChain", Logger.Verbosity.DEFAULT);
                                    Util.ShowMessage(this, Resources.Error_SBT_NoCertificateChain, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                    return;
                                }
                            }
                            else if (lresp == null)
                            {
                                Logger.Log(@"Resources.Error_BT_NullResponse", Logger.Verbosity.DEFAULT);
                                Util.ShowMessage(this, Resources.Error_BT_NullResponse, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            else
                            {
                                // A non-success code shows the device's plain-text response data
                                // in a detailed message and leaves the dialog open.
                                Logger.Log($"Unsuccessful response, response code {lresp.resultCode}\nPlain: {lresp.PlainTextResponseData}\n", Logger.Verbosity.DEFAULT);
                                DialogResult ds = new DetailedMessage(Resources.Error_SBT_UnsuccessfulResponse, Util.CreateMsgBoxTitle(Resources.Error), lresp.PlainTextResponseData, DetailedMessage.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this);
                                return;
                            }
                        }
                    }
                    else if (selectedItem.Tag is PKCS11CertInfo2)
                    {
                        PKCS11CertInfo2 pi = selectedItem.Tag as PKCS11CertInfo2;
                        // No chain is built for an HSM entry: chainStorage ends up holding only
                        // this certificate, tagged with the entry's alias.
                        selectedCert = HSMWebServiceEx.GetTElX509Certificate(pi);

                        if (chainStorage == null)
                        {
                            chainStorage = new TElMemoryCertStorage();
                        }
                        else
                        {
                            chainStorage.Clear();
                        }

                        chainStorage.Add(selectedCert, true);
                        chainStorage.Certificates[0].SetNativeHSMAlias(pi.Alias);
                    }
                    else
                    {
                        Logger.Log("Processing certificate from local storage", Logger.Verbosity.DEFAULT);
                        // Any Tag that is neither a Bluetooth nor a PKCS11 entry is cast to a
                        // certificate. A Tag of another type throws InvalidCastException into the
                        // catch below.
                        selectedCert = (TElX509Certificate)selectedItem.Tag;

                        // The chain is built before the origin checks, so chainStorage is refilled
                        // even when the eToken check below refuses the certificate.
                        BuildChainForLocalCertificate(selectedCert);

                        bool skipCertOriginCheck;
                        // The origin checks run only when GetSkipCertOriginCheck returns false. A
                        // true result skips both the eToken and the hardware checks.
                        if (!RegistrySettings.GetSkipCertOriginCheck(out skipCertOriginCheck))
                        {
                            if (TElX509CertificateExtension.IsFromEToken(selectedCert))
                            {
                                Logger.Log("eToken cert validation skip...", Logger.Verbosity.DEFAULT);

                                // Check eToken presence
                                if (Common.eTokenStatus == null)
                                {
                                    Common.eTokenStatus = new eTokenStatus();
                                }

                                // A cached status is reused while it is at most 10 seconds old.
                                // For example, a status taken 4 s ago is kept, while one taken 12
                                // s ago is replaced by a fresh Check(2000).
                                if (Common.eTokenStatus.GetAge().TotalSeconds > 10)
                                {
                                    Logger.Log("Intentional wait...", Logger.Verbosity.DEFAULT);
                                    Common.eTokenStatus = new eTokenChecker().Check(2000);
                                }

                                // A certificate that reports coming from an eToken is refused when
                                // no eToken is installed. The dialog stays open.
                                if (!Common.eTokenStatus.Installed)
                                {
                                    Logger.Log("Override.CertFromHSM(selectedCert)", Logger.Verbosity.DEFAULT);
                                    DialogResult ds = Util.ShowMessage(this, Resources.Error_CertDlg_HSMCertWithoutKeychain, Resources.Error, MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                    return;
                                }
                            }
                            else if (TElX509CertificateExtension.IsOnHardware(selectedCert, out skipCertOriginCheck))
                            {
                                Logger.Log("Override.CertFromHardware(selectedCert)", Logger.Verbosity.DEFAULT);
                                // Check certificate from HSM presence
                                CreateCheckCertHardwarePresenceTimerIfNotExists(5, 2000);
                            }
                        }
                        else
                        {
                            Logger.Log(@"RegistrySettings.GetSkipCertOriginCheck is true skipping checking the origin of the cert", Logger.Verbosity.DEFAULT);
                        }
                    }

                    // A false result covers a null certificate, a failed key-length comparison, a
                    // revoked certificate, and a declined revocation-failure warning.
                    if (!DoAfterChecks())
                    {
                        // user decided not to continue
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch covers the whole resolution, so decoding, casting and callback
                // exceptions all end here. The full exception text is logged and shown, and the
                // dialog stays open.
                Logger.Log(@"CertDlg::OK_Clicked " + ex.ToString(), Logger.Verbosity.DEFAULT);
                DialogResult ds = new DetailedMessage(Resources.Error_CertificateProcessing, Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this);
                return;
            }

            // Reached only when no step above returned early, including the read-only path.
            isConfirmed = true;
            DialogResult = DialogResult.OK;

            Close();
        }

        /// <summary>
        /// The timer and its Tick handler are created only on the first call. The handler captures
        /// tryCounter, isolated and this first call's maxTriesOverride, so later calls change only
        /// the interval, and the counter carries over across restarts. Later calls stop the
        /// existing timer through StopCertListHideSelectionTimerIfExists and then start it again.
        /// </summary>
        private void CreateCheckCertHardwarePresenceTimerIfNotExists(int maxTriesOverride = 3, int timerPeriodMs = 1000)
        {
            bool isolated = false;

            if (hardwareCheckTimer == null)
            {
                int tryCounter = 0;

                hardwareCheckTimer = new Timer();
                hardwareCheckTimer.Tick += (sender, ev) =>
                {
                    // A tick counts as a failed try only while a certificate is set, IsOnHardware
                    // reports true and IsHardwareLive reports false. Any other state goes to the
                    // recovery branch below.
                    if (selectedCert != null && selectedCert.IsOnHardware(out _) && !selectedCert.IsHardwareLive())
                    {
                        // With the call from OK_Clicked (5 tries, 2000 ms), ticks come at about 2,
                        // 4, 6, 8 and 10 s. Tick 0 shows the warning and the wait dialog, ticks 1
                        // to 3 show the countdown 4, 3, 2, and tick 4 (maxTriesOverride - 1) asks
                        // whether to retry (the wait starts over) or to sign without it.
                        if (tryCounter == 0)
                        {
                            Logger.Log($"Waiting {maxTriesOverride} sec for certificate to come back online...", Logger.Verbosity.DEFAULT);
                            Util.ShowMessage(Resources.Warning_WaitingForCertificateToComeBackOnline, Resources.Warning,
                                                 MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            contentLabel.Visible = true;
                            progressBarSigning.Visible = true;
                            this.BringToFront();
                            waitDlg.AutoFormatTitleText(Resources.Warning_WaitingForCertificateToComeBackOnline2);
                            waitDlg.Shown = true;
                            waitDlg.BringToFront();
                            this.Focus();
                        }
                        else if (tryCounter >= maxTriesOverride - 1)
                        {
                            Logger.Log($"No response from hardware after {maxTriesOverride} seconds, cancelling...", Logger.Verbosity.DEFAULT);

                            waitDlg.AutoFormatTitleText(Resources.Warning_WaitForResponseTimeout);
                            // The timer is stopped before the modal message box appears. The box
                            // pumps messages, so a running timer could fire more ticks while the
                            // user is still deciding.
                            hardwareCheckTimer.Stop();

                            if (Util.ShowMessage(this, Resources.Error_CertDlg_CertOfflineCannotSignDocument, Resources.Error,
                                Util.CreateMsgBtns(Resources.BtnLbl_Retry, Resources.BtnLbl_SignWithout), MessageBoxIcon.Error) == DialogResult.Retry)
                            {
                                tryCounter = 0;
                                hardwareCheckTimer.Start();
                                return;
                            }

                            // Choosing to sign without the device hides the wait dialog. The timer
                            // stays stopped, tryCounter moves past maxTriesOverride, and
                            // selectedCert is left unchanged.
                            waitDlg.Shown = false;
                        }
                        else
                        {
                            if (isolated)
                            {
                                selectedCert = null;
                            }
                            waitDlg.AutoFormatTitleText($"{Resources.Warning_WaitingForCertificateToComeBackOnline2} {(int)(maxTriesOverride - tryCounter)}");
                        }

                        tryCounter++;
                    }
                    else if (hardwareCheckTimer != null && hardwareCheckTimer.Enabled)
                    {
                        Logger.Log("Certificate is back online, timer stopped", Logger.Verbosity.DEFAULT);
                        waitDlg.AutoFormatTitleText(Resources.BtnLbl_Cancel);
                        // A counter of zero means the certificate was live at the first tick, so
                        // the handler only stops the timer and resets the wait title, with no
                        // re-read.
                        if (tryCounter > 0)
                        {
                            if (isolated)
                            {
                                // refresh certificate
                                GetCertDlgX509CertificatesAsync();
                            }
                            // When forceBluetoothListing is set or isolated is false, selectedCert
                            // is re-read from the selected item's Tag. Because of the "as" cast, a
                            // Tag that is not a TElX509Certificate gives null.
                            selectedCert = forceBluetoothListing || !isolated ? certListView.SelectedItems[0]?.Tag as TElX509Certificate : isolated && Util.Cache<TElX509Certificate>.ContainsKey(UsbDevice.GetUsbCertCacheKey(@params.PadesOptions.ReaderSN, @params.PadesOptions.DcsCsn)) ? Util.Cache<TElX509Certificate>.Get(UsbDevice.GetUsbCertCacheKey(@params.PadesOptions.ReaderSN, @params.PadesOptions.DcsCsn)) : selectedCert;

                            // For a hardware certificate the flag is the IsTokenPresent(2000)
                            // result. For any other certificate it is true, so a certificate that
                            // is still not live goes straight to giving up.
                            bool skipOnline = selectedCert.IsOnHardware(out bool _) ? selectedCert.IsTokenPresent(2000) : true;
                            if (skipOnline && !selectedCert.IsHardwareLive())
                            {
                                Logger.Log("2-nd try: Certificate still cannot be accessed, giving up and signing as is or returning null certficate", Logger.Verbosity.DEFAULT);
                                waitDlg.Shown = false;
                            }
                            else
                            {
                                waitDlg.AutoFormatTitleText(Resources.BtnLbl_Cancel);
                                Logger.Log("3rd: Certificate is back online, trying to sign", Logger.Verbosity.DEFAULT);
                                this.BringToFront();
                                // This value bounds how long SleepUntil waits for the background
                                // task to set done.
                                int timeout = 1300;

                                try
                                {
                                    // The background task only re-reads selectedCert and logs when
                                    // it is still not live; it signs nothing. An exception thrown
                                    // out of UIThreadHelper.Run is logged by message only, and the
                                    // wait dialog is hidden either way.
                                    UIThreadHelper.Run(() =>
                                    {
                                        bool done = false;
                                        APChildForm.TaskManager.Run(() =>
                                        {
                                            selectedCert = forceBluetoothListing || !isolated ? certListView.SelectedItems[0]?.Tag as TElX509Certificate : isolated && Util.Cache<TElX509Certificate>.ContainsKey(UsbDevice.GetUsbCertCacheKey(@params.PadesOptions.ReaderSN, @params.PadesOptions.DcsCsn)) ? Util.Cache<TElX509Certificate>.Get(UsbDevice.GetUsbCertCacheKey(@params.PadesOptions.ReaderSN, @params.PadesOptions.DcsCsn)) : selectedCert;
                                            if (selectedCert != null && !selectedCert.IsHardwareLive())
                                            {
                                                Logger.Log($"Certificate {selectedCert.GetNonEmptyRDN(false)} is not ready but doing the sign anyway...", Logger.Verbosity.DEFAULT);
                                            }
                                            done = true;
                                        });
                                        Sleep.SleepUntil(() => done, timeout);
                                    }, true);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log("TaskManager: " + ex.Message, Logger.Verbosity.DEFAULT);
                                }
                                waitDlg.Shown = false;
                            }
                        }

                        // Every path through the recovery branch ends by stopping the timer and
                        // putting the Cancel label back on the wait dialog.
                        if (hardwareCheckTimer != null)
                        {
                            hardwareCheckTimer.Stop();
                        }
                        waitDlg.AutoFormatTitleText(Resources.BtnLbl_Cancel);
                        return;
                    }

                };
            }
            else
            {
                StopCertListHideSelectionTimerIfExists();
            }
            hardwareCheckTimer.Interval = timerPeriodMs;
            Logger.Log("Started certListHideSelectionTimer...", Logger.Verbosity.DEFAULT);
            hardwareCheckTimer.Start();
        }

        /// <summary>
        /// Despite its name, this stops hardwareCheckTimer. It neither disposes the timer nor sets
        /// it to null, so the next CreateCheckCertHardwarePresenceTimerIfNotExists call reuses the
        /// same timer and Tick handler.
        /// </summary>
        private void StopCertListHideSelectionTimerIfExists()
        {
            if (hardwareCheckTimer != null)
            {
                if (hardwareCheckTimer.Enabled)
                {
                    hardwareCheckTimer.Stop();
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order: null certificate, logging, key-length comparison, then
        /// revocation. The first refusal returns false, and true means OK_Clicked may confirm the
        /// dialog.
        /// </summary>
        private bool DoAfterChecks()
        {
            if (selectedCert == null)
            {
                Logger.Log(@"selectedcert is null", Logger.Verbosity.DEFAULT);
                Util.ShowMessage(this, Resources.Error_SelectedCertNull, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // A non-null BluetoothCertInfo means this confirm resolved a Bluetooth entry, so its
            // own subject, issuer and expiry are logged instead of the certificate's.
            if (BluetoothCertInfo != null)
            {
                Logger.Log("selectedcert: " + BluetoothCertInfo.SubjectCN + "; " + BluetoothCertInfo.IssuerCN + "; " + BluetoothCertInfo.ValidTo.ToShortDateString(), Logger.Verbosity.DEFAULT);
            }
            else
            {
                if (selectedCert.IsFromNativeHSM())
                {
                    Logger.Log("selectedcert: " + selectedCert.GetCertDisplayName(CertContent.Subject, true) + "; " + selectedCert.GetCertDisplayName(CertContent.Issuer) + "; " + selectedCert.ValidTo.ToShortDateString()
                        + "; " + BitConverter.ToString(selectedCert.SerialNumber) + ", " + selectedCert.CreateCertificateID()
                        );
                }
                else
                {
                    // The format indexes are swapped on purpose in order: argument 6, the crypto
                    // provider name or its null text, prints before argument 5, the certificate
                    // ID.
                    Logger.Log(string.Format("selectedcert: {0}; {1}; {2}; {3}; hasKey = {4}; CryptoProvider = {6}, {5}",
                        selectedCert.GetCertDisplayName(CertContent.Subject, true), selectedCert.GetCertDisplayName(CertContent.Issuer), selectedCert.ValidTo.ToShortDateString(), BitConverter.ToString(selectedCert.SerialNumber), selectedCert.PrivateKeyExists,
                        selectedCert.CreateCertificateID(),
                        Util.StringValueOrNullStr(ClassExtensions.TElX509CertificateExtension.GetCryptoProviderName(selectedCert))
                        ));
                }
            }
            Logger.Log(string.Format("UseTimeStamp= {0}", UseTimeStamp), Logger.Verbosity.DEFAULT);
            Logger.Log("Reason = " + (Reason == null ? "null" : "\"" + Reason + "\""), Logger.Verbosity.DEFAULT);
            Logger.Log("Locality = " + Util.StringOrEmpty(Locality) + @"""", Logger.Verbosity.DEFAULT);

            if (Options.CompareSigningCertKeyLengthWithRegistry)
            {
                // The dialog is passed as the owner. A false result ends the confirmation with the
                // dialog still open.
                if (!selectedCert.CompareKeyLengthWithRegistry(this))
                {
                    return false;
                }
            }

            // The revocation check runs when there is no override or the override allows it. A
            // null result passes both the revoked and the failure handling.
            if (RevocationCheckSettingsOverride == null || RevocationCheckSettingsOverride.Allow)
            {
                CertRevocationCheckResult revCheckResult = selectedCert.CheckRevocationPseudoAsync(this);
                if (revCheckResult != null)
                {
                    if (revCheckResult.Revoked)
                    {
                        // A revoked certificate can still be used only in the ChooseCertAuth
                        // configuration, after a Yes answer. Every other configuration shows a
                        // warning and refuses it.
                        if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCertAuth)
                        {
                            if (Util.ShowMessage(this, Resources.Warning_CertificateRevoked_Auth, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            Util.ShowMessage(this, Resources.Warning_CertificateRevoked_Sign, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    else if (!revCheckResult.CheckSuccessful)
                    {
                        // The override's AllowFailureWarning wins when an override exists;
                        // otherwise the registry alert setting decides. When the result is false,
                        // a failed check is accepted without asking. Otherwise any answer other
                        // than Yes refuses, with wording chosen by configuration.
                        if (this.RevocationCheckSettingsOverride?.AllowFailureWarning ?? Common.RegSettings.RevocationCheckFailureAlert)
                        {
                            if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCertAuth)
                            {
                                if (Util.ShowMessage(this, Resources.Warning_CertificateRevocationCheckFailure_Auth, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    return false;
                                }
                            }
                            else if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCert)
                            {
                                if (Util.ShowMessage(this, Resources.Warning_CertificateRevocationCheckFailure_ChooseCert, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    return false;
                                }
                            }
                            else if (Util.ShowMessage(this, Resources.Warning_CertificateRevocationCheckFailure_Sign, Resources.Warning, MessageBoxButtons.YesNo,
                                         MessageBoxIcon.Warning) != DialogResult.Yes)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Public and shared with OK_Clicked, this resets chainStorage on every call. A null
        /// certificate therefore leaves the storage empty rather than holding the previous chain.
        /// </summary>
        public void BuildChainForLocalCertificate(TElX509Certificate certificate)
        {
            Logger.Indent();
            Logger.Log("Building cert chain for " + (certificate != null ? certificate.GetCertDisplayName(CertContent.Subject, true) : "null"), Logger.Verbosity.DEFAULT);
            try
            {
                if (chainStorage == null)
                {
                    chainStorage = new TElMemoryCertStorage();
                }
                else
                {
                    chainStorage.Clear();
                }

                // Add selected certificate
                if (certificate == null)
                {
                    Logger.Log("ERROR: selected certificate is null", Logger.Verbosity.DEFAULT);
                    return;
                }
                else
                {
                    // The second Add argument is true for every configuration except ChooseCert,
                    // and chain certificates added below use the same rule.
                    chainStorage.Add(certificate, Options.Configuration != CertDlgOptions.DialogConfiguration.ChooseCert);
                    Logger.Log("Added selected certificate to chainStorage", Logger.Verbosity.DEFAULT);
                }

                // The Windows storage is created once on first use and reused by later chain
                // builds in this dialog.
                if (winCertStorage == null)
                {
                    winCertStorage = this.CreateWinCertStorage(true, true, true);
                }

                // Contains skips any chain entry that is already in chainStorage, such as the
                // starting certificate if the built chain lists it, so each certificate appears
                // only once.
                TElX509CertificateChain chain = winCertStorage.BuildChain(certificate);
                for (int i = 0; i < chain.Count; i++)
                {
                    TElX509Certificate c = chain.Certificates[i];
                    if (c == null)
                    {
                        Logger.Log("chain contains a null cert", Logger.Verbosity.DEFAULT);
                        continue;
                    }
                    if (chainStorage.Contains(c))
                    {
                        Logger.Log(string.Format("Ignoring Cert Chain[{0}] because it's duplicate", i), Logger.Verbosity.DEFAULT);
                    }
                    else
                    {
                        Logger.Log(string.Format("Adding Cert Chain[{0}]: Issuer={1}, Subject={2}, Serial={3}, ExpiryDate={4}", i,
                                                              c.SubjectName.CommonName, c.IssuerName.CommonName,
                                                              BitConverter.ToString(c.SerialNumber), c.ValidTo));
                        chainStorage.Add(c, Options.Configuration != CertDlgOptions.DialogConfiguration.ChooseCert);
                    }
                }
            }
            finally
            {
                Logger.Log("Done!", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
        }

        private void OnCertList_DoubleClick(object sender, EventArgs e)
        {
            // Double-click runs the same path as the OK button, with all of its refusals. It
            // bypasses the single-selection rule that disables the button, because OK_Clicked uses
            // the first selected item.
            OK_Clicked(sender, e);
        }
    }
}
