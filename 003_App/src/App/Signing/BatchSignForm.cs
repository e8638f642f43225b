/*
 * Runs a batch signing job on a background worker, taking a SignatureProperties object as the
 * argument and handing the same object back as the result. It first fills in the timestamp server
 * credentials. Then it works through the form's batch files one at a time until every file is done
 * or a termination reason is set. Each file may be converted to PDF and is then sealed through the
 * HSM web service or signed locally as PDF or Office. A signed file is copied into the output
 * folder; any other outcome is added to the form's failure list. A sign log record is written for
 * every file, and the job's temporary folder is deleted at the end.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SBPDF;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.SignLog;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.SigningProfiles;
using QuameLor.Core.Tuples;
using QuameLor.LTDService;
using QuameLor.Visualization;

namespace App.Signing
{
    public partial class BatchSignForm : QuameLor.Core.FormWithWait
    {
        private sealed partial class BatchSignState
        {
            /// <summary>
            /// Runs on the worker thread, so every call into the sign log's Begin/End methods is
            /// marshalled to the UI thread through owner.Invoke, which blocks until it finishes.
            /// e.Argument must be a SignatureProperties, or the cast below throws before any file
            /// is touched.
            /// </summary>
            internal void OnDoWork(object sender, DoWorkEventArgs e)
            {
                // One job state serves the whole batch; its per-file fields are reset at the top
                // of each loop pass rather than reallocated.
                SignJobState job = new SignJobState();
                job.owner = this;
                // The same properties instance is shared by all files and changed in place (TSA
                // credentials, rectangle, signature time), so values can carry over from one file
                // to the next.
                SignatureProperties properties = (SignatureProperties)e.Argument;
                // With FFAuth user data, only the TSA user name is set and the password is left as
                // it came. Otherwise both come from the default TSA, or are null if there is none.
                // A TSA URL other than the default one comes from the profile and keeps the
                // profile's user and password.
                if (properties.HasOwnTSA)
                {
                }
                else if (global::QuameLor.Core.Common.UserData != null && global::QuameLor.Core.Common.UserData.FFAuth != null)
                {
                    properties.TSAUsername = StringTable.GetString2(9425);
                }
                else
                {
                    // The null-conditional operator yields null for both user and password when no
                    // default TSA exists.
                    properties.TSAUsername = global::QuameLor.Core.Common.DefaultTSA?.User;
                    properties.TSAPassword = global::QuameLor.Core.Common.DefaultTSA?.Password;
                }
                bool signed = false;
                job.IsSuccessful = true;
                job.CurrentFile = null;
                // Running, signedCount and resultInfo are reset here so that a rerun of the worker
                // starts with no leftovers from an earlier batch.
                owner.Running = true;
                signedCount = 0;
                owner.resultInfo = null;
                // None matches neither the Ignore nor the Retry test in the conversion-failure
                // branch, so that branch falls through to its last check.
                job.SignWithoutConversion = DialogResult.None;
                string originalFilePath = null;
                job.OutputFileName = null;
                job.SignLogInfo = null;
                Logger.Log(StringTable.GetString2(384505), Logger.Verbosity.Normal);
                // Paired with the Unindent after the loop; the inner Indent for signing is paired
                // with the Unindent at the end of the sign block.
                Logger.Indent();
                // Termination is checked only before each file, so a file already in progress runs
                // to its end before the loop stops.
                for (int j = 0; j < owner.batchFiles.Count && owner.mTermination == eTerminationReason.None; j++)
                {
                    // Per-file state. signed turns true only once a signed output exists.
                    signed = false;
                    job.IsSuccessful = true;
                    string arbitrationException = null;
                    // The file being worked on is wrapped in a new BatchFile, and this wrapper's
                    // FilePath and BSFType are the ones rewritten after a conversion.
                    job.CurrentFile = new BatchFile(owner.batchFiles.ElementAt(j));
                    // Stage stays Unknown if an exception happens before conversion or signing
                    // starts, for example in the empty-field lookup, and that value goes into the
                    // failure entry.
                    AttachmentFailure.FailureStage stage = AttachmentFailure.FailureStage.Unknown;
                    QuameLor.LTDService.PdfFormat preferredFormat = QuameLor.LTDService.PdfFormat.PDF;
                    // The log info object is created for the first file and reset for each later
                    // one, so the job keeps a single instance.
                    if (job.SignLogInfo == null)
                    {
                        job.SignLogInfo = new WSSignatureLogInfo();
                    }
                    else
                    {
                        job.SignLogInfo.Reset();
                    }
                    owner.Invoke(new MethodInvoker(delegate
                    {
                        job.SignLogInfo.BeginSignLog();
                    }));
                    try
                    {
                        originalFilePath = job.CurrentFile.FilePath;
                        job.OutputFileName = Util.ExtractFileName(job.CurrentFile.FilePath, true, "");
                        // When no empty field of that name is found, VisSignRect keeps whatever
                        // value it already had.
                        if (properties.SigningEmptyField)
                        {
                            TElPDFSignatureInfo sig = Signer.FindEmptySignatureField(originalFilePath, properties.EmptySignatureFieldName);
                            if (sig != null)
                            {
                                properties.VisSignRect = new VisualSignatureParams(sig).GetEmptyFieldRectangle();
                            }
                        }
                        if (job.CurrentFile.NeedsConversion)
                        {
                            // Setting the stage before any conversion work means an exception from
                            // here on is reported as a conversion failure.
                            stage = AttachmentFailure.FailureStage.Convert;
                            Logger.Log(string.Format(StringTable.GetString2(384544), properties.JobID, j + 1, owner.batchFiles.Count, job.CurrentFile.FilePath), Logger.Verbosity.Normal);
                            owner.Invoke(new MethodInvoker(delegate
                            {
                                job.SignLogInfo.BeginConvert();
                            }));
                            // Format precedence: a format chosen on the form wins; otherwise
                            // preferredFormat is used only when it is above the default PDF/A
                            // setting; otherwise the converter options keep their own format.
                            ConvertOptions convOptions = ConversionOptionsFactory.GetConverterOptions();
                            if (owner.selectedPdfFormat.HasValue)
                            {
                                convOptions.PdfFormat = owner.selectedPdfFormat.Value;
                            }
                            else if (preferredFormat > AppSettings.DefaultPDFAVersion)
                            {
                                Logger.Log(string.Format(StringTable.GetString2(384609), preferredFormat, AppSettings.DefaultPDFAVersion), Logger.Verbosity.Normal);
                                convOptions.PdfFormat = preferredFormat;
                            }

                            convOptions.PreserveExistingSignatures = false;
                            if (owner.forcePdfVersion)
                            {
                                convOptions.ForcePDFVersion = StringTable.GetString2(78025);
                            }
                            // The whole source file is read into memory and passed to the
                            // converter as bytes.
                            byte[] sourceBytes = File.ReadAllBytes(originalFilePath);

                            // Conversion counts as successful only when the return code is 0 and
                            // no exception text came back; either condition alone sends the file
                            // to the failure branch.
                            if (AppSettings.WebPdfConverter.ConvertFileEx(sourceBytes, job.OutputFileName, convOptions, string.Empty, out byte[] convertedBytes, out string rtfTemp, out arbitrationException) == 0 && string.IsNullOrEmpty(arbitrationException))
                            {
                                // The converted bytes go to a temporary file, and that file, not
                                // the original, is signed later.
                                string convertedPath = Util.GetTempFolder(true) + StringTable.GetString2(384783);
                                File.WriteAllBytes(convertedPath, convertedBytes);
                                int nameCounter = 0;
                                string fileNameOnly = Util.ExtractFileName(job.OutputFileName, false, "");
                                string candidateName;
                                string candidatePath;
                                // Finds a free output name. The first candidate is the bare name
                                // plus one suffix; later ones are formatted with the counter.
                                // Example: if the first two candidates exist and the third is
                                // free, the counter goes 0→1, 1→2, 2→3 and the name built with 2
                                // is used.
                                do
                                {
                                    if (nameCounter == 0)
                                    {
                                        candidateName = fileNameOnly + StringTable.GetString2(10585);
                                        nameCounter++;
                                    }
                                    else
                                    {
                                        candidateName = string.Format(StringTable.GetString2(384810), fileNameOnly, nameCounter++);
                                    }
                                    // The output path is the folder text box value joined with a
                                    // separator string, so a folder ending in a separator gives a
                                    // doubled one.
                                    candidatePath = owner.txtOutputFolder.Text + StringTable.GetString2(12016) + candidateName;
                                } while (File.Exists(candidatePath) && nameCounter < 1000);

                                // nameCounter is at least 1 after the loop, so one of these two messages
                                // is always logged. Reaching 1000 keeps the last candidate whether
                                // or not that file exists.
                                if (nameCounter == 1000)
                                {
                                    Logger.Log(StringTable.GetString2(384839) + candidateName + StringTable.GetString2(3478), Logger.Verbosity.Normal);
                                }
                                else if (nameCounter > 0)
                                {
                                    Logger.Log(StringTable.GetString2(384916) + candidateName + StringTable.GetString2(3478), Logger.Verbosity.Normal);
                                }

                                // From here on the file is the temporary PDF with type PDF, so the
                                // PDF signing branch below handles it.
                                job.OutputFileName = candidateName;
                                job.CurrentFile.FilePath = convertedPath;
                                job.CurrentFile.BSFType = QuameLor.Core.DocTypeGeneral.PDF;
                            }
                            else
                            {
                                Logger.Log(StringTable.GetString2(384973) + arbitrationException, Logger.Verbosity.Normal);
                                // Storing the text in Signer lets the failure entry, which reads
                                // Signer.GetErrorText when nothing was signed, report the
                                // conversion error.
                                Signer.SetErrorText(arbitrationException);

                                // Ignore fails the file without ending the convert log. Retry
                                // leaves IsSuccessful true. Any other value ends the convert log
                                // and fails only on No or Ignore. With None, IsSuccessful stays
                                // true and signing goes ahead on the unconverted file.
                                if (job.SignWithoutConversion == DialogResult.Ignore)
                                {
                                    Logger.Log(StringTable.GetString2(385014), Logger.Verbosity.Normal);
                                    job.IsSuccessful = false;
                                }
                                else if (job.SignWithoutConversion != DialogResult.Retry)
                                {
                                    owner.Invoke(new MethodInvoker(delegate
                                    {
                                        job.SignLogInfo.EndConvert();
                                    }));
                                    //file is not either valid or supported, so get user input on what to do
                                    if (job.SignWithoutConversion == DialogResult.No || job.SignWithoutConversion == DialogResult.Ignore)
                                    {
                                        job.IsSuccessful = false;
                                    }
                                }
                            }
                        }

                        // Holds the temporary signed output; it stays null when signing fails.
                        string signedOriginalPath = null;
                        if (job.IsSuccessful)
                        {
                            // SIGN
                            stage = AttachmentFailure.FailureStage.Sign;
                            // The convert log is ended here even for files that needed no
                            // conversion.
                            owner.Invoke(new MethodInvoker(delegate
                            {
                                job.SignLogInfo.EndConvert();
                            }));
                            Logger.Log(string.Format(StringTable.GetString2(385115), properties.JobID, j + 1, owner.batchFiles.Count, Util.StringValueOrNullStr(job.CurrentFile.FilePath)), Logger.Verbosity.Normal);
                            Logger.Indent();
                            // The input recorded in the log is the current path, which is the
                            // temporary PDF when the file was converted.
                            job.SignLogInfo.SetInputFile(job.CurrentFile.FilePath, null);

                            //HSM signing #START
                            if (certificate != null && QuameLor.Core.ClassExtensions.TElX509CertificateExtension.IsFromNativeHSM(certificate))
                            {
                                // The HSM PIN is asked for once and cached on the form, so later
                                // files in the batch reuse it without a prompt.
                                if (owner.hsmPassword == null)
                                {
                                    Pair<DialogResult, string> sealDlgResult = Util.InvokeSealDlg(owner, SealDlg.Options.AllowEmptyPIN, QuameLor.Core.Properties.Resources.Seal_Title_HSM);
                                    if (sealDlgResult.Param1 == DialogResult.Cancel)
                                    {
                                        // Setting the termination reason stops the loop; returning
                                        // inside the try still runs the finally block for this
                                        // file but skips the closing log, the temp-folder cleanup
                                        // and setting e.Result.
                                        owner.mTermination = eTerminationReason.Cancel;
                                        return;
                                    }
                                    else
                                    {
                                        owner.hsmPassword = sealDlgResult.Param2;
                                    }
                                }

                                // The HSM service is created on first use and kept in Common, so
                                // later files and later batches reuse it.
                                if (Common.HSMService == null)
                                {
                                    Common.HSMService = new QuameLor.Core.HSM.HSMWebServiceEx(Common.UserData);
                                }
                                job.SignLogInfo.StartSigning();
                                // The whole file is sent to the HSM service; a return value of 0
                                // means success, and sealedContent then holds the sealed document,
                                // while any other value comes with error text.
                                int HSMSignErr = Common.HSMService.SealEx(Util.ExtractFileName(job.CurrentFile.FilePath, true, ""), File.ReadAllBytes(job.CurrentFile.FilePath), QuameLor.Core.HSM.HSMWebServiceEx.GetDocType_Detailed(job.CurrentFile.FilePath), QuameLor.Core.ClassExtensions.TElX509CertificateExtension.GetNativeHSMAlias(certificate, false), owner.hsmPassword, null, QuameLor.Core.HSMService.SignatureType.DEFAULT, properties.AddTimestamp, string.Empty, null, out byte[] sealedContent, out string errorTxt);
                                job.SignLogInfo.EndSigning();
                                if (HSMSignErr == 0)
                                {
                                    // The sealed bytes are written to a temporary file so the HSM
                                    // and local paths both end with signedOriginalPath pointing to
                                    // a file on disk.
                                    string sealedPath = Util.GetTempFile_ToSign(false, true, null, StringTable.GetString2(51102));
                                    File.WriteAllBytes(sealedPath, sealedContent);
                                    signedOriginalPath = sealedPath;
                                    signed = true;
                                }
                                else
                                {
                                    signed = false;
                                    Signer.SetErrorText(errorTxt);
                                }
                            }
                            //HSM signing #END
                            else
                            {
                                // The signature time is set again for each file, right before that
                                // file is signed.
                                properties.SignatureTime = DateTime.Now;
                                //PDF
                                if (job.CurrentFile.BSFType == QuameLor.Core.DocTypeGeneral.PDF)
                                {
                                    // properties is reused for every file, so VisSignRect must be
                                    // recomputed or cleared here. Otherwise the previous file's
                                    // rectangle would carry over.
                                    if (owner.VisualizationArea != null)
                                    {
                                        try
                                        {
                                            using (PDFDocEx doc = new PDFDocEx(job.CurrentFile.FilePath, job.CurrentFile.FilePath, false))
                                            {
                                                // Only the upper bound is checked; PDFNet numbers
                                                // pages from 1, so the visual page must be within
                                                // the page count.
                                                if (properties.VisSignPage <= doc.GetPageCount())
                                                {
                                                    pdftron.PDF.Page page = doc.GetPage(properties.VisSignPage);
                                                    if (page != null)
                                                    {
                                                        // Relative areas are laid out against the page and
                                                        // absolute ones use their own drawing rectangle;
                                                        // both are given no rotation.
                                                        if (owner.VisualizationArea is RelativeVisualizationArea relArea)
                                                        {
                                                            properties.VisSignRect = relArea.GetPageDrawingRectangle(page, pdftron.PDF.Page.Rotate.e_0);
                                                        }
                                                        else if (owner.VisualizationArea is AbsoluteVisualizationArea absArea)
                                                        {
                                                            properties.VisSignRect = absArea.GetDrawingRectangle(page, pdftron.PDF.Page.Rotate.e_0);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Logger.Log(string.Format(StringTable.GetString2(385174), properties.VisSignPage, Util.StringValueOrNullStr(job.CurrentFile.FilePath)), Logger.Verbosity.Normal);
                                                        properties.VisSignRect = null;
                                                    }
                                                }
                                                else
                                                {
                                                    Logger.Log(string.Format(StringTable.GetString2(385301), Util.StringValueOrNullStr(job.CurrentFile.FilePath), properties.VisSignPage), Logger.Verbosity.Normal);
                                                    properties.VisSignRect = null;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Logger.Log(string.Format(StringTable.GetString2(385453), Util.StringValueOrNullStr(job.CurrentFile.FilePath), ex), Logger.Verbosity.Normal);
                                            properties.VisSignRect = null;
                                        }
                                    }
                                    else if (!properties.SigningEmptyField)
                                    {
                                        Logger.Log(StringTable.GetString2(385691) + Util.StringValueOrNullStr(job.CurrentFile.FilePath), Logger.Verbosity.Normal);
                                        properties.VisSignRect = null;
                                    }

                                    job.SignLogInfo.StartSigning();
                                    // A standalone timestamp profile only timestamps the PDF; both
                                    // calls return the temporary output path, or null on failure.
                                    if (signingProfile != null && signingProfile.Type == SigningProfile.SigningProfileType.StandaloneTimeStamp)
                                    {
                                        signedOriginalPath = Common.Signer.TimestampPDFFileFromBatch(job.CurrentFile.FilePath, properties, false);
                                    }
                                    else
                                    {
                                        signedOriginalPath = Common.Signer.SignPDFFileFromBatch(job.CurrentFile.FilePath, properties, false);
                                    }
                                    signed = signedOriginalPath != null;
                                    job.SignLogInfo.EndSigning();
                                }
                                //Office
                                else if (job.CurrentFile.BSFType == QuameLor.Core.DocTypeGeneral.OFFICE)
                                {
                                    job.SignLogInfo.StartSigning();
                                    // Office documents are signed with the first certificate in
                                    // the properties' certificate storage.
                                    signedOriginalPath = Common.Signer.SignOfficeDocument(job.CurrentFile.FilePath, properties.CertStorage.get_Certificates(0), properties, out int err);
                                    signed = signedOriginalPath != null;
                                    job.SignLogInfo.EndSigning();
                                }
                                //UNSUPPORTED
                                else //unsupported doctype for signing
                                {
                                    // Nothing is signed for this type, so signed stays false and
                                    // the file is added to the failure list after the sign block.
                                    Logger.Log(StringTable.GetString2(385857), Logger.Verbosity.Normal);
                                    job.SignLogInfo.DetailedResult = WebAPIDetailedResult.UnknownInputFormat;
                                }
                            }
                            //sign logging - log every sign operation
                            job.SignLogInfo.UsedTS = properties.TimeStampAdded;
                            if (signed)
                            {
                                if (signingProfile != null && signingProfile.Type == SigningProfile.SigningProfileType.StandaloneTimeStamp)
                                {
                                    // Sign records are saved against the original input path, even
                                    // when a converted temporary file was the one signed.
                                    job.SignLogInfo.SetSignRecord(SignRecord.SaveSignRecord_StandaloneTimeStamp(originalFilePath, properties, signedOriginalPath));
                                }
                                else
                                {
                                    job.SignLogInfo.SetSignRecord(SignRecord.SaveSignRecord(originalFilePath, properties.CertStorage.get_Certificates(0), properties, signedOriginalPath));
                                }
                            }
                            // Closes the indent opened when signing began.
                            Logger.Unindent();
                            // SIGN #END 
                        }

                        if (signed)
                        {
                            Logger.Log(StringTable.GetString2(385924) + owner.txtOutputFolder.Text + StringTable.GetString2(49030), Logger.Verbosity.Normal);
                            string outputPath = owner.txtOutputFolder.Text + StringTable.GetString2(12016) + job.OutputFileName;
                            // The copy overwrites an existing output file. Converted files got a
                            // free name above, but other files keep the name taken from the input
                            // path.
                            File.Copy(signedOriginalPath, outputPath, true);
                            // signedCount counts only files that reached the output folder; copy
                            // errors jump to the catch below before this line.
                            signedCount++;
                            job.SignLogInfo.SetOutputFile(outputPath, null);
                            job.SignLogInfo.DetailedResult = WebAPIDetailedResult.OK;
                            owner.Invoke(new MethodInvoker(delegate
                            {
                                job.SignLogInfo.EndSignLog();
                            }));
                            Logger.Log(StringTable.GetString2(386035), Logger.Verbosity.Normal);
                            try
                            {
                                // The temporary signed file is deleted after the copy; a failure
                                // here is only logged and does not fail the file.
                                bool delRes = Util.Delete(signedOriginalPath, true, false);
                                Logger.Log(Util.StringValueOrNullStr(signedOriginalPath) + StringTable.GetString2(386074), Logger.Verbosity.Normal);
                            }
                            catch (Exception ex)
                            {
                                Logger.Log(StringTable.GetString2(386091) + Util.StringValueOrNullStr(signedOriginalPath) + StringTable.GetString2(6952) + ex.Message, Logger.Verbosity.Normal);
                            }
                        }
                        else
                        {
                            // The failure entry uses the current path, which is the temporary
                            // converted file when conversion succeeded, plus the last error text
                            // held by Signer.
                            owner.failures.Add(new AttachmentFailure(stage, job.CurrentFile.FilePath, Signer.GetErrorText()));
                            owner.Invoke(new MethodInvoker(delegate
                            {
                                job.SignLogInfo.EndSignLog();
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        // EndSigning is called here even when the exception happened before
                        // signing started.
                        job.SignLogInfo.EndSigning();
                        Logger.Log(StringTable.GetString2(16818) + ex.ToString(), Logger.Verbosity.Normal);
                        // Stage tells whether the exception came before, during conversion, or
                        // during signing.
                        owner.failures.Add(new AttachmentFailure(stage, job.CurrentFile.FilePath, ex.Message));
                        owner.Invoke(new MethodInvoker(delegate
                        {
                            job.SignLogInfo.EndSignLog();
                        }));
                    }
                    finally
                    {
                        // Runs for every file, signed or failed, so each file gets one sign log
                        // record.
                        int closeResult = SigLogWriter.WriteRecord(job.SignLogInfo);
                        owner.Invoke(new MethodInvoker(delegate
                        {
                            // After each file the UI-side log is moved into its convert phase
                            // again.
                            job.SignLogInfo.BeginConvert();
                        }));
                    }
                }
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(386128), Logger.Verbosity.Normal);
                //cleanup: remove temp folder
                try
                {
                    // The temporary folder named after the job ID is removed with all contents;
                    // any error during deletion is swallowed.
                    Directory.Delete(System.IO.Path.Combine(Util.GetTempFolder(false), properties.JobID), true);
                }
                catch (Exception)
                {
                }
                // The result is the shared properties object, so it carries the values set for the
                // last file processed.
                e.Result = properties;
            }
        }
    }
}
