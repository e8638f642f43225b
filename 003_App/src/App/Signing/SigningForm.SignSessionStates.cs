/*
 * Nested state classes of SigningForm carry the form, the signing parameters and intermediate
 * results into background-worker and asynchronous callbacks, so each callback can act on the form
 * that started it. In the local ZFO flow, a worker's completed result is checked by type: warnings
 * and exceptions are shown, and a LocalZfoResult is wrapped in a SignResultState and then a
 * ViewerState, which loads a ZfoSigner asynchronously and shows it once loading reports back.
 * Other callbacks start signing after profiles load, clean up after an external or failed PDF
 * sign, and run and finish a SharePoint upload. Several handlers share the form's wait indicator,
 * and some touch static form state (CurrentDocument, ConformanceAccepted, Instance).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.ComponentModel;

using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.SigningProfiles;
using QuameLor.Core.Tuples;


using HWND = System.IntPtr;
using Properties = QuameLor.Core.Properties;
namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        private sealed partial class LocalZfoContext
        {
            /// <summary>
            /// Dispatches on the type of e.Result. Warning is tested before Exception, so a result
            /// matching both is shown as a warning. A result that is none of Warning, Exception or
            /// LocalZfoResult, such as null, takes no branch and shows nothing.
            /// </summary>
            internal void
            OnSignWorkerCompleted(object sender          , RunWorkerCompletedEventArgs
            e )
            {
                if (e.Result is Warning warning)
                {
                    // The wait indicator is hidden before the modal box so it does not stay over
                    // the message.
                    ownerForm.HideWait();
                    DialogResult warningResult =
                        Util.ShowMessage(
                            ownerForm,
                            warning.Message,
                            Util.CreateErrorTitle(),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation,
                            forceShow: false);
                }
                else if (e.Result is Exception error)
                {
                    ownerForm.HideWait();
                    Util.ShowMessage(
                        ownerForm,
                        error.Message,
                        Util.CreateErrorTitle(),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        forceShow: false);
                }
                else
                {
                    // resultState links the result back to this context, which is how later
                    // callbacks reach ownerForm.
                    SigningForm.SignResultState resultState = new ();
                    resultState.parentState = this;
                    if ((resultState.signResult = e.Result as LocalZfoResult) != null)
                    {
                        // The wait stays visible, only with a new text, because loading continues
                        // asynchronously. It is hidden later in ViewerState.OnSignError or in the
                        // catch below.
                        ownerForm.UpdateWaitMessage(
                            ErrorMessages2.Message_Wait_LocalZFO_Processing);
                        try
                        {
                            SigningForm.ViewerState viewer = new ();
                            viewer.state = resultState;
                            // Built from the file path, verification result and signature data of
                            // the worker result, with display history allowed.
                            viewer.signer = new ZfoSigner(
                                viewer.state.signResult.FilePath,
                                viewer.state.signResult.VerificationResult,
                                viewer
                                .state.signResult
                                .ZfoSignatureData,
                                null,
                                allowDisplayHistory: true);
                            // LoadAsync gets viewer.OnSignError as its callback, so the dialog or
                            // error is shown only when loading reports back.
                            viewer.signer
                            .LoadAsync(
                                viewer
                                .state.signResult.ZfoStream,
                                viewer.OnSignError);
                        }
                        catch (Exception ex)
                        {
                            // Covers exceptions thrown synchronously by the constructor or by
                            // starting LoadAsync. It hides the wait, logs the full exception,
                            // disposes the stream and shows a detail dialog with details
                            // collapsed.
                            ownerForm.HideWait();
                            Logger.Log(StringTable.GetString2(
                                164662) + ex.ToString());
                            resultState.signResult.ZfoStream?.Dispose();
                            DialogResult exceptionResult =
                                new DetailedMessageDlg(
                                    ErrorMessages2.Error_LocalZFO_Exception,
                                    Util.CreateMsgBoxTitle(Properties.Resources.Error),
                                    ex.ToString(),
                                    DetailedMessageDlg.DMButtons.OK,
                                    MessageBoxIcon.Error).ShowDialog(
                                    ownerForm,
                                    openDetails: false);
                        }
                        finally
                        {
                            // The finally runs as soon as LoadAsync returns or throws, on success
                            // and failure alike, and disposes the certificate storage if it
                            // exists.
                            resultState.signResult.ZfoSignatureData?.CertStorage
                            ?.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs the local ZFO result with the LocalZfoContext that received it, giving access to
        /// ownerForm.
        /// </summary>
        private sealed class SignResultState
        {
            public LocalZfoResult signResult;

            public SigningForm.LocalZfoContext
            parentState;
        }

        /// <summary>
        /// Keeps the signer and the result state together so the asynchronous load callback can
        /// reach both.
        /// </summary>
        private sealed class ViewerState
        {
            public ZfoSigner signer;

            public SigningForm.SignResultState
            state;

            /// <summary>
            /// A null error means the load succeeded. In both cases the wait is hidden and the ZFO
            /// stream disposed first. On success the signer dialog is shown owned by the form;
            /// otherwise the error message is shown.
            /// </summary>
            internal void OnSignError(Exception error)
            {
                state.parentState.ownerForm
                    .HideWait();
                state.signResult.ZfoStream?.Dispose();
                if (error == null)
                {
                    signer
                        .ShowDialog(
                            state.parentState
                            .ownerForm);
                }
                else
                {
                    Util.ShowMessage(
                            state.parentState
                            .ownerForm,
                            error.Message,
                            Util.CreateMsgBoxTitle(Properties.Resources.Error),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            forceShow: false);
                }
            }
        }

        private sealed class ProfilesState
        {
            public SigningForm
            ownerForm;

            public DocumentSigningParams signParams;

            /// <summary>
            /// The loaded profile list is not read. Signing starts with the stored parameters and
            /// null as the second argument.
            /// </summary>
            internal void OnProfilesLoaded(List<SigningProfile> profiles)
            {
                ownerForm
                .StartSigning(signParams, null);
            }
        }

        private sealed class ExternalSignState
        {
            public DocumentSigningParams signParams;

            public SigningForm
            ownerForm;

            /// <summary>
            /// result is not read, so cleanup is the same whatever the outcome. The input file is
            /// deleted only when DeleteInputWhenFinished is set, and the close type is recorded for
            /// later use by the form.
            /// </summary>
            internal void OnExternalSignFinished(
                WebAPIDetailedResult result)
            {
                if (signParams.DeleteInputWhenFinished)
                {
                    signParams.DeleteInputFile();
                }

                ownerForm.mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
            }
        }

        /// <summary>
        /// Holds the parameters and form shared by a SignJob through its parentState.
        /// </summary>
        private sealed class SignSession
        {
            public DocumentSigningParams signParams;

            public SigningForm
            ownerForm;
        }

        private sealed class SignJob
        {
            public PDFDocEx document;

            public SigningForm.SignSession
            parentState;

            /// <summary>
            /// Any result other than Result_Ok closes and disposes the document, clears the static
            /// CurrentDocument, deletes the input if flagged and exits. On Result_Ok this handler
            /// does nothing.
            /// </summary>
            internal void OnSignPdfCompleted(SignPDFAsyncResult signResult)
            {
                if (signResult.Result != WebAPIDetailedResult.Result_Ok)
                {
                    document.Close();
                    document.Dispose();
                    CurrentDocument = null;
                    if (parentState.signParams
                    .DeleteInputWhenFinished)
                    {
                        parentState.signParams
                            .DeleteInputFile();
                    }

                    parentState.ownerForm
                    .ExitAfterSign();
                    return;
                }
            }
        }

        private sealed class CertificateSignSession
        {
            public SigningForm
            ownerForm;

            public object userState;

            /// <summary>
            /// Runs as the worker's DoWork. Because of the as cast, options is null if the argument
            /// is not UploadOptions. On success e.Result is the options; on failure it is a Pair of
            /// the exception and the options, so the completion handler gets both.
            /// </summary>
            internal void DoUpload(
                object sender, DoWorkEventArgs e)
            {
                SharePointUpload.UploadOptions options =
                    e.Argument as
                        SharePointUpload.UploadOptions;
                try
                {
                    ownerForm.UploadDocument(options);
                    e.Result = options;
                }
                catch (Exception error)
                {
                    Logger.Log(
                        StringTable.GetString2(392415) +
                        error.ToString());
                    e.Result =
                        new Pair<Exception, SharePointUpload.UploadOptions
                        >(error, options);
                }
            }

            /// <summary>
            /// Hides the wait, then shows either a failure dialog with details open or a success
            /// message, deletes the input unless the upload failed, and closes the form.
            /// </summary>
            internal void OnUploadCompleted(
                object sender, RunWorkerCompletedEventArgs e)
            {
                ownerForm.HideWait();
                if (e.Result is
                    Pair<Exception, SharePointUpload.UploadOptions> failure)
                {
                    new DetailedMessageDlg(
                            ErrorMessages2.Error_SharePoint_Upload,
                            Properties.Resources.Error,
                            failure.Param1.ToString(),
                            DetailedMessageDlg.DMButtons.OK,
                            MessageBoxIcon.Error).ShowDialog(
                            ownerForm,
                            openDetails: true);
                    // With credential authentication the upload dialog is reopened so the user can
                    // retry.
                    SharePointUpload.UploadOptions failedOptions = failure.Param2;
                    if (failedOptions != null && failedOptions.AuthMode == SharePointAuthMode.Credentials)
                    {
                        ownerForm.ShowUploadDialog();
                        // A retry now running ends in this handler again, which then closes.
                        if (ownerForm.convertWorker.IsBusy)
                            return;
                    }
                }
                else
                {
                    if (e.Result is
                        SharePointUpload.UploadOptions uploaded)
                    {
                        Exception metadataError;
                        // A metadata error is only a warning. The upload still counts as
                        // successful, and the success message and input deletion follow.
                        if ((metadataError = uploaded.MetadataException) != null)
                        {
                            Util.ShowMessage(
                                    ownerForm,
                                    string.Format(
                                        ErrorMessages2
                                        .Warning_SharePoint_MetadataException,
                                        metadataError.Message),
                                    Properties.Resources.Warning,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning,
                                    forceShow: false);
                        }
                    }

                    string message = string.Empty;
                    // When userState is a string, it is prefixed with a fixed table string before
                    // the upload message, giving prefix + separator + message; otherwise the
                    // message stands alone.
                    if (userState is string prefix)
                    {
                        message = prefix + StringTable.GetString2(3227);
                    }
                    message = message + ErrorMessages2.Message_SharePoint_FileUploaded;
                    Util.ShowMessage(
                            ownerForm,
                            message,
                            Properties.Resources.Message,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information,
                            forceShow: false);
                }

                // The input file is removed only when the upload did not fail. A failed delete is
                // only logged so that the form still closes.
                try
                {
                    if (!(e.Result is Pair<Exception, SharePointUpload.UploadOptions>))
                    {
                        File.Delete(ownerForm.inputFilePath);
                    }
                }
                catch (Exception deleteError)
                {
                    Logger.Log(
                        StringTable.GetString2(392516) +
                        deleteError.Message);
                }

                // Resets the static ConformanceAccepted flag and closes through the static
                // Instance, not through ownerForm, with DialogResult Ignore.
                SigningForm.ConformanceAccepted = false;
                SigningForm.Instance.DialogResult = DialogResult.Ignore;
                SigningForm.Instance.Close();
            }
        }

        private sealed partial class ResultHandlerScope
        {
            /// <summary>
            /// Groups the form, the signing data and two callbacks so they can be passed together
            /// as one object.
            /// </summary>
            public SigningForm
            form;

            public WebAPISignData signData;

            public Action finishCallback;

            public Action onFailure;
        }
    }
}
