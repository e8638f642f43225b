/*
 * Runs one PDF signing request from start to handoff. It picks a signing profile, either the one
 * requested by id or the default, and checks it against restrictions or lets the user choose. It
 * then fills the form's shared signatureProperties from that profile, from a certificate storage
 * the caller passed in, or from the certificate dialog. Next it settles the timestamp credentials
 * and seeds the first-signature attributes for a batch in CFSO mode. Finally it either hands off
 * to PerformSignDocument or signs directly through a native HSM or the Signer. Lookup failures and
 * cancellations are reported through callback with a WebAPIDetailedResult code.
 */
using QuameLor;
using QuameLor.Core;
using QuameLor.Core.CertDlg;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.SigningProfiles;
using SBCustomCertStorage;
using SBX509;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DocumentSigning
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Method which is invoked when the user wants to sign a document.
        /// </summary>
        public async Task SignAsync(DocumentSigningParams signingParams, TElMemoryCertStorage certStorage, PDFDocument document, Action<SignPDFAsyncResult> callback)
        {
            // The context bundles the params, owner and callback. Its ReportSignResult and
            // OnWorkerCompleted are passed on as delegates later, so results from the error
            // details or from the HSM worker reach the same callback.
            SignContext context = new SignContext();
            context.SigningParams = signingParams;
            context.Owner = this;
            context.Callback = callback;
            Logger.Log(Translations.SigningStarted, Logger.Verbosity.Full);
            TElX509Certificate selectedCertificate = null;
            bool isWebApiSigning = false;

            // A null result selects the interactive branches below. When it is present, its
            // certificate filter narrows the dialog and its timestamp flags override the profile's
            // settings.
            WebAPISigningData webApiData = this.GetWebAPISigningData(false);
            // The dialog is built on every call, even when it is never shown, because the profile
            // branch also relies on its BuildChainForLocalCertificate and chainStorage.
            this.certDialog = new CertDlg(signingParams?.CertDlgOptions, webApiData?.CertificateFilter);

            // The log info persists across calls and is created only once. A web API run may later
            // replace it with webApiData.SigLogInfo.
            if (this.signatureLogInfo == null)
            {
                this.signatureLogInfo = new WSSignatureLogInfo();
            }

            SigningProfile profile = null;
            // dr starts as Cancel so that, when no profile check runs (certificates passed in, or
            // no profile found), control falls to the non-profile branch further down.
            DialogResult dr = DialogResult.Cancel;
            if (!string.IsNullOrEmpty(signingParams?.RequestedSigningProfileId))
            {
                profile = SigningProfilesManager.GetSigningProfileWithID(signingParams.RequestedSigningProfileId, true, false);
                if (profile == null)
                {
                    // SigningProfile requested, but not found
                    DialogResult res = Util.InvokeMessageBox(this, string.Format(UiMessages.Error_RequestedSigningProfileNotFound, signingParams.RequestedSigningProfileId), UiMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // An unknown requested profile ends the request with
                    // ERROR_WEBAPI_CERT_NOT_FOUND after the error box is shown.
                    callback?.Invoke(new SignPDFAsyncResult(WebAPIDetailedResult.ERROR_WEBAPI_CERT_NOT_FOUND, false));
                    return;
                }
            }
            else
            {
                // Default profile
                profile = SigningProfilesManager.GetDefaultSigningProfile(false);
            }
            // Outside web API runs, this returns without invoking callback whenever
            // firstModeButThereAreCerts reports true.
            if (webApiData == null && this.firstModeButThereAreCerts())
            {
                return;
            }
            // Profile checks run only when the caller supplied no certificates and a profile was
            // found.
            if ((certStorage == null || certStorage.Count == 0) && profile != null)
            {
                SigningProfileRestrictions profileRestrictions = new SigningProfileRestrictions();
                if (webApiData != null)
                {
                    // Web API runs disallow timestamping profiles before the check. A Retry result
                    // for an Adobe trusted profile while that flag is still false is reported as
                    // ERROR_INVALID_DATA with the true flag.
                    profileRestrictions.TimestampingProfileAllowed = false;
                    dr = await profileRestrictions.CheckSigningProfile(profile, SignatureType.A, this);
                    if (dr == DialogResult.Retry && profile.Type == SigningProfile.SigningProfileType.AdobeTrustedProfile && !profileRestrictions.TimestampingProfileAllowed)
                    {
                        Logger.Log(Translations.ClientIgnoresTrustedSigningProfile, Logger.Verbosity.Full);
                        callback?.Invoke(new SignPDFAsyncResult(WebAPIDetailedResult.ERROR_INVALID_DATA, true));
                        return;
                    }
                    else
                    {
                        // In every other web API outcome, the signature log info is taken from the
                        // request data.
                        this.signatureLogInfo = webApiData.SigLogInfo;
                    }
                }
                else
                {
                    profileRestrictions.TimestampingProfileAllowed = true;
                    // When no id was requested, the user picks a profile in a dialog, and the
                    // dialog's choice replaces the default profile found above.
                    if (string.IsNullOrWhiteSpace(signingParams?.RequestedSigningProfileId))
                    {
                        // no signing profile requested -> show a dialog
                        ProfileDialogResult dialogResult = await AskUserForSigningProfile(this, null, profile, profileRestrictions, SignatureType.A, SigningDialogType.DialogType.Signature);
                        dr = dialogResult.Result;
                        profile = dialogResult.SelectedProfile;
                    }
                    else
                    {
                        dr = await profileRestrictions.CheckSigningProfile(profile, SignatureType.A, this);
                    }
                }
                // Accepting an Adobe trusted profile stores it as a backup and ends the method
                // here, without signing and without invoking callback.
                if (dr == DialogResult.OK && profile.Type == SigningProfile.SigningProfileType.AdobeTrustedProfile)
                {
                    Logger.Log(Translations.CreatingSigningProfileBackupForProfile + profile.Alias + Translations.ItWillBeUsedInsteadOfSystemCertStorageSettings, Logger.Verbosity.Full);
                    bool res = this.SetSigningProfileToBeUsedAsBackup(profile, true);

                    Logger.Log(Translations.IgnoringBackupCertStorage, Logger.Verbosity.Full);
                    return;
                }
                else
                {
                    // Any other result discards the restrictions. Only dr carries the outcome
                    // forward.
                    profileRestrictions = null;
                }
            }
            // A null value means nothing was passed. That decides both the fallback to profile
            // values and whether the dialog fields stay editable.
            string passedReason = this.getPassedReason();
            string passedLocality = this.getPassedLocality();

            // The properties object is reused and reset if it exists. Each exit path below that
            // clears it causes a fresh one to be built on the next call.
            if (this.signatureProperties == null)
            {
                this.signatureProperties = new SignatureProperties();
            }
            else
            {
                this.signatureProperties.Reset();
            }
            // OK means a profile was accepted, so the certificate, chain and settings all come
            // from that profile.
            if (dr == DialogResult.OK)
            {
                selectedCertificate = profile.Certificate;
                // The prompt repeats until the private key is present. Retry re-checks the same
                // certificate object, while Cancel clears the properties and reports ERROR_OTHER.
                while (!selectedCertificate.PrivateKeyExists)
                {
                    DialogResult res = Util.ShowMessage(this, string.Format(UiMessages.Error_CannotSign_MissingPrivateKey, profile.Alias, selectedCertificate.SubjectName.CommonName), UiMessages.Warning, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, false);
                    if (res == DialogResult.Cancel)
                    {
                        Logger.Log(Translations.UserCanceled, Logger.Verbosity.Full);
                        this.signatureProperties = null;
                        callback?.Invoke(new SignPDFAsyncResult(WebAPIDetailedResult.ERROR_OTHER, false));
                        return;
                    }
                }

                // The chain is built for the profile's certificate, and the dialog's chainStorage
                // becomes the signing storage.
                this.certDialog.BuildChainForLocalCertificate(selectedCertificate);
                this.signatureProperties.CertStorage = this.certDialog.chainStorage; // fill the chain
                if (webApiData != null)
                {
                    // Because && binds tighter than ||, a required timestamp always wins. Example:
                    // Required false, profile AddTimeStamp true, Allowed false gives false, while
                    // Required true gives true whatever the rest.
                    this.signatureProperties.AddTimestamp = webApiData.TimeStampRequired || profile.AddTimeStamp && webApiData.TimeStampAllowed;
                }
                else
                {
                    this.signatureProperties.AddTimestamp = profile.AddTimeStamp;
                    if (profile.AddTimeStamp)
                    {
                        // The profile's TSA URL and credentials are used only when the URL is
                        // non-blank. Otherwise TSAURL stays as the reset left it.
                        if (!string.IsNullOrWhiteSpace(profile.TSA?.Url))
                        {
                            // Signing profile to be used defines a specific TSA
                            Logger.Log(Translations.UsingTimestampingProfileFromSigningProfile, Logger.Verbosity.Full);
                            this.signatureProperties.TSAURL = profile.TSA.Url;
                            this.signatureProperties.TSAUsername = profile.TSA.User;
                            this.signatureProperties.TSAPassword = profile.TSA.Password;
                        }
                    }
                }

                // Passed values win whenever they are non-null, so even an empty passed reason
                // replaces the profile's reason.
                this.signatureProperties.Reason = passedReason ?? profile.Reason;
                this.signatureProperties.Locality = passedLocality ?? profile.Location;
                this.signatureProperties.SigType = QuameLor.Core.SignLog.SignatureType.A;

                if (webApiData != null)
                {
                    // In web API runs, the choice of path depends only on whether the data is
                    // WebAPIVisualData. Profile visualization settings are not copied.
                    isWebApiSigning = webApiData is WebAPIVisualData;
                }
                else
                {
                    // Without web API data, the profile's Visualize flag selects the path, and its
                    // image, header and text settings are copied.
                    isWebApiSigning = profile.Visualize;
                    if (profile.Visualize)
                    {
                        this.signatureProperties.UseImage = profile.UseImage;
                        if (profile.UseImage)
                        {
                            // There are three cases: an existing file is used as the image, an
                            // empty path only logs that no image is set, and a path that cannot be
                            // found only logs the missing file. In the last two, ImagePath keeps
                            // its reset value.
                            if (profile.SignatureImageFileExists())
                            {
                                this.signatureProperties.ImagePath = profile.SignatureImageFilePath;
                                this.signatureProperties.ImageOrigin = VisualSignatureImageOrigin.CopiedFromSigningProfile;
                            }
                            else if (string.IsNullOrWhiteSpace(profile.SignatureImageFilePath))
                            {
                                Logger.Log(Translations.UserProfileOrBTCertSelectedContainsNoVisualizationImage, Logger.Verbosity.Full);
                            }
                            else
                            {
                                Logger.Log(Translations.VisualizationImageFromUserProfile + profile.SignatureImageFilePath + Translations.CannotBeFound, Logger.Verbosity.Full);
                            }
                        }
                        this.signatureProperties.UseHeaderText = profile.UseHeader;
                        if (profile.UseHeader)
                        {
                            // Header and text have their date-time templates expanded now, at
                            // signing time, rather than being stored raw.
                            this.signatureProperties.HeaderText = Util.ProcessVisualisationDateTimeTemplates(profile.Header);
                        }
                        this.signatureProperties.UseText = profile.UseText;
                        if (profile.UseText)
                        {
                            this.signatureProperties.Text = Util.ProcessVisualisationDateTimeTemplates(profile.Text);
                        }
                    }
                }

                // Profiles whose certificate comes from SBT get Bluetooth certificate info holding
                // just the alias.
                if (profile.UsesCertFromSBT())
                {
                    this.signatureProperties.BluetoothCertInfo = new QuameLor.Core.Bluetooth.Model.BTCertificateInfo { Alias = profile.Certificate.GetSBTAlias(false) };
                }
                // The following lines only log the chosen settings and change nothing.
                Logger.Log(string.Format(Translations.SelectedSigningProfile, profile), Logger.Verbosity.Full);
                Logger.Log(Translations.SigningCertificateParameters + selectedCertificate.SubjectName.CommonName + Translations.SigningCertificateIssuedBy + selectedCertificate.IssuerName.CommonName + Translations.AVDS + selectedCertificate.ValidTo.ToShortDateString() + Translations.AV + Util.StringValueOrNullStr(selectedCertificate.GetCryptoProviderName()), Logger.Verbosity.Full);
                Logger.Log(string.Format(Translations.EmbedTimestamp, this.signatureProperties.AddTimestamp, Util.StringOrEmpty(this.signatureProperties.TSAURL)), Logger.Verbosity.Full);
                Logger.Log(string.Format(Translations.SetSignatureType, this.signatureProperties.SigType), Logger.Verbosity.Full);
                Logger.Log(string.Format(Translations.SetVisualSignature, profile.Visualize, profile.Visualize ? Translations.WithVisualImage + profile.SignatureImageFilePath + Translations.CloseBracket : string.Empty), Logger.Verbosity.Full);
                Logger.Log(Translations.SetReason + (this.signatureProperties.Reason == null ? Translations.NoneChosen : (Translations.SAV + this.signatureProperties.Reason + Translations.SAV)), Logger.Verbosity.Full);
                Logger.Log(Translations.SetLocation + Util.StringValueOrNullStr(this.signatureProperties.Locality), Logger.Verbosity.Full);
            }
            else
            {
                // A caller-supplied storage provides both the signing certificate (its first
                // entry) and the chain. Timestamp, reason and locality are set only for web API
                // runs and otherwise keep their reset values.
                if (certStorage != null && certStorage.Count > 0)
                {
                    selectedCertificate = certStorage.Certificates[0];
                    this.signatureProperties.CertStorage = certStorage;
                    if (webApiData != null)
                    {
                        // This is equivalent to TimeStampRequired || TimeStampAllowed.
                        if (webApiData.TimeStampRequired)
                        {
                            this.signatureProperties.AddTimestamp = true;
                        }
                        else
                        {
                            this.signatureProperties.AddTimestamp = webApiData.TimeStampAllowed;
                        }
                        // A null passed value becomes an empty string here rather than falling
                        // back to anything.
                        this.signatureProperties.Reason = Util.StringOrEmpty(passedReason);
                        this.signatureProperties.Locality = Util.StringOrEmpty(passedLocality);
                    }
                }
                else
                {
                    // With neither a profile nor supplied certificates, the user chooses
                    // everything in the certificate dialog.
                    if (webApiData != null)
                    {
                        this.signatureLogInfo = webApiData.SigLogInfo;
                        this.certDialog.Options.SetTimeStampCheckBox(this.enableTimeStampCheckboxReset());
                    }
                    // Passed values are shown but locked. When none was passed, the field is
                    // editable and the locality starts empty.
                    this.certDialog.Options.ReasonCombo.Enabled = passedReason == null; // do not allow modifying the passed reason and location information
                    this.certDialog.Options.ReasonCombo.PresetText = passedReason;
                    this.certDialog.Options.Locality.Enabled = passedLocality == null;
                    this.certDialog.Options.Locality.Text = Util.StringOrEmpty(passedLocality);

                    // Cancelling the dialog clears the properties and reports ERROR_OTHER.
                    if (this.certDialog.ShowDialog(this) == DialogResult.Cancel)
                    {
                        Logger.Log(Translations.UserCanceled, Logger.Verbosity.Full);
                        this.signatureProperties = null;
                        callback?.Invoke(new SignPDFAsyncResult(WebAPIDetailedResult.ERROR_OTHER, false));
                        return;
                    }
                    selectedCertificate = this.certDialog.selectedCert;
                    this.signatureProperties.AddTimestamp = this.certDialog.UseTimeStamp;
                    this.signatureProperties.Reason = this.certDialog.Reason;
                    this.signatureProperties.Locality = this.certDialog.Locality;
                    this.signatureProperties.BluetoothCertInfo = this.certDialog.BluetoothCertInfo;
                    bool usesVisualization = this.certDialog.UseVisualization;
                    // The dialog's visualization choice decides between the visual handoff and
                    // direct signing below.
                    isWebApiSigning = usesVisualization;
                    if (this.certDialog.UseVisualization)
                    {
                        this.signatureProperties.ImagePath = this.certDialog.VisualSignatureImage;
                        this.signatureProperties.ImageOrigin = VisualSignatureImageOrigin.DirectFromCertDlg;
                    }
                    else
                    {
                        // Without visualization, the image path is explicitly emptied.
                        this.signatureProperties.ImagePath = string.Empty;
                    }
                    this.signatureProperties.CertStorage = this.certDialog.chainStorage;
                }
                // Both non-profile branches set the signature type to A, matching the profile
                // branch.
                this.signatureProperties.SigType = QuameLor.Core.SignLog.SignatureType.A;
            }
            // TSA credentials
            if (webApiData == null && dr == DialogResult.OK && profile.AddTimeStamp && !string.IsNullOrWhiteSpace(profile.TSA?.Url))
            {
                // The profile's own TSA URL and credentials are kept.
            }
            else if (Common.UserData != null && Common.UserData.FFAuth != null)
            {
                // When user data holds FFAuth, a fixed user name with an empty password replaces
                // the TSA credentials. TSAURL is left unchanged.
                this.signatureProperties.TSAUsername = "LTDocs_FirstFoundAuth";
                this.signatureProperties.TSAPassword = string.Empty;
            }
            else
            {
                // Otherwise the default TSA credentials apply, and they are null when no default
                // TSA exists.
                this.signatureProperties.TSAUsername = Common.DefaultTSA?.User;
                this.signatureProperties.TSAPassword = Common.DefaultTSA?.Password;
            }
            // Contact is always cleared to an empty string.
            this.signatureProperties.Contact = "";

            // Batch data is fetched separately from the signing data. In CFSO mode, the
            // first-signature attributes are created only while they are still null, so only the
            // first signing of a batch records its chain, reason, locality and timestamp settings.
            WebAPIData webAPIData_bat = this.GetWebAPIData(true);
            if (webAPIData_bat is WebAPIBatchData)
            {
                WebAPIBatchData webAPIBatchData = webAPIData_bat as WebAPIBatchData;
                if (webAPIBatchData.ConfirmationMode == eBatchConfirmationMode.CFSO && webAPIBatchData.CFSOFirstSignatureAttributes == null)
                {
                    // Create the CFSO First Signature Attributes
                    webAPIBatchData.CFSOFirstSignatureAttributes = new WebAPICFSOFirstSignatureAttributes();
                    webAPIBatchData.CFSOFirstSignatureAttributes.SetSigningCertificateChain(this.signatureProperties.CertStorage);
                    webAPIBatchData.CFSOFirstSignatureAttributes.SetReason(this.signatureProperties.Reason);
                    webAPIBatchData.CFSOFirstSignatureAttributes.SetLocality(this.signatureProperties.Locality);
                    webAPIBatchData.CFSOFirstSignatureAttributes.SetTimestampParams(new WebAPITimestampParams(this.signatureProperties.TSAURL, this.signatureProperties.TSAUsername, this.signatureProperties.TSAPassword, false, this.signatureProperties.AddTimestamp));
                }
            }

            // The visual path defers the actual signing to PerformSignDocument, and
            // signatureProperties is not cleared on this path.
            if (isWebApiSigning)
            {
                // The error details are created only once, and only for externally invoked runs
                // with params, and they report through context.ReportSignResult.
                if (this.lastError == null && signingParams != null)
                {
                    if (Common.WasInvokedExternally())
                    {
                        this.lastError = new ErrorDetails(context.ReportSignResult);
                    }
                }
                if (signingParams != null)
                {
                    // For an external invocation with no current document, the form is shown and
                    // the visualization image is prepared from the passed document before signing.
                    if (Common.WasInvokedExternally() && CurrentDocument == null)
                    {
                        this.isClosing = false;
                        this.Show();
                        PathValidator.SetCompactMode(PathValidator.CompactMode.IO);
                        this.GetSignVisualizationImage(document, string.Empty, false, ActiveRibbon.RIBBON_HIDE_ALL, false);
                    }
                }
                this.PerformSignDocument();
            }
            else
            {
                // This is the direct, non-visual signing path.
                SharedAreaOptions.Enabled = false;
                // The open password comes from the document security settings, or is empty when
                // there are none.
                string OpenPass = Common.DocSecurity == null ? string.Empty : Common.DocSecurity.OpenPass;
                this.Cursor = Cursors.WaitCursor;
                this.signatureLogInfo.StartSigning();
                this.StartHTTPListenerForBluetooth();
                // The HSM path signs through a worker, and completion is delivered to
                // context.OnWorkerCompleted. signatureProperties is not cleared here.
                if (selectedCertificate.IsFromNativeHSM())
                {
                    this.SignPDFUsingNativeHSM(document.Path, signingParams, this.signatureProperties, null, new RunWorkerCompletedEventHandler(context.OnWorkerCompleted));
                }
                else
                {
                    // The result starts as success and changes only on a DLL failure or an
                    // exception.
                    SignerErrorCode result = SignerErrorCode.SIGN_SUCCESS;
                    try
                    {
                        // The forced legacy path signs a temporary copy of the document rather
                        // than the document itself.
                        if (RegistrySettings.GetForceSignPDF())
                        {
                            Logger.Log(Translations.LegacySignDLL, Logger.Verbosity.Full);
                            // A true result means the security settings were applied, so the open
                            // password is re-read from them.
                            if (Signer.SetPDFSecurity(document))
                            {
                                OpenPass = Common.DocSecurity.OpenPass;
                            }
                            string newPath = Util.GetTempFile_ToSign(false, true, null, ".pdf");
                            // The file is copied when the document's path can be used; otherwise
                            // the in-memory document is saved to the temporary path.
                            if (document.CanUsePathFile())
                            {
                                Util.CopyFile(document.Path, newPath, true);
                            }
                            else
                            {
                                document.Save(newPath, this.GetSaveOptions(document, true));
                            }
                            if (Common.DocSecurity != null)
                            {
                                // The security mode is set to DoNotChange before the DLL call.
                                Common.DocSecurity.Mode = DocumentSecurity.eMode.DoNotChange;
                            }
                            // Any nonzero return is mapped to ERROR_SIGN_DLL_NOT_FOUND, whatever
                            // the actual code was.
                            int signResult = Common.Signer.SignPDF_DLL(newPath, OpenPass, this.signatureProperties.CertStorage.Certificates[0], this.signatureProperties, null);
                            if (signResult != 0)
                            {
                                result = SignerErrorCode.ERROR_SIGN_DLL_NOT_FOUND;
                            }
                        }
                        else
                        {
                            result = Common.Signer.SignPDF_SBB(document, true, OpenPass, this.signatureProperties, this.GetSaveOptions(document, true));
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged, the error code is set and the exception is
                        // rethrown. The finally block runs first, so callback receives the error
                        // report before the exception propagates.
                        Logger.Log(string.Format(Translations.Exception_signing_the_file, ex), Logger.Verbosity.Full);
                        result = SignerErrorCode.ERROR_SIGN_DLL_NOT_FOUND;
                        throw;
                    }
                    finally
                    {
                        // The result is reported for both success and failure. The text comes from
                        // Signer.GetErrorText, and the icon is Information only on SIGN_SUCCESS.
                        SignOperationResult signOperationResult = new SignOperationResult { ResultCode = result, ResultText = Signer.GetErrorText(), ResultType = result == SignerErrorCode.SIGN_SUCCESS ? MessageBoxIcon.Information : MessageBoxIcon.Error, SigningParams = signingParams, SignatureProperties = this.signatureProperties };
                        this.SignPDFCompleted(signOperationResult, callback);
                        // The properties are cleared after reporting, so the next call builds a
                        // new object.
                        this.signatureProperties = null;
                    }
                }
            }
        }
    }
}
