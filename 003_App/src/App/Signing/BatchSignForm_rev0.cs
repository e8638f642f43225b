/*
 * Runs one batch-signing start as a resumable async routine: the first pass saves the form's
 * options, builds restrictions from the file list and awaits the signing-profile selection, and
 * the resumed pass turns that choice into signature properties. The properties come from the
 * chosen profile, or from the certificate dialog when no profile is returned, and are then checked
 * for visualization, preview placement and signature image. The per-run BatchSignState context
 * holds the certificate, profile and properties, and also provides the worker handlers, so the
 * BackgroundWorker started at the end works on this run's settings. State 0 means "resume after
 * the profile await"; -2 marks the task as finished.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QuameLor.Core.ClassExtensions;

namespace App.Signing
{
    public partial class BatchSignForm : QuameLor.Core.FormWithWait
    {
        private partial struct ConversionAsyncState : IAsyncStateMachine
        {
            /// <summary>
            /// Any State other than 0 runs the setup part, while State 0 continues after the
            /// awaited profile selection. Every exit sets State to -2 and completes Builder, either
            /// with a result or with an exception, so errors fault the task instead of escaping
            /// from MoveNext.
            /// </summary>
            void IAsyncStateMachine.MoveNext()
            {
                // The local copy of State picks the branch below and is kept in step with the
                // field whenever the state changes.
                int currentState = State;
                BatchSignForm form = Owner;
                try
                {
                    bool hasRawOffice;
                    ProfileSelectionResult selection;
                    TaskAwaiter<ProfileSelectionResult> profileAwaiter;
                    if (currentState != 0)
                    {
                        // A new context is made on every run, so certificate, profile, properties
                        // and processed count never carry over from an earlier run.
                        context = new BatchSignState();
                        context.owner = Owner;
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(386962), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                        context.processedCount = 0;
                        // The failures list lives on the form and is reused: it is created on the
                        // first run and emptied on later ones, so failures from a previous batch
                        // are not mixed into this one.
                        if (form.failures == null)
                        {
                            form.failures = new System.Collections.Generic.List<AttachmentFailure>();
                        }
                        else
                        {
                            form.failures.Clear();
                        }

                        // Logs the output folder and the four option check boxes before they are
                        // saved.
                        QuameLor.Core.Logging.Logger.Log(string.Concat(StringTable.GetString2(386993), form.outputFolderTextBox.Text, StringTable.GetString2(387139), string.Format(StringTable.GetString2(387144), form.openFolderCheckBox.Checked), string.Format(StringTable.GetString2(387195), form.showErrorsCheckBox.Checked), string.Format(StringTable.GetString2(387248), form.stopOnErrorCheckBox.Checked), string.Format(StringTable.GetString2(387289), form.showErrorReportCheckBox.Checked)), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                        // Saving the options is best effort: an exception is logged with its
                        // message and the run goes on with the values already read from the
                        // controls.
                        try
                        {
                            QuameLor.Properties.Settings.Default.BatchOutputFolder = form.outputFolderTextBox.Text;
                            QuameLor.Properties.Settings.Default.BatchOpenFolder = form.openFolderCheckBox.Checked;
                            QuameLor.Properties.Settings.Default.BatchShowErrors = form.showErrorsCheckBox.Checked;
                            QuameLor.Properties.Settings.Default.BatchStopOnError = form.stopOnErrorCheckBox.Checked;
                            QuameLor.Properties.Settings.Default.BatchShowErrorReport = form.showErrorReportCheckBox.Checked;
                            QuameLor.Properties.Settings.Default.Save();
                        }
                        catch (Exception ex)
                        {
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(387336) + ex.Message, QuameLor.Core.Logging.Logger.Verbosity.Normal);
                        }

                        context.certificate = null;
                        context.signatureProperties = new QuameLor.Core.SignatureProperties();
                        // Long-term docs mode uses the dialog configuration that includes
                        // visualization, and every other mode uses the one without it.
                        QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration dialogConfiguration = (form.isLongTermDocsMode ? QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration.Default : QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration.DefaultWithoutVisualization);
                        certDialog = new QuameLor.Core.CertDlg(dialogConfiguration);
                        // Raw Office files in the list turn off SBT certificates and timestamping
                        // profiles, while HSM certificates stay allowed in any case. For example,
                        // a list with one raw Office file gives SBTCertsAllowed = false and
                        // TimestampingProfileAllowed = false.
                        hasRawOffice = form.ContainsRawOfficeFiles();
                        QuameLor.Core.SigningProfiles.SigningProfileRestrictions restrictions = new QuameLor.Core.SigningProfiles.SigningProfileRestrictions
                        {
                            SBTCertsAllowed = !hasRawOffice,
                            TimestampingProfileAllowed = !hasRawOffice,
                            TimestampingProfileNotAllowedReason = ErrorMessages2.TimestampingProfileNotAllowedReason_Batch_RawOffice,
                            HSMCertsAllowed = true
                        };
                        // useVisualization starts false. It becomes true only when a profile with
                        // Visualize set is used in long-term docs mode, or when the certificate
                        // dialog asks for visualization. From here on it decides whether a visible
                        // signature is made.
                        useVisualization = false;
                        profileAwaiter = SigningForm.SelectSigningProfileAsync(restrictions, QuameLor.Core.SignatureType.Signature, form).GetAwaiter();
                        if (!profileAwaiter.IsCompleted)
                        {
                            int newState = 0;
                            currentState = newState;
                            State = newState;
                            awaiter = profileAwaiter;
                            // Registers this routine as the continuation, and the return leaves
                            // without completing the task.
                            Builder.AwaitUnsafeOnCompleted(ref profileAwaiter, ref this);
                            return;
                        }
                    }
                    else
                    {
                        // Resume path: restores the stored awaiter, clears the field so it stops
                        // holding the finished task, and sets State to -1 while the body runs.
                        profileAwaiter = awaiter;
                        awaiter = default(TaskAwaiter<ProfileSelectionResult>);
                        int newState = -1;
                        currentState = newState;
                        State = newState;
                    }

                    // GetResult rethrows any exception from the selection, which reaches the outer
                    // catch and faults the task.
                    selection = profileAwaiter.GetResult();
                    context.selectedProfile = selection.SelectedProfile;
                    bool canceled = false;
                    if (selection.Result == DialogResult.OK && context.selectedProfile != null)
                    {
                        // The certificate dialog is not shown on this path. It only builds the
                        // chain for the profile's certificate, and its chainStorage becomes the
                        // CertStorage.
                        if (context.selectedProfile.Type == QuameLor.Core.SigningProfiles.SigningProfile.SigningProfileType.Signature)
                        {
                            context.certificate = context.selectedProfile.Certificate;
                            certDialog.BuildChainForLocalCertificate(context.certificate);
                            context.signatureProperties.CertStorage = certDialog.chainStorage;
                            context.signatureProperties.AddTimestamp = context.selectedProfile.AddTimeStamp;
                            // A custom TSA is used only when the profile asks for a timestamp, has
                            // a non-empty TSA URL and custom TSAs are allowed. Otherwise TSAURL
                            // and the credentials are left unset. TSA?.Url also covers a profile
                            // with no TSA.
                            if (context.selectedProfile.AddTimeStamp && !string.IsNullOrEmpty(context.selectedProfile.TSA?.Url) && QuameLor.Core.SigningProfiles.SigningProfilesManager.CustomTSAAllowed)
                            {
                                context.signatureProperties.TSAURL = context.selectedProfile.TSA.Url;
                                context.signatureProperties.TSAUsername = context.selectedProfile.TSA.User;
                                context.signatureProperties.TSAPassword = context.selectedProfile.TSA.Password;
                            }

                            context.signatureProperties.Reason = context.selectedProfile.Reason;
                            context.signatureProperties.Locality = context.selectedProfile.Location;
                            context.signatureProperties.SigType = QuameLor.Core.SignLog.SignatureType.PAdES;
                            // For a certificate from SBT, the Bluetooth info is filled from the
                            // profile certificate's alias, the device name returned by the
                            // callback and the certificate's display name.
                            if (context.selectedProfile.UsesCertFromSBT())
                            {
                                context.signatureProperties.BluetoothCertInfo = new QuameLor.Core.Bluetooth.Model.BTCertificateInfo
                                {
                                    Alias = context.selectedProfile.Certificate.GetSBTAlias(false),
                                    DeviceName = QuameLor.Core.Callbacks.OnBTGetDeviceName(),
                                    IssuerCN = context.selectedProfile.Certificate.GetCertDisplayName(1)
                                };
                            }

                            // The profile's visual settings apply only in long-term docs mode.
                            // Outside it, Visualize on the profile is ignored on this path.
                            if (context.selectedProfile.Visualize && form.isLongTermDocsMode)
                            {
                                useVisualization = true;
                                context.signatureProperties.UseText = context.selectedProfile.UseText;
                                // The text is copied only when UseText is on and the text is not
                                // empty, so an empty profile text leaves the property at its
                                // default.
                                if (context.selectedProfile.UseText && !string.IsNullOrEmpty(context.selectedProfile.Text))
                                {
                                    context.signatureProperties.Text = context.selectedProfile.Text;
                                }

                                context.signatureProperties.UseHeaderText = context.selectedProfile.UseHeader;
                                context.signatureProperties.UseImage = context.selectedProfile.UseImage;
                                if (context.selectedProfile.UseImage)
                                {
                                    // The image falls back in three steps: the profile image if
                                    // its file exists, then the settings image if that file
                                    // exists, then the built-in default from resources.
                                    // ImageOrigin records which source was used. For example, a
                                    // missing profile image with an existing settings image gives
                                    // ImagePath = the settings path and origin SETTINGS.
                                    string profileImagePath = QuameLor.Core.ImagePathResolver.ResolveSignatureImagePath(context.selectedProfile.SignatureImageFile, false);
                                    if (QuameLor.Core.Util.FileExistsSafe(profileImagePath))
                                    {
                                        context.signatureProperties.ImagePath = profileImagePath;
                                        context.signatureProperties.ImageOrigin = QuameLor.VisualSignatureImageOrigin.SIGNING_PROFILE;
                                    }
                                    else
                                    {
                                        // Two log messages tell an empty resolved path apart from
                                        // a path whose file does not exist.
                                        if (string.IsNullOrWhiteSpace(profileImagePath))
                                        {
                                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(387405), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                        }
                                        else
                                        {
                                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(387532) + profileImagePath + StringTable.GetString2(387587), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                        }

                                        // With no UserData, the null-conditional passes a null
                                        // path to the existence check.
                                        if (QuameLor.Core.Util.FileExistsSafe(QuameLor.Core.Common.UserData?.SigImagePath))
                                        {
                                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(387678), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                            context.signatureProperties.ImagePath = QuameLor.Core.Common.UserData.SigImagePath;
                                            context.signatureProperties.ImageOrigin = QuameLor.VisualSignatureImageOrigin.SETTINGS;
                                        }
                                        else
                                        {
                                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(387767), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                            context.signatureProperties.ImagePath = QuameLor.Core.Util.GetDefaultSignatureImageFileFromResources();
                                            context.signatureProperties.ImageOrigin = QuameLor.VisualSignatureImageOrigin.DEFAULT;
                                        }
                                    }
                                }
                            }

                            // Logs the chosen profile, then the certificate's subject, issuer,
                            // expiry date and crypto provider, followed by timestamp, signature
                            // type, reason, locality and text.
                            QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(387870), context.selectedProfile), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(387929) + context.certificate.SubjectName.CommonName + StringTable.GetString2(387994) + context.certificate.IssuerName.CommonName + StringTable.GetString2(388017) + context.certificate.ValidTo.ToShortDateString() + StringTable.GetString2(291382) + QuameLor.Core.Util.StringValueOrNullStr(context.certificate.GetCryptoProviderName()), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(388040), context.signatureProperties.AddTimestamp), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(388075), context.signatureProperties.SigType), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(134597) + QuameLor.Core.Util.StringValueOrNullStr(context.signatureProperties.Reason), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388098) + QuameLor.Core.Util.StringValueOrNullStr(context.signatureProperties.Locality), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            if (!context.selectedProfile.UseText)
                            {
                                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388123), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            }
                            else
                            {
                                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388160) + QuameLor.Core.Util.StringValueOrNullStr(context.selectedProfile.Text), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            }
                        }
                        else if (context.selectedProfile.Type == QuameLor.Core.SigningProfiles.SigningProfile.SigningProfileType.StandaloneTimeStamp)
                        {
                            // A standalone timestamp profile only turns on AddTimestamp and, under
                            // the same TSA conditions as above, sets the custom TSA. No
                            // certificate is assigned, so context.certificate stays null.
                            context.signatureProperties.AddTimestamp = true;
                            QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(388177), context.selectedProfile), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            if (!string.IsNullOrEmpty(context.selectedProfile.TSA?.Url) && QuameLor.Core.SigningProfiles.SigningProfilesManager.CustomTSAAllowed)
                            {
                                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388246) + context.selectedProfile.TSA.Url, QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                context.signatureProperties.TSAURL = context.selectedProfile.TSA.Url;
                                context.signatureProperties.TSAUsername = context.selectedProfile.TSA.User;
                                context.signatureProperties.TSAPassword = context.selectedProfile.TSA.Password;
                            }
                        }
                    }
                    else
                    {
                        // In the fallback dialog, Bluetooth certificates are hidden when raw
                        // Office files are in the list, matching the SBT restriction used for
                        // profiles. eToken certificates are listed in every case.
                        hasRawOffice = form.ContainsRawOfficeFiles();
                        certDialog.Options.AllowBluetoothCertificatesListing = !hasRawOffice;
                        certDialog.Options.AllowETokenCertificatesListing = true;
                        // Cancel marks the run as canceled. Any other result copies the
                        // certificate, chain, timestamp choice, reason, locality, Bluetooth info
                        // and visualization choice from the dialog.
                        if (certDialog.ShowDialog(form) == DialogResult.Cancel)
                        {
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388293), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            canceled = true;
                        }
                        else
                        {
                            useVisualization = certDialog.UseVisualization;
                            context.certificate = certDialog.selectedCert;
                            context.signatureProperties.CertStorage = certDialog.chainStorage;
                            context.signatureProperties.AddTimestamp = certDialog.UseTimeStamp;
                            context.signatureProperties.Reason = certDialog.Reason;
                            context.signatureProperties.Locality = certDialog.Locality;
                            context.signatureProperties.SigType = QuameLor.Core.SignLog.SignatureType.PAdES;
                            context.signatureProperties.BluetoothCertInfo = certDialog.BluetoothCertInfo;
                        }
                    }

                    if (!canceled)
                    {
                        // These settings apply to every run that has not been canceled: an empty
                        // contact, messages turned off, and Bluetooth certificate passwords
                        // remembered for the batch.
                        context.signatureProperties.Contact = "";
                        context.signatureProperties.DisableMessages = true;
                        context.signatureProperties.BluetoothRememberBatchSigningCertPass = true;
                        // Only timestamped runs keep the document undisposed and turn off the
                        // global SSL environment's memory manager, and this method does not switch
                        // either back.
                        if (context.signatureProperties.AddTimestamp)
                        {
                            context.signatureProperties.DisposeDocument = false;
                            global::SBSSLCommon.__Global.SSLEnvironment().MemoryManager.Enabled = false;
                        }

                        // When raw Office files are in the list with visualization on, the user is
                        // asked. Yes turns visualization off and continues, and any other answer
                        // cancels the run.
                        if (useVisualization)
                        {
                            hasRawOffice = form.ContainsRawOfficeFiles();
                            if (hasRawOffice)
                            {
                                if (QuameLor.Core.Util.ShowMessage(form, ErrorMessages2.Warning_Batch_Visualization_RawOfficeInList, ErrorMessages2.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                                {
                                    canceled = true;
                                }
                                else
                                {
                                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388368), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                    useVisualization = false;
                                }
                            }
                        }
                    }

                    if (!canceled && useVisualization)
                    {
                        // The preview file is the first file with location R_ESignature or, if
                        // there is none, the first with R_Desktop. For example, with files
                        // [Desktop A, ESignature B] the preview uses B. Files at other locations
                        // are never picked.
                        BatchSignForm.BatchFile previewFile = form.files.FirstOrDefault(file => file.Location == QuameLor.Core.Common.PreviewPathLocation.R_ESignature)
                            ?? form.files.FirstOrDefault(file => file.Location == QuameLor.Core.Common.PreviewPathLocation.R_Desktop);
                        if (previewFile != null)
                        {
                            BatchSignPreviewForm previewForm = new BatchSignPreviewForm(previewFile);
                            // OK with area selection stores the page in the properties and the
                            // area on the form. OK with an existing field marks the signature as
                            // going into that empty field. OK with neither sets no placement, and
                            // any result other than OK cancels the run.
                            if (previewForm.ShowDialog(form) == DialogResult.OK)
                            {
                                if (previewForm.UsesAreaSelection)
                                {
                                    context.signatureProperties.VisSignPage = previewForm.AreaPage;
                                    form.VisualizationArea = previewForm.VisualizationArea;
                                    QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(388433), form.VisualizationArea.GetType().Name, context.signatureProperties.VisSignPage, form.VisualizationArea), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                }
                                else if (previewForm.UsesExistingField)
                                {
                                    context.signatureProperties.SigningEmptyField = true;
                                    context.signatureProperties.EmptySignatureFieldName = previewForm.SelectedFieldName;
                                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388482) + QuameLor.Core.Util.StringValueOrNullStr(context.signatureProperties.EmptySignatureFieldName), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                }
                            }
                            else
                            {
                                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388539), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                canceled = true;
                            }
                        }
                        else
                        {
                            // With no file to preview, an error prompt asks the user. Yes
                            // continues without visualization, and any other answer cancels the
                            // run.
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388638), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                            if (QuameLor.Core.Util.ShowMessage(form, ErrorMessages2.Error_Batch_Visualization_NoPreviewPath, ErrorMessages2.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Hand) != DialogResult.Yes)
                            {
                                canceled = true;
                            }
                            else
                            {
                                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388368), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                useVisualization = false;
                            }
                        }
                    }

                    if (!canceled)
                    {
                        if (useVisualization)
                        {
                            // The profile image is offered only when the selection returned a
                            // profile that visualizes, uses an image and has an existing image
                            // file. Otherwise the settings image is offered. For example, on the
                            // certificate-dialog path selectedProfile is null, so the resolver
                            // gets null, useProfileImage is false and the origin is SETTINGS.
                            string profileImagePath = QuameLor.Core.ImagePathResolver.ResolveSignatureImagePath(context.selectedProfile?.SignatureImageFile, false);
                            bool useProfileImage = selection.Result == DialogResult.OK && context.selectedProfile != null && context.selectedProfile.Visualize && context.selectedProfile.UseImage && QuameLor.Core.Util.FileExistsSafe(profileImagePath);
                            string offeredImagePath = (useProfileImage ? profileImagePath : QuameLor.Core.Common.UserData.SigImagePath);
                            QuameLor.VisualSignatureImageOrigin visualSignatureImageOrigin = (useProfileImage ? QuameLor.VisualSignatureImageOrigin.SIGNING_PROFILE : QuameLor.VisualSignatureImageOrigin.SETTINGS);
                            // Yes keeps the offered image, and No switches to the default image
                            // from resources. Any other answer leaves ImagePath as it was set
                            // earlier.
                            DialogResult dialogResult = QuameLor.Core.Util.CheckUserDefinedImage(form, offeredImagePath, visualSignatureImageOrigin);
                            if (dialogResult == DialogResult.Yes)
                            {
                                if (useProfileImage)
                                {
                                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388707) + QuameLor.Core.Util.StringValueOrNullStr(offeredImagePath), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                }
                                else
                                {
                                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388776) + QuameLor.Core.Util.StringValueOrNullStr(offeredImagePath), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                }

                                context.signatureProperties.ImagePath = offeredImagePath;
                                if (context.signatureProperties.ImageOrigin != QuameLor.VisualSignatureImageOrigin.Unknown)
                                {
                                    context.signatureProperties.ImageOrigin = visualSignatureImageOrigin;
                                }
                            }
                            else if (dialogResult == DialogResult.No)
                            {
                                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(388829), QuameLor.Core.Logging.Logger.Verbosity.Normal);
                                context.signatureProperties.ImagePath = QuameLor.Core.Util.GetDefaultSignatureImageFileFromResources();
                                context.signatureProperties.ImageOrigin = QuameLor.VisualSignatureImageOrigin.DEFAULT;
                            }
                        }

                        // Switches the form into running mode: the start button becomes a cancel
                        // button, the cursor waits, every list row gets a white background, and
                        // the progress bar runs from 0 up to the number of files.
                        form.startButton.Text = QuameLor.Core.Properties.Resources.BtnCancel;
                        form.Cursor = Cursors.WaitCursor;
                        for (int i = 0; i < form.fileListView.Items.Count; i++)
                        {
                            form.fileListView.Items[i].BackColor = Color.White;
                        }

                        form.progressBar.Value = 0;
                        form.progressBar.Maximum = form.files.Count;
                        // A new worker is created for each run that can start, so its handlers
                        // belong to this run's context and are never attached twice.
                        if (form.signWorker == null || !form.signWorker.IsBusy)
                        {
                            // An idle worker is disposed before it is replaced. If the worker is
                            // busy, nothing is replaced, the check below skips the start, and the
                            // task still completes normally.
                            form.signWorker?.Dispose();
                            form.signWorker = new System.ComponentModel.BackgroundWorker();
                            form.signWorker.DoWork += context.OnDoWork;
                            form.signWorker.RunWorkerCompleted += context.OnRunWorkerCompleted;
                        }

                        if (!form.signWorker.IsBusy)
                        {
                            // The termination reason is reset before the new worker starts, so an
                            // earlier run's reason does not affect this one.
                            form.mTermination = eTerminationReason.None;
                            Button addButton = form.addButton;
                            Button removeButton = form.removeButton;
                            LinkLabel browseLink = form.browseLinkLabel;
                            LinkLabel clearLink = form.clearLinkLabel;
                            // The chained assignments pass false along, so the open-folder check
                            // box, browse button, both links, and the remove and add buttons are
                            // all disabled during the run.
                            bool flag2 = (form.openFolderCheckBox.Enabled = (form.browseButton.Enabled = false));
                            bool flag3 = (clearLink.Enabled = flag2);
                            bool flag4 = (browseLink.Enabled = flag3);
                            bool flag5 = (removeButton.Enabled = flag4);
                            addButton.Enabled = flag5;
                            CheckBox showErrorsCheckBox = form.showErrorsCheckBox;
                            CheckBox stopOnErrorCheckBox = form.stopOnErrorCheckBox;
                            // The three error-option check boxes are disabled the same way.
                            flag4 = (form.showErrorReportCheckBox.Enabled = false);
                            flag5 = (stopOnErrorCheckBox.Enabled = flag4);
                            showErrorsCheckBox.Enabled = flag5;
                            form.progressPanel.Visible = true;
                            // JobID comes from the static jobCounter, which goes up by one for
                            // each started run and is shared by all instances of the form. For
                            // example, a counter of 4 gives JobID "5".
                            context.signatureProperties.UIContext = form;
                            QuameLor.Core.SignatureProperties signatureProperties = context.signatureProperties;
                            int jobNumber = BatchSignForm.jobCounter + 1;
                            BatchSignForm.jobCounter = jobNumber;
                            signatureProperties.JobID = jobNumber.ToString();
                            // The properties reach the DoWork handler as its argument. The task
                            // completes once the worker has started, not when signing finishes.
                            form.signWorker.RunWorkerAsync(context.signatureProperties);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Marks the routine as finished and faults the returned task with the caught
                    // exception.
                    State = -2;
                    Builder.SetException(exception);
                    return;
                }

                // Normal completion, including every canceled path, ends here with a successful
                // result.
                State = -2;
                Builder.SetResult();
            }
        }
    }
}
