/*
 * Signs one document by choosing a certificate and filling a SignatureProperties object, then
 * either signing at once or handing the work to a background worker. A signing profile is chosen
 * first, from a requested id or the default. It is then checked for certificate resolution, the
 * web API certificate filter, validity, revocation and the remote-signing role. Any failed check
 * turns tspSigProfileCheckDlgResult into Retry, which sends control to the requested certificate
 * or to the certificate dialog. The form fields certificateDialog and signatureLog carry state
 * into the later steps. Every outcome, success included, is reported through errorHandler or
 * through FinishSigning.
 */
#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;


namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Declared async void, so the caller gets no task and learns the outcome only through
        /// errorHandler. The method may also return after the first awaited profile dialog, before
        /// signing has run.
        /// </summary>
        public async void SignDocument(DocumentSigningParams parameters, Action<WebAPIDetailedResult> errorHandler)
        {
            Logger.Log($"SignDocument() start", Logger.Verbosity.FileAndEventLog);
            // Paired with the Unindent in the outer finally, so the log indent is restored on the
            // early returns as well.
            Logger.Indent();

            try
            {
                // With no caller options, the dialog opens in plain certificate-choosing mode.
                if (parameters.CertDlgOptions == null)
                {
                    parameters.CertDlgOptions = new CertDlg.CertDlgOptions(CertDlg.CertDlgOptions.DialogConfiguration.ChooseCert);
                }

                // For any input that IsPdfFile rejects, the reason and locality controls on the
                // dialog options are turned off.
                if (!AppSettings.IsPdfFile(parameters.InputFile))
                {
                    parameters.CertDlgOptions.ReasonCombo.Enabled = false;
                    parameters.CertDlgOptions.Locality.Enabled = false;
                }

                // May be null. Every later use goes through ?. or a null check, and null selects
                // the non-web-API branches for timestamp and TSA settings.
                var webAPIParams = GetSigningData(false);

                // A new dialog is created on each call and stored in the form field, even when no
                // dialog will be shown. The profile path also reads chainStorage from it after
                // BuildChainForLocalCertificate.
                certificateDialog = new CertDlg(parameters.CertDlgOptions, webAPIParams?.CertificateFilter);

                SBX509.TElX509Certificate certToUse = null;
                var signingArgs = new SignatureProperties();

                SigningProfile selectedSigningProfile = null;
                // Starts as Cancel, so signing falls back to the requested certificate or the
                // dialog unless a profile check sets it to OK.
                DialogResult tspSigProfileCheckDlgResult = DialogResult.Cancel;

                if (!string.IsNullOrEmpty(parameters?.RequestedSigningProfileId))
                {
                    // An id that matches no profile ends the call with a message box and
                    // CertificateNotFound. No certificate dialog is offered.
                    selectedSigningProfile = SigningProfilesManager.GetSigningProfileWithID(parameters.RequestedSigningProfileId, true, true);
                    if (selectedSigningProfile == null)
                    {
                        Util.InvokeMessageBox(this, string.Format(ErrorMessages2.Error_RequestedSigningProfileNotFound, parameters.RequestedSigningProfileId), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        errorHandler?.Invoke(WebAPIDetailedResult.CertificateNotFound);
                        return;
                    }
                }
                else
                {
                    // May return null, in which case the profile block below is skipped.
                    selectedSigningProfile = SigningProfilesManager.GetDefaultSigningProfile(true);
                }

                // Profiles are used only when the caller did not pass a certificate. A requested
                // certificate leaves the result at Cancel and is used as is.
                if (parameters.RequestedCertificate == null && selectedSigningProfile != null)
                {
                    // A successful batch login accepts the profile directly, without the
                    // timestamping-profile restriction or the selection dialog.
                    if (DoBatchUserLogin(webAPIParams))
                    {
                        Logger.Log($"User logged in successfully", Logger.Verbosity.FileAndEventLog);
                        tspSigProfileCheckDlgResult = DialogResult.OK;
                    }
                    else
                    {
                        // These restrictions forbid timestamping profiles and give the
                        // Office-specific reason text.
                        var restrictions = new SigningProfileRestrictions() { TimestampingProfileAllowed = false, TimestampingProfileNotAllowedReason = ErrorMessages2.TimestampingProfileNotAllowedReason_Office };

                        // This test uses IsNullOrWhiteSpace, while the lookup above used
                        // IsNullOrEmpty. A whitespace-only id is therefore looked up above but
                        // then goes to the selection dialog here.
                        if (!string.IsNullOrWhiteSpace(parameters?.RequestedSigningProfileId))
                        {
                            tspSigProfileCheckDlgResult = await restrictions.CheckSigningProfile(selectedSigningProfile, SignatureType.Signature, this, false, null);
                        }
                        else
                        {
                            // The dialog may replace the selected profile, so both the result and
                            // the profile are taken from its return value.
                            var profileSelection = await ShowSigningProfileSelectionDlgIfNeeded(this, null, selectedSigningProfile, restrictions, SignatureType.Signature, SigningProfileDialog.DialogType.Signature);
                            tspSigProfileCheckDlgResult = profileSelection.Result;
                            selectedSigningProfile = profileSelection.SelectedProfile;
                        }
                    }
                }

                if (tspSigProfileCheckDlgResult == DialogResult.OK)
                {
                    // The lambda answers true for every check error passed to it. Only a null
                    // result, meaning no certificate could be resolved, forces Retry.
                    if (selectedSigningProfile.ResolveCertificate((checkError, context) => true, this) == null)
                    {
                        tspSigProfileCheckDlgResult = DialogResult.Retry;
                    }
                    else if (webAPIParams?.CertificateFilter != null)
                    {
                        // If the profile's certificate fails the web API filter, the warning names
                        // the required kind in plural form, public or qualified, and falls back to
                        // choosing another certificate.
                        if (!webAPIParams.CertificateFilter.EvaluateCertificate(selectedSigningProfile.Certificate))
                        {
                            var certType = webAPIParams.CertificateFilter.CertificateType == CertDlg.CertDlgOptions.CertificateType.Public ?
                                Resources.CertFilter_Public_Plural :
                                Resources.CertFilter_Qualified_Plural;

                            //message box (pop up) to inform the user, that signing profile's certificate does not match the certificate filter
                            var dialogResult = Util.ShowMessage(this, string.Format(Resources.Warning_ProfileCertDoesntMatchWebAPICertFilter_OtherCert, certType),
                                ErrorMessages2.Warning,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                            // Retry skips the validity checks below and leads to the certificate
                            // dialog, because no certificate was requested on this path.
                            tspSigProfileCheckDlgResult = DialogResult.Retry;
                        }
                    }
                }

                if (tspSigProfileCheckDlgResult == DialogResult.OK)
                {
                    SigningProfile.CertValidity validity = default;
                    // A true return means a validity warning was shown. With canChooseOtherProfile
                    // false, the user cannot switch profiles here, so the code falls back to
                    // another certificate.
                    if (selectedSigningProfile.DisplayWarningIfCertificateNotValid(this, canChooseOtherProfile: false, out validity))
                    {
                        tspSigProfileCheckDlgResult = DialogResult.Retry;
                    }
                    else if (selectedSigningProfile.Certificate.IsRevokedPseudoAsync(this))
                    {
                        var dialogResult = Util.ShowMessage(this, Resources.Warning_CertificateRevoked_Sign_OtherCert,
                            Util.CreateMsgBoxTitle(ErrorMessages2.Warning),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);

                        // A revoked certificate also falls back to choosing another certificate.
                        tspSigProfileCheckDlgResult = DialogResult.Retry;
                    }
                    else if (selectedSigningProfile.UsesCertFromNativeHSM() || selectedSigningProfile.UsesCertFromEToken())
                    {
                        //also check, whether user has remote signing role
                        if (Common.UserData == null || !Common.UserData.RemoteSigningAvailable)
                        {
                            // Shown when no user data is loaded or remote signing is unavailable.
                            // A profile whose certificate is on a native HSM or eToken needs the
                            // remote-signing role.
                            var dialogResult = Util.ShowMessage(this, Resources.Error_ProfileWithHSMCertificateButRoleMissing_OtherCert,
                                Resources.Warning,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                            tspSigProfileCheckDlgResult = DialogResult.Retry;
                        }
                    }
                }

                // Both values are read on every path. In the profile path a null value falls back
                // to the profile's own Reason and Location.
                string reason = GetReason();
                string locality = GetLocality();

                if (tspSigProfileCheckDlgResult == DialogResult.OK && selectedSigningProfile != null)
                {
                    certToUse = selectedSigningProfile.Certificate;
                    // Builds the chain into certificateDialog.chainStorage without showing the
                    // dialog.
                    certificateDialog.BuildChainForLocalCertificate(certToUse);

                    signingArgs.CertStorage = certificateDialog.chainStorage;
                    signingArgs.Reason = reason ?? selectedSigningProfile.Reason;
                    signingArgs.Locality = locality ?? selectedSigningProfile.Location;

                    if (webAPIParams != null)
                    {
                        // A required timestamp always wins. Otherwise the profile decides only if
                        // timestamps are allowed. Example: Required false, Allowed true, profile
                        // AddTimeStamp false gives false.
                        signingArgs.AddTimestamp = webAPIParams.TimeStampRequired || (webAPIParams.TimeStampAllowed && selectedSigningProfile.AddTimeStamp);
                    }
                    else
                    {
                        signingArgs.AddTimestamp = selectedSigningProfile.AddTimeStamp;

                        // The profile's own TSA is used only without web API data and only when
                        // custom TSAs are allowed. Otherwise TSAURL stays unset here.
                        if (!string.IsNullOrEmpty(selectedSigningProfile.TSA?.Url))
                        {
                            if (SigningProfilesManager.CustomTSAAllowed)
                            {
                                signingArgs.TSAURL = selectedSigningProfile.TSA.Url;
                                signingArgs.TSAUsername = selectedSigningProfile.TSA.User;
                                signingArgs.TSAPassword = selectedSigningProfile.TSA.Password;
                            }
                        }
                    }

                    Logger.Log($"Using signing certificate '{selectedSigningProfile}'", Logger.Verbosity.FileAndEventLog);
                }
                else
                {
                    // Covers a requested certificate and every profile failure or cancel. A
                    // requested certificate wins over the dialog.
                    if (parameters.RequestedCertificate != null)
                    {
                        certToUse = parameters.RequestedCertificate;
                        certificateDialog.BuildChainForLocalCertificate(certToUse);
                        if (webAPIParams != null)
                        {
                            // This comes down to Required or Allowed. Without web API data,
                            // AddTimestamp, reason and locality are left at their defaults.
                            if (webAPIParams.TimeStampRequired) signingArgs.AddTimestamp = true;
                            else signingArgs.AddTimestamp = webAPIParams.TimeStampAllowed;

                            signingArgs.Reason = Util.StringOrEmpty(reason);
                            signingArgs.Locality = Util.StringOrEmpty(locality);
                        }
                    }
                    else
                    {
                        if (webAPIParams != null)
                        {
                            // Replaces the form's signature log with the web API one, which is the
                            // one StartSigning uses below.
                            this.signatureLog = webAPIParams.SigLogInfo;

                            certificateDialog.Options.SetTimeStampCheckBox(IsTimeStampOffered());
                            if (IsCertificateSubstitutionRequested(webAPIParams))
                            {
                                certificateDialog.DisableControlsForCertificateSubstitution();
                            }
                        }

                        // Cancelling the dialog ends the call with CertDialogCanceled. The outer
                        // finally still closes the log indent.
                        if (certificateDialog.ShowDialog(this) != DialogResult.OK)
                        {
                            Logger.Log("Cancelled (cert dlg) 1", Logger.Verbosity.FileAndEventLog);
                            errorHandler?.Invoke(WebAPIDetailedResult.CertDialogCanceled);
                            return;
                        }
                        {
                            // Certificate, timestamp choice, reason, locality and Bluetooth info
                            // all come from the user's choices in the dialog.
                            certToUse = certificateDialog.selectedCert;

                            signingArgs.AddTimestamp = certificateDialog.UseTimeStamp;
                            signingArgs.Reason = certificateDialog.Reason;
                            signingArgs.Locality = certificateDialog.Locality;
                            signingArgs.BluetoothCertInfo = certificateDialog.BluetoothCertInfo;
                        }
                    }

                    // Set on both fallback paths. For a requested certificate the chain was built
                    // above, and for the dialog path it is read from the dialog.
                    signingArgs.CertStorage = certificateDialog.chainStorage;
                }

                // This runs after every branch. A TSA URL set from the profile above keeps its own
                // user name and password.
                if (tspSigProfileCheckDlgResult == DialogResult.OK && selectedSigningProfile != null && webAPIParams == null && !string.IsNullOrEmpty(selectedSigningProfile.TSA?.Url) && SigningProfilesManager.CustomTSAAllowed)
                {
                    // the profile's TSA credentials stay as set above
                }
                else if (Common.UserData?.FFAuth != null)
                {
                    // With FFAuth present, the user name is a fixed literal and the password is
                    // empty. The TSA URL itself is not changed here.
                    signingArgs.TSAUsername = "user";
                    signingArgs.TSAPassword = string.Empty;
                }
                else
                {
                    signingArgs.TSAUsername = Common.DefaultTSA?.User; //null user and password is possible
                    signingArgs.TSAPassword = Common.DefaultTSA?.Password;
                }

                // Every path that reaches this line has set certToUse, from the profile, the
                // request or the dialog.
                Logger.Log($"cert: CN={certToUse.SubjectName.CommonName}, issuer={certToUse.IssuerName.CommonName}, valid to = {certToUse.ValidTo.ToShortDateString()}", Logger.Verbosity.FileAndEventLog);
                Logger.Log($"AddTimestamp {signingArgs.AddTimestamp}", Logger.Verbosity.FileAndEventLog);
                Logger.Log($"Reason {(signingArgs.Reason == null ? "(null)" : "'" + signingArgs.Reason + "'")}", Logger.Verbosity.FileAndEventLog);
                Logger.Log($"Locality {Util.StringOrEmpty(signingArgs.Locality)}", Logger.Verbosity.FileAndEventLog);

                // Only batch web API data is handled. Any other result, or none, skips this block.
                if (GetWebAPIData(true) is WebAPIBatchData batchData)
                {
                    if (batchData.IsWaitingForSubstituteCertificate())
                    {
                        Logger.Log($"verification mode - propagating chain of substitution certificate", Logger.Verbosity.FileAndEventLog);
                        // In substitution mode, the chain chosen here is passed back to the batch
                        // data before signing.
                        batchData.SetSubstituteCertificateChain(signingArgs.CertStorage);
                    }
                    if (batchData.ConfirmationMode == eBatchConfirmationMode.None)
                    {
                        //Create the signature attributes that will be used later in the signing process
                        if (batchData.CFSOFirstSignatureAttributes == null)
                        {
                            batchData.CFSOFirstSignatureAttributes = new WebAPICFSOFirstSignatureAttributes();
                            batchData.CFSOFirstSignatureAttributes.SetSigningCertificateChain(signingArgs.CertStorage);
                            batchData.CFSOFirstSignatureAttributes.SetReason(signingArgs.Reason);
                            batchData.CFSOFirstSignatureAttributes.SetLocality(signingArgs.Locality);
                            batchData.CFSOFirstSignatureAttributes.SetTimestampParams(new WebAPITimestampParams(signingArgs.TSAURL, signingArgs.TSAUsername, signingArgs.TSAPassword, false, signingArgs.AddTimestamp));
                        }
                        if (!batchData.SigningConfirmed)
                        {
                            // Marks the batch as confirmed. With confirmation mode None, no
                            // separate confirmation step sets this.
                            batchData.SetSigningConfirmed(true);
                        }
                    }
                }

                Logger.Log($"signing file...", Logger.Verbosity.FileAndEventLog);

                Cursor = Cursors.WaitCursor;

                // Uses signatureLog, which may have just been replaced by the web API log above.
                signatureLog.StartSigning();

                //if we sign with HSM the signing file operation is done in background to avoid UI hang for dozens of seconds (HSM can be pretty slow somticmes)
                if(certToUse.IsFromNativeHSM())
                {
                    // The outcome arrives only in the completion handler, which reads e.Result as
                    // an integer status.
                    SignFileInBackground(parameters.InputFile, parameters, signingArgs,
                        null,
                        new RunWorkerCompletedEventHandler(
                            (object sender, RunWorkerCompletedEventArgs e) =>
                            {
                                switch ((int)e.Result)
                                {
                                    case 200:
                                        // Status 200 runs the success handler and reports OK.
                                        successHandler();
                                        Logger.Log("Sign and log events finished", Logger.Verbosity.FileAndEventLog);
                                        errorHandler?.Invoke(WebAPIDetailedResult.OK);
                                        break;
                                    // A cancelled event log still counts as a signed document and
                                    // reports OK, but successHandler is not called.
                                    case 123005: // logEvents cancelled
                                        Logger.Log("Sign and log events finished - log events cancelled", Logger.Verbosity.FileAndEventLog);
                                        errorHandler?.Invoke(WebAPIDetailedResult.OK);
                                        break;
                                    default:
                                        // Any other status runs failHandler and reports
                                        // FailedToSignDocument.
                                        failHandler();
                                        Logger.Log("Sign and log events failed", Logger.Verbosity.FileAndEventLog);
                                        errorHandler?.Invoke(WebAPIDetailedResult.FailedToSignDocument);
                                        break;
                                }
                            })
                            );
                }
                else
                {
                    var result = new SignOperation();
                    try
                    {
                        try
                        {
                            // StatusCode is written through the out argument, so it keeps whatever
                            // value the signer set even when this call throws.
                            result.DocumentResult = Common.Signer.SignOfficeDocument(parameters.InputFile, certToUse, signingArgs, out result.StatusCode);
                            Logger.Log($"Signing file successful, result = {result.StatusCode}", Logger.Verbosity.FileAndEventLog);
                            result.ResultCode = SignerErrorCode.OK;
                        }
                        catch (Exception ex)
                        {
                            Logger.Log($"SBDocSigner.SignFile() exception {ex.Message}, result = {result.StatusCode}", Logger.Verbosity.FileAndEventLog);

                            // Signer error 36 is reported as Cancelled with no details. Every
                            // other exception becomes GeneralError carrying the exception message.
                            if (QuameLor.Core.Signer.GetError() == 36)
                            {
                                result.ResultCode = SignerErrorCode.Cancelled;
                            }
                            else
                            {
                                result.ResultCode = SignerErrorCode.GeneralError;
                                result.ResultDetails = ex.Message;
                            }
                        }
                    }
                    finally
                    {
                        // Runs whether signing succeeded or failed, so FinishSigning is called
                        // once for each synchronous attempt.
                        result.Parameters = parameters;
                        result.SignatureProperties = signingArgs;
                        if (signingArgs.AddTimestamp)
                        {
                            // A requested timestamp is recorded as added only when the status code
                            // is 200. For example, a status of 0 after an exception records false.
                            // A timestamp that was never requested stays false.
                            result.SignatureProperties.AddTimestamp = result.StatusCode == 200;
                        }
                        FinishSigning(result, errorHandler);
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the early returns for a missing profile or a
                // cancelled dialog.
                Logger.Unindent();
                Logger.Log($"SignDocument() end", Logger.Verbosity.FileAndEventLog);
            }
        }
    }
}
#pragma warning restore 1591
