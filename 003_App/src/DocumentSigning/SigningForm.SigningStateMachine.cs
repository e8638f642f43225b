/*
 * Runs one signing request for SigningForm as a resumable async state machine. MoveNext starts or
 * resumes the work, and Run picks the certificate: from stored signature properties, from a Web
 * API certificate id, from a confirmed signing profile, or from the certificate dialog.
 * SelectCertificateAndSign then fills form.signatureProperties, and Sign builds the visual
 * appearance and starts native HSM or library signing. Fields such as signingProfile, certificate,
 * certDialog, stampRect and isPending carry state across the two awaits, and State records where
 * to resume. Each helper returns false only when it has suspended on an awaiter; true means the
 * run is over, whether it signed, was cancelled or reported an error.
 */
using QuameLor.Core.ClassExtensions;

namespace DocumentSigning
{
    public partial class SigningForm : global::QuameLor.Core.FormWithWait
    {
        private partial struct SigningStateMachine3 : global::System.Runtime.CompilerServices.IAsyncStateMachine
        {
            /// <summary>
            /// Called once to start and again each time an awaited task completes; the stored State
            /// decides whether Run begins fresh or resumes after one of the two awaits.
            /// </summary>
            void global::System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
            {
                int state = this.State;
                global::DocumentSigning.SigningForm form = this.Owner;
                try
                {
                    global::System.Exception error = null;
                    // The unsigned comparison is true for every State except 0 and 1, the two
                    // resume points, so a negative State such as -1 is a fresh start. A resumed
                    // step keeps the field values saved before suspending.
                    if ((uint)state > 1u)
                    {
                        // Resetting these fields stops a new run from seeing a profile,
                        // certificate or dialog flag left over from an earlier one; attemptCount
                        // starts at -1 and becomes the result code if signing throws.
                        this.signingProfile = null;
                        this.certificate = null;
                        this.attemptCount = -1;
                        this.isPending = false;
                    }

                    try
                    {
                        // A false result means Run has registered a continuation and must not
                        // finish the builder yet; MoveNext will be called again when the awaited
                        // task completes.
                        if (!this.Run(form, state))
                        {
                            return;
                        }
                    }
                    catch (global::System.Exception signingException)
                    {
                        // A signing failure does not fault the task. It is logged and passed to
                        // the form's normal completion handler with the current attemptCount and
                        // certificate, so the UI takes the same path as for any other result.
                        error = signingException;
                        global::QuameLor.Core.Logger.Log(string.Format(global::ResourceStrings.Get(7786), signingException), global::QuameLor.Core.Logger.Verbosity.Debug);
                        form.OnSignFinished(new global::QuameLor.Core.Signer.SignResultData
                        {
                            ResultCode = this.attemptCount,
                            SigningCertificate = this.certificate,
                            SigningException = error
                        });
                    }
                }
                catch (global::System.Exception fatalException)
                {
                    // Only exceptions that escape the inner handler land here, for example one
                    // thrown by OnSignFinished itself; State -2 marks the machine as finished so
                    // it is never resumed.
                    this.State = -2;
                    this.Builder.SetException(fatalException);
                    return;
                }

                // Reached both after a normal finish and after a handled signing error, so the
                // awaiting caller always sees a successful completion in those cases.
                this.State = -2;
                this.Builder.SetResult();
            }

            /// <summary>
            /// Holds the main flow. State 0 resumes after the Web API profile check, State 1 after
            /// the profile dialog, and any other value begins a new run. Returns false only right
            /// after it suspends on an awaiter.
            /// </summary>
            private bool Run(global::DocumentSigning.SigningForm form, int state)
            {
                // Cancel is the default: if no profile is confirmed, SelectCertificateAndSign
                // falls through to the certificate dialog branch.
                global::System.Windows.Forms.DialogResult result = global::System.Windows.Forms.DialogResult.Cancel;
                if (state == 0)
                {
                    global::System.Runtime.CompilerServices.TaskAwaiter<global::System.Windows.Forms.DialogResult> resumedCheckAwaiter = this.validationAwaiter;
                    // The stored awaiter field is cleared and State set to -1 before completing
                    // the step, so a later call cannot resume from a stale await.
                    this.validationAwaiter = default(global::System.Runtime.CompilerServices.TaskAwaiter<global::System.Windows.Forms.DialogResult>);
                    this.State = -1;
                    // A false result means CompleteProfileCheck has already reported a recoverable
                    // error, so the run ends here with true.
                    if (!this.CompleteProfileCheck(form, resumedCheckAwaiter, out result))
                    {
                        return true;
                    }

                    return this.SelectCertificateAndSign(form, result);
                }

                if (state == 1)
                {
                    global::System.Runtime.CompilerServices.TaskAwaiter<global::ProfileDialogResult> resumedDialogAwaiter = this.resultAwaiter;
                    this.resultAwaiter = default(global::System.Runtime.CompilerServices.TaskAwaiter<global::ProfileDialogResult>);
                    this.State = -1;
                    result = this.CompleteProfileSelection(resumedDialogAwaiter);
                    return this.SelectCertificateAndSign(form, result);
                }

                global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(391612), global::QuameLor.Core.Logger.Verbosity.Debug);
                // Clears any rectangle left by an earlier attempt; Sign relies on stampRect being
                // null unless it computes a new one.
                this.stampRect = null;
                form.SetControlsEnabled(true);
                ((global::System.Windows.Forms.Control)form).Cursor = global::System.Windows.Forms.Cursors.Default;
                this.webSigningData = form.GetWebApiSigningData(false);
                // If the signature properties already hold a certificate store with at least one
                // entry, its first certificate is used. No profile or dialog step runs, and the
                // certificate dialog is never created on this path.
                if (form.signatureProperties != null && form.signatureProperties.CertStorage != null && ((global::SBCustomCertStorage.TElCustomCertStorage)form.signatureProperties.CertStorage).Count != 0)
                {
                    global::SBX509.TElX509Certificate storedCertificate = ((global::SBCustomCertStorage.TElCustomCertStorage)form.signatureProperties.CertStorage).get_Certificates(0);
                    this.certificate = storedCertificate;
                    return this.Sign(form);
                }

                if (form.signatureProperties == null)
                {
                    global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(391687), global::QuameLor.Core.Logger.Verbosity.Debug);
                    form.signatureProperties = new global::QuameLor.Core.SignatureProperties();
                }

                // Visual Web API data selects the dialog layout that shows the visual options; any
                // other web data, or none, selects the invisible layout.
                global::QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration dialogConfiguration = this.webSigningData is global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualData ? global::QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration.WebApiVisible : global::QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration.WebApiInvisible;
                // With no web data the null-conditional gives a null filter, so the dialog lists
                // certificates without a Web API filter.
                global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPICertificateFilter certificateFilter = ((global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData)this.webSigningData)?.CertificateFilter;
                this.certDialog = new global::QuameLor.Core.CertDlg(dialogConfiguration, certificateFilter);
                if (this.webSigningData != null)
                {
                    form.signatureLogInfo = ((global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData)this.webSigningData).SigLogInfo;
                    // Only when the Web API request names a certificate id is the matching
                    // certificate looked up; the first match becomes the signing certificate.
                    if (!string.IsNullOrWhiteSpace(form.GetWebApiCertificateId()))
                    {
                        global::SBCustomCertStorage.TElMemoryCertStorage webApiCertificates = form.FindWebApiCertificates();
                        if (webApiCertificates != null && ((global::SBCustomCertStorage.TElCustomCertStorage)webApiCertificates).Count > 0)
                        {
                            global::SBX509.TElX509Certificate webApiCertificate = ((global::SBCustomCertStorage.TElCustomCertStorage)webApiCertificates).get_Certificates(0);
                            this.certificate = webApiCertificate;
                        }

                        // If no certificate matches the requested id, the user sees an error and
                        // the run reports result code 16 with no certificate, then ends without
                        // signing.
                        if (this.certificate == null)
                        {
                            global::QuameLor.Core.Util.ShowMessage(form, global::UiStrings.Error_WebAPI_CertificateNotFound, global::UiStrings.Error, global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Hand, false);
                            form.OnSignFinished(new global::QuameLor.Core.Signer.SignResultData
                            {
                                ResultCode = 16,
                                SigningCertificate = null,
                                InParams = this.SigningParams
                            });
                            return true;
                        }

                        // The found store replaces the properties' storage. This is why the later
                        // branch for an already-known web certificate does not rebuild a chain.
                        form.signatureProperties.CertStorage = webApiCertificates;
                    }
                }

                // A certificate is still missing here unless the Web API id lookup found one. In
                // that case the default profile is consulted; if there is none, result stays
                // Cancel and the user picks a certificate in the dialog later.
                if (this.certificate == null)
                {
                    global::QuameLor.Core.SigningProfiles.SigningProfile defaultProfile = global::QuameLor.Core.SigningProfiles.SigningProfilesManager.GetDefaultSigningProfile(false);
                    this.signingProfile = defaultProfile;
                    if (this.signingProfile != null)
                    {
                        global::QuameLor.Core.SigningProfiles.SigningProfileRestrictions restrictions = new global::QuameLor.Core.SigningProfiles.SigningProfileRestrictions();
                        // Timestamping profiles are disallowed for this signature.
                        // CompleteProfileCheck turns a Retry on such a profile into a recoverable
                        // error.
                        restrictions.TimestampingProfileAllowed = false;
                        this.profileRestrictions = restrictions;
                        if (this.webSigningData != null)
                        {
                            // Web API requests check the default profile without the confirmation
                            // dialog, while desktop use shows the profile dialog below.
                            global::System.Runtime.CompilerServices.TaskAwaiter<global::System.Windows.Forms.DialogResult> checkAwaiter = this.profileRestrictions.CheckSigningProfile(this.signingProfile, global::QuameLor.Core.SignatureType.CAdES, form).GetAwaiter();
                            if (!checkAwaiter.IsCompleted)
                            {
                                // If the check is still running, State 0 and the awaiter are saved
                                // in fields and a continuation is registered. The false return
                                // unwinds MoveNext, and the resumed call enters the State 0 branch
                                // of Run.
                                this.State = 0;
                                this.validationAwaiter = checkAwaiter;
                                this.Builder.AwaitUnsafeOnCompleted(ref checkAwaiter, ref this);
                                return false;
                            }

                            // If the task already completed, the result is taken at once and no
                            // suspension happens.
                            if (!this.CompleteProfileCheck(form, checkAwaiter, out result))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            string dialogTitle = null;
                            // When an empty signature field is being filled, its name goes into
                            // the dialog title; otherwise the title argument stays null.
                            if (!string.IsNullOrEmpty(this.VisualParams?.EmptyFieldName))
                            {
                                dialogTitle = string.Format(global::UiStrings.SigningProfileConfirmation_Title_SignatureField, this.VisualParams.EmptyFieldName);
                            }

                            global::System.Runtime.CompilerServices.TaskAwaiter<global::ProfileDialogResult> dialogAwaiter = global::DocumentSigning.SigningForm.ShowSigningProfileDialogAsync(form, dialogTitle, this.signingProfile, this.profileRestrictions, global::QuameLor.Core.SignatureType.CAdES, global::DialogKinds.DialogType.Signature).GetAwaiter();
                            if (!dialogAwaiter.IsCompleted)
                            {
                                // The same suspend pattern as the profile check, but resuming
                                // through State 1 and resultAwaiter.
                                this.State = 1;
                                this.resultAwaiter = dialogAwaiter;
                                this.Builder.AwaitUnsafeOnCompleted(ref dialogAwaiter, ref this);
                                return false;
                            }

                            result = this.CompleteProfileSelection(dialogAwaiter);
                        }
                    }
                }

                return this.SelectCertificateAndSign(form, result);
            }

            /// <summary>
            /// Finishes the profile check and passes its DialogResult out. Returns false after
            /// reporting a recoverable error with result code 1 when the answer is Retry on a
            /// timestamping profile while timestamping profiles are disallowed. Otherwise it drops
            /// the restrictions and returns true.
            /// </summary>
            private bool CompleteProfileCheck(global::DocumentSigning.SigningForm form, global::System.Runtime.CompilerServices.TaskAwaiter<global::System.Windows.Forms.DialogResult> checkAwaiter, out global::System.Windows.Forms.DialogResult result)
            {
                result = checkAwaiter.GetResult();
                // signingProfile is non-null here because the check is only started after a
                // default profile was found.
                if (result == global::System.Windows.Forms.DialogResult.Retry && this.signingProfile.Type == global::QuameLor.Core.SigningProfiles.SigningProfile.SigningProfileType.Timestamping && !this.profileRestrictions.TimestampingProfileAllowed)
                {
                    global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(391772), global::QuameLor.Core.Logger.Verbosity.Debug);
                    form.OnSignFinished(new global::QuameLor.Core.Signer.SignResultData
                    {
                        ResultCode = 1,
                        SigningCertificate = null,
                        InParams = this.SigningParams,
                        RecoverableError = true
                    });
                    return false;
                }

                this.profileRestrictions = null;
                return true;
            }

            /// <summary>
            /// Takes the dialog's answer and the profile chosen in it, which may differ from the
            /// default profile passed in. Only an OK answer later makes SelectCertificateAndSign
            /// sign with this profile's certificate.
            /// </summary>
            private global::System.Windows.Forms.DialogResult CompleteProfileSelection(global::System.Runtime.CompilerServices.TaskAwaiter<global::ProfileDialogResult> dialogAwaiter)
            {
                global::ProfileDialogResult selection = dialogAwaiter.GetResult();
                global::System.Windows.Forms.DialogResult result = selection.Result;
                global::QuameLor.Core.SigningProfiles.SigningProfile selectedProfile = selection.SelectedProfile;
                this.signingProfile = selectedProfile;
                this.profileRestrictions = null;
                return result;
            }

            /// <summary>
            /// Applies Web API settings to the certificate dialog, then fills the signature
            /// properties either from the confirmed profile (result OK) or from the dialog or the
            /// already-known certificate, and hands off to Sign.
            /// </summary>
            private bool SelectCertificateAndSign(global::DocumentSigning.SigningForm form, global::System.Windows.Forms.DialogResult result)
            {
                if (this.webSigningData != null)
                {
                    if (this.webSigningData is global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualData)
                    {
                        global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualData.eImageType imageType = global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualData.eImageType.Undefined;
                        string imagePath;
                        string imageInfo;
                        imagePath = form.GetWebApiImagePath(this.webSigningData as global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualData, out imageType, out imageInfo);
                        // An invisible image type turns off the image and its preview. Otherwise a
                        // supplied path is used only if the file exists, and the user may not
                        // change the image.
                        if (imageType == global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualData.eImageType.Invisible)
                        {
                            this.certDialog.Options.ShowVisualImagePreview = false;
                            global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(391988), global::QuameLor.Core.Logger.Verbosity.Debug);
                            form.signatureProperties.UseImage = false;
                            form.signatureProperties.ImageOrigin = global::QuameLor.VisualSignatureImageOrigin.WebApiInvisible;
                        }
                        else if (!string.IsNullOrWhiteSpace(imagePath))
                        {
                            if (global::System.IO.File.Exists(imagePath))
                            {
                                form.signatureProperties.ImagePath = imagePath;
                                form.signatureProperties.ImageOrigin = global::QuameLor.VisualSignatureImageOrigin.WebApiInvisible;
                                this.certDialog.Options.AllowImageChange = false;
                            }
                        }
                    }

                    // The Web API timestamp setting is written to the dialog checkbox. For an
                    // already-known certificate this checkbox later becomes AddTimestamp even
                    // though the dialog is never shown.
                    this.certDialog.Options.SetTimeStampCheckBox(form.GetWebApiTimeStampSetting());
                }

                // A null reason or locality means the Web API did not supply one. The OK branch
                // then falls back to the profile values, and the dialog branch leaves the field
                // editable.
                string reason = form.GetWebApiReason();
                string locality = form.GetWebApiLocality();
                if (result == global::System.Windows.Forms.DialogResult.OK)
                {
                    // Result OK means a profile was confirmed, so its certificate is used and its
                    // chain is built locally into the dialog's chainStorage, which becomes the
                    // certificate store.
                    global::SBX509.TElX509Certificate profileCertificate = this.signingProfile.Certificate;
                    this.certificate = profileCertificate;
                    this.certDialog.BuildChainForLocalCertificate(this.certificate);
                    form.signatureProperties.CertStorage = this.certDialog.chainStorage;
                    if (this.webSigningData != null)
                    {
                        // A Web API requirement forces a timestamp; otherwise the profile's choice
                        // counts only when the Web API allows it. For example, TimeStampRequired
                        // false, profile AddTimeStamp true and TimeStampAllowed false gives no
                        // timestamp.
                        form.signatureProperties.AddTimestamp = this.webSigningData.TimeStampRequired || (this.signingProfile.AddTimeStamp && this.webSigningData.TimeStampAllowed);
                    }
                    else
                    {
                        form.signatureProperties.AddTimestamp = this.signingProfile.AddTimeStamp;
                        if (this.signingProfile.AddTimeStamp)
                        {
                            // TSA URL and credentials are copied from the profile only when it
                            // asks for a timestamp and names a URL; otherwise the existing TSA
                            // values stay in place.
                            if (!string.IsNullOrEmpty(this.signingProfile.TSA?.Url))
                            {
                                form.signatureProperties.TSAURL = this.signingProfile.TSA.Url;
                                form.signatureProperties.TSAUsername = this.signingProfile.TSA.User;
                                form.signatureProperties.TSAPassword = this.signingProfile.TSA.Password;
                            }
                        }
                    }

                    form.signatureProperties.Reason = reason ?? this.signingProfile.Reason;
                    form.signatureProperties.Locality = locality ?? this.signingProfile.Location;
                    form.signatureProperties.SigType = global::QuameLor.Core.SignLog.SignatureType.CAdES;
                    // If an image is wanted but no path was set by the Web API, the profile's
                    // image is used. The AutoProfileDefaultImage origin makes Sign check that
                    // image with the user before signing.
                    if (form.signatureProperties.UseImage && string.IsNullOrEmpty(form.signatureProperties.ImagePath))
                    {
                        form.signatureProperties.ImagePath = this.signingProfile.SignatureImageFilePath;
                        form.signatureProperties.ImageOrigin = global::QuameLor.VisualSignatureImageOrigin.AutoProfileDefaultImage;
                    }

                    global::QuameLor.Core.Logger.Log(string.Format(global::ResourceStrings.Get(384114), this.signingProfile), global::QuameLor.Core.Logger.Verbosity.Debug);
                    global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(384173) + this.certificate.SubjectName.CommonName + global::ResourceStrings.Get(384238) + this.certificate.IssuerName.CommonName + global::ResourceStrings.Get(384261) + this.certificate.ValidTo.ToShortDateString() + global::ResourceStrings.Get(229905) + global::QuameLor.Core.Util.StringValueOrNullStr(this.certificate.GetCryptoProviderName()), global::QuameLor.Core.Logger.Verbosity.Debug);
                    global::QuameLor.Core.Logger.Log(string.Format(global::ResourceStrings.Get(387594), form.signatureProperties.AddTimestamp, global::QuameLor.Core.Util.StringOrEmpty(form.signatureProperties.TSAURL)), global::QuameLor.Core.Logger.Verbosity.Debug);
                    global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(392039) + (form.signatureProperties.UseImage ? global::QuameLor.Core.Util.StringOrEmpty(form.signatureProperties.ImagePath) : global::ResourceStrings.Get(392058)), global::QuameLor.Core.Logger.Verbosity.Debug);
                    global::QuameLor.Core.Logger.Log(string.Format(global::ResourceStrings.Get(384319), form.signatureProperties.SigType), global::QuameLor.Core.Logger.Verbosity.Debug);
                    global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(133206) + (form.signatureProperties.Reason == null ? global::ResourceStrings.Get(384342) : global::ResourceStrings.Get(10347) + form.signatureProperties.Reason + global::ResourceStrings.Get(10347)), global::QuameLor.Core.Logger.Verbosity.Debug);
                    global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(384355) + global::QuameLor.Core.Util.StringOrEmpty(form.signatureProperties.Locality), global::QuameLor.Core.Logger.Verbosity.Debug);
                }
                else
                {
                    if (this.webSigningData != null)
                    {
                        form.signatureLogInfo = ((global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData)this.webSigningData).SigLogInfo;
                    }

                    // No certificate yet, so the certificate dialog is shown. Reason and locality
                    // are preset from the Web API and locked only when the Web API supplied them.
                    if (this.certificate == null)
                    {
                        ((global::QuameLor.Core.CertDlg.CertDlgOptions.CertDlgControlOptions)this.certDialog.Options.ReasonCombo).Enabled = reason == null;
                        this.certDialog.Options.ReasonCombo.PresetText = reason;
                        ((global::QuameLor.Core.CertDlg.CertDlgOptions.CertDlgControlOptions)this.certDialog.Options.Locality).Enabled = locality == null;
                        this.certDialog.Options.Locality.Text = global::QuameLor.Core.Util.StringOrEmpty(locality);
                        this.certDialog.Options.AllowBluetoothCertificatesListing = false;
                        global::System.Windows.Forms.DialogResult dialogResult = this.certDialog.ShowDialog(form);
                        // isPending records that the user went through the dialog. Sign copies
                        // reason and locality into batch first-signature attributes only when it
                        // is set.
                        this.isPending = true;
                        if (dialogResult == global::System.Windows.Forms.DialogResult.Cancel)
                        {
                            // Cancelling the dialog ends the run without signing. The form's own
                            // cancel handling runs only when this is not an empty-field signature.
                            if (!(this.VisualParams != null && this.VisualParams.SigningEmptyField))
                            {
                                form.CancelSigning();
                            }

                            return true;
                        }

                        // The dialog's choices replace certificate, chain, timestamp, reason and
                        // locality in the signature properties.
                        this.certificate = this.certDialog.selectedCert;
                        form.signatureProperties.CertStorage = this.certDialog.chainStorage;
                        form.signatureProperties.AddTimestamp = this.certDialog.UseTimeStamp;
                        form.signatureProperties.Reason = this.certDialog.Reason;
                        form.signatureProperties.Locality = this.certDialog.Locality;
                    }
                    else
                    {
                        // This branch runs when the certificate came from the Web API id lookup,
                        // so the timestamp follows the checkbox state set from the Web API.
                        form.signatureProperties.AddTimestamp = this.certDialog.Options.TimeStampCheckbox.Checked;
                        if (this.webSigningData == null)
                        {
                            // Only a non-web certificate needs its chain built here; a web
                            // certificate's store was already assigned in Run.
                            this.certDialog.BuildChainForLocalCertificate(this.certificate);
                            form.signatureProperties.CertStorage = this.certDialog.chainStorage;
                        }

                        // Unlike the profile path, a missing reason or locality becomes an empty
                        // string rather than null.
                        form.signatureProperties.Reason = global::QuameLor.Core.Util.StringOrEmpty(reason);
                        form.signatureProperties.Locality = global::QuameLor.Core.Util.StringOrEmpty(locality);
                    }

                    form.signatureProperties.SigType = global::QuameLor.Core.SignLog.SignatureType.CAdES;
                }

                // The dialog is released before signing; Sign does not use it.
                this.certDialog = null;
                return this.Sign(form);
            }

            /// <summary>
            /// Works out the signature rectangle and page, records first-signature data for
            /// confirmed batch requests, settles TSA credentials, image and text, copies the
            /// document to a temp file and starts signing. Every path returns true: either signing
            /// has started or the run was cancelled.
            /// </summary>
            private bool Sign(global::DocumentSigning.SigningForm form)
            {
                global::System.Drawing.Rectangle signRect;
                pdftron.PDF.Page page = null;
                if (this.VisualParams != null && this.VisualParams.SigningEmptyField)
                {
                    // An empty signature field supplies its own rectangle, so no stampRect is
                    // computed here. The batch block below takes the size from signRect when
                    // stampRect is null.
                    form.ShowSignatureArea(false);
                    signRect = this.VisualParams.GetEmptyFieldRectangle();
                    form.signatureProperties.SigningEmptyField = true;
                    form.signatureProperties.EmptySignatureFieldName = this.VisualParams.EmptyFieldName;
                    global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(392079) + this.VisualParams.EmptyFieldName + global::ResourceStrings.Get(10347), global::QuameLor.Core.Logger.Verbosity.Debug);
                }
                else
                {
                    form.signatureProperties.SigningEmptyField = false;
                    if (this.VisualParams != null)
                    {
                        // A visual position from the caller gives the page and rectangle directly;
                        // without one, the user-drawn area on the current page is used.
                        page = global::DocumentSigning.SigningForm.CurrentDocument.GetPage(this.VisualParams.Page);
                        pdftron.PDF.Rect fieldRect = this.VisualParams.GetRectangleOnPage(ref page);
                        this.stampRect = fieldRect;
                    }
                    else
                    {
                        page = global::DocumentSigning.SigningForm.CurrentDocument.GetPage(form.CurrentPageNumber);
                        // A missing current page aborts with an error message and cancels signing
                        // before any rectangle is taken.
                        if (page == null)
                        {
                            global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(90171), global::QuameLor.Core.Logger.Verbosity.Debug);
                            global::System.Windows.Forms.DialogResult pageErrorResult = global::QuameLor.Core.Util.ShowMessage(form, global::QuameLor.Core.Properties.Resources.Error_CurrentPage, global::QuameLor.Core.Properties.Resources.Error, global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Hand, false);
                            form.CancelSigning();
                            return true;
                        }

                        pdftron.PDF.Rect areaRect = form.GetSignatureAreaRect(page, true, true, true);
                        this.stampRect = areaRect;
                    }

                    if (this.stampRect != null)
                    {
                        // The PDF rectangle is converted to the signing library's rectangle using
                        // the page it sits on.
                        signRect = global::QuameLor.Core.Util.PDFNetRectToSignPDFRect(this.stampRect, page);
                    }
                    else
                    {
                        // No rectangle could be obtained, so the user is told and signing is
                        // cancelled.
                        global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(392156), global::QuameLor.Core.Logger.Verbosity.Debug);
                        global::System.Windows.Forms.DialogResult areaErrorResult = global::QuameLor.Core.Util.ShowMessage(form, global::QuameLor.Core.Properties.Resources.Error_CreatedArea, global::QuameLor.Core.Properties.Resources.Error, global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Hand, false);
                        form.CancelSigning();
                        return true;
                    }
                }

                form.signatureProperties.VisSignRect = signRect;
                // The page comes from the visual parameters when present, otherwise from the page
                // shown in the form.
                form.signatureProperties.VisSignPage = this.VisualParams == null ? form.CurrentPageNumber : this.VisualParams.Page;
                global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData webApiData = form.GetWebApiData(true);
                if (webApiData is global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData)
                {
                    global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData batchData = webApiData as global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData;
                    // In this confirmation mode the first signature of a batch stores its
                    // certificate chain, position, size, page and timestamp settings, and only
                    // when none are stored yet, so later signatures in the batch find them
                    // unchanged.
                    if (batchData.ConfirmationMode == global::QuameLor.Core.CustomUrlScheme.WebAPI.eBatchConfirmationMode.DoWarningTypeOne && batchData.CFSOFirstSignatureAttributes == null)
                    {
                        batchData.CFSOFirstSignatureAttributes = new global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPICFSOFirstSignatureAttributes();
                        batchData.CFSOFirstSignatureAttributes.SetSigningCertificateChain(form.signatureProperties.CertStorage);
                        batchData.CFSOFirstSignatureAttributes.SetVisualParams(new global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualParams
                        {
                            Placement = global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.UsePosition,
                            Position = form.GetWebApiPosition(signRect, form.CurrentPageNumber),
                            Size = this.stampRect != null ? new global::QuameLor.Core.SizeD(this.stampRect.Width(), this.stampRect.Height()) : new global::QuameLor.Core.SizeD(signRect.Width, signRect.Height),
                            Page = form.CurrentPageNumber
                        });
                        if (this.isPending)
                        {
                            batchData.CFSOFirstSignatureAttributes.SetReason(form.signatureProperties.Reason);
                            batchData.CFSOFirstSignatureAttributes.SetLocality(form.signatureProperties.Locality);
                        }

                        // These TSA values are captured before the credentials are replaced below,
                        // so the batch attributes keep the values set by the profile or dialog.
                        batchData.CFSOFirstSignatureAttributes.SetTimestampParams(new global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPITimestampParams(form.signatureProperties.TSAURL, form.signatureProperties.TSAUsername, form.signatureProperties.TSAPassword, false, form.signatureProperties.AddTimestamp));
                    }
                }

                form.signatureProperties.UIContext = form;
                // TSA credentials are replaced here whatever the profile set. When FFAuth user
                // data is present, a fixed resource user name and an empty password are used;
                // otherwise the default TSA's user and password are used, or null if no default
                // TSA exists.
                if (global::QuameLor.Core.Common.UserData != null && global::QuameLor.Core.Common.UserData.FFAuth != null)
                {
                    form.signatureProperties.TSAUsername = global::ResourceStrings.Get(7736);
                    form.signatureProperties.TSAPassword = string.Empty;
                }
                else
                {
                    form.signatureProperties.TSAUsername = global::QuameLor.Core.Common.DefaultTSA?.User;
                    form.signatureProperties.TSAPassword = global::QuameLor.Core.Common.DefaultTSA?.Password;
                }

                // In Digest mode the appearance carries no text or header.
                if (global::QuameLor.Core.Common.SpecMode == global::QuameLor.Core.SpecialMode.Digest)
                {
                    form.signatureProperties.UseText = false;
                    form.signatureProperties.UseHeaderText = false;
                }

                // With no document security set, the document is opened with an empty password.
                string openPassword = global::QuameLor.Core.Common.DocSecurity == null ? string.Empty : global::QuameLor.Core.Common.DocSecurity.OpenPass;
                ((global::System.Windows.Forms.Control)form).Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
                // imageCheck moves through the image sources in order: an anchor image from the
                // visual parameters (Yes stops the search), then the profile's default image, then
                // the signer's own image, then the built-in resource image. Cancel at any prompt
                // ends the run.
                global::System.Windows.Forms.DialogResult imageCheck = global::System.Windows.Forms.DialogResult.No;
                if (this.VisualParams != null)
                {
                    if (!string.IsNullOrWhiteSpace(this.VisualParams.ImagePath) && global::System.IO.File.Exists(this.VisualParams.ImagePath))
                    {
                        global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(392215) + this.VisualParams.ImagePath, global::QuameLor.Core.Logger.Verbosity.Debug);
                        form.signatureProperties.ImagePath = this.VisualParams.ImagePath;
                        form.signatureProperties.ImageOrigin = global::QuameLor.VisualSignatureImageOrigin.AnchorImage;
                        imageCheck = global::System.Windows.Forms.DialogResult.Yes;
                    }
                }

                if (imageCheck == global::System.Windows.Forms.DialogResult.No && form.signatureProperties.ImageOrigin == global::QuameLor.VisualSignatureImageOrigin.AutoProfileDefaultImage)
                {
                    // The profile image is checked with the user. If this returns Yes or No, that
                    // value is kept; only No lets the signer-image step below run.
                    imageCheck = form.CheckUserDefinedImage(form.signatureProperties.ImagePath, global::QuameLor.VisualSignatureImageOrigin.AutoProfileDefaultImage);
                    if (imageCheck == global::System.Windows.Forms.DialogResult.Cancel)
                    {
                        form.CancelSigning();
                        return true;
                    }
                }

                if (imageCheck == global::System.Windows.Forms.DialogResult.No && form.signatureProperties.UseImage)
                {
                    // The signer's stored image is offered. On Yes, an image origin of
                    // WebApiInvisible is left unchanged and any other origin becomes Signer.
                    imageCheck = form.CheckUserDefinedImage(global::QuameLor.Core.Common.UserData.SigImagePath, global::QuameLor.VisualSignatureImageOrigin.Signer);
                    if (imageCheck == global::System.Windows.Forms.DialogResult.Yes)
                    {
                        global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(392282) + global::QuameLor.Core.Common.UserData.SigImagePath, global::QuameLor.Core.Logger.Verbosity.Debug);
                        form.signatureProperties.ImagePath = global::QuameLor.Core.Common.UserData.SigImagePath;
                        if (form.signatureProperties.ImageOrigin != global::QuameLor.VisualSignatureImageOrigin.WebApiInvisible)
                        {
                            form.signatureProperties.ImageOrigin = global::QuameLor.VisualSignatureImageOrigin.Signer;
                        }
                    }
                    else if (imageCheck == global::System.Windows.Forms.DialogResult.No)
                    {
                        global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(392337), global::QuameLor.Core.Logger.Verbosity.Debug);
                        // When the static holds no path or no file exists at it, the image from
                        // resources is used and stored in that static, so later runs reuse the
                        // same path.
                        if (string.IsNullOrEmpty(global::DocumentSigning.SigningForm.DefaultOutputFolder) || !global::System.IO.File.Exists(global::DocumentSigning.SigningForm.DefaultOutputFolder))
                        {
                            form.signatureProperties.ImagePath = global::DocumentSigning.SigningForm.DefaultOutputFolder = global::QuameLor.Core.Util.GetDefaultSignatureImageFileFromResources();
                        }
                        else
                        {
                            form.signatureProperties.ImagePath = global::DocumentSigning.SigningForm.DefaultOutputFolder;
                            global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(392378) + form.signatureProperties.ImagePath, global::QuameLor.Core.Logger.Verbosity.Debug);
                        }

                        form.signatureProperties.ImageOrigin = global::QuameLor.VisualSignatureImageOrigin.Resources;
                    }
                    else if (imageCheck == global::System.Windows.Forms.DialogResult.Cancel)
                    {
                        form.CancelSigning();
                        return true;
                    }
                }

                bool useDefaultText = true;
                global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualTextData visualTextData = form.GetWebApiVisualTextData();
                // For visual Web API data, a missing text description means header and text are
                // both shown with default content. ShowText uses the supplied text, falling back
                // to the default when it is empty. For example, ShowText false with ShowHeader
                // true still sets UseText, puts in a fixed resource string, and blocks the default
                // text.
                if (this.webSigningData is global::QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualData)
                {
                    form.signatureProperties.UseHeaderText = visualTextData == null || visualTextData.ShowHeader;
                    form.signatureProperties.HeaderText = visualTextData?.GetHeaderText();
                    form.signatureProperties.UseText = visualTextData == null || visualTextData.ShowText || visualTextData.ShowHeader;
                    if (visualTextData == null)
                    {
                        form.signatureProperties.Text = null;
                        useDefaultText = true;
                    }
                    else if (visualTextData.ShowText)
                    {
                        string webApiText = visualTextData.GetText();
                        form.signatureProperties.Text = webApiText;
                        useDefaultText = string.IsNullOrEmpty(webApiText);
                    }
                    else
                    {
                        form.signatureProperties.Text = global::ResourceStrings.Get(1619);
                        useDefaultText = false;
                    }
                }
                else if (form.currentSession != null)
                {
                    // Outside the Web API visual case, the current session's PDF/A mode decides
                    // whether an image and transparency are used.
                    form.signatureProperties.UseImage = form.currentSession.Mode != global::PdfaOptions.PDFAImageMode.NoImage;
                    form.signatureProperties.UseTransparency = form.currentSession.Mode != global::PdfaOptions.PDFAImageMode.NoTransparency;
                }

                string tempFile = global::QuameLor.Core.Util.GetTempFile_Save(true);
                // Signing works on a writable copy of the backup file, not on the backup itself.
                global::QuameLor.Core.Util.CopyFile(global::QuameLor.Core.Util.GetTempFile_Backup(true), tempFile, true);
                bool readOnlyCleared = global::QuameLor.Core.Util.SetReadOnly_Safe(tempFile, false, false);
                // The area options are disabled while signing runs.
                global::DocumentSigning.SigningForm.SharedAreaOptions.Enabled = false;
                // Log info taken from the Web API data is reset rather than replaced, so it stays
                // the same object.
                if (form.signatureLogInfo == null)
                {
                    form.signatureLogInfo = new global::QuameLor.Core.WSSignatureLogInfo();
                }
                else
                {
                    form.signatureLogInfo.Reset();
                }

                string defaultText = string.Empty;
                string defaultHeaderText = null;
                // The default text is derived from the certificate and properties. It replaces the
                // text only when text is wanted, the text is empty and no Web API rule blocked the
                // default; the header is filled whenever it is wanted and empty.
                global::QuameLor.Core.Signer.GetDefaultVisualizationText(this.certificate, form.signatureProperties, ref defaultText, ref defaultHeaderText);
                if (form.signatureProperties.UseText)
                {
                    if (string.IsNullOrEmpty(form.signatureProperties.Text) & useDefaultText)
                    {
                        form.signatureProperties.Text = defaultText;
                    }
                }

                if (form.signatureProperties.UseHeaderText)
                {
                    if (string.IsNullOrEmpty(form.signatureProperties.HeaderText))
                    {
                        form.signatureProperties.HeaderText = defaultHeaderText;
                    }
                }

                form.signatureProperties.DisplayRotation = global::DocumentSigning.SigningForm.SharedAreaOptions.GetRotation();
                // A certificate on the native HSM is signed through a separate path that receives
                // the appearance as named string parameters.
                if (this.certificate.IsFromNativeHSM())
                {
                    global::System.Collections.Generic.List<global::QuameLor.Core.HSM.ParamEx> hsmParams = new global::System.Collections.Generic.List<global::QuameLor.Core.HSM.ParamEx>();
                    short visualFlags = 0;
                    // Bit 2 marks text and bit 1 marks image, so text plus a readable image gives
                    // 3. If the image file cannot be read the error is only logged, the image flag
                    // is not added and signing goes on without it.
                    if (form.signatureProperties.UseText || form.signatureProperties.UseHeaderText)
                    {
                        visualFlags += 2;
                        hsmParams.Add(new global::QuameLor.Core.HSM.ParamEx(global::ResourceStrings.Get(192377), form.signatureProperties.Text));
                        hsmParams.Add(new global::QuameLor.Core.HSM.ParamEx(global::ResourceStrings.Get(392401), form.signatureProperties.HeaderText));
                    }

                    if (form.signatureProperties.UseImage)
                    {
                        try
                        {
                            hsmParams.Add(new global::QuameLor.Core.HSM.ParamEx(global::ResourceStrings.Get(192353), global::ResourceStrings.Get(114438) + global::System.Convert.ToBase64String(global::System.IO.File.ReadAllBytes(form.signatureProperties.ImagePath))));
                            visualFlags += 1;
                        }
                        catch (global::System.Exception imageException)
                        {
                            global::QuameLor.Core.Logger.Log(global::ResourceStrings.Get(392422) + imageException.Message, global::QuameLor.Core.Logger.Verbosity.Debug);
                        }
                    }

                    // The rectangle, page and flag values are passed as decimal strings;
                    // VisSignRect was set from signRect earlier in this method.
                    global::System.Drawing.Rectangle visibleArea = (global::System.Drawing.Rectangle)form.signatureProperties.VisSignRect;
                    hsmParams.Add(new global::QuameLor.Core.HSM.ParamEx(global::ResourceStrings.Get(8230), visualFlags.ToString()));
                    hsmParams.Add(new global::QuameLor.Core.HSM.ParamEx(global::ResourceStrings.Get(392481), form.signatureProperties.VisSignPage.ToString()));
                    hsmParams.Add(new global::QuameLor.Core.HSM.ParamEx(global::ResourceStrings.Get(392490), visibleArea.Left.ToString()));
                    hsmParams.Add(new global::QuameLor.Core.HSM.ParamEx(global::ResourceStrings.Get(392499), visibleArea.Top.ToString()));
                    hsmParams.Add(new global::QuameLor.Core.HSM.ParamEx(global::ResourceStrings.Get(392508), visibleArea.Width.ToString()));
                    hsmParams.Add(new global::QuameLor.Core.HSM.ParamEx(global::ResourceStrings.Get(392519), visibleArea.Height.ToString()));
                    form.signatureLogInfo.StartSigning();
                    // The run ends here; the result arrives later through OnSignatureCompleted
                    // rather than OnSignFinished.
                    form.SignWithNativeHsm(tempFile, null, form.signatureProperties, hsmParams, new global::System.ComponentModel.RunWorkerCompletedEventHandler(form.OnSignatureCompleted));
                    return true;
                }

                // The wait message is skipped only for Web API requests marked as needing no GUI.
                if (webApiData == null || !webApiData.NoGUICompliant)
                {
                    form.ShowWaitMessage(global::DocumentSigning.SigningForm.GetSigningWaitMessage(this.certificate), false, null);
                }

                form.signatureLogInfo.StartSigning();
                // Signing continues in the background on the temp file, and its outcome reaches
                // OnSignFinished, the same handler used for errors above.
                global::QuameLor.Core.Common.Signer.SignPDF_DLL_Async(tempFile, openPassword, this.certificate, form.signatureProperties, this.SigningParams, form.OnSignFinished);
                return true;
            }
        }
    }
}
