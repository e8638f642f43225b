using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        #region Private Methods

        /// <summary>
        /// BackgroundWorker DoWork handler that collects the list items for the picker and hands
        /// them back through e.Result.
        /// </summary>
        [Obsolete]
        private void LoadCertificates(object sender, DoWorkEventArgs e)
        {
            // Concurrent collections, because the Parallel.For body below adds to both from
            // several threads.
            ConcurrentBag<int> pkcs11CertIndexes = new ConcurrentBag<int>();
            var pkcs11Items = new ConcurrentBag<System.Windows.Forms.ListViewItem>();

            // Clear the invisible counter that we use to track filtered certificates when in PELDERIA mode.
            filteredCount = 0;
            qscdCount = nonQscdCount = 0;

            ChangeStatus(Properties.Resources.CertDlg_Resolving_Windows);

            winCertStorage = CreateWinCertStorage(useMicrosoftCAPICryptoProvider: true,
                                             useOpenSSLCryptoProvider: true,
                                             useCertificateVerificationOverride: true);

            // Log the intent of this operation, to see in the logs.
            QuameLor.Core.Logging.Logger.Log("Resolving certificates from certificate store: " + winCertStorage.Count + " found" + (Options.ShowValidCertificatesOnly ? " valid" : "") + " certificate(s), signing mode=", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

            // Evaluate now (only once) whether we can show OTP certificates.
            bool canShowOTPCertificates = false;

            // Without user data this stays false, so every certificate goes through the OTP
            // restriction block below.
            if (Common.UserData != null)
            {
                // Only check if the user is allowed to show OTPs if in PELDERIA mode.
                if (Common.WasInvokedByPELDERIA())
                {
                    // In PELDERIA mode the permission depends on the token type; otherwise it follows
                    // remote signing availability.
                    canShowOTPCertificates = Common.UserData.IsETokenAllowedForCurrentType();
                }
                else
                {
                    canShowOTPCertificates = Common.UserData.RemoteSigningAvailable;
                }

            }

            // An empty store skips the policy reads, the progress bar and the chain export, but
            // the Bluetooth lookup below still runs.
            if (winCertStorage.Count > 0)
            {
                // First check the global settings for HSM-provided & OTP certificates listing.
                bool registry_RSOAListing = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, Constants.Registry.Values.REMOTE_SIGNING_OTP_ALLOW_LISTING, 0, false) > 0;

                // The log below will always be printed in the log, it's needed for support scenarios.
                QuameLor.Core.Logging.Logger.Log("Reading policy [" + Constants.Registry.Values.REMOTE_SIGNING_OTP_ALLOW_LISTING + "]; parsing registry entry => signatures of type token/HSM are shown=" + (registry_RSOAListing ? "TRUE" : "FALSE"), QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                // From the registry, we also read whether the certificate origin check should be skipped.
                bool skipCertOriginCheck_valueExists;
                bool skipCertOriginCheck = RegistrySettings.DocumentSignatures.GetSkipCertOriginCheck(out skipCertOriginCheck_valueExists);

                if (skipCertOriginCheck)
                    QuameLor.Core.Logging.Logger.Log("Read skipCertOriginCheck from registry, will not check if OTP certificate can be used.", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                int registry_bluetoothAllowListing = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.BLUETOOTH_ALLOW_CERTIFICATE_LISTING, 1, false);

                // Any positive value turns this on, and it later enables the Bluetooth lookup
                // together with the option. When the store is empty this line is skipped, so
                // isRefreshing keeps its earlier value.
                isRefreshing = registry_bluetoothAllowListing > 0;

                try
                {
                    // DoWork runs off the UI thread, so the progress bar is set through Invoke. A
                    // failure here is only logged so that loading carries on.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        this.progressBar1.Minimum = 0;
                        this.progressBar1.Value = 0;
                        // One step per certificate in the store.
                        this.progressBar1.Maximum = winCertStorage.Count;
                    }));
                }
                catch (Exception exp)
                {
                    QuameLor.Core.Logging.Logger.Log("Cannot update progress bar: " + exp.Message, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                }

                // Iterations run concurrently, and a return only skips the current certificate.
                // Results are collected in concurrent bags, so the final item order is not the
                // store order.
                Parallel.For(0, winCertStorage.Count, (i) =>
                {
                    try
                    {
                        // A failed cast is caught by the general handler; the certificate is left
                        // out of the list and stays in the exported chain.
                        SBWinCertStorage.TElWinCertStorage workCopy = ((SBWinCertStorage.TElWinCertStorage)winCertStorage[i]);

                        QuameLor.Core.Logging.Logger.Log("Parsing certificate " + (i + 1) + "/" + winCertStorage.Count, QuameLor.Core.Logging.Logger.Verbosity.INFORMATIVE);

                        // In server-side mode every certificate counts as allowed here. The
                        // filtering for that mode happens in the block below instead.
                        bool isAllowed = Common.SigningMode == SigningMode.SIGN_SERVER_SIDE || Common.IsCertSigningAllowed(workCopy, null);

                        // In server side generation modes, we need to filter out all certificate not having an entity id.
                        if (Common.SigningMode == SigningMode.SIGN_SERVER_SIDE)
                        {
                            #region Server-side generation logic.

                            // First check if we can use certificates stored at the token.
                            if (workCopy.IsHardware() || Common.IsCertRSAOnline(workCopy))
                            {
                                // Token-held and RSA-Online certificates must belong to the
                                // current PELDERIA user. All other certificates must carry an EntityId
                                // instead.
                                if (!Common.CertificateBelongsToCurrentPELDERIAUser(workCopy))
                                {
                                    filteredCount++;

                                    return;
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(workCopy.EntityId))
                                {
                                    QuameLor.Core.Logging.Logger.Log("Filtered certificate: missing automated generation fields.", QuameLor.Core.Logging.Logger.Verbosity.INFORMATIVE);

                                    filteredCount++;

                                    return;
                                }
                            }

                            #endregion
                        }

                        QuameLor.Core.Logging.Logger.Log("Checking if certificate " + (i + 1) + "/" + winCertStorage.Count + " is allowed to be used for signing: " + isAllowed.ToString() +
                                                            (isAllowed ? " Certificate: Type=" + workCopy.CertificateType.ToString() + " KeyType=" + workCopy.KeyType.ToString()
                                                                            + " SignatureLevel " + workCopy.ExSignatureLevel.ToString() + " StorageType=" + workCopy.StorageType.ToString() +
                                                                            " Comment=" + workCopy.Comment : ""), QuameLor.Core.Logging.Logger.Verbosity.INFORMATIVE);

                        // Rejected certificates are logged above and then dropped here.
                        if (!isAllowed)
                        {
                            return;
                        }

                        // The item is built with the listing policy and origin-check flag before
                        // the OTP restrictions change it.
                        var listViewItem = workCopy.ToListViewItem(registry_RSOAListing, winCertStorage.Type,
                            skip_OTP_CertAllowedCheck: skipCertOriginCheck);
                        // The item is passed by ref and may be replaced. The flag is set on
                        // whichever item the call leaves behind.
                        listViewItem.Ext_AISEnabled = Common.IsAISEnabled(workCopy, ref listViewItem);

                        // We wont relocate any OTP certificates unless the user is allowed to use OTP certificates.
                        if (!canShowOTPCertificates)
                        {
                            // If the global policy is configured not to list OTP certificates, the
                            // only thing we're going to log is that the user will not see these certificates.
                            QuameLor.Core.Logging.Logger.Log("Will" + (registry_RSOAListing == false ? " not" : "") +
                                                                " show certificates of type that forbide RSA-Online at its disposal.", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                            // First, check if the Allow listing is disabled globally and that 
                            // we should relocate this certificate listview item to the bottom.
                            // If yes => do it.
                            if (registry_RSOAListing == false)
                            {
                                // Add the same item, but this time to the bottom of the listview, of "unavailable" type.
                                var selList_ListViewItem = (ListViewItem)listViewItem.Clone();
                                QuameLor.Core.Logging.Logger.Log("Item will fit at the bucket of RSOA-disabled certificates.", QuameLor.Core.Logging.Logger.Verbosity.DEBUG);
                                // The clone is added before the filters below run. It therefore
                                // stays in the result even when the original is filtered out
                                // further down. If the certificate also passes them, both the
                                // clone and the original end up in the result. The clone is taken
                                // before Ext_RemoteSigningAllowed is cleared, so it keeps the
                                // earlier value.
                                pkcs11Items.Add(selList_ListViewItem);
                            }

                            // No matter what, if OTP certificate listing is not allowed, we have some work
                            // to do to mark this certificate item with remote signing Allowed = FALSE.
                            listViewItem.Ext_RemoteSigningAllowed = false;

                            // Same thing goes, for OTP certificates containing the (usable for signatures)
                            // flag, so that is not a factor in the equation.
                            if (workCopy.KeyUsage != null && workCopy.KeyUsage.Any(usage => usage.StartsWith(Constants.Certificates.KeyUsages.FORBIDDEN_TO_USE_IN_SIGNATURES)))
                            {
                                filteredCount++;
                                QuameLor.Core.Logging.Logger.Log("Filtered OTP certificate: found valid; user is allowed to use OTP certificates; found a USE KeyUsage that forbids in-app signing.", QuameLor.Core.Logging.Logger.Verbosity.INFORMATIVE);

                                // The KeyUsage check runs first. The OTP-type check below is
                                // reached only when no forbidden usage was found.
                                return;
                            }
                            else if (workCopy.Type.ToString().StartsWith(Constants.Certificates.EntityTypePrefixes.TYPE_OTP) && Common.TokenUsageWhoLook != TokenMode.PELDERIA)
                            {
                                filteredCount++;
                                QuameLor.Core.Logging.Logger.Log("Filtered OTP certificate: found valid, user is allowed to use OTP certificates; not in PELDERIA mode.", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                                return;
                            }

                            // Despite these filters, we still filter automatic certificates.
                            if (Common.SigningMode != SigningMode.SIGN_SERVER_SIDE && workCopy.Type.HasFlag(SBWinCertStorage.TSBWinCertStorageCertificateType.csctAutomatic))
                            {
                                // Automatic certificates are kept in server-side mode and filtered
                                // in every other mode.
                                filteredCount++;
                                QuameLor.Core.Logging.Logger.Log("Filtered certificate: found valid; user is allowed to use OTP certificates; certificate is automatic.", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                                return;
                            }
                        }

                        // The INTERNAL KEYWORD might still be present in the ListViewItem, also used
                        // when parsing the certificate correctness afterwards; We no longer need it here, so remove it.
                        if (workCopy.KeyUsage != null)
                            workCopy.KeyUsage = workCopy.KeyUsage.Where(usage => usage != Constants.Certificates.KeyUsages.FORBIDDEN_TO_USE_IN_SIGNATURES).ToArray();

                        // In PELDERIA, the user is only allowed to use their certificate, so
                        // every other certificate should be filtered out.
                        if (Common.WasInvokedByPELDERIA() && !Common.CertificateBelongsToCurrentPELDERIAUser(workCopy))
                        {
                            filteredCount++;

                            // This value is used only in the log line below.
                            string pelderiaUserYours = workCopy.SubjectEmail;
                            // In PELDERIA, we cannot rely in the User's e-mail address; the data entered therein, defines the username and password,
                            // so the e-mail could differ from username and even not be a proper one; we are not taking any chances here, logging
                            // and recording everything to ease the support landing.
                            if (Common.PELDERIA_Mode.Type == QuameLor.Core.PELDERIA.PELDERIACertificateType.FILE && workCopy.Type.ToString().StartsWith(Constants.Certificates.EntityTypePrefixes.TYPE_PELDERIA_QUALIFIED))
                            {
                                // The pelderia uses the certificate subject CN to check against the given value in the DB.
                                pelderiaUserYours = workCopy.Subject;
                            }

                            QuameLor.Core.Logging.Logger.Log("Filtered certificate: CertificateBelongsToCurrentPELDERIAUser(subject=" + pelderiaUserYours + ";type=" + workCopy.ExCertType.ToString()
                                                                + ";issuer=" + workCopy.Issuer + ")=FALSE" + " or NO ENTITYID or incompatible keyusage, expected =>" + Common.PelderiaUserName + " is current PELDERIA user", QuameLor.Core.Logging.Logger.Verbosity.INFORMATIVE);
                            return;
                        }
                        else if (Common.WasInvokedByPELDERIA())
                        {
                            // Also, for PELDERIA only, the first OTP key should be automatically selected,
                            // using a global variable; should not affect other flows.
                            if (workCopy.Type.HasFlag(SBWinCertStorage.TSBWinCertStorageCertificateType.csctRemote) && Common.Decisions.PELDERIACertificate == null)
                            {
                                QuameLor.Core.Logging.Logger.Log("Automatically selecting the RSA-Online remote signing certificate - PELDERIA integration", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                                // Parent is set before the certificate is stored as the PELDERIA
                                // decision, so the selected certificate refers back to its
                                // storage. Only the first qualifying certificate is kept. Under
                                // Parallel.For, which one comes first is not fixed by index order.
                                workCopy.Parent = (SBCustomCertStorage.TElCustomCertStorage)winCertStorage;

                                Common.Decisions.PELDERIACertificate = workCopy;
                            }
                        }

                        // Get that object and make it a ListItem that can be added to the list.
                        workCopy.Parent = (SBCustomCertStorage.TElCustomCertStorage)winCertStorage;

                        if (workCopy != null && !workCopy.Available())
                        {
                            // Some certificates, give it time to wake up.
                            workCopy.Available(30);
                        }

                        // CAPI and PKCS11 certificates are only recorded by index here; their list
                        // item is not added from this loop. That index also keeps them out of the
                        // exported chain file.
                        if (workCopy.StorageType == SBWinCertStorage.TSBWinCertStorageType.wstMicrosoftCAPI || workCopy.StorageType == SBWinCertStorage.TSBWinCertStorageType.wstPKCS11)
                        {
                            QuameLor.Core.Logging.Logger.Log("Certificate in subject CN=" + workCopy.SubjectCN, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                            pkcs11CertIndexes.Add(i);

                            return;
                        }
                        else if (workCopy.StorageType != SBWinCertStorage.TSBWinCertStorageType.wstMicrosoftCAPI &&
                                 workCopy.StorageType != SBWinCertStorage.TSBWinCertStorageType.wstPFXFile && 
                             workCopy.StorageType != SBWinCertStorage.TSBWinCertStorageType.wstRSAOnline &&
                             workCopy.StorageType != SBWinCertStorage.TSBWinCertStorageType.wstOpenSSL)
                        {
                            // Some error occured.
                            return;
                        }

                        QuameLor.Core.Logging.Logger.Log("Certificate in subject CN=" + workCopy.SubjectCN, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                        // If everything went well, add the List View item to the available certs.
                        pkcs11Items.Add(listViewItem);
                    }
                    catch (SBUtils.EElSocketError exp)
                    {
                        // The more specific socket error is caught first. Either way the
                        // certificate is only logged at DEBUG and omitted.
                        QuameLor.Core.Logging.Logger.Log(exp, "SB socket error occurred while using certificate number: " + (i + 1) + "/" + winCertStorage.Count, QuameLor.Core.Logging.Logger.Verbosity.DEBUG);
                    }
                    catch (Exception exp)
                    {
                        QuameLor.Core.Logging.Logger.Log(exp, "Exception occurred while using certificate number: " + (i + 1) + "/" + winCertStorage.Count, QuameLor.Core.Logging.Logger.Verbosity.DEBUG);
                    }
                });

                // All certificates are processed, stop the timer.
                StopTimer();

                // Check if items were set aside, and if so, store the remaining certificates.
                if (registry_RSOAListing)
                {
                    // Every certificate that never reached pkcs11CertIndexes stays in the exported
                    // copy, whether it was filtered, rejected or threw. With 5 certificates and 3
                    // CAPI/PKCS11 indexes, 2 are written out. When every certificate is
                    // CAPI/PKCS11, the counts match and no file is written.
                    if (winCertStorage.Count != pkcs11CertIndexes.Count)
                    {
                        try
                        {
                            var tmpMem = new SBCustomCertStorage.TElMemoryCertStorage();

                            winCertStorage.ExportTo(tmpMem);

                            // Indexes are removed from the highest down so each removal leaves the
                            // lower positions in place. With indexes {1, 3}, removing 3 then 1
                            // hits both targets; removing 1 first would shift the old 3 to
                            // position 2. This relies on tmpMem holding the certificates in the
                            // same order as winCertStorage.
                            List<int> backwardsCount = pkcs11CertIndexes.OrderByDescending(index => index).ToList();

                            for (int j = 0; j < backwardsCount.Count; ++j)
                            {
                                tmpMem.Remove(backwardsCount[j]);
                            }

                            if (tmpMem.Count > 0)
                            {
                                // Store these certificates to the users folder, before we move on to other certificates.
                                string _fname = Path.Combine(Util.GetHomeFolder(), Constants.Files.CERTIFICATE_CHAIN_FROM_SYSTEM);

                                QuameLor.Core.Logging.Logger.Log("Certificate chain bytes decrease in number, we will flush the contents to a file on the users disk. \nFile count: " + tmpMem.Count + ". Filter used: " + _fname, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                                // FileMode.Create replaces any file left by an earlier run.
                                using (System.IO.FileStream f = new FileStream(_fname, FileMode.Create))
                                {
                                    // A false result is only logged; the file created above
                                    // remains.
                                    if (tmpMem.SaveToStreamPEM(f, "") == false)
                                    {
                                        QuameLor.Core.Logging.Logger.Log("Unable to decode the certificates that were inside CertificateChainBytes into the file; corrupt memory.", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            QuameLor.Core.Logging.Logger.Log("Could not save all certificates to a file: " + exp.ToString(), QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                        }
                    }
                }
            }

            // The phone lookup runs independently of the local store result.
            if (isRefreshing || Options.AllowBluetoothCertificatesListing)
            {
                #region Bluetooth certificates.

                // The null check short-circuits, so an uninjected callback is never invoked.
                if (Callbacks.OnBTGetConnected == null || Callbacks.OnBTGetConnected() == false)
                {
                    Logger.Log("Not allowed to perform mobile smartphone certificate lookup, or the caller (client) did not inject the callbacks for bluetooth operations.", Logger.Verbosity.DEFAULT);
                }
                else if (Callbacks.OnBTGetCertList != null)
                {
                    Logger.Log("Bluetooth connection works and we can now access the certificate module to query the certificates if any.", Logger.Verbosity.DEFAULT);

                    // Falls back to the default name when no device-name callback was injected.
                    var certDeviceName = (Callbacks.OnBTGetDeviceName == null) ? Constants.Bluetooth.DEFAULT_DEVICE_NAME : Callbacks.OnBTGetDeviceName();

                    ChangeStatus(certDeviceName);

                    Bluetooth.Model.BTResponse rsp = Callbacks.OnBTGetCertList();

                    // A null response shows an error dialog and adds nothing.
                    if (rsp == null)
                    {
                        Logger.Log("Bluetooth response came back as NULL; cannot display certificates from the mobile device.", Logger.Verbosity.DEFAULT);

                        var result = Util.InvokeMessageBox(this, Properties.Resources.Error_SBT_Listing_NullResponse, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        Logger.Log("Bluetooth certificate response result code: " + rsp.resultCode, Logger.Verbosity.DEFAULT);

                        // NoCertificateFound goes down the success path. It shows no dialog and
                        // simply adds nothing.
                        if (rsp.resultCode != Bluetooth.Model.BTResultCode.Success && rsp.resultCode != Bluetooth.Model.BTResultCode.NoCertificateFound)
                        {
                            Logger.Log("Bluetooth certificate response was unsuccessful, result code = " + rsp.resultCode + ", message: " + rsp.PlainTextResponseData + ".", Logger.Verbosity.DEFAULT);

                            var result = Util.InvokeMessageBox(this, string.Format(Properties.Resources.Error_SBT_Listing_Detail, rsp.resultCode.ToString()), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        else
                        {
                            Bluetooth.Responses.BTGetCertListResponse jsonRsp;
                            // A response of any other type adds nothing and shows no message.
                            if ((jsonRsp = (rsp as Bluetooth.Responses.BTGetCertListResponse)) != null)
                            {
                                if (jsonRsp.certList != null && jsonRsp.certList.Count > 0)
                                {
                                    QuameLor.Core.Logging.Logger.Log("Smartphone provided " + jsonRsp.certList.Count +
                                                                        " cert(s) available on the device with device name \"" + certDeviceName +
                                                                        "\".", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                                }

                                if (jsonRsp.certList != null)
                                {
                                    foreach (Bluetooth.Model.BTCertificateInfo certInfo in jsonRsp.certList)
                                    {
                                        // A null pelderiaFilter lets every phone certificate through.
                                        if (pelderiaFilter != null)
                                        {
                                            if (!pelderiaFilter.Resolve(certInfo))
                                            {
                                                filteredCount++;

                                                continue;
                                            }
                                        }
                                        
                                        certInfo.DeviceName = certDeviceName;

                                        var listViewItem = certInfo.ToListViewItem();

                                        // Phone certificates reached only through the registry
                                        // switch are still listed, but shown in the unavailable
                                        // colour.
                                        if (!Options.AllowBluetoothCertificatesListing)
                                        {
                                            listViewItem.ForeColor = Constants.Colors.LVI_UNAVAILABLE;
                                        }

                                        pkcs11Items.Add(listViewItem);

                                        QuameLor.Core.Logging.Logger.Log("[Smartphone] Retrieved and processed certificate. Subject=" + certInfo.SubjectCN + " Issuer=" + certInfo.IssuerCN + " ValidTo=" + certInfo.ValidTo.ToShortDateString() + " Alias=" + certInfo.Alias + ".", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This is reached only when the device reports connected but no
                    // certificate-list callback was injected.
                    QuameLor.Core.Logging.Logger.Log("Caller did not inject PKCS11 callbacks, cannot open PKCS11 device, cannot read any found certificates, if any.", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                }

                #endregion
            }

            QuameLor.Core.Logging.Logger.Log("Certificate resolution done.", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

            // The result bag holds the items from both the local stores and the phone.
            e.Result = pkcs11Items;
        }
        #endregion
    }
}
