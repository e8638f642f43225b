/*
 * Lets the user choose a custom time-stamping profile for a standalone timestamp, and builds the
 * working PDF that signing continues from. UpdateCustomTSAAsync shows the signing-profile dialog
 * only when a custom TSA is allowed and a default profile exists, then passes the chosen profile,
 * or null, to UpdateCustomTSA. Small closure classes carry the form and per-call state into
 * callbacks. PdfLoadClosure.CreatePdfDocument writes the current document to OutputPath,
 * optionally strips signatures first and converts to PDF/A-3a, adds the source file and attachment
 * items through SignPDF, and reopens the result as a new PDFDocEx.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;
using QuameLor.Core.DocumentModifications;
using QuameLor.LTDService;
using pdftron.SDF;
using Logging = QuameLor.Core.Logging;

namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        private async void ConfirmCandidate(object candidate)
        {
            // The TSA update runs for every candidate, but only a TimeStampCommand goes on to
            // HandleSelectedItem, and only when the update reported success.
            bool updated = await UpdateCustomTSAAsync(true);
            if (candidate is TimeStampCommand && updated)
            {
                HandleSelectedItem();
            }
        }

        /// <summary>
        /// The result comes entirely from UpdateCustomTSA. The profile stays null when a custom TSA
        /// is not allowed, no default profile exists, or the dialog is not confirmed with OK.
        /// </summary>
        protected async Task<bool> UpdateCustomTSAAsync(bool validateOnly)
        {
            SigningProfile profile = null;
            if (SigningProfilesManager.CustomTSAAllowed)
            {
                var capabilities = SigningProfilesManager.GetDefaultSigningProfile(false);
                if (capabilities != null)
                {
                    // Timestamping profiles are permitted and no certificate is required, which
                    // suits a timestamp-only dialog.
                    var restrictions = new SigningProfileRestrictions() { TimestampingProfileAllowed = true, CertificateRequired = false };

                    var dialogResult = await ShowSigningProfileAsync(this, null, capabilities, restrictions, QuameLor.Core.SignatureType.TimeStamp, SigningProfileDialog.DialogType.StandaloneTimeStamp);
                    if (dialogResult.Result == DialogResult.OK)
                    {
                        profile = dialogResult.SelectedProfile;
                        Logging.Logger.Log(string.Format(StringTable.GetString2(399256), profile, profile.Type), Logging.Logger.Verbosity.Verbose);
                    }
                }
            }
            return UpdateCustomTSA(profile, validateOnly);
        }

        /// <summary>
        /// This async void wrapper lets RunPendingTaskAsync be started from synchronous code, but
        /// callers cannot await it.
        /// </summary>
        private async void WaitForTask()
        {
            await RunPendingTaskAsync();
        }

        /// <summary>
        /// ShowSignaturesCompleted runs before the optional continuation, so the continuation sees
        /// the form after completion handling.
        /// </summary>
        private sealed class WorkerCompletedClosure
        {
            public SigningForm Owner;
            public Action Continuation;

            internal void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                Owner.ShowSignaturesCompleted(sender, e);
                Continuation?.Invoke();
            }
        }

        /// <summary>
        /// Holder and Owner must both be set before ShowErrorMessage is invoked, since the message
        /// box reads Holder.Message and is owned by Owner.
        /// </summary>
        private sealed class ErrorMessageClosure
        {
            public SealResult Holder;
            public SigningForm Owner;

            internal void ShowErrorMessage()
            {
                Util.ShowMessage(Owner, Holder.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
            }
        }

        private sealed class PdfProcessingOptions
        {
            public bool RemoveSignatures;
            public SigningForm Owner;
            /// <summary>
            /// The PDF/A-3 conversion overwrites this through its out parameter, so every later
            /// step reads the converted file's path.
            /// </summary>
            public string OutputPath;
            public bool ConvertToPdfA3;
            public SplitPagesDialog Attachments;
            public string SourcePath;
            public string SourceName;
        }

        private sealed class PdfLoadClosure
        {
            /// <summary>
            /// This indentation is applied to the thread running CreatePdfDocument and reset to 0
            /// when it finishes.
            /// </summary>
            public int Indentation;
            public PdfProcessingOptions Parameters;

            internal PDFDocEx CreatePdfDocument()
            {
                Logging.Logger.SetCurrentThreadIndentation(Indentation);
                try
                {
                    PDFDocEx document = null;
                    if (Parameters.RemoveSignatures)
                    {
                        Parameters.Owner.UpdateWaitMessage(ErrorMessages2.Message_Wait_RemovingSignatures);
                        // Signatures are removed from CurrentDocument using the user password. A
                        // null result counts as failure and aborts the load.
                        document = Common.Signer.RemoveSignatures(SigningForm.CurrentDocument, Common.DocSecurity?.UserPass, true);
                        if (document == null)
                        {
                            throw new Error(ErrorMessages2.Error_RemoveSignatures_Unsuccessful, null);
                        }
                    }
                    else
                    {
                        document = SigningForm.CurrentDocument;
                    }

                    // A document backed by a usable file is copied byte for byte; otherwise the
                    // in-memory document is saved. Either way OutputPath holds it afterwards.
                    if (document.CanUsePathFile())
                    {
                        Util.CopyFile(document.Path, Parameters.OutputPath, true);
                    }
                    else
                    {
                        document.Save(Parameters.OutputPath, default(SDFDoc.SaveOptions));
                    }

                    string processOutput;
                    if (Parameters.ConvertToPdfA3)
                    {
                        Parameters.Owner.UpdateWaitMessage(ErrorMessages2.Message_Wait_Converting_PDFA3);
                        long fileSize;
                        // The size check runs only when a web converter is configured. An
                        // oversized file is logged with its size and stops the load with an
                        // exception.
                        if (AppSettings.WebPdfConverter != null && !AppSettings.WebPdfConverter.CheckFileSize(Parameters.OutputPath, out fileSize))
                        {
                            Logging.Logger.Log(string.Format(StringTable.GetString2(399349), fileSize), Logging.Logger.Verbosity.Verbose);
                            throw new Exception(ErrorMessages2.Warning_FileTooLargeForWS);
                        }

                        // Existing signatures are not kept through the conversion.
                        var convertOptions = new ConvertOptions() { PdfFormat = PdfFormat.PDF_A_3a, PreserveExistingSignatures = false };
                        if (RegistrySettings.DocumentProcessing.OutputPDF17)
                        {
                            convertOptions.ForcePDFVersion = StringTable.GetString2(78025);
                        }
                        if (Common.DocSecurity?.UserPass != null)
                        {
                            convertOptions.Security = new PdfSecurity() { OpenPasswordPlaintext = Common.DocSecurity.UserPass };
                        }

                        string conversionMessage;
                        // A nonzero return means failure and raises an error carrying the
                        // converter's message. On success, OutputPath now names the converted
                        // file.
                        if (AppSettings.WebPdfConverter.ConvertDocument(Parameters.OutputPath, document.DisplayName, convertOptions, out Parameters.OutputPath, out processOutput, out conversionMessage) != 0)
                        {
                            throw new Error(string.Format(ErrorMessages2.Error_Conversion_Format_Exception, StringTable.GetString2(399483), conversionMessage), null);
                        }
                    }

                    Dalvavia.SignPDF signPdf = Signer.CreateSignPDFInstance();
                    // An empty string is used as the open password when there is no document
                    // security.
                    signPdf.Open(Parameters.OutputPath, Common.DocSecurity == null ? string.Empty : Common.DocSecurity.OpenPass);
                    int attachmentCount;
                    try
                    {

                    // The count is the attachment items plus one for the source file. For example,
                    // two items with AddSource set give 3. This count is recorded in the
                    // modification below.
                    attachmentCount = Parameters.Attachments.AttachmentItems.Count;
                    if (Parameters.Attachments.AddSource)
                    {
                        attachmentCount++;
                    }
                    if (attachmentCount == 0)
                    {
                        // With nothing to attach, the method returns null instead of a document.
                        // The finally block still closes signPdf, and the file at OutputPath stays
                        // as written.
                        return null;
                    }

                    Parameters.Owner.UpdateWaitMessage(ErrorMessages2.Message_Wait_AddingAttachments);
                    if (Parameters.Attachments.AddSource)
                    {
                        Logging.Logger.Log(StringTable.GetString2(399498) + Util.StringValueOrNullStr(Parameters.SourcePath) + StringTable.GetString2(399533), Logging.Logger.Verbosity.Verbose);
                        string attachmentString = Util.CreateSignPDFAttachmentString(Parameters.SourcePath, AttachmentType.Source.ToString(), Parameters.SourceName);
                        // The source file and each item go through the same Process command. Any
                        // failure throws with SignPDF's last error message.
                        if (!signPdf.Process(StringTable.GetString2(90584), attachmentString, "", out processOutput))
                        {
                            throw new Error(string.Format(ErrorMessages2.Error_AddAttachment_SignPDF_Source_Detail, signPdf.LastErrorMessage), null);
                        }
                    }

                    foreach (var attachment in Parameters.Attachments.AttachmentItems)
                    {
                        string fileName = Util.ExtractFileName(attachment.FilePath, true, "");
                        Logging.Logger.Log(string.Format(StringTable.GetString2(399588), Util.StringValueOrNullStr(fileName), attachment.Type), Logging.Logger.Verbosity.Verbose);
                        string attachmentString = Util.CreateSignPDFAttachmentString(attachment.FilePath, attachment.Type.ToString(), fileName);
                        if (!signPdf.Process(StringTable.GetString2(90584), attachmentString, "", out processOutput))
                        {
                            throw new Error(string.Format(ErrorMessages2.Error_AddAttachment_SignPDF_Attachment_Detail, fileName, signPdf.LastErrorMessage), null);
                        }
                    }

                    signPdf.Save(Parameters.OutputPath);
                    signPdf.Close();
                    // Clearing the reference after Close keeps the finally block from closing it a
                    // second time.
                    signPdf = null;
                    }
                    finally
                    {
                        // This closes the SignPDF instance on an early return or an exception.
                        if (signPdf != null)
                        {
                            signPdf.Close();
                        }
                    }

                    // The new document is read from OutputPath but keeps the original Source,
                    // display name and attributes, so it stands in for the current document with
                    // the attachment count on record.
                    var result = new PDFDocEx(Parameters.OutputPath, document.Source, false) { DisplayName = document.DisplayName };
                    result.CopyAttributes(document);
                    result.AddModification(new AddAttachmentModification(attachmentCount));
                    return result;
                }
                finally
                {
                    // Indentation is reset to 0 whether the load succeeds, returns null or throws.
                    Logging.Logger.SetCurrentThreadIndentation(0);
                }
            }
        }
    }
}
