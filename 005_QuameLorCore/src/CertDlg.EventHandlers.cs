/*
 * Handles confirming a certificate in the dialog and fills the certificate list in the background.
 * A double-click reads the selected item's Tag, which is either an HSM web-service certificate
 * info or a local X509 certificate. It applies the availability rules, copies the timestamp,
 * reason and locality choices into properties, and loads `chainStorage`. It closes with OK only
 * when every check passes. Local hardware certificates also arm a timer whose tick re-checks the
 * cached eToken status in `Common.eTokenStatus` and opens OTP or PIN entry. `lv_DoWork` builds the
 * list items from the Windows storage and hands them back through `e.Result`.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Database;
using QuameLor.Core.eToken;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.HSM;
using QuameLor.Core.Properties;
using SBCustomCertStorage;
using SBWinCertStorage;
using SBX509;


namespace QuameLor.Core
{
    /// <summary>
    /// class QuameLor.Core.CertDlg
    /// </summary>
    public partial class CertDlg
        :FormWithWait
    {
        #region Event handlers
        /// <summary>
        /// Confirms the first selected item. Every rejection path shows a message or logs and then
        /// returns, so the dialog stays open and the user can pick again.
        /// </summary>
        private void ListView1_DoubleClick(object sender, System.EventArgs e)
        {
            try
            {
                // A double-click with nothing selected is ignored without any message.
                if (certListView.SelectedIndices == null || certListView.SelectedIndices.Count == 0)
                    return;

                ListViewItem lvItem = certListView.SelectedItems[0];
                // The Tag carries the certificate object itself, so an item without a Tag gives
                // nothing to sign with and is reported as an error.
                if (lvItem == null || lvItem.Tag == null)
                {
                    Logger.Log("Selected cert has no Tag attached with it.", Logger.Verbosity.DEFAULT);
                    Util.ShowMessage(this, Resources.Error_CertDlg_EmptyTag, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Logger.Log("cert selected ==> " + lvItem.Text + ")", Logger.Verbosity.DEFAULT);

                // HSM web-service certificates are refused while the visualization checkbox is
                // checked; unchecking it lets the same item through.
                if (lvItem.Tag is QuameLor.Core.HSMService.PKCS11CertInfo2)
                {
                    if (visualizationCheckBox.Checked)
                    {
                        Logger.Log("Hardware cert & OnHardware Checked.", Logger.Verbosity.DEFAULT);

                        Util.ShowMessage(this, Resources.Warning_VisualizationNotAvailableForSelectedCertificate, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        return;
                    }
                }
                // With `forceBluetoothListing`, unusable certificates are still listed but drawn
                // in `LVI_UNAVAILABLE`, and that fore color is the only marker checked here.
                if (forceBluetoothListing)
                {
                    if (lvItem.ForeColor == Constants.Colors.LVI_UNAVAILABLE)
                    {
                        Util.ShowMessage(this, Resources.Warning_CertificateNotAvailableForCurrentAction, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                // These properties are assigned before the certificate is resolved. A later early
                // return leaves them set, but the dialog does not close.
                UseTimeStamp = timeStampCheckBox.Checked;

                // Priority order: preset text wins and is also written into the combo. Otherwise
                // index 1 with `allowCustomReason` means the custom reason, any other index above
                // 0 uses that item's text, and index 0 or -1 gives null. Example: index 1 with
                // `allowCustomReason` false falls through to the item text at index 1.
                if (Options.ReasonCombo.PresetText != null)
                    Reason = reasonComboBox.Text = Options.ReasonCombo.PresetText;
                else if (reasonComboBox.SelectedIndex == 1 && allowCustomReason)
                    Reason = CertDlg.CustomReason;
                else if (reasonComboBox.SelectedIndex > 0)
                    Reason = (string)reasonComboBox.SelectedItem;
                else
                    Reason = null;

                Locality = localityTextBox.Text;

                // PKCS11 => lvItem.Tag is QuameLor.Core.HSMService.PKCS11CertInfo2
                // Local cert => lvItem.Tag is SBX509.TElX509Certificate

                if (lvItem.Tag is QuameLor.Core.HSMService.PKCS11CertInfo2)
                {
                    // The web-service info is converted into a `TElX509Certificate` so both
                    // branches leave `selectedCert` with the same type.
                    QuameLor.Core.HSMService.PKCS11CertInfo2 wcert = lvItem.Tag as QuameLor.Core.HSMService.PKCS11CertInfo2;
                    this.selectedCert = QuameLor.Core.HSM.HSMWebServiceEx.GetTElX509Certificate(wcert);

                    // `chainStorage` is reused across double-clicks and emptied first, so a
                    // previous selection's chain cannot remain. For HSM certificates only the
                    // certificate itself is stored; no chain is built.
                    if (chainStorage == null)
                        chainStorage = new TElMemoryCertStorage();
                    else
                        this.chainStorage.Clear();
                    this.chainStorage.Add(this.selectedCert, true);

                    // The storage was emptied just before the Add, so index 0 is the certificate
                    // just added; it is tagged with the alias from the web-service info.
                    this.chainStorage.Certificates[0].SetNativeHSMAlias(wcert.Alias);
                }
                else
                {
                    Logger.Log("Local cert selected", Logger.Verbosity.DEFAULT);
                    selectedCert = (TElX509Certificate)lvItem.Tag;
                    // Fills `chainStorage` with the certificate and its issuers, as found in the
                    // Windows storage.
                    BuildChainForLocalCertificate(selectedCert);


                    // When the registry setting asks to skip the origin check, neither the eToken
                    // test nor the hardware timer runs.
                    if (!RegistrySettings.GetSkipCertOriginCheck(out bool dummy))
                    {
                        if (this.selectedCert.IsFromEToken())
                        {
                            Logger.Log("Local cert selected Is From EToken", Logger.Verbosity.DEFAULT);
                            // Check eToken available
                            if (Common.eTokenStatus == null)
                                Common.eTokenStatus = new QuameLor.Core.eToken.eTokenStatus();
                            // The cached eToken status is reused for up to 10 seconds. Example: a
                            // status taken 4 s ago is used as is, while one taken 12 s ago is
                            // replaced by a fresh `Check(2000)`.
                            if (Common.eTokenStatus.GetAge().TotalSeconds > 10)
                            {
                                Logger.Log("eToken (cert) not checked or old val should check again", Logger.Verbosity.DEFAULT);
                                Common.eTokenStatus = new QuameLor.Core.eToken.eTokenChecker().Check(2000);
                            }

                            // A certificate from an eToken with no eToken installed is rejected,
                            // and the dialog stays open.
                            if (!Common.eTokenStatus.Installed)
                            {
                                Logger.Log("Local cert and eToken not available.", Logger.Verbosity.DEFAULT);
                                Util.ShowMessage(this, Resources.Error_CertDlg_HSMCertWithoutKeychain, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        else if (this.selectedCert.IsOnHardware(out dummy))
                        {
                            Logger.Log("Local cert selected Is on hardware . Check eToken available", Logger.Verbosity.DEFAULT);
                            // Other hardware certificates do not block confirmation here.
                            // TestFunction only schedules a check 2000 ms later, while this
                            // handler goes on to validate and close.
                            TestFunction(5, 2000);
                        }
                    }
                    else
                    {
                        Logger.Log("Skip cert origin check", Logger.Verbosity.DEFAULT);
                    }


                }
                // Final validation; a false result keeps the dialog open without setting OK.
                if (!selectedCertNotNull()) return;
            }
            catch (System.Exception ex)
            {
                #region Debug
                Logger.Log("ListView1_DoubleClick : " + ex.ToString(), Logger.Verbosity.DEFAULT);
                #endregion
                // The full exception text goes into the detail part of the message, and the dialog
                // stays open.
                DialogResult res = new DetailedMessage(QuameLor.Core.Properties.Resources.Error_CertificateProcessing, Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this);
                return;
            }

            // This runs only when the try block completes, so after an error the dialog stays
            // open. The early returns inside the try skip it
            // and leave the dialog open.
            isConfirmed = true;

            // Setting DialogResult and calling Close ends the modal dialog. Callers can read the
            // selection through `isConfirmed` and the properties set above.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Arms a single-shot WinForms timer. The timer and its Tick handler are created only on
        /// the first call. Later calls stop a running timer and restart it with the new interval,
        /// so repeated calls restart the countdown rather than adding handlers.
        /// </summary>
        private void TestFunction(int max = 3, int interval = 1000)
        {
            bool autoclicked = false;

            if (hardwareCheckTimer == null)
            {
                hardwareCheckTimer = new System.Windows.Forms.Timer();
                // The handler runs on the UI thread through the message loop, so it can touch
                // controls such as `btnOTP` directly.
                hardwareCheckTimer.Tick += new EventHandler(delegate (Object ignored, EventArgs ignored2)
                {
                    try
                    {
                        // Stopping at the start of each tick makes every Start fire only once.
                        if (hardwareCheckTimer != null)
                            hardwareCheckTimer.Stop();


                        Logger.Log("eToken Checking", Logger.Verbosity.DEFAULT);

                        // The registry setting is read again at tick time, so a change made after
                        // the timer was armed still takes effect.
                        bool etokenskip = RegistrySettings.GetSkipCertOriginCheck(out bool dummy);

                        if (!etokenskip)
                        {


                            if (!autoclicked)
                            {
                                bool etokenavailable = false;
                                if (Common.eTokenStatus == null)
                                    Common.eTokenStatus = new QuameLor.Core.eToken.eTokenStatus();
                                // Same 10-second cache rule as in the double-click handler; a
                                // fresh `Check(2000)` replaces a stale status shared through
                                // `Common.eTokenStatus`.
                                if (Common.eTokenStatus.GetAge().TotalSeconds > 10)
                                {
                                    Logger.Log("eToken (cert) not checked or old val. So re-checking eToken availability", Logger.Verbosity.DEFAULT);
                                    Common.eTokenStatus = new QuameLor.Core.eToken.eTokenChecker().Check(2000);
                                }

                                if (Common.eTokenStatus.Installed)
                                {
                                    Logger.Log("eToken Available", Logger.Verbosity.DEFAULT);
                                    etokenavailable = true;
                                }

                                // Without an eToken the tick just returns. The timer is already
                                // stopped, so no retry happens unless TestFunction is called
                                // again.
                                if (!etokenavailable)
                                {
                                    Logger.Log("eToken Not Available. Returning", Logger.Verbosity.DEFAULT);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            Logger.Log("Skip cert origin check", Logger.Verbosity.DEFAULT);
                        }


                        Logger.Log("eToken manual OTP check", Logger.Verbosity.DEFAULT);


                        // With the OTP button visible, a simulated click opens entry unless the
                        // on-screen keyboard is already running. Otherwise the on-screen keyboard
                        // is entered directly, and the button is relabelled PIN only when Enter
                        // returns true.
                        if (this.btnOTP.Visible)
                        {
                            if (!VirtualKeyboard.OnScreenKeyboardManager.IsRunning)
                            {
                                this.btnOTP_Click(null, null);
                                btnOTP.Text = Resources.PIN;
                            }
                        }
                        else
                        {
                            if (VirtualKeyboard.OnScreenKeyboardManager.Enter())
                                btnOTP.Text = Resources.PIN;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are caught inside the tick so they are logged and shown
                        // instead of reaching the message loop.
                        Logger.Log("chkbxOnHardware_CheckedChanged-CHECK " + ex.ToString(), Logger.Verbosity.DEFAULT);
                        DialogResult res = new DetailedMessage(Resources.Error_CertificateProcessing, Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this);
                    }
                });
            }
            else
            {
                stop_Timer();
            }


            // The interval is in milliseconds; the default of 1000 means the first tick arrives
            // about one second after Start.
            hardwareCheckTimer.Interval = interval;
            Logger.Log("enableOKButtonTimer.Start();", Logger.Verbosity.DEFAULT);
            hardwareCheckTimer.Start();

        }

        /// <summary>
        /// Stops the timer only if it exists and is running. The instance is kept so TestFunction
        /// can restart it.
        /// </summary>
        private void stop_Timer()
        {
            if (hardwareCheckTimer != null)
            {
                if (hardwareCheckTimer.Enabled)
                    hardwareCheckTimer.Stop();
            }
        }

        /// <summary>
        /// Returns false to keep the dialog open. On success it logs a summary of the choice and
        /// returns true.
        /// </summary>
        private bool selectedCertNotNull()
        {
            if (selectedCert == null)
            {
                Logger.Log("NOT null but After m_selectedCert=..", Logger.Verbosity.DEFAULT);
                DialogResult res = Util.ShowMessage(this, Resources.Error_SelectedCertNull, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            // Native HSM certificates are logged without the private-key flag and provider name
            // that the soft-certificate line includes.
            if (selectedCert.IsFromNativeHSM())
                Logger.Log("The certificate is hardware: " + selectedCert.GetCertDisplayName(minimal: true) + ";\t Issuer name: " + selectedCert.GetCertDisplayName(simplified: false)
                    + ";\t Valid to: " + selectedCert.ValidTo.ToShortDateString() + ";\t Serial number: " + BitConverter.ToString(selectedCert.SerialNumber) + ";\t ID: " + selectedCert.CreateCertificateID(), Logger.Verbosity.DEFAULT);
            else
                Logger.Log(string.Format("The certificate is soft: {0};\t Issuer name: {1};\t Valid to: {2};\t Serial number: {3};\t Has a private key: {4};\t ID: {5};\t Provider: {6}",
                    selectedCert.GetCertDisplayName(minimal: true), selectedCert.GetCertDisplayName(simplified: false), selectedCert.ValidTo.ToShortDateString(), BitConverter.ToString(selectedCert.SerialNumber), selectedCert.PrivateKeyExists, selectedCert.CreateCertificateID(),
                        Util.StringValueOrNullStr(selectedCert.GetCryptoProviderName())
                    ), Logger.Verbosity.DEFAULT);
            Logger.Log($"UseTimeStamp {UseTimeStamp}", Logger.Verbosity.DEFAULT);
            Logger.Log("Reason " + (Reason != null ? "\"" + Reason + "\"" : "(Not selected)"), Logger.Verbosity.DEFAULT);
            Logger.Log("Locality (" + Util.StringOrEmpty(Locality) + ")", Logger.Verbosity.DEFAULT);

            // The optional key-length comparison gets the dialog as owner. A false result vetoes
            // confirmation even though a certificate is selected.
            if (Options.CompareSigningCertKeyLengthWithRegistry)
            {
                if (!selectedCert.CompareKeyLengthWithRegistry(this))
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Resets `chainStorage` and puts the certificate first, then appends each element of the
        /// chain from `winCertStorage` not already present. The boolean passed to every Add is true
        /// in every configuration except ChooseCert.
        /// </summary>
        public void BuildChainForLocalCertificate(TElX509Certificate certificate)
        {
            // Indent is paired with the Unindent in the finally block, so early returns and
            // exceptions restore the log indentation.
            Logger.Indent(1);
            Logger.Log("enterring BuildChainForLocalCertificate() for cert " + (certificate == null ? "N/A" : certificate.GetCertDisplayName(minimal: true)) + ".", Logger.Verbosity.DEFAULT);
            try
            {
                if (chainStorage == null)
                    chainStorage = new TElMemoryCertStorage();
                else
                    this.chainStorage.Clear();
                // A null certificate leaves the storage empty rather than holding the previous
                // chain.
                if (certificate == null)
                {
                    Logger.Log("Bug, certificate is null (if qcsc...)", Logger.Verbosity.DEFAULT);
                    return;
                }
                chainStorage.Add(certificate, Options.Configuration!= CertDlgOptions.DialogConfiguration.ChooseCert);
                Logger.Log("Configuration", Logger.Verbosity.DEFAULT);

                // The Windows storage is created lazily and reused. `lv_DoWork` also assigns it,
                // so a list load can leave an instance ready here.
                if (winCertStorage == null)
                    winCertStorage = CreateWinCertStorage(true, true, true);

                TElX509CertificateChain chain = this.winCertStorage.BuildChain(certificate);
                for (int i = 0; i < chain.Count; i++)
                {
                    SBX509.TElX509Certificate chainElement = chain.Certificates[i];

                    if (chainElement == null)
                    {
                        Logger.Log("Bug, Cert chain has a null cert", Logger.Verbosity.DEFAULT);
                        continue;
                    }

                    // Duplicates are skipped. Example: if the built chain starts with the leaf
                    // itself, position 0 is already stored and only the issuers are added.
                    if (chainStorage.Contains(chainElement))
                    {
                        Logger.Log(string.Format("WinCertStorage.BuildChain(..): cert at position [{0}] skip as it already exist", i), Logger.Verbosity.DEFAULT);
                        continue;
                    }

                    Logger.Log(string.Format("WinCertStorage.BuildChain(..): Adding cert at position [{0}]; Issuer CN:{1}; Serial No:{2}; Valid Till:{3};", i,
                        chainElement.SubjectName.CommonName, chainElement.IssuerName.CommonName, BitConverter.ToString(chainElement.SerialNumber), chainElement.ValidTo), Logger.Verbosity.DEFAULT);

                    chainStorage.Add(chainElement, Options.Configuration != CertDlgOptions.DialogConfiguration.ChooseCert);

                }
            }
            finally
            {
                Logger.Log("exiting BuildChainForLocalCertificate()", Logger.Verbosity.DEFAULT);
                Logger.Unindent(1);
            }
        }

        #endregion

        #region Private Utils

        /// <summary>
        /// Forwards the list view's double-click to the shared confirmation handler.
        /// </summary>
        private void lv_DoubleClick_1(object sender, EventArgs e)
        {

            ListView1_DoubleClick(sender, e);

        }

        /// <summary>
        /// Background-worker body that builds list items from a freshly created Windows storage and
        /// returns them as an ArrayList in `e.Result`. The counters it updates are fields read
        /// elsewhere.
        /// </summary>
        [Obsolete]
        private void lv_DoWork(object sender, DoWorkEventArgs e)
        {
            ArrayList lviList = new ArrayList();

            // Both counters restart at zero for each load, so they describe only this pass over
            // the storage.
            filteredCount = 0;
            qscdCount = 0;

            winCertStorage = CreateWinCertStorage(true, true, true);

            Logger.Log("Creating certs in certdlg box from numCerts / ShowValidCertificatesOnly: " + winCertStorage.Count + ", " + (Options.ShowValidCertificatesOnly ? "yes" : ""), Logger.Verbosity.DEFAULT);

            if (winCertStorage.Count > 0)
            {
                TElX509Certificate cert = null;

                bool borkedWinCert = false;

                for (int index = 0; index < winCertStorage.Count; index++)
                {
                    try
                    {
                        cert = winCertStorage.Certificates[index];

                        if (cert == null)
                        {
                            Logger.Log("**Bug,cert null at [" + index + "]", Logger.Verbosity.DEFAULT);
                            continue;
                        }

                        bool qscd = false;
                        bool nonqscdHardware = false;

                        // IsSuitableCertificate may replace `cert` through ref. Only rejections
                        // that report `borkedWinCert` count toward `filteredCount`; other
                        // rejections are skipped uncounted.
                        if (!IsSuitableCertificate(ref cert, pelderiaFilter, webApiFilter, Options.ShowValidCertificatesOnly, Options.CertType, Options.ShowSelfSignedCertificates, out borkedWinCert))
                        {
                            if (borkedWinCert)
                                filteredCount++;
                            continue;
                        }

                        // One string per column, in column order; the sixth column is left empty.
                        string[] lvi =
                        {
                            // 0 Friendly name of X509 Certificate user.
                            cert.GetCertDisplayName(minimal: true),
                            // 1 Issuer of the certificate. SBX509.TName class follows X500 Distinguished name standard.
                            cert.GetCertDisplayName(simplified: false),
                            // 2 Not valid before this date.
                            cert.ValidFrom.ToLocalTime().ToShortDateString(),
                            // 3 Expiration date of certificate.
                            cert.ValidTo.ToLocalTime().ToShortDateString(),
                            // 4 Friendly name field of certificate. Often shows 'Alias' or 'Display name' fields of certificate.
                            cert.GetFriendlyName(),
                            string.Empty
                        };
                        ListViewItem lviItem = new ListViewItem(lvi);
                        // The Tag holds the `TElX509Certificate`, which the double-click handler
                        // uses to tell local certificates from HSM ones.
                        lviItem.Tag = cert;

                        lviList.Add(lviItem);
                        // QSCD takes precedence: a qualified certificate on hardware is colored
                        // and counted as QSCD, never as non-QSCD hardware.
                        if (cert.IsQualifiedOnQSCD())
                        {
                            lviItem.ForeColor = Constants.Colors.LVI_QSCD;

                            qscdCount++;
                            qscd = true;
                        }
                        else if (cert.IsOnHardware(out bool dummy))
                        {
                            lviItem.ForeColor = Constants.Colors.LVI_NONQSCD;

                            nonQscdCount++;
                            nonqscdHardware = true;
                        }


                        // The digital-signature key-usage flag is only logged here; it does not
                        // filter anything.
                        bool du = false;
                        if (cert.Extensions != null)
                        {
                            if (cert.Extensions.KeyUsage != null)
                            {
                                du = cert.Extensions.KeyUsage.DigitalSignature;
                            }
                        }


                        Logger.Log("Cert (added)::: Owner: " + cert.SubjectName.CommonName +
                            "; Issuer: " + cert.GetCertDisplayName(simplified: false) +
                            "; ValidTo: " + cert.ValidTo.ToLocalTime().ToShortDateString() + "; HasPrivateKey: " + cert.PrivateKeyExists.ToString() +
                            "; DU key usage: " + du.ToString() + "; Signing + QSCD: " + qscd.ToString() + "; Signing + NONQSCD + Hardware: " + nonqscdHardware.ToString(), Logger.Verbosity.DEFAULT);

                        // preselect the certificate in certdlg box if already selected in sign document box
                        if (!string.IsNullOrWhiteSpace(profileCertificateHash))
                        {
                            // Preselection compares the profile hash with the certificate ID
                            // string exactly; whitespace-only or empty hashes skip the comparison.
                            if (profileCertificateHash.Equals(cert.CreateCertificateID()))
                            {
                                lviItem.Selected = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception affects only the current certificate. If it occurs after
                        // the item was added to `lviList`, that item stays in the list.
                        Logger.Log("Geting certs problem:: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                    }
                }
            }

            Logger.Log("Finished creating certs by the calling tread/main thread will populate the list box", Logger.Verbosity.DEFAULT);
            //assign the result so main thread can use later
            e.Result = lviList;


        }


        #endregion
    }
}
