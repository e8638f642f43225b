/*
 * Builds certificate chains and gathers the certificates that the dialog lists.
 * LoadCertificateList runs as a background worker handler. It reads the Windows certificate
 * storage and keeps each certificate that IsSuitableCertificate accepts, turning it into a
 * ListViewItem tagged with the certificate. It then optionally appends Bluetooth certificates
 * obtained through Callbacks and returns the collected items in e.Result. Along the way it updates
 * the shared counters filteredCount, qscdCount and nonQscdCount, and it replaces winCertStorage,
 * which BuildChainForLocalCertificate reuses and creates only when it is still null.
 */
using QuameLor.Core.Bluetooth;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Bluetooth.Responses;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.Logging;
using SBCustomCertStorage;
using SBWinCertStorage;
using SBX509;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        #region Methods

        /// <summary>
        /// Fills <c>chainStorage</c> with one certificate and all issuer certificates in the chain.
        /// </summary>
        /// <param name="certificate">The certificate whose chain should be built.</param>
        public void BuildChainForLocalCertificate(TElX509Certificate certificate)
        {
            // The Unindent in the finally block balances this indent on every path through the
            // try, including the early return for a null certificate.
            Logger.Indent();
            // A null certificate is logged with a generic label instead of being dereferenced for
            // its display name.
            Logger.Log(String.Concat(CoreTexts.BUILDING_CERTIFICATE_CHAIN, ": ", (certificate != null) ? certificate.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg)
              : CoreTexts.UNKOWN_CERTIFICATE), Logger.Verbosity.DEFAULT);

            try
            {
                // free previously created chain
                if (chainStorage == null)
                    chainStorage = new TElMemoryCertStorage();
                else
                    chainStorage.Clear();

                // chainStorage is created or cleared before this check, so a null certificate
                // leaves it empty rather than still holding the previous chain.
                if (certificate == null)
                {
                    Logger.Log(CoreTexts.CERTIFICATE_IS_NULL_NO_CHAIN, Logger.Verbosity.DEFAULT);
                    return;
                }

                // add the main certificate to chain storage
                chainStorage.Add(certificate,
                  Options.Configuration != CertDlgOptions.DialogConfiguration.ChooseCert);
                // Both this Add and the Add in the loop pass true as the second argument unless
                // the dialog is configured as ChooseCert.
                Logger.Log(CoreTexts.ADDING_CLIENT_CERT_TO_CHAIN, Logger.Verbosity.DEFAULT);

                // build the entire chain thanks to Windows storage
                if (winCertStorage == null)
                    winCertStorage = CreateWinCertStorage(true, true, true);

                // The chain can contain the starting certificate itself. For example, a chain of
                // leaf, intermediate and root skips the leaf as already present and adds the other
                // two, which leaves three entries in chainStorage.
                TElX509CertificateChain tmpChain = winCertStorage.BuildChain(certificate);

                // The index i is the position in the built chain, and it is written into the log
                // messages below.
                for (int i = 0; i < tmpChain.Count; ++i)
                {
                    TElX509Certificate tmpCert = tmpChain.get_Certificates(i);
                    // A missing entry in the chain is skipped rather than ending the build.
                    if (tmpCert == null)
                    {
                        Logger.Log(CoreTexts.NEXT_CERTIFICATE_IS_NULL, Logger.Verbosity.DEFAULT);
                        continue;
                    }

                    if (chainStorage.Contains(tmpCert))
                    {
                        Logger.Log(String.Format(CoreTexts.CERTIFICATE_ALREADY_IN_CHAIN, i), Logger.Verbosity.DEFAULT);
                        continue;
                    }

                    // The serial number is logged as hyphen-separated hex pairs through
                    // BitConverter.ToString.
                    Logger.Log(String.Format(CoreTexts.CERTIFICATE_INFO, i, tmpCert.SubjectName.CommonName,
                      tmpCert.IssuerName.CommonName, BitConverter.ToString(tmpCert.SerialNumber), tmpCert.ValidTo), Logger.Verbosity.DEFAULT);

                    // add the chain certificate to storage
                    chainStorage.Add(tmpCert,
                      Options.Configuration != CertDlgOptions.DialogConfiguration.ChooseCert);
                }
            }
            finally
            {
                // The finally block logs completion on every exit, so the log shows the end of the
                // build even when an exception propagates.
                Logger.Log(CoreTexts.FINISHED_BUILDING_CERTIFICATE_CHAIN, Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
        }

        /// <summary>
        /// A double-click on the list goes through the same confirmation path as the confirm
        /// action.
        /// </summary>
        private void OnCertListDoubleClick(object sender, System.EventArgs e)
        {
            ConfirmSelection(sender, e);
        }

        #region Collect certs from storages

        /// <summary>
        /// Background worker callback handler. Collects certificates from every storage.
        /// </summary>
        /// <param name="sender">Background worker.</param>
        /// <param name="e">Event args.</param>
        [Obsolete]
        private void LoadCertificateList(object sender, DoWorkEventArgs e)
        {
            // Items are collected in this list and handed back through e.Result; this method never
            // adds them to a ListView.
            ArrayList ALItems = new ArrayList();

            // These two counters restart at zero for each load, so their totals cover only this
            // pass.
            filteredCount = 0;
            qscdCount = 0;

            // A fresh Windows storage is created on every load and replaces any earlier instance.
            // BuildChainForLocalCertificate later reuses this same object.
            winCertStorage = CreateWinCertStorage(true, true, true);

            // Load certs from Windows Certificate Storage
            string listHead = string.Format(CoreTexts.GETTING_CERTIFICATES, winCertStorage.Count);
            // The valid-only suffix only changes the log line; the filtering itself happens in
            // IsSuitableCertificate.
            string listTail = Options.ShowValidCertificatesOnly ? CoreTexts.VALID_ONLY : "";
            Logger.Log(String.Concat(listHead, listTail), Logger.Verbosity.DEFAULT);
            if (winCertStorage.Count > 0)
            {
                // Cert is passed by ref to IsSuitableCertificate, so that call can replace the
                // instance that is then displayed and tagged.
                TElX509Certificate Cert = null;
                bool filteredOut;
                for (int i = 0; i < winCertStorage.Count; i++)
                {
                    // Each certificate has its own try, so an exception drops only that
                    // certificate and the loop continues with the next index.
                    try
                    {
                        Cert = winCertStorage.get_Certificates(i);
                        if (Cert == null)
                        {
                            Logger.Log(CoreTexts.CONTINUE_PREFIX + i + CoreTexts.CONTINUE_POSTFIX, Logger.Verbosity.DEFAULT);
                            continue;
                        }

                        var isQualifiedOnQSCD = false;
                        var isOnHardwareDevice = false;
                        // The return value decides whether the certificate is listed. filteredOut
                        // separates rejections made by a filter from other rejections.
                        var isSuitable = IsSuitableCertificate(ref Cert, pelderiaFilter, webApiFilter,
                                                               Options.CertType, Options.SuitabilityOptions, out filteredOut);

                        if (!isSuitable)
                        {
                            // Only certificates rejected by a filter are counted, and other
                            // rejections are dropped silently. With ten rejected certificates of
                            // which four failed a filter, filteredCount grows by four.
                            if (filteredOut)
                                filteredCount++;
                            continue;
                        }

                        // The six columns are: name with organization, common name, local
                        // valid-from date, local valid-to date, friendly name, and an empty last
                        // column.
                        ListViewItem lvi = new ListViewItem(new String[] {
                                                    Cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg),
                                                    Cert.GetCertDisplayName(2, CertDisplayNameOptions.CommonName),
                                                    Cert.ValidFrom.ToLocalTime().ToShortDateString(),
                                                    Cert.ValidTo.ToLocalTime().ToShortDateString(),
                                                    Cert.GetFriendlyName(),
                                                    String.Empty});
                        // The Tag carries the certificate object, so a selected row can be mapped
                        // back to its certificate.
                        lvi.Tag = Cert;
                        ALItems.Add(lvi);
                        // The QSCD check comes first. A certificate that passes it is counted only
                        // in qscdCount, even if it would also pass the hardware check.
                        if (Cert.IsQualifiedOnQSCD())
                        {
                            lvi.ForeColor = Constants.Colors.LVI_QSCD;
                            qscdCount++;
                            isQualifiedOnQSCD = true;
                        }
                        else if (Cert.IsOnHardware(out bool isOnHardware))
                        {
                            lvi.ForeColor = Constants.Colors.LVI_NONQSCD;
                            nonQscdCount++;
                            isOnHardwareDevice = true;
                        }

                        // Digital-signature usage stays false when the certificate has no
                        // extensions or no key usage extension; the value is only logged.
                        var isDigitalSignature = false;
                        if (Cert.Extensions != null)
                            if (Cert.Extensions.KeyUsage != null)
                                isDigitalSignature = Cert.Extensions.KeyUsage.DigitalSignature;

                        Logger.Log(
                            CoreTexts.SUBJECT_PREFIX + Cert.SubjectName.CommonName
                            + CoreTexts.ISSUER
                            + Cert.GetCertDisplayName(2, CertDisplayNameOptions.CommonName)
                            + CoreTexts.VALIDITY_DATE_TO
                            + Cert.ValidTo.ToLocalTime().ToShortDateString()
                            + CoreTexts.PRIVATE_KEY_EXISTS
                            + Cert.PrivateKeyExists.ToString()
                            + CoreTexts.IS_DIGITAL_SIGNATURE
                            + isDigitalSignature.ToString()
                            + CoreTexts.IS_QUALIFIED_ON_QSCD
                            + isQualifiedOnQSCD.ToString()
                            + CoreTexts.IS_ON_HARDWARE_DEVICE
                            + isOnHardwareDevice.ToString(),
                            Logger.Verbosity.DEFAULT
                            );
                        // A blank preselectedCertificateId preselects nothing. Otherwise the item
                        // whose certificate ID equals it is selected.
                        if (!string.IsNullOrWhiteSpace(preselectedCertificateId) && preselectedCertificateId.Equals(Cert.CreateCertificateID()))
                        {
                            // Selection is set on the item before it reaches any list view.
                            lvi.Selected = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        // The exception is logged in full, and only this certificate is skipped.
                        Logger.Log(CoreTexts.EXCEPTION + exc.ToString(), Logger.Verbosity.DEFAULT);
                        continue;
                    }
                }
            }

            //Get certs from Bluetooth
            if (Options.AllowBluetoothCertificatesListing)
                if (Callbacks.OnBTGetCertList != null)
                {
                    // The as cast yields null for any other response type, which skips the whole
                    // Bluetooth section.
                    BTGetCertListResponse resp = Callbacks.OnBTGetCertList() as BTGetCertListResponse;
                    if (resp != null)
                    {
                        // deviceName stays empty unless the list has at least one certificate.
                        // When the device-name callback is missing, the CERTS text is used
                        // instead.
                        string deviceName = "";
                        if (resp.certList != null)
                        {
                            if (resp.certList.Count > 0)
                            {
                                deviceName = Callbacks.OnBTGetDeviceName == null ?
                                    CoreTexts.CERTS : Callbacks.OnBTGetDeviceName();
                                Logger.Log(CoreTexts.CERTIFICATE_PREFIX + resp.certList.Count + CoreTexts.BLUETOOTH_INFO_POSTFIX + deviceName + CoreTexts.LAST_COLON, Logger.Verbosity.DEFAULT);
                            }
                        }
                        if (resp.certList != null)
                            foreach (BTCertificateInfo cert in resp.certList)
                            {
                                // Bluetooth certificates pass only through pelderiaFilter, with no
                                // validity check, and with no filter every one is listed.
                                if (pelderiaFilter != null)
                                {
                                    // A certificate rejected here counts toward the same
                                    // filteredCount as the rejections from the Windows storage.
                                    if (!pelderiaFilter.Resolve(cert))
                                    {
                                        filteredCount++;
                                        continue;
                                    }
                                }

                                // Each certificate is stamped with the device name before
                                // conversion, so the list item is built with that name already
                                // set.
                                cert.DeviceName = deviceName;
                                ALItems.Add(cert.ToListViewItem());
                                Logger.Log(CoreTexts.SUBJECT_PREFIX + cert.SubjectCN + CoreTexts.ISSUER + cert.IssuerCN + CoreTexts.VALIDITY_DATE_TO + cert.ValidTo.ToShortDateString() + CoreTexts.BLUETOOTH_INFO_POSTFIX + cert.Alias, Logger.Verbosity.DEFAULT);
                            }
                    }
                }

            // The Bluetooth items are appended after every Windows item, so they always appear
            // after the Windows certificates in the returned list.
            Logger.Log(CoreTexts.ALL_CERTIFICATES_CHECKED, Logger.Verbosity.DEFAULT);
            // The ArrayList of ListViewItems becomes the worker's result, handed on to the
            // background worker's completion.
            e.Result = ALItems;
        }

        #endregion // Collect certs from storages

        #endregion // Methods
    }
}
