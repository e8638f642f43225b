/*
 * Signs an Office document, choosing the certificate from one of three sources: a certificate
 * passed in the request, a signing profile, or the certificate dialog. It fills a
 * SignatureProperties with the reason, locality, timestamp flag and TSA credentials. A profile
 * must pass checks on certificate resolution, the web API certificate filter, validity, revocation
 * and HSM role. A failed check sets Retry, which leads to the manual certificate dialog. Batch web
 * API requests in confirm-after-first mode record the first signature's settings. Native HSM
 * certificates are signed on a background worker whose completion goes through
 * SignCallbackContext; all others are signed inline and handed to ProcessSignResult.
 */
using System;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.SignatureFields;

namespace DocumentSigning
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Being async void, callers cannot await this method. The callback is the only way results
        /// come back. Some early exits, such as a missing requested profile, return without
        /// invoking it.
        /// </summary>
        private async void OnSignDoc(System.Action<QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult> callback, QuameLor.Core.DocumentSigningParams signingParams)
        {
            // The context carries the form and the callback to the background worker's completion
            // handler. Only the native HSM branch near the end uses it.
            var callbackContext = new SignCallbackContext();
            callbackContext.Form = this;
            callbackContext.OnCompleted = callback;

            QuameLor.Core.Logger.Log("OnSignDoc()", QuameLor.Core.Logger.Verbosity.Verbose);

            // The dialogue should be configured to display appropriate stuff for the case when input file starts with http.
            var certDlgOptions = signingParams.CertDlgOptions;
            // If no dialog options came with the request, the method creates sign-configuration
            // options and writes them back into signingParams, so later readers see the same
            // object.
            if (certDlgOptions == null)
                certDlgOptions = (signingParams.CertDlgOptions = new QuameLor.Core.CertDlg.CertDlgOptions(QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration.Sign));

            if (!PathValidator.IsHttpPath(signingParams.InputFile))
            {
                (certDlgOptions.ReasonCombo).Enabled = false;
                (certDlgOptions.Locality).Enabled = false;
            }

            // The result may be null. Every later use either null-checks it or uses ?., and a null
            // value means the profile's own timestamp and TSA settings apply.
            QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISigningData signingData = GetWebAPISigningData(false);

            certDialog = new QuameLor.Core.CertDlg(certDlgOptions, signingData?.CertificateFilter);

            SBX509.TElX509Certificate certificate = null;
            var signatureProperties = new QuameLor.Core.SignatureProperties();

            QuameLor.Core.SigningProfiles.SigningProfile signingProfile = null;
            // This starts as Cancel, so it stays Cancel when no profile is found or a certificate
            // was requested. Either way, the later OK-only checks are skipped.
            DialogResult dialogResult = DialogResult.Cancel;

            if (!string.IsNullOrEmpty(signingParams?.RequestedSigningProfileId))
            {
                //Request to use a specific signing profile, overriding user choice.
                var requestedProfile = QuameLor.Core.SigningProfiles.SigningProfilesManager.GetSigningProfileWithID(signingParams.RequestedSigningProfileId, true, false);
                signingProfile = requestedProfile;
                // An unknown requested profile shows an error and stops. It does not fall back to
                // the default profile.
                if (signingProfile == null)
                {
                    DialogResult messageResult = QuameLor.Core.Util.InvokeMessageBox(this, string.Format(UiMessages.Error_RequestedSigningProfileNotFound, signingParams.RequestedSigningProfileId), UiMessages.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                QuameLor.Core.SigningProfiles.SigningProfile defaultProfile = QuameLor.Core.SigningProfiles.SigningProfilesManager.GetDefaultSigningProfile(false);
                signingProfile = defaultProfile;
            }

            // If a certificate was requested directly, this block is skipped and dialogResult
            // stays Cancel, which sends the flow to the requested-certificate branch further down.
            if (signingParams.RequestedCertificate == null && signingProfile != null)
            {
                //We don't have a directly requested certificate. Therefore, let's ask the user for the certificate.
                bool profileRequired = IsSigningProfileRequired(signingData);

                if (profileRequired)
                {
                    QuameLor.Core.Logger.Log("Will not show CertDlg allowing to change signing configuration because signing profile is required by API.", QuameLor.Core.Logger.Verbosity.Verbose);
                    // When the API requires a profile, the current profile is accepted as is,
                    // without any selection dialog or restriction check.
                    dialogResult = DialogResult.OK;
                }
                else
                {
                    // Only limit the set of displayed profiles to the use cases they support.
                    var restrictions = new QuameLor.Core.SigningProfiles.SigningProfileRestrictions()
                    {
                        TimestampingProfileAllowed = false,
                        TimestampingProfileNotAllowedReason = UiMessages.TimestampingProfileNotAllowedReason_Office
                    };

                    // This only runs when no profile ID was requested, so the user may pick any
                    // profile the restrictions allow. The selected profile replaces the default.
                    if (string.IsNullOrWhiteSpace(signingParams?.RequestedSigningProfileId))
                    {
                        //User is choosing the profile right there. Otherwise, we've already got our profile.
                        ProfileDialogResult selectResult = await ShowSigningProfileDialog(this, null, signingProfile, restrictions, QuameLor.Core.SignatureType.NewSignature, SigningDialogType.DialogType.Signature);
                        dialogResult = selectResult.Result;
                        QuameLor.Core.SigningProfiles.SigningProfile selectedProfile = selectResult.SelectedProfile;
                        signingProfile = selectedProfile;
                    }
                    else
                    {
                        // A requested profile is not offered for change. It is only checked
                        // against the restrictions, which disallow timestamping profiles here.
                        dialogResult = await restrictions.CheckSigningProfile(signingProfile, QuameLor.Core.SignatureType.NewSignature, this);
                    }
                }
            }

            // Retry is used below as the "not OK" marker for each failed check. Since the later
            // branches test only for OK, a Retry ends up in the certificate dialog path.
            if (dialogResult == DialogResult.OK)
            {
                // If the profile's certificate cannot be resolved, the profile is dropped and the
                // user picks a certificate manually.
                if (signingProfile.ResolveCertificate(true, this) == null)
                { dialogResult = DialogResult.Retry; }
                else if (signingData != null && signingData.CertificateFilter != null)
                {
                    //Need to make sure that the certificate of the profile matches the restrictions imposed by Web API
                    if (!(signingData.CertificateFilter.EvaluateCertificate(signingProfile.Certificate)))
                    {
                        // A Public filter uses the public wording; any other filter type uses the
                        // qualified wording.
                        string certTypeDescription = signingData.CertificateFilter.CertificateType == QuameLor.Core.CertDlg.CertDlgOptions.CertificateType.Public
                            ? QuameLor.Core.Properties.Resources.CertFilter_Public_Plural
                            : QuameLor.Core.Properties.Resources.CertFilter_Qualified_Plural;

                        var filterMessageResult = QuameLor.Core.Util.ShowMessage(this,
                            string.Format(QuameLor.Core.Properties.Resources.Warning_ProfileCertDoesntMatchWebAPICertFilter, certTypeDescription),
                            UiMessages.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, false);

                        dialogResult = DialogResult.Retry;
                    }
                }
            }


            if (dialogResult == DialogResult.OK)
            {
                // A true return means a validity warning was shown, so the profile is dropped.
                if (signingProfile.DisplayWarningIfCertificateNotValid(this))
                { dialogResult = DialogResult.Retry; }
                else if (signingProfile.Certificate.IsRevokedPseudoAsync(this))
                {
                    var revokedMessageResult = QuameLor.Core.Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Warning_CertificateRevoked_Sign,
                        QuameLor.Core.Util.CreateMsgBoxTitle(UiMessages.Warning), MessageBoxButtons.OK, MessageBoxIcon.Warning, false);

                    dialogResult = DialogResult.Retry;
                }
                else if (signingProfile.UsesCertFromNativeHSM() || signingProfile.UsesCertFromEToken())
                {
                    // Certificates from a native HSM or eToken need logged-in user data that
                    // reports remote signing as available. Missing user data fails the same way as
                    // a missing role.
                    if (QuameLor.Core.Common.UserData == null || !(QuameLor.Core.Common.UserData.HasRemoteSigningAvailable()))
                    {
                        QuameLor.Core.Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_ProfileWithHSMCertificateButRoleMissing,
                            QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, false);

                        dialogResult = DialogResult.Retry;
                    }
                }
            }

            // Overrides, when not null, take precedence over the profile's reason and location
            // through the ?? operator below.
            string reasonOverride = GetReasonOverride();
            string localityOverride = GetLocalityOverride();
            bool profileTSAApplied = false;
            if (dialogResult == DialogResult.OK && signingProfile != null)
            {
                certificate = signingProfile.Certificate;
                // The chain is built from the profile certificate, and the dialog's chain storage
                // becomes the signature's certificate storage.
                certDialog.BuildChainForLocalCertificate(certificate);
                signatureProperties.CertStorage = certDialog.chainStorage;

                signatureProperties.Reason = reasonOverride ?? signingProfile.Reason;
                signatureProperties.Locality = localityOverride ?? signingProfile.Location;

                if (signingData != null)
                    signatureProperties.AddTimestamp = signingData.TimeStampRequired || (signingData.TimeStampAllowed && signingProfile.AddTimeStamp);
                else
                {
                    signatureProperties.AddTimestamp = signingProfile.AddTimeStamp;
                    // A profile's own TSA is used only without web API data, with a non-empty URL,
                    // and when custom TSAs are allowed. The flag stops the default credentials
                    // below from replacing these.
                    if (!string.IsNullOrEmpty(signingProfile.TSA?.Url) && QuameLor.Core.SigningProfiles.SigningProfilesManager.CustomTSAAllowed)
                    {
                        signatureProperties.TSAURL = signingProfile.TSA.Url;
                        signatureProperties.TSAUsername = signingProfile.TSA.User;
                        signatureProperties.TSAPassword = signingProfile.TSA.Password;
                        profileTSAApplied = true;
                    }
                }


                QuameLor.Core.Logger.Log(string.Format("Using certificate of signing profile '{0}'.", signingProfile), QuameLor.Core.Logger.Verbosity.Verbose);
            }
            else
            {
                // A directly requested certificate skips every dialog. Without signing data, the
                // timestamp, reason and locality keep the defaults of a new SignatureProperties.
                if (signingParams.RequestedCertificate != null)
                {
                    certificate = signingParams.RequestedCertificate;
                    certDialog.BuildChainForLocalCertificate(certificate);

                    if (signingData != null)
                    {
                        if (signingData.TimeStampRequired)
                            signatureProperties.AddTimestamp = true;
                        else
                            signatureProperties.AddTimestamp = signingData.TimeStampAllowed;
                        // Unlike the profile path, a null override becomes an empty string here
                        // instead of falling back to a profile value.
                        signatureProperties.Reason = QuameLor.Core.Util.StringOrEmpty(reasonOverride);
                        signatureProperties.Locality = QuameLor.Core.Util.StringOrEmpty(localityOverride);
                    }
                }
                else
                {
                    if (signingData != null)
                    {
                        // signatureLogInfo is only reassigned here. In the other branches it keeps
                        // its earlier value, and StartSigning is called on it further down.
                        signatureLogInfo = signingData.SigLogInfo;
                        certDialog.Options.SetTimeStampCheckBox(GetTimeStampCheckBoxState());
                    }

                    // This is the fallback for no profile, a failed profile check, or a non-OK
                    // profile dialog. Cancelling reports UserCancelled to the callback, unlike the
                    // profile-not-found exit.
                    if (certDialog.ShowDialog(this) != DialogResult.OK)
                    {
                        QuameLor.Core.Logger.Log("In CertDlg: User pressed cancel -> stop right here.", QuameLor.Core.Logger.Verbosity.Verbose);
                        callback?.Invoke(QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.UserCancelled);
                        return;
                    }

                    certificate = certDialog.selectedCert;
                    signatureProperties.AddTimestamp = certDialog.UseTimeStamp;
                    signatureProperties.Reason = certDialog.Reason;
                    signatureProperties.Locality = certDialog.Locality;
                    signatureProperties.BluetoothCertInfo = certDialog.BluetoothCertInfo;
                }
                // This runs for both the requested-certificate and the dialog paths, so each gets
                // the chain storage built by the dialog.
                signatureProperties.CertStorage = certDialog.chainStorage;
            }

            // These TSA credentials apply only when the signing profile above did not supply its
            // own TSA.
            if (!profileTSAApplied && QuameLor.Core.Common.UserData != null && QuameLor.Core.Common.UserData.FFAuth != null)
            {
                // With FFAuth present, the username comes from a message string and the password
                // is empty. Only the credentials are set here; the TSA URL is left unchanged.
                signatureProperties.TSAUsername = MessageStrings.Get(7736);
                signatureProperties.TSAPassword = string.Empty;
            }
            else if (!profileTSAApplied)
            {
                // Otherwise the default TSA credentials are used, and both become null when no
                // default TSA exists.
                signatureProperties.TSAUsername = QuameLor.Core.Common.DefaultTSA?.User;
                signatureProperties.TSAPassword = QuameLor.Core.Common.DefaultTSA?.Password;
            }

            QuameLor.Core.Logger.Log("Certificate: " + certificate.SubjectName.CommonName + " issued by " + certificate.IssuerName.CommonName
                + " expires " + certificate.ValidTo.ToShortDateString(), QuameLor.Core.Logger.Verbosity.Verbose);

            QuameLor.Core.Logger.Log(string.Format("Add time stamp: {0}", signatureProperties.AddTimestamp), QuameLor.Core.Logger.Verbosity.Verbose);
            QuameLor.Core.Logger.Log("Reason: " + (signatureProperties.Reason == null ? "null" : ("\"" + signatureProperties.Reason + "\"")), QuameLor.Core.Logger.Verbosity.Verbose);
            QuameLor.Core.Logger.Log("Locality: " + QuameLor.Core.Util.StringOrEmpty(signatureProperties.Locality), QuameLor.Core.Logger.Verbosity.Verbose);

            QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData webApiData = GetWebAPIData(true);
            // Only batch requests in confirm-after-first-signature mode are touched here. Other
            // web API data passes through unchanged.
            if (webApiData is QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData batchData)
            {
                if (batchData.ConfirmationMode == QuameLor.Core.CustomUrlScheme.WebAPI.eBatchConfirmationMode.ConfirmAfterFirstSignature)
                {
                    // The attributes are recorded only once, on the first signature of the batch.
                    // Later signatures keep the values that are already stored.
                    if (batchData.CFSOFirstSignatureAttributes == null)
                    {
                        batchData.CFSOFirstSignatureAttributes = new QuameLor.Core.CustomUrlScheme.WebAPI.WebAPICFSOFirstSignatureAttributes();
                        batchData.CFSOFirstSignatureAttributes.SetSigningCertificateChain(signatureProperties.CertStorage);
                        batchData.CFSOFirstSignatureAttributes.SetReason(signatureProperties.Reason);
                        batchData.CFSOFirstSignatureAttributes.SetLocality(signatureProperties.Locality);
                        // The TSA URL is null here unless a profile TSA was applied above.
                        batchData.CFSOFirstSignatureAttributes.SetTimestampParams(new QuameLor.Core.CustomUrlScheme.WebAPI.WebAPITimestampParams(signatureProperties.TSAURL, signatureProperties.TSAUsername, signatureProperties.TSAPassword, false, signatureProperties.AddTimestamp));
                    }

                    // Marks the batch as confirmed after this signature, so later documents in the
                    // batch can reuse the recorded attributes.
                    if (!batchData.SigningConfirmed)
                    {
                        batchData.SetSigningConfirmed(true);
                    }
                }
            }

            QuameLor.Core.Logger.Log("Started off-thread signing.", QuameLor.Core.Logger.Verbosity.Verbose);
            // The wait cursor is set before signing. Whatever handles the result is left to
            // restore it.
            this.Cursor = Cursors.WaitCursor;

            signatureLogInfo.StartSigning();
            // Native HSM certificates sign on a background worker, and completion is routed
            // through callbackContext to the original callback. All other certificates sign
            // synchronously on the calling thread.
            if (certificate.IsFromNativeHSM())
            {
                StartBackgroundSigning(
                    signingParams.InputFile,
                    signingParams,
                    signatureProperties,
                    null,
                    new System.ComponentModel.RunWorkerCompletedEventHandler(callbackContext.OnSigningCompleted)
        );
            }
            else
            {
                SignOperationResult signResult = new SignOperationResult();
                // The finally block builds and processes a result even if SignOfficeDocument
                // throws. In that case SignedData is null and the exception continues after
                // ProcessSignResult returns.
                try
                {
                    signResult.SignedData = QuameLor.Core.Common.Signer.SignOfficeDocument(signingParams.InputFile, certificate, signatureProperties, out signResult.StatusCode);
                }
                finally
                {
                    QuameLor.Core.Logger.Log("Result of file signing operation: PKCS#7 signature has data=" + (signResult.SignedData == null ? "False" : "True") + ", status code=" + signResult.StatusCode, QuameLor.Core.Logger.Verbosity.Verbose);

                    signResult.Params = signingParams;
                    signResult.SignatureProps = signatureProperties;
                    // A requested timestamp is kept only when the status code is 200. For example,
                    // status 0 turns AddTimestamp to false in the reported properties.
                    if (signatureProperties.AddTimestamp) signResult.SignatureProps.AddTimestamp = signResult.StatusCode == 200;


                    if (signResult.SignedData == null)
                    {
                        // Without signed data, error 36 from the signer maps to the
                        // license-unavailable code; any other error maps to the generic error.
                        if (QuameLor.Core.Signer.GetError() == 36)
                            signResult.ResultCode = QuameLor.Core.SignerErrorCode.UNKNOWN_ERROR_CODE_LICENSE_UNAVAILABLE;
                        else
                            signResult.ResultCode = QuameLor.Core.SignerErrorCode.UNKNOWN_ERROR_CODE_GENERIC_ERROR;
                    }
                    else
                        signResult.ResultCode = QuameLor.Core.SignerErrorCode.SIGNING_SUCCEEDED;

                    ProcessSignResult(signResult, callback);
                }
            }
        }

        /// <summary>
        /// This async void wrapper lets event-style callers start the profile check without
        /// awaiting it. Exceptions are not returned to the caller.
        /// </summary>
        private async void EnsureSigningProfileAvailable()
        {
            await EnsureSigningProfileAsync(true);
        }
    }
}
