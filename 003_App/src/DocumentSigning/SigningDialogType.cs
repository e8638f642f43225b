/*
 * Lets the user pick a signing profile by alias and confirm it, either for signing or for
 * standalone timestamping. Selecting an entry looks up the current user's profile, stores it and
 * shows a summary whose severity comes from BuildProfileInfo. Confirming checks that stored
 * profile against the optional restrictions and passes on to the base confirmation only when that
 * check returns OK.
 */
namespace DocumentSigning
{
    using QuameLor.Core;
    using QuameLor.Core.Properties;
    using QuameLor.Core.SigningProfiles;
    using System;
    using System.Text;
    using System.Windows.Forms;

    public class SigningDialogType : ProfileSelectorBase
    {
        /// <summary>
        /// Set only by OnSelectedIndexChanged; it stays null after a failed lookup, and then
        /// OnConfirmAsync does nothing.
        /// </summary>
        private QuameLor.Core.SigningProfiles.SigningProfile selectedProfile;
        /// <summary>
        /// When null, confirmation skips the profile check and EC certificates are never flagged as
        /// a warning.
        /// </summary>
        private readonly QuameLor.Core.SigningProfiles.SigningProfileRestrictions restrictions;
        private readonly IWin32Window ownerWindow;
        private readonly DialogType mDialogType;
        private readonly QuameLor.Core.SignatureType mSignatureType;

        public QuameLor.Core.SigningProfiles.SigningProfile SelectedProfile
        {
            get
            {
                return this.selectedProfile;
            }
            private set
            {
                this.selectedProfile = value;
            }
        }

        protected override void OnSelectedIndexChanged(object sender, EventArgs args)
        {
            base.OnSelectedIndexChanged(sender, args);
            // The list entry's text is used as the alias to look up among the current user's
            // profiles.
            this.SelectedProfile = QuameLor.Core.SigningProfiles.SigningProfilesManager.FindProfileWithAliasForCurrentUser(base.SelectedText);
            if (this.SelectedProfile == null)
            {
                Util.ShowMessage(this, string.Format(UiMessages.Error_SelectedSigningProfileNotFound_Detail, base.SelectedText), UiMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
            }
            else
            {
                Logger.Log(string.Format(Resources.SigningProfileSelector_Selected, base.SelectedIndex, this.SelectedProfile?.Alias), Logger.Verbosity.DEBUG);
                // The heading wording depends on whether this dialog is for standalone
                // timestamping or for signing.
                this.ShowLastSelectedProfile(string.Format((this.mDialogType == SigningDialogType.DialogType.StandaloneTimeStamp) ? UiMessages.Message_TimeStamp_UsingProfile : UiMessages.Message_Sign_UsingProfile, this.SelectedProfile.Alias));
                this.ShowProfileInfo(this.SelectedProfile);
            }
        }

        private void ShowProfileInfo(QuameLor.Core.SigningProfiles.SigningProfile profile)
        {
            if (profile != null)
            {
                // A PKCS11 profile with no certificate gets a resolution attempt, using the owner
                // window, before the summary is built, because BuildProfileInfo reads
                // profile.Certificate again.
                if ((profile.Type == QuameLor.Core.SigningProfiles.SigningProfile.SigningProfileType.PKCS11) && (profile.Certificate == null))
                {
                    SBX509.TElX509Certificate certificate = profile.ResolveCertificate(false, this.ownerWindow);
                }
                ProfileSelectorBase.InfoType type;
                this.ShowSigningProfileInfo(true, this.BuildProfileInfo(profile, out type), type);
            }
        }

        /// <summary>
        /// Returns one line per property for PKCS11 profiles and a single sentence for timestamping
        /// profiles that add a timestamp. Any other profile gives an empty string, and a null
        /// profile gives null.
        /// </summary>
        private string BuildProfileInfo(QuameLor.Core.SigningProfiles.SigningProfile profile, out ProfileSelectorBase.InfoType infoType)
        {
            // Severity starts at Info and later checks raise it. The last assignment wins, so the
            // Error for timestamping off replaces an earlier Warning. Example: an EC certificate
            // with EC disallowed sets Warning, then AddTimeStamp false in a StandaloneTimeStamp
            // dialog ends at Error.
            infoType = ProfileSelectorBase.InfoType.Info;
            if (profile == null)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            if (profile.Type == QuameLor.Core.SigningProfiles.SigningProfile.SigningProfileType.PKCS11)
            {
                if (profile.Certificate == null)
                {
                    builder.AppendLine(UiMessages.SigningProfile_Info_NoCertificate);
                    infoType = ProfileSelectorBase.InfoType.Warning;
                }
                else
                {
                    StringBuilder builder2 = builder;
                    string certificate_Info_Certificate = UiMessages.SigningProfile_Info_Certificate;
                    SBX509.TName subjectName = profile.Certificate.SubjectName;
                    string commonName = subjectName.CommonName;
                    DateTime validTo = profile.Certificate.ValidTo;
                    // Shows the subject common name and the expiry date, formatted with the shared
                    // date format resource.
                    StringBuilder builder3 = builder2.AppendLine(string.Format(certificate_Info_Certificate, commonName, validTo.ToString(QuameLor.Core.Properties.Resources.Format_Date)));
                    // EC key material is always mentioned, but it raises a warning only when
                    // restrictions exist and forbid EC certificates.
                    if (profile.Certificate.KeyMaterial is SBPublicKeyCrypto.TElECKeyMaterial)
                    {
                        builder.AppendLine(UiMessages.SigningProfile_Info_Certificate_EC);
                        if (this.restrictions != null && !this.restrictions.ECCertsAllowed)
                        {
                            infoType = ProfileSelectorBase.InfoType.Warning;
                        }
                    }
                }
                if (profile.Visualize)
                {
                    StringBuilder builder4 = builder.AppendLine(UiMessages.SigningProfile_Info_Visualization);
                }
                if (profile.AddTimeStamp)
                {
                    string str = UiMessages.SigningProfile_Info_TimeStamp;
                    if (profile.TSA != null)
                    {
                        // The TSA URL is added only when the profile has TSA parameters.
                        str = str + " (URL: " + profile.TSA.Url + ")";
                    }
                    StringBuilder builder5 = builder.AppendLine(str);
                }
                else if (this.mDialogType == SigningDialogType.DialogType.StandaloneTimeStamp)
                {
                    // A PKCS11 profile with timestamping off cannot serve a standalone timestamp
                    // dialog, so this is reported at Error severity.
                    StringBuilder builder6 = builder.AppendLine(UiMessages.SigningProfile_Info_TimeStampingOff);
                    infoType = ProfileSelectorBase.InfoType.Error;
                }
                if (!string.IsNullOrEmpty(profile.Reason))
                {
                    builder.AppendLine(string.Format(UiMessages.SigningProfile_Info_Reason, profile.Reason));
                }
                if (!string.IsNullOrEmpty(profile.Location))
                {
                    StringBuilder builder7 = builder.AppendLine(string.Format(UiMessages.SigningProfile_Info_Location, profile.Location));
                }
            }
            else if ((profile.Type == QuameLor.Core.SigningProfiles.SigningProfile.SigningProfileType.Timestamping) && profile.AddTimeStamp)
            {
                StringBuilder builder8 = builder.Append(UiMessages.SigningProfile_Info_StandaloneTimeStamp);
                if (profile.TSA != null)
                {
                    StringBuilder builder9 = builder.Append(" (URL: " + profile.TSA.Url + ")");
                }
                // The closing period comes after the optional URL, so the text reads as the
                // message, then " (URL: ...)", then ".".
                builder.Append(".");
            }
            return builder.ToString();
        }

        protected override async void OnConfirmAsync(object sender, EventArgs args)
        {
            if (this.SelectedProfile == null)
            {
                return;
            }
            Logger.Log("OK Button Clicked. Checking signing profile \"" + this.SelectedProfile.Alias + "\"...", Logger.Verbosity.DEBUG);
            // The control stays disabled while the awaited restriction check runs and is enabled
            // again whether or not confirmation goes ahead.
            this.Enabled = false;
            // Without restrictions the profile is accepted as it is; otherwise only a
            // DialogResult.OK from the check lets confirmation go on.
            bool proceed = this.restrictions == null;
            if (!proceed)
            {
                proceed = await this.restrictions.CheckSigningProfile(this.SelectedProfile, this.mSignatureType, this.ownerWindow) == DialogResult.OK;
            }
            if (proceed)
            {
                base.OnConfirmAsync(sender, args);
            }
            this.Enabled = true;
        }

        /// <summary>
        /// Chooses the heading wording and decides whether a profile with timestamping off is shown
        /// as an error.
        /// </summary>
        public enum DialogType
        {
            Signature,
            StandaloneTimeStamp
        }
    }
}
