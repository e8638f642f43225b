/*
 * Handles two requests: picking a certificate and signing a document with one. Each first runs the
 * optional login callback. It then offers the default signing profile, which must pass a
 * confirmation prompt, a validity warning and a revocation check. Otherwise it falls back to the
 * certificate dialog. Signing can also skip selection entirely when the request names a
 * certificate id. The outcome leaves through one of two channels. ACTIVE_X and NATIVE_MESSAGE
 * modes return a response string. Every other mode sends an HttpWebResponse, and the other out
 * value is set to null.
 */
using System;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;
using Newtonsoft.Json;
using SBBCacheCertStorageWrapper = QuameLor.Core.Cache.SBBCacheCertStorageWrapper;
using SBCustomCertStorage;
using SBX509;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace QuameLor.Core.CustomUrlScheme
{
    using Encoding = System.Text.Encoding;
    public partial class CertificateRequestHandler
    {
        /// <summary>
        /// Returns true only when the profile path or the dialog ends with OK. A null data is
        /// tolerated through null-conditional reads, but the response then always reports a cancel
        /// with no certificate.
        /// </summary>
        private static bool ChooseCertificate(FormChooseCertData data, IWin32Window hwnd, ResponseMode resMode, out string responseText, out HttpWebResponse webResponse)
        {
            Logger.Log($"{nameof(ChooseCertificate)}: {data?.CertFilterStr}", Logger.Verbosity.DEFAULT);
            // A refused login ends the request early. Both outs are null and no response is built
            // or sent, so the caller gets nothing to forward.
            if (LoginCallback != null)
            {
                if (!LoginCallback.Invoke())
                {
                    responseText = null;
                    webResponse = null;
                    return false;
                }
            }
            // Tracks the profile path. Cancel means no usable profile or the user declined. Retry
            // means the profile was accepted but then rejected by a check. Only OK uses the
            // profile; both other values fall through to the dialog.
            DialogResult dr = DialogResult.Cancel;

            SigningProfile profile = SigningProfilesManager.GetDefaultSigningProfile(true);
            if (profile != null)
            {
                // Profiles of any other type are never offered here and go straight to the dialog.
                if (profile.Type == SigningProfile.SigningProfileType.Signature)
                {
                    // The Yes/No answer is mapped onto OK/Cancel so every later test only compares
                    // against OK.
                    dr = Util.ShowMessage(hwnd, string.Format(Resources.Prompt_FormChooseCert_UseProfile, profile.Alias), Util.CreateMsgBoxTitle(Resources.Request), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes
                        ? DialogResult.OK : DialogResult.Cancel;

                    if (dr == DialogResult.OK)
                    {
                        // The predicate accepts every candidate. Only a null result matters: the
                        // profile's certificate cannot be resolved, so the dialog is shown
                        // instead.
                        TElX509Certificate cert = profile.ResolveCertificate((m, o) => true, hwnd);
                        if (cert == null)
                        {
                            dr = DialogResult.Retry;
                        }
                    }
                    if (dr == DialogResult.OK)
                    {
                        // A true return means a validity warning was raised, and the profile is
                        // dropped in favour of the dialog.
                        if (profile.DisplayWarningIfCertificateNotValid(hwnd, false, out _))
                        {
                            dr = DialogResult.Retry;
                        }
                        else
                        {
                            // A null result skips all revocation branches and leaves the profile
                            // accepted.
                            CertRevocationCheckResult revCheck = profile.Certificate.CheckRevocationPseudoAsync(hwnd);
                            if (revCheck != null)
                            {
                                // Branch order matters. Revoked wins over Indeterminate, which
                                // wins over a failed check, so at most one prompt appears. A
                                // revoked certificate gets only an OK box with no way to proceed.
                                if (revCheck.Revoked)
                                {
                                    DialogResult res = Util.ShowMessage(hwnd, Resources.Warning_CertificateRevoked_Sign_OtherCert, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    dr = DialogResult.Retry;
                                }
                                else if (revCheck.Indeterminate && RegistrySettings.DocumentSignatures.RevocationCheckFailureAlert)
                                {
                                    // Shown only when the alert setting is on; with it off an
                                    // indeterminate status is accepted silently. Any answer other
                                    // than Yes evicts the certificate from the cache storage and
                                    // falls back to the dialog.
                                    if (Util.ShowMessage(hwnd, Resources.Warning_CertificateRevocationIndeterminate_ChooseCert, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                    {
                                        bool f = SBBCacheCertStorageWrapper.RemoveCert(profile.Certificate);
                                        dr = DialogResult.Retry;
                                    }
                                }
                                else if (!revCheck.CheckSuccessful && RegistrySettings.DocumentSignatures.RevocationCheckFailureAlert)
                                {
                                    // Same handling as the indeterminate case, but for a check
                                    // that did not succeed at all.
                                    if (Util.ShowMessage(hwnd, Resources.Warning_CertificateRevocationCheckFailure_ChooseCert, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                    {
                                        bool f = SBBCacheCertStorageWrapper.RemoveCert(profile.Certificate);
                                        dr = DialogResult.Retry;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Empty strings rather than nulls are the defaults, so the image fallback below can
            // test with IsNullOrEmpty whichever path ran.
            DialogResult res1 = DialogResult.Cancel;
            TElX509Certificate resCert = null;
            string resLoc = string.Empty, resReason = string.Empty, resSigImagePath = string.Empty;
            if (dr == DialogResult.OK)
            {
                // profile cannot be null here, because dr only becomes OK inside the profile !=
                // null block.
                Logger.Log($"{nameof(ChooseCertificate)}: {Util.StringValueOrNullStr(profile.Alias)} {nameof(SigningProfile)} is automatically chosen", Logger.Verbosity.DEFAULT);
                resCert = profile.Certificate;
                resLoc = profile.Location;
                resReason = profile.Reason;
                resSigImagePath = ImagePathResolver.ResolveSignatureImagePath(profile.SignatureImageFile, true);
                res1 = DialogResult.OK;
            }
            else
            {
                CertDlg res2 = null;
                // GetImage true selects the DefaultData layout; false or a null data selects
                // ChooseCert.
                CertDlg.CertDlgOptions.DialogConfiguration image = data?.GetImage != true
                    ? CertDlg.CertDlgOptions.DialogConfiguration.ChooseCert
                        : CertDlg.CertDlgOptions.DialogConfiguration.DefaultData;
                CertDlg.CertDlgOptions opts = new CertDlg.CertDlgOptions(image);
                // The locality and reason inputs are both shown and editable only when the request
                // asks for them. A null data hides both.
                opts.Locality.Visible = opts.Locality.Enabled = data?.GetLocation == true;
                opts.ReasonCombo.Visible = opts.ReasonCombo.Enabled = data?.GetReason == true;
                RevocationCheckSettingsOverride rchso = null;
                // In LansaTro mode the dialog's own revocation checks are overridden with both
                // flags false.
                if (RegistrySettings.DocumentSignatures.RevocationCheckMode == RegistrySettings.eRevocationCheckMode.LansaTro)
                {
                    // The logged flags are the literal false values passed to the override below.
                    Logger.Log($"{nameof(ChooseCertificate)}: {nameof(CrossSignCheck)}: Cert|App check: {false}", Logger.Verbosity.DEFAULT);
                    rchso = new RevocationCheckSettingsOverride(false, false);
                }
                // Counts premature closes. Closes 1 and 2 reopen the dialog; the third ends the
                // loop, leaving res1 with that third dialog's result.
                int closedCount = 0;
                do
                {
                    // A fresh dialog is built each pass but reuses the same options and override.
                    // The override stays null outside the mode set above.
                    res2 = new CertDlg(opts, data?.CertFilterStr, data != null ? data.PreviewData : null) { ShowInTaskbar = true, RevocationCheckSettingsOverride = rchso };
                    res1 = res2.ShowDialog(hwnd);
                    if (res2.WasClosedPrematurely)
                    {
                        Logger.Log($"{nameof(ChooseCertificate)}: Cert dlg was closed unexpectedly, reopening", Logger.Verbosity.DEFAULT);
                        closedCount++;
                        if (closedCount < 3)
                        {
                            Logger.Log($"Request to reopen the cert dlg, {closedCount} times so far", Logger.Verbosity.DEFAULT);
                            // Reopened dialogs are shown with no owner window.
                            hwnd = null;
                        }
                        else
                        {
                            Logger.Log($"Cert dlg closed 3 times, closing", Logger.Verbosity.DEFAULT);
                        }
                        // Jumps to the while test. With closedCount at 3 that test fails and the
                        // loop exits without copying any selection.
                        continue;
                    }
                    // Results are copied only on OK. On cancel, resCert stays null and the strings
                    // stay empty.
                    if (res1 == DialogResult.OK)
                    {
                        resCert = res2.selectedCert;
                        resLoc = res2.Locality;
                        resReason = res2.Reason;
                        resSigImagePath = res2.VisualSignatureImage;
                    }
                }
                while (res2.WasClosedPrematurely && closedCount < 3);
            }

            // Runs only when the request wants an image. Each step fills an empty path from the
            // next source: the profile or dialog path, then the user's stored SigImagePath, then
            // the default image from resources. An empty result after all three means no image.
            if (data != null)
            {
                if (data.GetImage)
                {
                    if (string.IsNullOrEmpty(resSigImagePath))
                    {
                        Logger.Log($"{nameof(ChooseCertificate)}: user registry signature image path is empty, taking registry from signature image path", Logger.Verbosity.DEFAULT);
                        resSigImagePath = Common.UserData.SigImagePath;
                    }
                    if (string.IsNullOrEmpty(resSigImagePath))
                    {
                        Logger.Log($"{nameof(ChooseCertificate)}: registry signature image path is empty, taking default signature image", Logger.Verbosity.DEFAULT);
                        resSigImagePath = Util.GetDefaultSignatureImageFileFromResources();
                    }
                    if (string.IsNullOrEmpty(resSigImagePath))
                    {
                        Logger.Log($"{nameof(ChooseCertificate)}: default signature image path is empty, no signature image will display", Logger.Verbosity.DEFAULT);
                    }
                }
            }

            // Certificate details are logged only for an OK result with a certificate; every other
            // outcome is logged as a cancel.
            if (res1 == DialogResult.OK && resCert != null)
            {
                Logger.Log(new StringBuilder()
                    .AppendLine("Certificate info")
                    .Append("\tSubject name: ").Append(resCert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg)).AppendLine()
                    .Append("\tIssuer name: ").Append(resCert.GetCertDisplayName(2, CertDisplayNameOptions.CommonName)).AppendLine()
                    .Append("\tValid to: ").Append(resCert.ValidTo.ToShortDateString()).AppendLine()
                    .Append("\tHas private key: ").Append(resCert.PrivateKeyExists)
                    .ToString(), Logger.Verbosity.DEFAULT);
                Logger.Log($"{nameof(ChooseCertificate)}: {nameof(ResponseMode)}: {resMode}", Logger.Verbosity.DEFAULT);
            }
            else
                Logger.Log($"{nameof(ChooseCertificate)}: Cancel", Logger.Verbosity.DEFAULT);

            // For a null data the cancel flag is forced true and every field is null. Otherwise
            // the flag is res1 != OK and the chosen values are passed through.
            if (resMode == ResponseMode.ACTIVE_X || resMode == ResponseMode.NATIVE_MESSAGE)
            {
                if (data == null)
                {
                    responseText = CreateChooseCertResponse(null, null, true, null, null, null);
                }
                else
                {
                    responseText = CreateChooseCertResponse(data, resCert, res1 != DialogResult.OK, resReason, resLoc, resSigImagePath);
                }
                webResponse = null;
            }
            else
            {
                responseText = null;
                if (data == null)
                {
                    webResponse = SendChooseCertResponse(null, null, true, null, null, null);
                }
                else
                {
                    webResponse = SendChooseCertResponse(data, resCert, res1 != DialogResult.OK, resReason, resLoc, resSigImagePath);
                }
            }

            // The boolean mirrors only the dialog or profile result; whether the response was
            // built or sent is not reflected.
            return res1 == DialogResult.OK;
        }

        /// <summary>
        /// Expects a non-null data, since CertID is read directly. The certificate comes from one
        /// of three sources. An empty CertID means profile or dialog, a CertID beginning with
        /// "URL:" builds a label-only certificate, and any other CertID is looked up in the local
        /// store. Returns false only when login is refused; every other outcome, failure included,
        /// returns true and travels in the response.
        /// </summary>
        private static bool SignDocument(FormSignData data, IWin32Window hwnd, ResponseMode resMode, out string responseText, out HttpWebResponse webResponse)
        {
            // Same early exit as in ChooseCertificate: both outs null, nothing sent.
            if (LoginCallback != null)
            {
                if (!LoginCallback.Invoke())
                {
                    responseText = null;
                    webResponse = null;
                    return false;
                }
            }
            TElX509Certificate resCert = null;
            bool resultAborted = false;
            string resultMessage = null;
            if (string.IsNullOrEmpty(data.CertID))
            {
                DialogResult dr = DialogResult.Cancel;

                SigningProfile profile = SigningProfilesManager.GetDefaultSigningProfile(true);
                if (profile != null)
                {
                    if (profile.Type == SigningProfile.SigningProfileType.Signature)
                    {
                        // Unlike ChooseCertificate this uses OK/Cancel, so the result is used
                        // directly without remapping.
                        dr = Util.ShowMessage(hwnd, string.Format(Resources.Message_FormSign_UseProfile, profile.Alias), Util.CreateMsgBoxTitle(Resources.Message), MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        if (dr == DialogResult.OK)
                        {
                            // As above, only a null result matters and sends the flow to the
                            // dialog.
                            TElX509Certificate cert = profile.ResolveCertificate((m, o) => true, hwnd);
                            if (cert == null)
                            {
                                dr = DialogResult.Retry;
                            }
                        }
                        if (dr == DialogResult.OK)
                        {
                            if (profile.DisplayWarningIfCertificateNotValid(hwnd, false, out _))
                            {
                                dr = DialogResult.Retry;
                            }
                            else
                            {
                                // Same revocation handling as in ChooseCertificate, with prompts
                                // specific to signing.
                                CertRevocationCheckResult revCheck = profile.Certificate.CheckRevocationPseudoAsync(hwnd);
                                if (revCheck != null)
                                {
                                    if (revCheck.Revoked)
                                    {
                                        DialogResult revokedRes = Util.ShowMessage(hwnd, Resources.Warning_CertificateRevoked_Sign_OtherCert, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        dr = DialogResult.Retry;
                                    }
                                    else if (revCheck.Indeterminate && RegistrySettings.DocumentSignatures.RevocationCheckFailureAlert)
                                    {
                                        if (Util.ShowMessage(hwnd, Resources.Warning_CertificateRevocationIndeterminate_Sign, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                        {
                                            bool f = SBBCacheCertStorageWrapper.RemoveCert(profile.Certificate);
                                            dr = DialogResult.Retry;
                                        }
                                    }
                                    else if (!revCheck.CheckSuccessful && RegistrySettings.DocumentSignatures.RevocationCheckFailureAlert)
                                    {
                                        if (Util.ShowMessage(hwnd, Resources.Warning_CertificateRevocationCheckFailure_Sign, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                                        {
                                            bool f = SBBCacheCertStorageWrapper.RemoveCert(profile.Certificate);
                                            dr = DialogResult.Retry;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                DialogResult res = DialogResult.Cancel;
                // profile is non-null here, for the same reason as in ChooseCertificate.
                if (dr == DialogResult.OK)
                {
                    Logger.Log($"{nameof(SignDocument)}: {Util.StringValueOrNullStr(profile.Alias)} {nameof(SigningProfile)} is automatically chosen", Logger.Verbosity.DEFAULT);
                    resCert = profile.Certificate;
                    res = DialogResult.OK;
                }
                else
                {
                    Logger.Log($"{nameof(SignDocument)}: {nameof(SigningProfile)} not used: present certificate dlg", Logger.Verbosity.DEFAULT);
                    // The dialog always uses the DefaultData layout with Bluetooth certificate
                    // listing turned off. It gets no revocation override and no reopen loop.
                    CertDlg.CertDlgOptions opts = new CertDlg.CertDlgOptions(CertDlg.CertDlgOptions.DialogConfiguration.DefaultData);
                    opts.AllowBluetoothCertificatesListing = false;
                    opts.ReasonCombo.Visible = opts.ReasonCombo.Enabled = data.GetReason;
                    opts.Locality.Visible = opts.Locality.Enabled = data.GetLocation;
                    // DataPreviewStr wins over DataInBase64 when both are set. For example, "abc"
                    // yields 3 UTF-8 bytes.
                    byte[] previewData = null;
                    try
                    {
                        if (!string.IsNullOrEmpty(data.DataPreviewStr))
                        {
                            Logger.Log($"{nameof(SignDocument)}: Take data preview as UTF8 string", Logger.Verbosity.DEFAULT);
                            previewData = Encoding.UTF8.GetBytes(data.DataPreviewStr);
                        }
                        else if (!string.IsNullOrEmpty(data.DataInBase64))
                        {
                            Logger.Log($"{nameof(SignDocument)}: Take data preview as decoded Base64", Logger.Verbosity.DEFAULT);
                            // Invalid Base64 throws. The catch below logs it and the dialog opens
                            // with a null preview instead of failing the request.
                            previewData = Convert.FromBase64String(data.DataInBase64);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log($"{nameof(SignDocument)}: Failed to get preview data - {ex.Message}", Logger.Verbosity.DEFAULT);
                    }
                    CertDlg dlg = new CertDlg(opts, data.CertFilterStr, previewData) { ShowInTaskbar = true };
                    res = dlg.ShowDialog(hwnd);
                    if (res == DialogResult.OK)
                    {
                        resCert = dlg.selectedCert;
                    }
                }
                if (res == DialogResult.OK && resCert != null)
                {
                    // Certificates from the native client are logged only by alias; other
                    // certificates get the full detail block.
                    if (resCert.IsFromNativeHSM())
                    {
                        Logger.Log($"{nameof(SignDocument)}: Using certificate from native client: {resCert.GetNativeHSMAlias()}", Logger.Verbosity.DEFAULT);
                    }
                    else
                    {
                        Logger.Log(new StringBuilder()
                            .AppendLine("Certificate info")
                            .Append("\tSubject name: ").Append(resCert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg)).AppendLine()
                            .Append("\tIssuer name: ").Append(resCert.GetCertDisplayName(2, CertDisplayNameOptions.CommonName)).AppendLine()
                            .Append("\tValid to: ").Append(resCert.ValidTo.ToShortDateString()).AppendLine()
                            .Append("\tHas private key: ").Append(resCert.PrivateKeyExists)
                            .ToString(), Logger.Verbosity.DEFAULT);
                    }
                }
                else
                {
                    Logger.Log($"{nameof(SignDocument)}: No certificate was chosen", Logger.Verbosity.DEFAULT);
                    // Covers a cancelled dialog as well as an OK that produced no certificate.
                    resultAborted = true;
                }
            }
            else if (data.CertID.StartsWith("URL:"))
            {
                // No lookup is done. A new certificate object carries the whole CertID, prefix
                // included, as its PKCS11Label.
                resCert = new TElX509Certificate { PKCS11Label = data.CertID };
            }
            else
            {
                Logger.Log($"{nameof(SignDocument)}: Cert id: {data.CertID}, searching it in the store", Logger.Verbosity.DEFAULT);
                // Only the first certificate of the returned storage is used. A null or empty
                // storage leaves resCert null.
                TElMemoryCertStorage store = CertDlg.FindLocalCertificateById(data.CertID);
                if (store != null)
                {
                    if (store.Count > 0)
                        resCert = store.get_Certificates(0);
                }
                if (resCert == null)
                {
                    Logger.Log($"{nameof(SignDocument)}: Certificate was not found", Logger.Verbosity.DEFAULT);
                    // The error box is shown before the failure response is produced.
                    DialogResult res = Util.ShowMessage(hwnd, Resources.Error_CUS_Sign_CertNotFound, Util.CreateMsgBoxTitle(Resources.Error_Title_Sign), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    resultAborted = true;
                }
                else
                {
                    Logger.Log($"{nameof(SignDocument)}: Certificate was found, subject name {resCert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg)}", Logger.Verbosity.DEFAULT);
                }
            }
            // Both sign helpers receive the same data, certificate and window, with false and null
            // in the remaining arguments.
            if (!resultAborted && resCert != null)
            {
                if (resMode == ResponseMode.ACTIVE_X || resMode == ResponseMode.NATIVE_MESSAGE)
                {
                    responseText = SignAndCreateResponse(data, resCert, false, null, hwnd);
                    webResponse = null;
                }
                else
                {
                    responseText = null;
                    webResponse = SignAndSendResponse(data, resCert, false, null, hwnd);
                }
            }
            else
            {
                // With no certificate the abort flag is cleared and a message is set, so the
                // response reports a failure rather than an abort. For example, cancelling the
                // dialog sets resultAborted to true, then this resets it to false with "Failed to
                // determine certificate". On every path shown, an abort coincides with a null
                // resCert, so this branch always ends up here.
                if (resCert == null)
                {
                    resultAborted = false;
                    resultMessage = "Failed to determine certificate";
                }
                if (resMode == ResponseMode.ACTIVE_X || resMode == ResponseMode.NATIVE_MESSAGE)
                {
                    // The string response gets nulls in place of data, while the sent response
                    // below still receives data.
                    responseText = CreateSignResponse(null, null, null, null, resultAborted, resultMessage);
                    webResponse = null;
                }
                else
                {
                    responseText = null;
                    webResponse = SendSignResponse(data, null, null, null, null, resultAborted, resultMessage);
                }
            }

            // Reached on every path after login, whether signing happened or not.
            return true;
        }
    }
}
