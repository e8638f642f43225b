/*
 * Runs one PDF signing request from start to finish. It picks a signing profile, a passed-in
 * certificate or a certificate chosen in the dialog. It then fills the form's shared
 * activeSignature with certificate chain, timestamp, reason, locality and visual settings. Finally
 * it either signs at once or opens a signature area where the user places a visible signature.
 * State lives in form fields (certificateDialog, signatureLog, activeSignature, SignCompleted)
 * that other parts of the partial class read later, so the order in which they are set matters.
 * When Web API data is present, it overrides several profile choices, such as timestamping and
 * visualization.
 */
namespace App.Signing
{
    using System;
    using System.Windows.Forms;
    using System.Threading.Tasks;
    using QuameLor;
    using QuameLor.Core;
    using System.Runtime.CompilerServices;
    using SBX509;
    using static QuameLor.Core.CertDlg;
    using System.IO;
    using QuameLor.Core.SignLog;
    using QuameLor.Core.Bluetooth.Model;
    using QuameLor.Core.Logging;
    using System.Linq;
    using QuameLor.Core.SigningProfiles;
    using QuameLor.Core.ClassExtensions;
    using System.Security.Cryptography.X509Certificates;
    using QuameLor.Core.CustomUrlScheme.WebAPI;
    using static QuameLor.Core.DocumentSecurity;
    using System.Security.Cryptography.Xml;
    using System.CodeDom;
    using QuameLor.Core.Bluetooth;
    using SBCustomCertStorage;

    public partial class SigningForm : FormWithWait
    {

        #region === Signing process methods ===

        /// <summary>
        /// Callback gets a SignPDFAsyncResult on most early exits. Two exits return without calling
        /// it: cancellation by ShouldCancelBySBTInteraction and timestamp-only profiles. A
        /// non-empty CertStorage skips both the profile dialogs and the certificate dialog, and its
        /// first certificate is used.
        /// </summary>
        public async Task backgroundWorkerSignPDF_DoWork(DocumentSigningParams SigningParams, PDFDocEx Document, Action<SignPDFAsyncResult> Callback, TElMemoryCertStorage CertStorage)
        {
            // Closure bundles the params, the form and the callback, so the completion handlers
            // passed further down (OnSignCompleted, OnWorkerCompleted) can still reach them after
            // this method has returned.
            SignCallbackContext Closure = new SignCallbackContext();
            Closure.SigningParams = SigningParams;
            Closure.Form = this;
            Closure.Callback = Callback;
            Logger.Log("backgroundWorkerSignPDF_DoWork: starting document signing process", Logger.Verbosity.DEBUG);

            // select certificate

            TElX509Certificate selectedCert = null;
            bool isSigned = false;
            // Null means the request has no Web API data. Many branches below test this value to
            // choose between request-driven and local behaviour.
            var webApiData = GetActiveWebAPIData(false);
            // True only when no profile id was requested and the params ask to confirm the default
            // profile. On the Web API path it decides between showing the profile dialog and
            // checking the profile silently.
            bool actuallySigning = false;
            // A new dialog is built on every call, filtered by the Web API certificate filter when
            // there is one. Its chainStorage is read later by both the profile path and the
            // manual-selection path.
            certificateDialog = new CertDlg(SigningParams?.CertDlgOptions, webApiData?.CertificateFilter);
            // The log object is created only once and then reused. Web API paths replace it with
            // the request's own SigLogInfo.
            if (signatureLog == null)
            {
                signatureLog = new WSSignatureLogInfo();
            }


            SigningProfile profile = null;
            // Starts as Cancel, so unless a profile check or dialog returns OK, control falls
            // through to the certificate-selection branch below instead of signing with the
            // profile.
            DialogResult confirmSigrofileDialogResult = DialogResult.Cancel;
            // An explicitly requested profile id takes precedence over the default. If no profile
            // has that id, the request ends with CertificateNotFound.
            if (!string.IsNullOrEmpty(SigningParams?.RequestedSigningProfileId))
            {
                profile = SigningProfilesManager.GetSigningProfileWithID(SigningParams.RequestedSigningProfileId, true, false);
                if (profile == null)
                {
                    Util.InvokeMessageBox(this, String.Format(ErrorMessages2.Error_RequestedSigningProfileNotFound, SigningParams.RequestedSigningProfileId), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Callback?.Invoke(new SignPDFAsyncResult(WebAPIDetailedResult.CertificateNotFound, false));
                    return;
                }
            }
            else
            {
                // The default profile may be null. In that case the whole profile block below is
                // skipped.
                profile = SigningProfilesManager.GetDefaultSigningProfile(false);
                actuallySigning = SigningParams?.DefaultSigningProfileNeedsConfirmation ?? false;
            }

            if (webApiData == null)
            {
                // Only checked for requests without Web API data. A cancel here returns without
                // invoking Callback.
                if (ShouldCancelBySBTInteraction())
                {
                    return;
                }
            }

            SigningProfileRestrictions restrictions = null;
            // Profiles are handled only when no certificate storage was passed in and a profile
            // exists. Otherwise the result stays Cancel.
            if ((CertStorage == null || CertStorage.Count == 0) && profile != null)
            {
                restrictions = new SigningProfileRestrictions();
                if (webApiData != null)
                {
                    // Web API requests may not switch to a timestamp-only profile. The Retry check
                    // below turns such a choice into NotSupported.
                    restrictions.TimestampingProfileAllowed = false;

                    if (actuallySigning)
                    {
                        var certDlgWithResult = await GetCertDlgResult(this, null, profile, restrictions, QuameLor.Core.SignatureType.Signature, SigningProfileDialog.DialogType.Signature);
                        confirmSigrofileDialogResult = certDlgWithResult.Result;
                        profile = certDlgWithResult.SelectedProfile;
                    }
                    else
                    {
                        confirmSigrofileDialogResult = await restrictions.CheckSigningProfile(profile, QuameLor.Core.SignatureType.Signature, this, false);
                        // Example: the check returns Retry and the profile is StandaloneTimeStamp,
                        // which is not allowed for Web API requests. The request then ends with
                        // NotSupported and true as the second argument.
                        if (confirmSigrofileDialogResult == DialogResult.Retry && profile.Type == SigningProfile.SigningProfileType.StandaloneTimeStamp && !restrictions.TimestampingProfileAllowed)
                        {
                            Logger.Log("backgroundWorkerSignPDF_DoWork: timestamping profile is not allowed for this request", Logger.Verbosity.DEBUG);
                            Callback?.Invoke(new SignPDFAsyncResult(WebAPIDetailedResult.NotSupported, true));
                            return;
                        }
                    }

                    // From here on, the request's own log info is used.
                    signatureLog = webApiData.SigLogInfo;
                }
                else
                {
                    restrictions.TimestampingProfileAllowed = true;


                    // For local use, an explicitly requested profile is checked without a chooser.
                    // Otherwise the user picks in the profile dialog, which may return a different
                    // profile than the default one.
                    if (!string.IsNullOrWhiteSpace(SigningParams?.RequestedSigningProfileId))
                    {
                        confirmSigrofileDialogResult = await restrictions.CheckSigningProfile(profile, QuameLor.Core.SignatureType.Signature, this, false);
                    }
                    else
                    {
                        var certDlgWithResult = await GetCertDlgResult(this, null, profile, restrictions, QuameLor.Core.SignatureType.Signature, SigningProfileDialog.DialogType.Signature);
                        confirmSigrofileDialogResult = certDlgWithResult.Result;
                        profile = certDlgWithResult.SelectedProfile;
                    }
                }

                // A timestamp-only profile just timestamps the document. It returns here without
                // signing and without invoking Callback.
                if (confirmSigrofileDialogResult == DialogResult.OK && profile.Type == SigningProfile.SigningProfileType.StandaloneTimeStamp)
                {
                    Logger.Log("backgroundWorkerSignPDF_DoWork: timestamping document with profile '" + profile.Alias + "'", Logger.Verbosity.DEBUG);
                    ApplyTimestampProfile(profile, true);
                    Logger.Log("backgroundWorkerSignPDF_DoWork: timestamping finished", Logger.Verbosity.DEBUG);
                    return;
                }

                restrictions = null;
            }

            // Null means the request specified nothing. That decides below whether the dialog
            // fields stay editable and whether profile values fill in.
            string signatureReason = GetRequestedSignatureReason();
            string signatureLocality = GetRequestedSignatureLocality();
            // The same SignatureProperties object is created or reset on each run. It is set to
            // null again on cancel and after immediate signing.
            if (this.activeSignature == null)
            {
                this.activeSignature = new SignatureProperties();
            }
            else
            {
                activeSignature.Reset();
            }

            if (confirmSigrofileDialogResult == DialogResult.OK)
            {
                //signing profile selected manually or by configuration, no complex signing UI is shown, we just sign with the profile

                var imagePath = ImagePathResolver.ResolveSignatureImagePath(profile.SignatureImageFile, false);

                // The loop re-tests the same certificate after each Retry. It ends only when a
                // private key exists or the user cancels, which reports SigningCanceled.
                selectedCert = profile.Certificate;
                while (!selectedCert.PrivateKeyExists)
                {
                    if (Util.ShowMessage(this, String.Format(ErrorMessages2.Error_CannotSign_MissingPrivateKey, profile.Alias, selectedCert.SubjectName.CommonName), ErrorMessages2.Warning, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, false) == DialogResult.Cancel)
                    {
                        this.activeSignature = null;
                        Callback?.Invoke(new SignPDFAsyncResult(WebAPIDetailedResult.SigningCanceled, false));
                        return;
                    }
                }
                // The chain is built for the profile's certificate, and the dialog's chainStorage
                // then becomes the signature's certificate storage.
                certificateDialog.BuildChainForLocalCertificate(selectedCert);
                this.activeSignature.CertStorage = certificateDialog.chainStorage;

                if (webApiData != null)
                {
                    // A required timestamp always wins, and the profile's choice counts only when
                    // timestamps are allowed. Example: Required false, profile AddTimeStamp true,
                    // Allowed false gives false.
                    activeSignature.AddTimestamp = webApiData.TimeStampRequired || (profile.AddTimeStamp && webApiData.TimeStampAllowed);
                }
                else
                {
                    this.activeSignature.AddTimestamp = profile.AddTimeStamp;
                    if (profile.AddTimeStamp)
                    {
                        // TSA settings are copied only for a non-blank URL. The same condition is
                        // tested again after both branches so these credentials are kept.
                        if (!string.IsNullOrWhiteSpace(profile.TSA?.Url))
                        {
                            Logger.Log("backgroundWorkerSignPDF_DoWork: some idle config shit", Logger.Verbosity.DEBUG);
                            this.activeSignature.TSAURL = profile.TSA.Url;
                            this.activeSignature.TSAUsername = profile.TSA.User;
                            this.activeSignature.TSAPassword = profile.TSA.Password;
                        }
                    }
                }

                // Request values win, and profile values fill in only for null. An empty string
                // from the request still replaces the profile value.
                this.activeSignature.Reason = signatureReason ?? profile.Reason;
                this.activeSignature.Locality = signatureLocality ?? profile.Location;
                this.activeSignature.SigType = QuameLor.Core.SignLog.SignatureType.PAdES;

                if (webApiData != null)
                {
                    // For Web API requests, a visible signature depends only on the type of the
                    // request data. The profile's Visualize flag is ignored.
                    isSigned = webApiData is WebAPIVisualData;
                }
                else
                {
                    isSigned = profile.Visualize;
                    if (profile.Visualize)
                    {
                        this.activeSignature.UseImage = profile.UseImage;
                        if (profile.UseImage)
                        {
                            // The image is set only if the file exists. Otherwise the case is just
                            // logged and ImagePath stays unset, while UseImage keeps the profile's
                            // value.
                            if (Util.FileExistsSafe(imagePath))
                            {
                                this.activeSignature.ImagePath = imagePath;
                                this.activeSignature.ImageOrigin = VisualSignatureImageOrigin.SIGNING_PROFILE;
                            } else if (string.IsNullOrWhiteSpace(imagePath))
                            {
                                Logger.Log("Selected signing profile requires visualization with signature image, but no image path is supplied: using default profile LTDN_DEFAULT_CERTSTORE_ONLY", Logger.Verbosity.DEBUG);
                            } else
                            {
                                Logger.Log("Selected signing profile requires visualization with signature image with path " + imagePath + ", but file does not exist! Using default profile LTDN_DEFAULT_CERTSTORE_ONLY", Logger.Verbosity.DEBUG);
                            }
                        }

                        this.activeSignature.UseHeaderText = profile.UseHeader;
                        if (profile.UseHeader)
                        {
                            // Header and text pass through ProcessVisualizationDateTimeTemplates
                            // at signing time, not when the profile is saved.
                            this.activeSignature.HeaderText = Util.ProcessVisualizationDateTimeTemplates(profile.Header);
                        }
                        this.activeSignature.UseText = profile.UseText;
                        if (profile.UseText)
                        {
                            this.activeSignature.Text = Util.ProcessVisualizationDateTimeTemplates(profile.Text);
                        }
                    }
                }

                // When UsesCertFromSBT() is true, BluetoothCertInfo carries the alias returned by
                // GetSBTAlias for the profile's certificate.
                if (profile.UsesCertFromSBT())
                {
                    this.activeSignature.BluetoothCertInfo = new BTCertificateInfo() { Alias = profile.Certificate.GetSBTAlias(false) };
                }

                Logger.Log($"backgroundWorkerSignPDF_DoWork: selecting certificate successful, manually selected signing profile: {profile}", Logger.Verbosity.DEBUG);
                Logger.Log("Cert "+ selectedCert.SubjectName.CommonName + " issued by " + selectedCert.IssuerName.CommonName + " is valid to " + selectedCert.ValidTo.ToShortDateString() + "; provider is "+selectedCert.GetCryptoProviderName().StringValueOrNullStr(), Logger.Verbosity.DEBUG);
                Logger.Log($"Signature parameters: AddTimestamp={this.activeSignature.AddTimestamp}; TSAURL={this.activeSignature.TSAURL.StringOrEmpty()}", Logger.Verbosity.DEBUG);
                Logger.Log($"Signature parameters: SigType={this.activeSignature.SigType}", Logger.Verbosity.DEBUG);
                Logger.Log($"Signature parameters: Visualize={profile.Visualize}; Image={(profile.Visualize ? "Image: " + imagePath : string.Empty)}", Logger.Verbosity.DEBUG);
                Logger.Log("Signature parameters: Reason=" + (this.activeSignature.Reason == null ? "*none*": "'" + this.activeSignature.Reason + "'"), Logger.Verbosity.DEBUG);
                Logger.Log("Signature parameters: Location=" + this.activeSignature.Locality.StringValueOrNullStr(), Logger.Verbosity.DEBUG);
            }
            else
            {
                //If we get smth in CertStorageOnly, take first cert from it and do not use CertsDlg
                if (CertStorage != null && CertStorage.Count > 0)
                {
                    // Only the first certificate is the signer, and the whole storage serves as
                    // its chain.
                    selectedCert = CertStorage.get_Certificates(0);

                    this.activeSignature.CertStorage = CertStorage;

                    // Outside Web API requests, only the certificate and the storage are set here.
                    // Timestamp, reason and locality keep whatever the reset left.
                    if (webApiData != null)
                    {
                        if (webApiData.TimeStampRequired)
                        {
                            this.activeSignature.AddTimestamp = true;
                        }
                        else
                        {
                            this.activeSignature.AddTimestamp = webApiData.TimeStampAllowed; //Only GUI shall be shown when timestamp is allowed and not required.
                        }

                        // Null reason or locality becomes an empty string here, unlike the profile
                        // path, which falls back to the profile's values.
                        this.activeSignature.Reason = signatureReason.StringOrEmpty();
                        this.activeSignature.Locality = signatureLocality.StringOrEmpty();
                    }
                }
                else
                {
                    // A field is locked when the request supplied its value and editable only when
                    // nothing was requested.
                    certificateDialog.Options.ReasonCombo.Enabled = signatureReason == null;
                    certificateDialog.Options.ReasonCombo.PresetText = signatureReason;
                    certificateDialog.Options.Locality.Enabled = signatureLocality == null;
                    certificateDialog.Options.Locality.Text = signatureLocality.StringOrEmpty();
                    if (webApiData != null)
                    {
                        signatureLog = webApiData.SigLogInfo;
                        certificateDialog.Options.SetTimeStampCheckBox(this.GetTimeStampRequested());

                        // When a substitute certificate is awaited,
                        // DisableControlsForCertificateSubstitution is called on the dialog before
                        // it opens.
                        if (IsWaitingForSubstituteCertificate(webApiData))
                        {
                            certificateDialog.DisableControlsForCertificateSubstitution();
                        }
                    }

                    // Cancelling the dialog clears activeSignature and reports CertDialogCanceled.
                    if (certificateDialog.ShowDialog(this) == DialogResult.Cancel)
                    {
                        Logger.Log("backgroundWorkerSignPDF_DoWork: selecting certificate cancelled", Logger.Verbosity.DEBUG);
                        this.activeSignature = null;
                        Callback?.Invoke(new SignPDFAsyncResult(WebAPIDetailedResult.CertDialogCanceled, false));

                        return;
                    }

                    selectedCert = certificateDialog.selectedCert;
                    this.activeSignature.AddTimestamp = certificateDialog.UseTimeStamp;
                    this.activeSignature.Reason = certificateDialog.Reason;
                    this.activeSignature.Locality = certificateDialog.Locality;
                    this.activeSignature.BluetoothCertInfo = certificateDialog.BluetoothCertInfo;
                    // The user's visualization choice decides below between placing a visible
                    // signature and signing at once.
                    isSigned = certificateDialog.UseVisualization;
                    if (certificateDialog.UseVisualization)
                    {
                        this.activeSignature.ImagePath = ImagePathResolver.ResolveSignatureImagePath(certificateDialog.VisualSignatureImage, true);
                        this.activeSignature.ImageOrigin = VisualSignatureImageOrigin.SETTINGS;
                    }
                    else
                    {
                        this.activeSignature.ImagePath = string.Empty;
                    }
                    // The chain assembled by the dialog becomes the signature's certificate
                    // storage.
                    this.activeSignature.CertStorage = this.certificateDialog.chainStorage;
                }

                // The storage path and the dialog path both produce PAdES signatures, matching the
                // profile path.
                this.activeSignature.SigType = QuameLor.Core.SignLog.SignatureType.PAdES;
            }

            // Set timestamping info here

            if (confirmSigrofileDialogResult == DialogResult.OK && webApiData == null && profile.AddTimeStamp && !string.IsNullOrWhiteSpace(profile.TSA?.Url))
            {
                // The profile's own TSA URL and credentials are kept.
            }
            else if (Common.UserData != null && Common.UserData.FFAuth != null)
            {
                // These assignments run after both certificate branches, so they replace any TSA
                // user and password set earlier, except those copied from the profile. Only
                // TSAURL keeps its earlier value.
                this.activeSignature.TSAUsername = "REGISTRED";
                // Replaces the user and password set in either branch above with fixed values.
                // TSAURL keeps its earlier value.
                this.activeSignature.TSAPassword = string.Empty;
            }
            else
            {
                // Fallback to the default TSA credentials. Both values become null when no default
                // TSA exists.
                this.activeSignature.TSAUsername = Common.DefaultTSA?.User;
                this.activeSignature.TSAPassword = Common.DefaultTSA?.Password;
            }

            // Contact is always emptied before signing.
            this.activeSignature.Contact = "";

            //Checking to batch contents signing...
            WebAPIData wadt = GetWebAPIData(true);
            // Uses GetWebAPIData(true) here rather than the active data read at the start.
            if (wadt is WebAPIBatchData)
            {
                WebAPIBatchData wad = wadt as WebAPIBatchData;
                // A batch waiting for a substitute certificate receives the chain chosen in this
                // run.
                if (wad.IsWaitingForSubstituteCertificate())
                {
                    Logger.Log("Inserting certificate into Batch - substitutes certificate!", Logger.Verbosity.DEBUG);
                    wad.SetSubstituteCertificateChain(this.activeSignature.CertStorage);
                }

                // Without confirmation, the first signature's chain, reason, locality and
                // timestamp parameters are stored. They are set only while still null, so later
                // runs leave them unchanged.
                if (wad.ConfirmationMode == eBatchConfirmationMode.None)
                {
                    if (wad.CFSOFirstSignatureAttributes == null)
                    {
                        wad.CFSOFirstSignatureAttributes = new WebAPICFSOFirstSignatureAttributes();
                        wad.CFSOFirstSignatureAttributes.SetSigningCertificateChain(this.activeSignature.CertStorage);
                        wad.CFSOFirstSignatureAttributes.SetReason(this.activeSignature.Reason);
                        wad.CFSOFirstSignatureAttributes.SetLocality(this.activeSignature.Locality);
                        wad.CFSOFirstSignatureAttributes.SetTimestampParams(new WebAPITimestampParams(this.activeSignature.TSAURL, this.activeSignature.TSAUsername, this.activeSignature.TSAPassword, false, this.activeSignature.AddTimestamp));
                    }
                }
            }

            // Create visual signature image if needed
            if (isSigned)
            {
                // The completion handler is installed only once, and only for externally invoked
                // requests that have params.
                if (SignCompleted == null)
                {
                    if (SigningParams != null)
                    {
                        if (Common.WasInvokedExternally())
                        {
                            SignCompleted = new PageViewMode(Closure.OnSignCompleted);
                        }
                    }
                }

                // When invoked externally with no document open, the form is shown in compact IO
                // mode with this document loaded, so a signature area can be placed.
                if (SigningParams != null && Common.WasInvokedExternally() && CurrentDocument == null)
                {
                    isDirty = false;
                    this.Show();
                    AppSettings.SetCompactMode(AppSettings.CompactMode.IO);
                    UpdateInfo(Document, string.Empty, false, ActiveRibbon.RIBBON_HIDE_ALL, false);
                }

                // Prepare temporary visual signature
                ShowSignatureArea();
            } else
            {
                // Invisible path: signs right away instead of waiting for the user to place an
                // area.
                ActiveAreaTool.Enabled = false;
                // Open password of the document security settings, or an empty string when there
                // are none.
                string openPass = Common.DocSecurity == null ? string.Empty : Common.DocSecurity.OpenPass;

                this.Cursor = Cursors.WaitCursor;

                this.signatureLog.StartSigning();
                SetStatusInfo();
                // Native HSM certificates go through signPDF_DLL. The result then arrives in the
                // closure's OnWorkerCompleted, not in this method.
                if (selectedCert.IsFromNativeHSM())
                {
                    // MSCAPI-CNG / MSCAPI / 3RD PARTY CSP
                    this.signPDF_DLL(Document.Path, SigningParams, this.activeSignature, null, new System.ComponentModel.RunWorkerCompletedEventHandler(Closure.OnWorkerCompleted));
                } else
                {
                    SignerErrorCode resultCode = SignerErrorCode.OK;
                    try
                    {
                        // A registry setting selects the older path that signs a temporary copy of
                        // the file.
                        if (RegistrySettings.GetForceSignPDF())
                        {
                            Logger.Log("Using old method of signing with sbbridge.dll...", Logger.Verbosity.DEBUG);
                            // When SetPDFSecurity returns true, the open password is read again
                            // because the security settings may have changed.
                            if (Signer.SetPDFSecurity(Document))
                            {
                                openPass = Common.DocSecurity.OpenPass;
                            }

                            var tmpFile = Util.GetTempFile_ToSign(false, true, null, "pdf");

                            if (Document.CanUsePathFile())
                            {
                                // A document opened from this temporary file (a Web API task's) is already the copy.
                                if (!string.Equals(Document.Path, tmpFile, StringComparison.OrdinalIgnoreCase))
                                    Util.CopyFile(Document.Path, tmpFile, true);
                            }
                            else
                            {
                                // Documents that can't use their path file are saved into the
                                // temporary file instead of copied.
                                Document.Save(tmpFile, GetSaveOptions(Document, true));
                            }

                            if (Common.DocSecurity != null)
                            {
                                // NOT Adding encryption - it was added already
                                Common.DocSecurity.Mode = eMode.Keep;
                            }
                            // Only the first certificate of the storage is passed. Any non-zero
                            // return counts as GeneralError.
                            long sEvent = Common.Signer.SignPDF_DLL(tmpFile, openPass, this.activeSignature.CertStorage.get_Certificates(0), this.activeSignature, this.GetTempFile(false), null);
                            if (sEvent != 0)
                            {
                                resultCode = SignerErrorCode.GeneralError;
                            }
                        }
                        else
                        {
                            // Default path signs the in-memory document directly.
                            resultCode = Common.Signer.SignPDF_SBB(Document, true, openPass, this.activeSignature, GetSaveOptions(Document, true));
                        }
                    }
                    catch(Exception exc)
                    {
                        // The exception is logged and the result marked as GeneralError so the
                        // finally block reports a failure. It is then rethrown, which faults the
                        // Task returned to the caller.
                        Logger.Log($"Signing process failed with exception: {exc}",Logger.Verbosity.DEBUG);
                        resultCode = SignerErrorCode.GeneralError;
                        throw;
                    }
                    finally
                    {
                        // Runs on success, on failure and after an exception alike, passing the
                        // outcome, the error text and Callback to HandleSignResult.
                        HandleSignResult(
                        new SignOperation
                        {
                            ResultCode = resultCode,
                            OverrideText = Signer.GetErrorText(),
                            ResultType = resultCode == SignerErrorCode.OK ?
                            MessageBoxIcon.Information : MessageBoxIcon.Stop,
                            signingParams = SigningParams,
                            signatureProps = this.activeSignature,
                        }, Callback);
                        // Cleared so the next request starts from a new SignatureProperties
                        // object.
                        this.activeSignature = null;
                    }
                }

            }
        }
        #endregion
    }
}
