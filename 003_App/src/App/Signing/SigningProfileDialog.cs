/*
 * Lets the user pick a signing profile for a signature or for a standalone time stamp, shows a
 * summary of the chosen profile and checks it before handing off to the base dialog's signing
 * step. Profiles come from SigningProfilesManager, are filtered in time-stamp mode, and are
 * reloaded into the combo box when the manager reports a reloaded file or after the config dialog
 * has succeeded. Picking an item resolves SelectedProfile by alias and refreshes the info panel.
 * The sign action reads SelectedProfile and, when restrictions are set, awaits their check with
 * the form disabled before calling the base handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.SigningProfiles;
using SBPublicKeyCrypto;

namespace App.Signing
{
    public partial class SigningProfileDialog : ProfileDialogBase
    {
        /// <summary>
        /// Gets the selected signing profile.
        /// </summary>
        public SigningProfile SelectedProfile { get; private set; }

        /// <summary>
        /// Chooses the profile filter and message wording: StandaloneTimeStamp lists only profiles
        /// with their own non-default TSA and rates a profile without time stamping as an error.
        /// </summary>
        public enum DialogType
        {
            Signature,

            StandaloneTimeStamp
        }

        readonly SigningProfile mSigningProfileEmpty_Signature;
        /// <summary>
        /// When null, signing goes straight to the base handler with no profile check, and EC
        /// certificates never raise a warning.
        /// </summary>
        readonly SigningProfileRestrictions mSigningProfileRestrictions;
        /// <summary>
        /// Passed as the owner window to profile lookups, certificate resolution and restriction
        /// checks.
        /// </summary>
        readonly IWin32Window mOwnerWindow;
        readonly DialogType mDialogType;
        readonly SignatureType mSignatureType;

        /// <summary>
        /// Invoke runs the refresh on the form's UI thread and blocks until it finishes; the
        /// current selection is kept, or the empty signature profile is used when nothing is
        /// selected.
        /// </summary>
        void ChangedFileReloadedHandler()
        {
            Logger.Log(StringTable.GetString2(191480), Logger.Verbosity.Info);
            Invoke(new MethodInvoker(delegate()
            {
                RefreshSigningProfilesInUI(false, SelectedProfile ?? mSigningProfileEmpty_Signature);
            }));
        }

        /// <summary>
        /// Fills the combo box and preselects the index the manager reports for ProfileToSelect;
        /// with an empty list the combo box is left untouched and only the first-run label changes.
        /// </summary>
        void RefreshSigningProfilesInUI(bool RefreshOnlyCombobox, SigningProfile ProfileToSelect)
        {
            try
            {
                contentPanel.Cursor = Cursors.WaitCursor;

                ClearFirstRunLabel();

                //Filter (optional):
                Func<SigningProfile, bool> spFilter = null;
                if (mDialogType == DialogType.StandaloneTimeStamp)
                {
                    string defaultTsaUrl = Util.GetDefaultTSAURL();
                    // Keeps a profile only if it adds a time stamp, has a TSA URL, and that URL
                    // differs from the default ignoring case; e.g. a URL equal to the default
                    // except for letter case is dropped.
                    spFilter = delegate (SigningProfile sp)
                    {
                        return sp.AddTimeStamp && sp.TSA?.Url != null && !sp.TSA.Url.EqualsIgnoreCase(defaultTsaUrl);
                    };
                }

                List<SigningProfile> signingProfiles = SigningProfilesManager.GetSigningProfilesForCurrentUser(RefreshOnlyCombobox, false, false, mOwnerWindow, spFilter);
                if (signingProfiles.Count > 0)
                {
                    int selectIndex = SigningProfilesManager.GetProfileIndex(ProfileToSelect);
                    SetSigningProfileComboItems(signingProfiles.ToArray(), selectIndex);

                    // Only a single profile gets selection enabled here; with two or more this
                    // call is skipped.
                    if (signingProfiles.Count == 1)
                    {
                        EnableSelection(true);
                    }
                }

                ShowFirstRunLabel(signingProfiles.Count > 0);
            }
            finally
            {
                // In finally so the wait cursor is reset even when loading profiles throws.
                contentPanel.Cursor = Cursors.Default;
            }
        }

        protected override void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            base.OnSelectedIndexChanged(sender, e);

            // Resolved by the displayed alias text, not by index; if nothing matches,
            // SelectedProfile stays null, an error is shown and the info panel is not updated,
            // which also makes the sign action return early.
            SelectedProfile = SigningProfilesManager.FindProfileWithAliasForCurrentUser(SelectedText);

            if (SelectedProfile == null)
            {
                Util.ShowMessage(this, String.Format(ErrorMessages2.Error_SelectedSigningProfileNotFound_Detail, SelectedText), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                return;
            }

            Logger.Log(String.Format("Using '{0}' ({1})...", SelectedIndex, SelectedProfile?.Alias), Logger.Verbosity.Info);

            ShowLastSelectedProfile(String.Format(mDialogType == DialogType.StandaloneTimeStamp ? ErrorMessages2.Message_TimeStamp_UsingProfile : ErrorMessages2.Message_Sign_UsingProfile, SelectedProfile.Alias));

            ShowSigningProfileInfo(SelectedProfile);
        }

        /// <summary>
        /// A signature profile without a certificate gets one resolved first so the summary can
        /// show certificate details.
        /// </summary>
        void ShowSigningProfileInfo(SigningProfile spToShowInfoFor)
        {
            if (spToShowInfoFor == null)
            {
                return;
            }

            if (spToShowInfoFor.Type == SigningProfile.SigningProfileType.Signature)
            {
                if (spToShowInfoFor.Certificate == null)
                {
                    // The callback answers false for every check error and the result is
                    // discarded; if Certificate is still null afterwards, the text reports no
                    // certificate.
                    _ = spToShowInfoFor.ResolveCertificate(delegate (SigningProfileCheckError err, object ctx)
                    {
                        return false;
                    }, mOwnerWindow);
                }
            }

            InfoType infoType;
            ShowSigningProfileInfo(true, GetSigningProfileInfoText(spToShowInfoFor, out infoType), infoType);
        }

        /// <summary>
        /// Builds one line per applicable property and rates it: Info by default, Warning for a
        /// missing certificate or a disallowed EC key, Error when the time-stamp dialog gets a
        /// profile without time stamping. Later ratings overwrite earlier ones, so no certificate
        /// plus no time stamp in time-stamp mode ends as Error.
        /// </summary>
        string GetSigningProfileInfoText(SigningProfile spToShowInfoFor, out InfoType infoType)
        {
            infoType = ProfileDialogBase.InfoType.Info;

            if (spToShowInfoFor == null)
            {
                return null;
            }

            StringBuilder defaultText = new StringBuilder();

            if (spToShowInfoFor.Type == SigningProfile.SigningProfileType.Signature)
            {
                if (spToShowInfoFor.Certificate == null)
                {
                    _ = defaultText.AppendLine(ErrorMessages2.SigningProfile_Info_NoCertificate);
                    infoType = ProfileDialogBase.InfoType.Warning;
                }
                else
                {
                    _ = defaultText.AppendLine(String.Format(ErrorMessages2.SigningProfile_Info_Certificate, spToShowInfoFor.Certificate.SubjectName.CommonName, spToShowInfoFor.Certificate.ValidTo.ToString(QuameLor.Core.Properties.Resources.Format_Date)));

                    // An EC key only warns when restrictions exist and forbid EC certificates;
                    // otherwise it is just noted.
                    if (spToShowInfoFor.Certificate.KeyMaterial is TElECKeyMaterial)
                    {
                        _ = defaultText.AppendLine(ErrorMessages2.SigningProfile_Info_Certificate_EC);

                        if (mSigningProfileRestrictions != null && !mSigningProfileRestrictions.ECCertsAllowed)
                        {
                            infoType = ProfileDialogBase.InfoType.Warning;
                        }
                    }
                }

                if (spToShowInfoFor.Visualize)
                {
                    // A custom image counts only if its file exists; e.g. a missing image file
                    // with empty Text falls through to the plain visualization line.
                    if (spToShowInfoFor.UsesCustomSignatureImage() && spToShowInfoFor.SignatureImageFileExists())
                    {
                        if (!String.IsNullOrEmpty(spToShowInfoFor.Text))
                        {
                            _ = defaultText.AppendLine(String.Format(ErrorMessages2.SigningProfile_Info_VisualizationWithCustomTextAndImage, spToShowInfoFor.Text));
                        }
                        else
                        {
                            _ = defaultText.AppendLine(String.Format(ErrorMessages2.SigningProfile_Info_VisualizationWithCustomImage));
                        }
                    }
                    else if (!String.IsNullOrEmpty(spToShowInfoFor.Text))
                    {
                        _ = defaultText.AppendLine(String.Format(ErrorMessages2.SigningProfile_Info_VisualizationWithCustomText, spToShowInfoFor.Text));
                    }
                    else
                    {
                        _ = defaultText.AppendLine(ErrorMessages2.SigningProfile_Info_Visualization);
                    }
                }

                if (spToShowInfoFor.AddTimeStamp)
                {
                    string timeStampDetails = ErrorMessages2.SigningProfile_Info_TimeStamp;
                    if (spToShowInfoFor.TSA != null)
                    {
                        // Yields the label, " @ ", the URL and a trailing space; without a TSA
                        // only the label is shown.
                        timeStampDetails += " @ " + spToShowInfoFor.TSA.Url + " ";
                    }
                    _ = defaultText.AppendLine(timeStampDetails);
                }
                else if (mDialogType == DialogType.StandaloneTimeStamp)
                {
                    _ = defaultText.AppendLine(ErrorMessages2.SigningProfile_Info_TimeStampingOff);
                    infoType = ProfileDialogBase.InfoType.Error;
                }

                if (!String.IsNullOrEmpty(spToShowInfoFor.Reason))
                {
                    _ = defaultText.AppendLine(String.Format(ErrorMessages2.SigningProfile_Info_Reason, spToShowInfoFor.Reason));
                }

                if (!String.IsNullOrEmpty(spToShowInfoFor.Location))
                {
                    _ = defaultText.AppendLine(String.Format(ErrorMessages2.SigningProfile_Info_Location, spToShowInfoFor.Location));
                }
            }
            else if (spToShowInfoFor.Type == SigningProfile.SigningProfileType.StandaloneTimeStamp)
            {
                if (spToShowInfoFor.AddTimeStamp)
                {
                    // Standalone time-stamp profiles give one unterminated sentence ending in a
                    // period; with AddTimeStamp off an empty string is returned.
                    _ = defaultText.Append(ErrorMessages2.SigningProfile_Info_StandaloneTimeStamp);
                    if (spToShowInfoFor.TSA != null)
                    {
                        _ = defaultText.Append(" @ " + spToShowInfoFor.TSA.Url + " ");
                    }
                    _ = defaultText.Append(".");
                }
            }

            return defaultText.ToString();
        }

        /// <summary>
        /// Three paths: no restrictions calls the base directly; NoCheck mode checks with errors
        /// ignored and, on Retry, offers the config dialog; otherwise only an OK check signs.
        /// Enabled is false while a check is awaited so the action cannot start twice.
        /// </summary>
        protected override async void OnCheckAndSignAsync(object sender, EventArgs e)
        {
            if (SelectedProfile == null)
            {
                return;
            }

            Logger.Log($"Trying to create '{SelectedProfile.Alias}' signing certificate...", Logger.Verbosity.Info);

            Enabled = false;

            if (mSigningProfileRestrictions == null) //not signing profile selection or no restriction
            {
                base.OnCheckAndSignAsync(sender, e);
                Enabled = true;
                return;
            }

            if (Common.SpecMode == SpecialMode.NoCheck)
            {
                // Only OK signs; Retry maps CheckError to a message, and any other result just
                // re-enables the form.
                DialogResult dsProfile = await mSigningProfileRestrictions.CheckSigningProfile(SelectedProfile, mSignatureType, mOwnerWindow, true, CheckErrorFilter.Ignore);
                if (dsProfile == DialogResult.OK)
                {
                    base.OnCheckAndSignAsync(sender, e);
                }
                else if (dsProfile == DialogResult.Retry)
                {
                    string issue = null;
                    if (mSigningProfileRestrictions.CheckError == SigningProfileCheckError.CertificateNotSet)
                    {
                        issue = UiStrings.SigningProfileIssue_CertificateNotSet;
                    }
                    else if (mSigningProfileRestrictions.CheckError == SigningProfileCheckError.CertificateNotFoundOrExpired)
                    {
                        issue = UiStrings.SigningProfileIssue_CertificateNotFound;
                    }
                    else if (mSigningProfileRestrictions.CheckError == SigningProfileCheckError.CertificateExpired)
                    {
                        // Expiry is converted to local time before formatting; the not-yet-valid
                        // case below uses ValidFrom the same way.
                        string used = SelectedProfile.Certificate.ValidTo.ToLocalTime().ToString(QuameLor.Core.Properties.Resources.Format_DateTime_atHM);
                        issue = String.Format(UiStrings.SigningProfileIssue_CertificateExpired,
                                            SelectedProfile.Certificate.SubjectName.CommonName, used);
                    }
                    else if (mSigningProfileRestrictions.CheckError == SigningProfileCheckError.CertificateNotYetValid)
                    {
                        string used = SelectedProfile.Certificate.ValidFrom.ToLocalTime().ToString(QuameLor.Core.Properties.Resources.Format_DateTime_atHM);
                        issue = String.Format(UiStrings.SigningProfileIssue_CertificateNotYetValid,
                                            SelectedProfile.Certificate.SubjectName.CommonName, used);
                    }

                    // Check errors outside the four mapped kinds leave issue null, so no prompt
                    // appears.
                    if (issue != null)
                    {
                        DialogResult ds = Util.ShowMessage(this, String.Format(UiStrings.Warning_Sign_SigningProfileIssue, SelectedProfile.Alias, issue), ErrorMessages2.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, false);
                        if (ds == DialogResult.OK)
                        {
                            ConfigDialog sd = new ConfigDialog(null);
                            DialogResult sdDialogResult = sd.ShowDialog(this, true);
                            // Profiles are reloaded only when the config dialog reports success;
                            // the reload is asynchronous and hands its list to RefreshSigningList.
                            if (sd.ConfigProcessedSuccessfully)
                            {
                                bool saveFileOnlyForNextRun = sd.SaveFileOnlyForNextRun();

                                SigningProfilesManager.GetSigningProfilesAsync(this, true, false, false, this, RefreshSigningList);
                            }
                        }
                    }
                }
                Enabled = true;
                return;
            }

            // Strict path with no error filter; anything but OK skips signing.
            DialogResult ds1 = await mSigningProfileRestrictions.CheckSigningProfile(SelectedProfile, mSignatureType, mOwnerWindow, false, null);
            if (ds1 == DialogResult.OK)
            {
                base.OnCheckAndSignAsync(sender, e);
            }

            Enabled = true;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.ClientSize = new System.Drawing.Size(461, 216);
            this.Name = StringTable.GetString2(191749);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingHandler);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Detaches from the reload event so a later reload no longer calls Invoke on this form
        /// once it is closing.
        /// </summary>
        private void FormClosingHandler(object sender, FormClosingEventArgs e)
        {
            SigningProfilesManager.ChangedFileReloaded -= ChangedFileReloadedHandler;
        }

        /// <summary>
        /// The passed list is ignored: profiles are fetched again and the manager's default profile
        /// is preselected.
        /// </summary>
        void RefreshSigningList(List<SigningProfile> signingProfiles)
        {
            RefreshSigningProfilesInUI(false, SigningProfilesManager.GetDefaultSigningProfile(false));
        }
    }
}
