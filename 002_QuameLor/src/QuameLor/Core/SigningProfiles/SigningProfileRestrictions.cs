/*
 * Decides whether a signing profile may be used for an action, using a set of public switches, a
 * web API certificate filter and an async check method. The method first tests for a null profile
 * and then branches on the profile type. A signature profile that needs a certificate goes through
 * these checks in order: storage kind, certificate resolution, EC key ban, validity dates, web API
 * filter, key length and, when online, revocation. A standalone timestamp profile is checked only
 * against its own switch. Every failing check returns Retry and records its cause in CheckError.
 * The method returns OK only when execution reaches the end, after an optional download of the
 * signature image.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Cache;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace QuameLor.Core.SigningProfiles
{
    /// <summary>
    /// Set the public fields before calling CheckSigningProfile. One instance keeps the cause of
    /// its last failure in CheckError.
    /// </summary>
    public class SigningProfileRestrictions
    {
        /// <summary>
        /// Written only on failure paths and never cleared at the start of a check, so after a
        /// successful check it still holds any earlier cause. The revocation warnings are an
        /// exception: they set it even when the user lets the check go on to OK.
        /// </summary>
        public SigningProfileCheckError CheckError { get; private set; }

        /// <summary>
        /// Defaults to false, so standalone timestamp profiles are rejected unless a caller enables
        /// them.
        /// </summary>
        public bool TimestampingProfileAllowed;
        /// <summary>
        /// This and the next four switches default to true, so every restriction is on and the
        /// key-length comparison runs unless a caller turns it off.
        /// </summary>
        public bool SBTCertsAllowed = true;
        public bool HSMCertsAllowed = true;
        public bool ECCertsAllowed = true;
        public bool CertificateRequired = true;
        public bool CompareKeyLengthWithRegistry = true;
        /// <summary>
        /// When null, certificates are not filtered by type at all.
        /// </summary>
        public WebAPICertificateFilter WAPICertFilter;

        public string SBTNotAllowedReason;
        public string HSMNotAllowedReason;
        /// <summary>
        /// When non-empty, appended after a blank line to the generic timestamp warning.
        /// </summary>
        public string TimestampingProfileNotAllowedReason;


        /// <summary>
        /// Checks whether the specified signing profile can be actually used with respect to a set of restrictions (specified by this object).
        /// Optionally shows appropriate UI messages - confirmation for expired certificates, error messages about untrusted certificates etc. - to
        /// provide immediate information to the user when working with Signer's GUI.
        /// </summary>
        /// <param name="signingProfile">The signing profile being checked for validity.</param>
        /// <param name="signatureType">Signature type that is going to be generated using the supplied signing profile.</param>
        /// <param name="parentForm">The parent window for any message shown.</param>
        /// <param name="canChooseOtherProfile">
        /// If CheckSigningProfile fails, some specific messages might prove helpful. Such messages are only to be shown if the current action could actually allow
        /// the users to choose some other profile in their place.
        /// </param>
        /// <param name="showMessagePredicate">
        /// Optional argument allows the caller to hook into specific events, such as retrieving the actual error cause and/or cancelling any UI dialog from being shown.
        /// </param>
        /// <returns>The dialog user prompt response. OK when the signing profile has passed all checks required to generate the desired signature.</returns>
        public async Task<DialogResult> CheckSigningProfile(
            SigningProfile signingProfile, SignatureType signatureType,
            IWin32Window parentForm, bool canChooseOtherProfile,
            Func<SigningProfileCheckError, object, bool> showMessagePredicate = null
        )
        {
            // A null profile is logged through StringValueOrNullStr, so the begin line is written
            // even before the null check.
            Logger.Log(string.Format(Resources.Log_ProfileCheckingBegin,
                Util.StringValueOrNullStr(signingProfile?.Alias),
                signatureType
            ), Logger.Verbosity.DEFAULT);
            // Paired with Unindent in the finally block, so early returns inside the try leave the
            // indentation balanced.
            Logger.Indent();

            // Every early return passes this Retry value out, and the finally block logs it. Only
            // the assignment just before the finally block turns it into OK.
            var retval = DialogResult.Retry; // arbitrary
            try { 

            // A null profile returns Retry without calling the predicate or showing a message, and
            // CheckError is left as it was.
            if (signingProfile == null)
            {
                Logger.Log(Resources.Log_ProfileCheckingError_ProfileUndefined, Logger.Verbosity.DEFAULT);
                return retval;
            }

            else if (signingProfile.Type == SigningProfile.SigningProfileType.Signature)
            {
                // When false, every certificate check is skipped and signature profiles go
                // straight to the image step.
                if (CertificateRequired)
                {
                    // Use certificate is signing profile is SOLELY working with cert storages other than Native SBT store selected
                    if (signingProfile.UsesCertFromSBT() && !SBTCertsAllowed)
                    {
                        Logger.Log(Resources.Log_ProfileCheckingError_UsesSBTCertHereSBTDoesntWork, Logger.Verbosity.DEFAULT);
                        CheckError = SigningProfileCheckError.BluetoothCertificateNotSupported;
                        // This pattern repeats throughout. With no predicate the message is always
                        // shown; with a predicate, its answer decides. The null second argument
                        // means the message text is chosen here, not supplied by the check.
                        if (showMessagePredicate == null || showMessagePredicate(CheckError, /* msg defined directly */ null))
                            Util.ShowMessage(parentForm, canChooseOtherProfile
                                ? Resources.Error_ProfileWithUnsupportedStorage_SBT_OtherProfile
                                : Resources.Error_ProfileWithUnsupportedStorage_SBT_OtherCert,
                                Resources.Warning);
                        return retval;
                    }
                    // Use certificate is signing profile is SOLELY working with cert storages other than Native HSM selected
                    else if (signingProfile.UsesCertFromNativeHSM() || signingProfile.UsesCertFromEToken())
                    {
                        if (!HSMCertsAllowed)
                        {
                            Logger.Log(Resources.Log_ProfileCheckingError_UsesHSMCertHereHSMDoesntWork, Logger.Verbosity.DEFAULT);
                            CheckError = SigningProfileCheckError.RemoteCertificateNotSupported;
                            if (showMessagePredicate == null || showMessagePredicate(CheckError, /* msg defined directly */ null))
                                Util.ShowMessage(parentForm, canChooseOtherProfile
                                    ? Resources.Error_ProfileWithUnsupportedStorage_HSM_OtherProfile
                                    : Resources.Error_ProfileWithUnsupportedStorage_HSM_OtherCert,
                                    Resources.Warning);
                            return retval;
                        }
                        else if (Common.UserData == null || !Common.UserData.RemoteSigningAvailable)
                        {
                            Logger.Log(Resources.Log_ProfileCheckingError_UsesHSMCertButRoleMissing, Logger.Verbosity.DEFAULT);
                            CheckError = SigningProfileCheckError.RemoteSigningRoleNotSet;
                            if (showMessagePredicate == null || showMessagePredicate(CheckError, /* msg defined directly */ null))
                                Util.ShowMessage(parentForm, canChooseOtherProfile
                                    ? Resources.Error_ProfileWithHSMCertificateButRoleMissing_OtherProfile
                                    : Resources.Error_ProfileWithHSMCertificateButRoleMissing_OtherCert,
                                    Resources.Warning);
                            return retval;
                        }
                    }

                    // The lambda stores the error reported during resolution in CheckError. It
                    // returns the predicate's answer, or true when there is no predicate. A null
                    // result ends the check with Retry.
                    if (signingProfile.ResolveCertificate(
                        (err, msg) =>
                        {
                            CheckError = err;
                            if (showMessagePredicate != null) return showMessagePredicate(CheckError, msg);
                            return true;
                        }, 
                        parentForm
                    ) == null) return retval;
                    else if (!ECCertsAllowed && signingProfile.Certificate.KeyMaterial is SBPublicKeyCrypto.TElECKeyMaterial)
                    {
                        CheckError = SigningProfileCheckError.ECCertificateNotSupported;
                        if (showMessagePredicate == null || showMessagePredicate(CheckError, /* msg defined directly */ null))
                            Util.ShowMessage(parentForm, canChooseOtherProfile
                                ? Resources.Error_ProfileWithUnsupportedCert_EC_OtherProfile
                                : Resources.Error_ProfileWithUnsupportedCert_EC_OtherCert,
                                Resources.Warning);
                        return retval;
                    }
                    else if (showMessagePredicate != null)
                    {
                        var certValidity = signingProfile.GetCertificateValidity();
                        // A valid certificate matches neither branch and falls through to the
                        // filter check.
                        if (certValidity == SigningProfile.CertValidity.NotYetValid)
                        {
                            CheckError = SigningProfileCheckError.CertificateNotYetValid;
                            if (showMessagePredicate(CheckError, null))
                            {
                                var certNotBefore = signingProfile.Certificate.ValidFrom;
                                // ValidFrom is shown in the user's local time, formatted with the
                                // shared date-time format resource.
                                certNotBefore = certNotBefore.ToLocalTime();
                                var certNotBeforeStr = certNotBefore.ToString(Resources.Format_DateTime_atHM);
                                Logger.Log("Profile " + Util.StringValueOrNullStr(signingProfile.Certificate.SubjectName.CommonName) + " for " + Util.StringValueOrNullStr(signingProfile.Alias) + " is yet to become valid at " + certNotBeforeStr, Logger.Verbosity.DEFAULT);
                                var msg = string.Format((canChooseOtherProfile ? Resources.Warning_SigningProfile_CertificateNotYetValid_OtherProfile : Resources.Warning_SigningProfile_CertificateNotYetValid_OtherCert),
                                    signingProfile.Certificate.SubjectName.CommonName,
                                    signingProfile.Alias,
                                    certNotBeforeStr);
                                Util.ShowMessage(parentForm, msg, Resources.Warning);
                            }
                            // Returns Retry whether or not the predicate allowed the message.
                            return retval;
                        }
                        else if (certValidity == SigningProfile.CertValidity.Expired)
                        {
                            CheckError = SigningProfileCheckError.CertificateExpired;
                            if (showMessagePredicate(CheckError, null))
                            {
                                var certExpDate = signingProfile.Certificate.ValidTo;
                                // Converted in the same way as the not-yet-valid date above.
                                certExpDate = certExpDate.ToLocalTime();
                                var certExpDateStr = certExpDate.ToString(Resources.Format_DateTime_atHM);
                                Logger.Log("Profile " + Util.StringValueOrNullStr(signingProfile.Certificate.SubjectName.CommonName) + " for " + Util.StringValueOrNullStr(signingProfile.Alias) + " has expired at " + certExpDateStr, Logger.Verbosity.DEFAULT);
                                var msg = string.Format((canChooseOtherProfile ? Resources.Warning_SigningProfile_CertificateExpired_OtherProfile : Resources.Warning_SigningProfile_CertificateExpired_OtherCert),
                                    signingProfile.Certificate.SubjectName.CommonName,
                                    signingProfile.Alias,
                                    certExpDateStr);
                                Util.ShowMessage(parentForm, msg, Resources.Warning);
                            }
                            return retval;
                        }
                    }
                    else if (signingProfile.DisplayWarningIfCertificateNotValid(parentForm, canChooseOtherProfile, out SigningProfile.CertValidity _)) return retval;
                    // Profile certificate must be of type given by the web API cert filter (if defined)
                    if (WAPICertFilter != null)
                    {
                        // The message names the filter's type in the plural. Any type other than
                        // Public is shown with the qualified label.
                        if (!WAPICertFilter.EvaluateCertificate(signingProfile.Certificate))
                        {
                            CheckError = SigningProfileCheckError.WebAPICertFilterMismatch;
                            if (showMessagePredicate == null || showMessagePredicate(CheckError, /* msg defined directly */ null))
                                Util.ShowMessage(parentForm, string.Format(canChooseOtherProfile
                                    ? Resources.Warning_ProfileCertDoesntMatchWebAPICertFilter_OtherProfile
                                    : Resources.Warning_ProfileCertDoesntMatchWebAPICertFilter_OtherCert,
                                    WAPICertFilter.CertificateType == CertDlg.CertDlgOptions.CertificateType.Public
                                        ? Resources.CertFilter_Public_Plural : Resources.CertFilter_Qualified_Plural),
                                    Resources.Warning);
                            return retval;
                        }
                    }
                    if (CompareKeyLengthWithRegistry)
                    {
                        // Unlike the other checks, the minimum key length is passed to the
                        // predicate as its object argument and is also placed in the error text.
                        if (!signingProfile.Certificate.CompareKeyLengthWithRegistry(false, parentForm, out int minKeyLength))
                        {
                            CheckError = SigningProfileCheckError.KeyTooShort;
                            if (showMessagePredicate == null || showMessagePredicate(CheckError, minKeyLength))
                                Util.InvokeMessageBox(parentForm, string.Format(Resources.Error_CertKeyTooShort_Detail, minKeyLength), 
                                    Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return retval;
                        }
                    }
                    // An offline connection skips all revocation checks, so the profile can pass
                    // without any revocation status.
                    if (!Common.Connection.IsOffline)
                    {
                        // If the connection provides no CRL and OCSP information and no other web services are reachable either, there is no point in checking anything.
                        // There is no point in proceeding to the checking procedure for offline certificates (detecting this must be reliable and reasonblay fast)
                        var revResult = signingProfile.Certificate.CheckRevocationPseudoAsync(parentForm);
                        // Checking may fail in absence of internet. If the revocation check is indeterminate, inform the user but let the operation be carried forward
                        if (revResult != null)
                        {
                            // A revoked certificate always fails and is not gated by the registry
                            // alert setting.
                            if (revResult.Revoked)
                            {
                                CheckError = SigningProfileCheckError.CertificateRevoked;
                                if (showMessagePredicate == null || showMessagePredicate(CheckError, /* msg defined directly */ null))
                                    Util.ShowMessage(parentForm, canChooseOtherProfile
                                        ? Resources.Warning_CertificateRevoked_Sign_OtherProfile
                                        : Resources.Warning_CertificateRevoked_Sign_OtherCert,
                                        Resources.Warning);
                                return retval;
                            }
                            else if (revResult.Indeterminate && RegistrySettings.DocumentSignatures.RevocationCheckFailureAlert)
                            {
                                CheckError = SigningProfileCheckError.CertificateRevocationIndeterminate;
                                if ((showMessagePredicate == null || showMessagePredicate(CheckError, /* msg defined directly */ null)) &&
                                    Util.ShowMessage(parentForm, Resources.Warning_CertificateRevocationIndeterminate_Sign,
                                        Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    // Drops the certificate from the cache storage before failing,
                                    // when the user does not answer Yes.
                                    SBBCacheCertStorageWrapper.RemoveCert(signingProfile.Certificate);
                                    return retval;
                                }
                            }
                            else if (!revResult.CheckSuccessful && RegistrySettings.DocumentSignatures.RevocationCheckFailureAlert)
                            {
                                CheckError = SigningProfileCheckError.CertificateRevocationCheckFailed;
                                if (showMessagePredicate == null || showMessagePredicate(CheckError, /* msg defined directly */ null))
                                {
                                    if (Util.ShowMessage(parentForm, Resources.Warning_CertificateRevocationCheckFailure_Sign,
                                         Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                    {
                                        SBBCacheCertStorageWrapper.RemoveCert(signingProfile.Certificate);
                                        return retval;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Timestamping profile present. Not allowed if specified.
            else if (signingProfile.Type == SigningProfile.SigningProfileType.StandaloneTimeStamp)
            {
                if (!TimestampingProfileAllowed)
                {
                    Logger.Log(Resources.Log_ProfileCheckingError_UsesTimestampingProfile, Logger.Verbosity.DEFAULT);
                    CheckError = SigningProfileCheckError.TimestampingProfileNotAllowed;
                    // The reason text is added only when the message is actually shown.
                    if (showMessagePredicate == null || showMessagePredicate(CheckError, /* msg defined directly */ null))
                    {
                        string message = Resources.Warning_TimestampingProfileNotAllowedForCurrentAction;
                        if (!string.IsNullOrEmpty(TimestampingProfileNotAllowedReason))
                        {
                            message += "\n\n" + TimestampingProfileNotAllowedReason;
                        }
                        Util.ShowMessage(parentForm, message,
                            Resources.Warning);
                    }
                    return retval;
                }
            }

            // Runs for both profile types reaching this point, including signature profiles when
            // CertificateRequired is false. A download starts only when the signature is
            // visualized, the profile visualizes, the image file is missing locally and the image
            // is online.
            if (signingProfile.Type == SigningProfile.SigningProfileType.Signature
                && signatureType.HasFlag(SignatureType.VisualizedSignature)
                && signingProfile.Visualize
                && !signingProfile.SignatureImageFileExists()
                && signingProfile.SignatureImageFileIsOnline())
            {
                Logger.Log(Resources.Log_SigningProfile_VisualImage_DownloadWithProgress, Logger.Verbosity.DEFAULT);
                // Awaited, so an exception skips the OK assignment, propagates to the caller and
                // is logged with Retry by the finally block.
                await signingProfile.DownloadSignatureImageAsync(parentForm, null);
            }

            // Reached only when no check returned early. Accepted revocation warnings also end
            // here.
            retval = DialogResult.OK;

            }
            finally
            {
                // Unindent comes before the end log so the closing line appears at the same level
                // as the begin line. The end line records the final retval.
                Logger.Unindent();
                Logger.Log(string.Format(Resources.Log_ProfileCheckingEnd, retval, Environment.NewLine), Logger.Verbosity.DEFAULT);
            }

            return retval;
        }
    }
}
