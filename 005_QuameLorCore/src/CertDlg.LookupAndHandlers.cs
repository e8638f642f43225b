/*
 * Decides which certificates may be offered for signing, finds certificates in the default Windows
 * store by a custom attribute or by serial number, and handles the certificate and sign dialog's
 * UI events. IsSuitableCertificate runs its checks in a fixed order; each failing check logs a
 * reason and returns false at once. Both lookups open the store through CreateWinCertStorage and
 * scan it with Parallel.For, stopping once a match is found and logging, then skipping,
 * per-certificate errors. The event handlers share dialog state such as Options, Callbacks,
 * previousSelectedIndex, isConfirmed and eTokenPipe, and the import and "next" handlers end by
 * calling RefreshCertificateList.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;
using QuameLor.Core.ClassExtensions;
using SBUtils;
using QuameLor.Core.Properties;
using System.IO;
using QuameLor.Core.eToken;
using QuameLor.Core.SigningProfiles;
using System.Xml.Serialization;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.PELDERIA.CertificateFilter;
using SBX509;
using SBCustomCertStorage;
using SBCertValidator;
using SBPKCS11Base;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Runtime;
using QuameLor.Core.HSM;
using QuameLor.Core.HSMService;

namespace QuameLor.Core
{
    /// <summary>
    /// Displays either the Select Certificate dialog or the Sign dialog.
    /// </summary>
    /// <seealso cref="FormWithWait" />
    public partial class CertDlg : FormWithWait
    {
        /// <summary>
        /// Determine whether the given certificate can in principle be used for signing (basic criteria)
        /// </summary>
        public static bool IsSuitableCertificate(ref TElX509Certificate cert, PELDERIACertificateFilter pelderiaFilter, WebAPICertificateFilter wapiFilter, CertDlgOptions.CertificateType certType, CertSuitabilityOptions options, out bool bFiltered)
        {
            // Reset first so that every early return leaves the out parameter defined.
            bFiltered = false;

            if (!cert.PrivateKeyExists)
            {
                // options is a flag set, and a bitwise AND of zero means the flag is absent.
                // Without AllowMissingPrivateKey, a certificate that has no private key is
                // rejected.
                if ((options & CertSuitabilityOptions.AllowMissingPrivateKey) == 0)
                {
                    Util.LogCertificateExclusionReason(cert, "No private key");
                    return false;
                }
            }
            // Contains is an ordinal, case-sensitive match on the issuer common name. A matching
            // issuer is rejected unless the corresponding options flag is set.
            if (cert.IssuerName.CommonName.Contains("alpha.ee") && (options & CertSuitabilityOptions.AllowFiddlerCertificates) == 0)
            {
                Util.LogCertificateExclusionReason(cert, "alpha.ee Class3 certificates excluded");
                return false;
            }

            // Only the WebAPI and PELDERIA filters set bFiltered. Every other rejection leaves it
            // false, so callers can tell filtering apart from basic unsuitability.
            if (wapiFilter != null)
            {
                // The WebAPI filter runs before the type, validity and storage checks, so a
                // certificate it rejects is reported as filtered even if later checks would also
                // have failed.
                if (!wapiFilter.EvaluateCertificate(cert))
                {
                    bFiltered = true;
                    Util.LogCertificateExclusionReason(cert, "filtered by WebAPI");
                    return false;
                }
            }

            // Only the Public, QualifiedSigning and QualifiedSeal types are checked here. Any
            // other value, such as the All type set by btnActionNext_Click, skips classification
            // entirely.
            if (certType == CertDlgOptions.CertificateType.Public)
            {
                if (cert.IsPublic() == false)
                {
                    Util.LogCertificateExclusionReason(cert, "not FCO public certificate");
                    return false;
                }
            }
            else if (certType == CertDlgOptions.CertificateType.QualifiedSigning)
            {
                if (cert.IsQcSign() == false)
                {
                    Util.LogCertificateExclusionReason(cert, "not a Qualified Signing certificate");
                    return false;
                }
            }
            else if (certType == CertDlgOptions.CertificateType.QualifiedSeal)
            {
                if (cert.IsQcSeal() == false)
                {
                    Util.LogCertificateExclusionReason(cert, "not a Qualified Seal certificate");
                    return false;
                }
            }

            if ((options & CertSuitabilityOptions.AllowSelfSigned) == 0)
            {
                // The validator writes its result into the mValidity and validityReason fields.
                // Only cvSelfSigned causes a rejection here; other validity results let the
                // certificate through.
                certValidator.Validate(cert, ref mValidity, ref validityReason);
                if (mValidity == TSBCertificateValidity.cvSelfSigned)
                {
                    Util.LogCertificateExclusionReason(cert, "self-signed certificate");
                    return false;
                }
            }

            if ((options & CertSuitabilityOptions.AllowNotValid) == 0)
            {
                // ValidTo is converted to local time before it is compared with DateTime.Now. For
                // example, a certificate that expired an hour ago compares as less than zero and
                // is rejected. ValidFrom is not checked in this method.
                DateTime validTo = cert.ValidTo;
                validTo = validTo.ToLocalTime();
                if (validTo.CompareTo(DateTime.Now) < 0)
                {
                    Util.LogCertificateExclusionReason(cert, "certificate expired");
                    return false;
                }
            }

            // A null StorageName skips this check entirely.
            if (cert.StorageName != null) //certificates are also filtered by the storage type during listing
            {
                // Names that start with the file path prefix always pass. Any other name must
                // equal the Windows store path exactly, ignoring case, unless AllowAnyStore is
                // set.
                if (!cert.StorageName.StartsWith(AssemblyInfo.CERTIFICATE_FILE_PATH, StringComparison.OrdinalIgnoreCase))
                {
                    if (AssemblyInfo.CERTIFICATE_WINCERT_PATH.Equals(cert.StorageName, StringComparison.OrdinalIgnoreCase) == false && (options & CertSuitabilityOptions.AllowAnyStore) == 0)
                    {
                        Util.LogCertificateExclusionReason(cert, "incorrect storage location");
                        return false;
                    }
                }
            }

            // The PELDERIA filter runs last because Resolve may replace the certificate through the ref
            // parameter. The caller then receives the resolved certificate.
            if (pelderiaFilter != null)
            {
                // On success, the ref parameter may now hold a different certificate than the one
                // that was passed in.
                if (!pelderiaFilter.Resolve(ref cert))
                {
                    bFiltered = true;
                    Util.LogCertificateExclusionReason(cert, "did not pass automatic filtering using the PELDERIA URI");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Finds a local certificate by the attached identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="buildChain">if set to <c>true</c> it builds the chain upon locating the certificate.</param>
        /// <returns>TElMemoryCertStorage.</returns>
        public static TElMemoryCertStorage FindLocalCertificateById(string id, bool buildChain = false)
        {
            // Each Indent is paired with the Unindent in the finally block, so the early returns
            // also restore the log indentation.
            Logger.Indent();
            Logger.Log("Looking for local (otherwise unknown) certificate " + id, Logger.Verbosity.DEFAULT);
            Util.CheckInitialized();
            TElMemoryCertStorage signingCertStore = null;

            try
            {
                // A null or empty id returns before the store is opened. The finally block still
                // logs "Completed".
                if (String.IsNullOrEmpty(id))
                {
                    Logger.Log("Id empty", Logger.Verbosity.DEFAULT); //attempt to display an unreferenced certificate
                    return null;
                }

                var encoding = new System.Text.ASCIIEncoding();

                var certStorage = CreateWinCertStorage(true, true, true); //opens default CAPI store

                bool found = false;
                // An empty store falls through to the else branch and then to the final return
                // null.
                if (certStorage.Count > 0)
                {
                    Logger.Log("Processing " + certStorage.Count + " certificates...", Logger.Verbosity.DEFAULT);
                    TElX509Certificate cert = null;

                    // state.Stop prevents new iterations from starting, but iterations already
                    // running may still finish. If several certificates carry the same id, the one
                    // kept in cert depends on thread timing.
                    Parallel.For(0, certStorage.Count, (i, state) =>
                    {
                        TElX509Certificate teCert = null;

                        try
                        {
                            teCert = certStorage.get_Certificates(i) as TElX509Certificate; //get Nth certificate from the store

                            if (teCert != null)
                            {
                                string val = null;
                                // Only the first attribute with the given OID is read. When there
                                // is none, val stays null, id.Equals(null) is false, and the
                                // certificate never matches.
                                foreach (TElCustomAttribute attrib in teCert.CustomAttributes)
                                {
                                    var oid = attrib.OID;
                                    if (oid != null)
                                    {
                                        if ("1.3.6.1.4.1.6770.1000.1".Equals(oid.Value))
                                        {
                                            val = Util.GetStringFromCustomAttribute(attrib);
                                            break;
                                        }
                                    }
                                }
                                // An ordinal, case-sensitive comparison, so ids that differ only
                                // in case do not match.
                                if (id.Equals(val))
                                {
                                    Logger.Log("Certificate found", Logger.Verbosity.DEFAULT);
                                    found = true;
                                    cert = teCert;
                                    state.Stop();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error on one certificate is logged and only that index is
                            // skipped. The rest of the scan continues.
                            Logger.Log(ex.ToString(), Logger.Verbosity.DEFAULT);
                        }
                    });

                    if (cert == null)
                    {
                        Logger.Log("Certificate not found", Logger.Verbosity.DEFAULT);
                    }
                    else
                    {
                        //create a memory store, copy the certificate to the store
                        //note, we do not want to Free the cert because it is now referenced by the memory store
                        signingCertStore = new TElMemoryCertStorage();
                        // The match is added first, so when BuildChain returns it again, the
                        // Contains check below skips it.
                        signingCertStore.Add(cert, true);

                        if (buildChain)
                        {
                            Logger.Log("Building certificate chain for storage in certstore", Logger.Verbosity.DEFAULT);
                            // The chain is built from the full store rather than the memory store.
                            // Null entries and certificates already present are skipped, and the
                            // rest are added with false.
                            var chain = certStorage.BuildChain(cert);
                            for (int i = 0; i < chain.Count; i++)
                            {
                                var certificate = chain.get_Certificates(i);
                                if (certificate == null)
                                {
                                    Logger.Log("Nothing to add (cert is null)...", Logger.Verbosity.DEFAULT);
                                    continue;
                                }

                                if (signingCertStore.Contains(certificate))
                                {
                                    Logger.Log("Nothing to add (cert " + i + " exists in the store)...", Logger.Verbosity.DEFAULT);
                                    continue;
                                }
                               
                                Logger.Log(String.Format("Adding cert {0}  {1}  {2}  {3}  {4}", i,
                                    certificate.SubjectName.CommonName, certificate.IssuerName.CommonName,
                                    BitConverter.ToString(certificate.SerialNumber), certificate.ValidTo), Logger.Verbosity.DEFAULT);
                                signingCertStore.Add(certificate, false);
                            }
                        }
                    }

                    // When no match was found, signingCertStore is still null, so the method
                    // returns null.
                    return signingCertStore;
                }
                else
                {
                    Logger.Log("No certificates found", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex)
            {
                // Errors raised outside the per-certificate loop, such as when opening the store,
                // are logged, and the method then returns null after the finally block runs.
                Logger.Log("Exception: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Log("Completed", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }

            return null;
        }

        /// <summary>
        /// Finds certificate by its serial number.
        /// </summary>
        /// <param name="sn">The serial number.</param>
        /// <returns>The certificate, if found.</returns>
        public static TElX509Certificate FindCertificateBySerialNumber(string sn)
        {
            Logger.Indent();
            Logger.Log("Looking up certificate " + sn, Logger.Verbosity.DEFAULT);

            try
            {
                // Unlike the id lookup, a whitespace-only serial number is also rejected.
                if (String.IsNullOrWhiteSpace(sn))
                {
                    Logger.Log("Serial number empty", Logger.Verbosity.DEFAULT); //attempt to display an unreferenced certificate
                    return null;
                }
                else
                {
                    // Colons are stripped, so "0A:1B:2C" becomes "0A1B2C".
                    sn = sn.Replace(":", "");
                }

                var certStorage = CreateWinCertStorage(true, true, true); //opens default CAPI store
                if (certStorage.Count > 0)
                {
                    TElX509Certificate signingCert = null;
                    Parallel.For(0, certStorage.Count, (i, state) =>
                    {
                        TElX509Certificate cert = null;
                        try
                        {
                            cert = certStorage.get_Certificates(i) as TElX509Certificate; //get Nth certificate from the store

                            if (cert != null)
                            {
                                // BitConverter produces "0A-1B-2C" from the serial bytes, and
                                // removing the dashes gives "0A1B2C". The comparison ignores case,
                                // so the input "0a:1b:2c" also matches. Bytes are used in the
                                // order stored in SerialNumber.
                                string certsn = BitConverter.ToString(cert.SerialNumber).Replace("-", "");
                                if (String.Compare(certsn, sn, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    Logger.Log("Cert found", Logger.Verbosity.DEFAULT);
                                    signingCert = cert;
                                    state.Stop();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex.ToString(), Logger.Verbosity.DEFAULT);
                        }
                    });

                    // Returns null if no certificate matched. An empty store skips this block and
                    // reaches the final return null.
                    return signingCert;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Log("Completed", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }

            return null;
        }

        /// <summary>
        /// Handles the Click event of the BtnImportCertificate control.
        /// If the system certificate is loaded successfully, the certificate list is refreshed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnImportCertificate_Click(object sender, EventArgs e)
        {
            Logger.Log("User wants to import new certificates", Logger.Verbosity.DEFAULT);

            DialogResult result = DialogResult.Ignore;
            // Ignore is the default, so when no callback is assigned the file dialog path is used.
            // OK means the integration has done the import, so only a refresh follows. Any other
            // result skips both branches and just logs "done".
            if (Callbacks.OnImportCert != null)
            {
                result = Callbacks.OnImportCert(this);
            }

            if (result == DialogResult.OK)
            {
                Logger.Log("Integration wants to import the certificate itself", Logger.Verbosity.DEFAULT);
                this.RefreshCertificateList(sender, e);
                return;
            }
            else if (result == DialogResult.Ignore)
            {
                try
                {
                    // The dialog is created once and then reused. Its FileName is cleared before
                    // each showing so the previous choice is not preselected.
                    if (certFileDialog == null)
                        certFileDialog = new OpenFileDialog
                        {
                            Title = Resources.FileDialog_Title_Open_SelectCertificate,
                            Filter = Resources.FileDialog_PKCS12 + @"|*.pfx;*.p12"
                        };
                    certFileDialog.FileName = "";
                    if (certFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        Logger.Log("Starting SysCertImporter", Logger.Verbosity.DEFAULT);
                        var sync = Util.RunSystemCertImporter(certFileDialog.FileName, this.Handle);

                        // A false result returns without refreshing the list and without logging
                        // "done".
                        if (!sync)
                            return;

                        Logger.Log("Synchronous completion", Logger.Verbosity.DEFAULT);
                        this.RefreshCertificateList(sender, e);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("Exception: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                    // Import errors are shown with the exception message. The dialog result is not
                    // used.
                    var result1 = Util.ShowMessage(this, String.Format(Resources.Error_Import, ex.Message),
                        Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            Logger.Log("done", Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// "Display Signing Reason" checkbox checked event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_DisplaySigningReason_CheckedChanged(object sender, EventArgs e)
        {
            // The add-text checkbox and the edit button follow the visualization checkbox. The
            // picture box also requires Options.AllowImageChange.
            addTextCheckBox.Enabled = editTextButton.Enabled = visualizationCheckBox.Checked;
            iconPictureBox.Enabled = visualizationCheckBox.Checked && Options.AllowImageChange;
        }

        /// <summary>
        /// "Request Timestamp" checkbox checked event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_RequestTimestamp_CheckedChanged(object sender, EventArgs e)
        {
            //to check eligibility for WebSigning (if timestamp is enabled)
            if (Options.TimeStampRequired)
            {
                // When a timestamp is mandatory, the checkbox state is left as it is and no
                // eligibility checks run.
                return;
            }

            if (timeStampCheckBox.Checked)
            {
                //if integration specifies to check valid subscription
                if (Callbacks.OnCheckValidSubscription != null)
                {
                    // A failed subscription check unchecks the box. Setting Checked to false
                    // raises this handler again, and the unchecked path does nothing, so the
                    // handler does not recurse further.
                    if (!Callbacks.OnCheckValidSubscription(Common.UserData.GetSignerSubscriptionMode(), true, this))
                    {
                        //subscription is not valid
                        this.timeStampCheckBox.Checked = false;
                    }
                }

                //time to check for an available certificate for Web Signing
                if (!Util.IsWSEnabledForCurrentAccount())
                {
                    //cert is not available - uncheck box and display message
                    this.timeStampCheckBox.Checked = false;
                    // This check runs even when the subscription check has already unchecked the
                    // box, so the warning can still be shown in that case.
                    Util.DisplayNotRegisteredWarning(this);
                }
            }
        }

        /// <summary>
        /// "Preview" Button Click Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_preview_Click(object sender, EventArgs e)
        {
            // The preview dialog receives previewBytes and opens modally, owned by this dialog.
            var preview = new SignDataPreviewDlg(previewBytes);
            preview.ShowDialog(this);
        }

        /// <summary>
        /// Signing Reason ComboBox_SelectedIndexChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The label's enabled state mirrors the combo box's enabled state.
            reasonLabel.Enabled = reasonComboBox.Enabled;
        }

        /// <summary>
        /// SelectedIndexChanged event for Signing Reason combobox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is treated as the custom-reason entry only when allowCustomReason is set.
            // While ReasonComboDefaulted is true, the prompt is skipped; the flag is cleared
            // below, so only one change is affected.
            if (reasonComboBox.SelectedIndex == 1 && allowCustomReason)
            {
                if (!ReasonComboDefaulted)
                {
                    string reason = null;
                    if (Callbacks.OnCertDlgCustomReason != null)
                    {
                        // The callback receives the current CustomReason and returns the new text.
                        // Null or blank text counts as a cancel.
                        reason = Callbacks.OnCertDlgCustomReason(CustomReason, this);
                    }
                    else
                    {
                        Logger.Log("Custom <Other> reason message not assigned (Callbacks.OnCertDlgCustomReason is not assigned). Querying default dialog", Logger.Verbosity.DEFAULT);
                    }

                    // A non-blank reason is stored in both Reason and CustomReason.
                    if (!String.IsNullOrWhiteSpace(reason))
                    {
                        //the integration provided the value or user did fill the data
                        this.Reason = CustomReason = reason;
                    }
                    else
                    {
                        // The selection reverts to the last accepted index, and the early return
                        // leaves ReasonComboDefaulted unchanged here. The reverted selection may
                        // raise this event again, and that nested call then updates the fields.
                        reasonComboBox.SelectedIndex = previousSelectedIndex;
                        previousSelectedIndex = reasonComboBox.SelectedIndex;
                        return;
                    }
                }

            }

            // Records the accepted index so that a later cancelled custom entry can revert to it.
            previousSelectedIndex = reasonComboBox.SelectedIndex;
            ReasonComboDefaulted = false;
        }

        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Column clicks are passed on to the list view's own ColumnClicked handling.
            certListView.ColumnClicked(e);
        }

        /// <summary>
        /// Panel layout for displaying the Signing Reason dropdown adjusting with width
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void flowLayoutPanel1_Layout(object sender, LayoutEventArgs e)
        {
            // On every layout pass, three controls are given the width of the fourth control minus
            // 5 pixels.
            c726b364168ca5a08dc49483e57bb5ed9.Width = c4124afbda9913a19822c8687c0426dc8.Width = c429d4f3caa0d3b5714befd0e7df234e9.Width = cfa6d36085f75b831f78869a25298ccea.Width - 5;
        }

        // Open in new Window when clicked
        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            // Only the first selected item is shown. A missing item or tag produces an error
            // message instead.
            if (certListView.SelectedItems != null && certListView.SelectedItems.Count > 0)
            {
                ListViewItem item = certListView.SelectedItems[0];
                if (item == null || item.Tag == null)
                {
                    Logger.Log("Cert tag is empty", Logger.Verbosity.DEFAULT);
                    var res = Util.ShowMessage(this, Resources.Error_CertDlg_EmptyTag, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A tag can be a certificate, shown directly, or a PKCS11CertInfo2 entry, which is
                // first converted through HSMWebServiceEx. A tag of any other type does nothing.
                if (item.Tag is TElX509Certificate cert)
                {
                    Util.DisplaySystemCertInfo(this, cert);
                    return;
                }
                else if (item.Tag is PKCS11CertInfo2 info)
                {
                    TElX509Certificate certificate =  HSMWebServiceEx.GetTElX509Certificate(item.Tag as PKCS11CertInfo2);
                    Util.DisplaySystemCertInfo(this, certificate);
                    return;
                }
            }
        }

        /// <summary>
        /// Displays the visual signature image.
        /// </summary>
        private void ShowVisualSignatureImage()
        {
            // When the preview is disabled, the picture box is hidden and no image is loaded.
            if (!Options.ShowVisualImagePreview)
            {
                iconPictureBox.Visible = false;
                return;
            }

            try
            {
                // The image source is chosen in priority order: the signing profile's path, then
                // the user's default image, then the embedded resource. Only the profile path is
                // also stored in VisualSignatureImage, and that path is assigned without checking
                // that the file exists.
                if (signingProfile != null)
                {
                    if (!String.IsNullOrWhiteSpace(signingProfile.SignatureImageFilePath))
                    {
                        VisualSignatureImage = iconPictureBox.ImageLocation = signingProfile.SignatureImageFilePath;
                        return;
                    }
                }

                //the user has the default signature set
                if (Common.UserData != null && !String.IsNullOrEmpty(Common.UserData.SigImagePath) && File.Exists(Common.UserData.SigImagePath))
                {
                    // The user's image is used only if its path is non-empty and the file exists.
                    // Otherwise the resource image is used.
                    iconPictureBox.ImageLocation = Common.UserData.SigImagePath;
                }
                else {
                    VisualSignatureImageFromResources();
                }
            }
            catch (Exception ex)
            {
                // Any load error is logged and the picture box is left as it was.
                Logger.Log("Failed to load visual image: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Fallback method for loading the visual signature image from resources.
        /// </summary>
        private void VisualSignatureImageFromResources()
        {
            // Using resource DLL file
            using (Stream stream = Util.GetDefaultSignatureImageResourceStream())
            {
                // Copying the image into a new Bitmap detaches it from the stream, which is
                // disposed at the end of the using block. GDI+ needs the source stream of an
                // Image.FromStream image to stay open.
                Image loadedImage = new Bitmap(Image.FromStream(stream));
                if (loadedImage is Image)
                {
                    // An image wider or taller than 128 pixels is scaled to exactly 128 by 128, so
                    // its aspect ratio is not kept. For example, a 256 by 64 image becomes 128 by
                    // 128. The callback returning false is the abort callback that
                    // GetThumbnailImage requires.
                    if (loadedImage.Width > 128 || loadedImage.Height > 128)
                    {
                        Image tinyImage = loadedImage.GetThumbnailImage(128, 128, () => false, IntPtr.Zero);

                        iconPictureBox.Image = tinyImage ?? loadedImage;
                    }
                    else
                    {
                        iconPictureBox.Image = loadedImage;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the image at imagePath, fitted within 68 by 68 pixels with its aspect ratio kept.
        /// A blank or missing path clears the picture box.
        /// </summary>
        public void ShowVisualSignatureImage(string imagePath)
        {
            //Displays the visual signature image
            try
            {
                if (!string.IsNullOrWhiteSpace(imagePath) && File.Exists(imagePath))
                {
                    using (Stream stream = File.OpenRead(imagePath))
                    {
                        // The image is copied into a Bitmap so that it stays usable after the file
                        // stream is closed.
                        Image loadedImage = new Bitmap(Image.FromStream(stream));
                        if (loadedImage is Image)
                        {
                            // The scale is 68 divided by the larger side. For a 200 by 100 image,
                            // the factor is 0.34, which gives a width of 68 and a height of
                            // (int)(100 * 0.34) = 34. Square images take the else branch, and a
                            // 100 by 100 image becomes 68 by 68.
                            if (loadedImage.Width > 68 || loadedImage.Height > 68)
                            {
                                int width;
                                int height;
                                //Calculate the biggest dimension and resizing the image
                                double dblType = ((double)68) / Math.Max(loadedImage.Width, loadedImage.Height);
                                if (loadedImage.Width > loadedImage.Height)
                                {
                                    width = 68;
                                    height = (int)(loadedImage.Height * dblType);
                                }
                                else
                                {
                                    height = 68;
                                    width = (int)(loadedImage.Width * dblType);
                                }
                                Image tinyImage = loadedImage.GetThumbnailImage(width, height, () => false, IntPtr.Zero);

                                iconPictureBox.Image = tinyImage ?? loadedImage;
                            }
                            else
                            {
                                iconPictureBox.Image = loadedImage;
                            }
                        }
                    }
                }
                else
                {
                    // An invalid path clears the image rather than keeping the previous one.
                    iconPictureBox.Image = null;
                }
            }
            catch (Exception ex)
            {
                // Load errors are logged and not shown to the user.
                Logger.Log("Failed to load visual image: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// CertDlg closing event; saves the checkbox state and terminates the eToken pipe server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CertDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.Log("Closing..." + e.CloseReason + " / " + DialogResult + " / " + isConfirmed, Logger.Verbosity.DEFAULT);
            //save checkbox state
            pendingCheckBoxOptions = visualizationCheckBox.GetConf();

            // Only a close with reason None and without isConfirmed marks WasClosedPrematurely.
            // btnActionCancel_Click sets isConfirmed before calling Close, so its close is not
            // flagged.
            if (e.CloseReason == CloseReason.None)
            {
                if (!isConfirmed)
                {
                    WasClosedPrematurely = true;
                    Logger.Log("User closed dialog", Logger.Verbosity.DEFAULT);
                }
            }

            // The pipe is terminated and the field set to null, so a later closing event does not
            // terminate it a second time.
            if (eTokenPipe != null)
            {
                Logger.Log("Killing the eToken", Logger.Verbosity.DEFAULT);
                eTokenPipe.Terminate();
                eTokenPipe = null;
            }
        }

        /// <summary>
        /// CertDlg closed event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CertDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            Logger.Log("Closed!", Logger.Verbosity.DEFAULT);
        }

        private void btnActionCancel_Click(object sender, EventArgs e)
        {
            // isConfirmed is set before Close so that the FormClosing handler does not treat this
            // as a premature close.
            isConfirmed = true;
            DialogResult = DialogResult.None;
            Close();
        }        

        /// <summary>
        /// Handles the Click event of the BtnAction control.
        /// Switches to all certificate types and refreshes the certificate list.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnActionNext_Click(object sender, EventArgs e)
        {
            // Setting CertType to All matches none of the classification branches in
            // IsSuitableCertificate. The refresh is called with null sender and event arguments.
            allTypesRequested = true;
            Options.CertType = CertDlgOptions.CertificateType.All; 

            this.RefreshCertificateList(null, null);
        }
        
        private void list_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Only the view item acts. The menu is closed first, and then the double-click handler
            // is reused; it reads the current selection and ignores its arguments, so passing null
            // is enough.
            if (e.ClickedItem.Equals(viewCertMenuItem))
            {
                listContextMenu.Close();
                listView1_DoubleClick(null, null);
            }
        }
    }
}
