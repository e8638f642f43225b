/*
 * Decides whether a signing profile may be used for the current action by running a fixed chain of
 * checks, and returns DialogResult.OK only if every one passes. A failed check returns Retry, in
 * most cases after a warning dialog. The caller sets the public flags, the filter and the reason
 * text before calling CheckSigningProfile. Certificate checks run only for SignDocument profiles
 * when CertificateRequired is set. The certificate is resolved before any later step reads
 * signingProfile.Certificate.
 */
using System;
using System.Windows.Forms;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Properties;
using SBPublicKeyCrypto;

namespace QuameLor.Core.SigningProfiles
{
    public class SigningProfileRestrictions
    {
        /// <summary>
        /// These allow-flags default to true, so a storage or key type is rejected only when the
        /// caller sets its flag to false.
        /// </summary>
        public bool SBTCertsAllowed = true;
        public bool HSMCertsAllowed = true;
        public bool ECCertsAllowed = true;
        public bool CertificateRequired = true;
        /// <summary>
        /// Checks private key and public key lengths against the values stored in Windows Registry.
        /// </summary>
        public bool CompareKeyLengthWithRegistry = true;
        /// <summary>
        /// Defaults to false, so standalone timestamp profiles are rejected unless the caller
        /// enables them.
        /// </summary>
        public bool TimestampingProfileAllowed;
        /// <summary>
        /// A null filter skips the Web API certificate match entirely.
        /// </summary>
        public WebAPICertificateFilter WAPICertFilter;

        public string SBTNotAllowedReason;
        public string HSMNotAllowedReason;
        /// <summary>
        /// When it is non-empty, this text is appended on a new line to the timestamping warning.
        /// </summary>
        public string TimestampingProfileNotAllowedReason;

        public async System.Threading.Tasks.Task<DialogResult> CheckSigningProfile(SigningProfile signingProfile, SignatureType signatureType, IWin32Window parentForm)
        {
            Logger.Log("Checking signing profile: " + Util.StringValueOrNullStr(signingProfile?.Alias) + "...");
            Logger.Indent();
            // Starts as Retry so that each early return, and the finally log, report rejection;
            // only the last step sets OK.
            DialogResult ret = DialogResult.Retry;

            try
            {
                //Check the signing profile

                if (signingProfile == null)
                {
                    Logger.Log("Signing profile is null!");
                    return ret;
                }

                // This runs before the type check below because a StandaloneTimeStamp profile is
                // not SignDocument and would otherwise be accepted there.
                if (TimestampingProfileAllowed == false && signingProfile.Type == SigningProfile.SigningProfileType.StandaloneTimeStamp)
                {
                    Logger.Log("Timestamping profile isn't allowed for this action!");

                    var message = Resources.Warning_TimestampingProfileNotAllowedForCurrentAction;
                    if (!string.IsNullOrEmpty(TimestampingProfileNotAllowedReason))
                        message += "\r\n" + TimestampingProfileNotAllowedReason;

                    DialogResult result = Util.ShowMessage(parentForm
                        , message
                        , Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    return ret;
                }

                // Every type other than SignDocument is accepted here, skipping both the
                // certificate checks and the signature image download.
                if (signingProfile.Type != SigningProfile.SigningProfileType.SignDocument)
                {
                    ret = DialogResult.OK;
                    return ret;
                }

                if (CertificateRequired)
                {

                    if (signingProfile.UsesCertFromSBT() && SBTCertsAllowed == false)
                    {
                        Logger.Log("Profile with SecureBlackbox card certificate is not allowed for this action!");

                        DialogResult result = Util.ShowMessage(parentForm, Resources.Error_ProfileWithUnsupportedStorage_SBT, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);

                        return ret;
                    }

                    // eToken certificates count as HSM storage for this restriction.
                    if ((signingProfile.UsesCertFromNativeHSM() || signingProfile.UsesCertFromEToken()) && HSMCertsAllowed == false)
                    {
                        Logger.Log("Profile with HSM certificate is not allowed for this action!");

                        DialogResult result = Util.ShowMessage(
                            parentForm,
                            Resources.Error_ProfileWithUnsupportedStorage_HSM,
                            Resources.Warning, 
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation, 
                            false);

                        return ret;
                    }


                    // A null result rejects the profile without a message from this method; all
                    // later steps depend on Certificate being set here.
                    if (signingProfile.ResolveCertificate(true, parentForm) == null)
                        return ret;

                    if (!ECCertsAllowed)
                    {
                        // Rejects certificates whose key material is elliptic-curve when EC is
                        // disallowed.
                        if (signingProfile.Certificate.KeyMaterial is TElECKeyMaterial)
                        {
                            Util.ShowMessage(parentForm, Resources.Error_ProfileWithUnsupportedCert_EC, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);
                            return ret;
                        }
                    }

                    // A true return from this call means the profile is rejected.
                    if (signingProfile.DisplayWarningIfCertificateNotValid(parentForm))
                        return ret;

                    if (WAPICertFilter != null)
                    {
                        if (!WAPICertFilter.EvaluateCertificate(signingProfile.Certificate))
                        {
                            // The label is the public plural when the filter type is Public, and
                            // the qualified plural for any other type.
                            var certTypeStr = (WAPICertFilter.CertificateType == CertDlg.CertDlgOptions.CertificateType.Public) ? Resources.CertFilter_Public_Plural : Resources.CertFilter_Qualified_Plural;

                            Util.ShowMessage(parentForm, string.Format(Resources.Warning_ProfileCertDoesntMatchWebAPICertFilter, certTypeStr), Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);

                            return ret;
                        }
                    }

                    if (CompareKeyLengthWithRegistry)
                    {
                        if (!signingProfile.Certificate.CompareKeyLengthWithRegistry(parentForm))
                            return ret;
                    }

                    // A null result skips revocation handling, and the check continues as if it
                    // had passed.
                    var revChckResult = signingProfile.Certificate.CheckRevocationPseudoAsync(parentForm);

                    if (revChckResult != null)
                    {
                        // A revoked certificate is always rejected, but a failed check only
                        // prompts the user when RevocationCheckFailureAlert is enabled in registry
                        // settings; any answer other than Yes rejects.
                        if (revChckResult.Revoked)
                        {
                            Util.ShowMessage(parentForm, Resources.Warning_CertificateRevoked_Sign, Resources.Warning,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);
                            return ret;
                        }
                        else if (revChckResult.CheckSuccessful == false && Common.RegSettings.RevocationCheckFailureAlert)
                        {
                            if (Util.ShowMessage(parentForm, Resources.Warning_CertificateRevocationCheckFailure_Sign, Resources.Warning,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, false) != DialogResult.Yes)
                                return ret;
                        }
                    }
                }

                if (signatureType.HasFlag(SignatureType.VisualizedSignature))
                {
                    // The image is downloaded only if the profile visualizes, has no local image
                    // file and has an online source.
                    if (signingProfile.Visualize && !signingProfile.SignatureImageFileExists() && signingProfile.SignatureImageFileIsOnline())
                    {
                        Logger.Log("Signature image file isn't available locally, will try to download it from the server...");
                        await signingProfile.DownloadSignatureImageAsync(parentForm, null);
                    }
                }

                ret = DialogResult.OK;
            }
            finally
            {
                // The finally block pairs this with the Indent call above, so the log indentation
                // is restored and the final result is logged on every return path and on
                // exceptions.
                Logger.Unindent();
                Logger.Log("Signing profile check finished. Result: " + ret.ToString() + "...");
            }

            return ret;
        }
    }
}
