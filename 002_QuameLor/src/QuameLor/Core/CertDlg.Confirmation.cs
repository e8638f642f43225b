/*
 * Runs the confirm step of a certificate-selection dialog. ConfirmSelection checks the selected
 * list item and reads the timestamp, reason and locality fields. It then fills selectedCert, and
 * for Bluetooth and native HSM entries also chainStorage, by the item's tag type: signing profile
 * in read-only mode, Bluetooth device, native HSM, or local/token certificate. It then calls
 * ValidateCertificate and closes with OK only if every step passes. ValidateCertificate reads the
 * selectedCert and BluetoothCertInfo fields set just before it, logs the certificate, and applies
 * key-length and revocation checks with prompts that depend on Options.Configuration.
 * StartCheckTimer and StopTimer poll token status on a WinForms timer for hardware certificates,
 * without holding up the confirmation.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SBCustomCertStorage;
using QuameLor.Core.Cache;
using SBX509;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Bluetooth.Responses;
using QuameLor.Core.HSMService;
using QuameLor.Core.HSM;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        /// <summary>
        /// Each early return below leaves the dialog open with isConfirmed and DialogResult
        /// unchanged. Only reaching the end confirms and closes. Any exception is caught, logged
        /// and shown, and it also leaves the dialog open.
        /// </summary>
        private void ConfirmSelection(object sender, EventArgs eventArgs)
        {
            // Stays null here and is passed to both DetailedMessageDlg calls in this method.
            DetailedMessageDlg.DMDefaultButton? defaultButton = null;

            try
            {
                //First, basic check for validity of Selected item.
                if (certListView.SelectedIndices == null || certListView.SelectedIndices.Count == 0)
                {
                    // With nothing selected the click is ignored silently, with no message.
                    return;
                }

                // Only the first selected item is used, even if several are selected.
                var selectedItem = certListView.SelectedItems[0];
                if (selectedItem == null || selectedItem.Tag == null)
                {
                    Logger.Log("Selected item/tag is empty", Logger.Verbosity.DEFAULT);
                    Util.ShowMessage(this, Properties.Resources.Error_CertDlg_EmptyTag, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                Logger.Log("Selected item text: " + selectedItem.Text, Logger.Verbosity.DEFAULT);

                // A native HSM entry is refused while visualizationCheckBox is checked; the user
                // has to clear that box or pick another certificate.
                if (selectedItem.Tag as PKCS11CertInfo2 != null && visualizationCheckBox.Checked)
                {
                    Logger.Log("Visualization not available for selected certificate", Logger.Verbosity.DEFAULT);
                    Util.ShowMessage(this, Properties.Resources.Warning_VisualizationNotAvailableForSelectedCertificate, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Items drawn in the LVI_UNAVAILABLE colour are refused only while isRefreshing is
                // set. Outside a refresh the colour is not checked.
                if (isRefreshing)
                {
                    if (selectedItem.ForeColor == Constants.Colors.LVI_UNAVAILABLE)
                    {
                        Util.ShowMessage(this, Properties.Resources.Warning_CertificateNotAvailableForCurrentAction, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                // In KB special mode, asking for a timestamp while offline stops the confirmation
                // before any field is stored.
                if (timeStampCheckBox.Checked && Common.SpecMode == SpecialMode.KB && Common.Connection.IsOffline)
                {
                    Util.DisplayNotConnectedWarning(this);
                    return;
                }

                // Reason precedence: a preset text wins and is also written into the combo box.
                // Otherwise index 1 with allowCustomReason uses CustomReason, and any other index
                // above 0 uses the item's string. Index 0 or -1 gives null. Example: index 1 with
                // allowCustomReason false falls through to SelectedItem.ToString().
                UseTimeStamp = timeStampCheckBox.Checked;
                if (Options.ReasonCombo.PresetText != null)
                    Reason = reasonComboBox.Text = Options.ReasonCombo.PresetText;
                else if (reasonComboBox.SelectedIndex == 1 && allowCustomReason)
                    Reason = CustomReason;
                else if (reasonComboBox.SelectedIndex > 0)
                    Reason = reasonComboBox.SelectedItem.ToString();
                else
                    Reason = null;
                Locality = localityTextBox.Text;

                // Cleared on every confirmation so ValidateCertificate logs Bluetooth details only
                // when this pass chose a Bluetooth item.
                BluetoothCertInfo = null;
                #region Certificate taken from the signing profile
                // In read-only mode the list tag is ignored and the profile's certificate is used,
                // which is null when there is no profile. chainStorage is left untouched, and
                // validation is skipped further down.
                if (isReadOnlyMode)
                {
                    selectedCert = signingProfile?.Certificate ?? null;
                }
                #endregion

                #region Certificate selected is from Bluetooth
                else
                  if ((selectedItem.Tag as BTCertificateInfo) != null)
                {
                    // Kept in the field so ValidateCertificate logs its SubjectCN, IssuerCN and
                    // ValidTo instead of reading them from the certificate.
                    BluetoothCertInfo = selectedItem.Tag as BTCertificateInfo;
                    // With no callback registered, nothing is fetched and selectedCert is not
                    // assigned in this branch.
                    if (Callbacks.OnBTGetCertChain != null)
                    {
                        BTResponse btResponse = Callbacks.OnBTGetCertChain(BluetoothCertInfo.Alias);
                        if (btResponse != null && btResponse.resultCode == BTResultCode.Ok)
                        {
                            //get chain and store
                            BTGetCertificateChainResponse certChain = ((BTGetCertificateChainResponse)btResponse);
                            // chainStorage is reused across confirmations. Clearing it keeps the
                            // previous chain from mixing with the new one.
                            if (chainStorage == null)
                            {
                                chainStorage = new TElMemoryCertStorage();
                            }
                            else
                            {
                                chainStorage.Clear();
                            }

                            if (certChain.certList != null)
                            {
                                // Each entry is decoded from Base64 and added in received order,
                                // so index 0 is the end-entity certificate. A decoding or loading
                                // error throws and lands in the outer catch.
                                for (int i = 0; i < certChain.certList.Count; i++)
                                {
                                    BTCertificateInfo btCertInfo = certChain.certList.ElementAt(i);
                                    TElX509Certificate part = new TElX509Certificate();
                                    part.LoadFromBuffer(Convert.FromBase64String(btCertInfo.Base64Public));
                                    chainStorage.Add(part, false);
                                    if (i == 0) //save endpoint cert's info (to get device's alias)
                                    {
                                        // Only the BEGIN marker is stripped, and the result is
                                        // written back onto the selected item's BluetoothCertInfo.
                                        // The first stored certificate is then tagged with that
                                        // item's alias.
                                        string formatted = btCertInfo.Base64Public.Replace("-----BEGIN CERTIFICATE-----", "");
                                        BluetoothCertInfo.Base64Public = formatted;
                                        chainStorage.Certificates[i].SetSBTAlias(BluetoothCertInfo.Alias);
                                    }
                                }
                                // An empty list gives a null selectedCert, which
                                // ValidateCertificate then reports as an error.
                                selectedCert = chainStorage.Count > 0 ? chainStorage.Certificates[0] : null;
                            }
                            else
                            {
                                Logger.Log("No cert chain received", Logger.Verbosity.DEFAULT);
                                Util.ShowMessage(this, Properties.Resources.Error_SBT_NoCertificateChain, Util.CreateMsgBoxTitle(Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        else
                        {
                            // A null response gets a plain error box. A response with any other
                            // result code gets a detailed dialog carrying its
                            // PlainTextResponseData.
                            if (btResponse == null)
                            {
                                Logger.Log("BT Get Cert Chain response is null", Logger.Verbosity.DEFAULT);
                                Util.ShowMessage(this, Properties.Resources.Error_BT_NullResponse, Util.CreateMsgBoxTitle(Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            else
                            {
                                Logger.Log("BT Get Cert Chain response is not ok: " + btResponse.resultCode + " message: " + btResponse.PlainTextResponseData, Logger.Verbosity.DEFAULT);

                                new DetailedMessageDlg(Properties.Resources.Error_SBT_UnsuccessfulResponse, Util.CreateMsgBoxTitle(Properties.Resources.Error), btResponse.PlainTextResponseData, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this, false, defaultButton);
                                return;
                            }
                        }
                    }
                }
                #endregion

                #region Certificate selected is from (native) HSM
                else if ((selectedItem.Tag as PKCS11CertInfo2) != null)
                {
                    PKCS11CertInfo2 docInfo = selectedItem.Tag as PKCS11CertInfo2;
                    // The certificate is built from the HSM entry, and the chain then holds just
                    // that one certificate, tagged with the entry's alias.
                    selectedCert = HSMWebServiceEx.GetTElX509Certificate(docInfo);

                    if (chainStorage == null)
                    {
                        chainStorage = new TElMemoryCertStorage();
                    }
                    else
                    {
                        chainStorage.Clear();
                    }

                    chainStorage.Add(selectedCert, true);
                    chainStorage.Certificates[0].SetNativeHSMAlias(docInfo.Alias);
                }
                #endregion

                #region Everything else (local cert on hard drive, Token certificate, HSM certificate)
                else
                {
                    Logger.Log("Local storage or EToken/HSM certificate chosen", Logger.Verbosity.DEFAULT);

                    // Any tag that is not a certificate makes this cast throw, and the outer catch
                    // shows it as a processing error.
                    selectedCert = (TElX509Certificate)selectedItem.Tag;

                    // Runs before the origin checks, so it happens even when those checks are
                    // skipped or refuse the certificate.
                    BuildChainForLocalCertificate(selectedCert);

                    bool skipOriginCheck;
                    // The method's boolean return decides whether the origin checks are skipped.
                    // The skipOriginCheck out value is not read.
                    if (!RegistrySettings.DocumentSignatures.GetSkipCertOriginCheck(out skipOriginCheck))
                    {
                        if (selectedCert.IsFromEToken())
                        {
                            Logger.Log("selectedCert IsFromEToken true", Logger.Verbosity.DEFAULT);

                            // Common.eTokenStatus is a shared cached status, created on first use.
                            if (Common.eTokenStatus == null)
                                Common.eTokenStatus = new eToken.eTokenStatus();

                            // Never used before.  Or not used for a while.
                            if (Common.eTokenStatus.GetAge().TotalSeconds > 10)
                            {
                                Logger.Log("eToken Freshness exceeds 10 seconds.", Logger.Verbosity.DEFAULT);

                                Common.eTokenStatus = new eToken.eTokenChecker().Check(2000);
                            }

                            // A token certificate is refused when the latest status says the token
                            // is not installed.
                            if (Common.eTokenStatus.Installed == false)
                            {
                                Logger.Log("Token not inserted after re-poll, HSM Cert not available.", Logger.Verbosity.DEFAULT);

                                Util.ShowMessage(this, Properties.Resources.Error_CertDlg_HSMCertWithoutKeychain, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        else
                        {
                            bool isNative;
                            // For other hardware certificates polling starts in the background,
                            // and this method goes straight on to validation and closing.
                            if (selectedCert.IsOnHardware(out isNative))
                            {
                                Logger.Log("Hardware Cert.", Logger.Verbosity.DEFAULT);

                                // Token or Card probably inserted.
                                StartCheckTimer(5, 2000); // 5 attempts, 2000ms interval (10 seconds)
                            }
                        }
                    }
                    else
                    {
                        Logger.Log("Skipping selected cert origin check", Logger.Verbosity.DEFAULT);
                    }
                }
                #endregion

                // Validation runs only outside read-only mode. A false result keeps the dialog
                // open, since ValidateCertificate has already shown its own message.
                if (!isReadOnlyMode && !ValidateCertificate())
                {
                    return; //if validation of cert displays a warning, user must manually escape 
                }
            }
            catch (Exception ex)
            {
                // Any failure above, such as a bad cast or bad Base64, ends here and the full
                // exception text is shown.
                Logger.Log("CertDlg - OKButtonOnClick " + ex.ToString(), Logger.Verbosity.DEFAULT);
                new DetailedMessageDlg(Properties.Resources.Error_CertificateProcessing, Util.CreateMsgBoxTitle(Properties.Resources.Error), ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this, false, defaultButton);
                return;
            }
            // Reached only when no check above returned early.
            isConfirmed = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The Tick handler is built only on the first call. It captures that call's attempts and a
        /// retries counter that nothing resets. Later calls only stop the timer, set the interval
        /// and restart it, so their attempts value has no effect.
        /// </summary>
        private void StartCheckTimer(int attempts = 3, int interval = 1000)
        {
            // Start the timer
            if (hardwareCheckTimer == null)
            {
                int retries = 0;
                hardwareCheckTimer = new Timer();
                hardwareCheckTimer.Tick += (object sender, EventArgs e) =>
                {
                    // Once retries reaches attempts the timer stops. A later restart therefore
                    // stops again on its first tick.
                    if (retries >= attempts)  // Timeout after X attempts
                    {
                        StopTimer();
                        Logger.Log($"AutoCancel Timer finished after {retries} attempts.", Logger.Verbosity.DEFAULT);

                        return;
                    }

                    // This logs the shared cached status, not the new one checked on the next
                    // line.
                    Logger.Log("AutoUpdate Status = " + Common.eTokenStatus.Installed + "/" + Common.eTokenStatus.Connected, Logger.Verbosity.DEFAULT);

                    eToken.eTokenStatus status = new eToken.eTokenChecker().Check();
                    // When IsValidPKCS11Library succeeds, the new status is marked as a descendant
                    // before Installed is tested. The msg text is not used.
                    if (LocalCertInfo.IsValidPKCS11Library(out string msg))
                    {
                        status.SetAsDescendant();
                    }

                    // Once installed, the wait indicator is cleared through the callback and
                    // polling stops.
                    if (status.Installed == true)
                    {
                        Callbacks.OnDocumentManagerWaitChange?.Invoke(false, true, Properties.Resources.Loading, " ");
                        StopTimer();
                        return;
                    }

                    // Midway rule uses integer division. With 5 attempts, the prompt appears on
                    // every tick from retries 2 onward; with the default 3, from retries 1.
                    if (retries >= (attempts / 2))  // Midway point in attempts
                    {
                        // The loading icon is hidden while the prompt shows and restored only when
                        // the user answers No.
                        Util.ShowLoadingIcon(false);
                        if (Util.ShowMessage(this, Properties.Resources.Warning_CertDlg_HSMStatusActivation_MidPoint, Util.CreateMsgBoxTitle(Properties.Resources.Warning), MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                        {
                            // Yes opens the signing-devices form and returns before retries++. The
                            // timer is not stopped, so the next tick repeats with the same count.
                            SigningDevicesForm.ShowForm();
                            return;
                        }
                        Util.ShowLoadingIcon(true);
                    }

                    retries++;
                };
            }
            else
                StopTimer();
            // The interval is set on every call, so a restart uses the latest value.
            hardwareCheckTimer.Interval = interval;

            Logger.Log("Starting AutoUpdate Timer.", Logger.Verbosity.DEFAULT);
            hardwareCheckTimer.Start();
        }

        /// <summary>
        /// Stops the timer but keeps the instance, so StartCheckTimer reuses its existing Tick
        /// handler.
        /// </summary>
        private void StopTimer()
        {
            if (hardwareCheckTimer != null)
                if (hardwareCheckTimer.Enabled)
                    hardwareCheckTimer.Stop();
        }

        /// <returns>True if user is allowing Launch/Continue, False if not.</returns>
        private bool ValidateCertificate()
        {
            // A null certificate can reach here, for example from an empty Bluetooth chain or a
            // read-only mode without a profile.
            if (selectedCert == null)
            {
                Logger.Log("Selected Cert was null!  return", Logger.Verbosity.DEFAULT);
                Util.ShowMessage(this, Properties.Resources.Error_SelectedCertNull, Util.CreateMsgBoxTitle(Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The log source is chosen by origin: Bluetooth info first, then native HSM, otherwise
            // the local certificate's own fields.
            if (BluetoothCertInfo != null)
            {
                Logger.Log("Selected cert info:" + Environment.NewLine + "   SubjectCN=\"" + BluetoothCertInfo.SubjectCN + "\"" + Environment.NewLine + "   IssuerCN=\"" + BluetoothCertInfo.IssuerCN + "\"" + Environment.NewLine + "   Expiration date=\"" + BluetoothCertInfo.ValidTo.ToShortDateString(), Logger.Verbosity.DEFAULT);
            }
            else
            {
                if (selectedCert.IsFromNativeHSM())
                {
                    Logger.Log("Selected cert info:" + Environment.NewLine + "   SubjectCN=\"" + selectedCert.GetCertDisplayName(GetCertificateNameType.SubjectAttribute, CertDisplayNameOptions.CommonNameAndOrg) + "\"" + Environment.NewLine + "   IssuerCN=\"" + selectedCert.GetCertDisplayName(GetCertificateNameType.IssuerAttribute, CertDisplayNameOptions.CommonName) + "\"" + Environment.NewLine + "   Expiration date=\"" + selectedCert.ValidTo.ToShortDateString() + $"{Environment.NewLine} serial = {BitConverter.ToString(selectedCert.SerialNumber)}" + $"{Environment.NewLine} ThumbPrint = " + selectedCert.CreateCertificateID(), Logger.Verbosity.DEFAULT);
                }
                else  // local
                {
                    // Placeholders {0} to {6} map in order to the arguments passed to
                    // string.Format below.
                    var msg = "Selected cert info:" + Environment.NewLine
                            + "   SubjectCN=\"{0}\"" + Environment.NewLine
                            + "   Issuer=\"{1}\"" + Environment.NewLine
                            + "   Expiration date=\"{2}\"," + Environment.NewLine
                            + "   Serial=\"{3}\"" + Environment.NewLine
                            + "   hasPK=\"{4}\"" + Environment.NewLine
                            + "   ThumbPrint=\"{5}\"" + Environment.NewLine
                            + "   CryptoProvider=\"{6}\"";

                    Logger.Log(string.Format(msg,
                        selectedCert.GetCertDisplayName(GetCertificateNameType.SubjectAttribute, CertDisplayNameOptions.CommonNameAndOrg), // {0}
                        selectedCert.GetCertDisplayName(GetCertificateNameType.IssuerAttribute, CertDisplayNameOptions.CommonName), // {1}
                        selectedCert.ValidTo.ToShortDateString(), // {2}
                        BitConverter.ToString(selectedCert.SerialNumber), // {3}
                        selectedCert.PrivateKeyExists, // {4}
                        selectedCert.CreateCertificateID(), // {5}
                        Util.StringValueOrNullStr(selectedCert.GetCryptoProviderName()) // {6}
                    ), Logger.Verbosity.DEFAULT);
                }
            }

            Logger.Log("UseTimeStamp: " + UseTimeStamp.ToString(), Logger.Verbosity.DEFAULT);
            Logger.Log("Reason: " + (Reason == null ? "null" : ("\"" + Reason + "\"")), Logger.Verbosity.DEFAULT);
            Logger.Log("Location: " + Util.StringOrEmpty(Locality), Logger.Verbosity.DEFAULT);

            // The key-length check gets this form and may show its own message. A false result
            // refuses the certificate, and minKeyLength is not read.
            if (Options.CompareSigningCertKeyLengthWithRegistry)
            {
                int minKeyLength;
                if (!selectedCert.CompareKeyLengthWithRegistry(true, this, out minKeyLength))
                    return false;
            }

            // Revocation is checked when no override exists or the override allows it. It is also
            // skipped, with only a log line, in KB mode while offline.
            if (RevocationCheckSettingsOverride == null || RevocationCheckSettingsOverride.Allow)
            {
                if (Common.SpecMode == SpecialMode.KB && Common.Connection.IsOffline)
                {
                    Logger.Log("Connection is offline — not checking revocation", Logger.Verbosity.DEFAULT);
                }
                else
                {
                    // A null result means no check was made, and the certificate is accepted on
                    // that point.
                    var certRevocationCheckResult = selectedCert.CheckRevocationPseudoAsync(this);
                    if (certRevocationCheckResult != null)
                    {
                        // A revoked certificate can still be accepted in the auth configuration if
                        // the user answers Yes. Every other configuration refuses it outright.
                        if (certRevocationCheckResult.Revoked)
                        {
                            Logger.Log("Selected certificate is revoked.", Logger.Verbosity.DEFAULT);
                            if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCertAuth)
                            {
                                if (Util.ShowMessage(this, Properties.Resources.Warning_CertificateRevoked_Auth, Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                Util.ShowMessage(this, Properties.Resources.Warning_CertificateRevoked_Sign_OtherCert, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                        else if (certRevocationCheckResult.Indeterminate && (RevocationCheckSettingsOverride?.AllowFailureWarning ?? RegistrySettings.DocumentSignatures.RevocationCheckFailureAlert))
                        {
                            if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCertAuth)
                            {
                                if (Util.ShowMessage(this, Properties.Resources.Warning_CertificateRevocationIndeterminate_Auth, Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    return false;
                                }
                            }
                            else if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCert ||
                                     Options.Configuration == CertDlgOptions.DialogConfiguration.SigningProfile)
                            {
                                if (Util.ShowMessage(this, Properties.Resources.Warning_CertificateRevocationIndeterminate_ChooseCert, Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // Only in this signing branch does declining also remove the
                                // certificate from the SBB cache. Declining in the two branches
                                // above does not.
                                if (Util.ShowMessage(this, Properties.Resources.Warning_CertificateRevocationIndeterminate_Sign, Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    SBBCacheCertStorageWrapper.RemoveCert(selectedCert);
                                    return false;
                                }
                            }
                        }

                        else if (!certRevocationCheckResult.CheckSuccessful && (RevocationCheckSettingsOverride?.AllowFailureWarning ?? RegistrySettings.DocumentSignatures.RevocationCheckFailureAlert))
                        {
                            if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCertAuth)
                            {
                                if (Util.ShowMessage(this, Properties.Resources.Warning_CertificateRevocationCheckFailure_Auth, Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    SBBCacheCertStorageWrapper.RemoveCert(selectedCert);
                                    return false;
                                }
                            }
                            else if (Options.Configuration == CertDlgOptions.DialogConfiguration.ChooseCert)
                            {
                                if (Util.ShowMessage(this, Properties.Resources.Warning_CertificateRevocationCheckFailure_ChooseCert, Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    SBBCacheCertStorageWrapper.RemoveCert(selectedCert);
                                    return false;
                                }
                            }
                            else
                            {
                                if (Util.ShowMessage(this, Properties.Resources.Warning_CertificateRevocationCheckFailure_Sign, Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    SBBCacheCertStorageWrapper.RemoveCert(selectedCert);
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        Logger.Log("No revocation check for selected certificate.", Logger.Verbosity.DEFAULT);
                    }

                }
            }
            else
            {
                Logger.Log("No revocation check for selected certificate.", Logger.Verbosity.DEFAULT);
            }
            // True once every enabled check has passed or the user has agreed to continue.
            return true;
        }
    }
}
