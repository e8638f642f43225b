using System;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.SignLog;
using QuameLor.Core.SigningProfiles;
using SBCustomCertStorage;
using SignatureType = QuameLor.Core.SignLog.SignatureType;

namespace App.Signing
{
    /// <summary>
    /// The ends of the ribbon's XAdES and ASiC signings, which neither version of the program
    /// holds any more: the XAdES run (its end OnXadesSigned joined from DocumentSigning) and the
    /// saving of a local ASiC container.
    /// </summary>
    public partial class SigningForm
    {
        /// <summary>
        /// XAdES (ribbon): an XML file the user picks gets an enveloping XAdES signature, which
        /// holds the document as the ribbon's CAdES signature does.
        /// </summary>
        private void OnXadesMenuClick(object sender, EventArgs e)
        {
            // CheckAccess is consulted only when ConnectionRequired is false.
            if (ConnectionRequired || AppSettings.CheckAccess(true, this))
                SignXades(null);
        }

        /// <summary>
        /// XAdES signature of an XML file: a web request's document with the request's type and
        /// certificate, or the file the user picks; the certificate comes from the requested one,
        /// the signing profile or the certificate dialog. OnXadesSigned ends every run.
        /// </summary>
        private async void SignXades(WebAPISignData signData)
        {
            // The log is reused across runs, so it is reset to keep one run's result from carrying
            // over.
            if (signatureLog == null)
                signatureLog = new WSSignatureLogInfo();
            else
                signatureLog.Reset();
            string inputFile = signData?.PreparedLocalDocument?.Path;
            if (signData == null)
            {
                if (openFileDialog2 == null)
                    openFileDialog2 = new OpenFileDialog();
                openFileDialog2.Title = ErrorMessages2.FileDialog_Title_Select_Sign;
                openFileDialog2.Filter = ErrorMessages2.FileDialog_XMLs + "|*.xml";
                openFileDialog2.FileName = "";
                openFileDialog2.Multiselect = false;
                // Cancelling the file dialog returns before the Indent below, so there is no
                // OnXadesSigned call and no Unindent to balance.
                if (openFileDialog2.ShowDialog(this) != DialogResult.OK)
                    return;
                inputFile = openFileDialog2.FileName;
                signatureLog.SetInputFile(inputFile);
            }
            Logger.Log("XAdES signing of " + inputFile, Logger.Verbosity.Normal);
            // OnXadesSigned undoes this indent, so every path from here on must end in
            // OnXadesSigned.
            Logger.Indent(1);
            // A local run is always enveloping. A request may choose another type.
            var signing = new XAdESSigning(inputFile, null, signData?.XAdESType ?? WebAPISignData.e_XAdESType.Enveloping);
            // OnXadesSigned treats a signing whose InputObject is a WebAPISignData as a web run.
            signing.SetObject(signData);
            var properties = new SignatureProperties();
            // Non-XML input of a request is rejected before any certificate is chosen, so the
            // request ends with that exception.
            if (signData != null && signData.InputFormat != WebAPIData.IOFormat.XML)
            {
                signing.SetException(new NotSupportedException(ErrorMessages2.Error_XAdES_WebAPI_InputNotXML));
                OnXadesSigned(signing, properties);
                return;
            }
            // A request that names a certificate never falls back to a profile or the certificate
            // dialog.
            if (signData != null && !string.IsNullOrEmpty(GetRequestedCertificateId()))
            {
                TElMemoryCertStorage requested = GetRequestedCertificates();
                if (requested == null || requested.Count == 0)
                {
                    // OnXadesSigned only replaces OK with a failure, so CertificateNotFound is
                    // kept.
                    if (signData.SigLogInfo != null)
                        signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.CertificateNotFound;
                    OnXadesSigned(signing, properties);
                    return;
                }
                // The first of the requested certificates is used, and the timestamp follows the
                // request.
                signing.SetCertificate(requested.get_Certificates(0));
                properties.AddTimestamp = signData.TimeStampRequired;
            }
            else
            {
                // SBT certificates and timestamp-only profiles are excluded. The request's filter
                // narrows both the profiles and the dialog below.
                ProfileSelectionResult choice = await SelectSigningProfileAsync(new SigningProfileRestrictions { SBTCertsAllowed = false, TimestampingProfileAllowed = false, WAPICertFilter = signData?.CertificateFilter }, QuameLor.Core.SignatureType.Signature, this);
                if (choice.Result == DialogResult.OK)
                {
                    signing.SetCertificate(choice.SelectedProfile.Certificate);
                    properties.AddTimestamp = choice.SelectedProfile.AddTimeStamp;
                }
                else
                {
                    // Any result other than OK from the profile selection falls back to the
                    // certificate dialog.
                    var dialog = new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.ChooseCertWithTimeStamp, signData?.CertificateFilter);
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                    {
                        // A null signing tells OnXadesSigned that the run was cancelled.
                        OnXadesSigned(null, null);
                        return;
                    }
                    signing.SetCertificate(dialog.selectedCert);
                    properties.AddTimestamp = dialog.UseTimeStamp;
                }
            }
            // HideWait opens OnXadesSigned, so the wait ends on every outcome.
            ShowWait(null, false, null);
            (signData?.SigLogInfo ?? signatureLog).StartSigning();
            // OnXadesSigned is called with the signing and these properties when the signing ends.
            Signer.SignXAdESAsync(signing, properties, OnXadesSigned);
        }

        /// <summary>
        /// Finishes a XAdES signing run. A null xadesSigning means the run was cancelled. A web
        /// request records its result and finishes its task; a local run shows the outcome and
        /// saves the signed XML where the user chooses. Joined from DocumentSigning
        /// (SigningForm.OnXadesSigned).
        /// </summary>
        private void OnXadesSigned(XAdESSigning xadesSigning, SignatureProperties signatureProperties)
        {
            HideWait();
            // The web branch returns before the try, so the local signatureLog is not submitted
            // for a web run, and the indent is undone here instead.
            if (xadesSigning?.InputObject is WebAPISignData signData)
            {
                signData.SigLogInfo?.EndSigning();
                if (xadesSigning.OutputException == null && xadesSigning.OutputFile != null)
                {
                    signData.SignedOutputFile = xadesSigning.OutputFile;
                    if (signData.SigLogInfo != null)
                    {
                        signData.SigLogInfo.UsedTS = signatureProperties != null && signatureProperties.AddTimestamp;
                        signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.OK;
                    }
                }
                else
                {
                    // Only OK is overwritten, so an earlier specific result such as
                    // CertificateNotFound survives.
                    if (signData.SigLogInfo != null && signData.SigLogInfo.DetailedResult == WebAPIDetailedResult.OK)
                        signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;
                    // The error is shown only when the request allows errors.
                    if (signData.ErrorsAllowed && xadesSigning.OutputException != null)
                        Util.InvokeDetailedMessage(this, ErrorMessages2.Error_XAdES_Failed, Resources.Error, xadesSigning.OutputException.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error, true);
                }
                Logger.Unindent(1);
                FinishSignTask(signData);
                return;
            }
            try
            {
                // The signing is ended before the outcome is checked, so a cancelled run is ended
                // too.
                signatureLog.EndSigning();
                if (xadesSigning == null)
                {
                    signatureLog.DetailedResult = WebAPIDetailedResult.SigningCanceled;
                    return;
                }
                if (xadesSigning.OutputException != null)
                {
                    signatureLog.SetError(-1, xadesSigning.OutputException.Message);
                    if (xadesSigning.OutputException is SBXMLCore.EXMLDOMSyntax)
                    {
                        Logger.Log("XAdES " + xadesSigning.InputXAdESType + " failed: syntax" + Environment.NewLine + xadesSigning.OutputException, Logger.Verbosity.Normal);
                        Util.InvokeDetailedMessage(this, ErrorMessages2.Error_XAdES_Failed_Syntax, Resources.Error, xadesSigning.OutputException.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error, false);
                        signatureLog.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;
                        return;
                    }
                    string errorMessage;
                    // Order of checks: cancelled, wrong PIN, HTTPS errors reported as a timestamp
                    // failure, then the full exception text.
                    if (Util.IsProviderException_Cancelled(xadesSigning.OutputException))
                    {
                        errorMessage = Resources.Error_Sign_Cancelled;
                        signatureLog.DetailedResult = WebAPIDetailedResult.SigningCanceled;
                    }
                    else if (Util.IsProviderException_WrongPIN(xadesSigning.OutputException))
                    {
                        errorMessage = Resources.Error_Sign_WrongPIN;
                        signatureLog.DetailedResult = WebAPIDetailedResult.InvalidPIN;
                    }
                    else if (xadesSigning.OutputException is SBHTTPSClient.EElHTTPSConnectionShutdownError || xadesSigning.OutputException is SBHTTPSClient.EElHTTPSClientError)
                    {
                        errorMessage = ErrorMessages2.Error_XAdES_Failed_TS;
                        signatureLog.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;
                    }
                    else
                    {
                        errorMessage = xadesSigning.OutputException.ToString();
                        signatureLog.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;
                    }
                    Logger.Log("XAdES " + xadesSigning.InputXAdESType + " failed: " + xadesSigning.OutputException, Logger.Verbosity.Normal);
                    Util.InvokeDetailedMessage(this, ErrorMessages2.Error_XAdES_Failed, Resources.Error, errorMessage, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error, true);
                    return;
                }
                if (xadesSigning.OutputFile == null)
                {
                    Logger.Log("XAdES " + xadesSigning.InputXAdESType + " failed: no output file", Logger.Verbosity.Normal);
                    Util.InvokeMessageBox(this, ErrorMessages2.Error_XAdES_Failed, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    signatureLog.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;
                    return;
                }
                bool useTimestamp = signatureProperties != null && signatureProperties.AddTimestamp;
                // The log's UsedTS and the record's timestamp flag are set from the same value.
                var recordProperties = new SignatureProperties { AddTimestamp = signatureLog.UsedTS = useTimestamp };
                // Any type other than enveloping or enveloped is recorded as detached.
                if (xadesSigning.InputXAdESType == WebAPISignData.e_XAdESType.Enveloping)
                    recordProperties.SigType = SignatureType.XAdES_enveloping;
                else if (xadesSigning.InputXAdESType == WebAPISignData.e_XAdESType.Enveloped)
                    recordProperties.SigType = SignatureType.XAdES_enveloped;
                else
                    recordProperties.SigType = SignatureType.XAdES_detached;
                // The record is written before the user picks a destination. It names the
                // signing's output file, even when the user then discards it.
                signatureLog.SetSignRecord(SignRecord.SaveSignRecord(xadesSigning.InputFile, xadesSigning.SigningCertificate, recordProperties, xadesSigning.OutputFile));
                Util.InvokeMessageBox(this, string.Format(useTimestamp ? ErrorMessages2.Message_XAdES_TS_Successfull : ErrorMessages2.Message_XAdES_Successfull, xadesSigning.SigningCertificate.GetCertDisplayName(1)), ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // AddSuffix gets "_enveloping" for an enveloping run. The filter accepts .xml and
                // .xsig, or all files.
                string saved = SaveSignedFile(xadesSigning.OutputFile, Util.AddSuffix(xadesSigning.InputFile, "_" + xadesSigning.InputXAdESType.ToString().ToLower(), false), "xml", ErrorMessages2.FileDialog_XMLs + "|*.xml;*.xsig|" + ErrorMessages2.FileDialog_All + "|*.*", ErrorMessages2.Request_XAdES_DiscardSigned);
                if (saved == null)
                {
                    // On discard, the output stays the signing's own file and DetailedResult is
                    // not set to OK.
                    signatureLog.SetOutputFile(xadesSigning.OutputFile, "");
                    return;
                }
                signatureLog.SetOutputFile(saved, null);
                signatureLog.DetailedResult = WebAPIDetailedResult.OK;
                Util.ShowMessage(this, recordProperties.SigType == SignatureType.XAdES_detached ? ErrorMessages2.Message_XAdES_Detached_Saved : ErrorMessages2.Message_XAdES_Saved, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
            }
            finally
            {
                // Every local end is submitted, including cancel and errors, and the indent from
                // SignXades is undone.
                SigLogWriter.Submit(signatureLog);
                Logger.Unindent(1);
            }
        }

        /// <summary>
        /// Ends an ASiC signing: a web request's by HandleAsicSignResult; the ribbon's shows the
        /// outcome, records it and saves the container where the user chooses. The temporary copy
        /// of the open document is removed either way.
        /// </summary>
        private void SignASiC_Async_Completed(ASiCSigning signing, SignatureProperties properties)
        {
            // HandleAsicSignResult handles web requests entirely. This method then neither hides
            // the wait, nor submits signatureLog, nor deletes the temp file.
            if (signing.InputObject is WebAPISignData)
            {
                HandleAsicSignResult(signing, properties);
                return;
            }
            try
            {
                // The work runs inside the try so that the log submit and temp-file cleanup in the
                // finally always run.
                HideWait();
                signatureLog.EndSigning();
                // Failure is judged by the missing output file. OutputException may then be null,
                // hence the null checks.
                if (signing.OutputFile == null)
                {
                    signatureLog.DetailedResult = WebAPIDetailedResult.FailedToSignDocument;
                    signatureLog.SetError((int)SignerErrorCode.GeneralError, signing.OutputException?.Message);
                    Logger.Log("ASiC signing failed: " + signing.OutputException, Logger.Verbosity.Info);
                    string errorMessage = signing.OutputException is SBHTTPSClient.EElHTTPSConnectionShutdownError || signing.OutputException is SBHTTPSClient.EElHTTPSClientError ? ErrorMessages2.Error_ASiC_Failed_TS : ErrorMessages2.Error_ASiC_Failed;
                    Util.InvokeDetailedMessage(this, errorMessage, Resources.Error, signing.OutputException?.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error, false);
                    return;
                }
                bool timestamp = properties != null && properties.AddTimestamp;
                signatureLog.UsedTS = timestamp;
                var recordProperties = new SignatureProperties { AddTimestamp = timestamp };
                // A standalone timestamp has no signing certificate, so its record is saved
                // without one.
                if (signing.InputASiCType == WebAPISignData.ASiCSignatureType.TimeStamp)
                {
                    recordProperties.SigType = SignatureType.ASiC_timestamp;
                    signatureLog.SetSignRecord(SignRecord.SaveSignRecord_StandaloneTimeStamp(signing.GetOriginalPaths(), recordProperties, signing.OutputFile));
                    Util.ShowMessage(this, ErrorMessages2.Message_ASiC_StandaloneTS_Successfull, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                }
                else
                {
                    recordProperties.SigType = signing.InputASiCType == WebAPISignData.ASiCSignatureType.XAdES ? SignatureType.ASiC_XAdES : SignatureType.ASiC_CAdES;
                    signatureLog.SetSignRecord(SignRecord.SaveSignRecord(signing.GetOriginalPaths(), signing.SigningCertificate, recordProperties, signing.OutputFile));
                    Util.ShowMessage(this, string.Format(timestamp ? ErrorMessages2.Message_ASiC_TS_Successfull : ErrorMessages2.Message_ASiC_Successfull, signing.SigningCertificate.GetCertDisplayName(1)), ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                }
                // For an extension ".asics", the default extension is "asics" and the filter
                // "*.asics".
                string extension = Util.ExtractExtension(signing.OutputFile, true);
                // The container is proposed next to the first original file, so GetOriginalPaths
                // must hold at least one path.
                string folder = Util.ExtractPath(signing.GetOriginalPaths()[0]);
                string saved = SaveSignedFile(signing.OutputFile, System.IO.Path.Combine(folder, signing.InputProposedSaveName + extension), extension.TrimStart('.'), ErrorMessages2.FileDialog_Containers + "|*" + extension, ErrorMessages2.Request_ASiC_DiscardSigned);
                if (saved == null)
                {
                    signatureLog.SetOutputFile(signing.OutputFile, "");
                    return;
                }
                signatureLog.SetOutputFile(saved, null);
                signatureLog.DetailedResult = WebAPIDetailedResult.OK;
                Util.ShowMessage(this, ErrorMessages2.Message_ASiC_Saved, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
            }
            finally
            {
                SigLogWriter.Submit(signatureLog);
                // The temporary copy is removed after both success and failure.
                if (signing.TempFile != null)
                    Util.Delete(signing.TempFile, false, true);
                Logger.Unindent(1);
            }
        }

        /// <summary>
        /// Asks where to save a signed file (proposedName, a path, offered in the save dialog) and
        /// copies it there;
        /// a failed copy is reported and asked again. Cancelling asks whether to discard the signed
        /// file: null then, otherwise the dialog opens again. Returns the saved path.
        /// </summary>
        private string SaveSignedFile(string signedFile, string proposedName, string extension, string filter, string discardQuestion)
        {
            if (saveDialog == null)
                saveDialog = new SaveFileDialog();
            // The proposed path is split into the dialog's file name and its starting folder.
            saveDialog.FileName = Util.ExtractFileName(proposedName, true);
            saveDialog.InitialDirectory = Util.ExtractPath(proposedName);
            saveDialog.Title = ErrorMessages2.FileDialog_Title_SaveAs;
            saveDialog.DefaultExt = extension;
            saveDialog.AddExtension = true;
            saveDialog.Filter = filter;
            // The loop ends only with a successful copy, which returns the path, or a confirmed
            // discard, which returns null.
            while (true)
            {
                if (saveDialog.ShowDialog(this) != DialogResult.OK)
                {
                    if (Util.ShowMessage(this, discardQuestion, Util.CreateMsgBoxTitle(Resources.Question), MessageBoxButtons.YesNo, MessageBoxIcon.Question, false) == DialogResult.Yes)
                        return null;
                    continue;
                }
                try
                {
                    // An existing file is overwritten. The save dialog asks about overwriting by
                    // default.
                    Util.CopyFile(signedFile, saveDialog.FileName, true);
                    return saveDialog.FileName;
                }
                catch (Exception ex)
                {
                    // After a failed copy, the dialog opens again on the same file name.
                    Logger.Log("Unable to save to " + saveDialog.FileName + " - " + ex, Logger.Verbosity.Normal);
                    Util.InvokeDetailedMessage(this, string.Format(Resources.Error_SaveToDestination_Path, saveDialog.FileName), Resources.Error, ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error, true);
                }
            }
        }
    }
}
