/*
 * Builds and starts a visible PDF signature for the signing form. It first settles the signing
 * certificate: it reuses the chain already on activeSignature, or takes it from a web API request,
 * the default signing profile or the certificate dialog. It then works out the signature rectangle
 * and page and fills in the image, text, timestamp and reason settings on activeSignature. Finally
 * it hands off to native HSM signing or to the asynchronous PDF signer. Both signers report back
 * through callbacks. Most early exits report through OnSignFinished or CancelSigning, and the
 * shared fields activeSignature, signatureLog, areaSearchPage and ActiveFilePath carry state
 * between these steps and later calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using pdftron.PDF;
using SBCustomCertStorage;
using SBX509;
using QuameLor;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.HSM;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;
using static QuameLor.Core.Signer;
using SignatureType = QuameLor.Core.SignatureType;

namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Runs as async void, so the caller does not wait and no result is returned. The outcome
        /// reaches the form only through OnSignFinished, OnSigningCompleted or CancelSigning. The
        /// try block covers the whole body, so an exception thrown after an awaited profile check
        /// is caught below instead of escaping the void method.
        /// </summary>
        private async void SignWithVisualSignature(DocumentSigningParams signingParams, VisualSignatureParams visualParams)
        {
            SigningProfile profile = null;
            DialogResult profileDialogResult = DialogResult.Cancel;
            TElX509Certificate certificate = null;
            // resultCode is not reassigned anywhere in this method, so the fallback report after
            // an exception always carries -1.
            int resultCode = -1;
            Exception signingException = null;
            // keepOpen becomes true only once the certificate dialog has been shown. It later
            // decides whether reason and locality go into the batch first-signature attributes.
            bool keepOpen = false;
            // Set when a missing requested certificate may be substituted and immediate profile
            // signing is off. It forces the profile confirmation dialog even for a web API
            // request.
            bool confirmProfile = false;

            try
            {
                Logger.Log(StringTable.GetString2(396397), Logger.Verbosity.Verbose);

                Rect signatureRect = null;
                Page bm = null;
                WebAPIBatchData webAPIBatchData = null;
                SigningProfileRestrictions restrictions = null;
                Rectangle visualRect;

                ResetChecklistIndicators(true);
                Cursor = Cursors.Default;

                // A non-null result switches on all the web API branches below. With null, the
                // code takes the interactive path only.
                WebAPISigningData webApiData = GetWebApiSigningData(false);

                // A new certificate is chosen only when no non-empty chain is stored yet.
                // Otherwise the else branch reuses the first certificate of the stored chain.
                if (activeSignature == null || activeSignature.CertStorage == null ||
                    activeSignature.CertStorage.Count == 0)
                {
                    if (activeSignature == null)
                    {
                        Logger.Log(StringTable.GetString2(396472), Logger.Verbosity.Verbose);
                        // Gives the following steps an object to write certificate, image and text
                        // settings into.
                        activeSignature = new SignatureProperties();
                    }

                    // A WebAPIVisualData request gets the visual web API layout of the dialog.
                    // Every other case, including no request, gets the default layout.
                    QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration dialogConfiguration =
                        webApiData is WebAPIVisualData
                            ? QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration.PDFVisualWebAPI
                            : QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration.Default;

                    // Null when there is no web API request, so the dialog then shows certificates
                    // without a filter.
                    var certificateFilter =
                        webApiData?.CertificateFilter;

                    var certDialog =
                        new CertDlg(
                            dialogConfiguration, certificateFilter);

                    if (webApiData != null)
                    {
                        // The as cast yields null when the request is not batch data. That is why
                        // the calls below use ?. on webAPIBatchData.
                        webAPIBatchData = GetWebApiData(batchInitialization: true) as WebAPIBatchData;

                        signatureLog = webApiData.SigLogInfo;

                        // Select signing certificate according to the subject name specified (if any)
                        if (!string.IsNullOrWhiteSpace(GetRequestedCertificateSubject()))
                        {
                            // Fetch and add the certificate
                            TElMemoryCertStorage requestedStorage = FindRequestedCertificate();

                            // Only the first certificate of the requested storage is used. A null
                            // or empty storage leaves certificate null and leads into the
                            // not-found handling.
                            if (requestedStorage != null)
                            {
                                if (requestedStorage.Count > 0)
                                {
                                    certificate = requestedStorage.get_Certificates(0);
                                }
                            }

                            if (certificate == null)
                            {
                                // The specified certificate has not been found.
                                bool substitute = false;

                                // See if substituting the certificate is allowed
                                if (IsCertificateSubstitutionAllowed())
                                {
                                    Logger.Log(StringTable.GetString2(123325), Logger.Verbosity.Verbose);
                                    // Display the Yes/No option
                                    substitute =
                                        webApiData.DisplayCertificateSubstitutionDialog(this) ==
                                        DialogResult.Yes;
                                    Logger.Log(StringTable.GetString2(123390) + (substitute ? StringTable.GetString2(123428) : StringTable.GetString2(123401)) + StringTable.GetString2(123449), Logger.Verbosity.Verbose);
                                }
                                else
                                {
                                    // The dialog result is ignored. substitute stays false, so
                                    // signing ends right after this message.
                                    DialogResult messageResult = Util.ShowMessage(this, ErrorMessages2.Error_WebAPI_CertificateNotFound, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                                }

                                if (!substitute)
                                {
                                    // Tells a batch to stop with CertDialogCanceled, then reports
                                    // result code 16 without a certificate, together with the
                                    // original signing parameters.
                                    webAPIBatchData?.RequestTermination(WebAPIDetailedResult.CertDialogCanceled);
                                    OnSignFinished(new SignResultData
                                    {
                                        ResultCode = 16,
                                        SigningCertificate = null,
                                        InParams = signingParams,
                                    });
                                    return;
                                }

                                // Marks the batch as waiting. After a certificate has been chosen,
                                // the chain is handed to the batch further down, where
                                // IsWaitingForSubstituteCertificate is checked.
                                webAPIBatchData?.SetWaitingForSubstituteCertificate(true);

                                // With immediate profile signing off, the user must confirm the
                                // profile even though this is a web API request.
                                confirmProfile = !RegistrySettings.ImmediateProfileSigning;
                            }

                            // The requested storage is stored even when it is null or a substitute
                            // is about to be chosen. The profile path or the dialog path below
                            // overwrites it in that case.
                            activeSignature.CertStorage = requestedStorage;
                        }
                    }

                    if (certificate == null)
                    {
                        // A null profile leaves profileDialogResult at Cancel, so the certificate
                        // dialog path below is taken instead.
                        profile = SigningProfilesManager.GetDefaultSigningProfile(false);

                        if (profile != null)
                        {
                            SigningProfileRestrictions profileRestrictions = new SigningProfileRestrictions();
                            // Timestamp-only profiles are not accepted for a visual signature. The
                            // silent check below turns such a profile into a recoverable error.
                            profileRestrictions.TimestampingProfileAllowed = false;
                            restrictions = profileRestrictions;

                            string emptyFieldTitle = null;

                            // A specific dialog title is built only when an empty signature field
                            // with a name is being signed.
                            if (!String.IsNullOrEmpty(visualParams?.EmptyFieldName))
                            {
                                emptyFieldTitle = string.Format(ErrorMessages2.SigningProfileConfirmation_Title_SignatureField, visualParams.EmptyFieldName);
                            }

                            // Interactive signing, or a forced confirmation, shows the profile
                            // dialog and may replace the profile with the user's choice. Web API
                            // signing otherwise checks the profile without asking.
                            if (webApiData == null || confirmProfile)
                            {
                                ProfileSelectionResult
                                    result = await ConfirmSigningProfileAsync(this,
                                        emptyFieldTitle,
                                        profile,
                                        restrictions,
                                        SignatureType.Signature,
                                        SigningProfileDialog.DialogType.Signature);
                                profileDialogResult = result.Result;
                                profile = result.SelectedProfile;
                            }
                            else
                            {
                                profileDialogResult = await restrictions.CheckSigningProfile(
                                    profile, SignatureType.Signature, this, false, null);

                                // Retry for a standalone timestamp profile, while such profiles
                                // are disallowed, ends signing with result code 1 marked as
                                // recoverable. The caller can then try again.
                                if (profileDialogResult == DialogResult.Retry &&
                                    profile.Type == SigningProfile.SigningProfileType.StandaloneTimeStamp &&
                                    !restrictions.TimestampingProfileAllowed)
                                {
                                    Logger.Log(StringTable.GetString2(396557), Logger.Verbosity.Verbose);
                                    OnSignFinished(new SignResultData
                                    {
                                        ResultCode = 1,
                                        SigningCertificate = null,
                                        InParams = signingParams,
                                        RecoverableError = true
                                    });
                                    return;
                                }
                            }

                            restrictions = null;
                        }
                    }

                    // These dialog options must be set before the dialog is shown further down,
                    // and the request's image choice is applied to activeSignature here.
                    if (webApiData != null)
                    {
                        if (webApiData is WebAPIVisualData)
                        {
                            WebAPIVisualData.eImageType imageType;

                            var imagePath = GetVisualImagePath(webApiData as WebAPIVisualData, out imageType, out string imageName);

                            // An image type of None hides the image preview and turns the image
                            // off for the signature, recording the web API as its source.
                            if (imageType == WebAPIVisualData.eImageType.None)
                            {
                                certDialog.Options.ShowVisualImagePreview = false;

                                Logger.Log(StringTable.GetString2(396773), Logger.Verbosity.Verbose);

                                activeSignature.UseImage = false;
                                activeSignature.ImageOrigin = VisualSignatureImageOrigin.WEBAPI;
                            }
                            else if (!string.IsNullOrWhiteSpace(imagePath))
                            {
                                // A request image is used only if the file exists, and the dialog
                                // then forbids changing it. A missing file leaves the earlier
                                // image settings untouched.
                                if (File.Exists(imagePath))
                                {
                                    activeSignature.ImagePath = imagePath;
                                    activeSignature.ImageOrigin = VisualSignatureImageOrigin.WEBAPI;
                                    certDialog.Options.AllowImageChange = false;
                                }
                            }
                        }

                        // Presets the timestamp checkbox from the request. When the certificate is
                        // already known and the dialog is never shown, that checkbox value is read
                        // as the timestamp choice.
                        certDialog.Options.SetTimeStampCheckBox(IsTimestampRequested());
                    }

                    // Both values are null when nothing is preset. A preset value overrides the
                    // profile value and locks the matching field in the certificate dialog.
                    string selectedProfileReason = GetPresetReason();
                    string selectedProfileLocation = GetPresetLocation();

                    // OK means a profile supplies the certificate and settings, so the certificate
                    // dialog is skipped.
                    if (profileDialogResult == DialogResult.OK)
                    {
                        certificate = profile.Certificate;

                        // Builds the chain for the profile certificate and stores it as the
                        // signature's certificate storage.
                        certDialog.BuildChainForLocalCertificate(certificate);
                        activeSignature.CertStorage = certDialog.chainStorage;

                        var profileImagePath =
                            ImagePathResolver.ResolveSignatureImagePath(profile
                                .SignatureImageFile, false);

                        if (webApiData != null)
                        {
                            // && binds tighter than ||. A required timestamp is always added.
                            // Otherwise a timestamp is added only if the profile wants one and the
                            // request allows it, for example Required false, profile true, Allowed
                            // false gives false.
                            activeSignature.AddTimestamp = webApiData.TimeStampRequired || profile.AddTimeStamp && webApiData.TimeStampAllowed;
                        }
                        else
                        {
                            activeSignature.AddTimestamp = profile.AddTimeStamp;

                            if (profile.AddTimeStamp)
                            {
                                // The profile's TSA credentials are copied only when its TSA URL
                                // is non-empty. Otherwise the TSA settings already on
                                // activeSignature stay.
                                if (!string.IsNullOrEmpty(profile.TSA?.Url))
                                {
                                    activeSignature.TSAURL = profile.TSA.Url;
                                    activeSignature.TSAUsername = profile.TSA.User;
                                    activeSignature.TSAPassword = profile.TSA.Password;
                                }
                            }
                        }

                        activeSignature.Reason = selectedProfileReason ?? profile.Reason;
                        activeSignature.Locality = selectedProfileLocation ?? profile.Location;
                        activeSignature.SigType = QuameLor.Core.SignLog.SignatureType.PAdES;
                        // The profile image fills in only when the image is enabled and no path
                        // was set earlier, for example by the web API request. The origin is then
                        // recorded as the signing profile.
                        if (activeSignature.UseImage)
                        {
                            if (string.IsNullOrEmpty(activeSignature.ImagePath))
                            {
                                activeSignature.ImagePath = profileImagePath;
                                activeSignature.ImageOrigin = VisualSignatureImageOrigin.SIGNING_PROFILE;
                            }
                        }

                        Logger.Log(string.Format(StringTable.GetString2(387870), profile), Logger.Verbosity.Verbose);

                        // Builds verbose log lines describing the profile-based choices: signer,
                        // issuer, expiry, crypto provider, timestamp, image, signature type,
                        // reason and locality.
                        string signerInfo =
                            StringTable.GetString2(387929) + certificate.SubjectName.CommonName +
                            StringTable.GetString2(387994) + certificate.IssuerName.CommonName + StringTable.GetString2(388017) +
                            certificate.ValidTo.ToShortDateString() + StringTable.GetString2(291382) + Util.StringValueOrNullStr(QuameLor.Core.ClassExtensions.TElX509CertificateExtension.GetCryptoProviderName(certificate));

                        string timestampInfo = string.Format(
                            StringTable.GetString2(391508), activeSignature.AddTimestamp,
                            Util.StringOrEmpty(activeSignature.TSAURL));

                        string imageInfo =
                            StringTable.GetString2(396824) + (activeSignature.UseImage
                                ? Util.StringOrEmpty(activeSignature.ImagePath)
                                : StringTable.GetString2(396843));

                        string sigTypeInfo = string.Format(
                            StringTable.GetString2(388075), activeSignature.SigType);

                        string reasonInfo =
                            StringTable.GetString2(134597) + (activeSignature.Reason == null
                                ? StringTable.GetString2(391555)
                                : StringTable.GetString2(3478) + activeSignature.Reason + StringTable.GetString2(3478));

                        string localityInfo =
                            StringTable.GetString2(388098) + Util.StringOrEmpty(activeSignature.Locality);

                        Logger.Log(signerInfo, Logger.Verbosity.Verbose);
                        Logger.Log(timestampInfo, Logger.Verbosity.Verbose);
                        Logger.Log(imageInfo, Logger.Verbosity.Verbose);
                        Logger.Log(sigTypeInfo, Logger.Verbosity.Verbose);
                        Logger.Log(reasonInfo, Logger.Verbosity.Verbose);
                        Logger.Log(localityInfo, Logger.Verbosity.Verbose);
                    }
                    else
                    {
                        if (webApiData != null)
                        {
                            signatureLog = webApiData.SigLogInfo;
                        }

                        // Certificate is still null here unless it came from the requested
                        // storage, so only then is the certificate dialog shown.
                        if (certificate == null)
                        {
                            // During substitution the dialog controls are disabled. Otherwise a
                            // preset reason or locality is shown and its field is locked, and a
                            // null preset leaves the field editable.
                            if (IsCertificateSubstitution(webApiData))
                            {
                                certDialog.DisableControlsForCertificateSubstitution();
                            }
                            else
                            {
                                certDialog.Options.ReasonCombo.Enabled = selectedProfileReason == null;
                                certDialog.Options.ReasonCombo.PresetText = selectedProfileReason;
                                certDialog.Options.Locality.Enabled = selectedProfileLocation == null;
                                certDialog.Options.Locality.Text = Util.StringOrEmpty(selectedProfileLocation);
                            }

                            certDialog.Options.AllowBluetoothCertificatesListing = false;

                            DialogResult certDialogResult = certDialog.ShowDialog(this);

                            keepOpen = true;

                            // Cancel while signing an empty field returns without calling
                            // CancelSigning, so this method then reports no result at all.
                            if (certDialogResult == DialogResult.Cancel)
                            {
                                if (visualParams == null || !visualParams.SigningEmptyField)
                                {
                                    CancelSigning();
                                }
                                return;
                            }

                            // Copies everything the user picked in the dialog onto
                            // activeSignature: certificate, chain, timestamp choice, reason and
                            // locality.
                            certificate = certDialog.selectedCert;
                            activeSignature.CertStorage = certDialog.chainStorage;
                            activeSignature.AddTimestamp = certDialog.UseTimeStamp;
                            activeSignature.Reason = certDialog.Reason;
                            activeSignature.Locality = certDialog.Locality;
                        }
                        else
                        {
                            // The certificate came from the requested storage, so the timestamp
                            // choice is the checkbox state preset from the request.
                            activeSignature.AddTimestamp = certDialog.Options.TimeStampCheckbox.Checked;

                            if (webApiData == null)
                            {
                                certDialog.BuildChainForLocalCertificate(certificate);
                                activeSignature.CertStorage = certDialog.chainStorage;
                            }

                            // StringOrEmpty stores an empty string rather than null when no reason
                            // or locality was preset.
                            activeSignature.Reason = Util.StringOrEmpty(selectedProfileReason);
                            activeSignature.Locality = Util.StringOrEmpty(selectedProfileLocation);
                        }

                        activeSignature.SigType = QuameLor.Core.SignLog.SignatureType.PAdES;
                    }

                    certDialog = null;
                }
                else
                {
                    // The outer condition guarantees the stored chain holds at least one
                    // certificate, so index 0 exists.
                    TElX509Certificate storedCertificate = activeSignature.CertStorage.get_Certificates(0);
                    certificate = storedCertificate;
                }

                // For an empty field, the rectangle comes from the existing field. The area tools
                // are hidden and bm and signatureRect stay null.
                if (visualParams != null && visualParams.SigningEmptyField)
                {
                    ShowVisualSignatureTools(false);

                    visualRect = visualParams.GetEmptyFieldRectangle();

                    activeSignature.SigningEmptyField = true;
                    activeSignature.EmptySignatureFieldName = visualParams.EmptyFieldName;

                    Logger.Log(
                        StringTable.GetString2(396864) + visualParams.EmptyFieldName + StringTable.GetString2(3478),
                        Logger.Verbosity.Verbose);
                }
                else
                {
                    activeSignature.SigningEmptyField = false;

                    if (visualParams != null)
                    {
                        // GetRectangleOnPage takes the page by ref and may replace it. The final
                        // bm is the page used for the coordinate conversion below.
                        bm = CurrentDocument.GetPage(visualParams.Page);
                        Rect fieldRect = visualParams.GetRectangleOnPage(ref bm);
                        signatureRect = fieldRect;
                    }
                    else
                    {
                        // Without visual parameters, the user-drawn area on areaSearchPage is
                        // used. A missing page cancels signing after an error message.
                        bm = CurrentDocument.GetPage(areaSearchPage);

                        if (bm == null)
                        {
                            Logger.Log(StringTable.GetString2(135858), Logger.Verbosity.Verbose);

                            DialogResult pageErrorResult = Util.ShowMessage(this, Resources.Error_CurrentPage, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);

                            CancelSigning();

                            return;
                        }

                        // A null rectangle here, meaning no area was drawn, is reported by the
                        // error branch below.
                        Rect selectedRect = GetSelectedAreaRect(bm, true, true, true);

                        signatureRect = selectedRect;
                    }

                    if (signatureRect != null)
                    {
                        // Converts the PDFNet rectangle into a System.Drawing rectangle relative
                        // to page bm. This is the form the signer and the HSM parameters use.
                        visualRect =
                            Util.PDFNetRectToSignPDFRect(signatureRect, bm);
                    }
                    else
                    {
                        Logger.Log(StringTable.GetString2(396941), Logger.Verbosity.Verbose);

                        DialogResult areaErrorResult = Util.ShowMessage(this, Resources.Error_CreatedArea, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);

                        CancelSigning();

                        return;
                    }
                }

                activeSignature.VisSignRect = visualRect;

                // The page is visualParams.Page when parameters are given, including the
                // empty-field case, and areaSearchPage otherwise.
                activeSignature.VisSignPage =
                    visualParams == null
                        ? areaSearchPage
                        : visualParams.Page;

                WebAPIData webApiRequest = GetWebApiData(true);

                if (webApiRequest is WebAPIBatchData)
                {
                    WebAPIBatchData batchData = webApiRequest as WebAPIBatchData;

                    // A batch waiting for a substitute now receives the chain chosen above.
                    if (batchData.IsWaitingForSubstituteCertificate())
                    {
                        Logger.Log(StringTable.GetString2(393908), Logger.Verbosity.Verbose);
                        batchData.SetSubstituteCertificateChain(activeSignature?.CertStorage);
                    }

                    // The null check means only the first signature of an unconfirmed batch
                    // records these attributes. Later calls find them already set and leave them
                    // unchanged.
                    if (batchData.ConfirmationMode ==
                        eBatchConfirmationMode.None &&
                        batchData.CFSOFirstSignatureAttributes == null)
                    {
                        batchData.CFSOFirstSignatureAttributes =
                            new WebAPICFSOFirstSignatureAttributes();

                        batchData.CFSOFirstSignatureAttributes.SetSigningCertificateChain(activeSignature.CertStorage);

                        // The size comes from the PDFNet rectangle when one exists. In the
                        // empty-field case signatureRect is null, so the size comes from
                        // visualRect instead. The position is derived from visualRect and
                        // areaSearchPage.
                        batchData.CFSOFirstSignatureAttributes.SetVisualParams(new WebAPIVisualParams
                        {
                            Placement = WebAPIVisualParams.ePlacement.Coords,
                            Position = GetWebApiPosition(visualRect, areaSearchPage),
                            Size = signatureRect != null ? new SizeD(signatureRect.Width(), signatureRect.Height()) : new SizeD(visualRect.Width, visualRect.Height),
                            Page = areaSearchPage,
                        });

                        // Reason and locality are passed on only when the user entered them in the
                        // certificate dialog.
                        if (keepOpen)
                        {
                            batchData.CFSOFirstSignatureAttributes.SetReason(activeSignature.Reason);
                            batchData.CFSOFirstSignatureAttributes.SetLocality(activeSignature.Locality);
                        }

                        batchData.CFSOFirstSignatureAttributes.SetTimestampParams(new WebAPITimestampParams(activeSignature.TSAURL, activeSignature.TSAUsername, activeSignature.TSAPassword,
                            false,
                            activeSignature.AddTimestamp));
                    }
                }

                activeSignature.UIContext = this;

                // This runs after the profile settings. A TSA URL other than the default one comes
                // from a profile and keeps the profile's user and password.
                if (activeSignature.HasOwnTSA)
                {
                }
                else if (Common.UserData != null && Common.UserData.FFAuth != null)
                {
                    // When the user data carries FFAuth, the TSA user name comes from the string
                    // table and the password is empty.
                    activeSignature.TSAUsername = StringTable.GetString2(9425);
                    activeSignature.TSAPassword = String.Empty;
                }
                else
                {
                    // Otherwise the default TSA's credentials are used. They become null when no
                    // default TSA is configured.
                    activeSignature.TSAUsername = Common.DefaultTSA?.User;
                    activeSignature.TSAPassword = Common.DefaultTSA?.Password;
                }

                // This special mode turns off both body and header text, even if they were enabled
                // above.
                if (Common.SpecMode == SpecialMode.CESInterface_Enabled)
                {
                    activeSignature.UseText = false;
                    activeSignature.UseHeaderText = false;
                }

                // The document's open password is passed to the PDF signer, and an empty string is
                // used when no document security is set.
                string open_pass = Common.DocSecurity == null ? String.Empty : Common.DocSecurity.OpenPass;

                Cursor = Cursors.WaitCursor;

                // No means the image is still undecided. Yes marks it as settled and skips every
                // later image check.
                DialogResult selectedSignatureImageDialogResult = DialogResult.No;

                if (visualParams != null)
                {
                    // Applied last, an existing image file from the visual parameters overrides
                    // any image chosen earlier. A missing file falls through to the checks below.
                    if (!string.IsNullOrWhiteSpace(visualParams.ImagePath))
                    {
                        if (File.Exists(visualParams.ImagePath))
                        {
                            Logger.Log(StringTable.GetString2(397000) + visualParams.ImagePath, Logger.Verbosity.Verbose);

                            activeSignature.ImagePath = visualParams.ImagePath;
                            activeSignature.ImageOrigin = VisualSignatureImageOrigin.VISUAL_SIGNATURE_PARAMS;

                            selectedSignatureImageDialogResult = DialogResult.Yes;
                        }
                    }
                }

                // A result of Yes from this check skips the fallback block below, so a profile
                // image is never replaced by the user's image; Cancel cancels signing.
                if (selectedSignatureImageDialogResult == DialogResult.No && activeSignature.ImageOrigin == VisualSignatureImageOrigin.SIGNING_PROFILE)
                {
                    // Lets the user confirm the profile image before it is used.
                    selectedSignatureImageDialogResult = Util.CheckUserDefinedImage(this, activeSignature.ImagePath, VisualSignatureImageOrigin.SIGNING_PROFILE);
                    if (selectedSignatureImageDialogResult == DialogResult.Cancel)
                    {
                        CancelSigning();
                        return;
                    }
                }

                // Fallback when the image is enabled but still undecided: the image from the user
                // settings is tried first.
                if (selectedSignatureImageDialogResult == DialogResult.No && activeSignature.UseImage)
                {
                    selectedSignatureImageDialogResult = Util.CheckUserDefinedImage(this, Common.UserData.SigImagePath, VisualSignatureImageOrigin.SETTINGS);
                    if (selectedSignatureImageDialogResult == DialogResult.Yes)
                    {
                        Logger.Log(StringTable.GetString2(397067) + Util.StringValueOrNullStr(Common.UserData.SigImagePath), Logger.Verbosity.Verbose);

                        activeSignature.ImagePath = Common.UserData.SigImagePath;

                        // An image origin of WEBAPI is kept even when the settings image replaces
                        // the path.
                        if (activeSignature.ImageOrigin != VisualSignatureImageOrigin.WEBAPI)
                        {
                            activeSignature.ImageOrigin = VisualSignatureImageOrigin.SETTINGS;
                        }
                    }
                    else if (selectedSignatureImageDialogResult == DialogResult.No)
                    {
                        Logger.Log(StringTable.GetString2(397122), Logger.Verbosity.Verbose);

                        // No means the settings image was declined. The last active file is reused
                        // if it still exists. Otherwise the default resource image is written back
                        // to ActiveFilePath, so the next signing reuses it.
                        if (!string.IsNullOrEmpty(ActiveFilePath) && File.Exists(ActiveFilePath))
                        {
                            activeSignature.ImagePath = ActiveFilePath;
                            Logger.Log(StringTable.GetString2(397163) + activeSignature.ImagePath, Logger.Verbosity.Verbose);
                        }
                        else
                        {
                            activeSignature.ImagePath = ActiveFilePath = Util.GetDefaultSignatureImageFileFromResources();
                        }

                        activeSignature.ImageOrigin = VisualSignatureImageOrigin.DEFAULT;
                    }
                    else if (selectedSignatureImageDialogResult == DialogResult.Cancel)
                    {
                        CancelSigning();
                        return;
                    }
                }

                // Decides whether the certificate-derived default text may fill an empty Text
                // further down.
                bool useDefaultText = true;
                WebAPIVisualTextData visualTextData = GetVisualTextData();

                if (webApiData is WebAPIVisualData)
                {
                    // Header and text are both shown when the request carries no text data. Text
                    // stays on whenever the header is shown. For example, ShowHeader true and
                    // ShowText false still gives UseText true with a string-table text and no
                    // default text.
                    activeSignature.UseHeaderText = visualTextData == null || visualTextData.ShowHeader;
                    activeSignature.HeaderText = visualTextData?.GetProcessedHeaderText();
                    activeSignature.UseText = visualTextData == null || visualTextData.ShowText || visualTextData.ShowHeader;

                    if (visualTextData == null)
                    {
                        activeSignature.Text = null;
                        useDefaultText = true;
                    }
                    else if (visualTextData.ShowText)
                    {
                        string textFromProfile = visualTextData.GetProcessedText();
                        activeSignature.Text = textFromProfile;
                        useDefaultText = string.IsNullOrEmpty(textFromProfile);
                    }
                    else
                    {
                        activeSignature.Text = StringTable.GetString2(3475);
                        useDefaultText = false;
                    }
                }
                else if (sessionContext != null)
                {
                    // Outside the web API, the session's mode turns off the image or the image
                    // transparency.
                    activeSignature.UseImage = sessionContext.Mode != SessionContext.PDFAImageMode.NoImage;
                    activeSignature.UseTransparency = sessionContext.Mode != SessionContext.PDFAImageMode.NoTransparency;
                }

                // Signing works on a writable copy of the backup temporary file rather than on the
                // backup itself.
                string imgFile = Util.GetTempFile_Save(true);
                Util.CopyFile(Util.GetTempFile_Backup(true), imgFile, true);
                Util.SetReadOnly_Safe(imgFile, false, false);
                ActiveAreaTool.Enabled = false;

                // The log object is reused and reset when one exists, so each signing starts with
                // empty log data.
                if (signatureLog == null)
                {
                    signatureLog = new WSSignatureLogInfo();
                }
                else
                {
                    signatureLog.Reset();
                }

                string text = String.Empty;
                string headerText = null;

                // Always computes the default body and header text from the certificate and
                // settings. They are applied below only where no text has been set.
                Signer.GetDefaultVisualizationText(certificate, activeSignature, ref text, ref headerText);

                if (activeSignature.UseText)
                {
                    // Uses the non-short-circuit &, but both sides have no side effects. The
                    // default text applies only when Text is empty and useDefaultText is true.
                    if (String.IsNullOrEmpty(activeSignature.Text) & useDefaultText)
                    {
                        activeSignature.Text = text;
                    }
                }

                if (activeSignature.UseHeaderText && String.IsNullOrEmpty(activeSignature.HeaderText))
                {
                    activeSignature.HeaderText = headerText;
                }

                // The signature takes the rotation reported by the area tool.
                activeSignature.DisplayRotation = ActiveAreaTool.GetRotation();

                // Certificates from a native HSM bypass the PDF signer. All visual settings are
                // passed as name and value parameters instead.
                if (TElX509CertificateExtension.IsFromNativeHSM(certificate))
                {
                    List<ParamEx> paramExs = new List<ParamEx>();
                    // optionalParams adds 2 for text and 1 for an image, so text with an image
                    // gives 3. An image file that cannot be read is only logged and does not add
                    // 1.
                    short optionalParams = 0;

                    if (activeSignature.UseText || activeSignature.UseHeaderText)
                    {
                        optionalParams += 2;

                        paramExs.Add(new ParamEx(StringTable.GetString2(195832), activeSignature.Text));
                        paramExs.Add(new ParamEx(StringTable.GetString2(397186), activeSignature.HeaderText));
                    }

                    if (activeSignature.UseImage)
                    {
                        try
                        {
                            // The image is sent inline as Base64 of the file bytes, after a prefix
                            // taken from the string table.
                            paramExs.Add(new ParamEx(StringTable.GetString2(195808),
                                StringTable.GetString2(397207) +
                                System.Convert.ToBase64String(File.ReadAllBytes(activeSignature.ImagePath))));

                            optionalParams += 1;
                        }
                        catch (Exception e)
                        {
                            Logger.Log(StringTable.GetString2(397222) + e.Message, Logger.Verbosity.Verbose);
                        }
                    }

                    // VisSignRect is a nullable value assigned above, so Value is present here.
                    // Its left, top, width and height become the next parameters.
                    Rectangle signRect = activeSignature.VisSignRect.Value;

                    paramExs.Add(new ParamEx(StringTable.GetString2(397281), optionalParams.ToString()));

                    paramExs.Add(new ParamEx(StringTable.GetString2(397292), activeSignature.VisSignPage.ToString()));

                    paramExs.Add(new ParamEx(StringTable.GetString2(397301), signRect.Left.ToString()));

                    paramExs.Add(new ParamEx(StringTable.GetString2(397310), signRect.Top.ToString()));

                    paramExs.Add(new ParamEx(StringTable.GetString2(397319), signRect.Width.ToString()));

                    paramExs.Add(new ParamEx(StringTable.GetString2(397330), signRect.Height.ToString()));

                    // The log starts before the handoff. The return skips the fallback report,
                    // because OnSigningCompleted receives the result.
                    signatureLog.StartSigning();

                    SignWithNativeHsm(imgFile, null, activeSignature, paramExs,
                        OnSigningCompleted);

                    return;
                }

                // The wait message is skipped only for a request marked NoGUICompliant.
                if (webApiRequest == null || !webApiRequest.NoGUICompliant)
                {
                    ShowWaitMessage(GetSigningWaitText(certificate), false, null);
                }

                signatureLog.StartSigning();

                // Starts asynchronous signing of the temporary copy. OnSignFinished receives the
                // result, so the return below skips the fallback report.
                Common.Signer.SignPDF_DLL_VisualAsync(imgFile, open_pass, certificate,
                    activeSignature, signingParams,
                    GetSignOptions(false), OnSignFinished);

                return;
            }
            catch (Exception ex)
            {
                // Keeps the exception so the report below can include it.
                signingException = ex;
                Logger.Log(string.Format(StringTable.GetString2(400), ex), Logger.Verbosity.Verbose);
            }

            // Reached only through the catch, because every path inside the try ends in a return.
            // Reports -1, the certificate resolved so far (if any) and the exception, but no input
            // parameters.
            OnSignFinished(new SignResultData
            {
                ResultCode = resultCode,
                SigningCertificate = certificate,
                SigningException = signingException
            });
        }
    }
}
