/*
 * Decides whether a certificate may be offered for signing, finds local certificates by ID or
 * serial number, and handles the certificate dialog's events. IsSuitableCertificate is the shared
 * gate, and FindLocalCertificateById runs each certificate from CreateWinCertStorage through it
 * before matching the CreateCertificateID. Both lookups pass each store entry through
 * Util.GetCloneCert inside a Parallel.For and keep the match in a captured local, logging between
 * Logger.Indent and Logger.Unindent calls. The event handlers enable or disable dependent
 * controls. Import and custom reason requests go through the Callbacks hooks before any built-in
 * behaviour, and certificate details are shown for three kinds of list item tags.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.HSM;
using QuameLor.Core.HSMService;
using QuameLor.Core.Logging;
using QuameLor.Core.SigningProfiles;
using Microsoft.Win32;
using nsoftware.SecureBlackbox;
using nsoftware.SecureBlackbox.IdentityServices;
using SBCustomCertStorage;
using SBX509;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web.Services.Description;
using System.Windows.Forms;
using Microsoft.CSharp.RuntimeBinder;
using System.Diagnostics.Tracing;
namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
#pragma warning disable CA1303 // Do not pass literals as localized parameters
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, logging the reason. The
        /// filters run at different points: the WAPI filter comes before the type, validity and
        /// store checks, and the PELDERIA filter comes last.
        /// </summary>
        public static bool IsSuitableCertificate(ref TElX509Certificate cert, PELDERIACertificateFilter pelderiaFilter, WebAPICertificateFilter wapiFilter, CertDlgOptions.CertificateType certType, CertSuitabilityOptions options, out bool bFilteredOut)
        {
            // Only a WAPI or PELDERIA filter rejection sets this to true. Every other rejection leaves
            // it false, which lets callers tell a filter rejection apart from an unsuitable
            // certificate.
            bFilteredOut = false;

            // Each Allow flag in options turns off one check; with none set, a certificate needs a
            // private key, digital signature key usage and document signing extended key usage.
            if (!cert.PrivateKeyExists && !options.HasFlag(CertSuitabilityOptions.AllowMissingPrivateKey))
            {
                Util.LogCertificateExclusionReason(cert, "private key is missing");
                return false;
            }

            if (!options.HasFlag(CertSuitabilityOptions.AllowNoDigitalSignatureKeyUsage) && !cert.HasDigitalSignatureKeyUsage())
            {
                Util.LogCertificateExclusionReason(cert, "no digital signature key usage");
                return false;
            }

            if (!options.HasFlag(CertSuitabilityOptions.AllowNoDocumentSigningExtKeyUsage) && !cert.HasDocumentSigningExtendedKeyUsage())
            {
                Util.LogCertificateExclusionReason(cert, "no document signing key usage");
                return false;
            }

            // The variable holds the issuer's name, not the subject's, so the marker is looked for
            // in the issuer common name and every certificate from that issuer is rejected unless
            // AllowFiddlerCertificates is set.
            TName commonName = cert.IssuerName;
            if (commonName.CommonName.Contains("DO_NOT_TRUST_FiddlerRoot") && !options.HasFlag(CertSuitabilityOptions.AllowFiddlerCertificates))
            {
                Util.LogCertificateExclusionReason(cert, "Fiddler certificates are not allowed");
                return false;
            }

            // A null filter skips this step entirely; a rejection here is one of the two places
            // that set bFilteredOut.
            if (wapiFilter != null)
            {
                if (!wapiFilter.EvaluateCertificate(cert))
                {
                    bFilteredOut = true;
                    Util.LogCertificateExclusionReason(cert, "did not pass WAPI certificate filter");
                    return false;
                }
            }

            // certType is a flags value, so a certificate passes if it matches any one requested
            // flag: for example Public | QualifiedSeal accepts a public certificate that is not a
            // qualified seal. All skips the type check.
            if (certType != CertDlgOptions.CertificateType.All)
            {
                bool bValid = false;
                if (certType.HasFlag(CertDlgOptions.CertificateType.Public) && cert.IsPublic())
                    bValid = true;
                if (certType.HasFlag(CertDlgOptions.CertificateType.QualifiedSigning) && cert.IsQcSign())
                    bValid = true;
                if (certType.HasFlag(CertDlgOptions.CertificateType.QualifiedSeal) && cert.IsQcSeal())
                    bValid = true;
                if (!bValid)
                {
                    Util.LogCertificateExclusionReason(cert, $"did not pass certificate type filter - {certType}");
                    return false;
                }
            }

            if (!options.HasFlag(CertSuitabilityOptions.AllowSelfSigned))
            {
                // Validate writes into the mValidity and validityReason fields rather than locals,
                // and only the self-signed outcome is acted on here; other validity results do not
                // reject the certificate at this step.
                certValidator.Validate(cert, ref mValidity, ref validityReason);
                if (mValidity == TSBCertificateValidity.cvSelfSigned)
                {
                    Util.LogCertificateExclusionReason(cert, "invalid - is self-signed");
                    return false;
                }
            }

            if (!options.HasFlag(CertSuitabilityOptions.AllowNotValid))
            {
                // ValidTo is converted to local time before it is compared with DateTime.Now; only
                // the end of validity is tested here, not its start.
                DateTime validTo = cert.ValidTo; validTo = validTo.ToLocalTime();
                if (validTo.CompareTo(DateTime.Now) < 0)
                {
                    Util.LogCertificateExclusionReason(cert, "not valid - expired");
                    return false;
                }
            }

            // A certificate with no storage name skips the store check. Otherwise a name starting
            // with My in any case, or equal to HSM, passes; for example MyPersonal passes, while
            // Root needs AllowAnyStore.
            if (cert.StorageName != null)
            {
                if (!cert.StorageName.StartsWith("My", StringComparison.OrdinalIgnoreCase) && !"HSM".Equals(cert.StorageName, StringComparison.OrdinalIgnoreCase))
                {
                    if (!options.HasFlag(CertSuitabilityOptions.AllowAnyStore))
                    {
                        Util.LogCertificateExclusionReason(cert, "certificate is not in HSM or MY store");
                        return false;
                    }
                }
            }

            // The PELDERIA filter runs last and takes cert by ref, so Resolve can replace the
            // caller's certificate, which is why this method also takes cert by ref.
            if (pelderiaFilter != null)
            {
                if (!pelderiaFilter.Resolve(ref cert))
                {
                    bFilteredOut = true;
                    Util.LogCertificateExclusionReason(cert, "did not pass PELDERIA certificate filter");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a new memory storage holding the matching certificate, followed by its chain
        /// members when buildChain is set, or null when the ID is empty, nothing matches, the
        /// stores are empty or an exception is thrown.
        /// </summary>
        public static SBCustomCertStorage.TElMemoryCertStorage FindLocalCertificateById(string id, bool buildChain = false)
        {
            Logger.Log($"Searching for a certificate with ID {Util.StringValueOrNullStr(id)}...");
            Logger.Indent();
            try
            {
                // Any exception from this call is caught below, logged, and turned into a null
                // result.
                Util.CheckInitialized();
                if (string.IsNullOrEmpty(id))
                {
                    Logger.Log($"ERROR - no cert ID provided");
                    return null;
                }

                var asciiEncoding = new ASCIIEncoding();

                var certStorage = CreateWinCertStorage(true, true, true);
                bool bFilteredOut = false;
                if (certStorage.Count > 0)
                {
                    Logger.Log($"Resolving {certStorage.Count} certificate(s) from local store storage...");
                    TElX509Certificate certificateResult = null;
                    // No filters are passed and the type is All, so bFilteredOut cannot be set by
                    // a filter here and the options flags decide every remaining check.
                    var options = CertSuitabilityOptions.AllowALL;

                    Parallel.For(0, certStorage.Count, new ParallelOptions(), (i, state) =>
                    {
                        // It is the value returned by GetCloneCert, not certStorage[i] itself,
                        // that is tested and can become the match.
                        var cert = Util.GetCloneCert(certStorage[i]);
                        if (cert == null)
                        { 
                            if (i < certStorage.Count)
                                return;

                            Logger.Log($"Done iterating and the certificate {id} was not found!");
                            return;
                        }

                        if (IsSuitableCertificate(ref cert, null, null, CertDlgOptions.CertificateType.All, options, out bFilteredOut))
                        {
                            var certId = cert.CreateCertificateID();
                            // The ID is the certificate's CreateCertificateID (what profiles
                            // and web tasks store), compared ignoring case.
                            if (id.Equals(certId, StringComparison.OrdinalIgnoreCase))
                                certificateResult = cert;
                        }
                    });

                    // A null result means no certificate both passed IsSuitableCertificate and had
                    // a CreateCertificateID equal to the requested ID.
                    if (certificateResult == null)
                    {
                        Logger.Log($"Done iterating and the certificate {id} was not found!");
                        return null;
                    }

                    var signingCertificateStorage = new SBCustomCertStorage.TElMemoryCertStorage();
                    // The match goes in first with true as the second argument, while chain
                    // members below are added with false.
                    signingCertificateStorage.Add(certificateResult, true);
                    if (buildChain)
                    {
                        Logger.Log("Building certificate chain...");
                        // BuildChain is called on the store storage that was searched, not on the
                        // new memory storage.
                        var certChain = certStorage.BuildChain(certificateResult);
                        for (var i = 0; i < certChain.Count; i++)
                        {
                            // Null entries, and entries the result storage already contains, such
                            // as the match itself, are skipped. The result therefore holds the
                            // match followed by the other chain members in chain order.
                            TElX509Certificate certificate = certChain.get_Certificates(i);
                            if (certificate == null)
                            {
                                Logger.Log("Skipping... NULL certificate in chain");
                                continue;
                            }
                            if (signingCertificateStorage.Contains(certificate))
                            {
                                Logger.Log($"Certificate [{i}] already added to the signing certificate storage as signing cert");
                                continue;
                            }
                            Logger.Log($"Adding certificate [{i}] (Subject='{certificate.SubjectName.CommonName}', Issuer='{certificate.IssuerName.CommonName}', S/N={BitConverter.ToString(certificate.SerialNumber)}, valid to={certificate.ValidTo}) to the signing certificate storage");
                            signingCertificateStorage.Add(certificate, false);
                        }
                    }
                    return signingCertificateStorage;
                }
                Logger.Log($"Found no certificates in local store storages");
            }
            catch (Exception e)
            {
                Logger.Log($"EXCEPTION: {e}");
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"Finished searching for a certificate by ID");
            }
            return null;
        }

        /// <summary>
        /// Returns the store certificate whose serial number matches sn, or null on blank input, no
        /// match, an empty store or an exception. Unlike FindLocalCertificateById, no suitability
        /// check is made, so any certificate in the stores can be returned.
        /// </summary>
        public static TElX509Certificate FindCertificateBySerialNumber(string sn)
        {
            Logger.Indent();
            Logger.Log($"Searching for a certificate with S/N {sn}...");
            try
            {
                if (string.IsNullOrWhiteSpace(sn))
                {
                    Logger.Log($"ERROR - no S/N provided");
                    return null;
                }

                // Spaces are removed from the input, and dashes from BitConverter's hex output
                // below, and the two are then compared ignoring case. For example serial bytes 0A
                // 1B become 0A-1B and then 0A1B, which matches an input of 0a 1b.
                sn = sn.Replace(" ", "");

                var certStorage = CreateWinCertStorage(true, true, true);
                if (certStorage.Count > 0)
                {
                    TElX509Certificate signingCert = null;
                    Parallel.For(0, certStorage.Count, (i, state) =>
                    {
                        TElX509Certificate cert = Util.GetCloneCert(certStorage[i]);

                        if (BitConverter.ToString(cert.SerialNumber).Replace("-", "").Equals(sn, StringComparison.InvariantCultureIgnoreCase))
                        {
                            signingCert = cert;
                        }
                    });
                    return signingCert;
                }
            }
            catch (Exception e)
            {
                Logger.Log($"EXCEPTION: {e}");
            }
            finally
            {
                Logger.Log($"Finished searching for a certificate by SN");
                Logger.Unindent();
            }
            return null;
        }
#pragma warning restore CA1303 // Do not pass literals as localized parameters

        /// <summary>
        /// The OnImportCert callback, when set, chooses the path. OK means it imported the
        /// certificate itself and the list is refreshed. Ignore, which is also the result when no
        /// callback is set, falls back to the built-in PKCS#12 file picker. Any other result ends
        /// without importing.
        /// </summary>
        void OnImportCertClick(object sender, EventArgs e)
        {
            Logger.Log($"Import certificate from file dialog clicked");

            DialogResult result = DialogResult.Ignore;
            if (Callbacks.OnImportCert != null)
            {
                result = Callbacks.OnImportCert(this);
            }
            if (result == DialogResult.OK)
            {
                Logger.Log($"OnImportCert callback returned OK which means the certificate was imported successfully");
                RefreshCertificatesAsync(sender, e);
                return;
            }
            else if (result == DialogResult.Ignore)
            {
                try
                {
                    // The file dialog is created once and reused; FileName is cleared on each use
                    // so a previous selection is not preselected.
                    if (certFileDialog == null)
                        certFileDialog = new OpenFileDialog() { Title = Properties.Resources.FileDialog_Title_Open_SelectCertificate, Filter = Properties.Resources.FileDialog_PKCS12 + "*.pfx;*.p12" };
                    certFileDialog.FileName = "";
                    var dialogResult = certFileDialog.ShowDialog(this);
                    if (dialogResult == DialogResult.OK)
                    {
                        Logger.Log($"User selected certificate for import");

                        // When the system importer reports failure the method returns early,
                        // skipping both the refresh and the completion log line.
                        if (!Util.RunSystemCertImporter(certFileDialog.FileName, Handle))
                            return;

                        Logger.Log($"Certificate imported - refreshing the list");
                        RefreshCertificatesAsync(sender, e);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log($"EXCEPTION: {ex}");
                    // Exceptions from the picker or the importer are logged and shown in a message
                    // box instead of leaving the event handler.
                    Util.ShowMessage(this, string.Format(Properties.Resources.Error_Import, ex.Message), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                }
            }

            Logger.Log($"Import certificate dialog completed");
        }

        void OnVisualImageCheckChanged(object sender, EventArgs e)
        {
            // These controls are enabled only while visualizationCheckBox is checked and the dialog
            // is not read-only.
            addTextCheckBox.Enabled = editTextButton.Enabled = visualizationCheckBox.Checked && !isReadOnlyMode;
            // The picture box follows Options.AllowImageChange rather than the read-only flag, so
            // in read-only mode it can still be enabled if that option allows it.
            iconPictureBox.Enabled = visualizationCheckBox.Checked && Options.AllowImageChange;
        }

        void OnTimeStampCheckChanged(object sender, EventArgs e)
        {
            // When a timestamp is required, the checkbox state is left as it is and none of the
            // subscription or account checks below run.
            if (Options.TimeStampRequired)
                return;

            // Checks run only while the box is checked and no timestamp URL is set. A failed
            // subscription check or an account without the web service enabled unchecks the box,
            // and only the second case shows a warning.
            if (timeStampCheckBox.Checked && !HasTimestampUrl)
            {
                if (Callbacks.OnCheckValidSubscription != null && !Callbacks.OnCheckValidSubscription(Common.UserData.SignerSubscriptionMode, true, this))
                    timeStampCheckBox.Checked = false;

                if (!Util.IsWSEnabledForCurrentAccount())
                {
                    timeStampCheckBox.Checked = false;
                    Util.DisplayNotRegisteredWarning(this);
                }
            }
        }

        void OnPreviewDataClick(object sender, EventArgs e)
        {
            new SignDataPreviewDlg(previewBytes).ShowDialog(this);
        }

        void OnReasonComboEnabledChanged(object sender, EventArgs e)
        {
            reasonLabel.Enabled = reasonComboBox.Enabled;
        }

        void OnReasonSelectionChanged(object sender, EventArgs e)
        {
            // Index 1 is the entry that asks for a custom reason. The prompt is skipped when
            // custom reasons are not allowed or while ReasonComboDefaulted is set.
            if (reasonComboBox.SelectedIndex == 1)
            {
                if (allowCustomReason && !ReasonComboDefaulted)
                {
                    string customReason = string.Empty;

                    if (Callbacks.OnCertDlgCustomReason != null)
                        customReason = Callbacks.OnCertDlgCustomReason(CustomReason, this);
                    else
                        Logger.Log($"DialogCallback.OnCertDlgCustomReason not defined. Callback not invoked");


                    // A blank or whitespace answer, which is also what an unset callback yields,
                    // restores the previous selection and returns before ReasonComboDefaulted is
                    // cleared.
                    if (!string.IsNullOrWhiteSpace(customReason))
                        Reason = CustomReason = customReason;
                    else
                    {
                        reasonComboBox.SelectedIndex = previousSelectedIndex;
                        previousSelectedIndex = reasonComboBox.SelectedIndex;
                        return;
                    }
                }
            }

            // Each completed selection is remembered so that a cancelled custom prompt can return
            // to it. The defaulted flag is cleared so that a later choice of index 1 shows the
            // prompt.
            previousSelectedIndex = reasonComboBox.SelectedIndex;
            ReasonComboDefaulted = false;
        }

        void OnCertColumnClick(object sender, ColumnClickEventArgs e)
        {
            certListView.ColumnClicked(e);
        }

        void LayoutPanels(object sender, EventArgs e)
        {
            // The dialog button, timestamp and filter panels are kept 5 pixels narrower than the
            // options flow panel.
            dialogButtonsPanel.Width = timeStampPanel.Width = filterPanel.Width = optionsFlowPanel.Width - 5;
        }

        /// <summary>
        /// Shows details for the first selected list item according to the type of its Tag. A
        /// TElX509Certificate is shown directly, a PKCS11CertInfo2 is first converted through
        /// HSMWebServiceEx, and an IDCOCFileCertInfo is resolved on a background worker. A tag of
        /// any other type does nothing.
        /// </summary>
        void ViewSelectedCertificate(object sender, EventArgs e)
        {
            if (certListView.SelectedItems == null || certListView.SelectedItems.Count == 0)
                return;

            var item = certListView.SelectedItems[0];

            if (item == null || item.Tag == null)
            {
                Logger.Log($"ERROR - incorrect item selection or empty item tag");
                var m = Util.ShowMessage(this, Properties.Resources.Error_CertDlg_EmptyTag, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                return;
            }

            TElX509Certificate windowsCert;
            if ((windowsCert = item.Tag as TElX509Certificate) != null)
            {
                Util.DisplaySystemCertInfo(this, windowsCert);
                return;
            }

            PKCS11CertInfo2 pkcs11CertInfo;
            if ((pkcs11CertInfo = item.Tag as PKCS11CertInfo2) != null)
            {
                Util.DisplaySystemCertInfo(this, HSMWebServiceEx.GetTElX509Certificate(pkcs11CertInfo));
                return;
            }

            IDCOCFileCertInfo localCert;
            if ((localCert = item.Tag as IDCOCFileCertInfo) != null)
            {
                // get cert info on new thread without freezing UI
                var worker = new BackgroundWorker();
                // ResolveDCOCFileCert runs off the UI thread, so its error message is passed back
                // with Invoke; an Abort result counts as no error and shows nothing.
                worker.DoWork += (object doWorkSender, DoWorkEventArgs doWorkArgs) =>
                {
                    TElX509Certificate cert;
                    DialogResult result;
                    if ((cert = Util.ResolveDCOCFileCert(this, localCert, out result)) != null)
                        doWorkArgs.Result = cert;
                    // display dialog if there was an error
                    else if (result != DialogResult.Abort)
                        Invoke(new Action(() =>
                        {
                            Util.ShowMessage(this, Properties.Resources.Error_Cert_Failed, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                        }));
                };
                // This handler runs after DoWork and resets the wait cursor set below. Details are
                // shown only when DoWork stored a certificate in Result.
                worker.RunWorkerCompleted += (object doWorkSender, RunWorkerCompletedEventArgs doWorkArgs) =>
                {
                    Cursor = Cursors.Default;
                    if (doWorkArgs.Result != null)
                    {
                        Util.DisplaySystemCertInfo(this, doWorkArgs.Result as TElX509Certificate);
                    }
                };
                Cursor = Cursors.WaitCursor;
                worker.RunWorkerAsync(localCert);
                return;
            }
        }

        /// <summary>
        /// Chooses the signature image in order of preference: the signing profile's file, then the
        /// current user's image path, then the default image from resources. Each later source is
        /// tried only when the earlier one gives null or empty. With previews off, the picture box
        /// is hidden and VisualSignatureImage is left unchanged.
        /// </summary>
        void UpdateVisualPreview()
        {
            if (!Options.ShowVisualImagePreview)
            {
                iconPictureBox.Visible = false;
                return;
            }

            try
            {
                VisualSignatureImage = signingProfile?.SignatureImageFile ?? string.Empty;

                if (string.IsNullOrEmpty(VisualSignatureImage))
                    VisualSignatureImage = Common.GetCurrentUsersSigImagePath(false);

                if (string.IsNullOrEmpty(VisualSignatureImage))
                    VisualSignatureImage = Util.GetDefaultSignatureImageFileFromResources();

                RefreshImageThumbnailInternal();

            } catch(Exception ex)
            {
                // Any failure while choosing the image or refreshing the thumbnail is only logged,
                // so the picture box keeps whatever it showed before.
                Logger.Log($"EXCEPTION while refreshing image thumbnail {ex}");
            }
        }

        /// <summary>
        /// Shows the bundled default image from its resource stream in the picture box and points
        /// VisualSignatureImage at the default resource file.
        /// </summary>
        void LoadDefaultSignatureImage()
        {
            var resourceStream = Util.GetDefaultSignatureImageResourceStream(out var defaultImagePath);

            try
            {
                Image asset;
                // The decoded image is copied into a new Bitmap, so the copy no longer depends on
                // the resource stream, which is disposed in the finally block.
                using (var streamImage = Image.FromStream(resourceStream))
                    asset = new Bitmap(streamImage);
                if (asset != null)
                {
                    VisualSignatureImage = Util.GetDefaultSignatureImageFileFromResources();
                    // Only images wider or taller than 128 pixels are reduced; smaller ones are
                    // shown at their own size.
                    if (asset.Width > 128 || asset.Height > 128)
                    {
                        // GetThumbnailImage scales to exactly 128 by 128 without keeping the
                        // aspect ratio, so for example a 256 by 128 image is squashed into a
                        // square.
                        Image thumbnail = asset.GetThumbnailImage(128, 128, () => false, IntPtr.Zero);

                        iconPictureBox.Image = thumbnail ?? asset;
                    } else
                    {
                        iconPictureBox.Image = asset;
                    }
                }
            }
            finally
            {
                // The stream is disposed even when decoding throws; the exception itself is not
                // caught here and passes to the caller.
                resourceStream?.Dispose();
            }
        }
    }
}
