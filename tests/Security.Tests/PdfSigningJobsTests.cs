using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using App.Signing;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using PdfSharp.Pdf;
using QuameLor.Core;
using QuameLor.Core.SigningProfiles;
using Xunit;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace Security.Tests
{
    /// <summary>
    /// PDF signing jobs of the signing program, run from its own start (ProgramHost) by calling the
    /// handlers its buttons are wired to, the program's dialogs answered as a user answers them:
    /// sign a PDF (certificate chosen in CertDlg, or a signing profile; invisible or visible), the
    /// signature area (area designer, size dialog), timestamp a document, attach and sign; all
    /// through Dalvavia.SignPDF and the SignPDF.dll stand-in, with the stand-in
    /// timestamp authority of stubs/Servers. A test certificate with its key is put into the user's
    /// store for the test and removed after it.
    /// </summary>
    public class PdfSigningJobsTests : IDisposable
    {
        /// <summary>
        /// The user logged in to an account (what the login sets): signing asks for one.
        /// </summary>
        private static void LogIn()
        {
            QuameLor.Core.Common.UserData = new QuameLor.Core.CurrentUserData("signing-user", "signing-password", "http://127.0.0.1:9/ws/ltd.asmx");
        }

        public void Dispose()
        {
            QuameLor.Core.Common.UserData = null;
        }

        /// <summary>
        /// Timestamp (ribbon) on an open PDF, the program's TSA being the stand-in authority
        /// (registry value TSA): the document shown afterwards carries a document timestamp
        /// (ETSI.RFC3161) whose token is the authority's, verifies against its certificate and
        /// stamps the SHA-256 of the bytes its ByteRange covers.
        /// </summary>
        [Fact]
        public void TimestampButtonAddsDocumentTimestampFromTheConfiguredTsa()
        {
            using (var files = new TempFiles())
            using (var servers = new StandInServers())
            using (var registry = new LoginAgentHost.RegistryValues())
            {
                registry.Set(SignerUserKey, "TSA", servers.TsaUrl);
                string pdf = files.NewPdf(1);
                byte[] stamped = null;
                var messages = new List<string>();
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        Ui.Invoke(form, "TimeStampDocument", null, EventArgs.Empty);
                        Ui.PumpUntil(() => SigningForm.CurrentDocument.Path != pdf && Pdf.HasSignature(SigningForm.CurrentDocument.Path), 60, "the timestamped document", messages);
                    }
                    stamped = File.ReadAllBytes(SigningForm.CurrentDocument.Path);
                }, 300);

                Pdf.Contents contents = Pdf.ReadContents(stamped).Single();
                Assert.Equal("ETSI.RFC3161", contents.SubFilter);
                var token = new TimeStampToken(new CmsSignedData(contents.Value));
                token.Validate(servers.TsaCertificate);
                Assert.Equal(DigestUtilities.CalculateDigest("SHA-256", contents.SignedBytes), token.TimeStampInfo.GetMessageImprintDigest());
            }
        }

        /// <summary>
        /// Attachments added to the open PDF (the attachment dialog, a file chosen in the
        /// open-file dialog) and the envelope signed: the document shown after adding carries the
        /// file embedded, and after Sign with the test certificate its signature verifies over a
        /// ByteRange that covers the embedded file.
        /// </summary>
        [Fact]
        public void AttachmentsAddedToOpenPdfAndTheEnvelopeSigned()
        {
            using (var files = new TempFiles())
            using (var certificate = new StoreCertificate("CN=PdfSigningJobsTests attach " + Guid.NewGuid().ToString("N")))
            {
                string pdf = files.NewPdf(1);
                byte[] content = Encoding.UTF8.GetBytes("Annex to the contract " + Guid.NewGuid());
                string annex = files.NewFile("annex.txt", content);
                byte[] envelope = null, signed = null;
                var messages = new List<string>();
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    LogIn();
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<SplitPagesDialog>(dialog =>
                        {
                            if (dialog.AttachmentItems.Count == 0)
                            {
                                Ui.Field<Button>(dialog, "addButton").PerformClick();
                                return false;
                            }
                            Ui.Field<Button>(dialog, "okButton").PerformClick();
                            return true;
                        });
                        driver.OnFileDialog(annex);
                        var adding = (System.Threading.Tasks.Task)Ui.Invoke(form, "SignSigningDocumentsAndEnvelopeAsync");
                        Ui.PumpUntil(() => adding.IsCompleted, 60, "the attachments to be added", messages);
                        Assert.NotEqual(pdf, SigningForm.CurrentDocument.Path);
                        envelope = File.ReadAllBytes(SigningForm.CurrentDocument.Path);

                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject));
                        Ui.Invoke(form, "OnSignClick", null, EventArgs.Empty);
                        Ui.PumpUntil(() => Pdf.HasSignature(SigningForm.CurrentDocument.Path), 90, "the signed envelope", messages);
                    }
                    signed = File.ReadAllBytes(SigningForm.CurrentDocument.Path);
                }, 300);

                Assert.Equal(content, Pdf.EmbeddedFile(envelope, "annex.txt"));
                Pdf.SignatureInfo signature = Pdf.VerifySignatures(signed).Single();
                Assert.Equal(certificate.Certificate.SerialNumber, signature.Signer.SerialNumber);
                Assert.Equal(content, Pdf.EmbeddedFile(signed, "annex.txt"));
            }
        }

        /// <summary>
        /// The signature area of a visible batch signature, placed where the program places it
        /// (the batch preview of a PDF, Design): in the area designer the area is drawn on page 2
        /// with the mouse and its size typed in the size dialog (5 x 2.5 cm); the preview then
        /// hands over that page and an absolute area of that size whose top left corner is where
        /// the drag started.
        /// </summary>
        [Fact]
        public void SignatureAreaDrawnInAreaDesignerAndSizedInRectSizeDialog()
        {
            using (var files = new TempFiles())
            {
                string pdf = files.NewPdf(2);
                BatchSignPreviewForm preview = null;
                var messages = new List<string>();
                ProgramHost.Run(new string[0], form =>
                {
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        bool designed = false;
                        driver.On<BatchSignPreviewForm>(dialog =>
                        {
                            if (dialog.VisualizationArea != null)
                            {
                                Ui.Field<Button>(dialog, "okButton").PerformClick();
                                return true;
                            }
                            Button design = Ui.Field<Button>(dialog, "designButton");
                            if (!designed && design.Enabled)
                            {
                                designed = true;
                                design.PerformClick();
                            }
                            return false;
                        });
                        driver.On<AreaDesignerForm>(designer =>
                        {
                            if (!Ui.Field<Button>(designer, "mButton_DrawArea").Enabled)
                                return false;
                            Ui.Field<Button>(designer, "mButton_DrawArea").PerformClick();
                            Ui.DragArea(Ui.Field<DocumentCreator>(designer, "mVisualizationViewer"), 2, 300, 560, 400, 500);
                            Ui.Invoke(designer, "_Label_AreaWidth_Click", null, EventArgs.Empty);
                            Ui.Field<Button>(designer, "_Button_OK").PerformClick();
                            return true;
                        });
                        driver.On<RectSizeDialog>(dialog =>
                        {
                            Ui.Field<NumericUpDown>(dialog, "widthUpDown").Value = 5.0m;
                            Ui.Field<NumericUpDown>(dialog, "heightUpDown").Value = 2.5m;
                            Ui.Field<Button>(dialog, "okButton").PerformClick();
                            return true;
                        });
                        preview = new BatchSignPreviewForm(new BatchSignForm.BatchFile(pdf));
                        Assert.Equal(DialogResult.OK, preview.ShowDialog(form));
                    }
                }, 300);

                Assert.True(preview.UsesAreaSelection);
                Assert.Equal(2, preview.AreaPage);
                var area = Assert.IsType<QuameLor.Visualization.AbsoluteVisualizationArea>(preview.VisualizationArea);
                Assert.Equal(PDFDocEx.CentimetersToPagePoints(5.0), area.Width, 1);
                Assert.Equal(PDFDocEx.CentimetersToPagePoints(2.5), area.Height, 1);
                Assert.InRange(area.X, 298, 302);
                Assert.InRange(area.Y + area.Height, 558, 562);
            }
        }

        /// <summary>
        /// Signing rules and failures: Sign with no account logged in is refused with the
        /// subscription message before any certificate is asked for; a signature timestamp the
        /// TSA does not serve (HTTP 404) fails the signing with the TSA-not-found reason, and a
        /// document timestamp with no authority answering fails with the timestamp error;
        /// each time the open document stays as it was. A signing profile whose certificate has
        /// expired fails the profile check also when its messages are left to the caller.
        /// </summary>
        [Fact]
        public void SigningIsRefusedWithoutAccountAndFailsWhenTheTsaDoesNotAnswer()
        {
            using (var files = new TempFiles())
            using (var servers = new StandInServers())
            using (var registry = new LoginAgentHost.RegistryValues())
            using (var certificate = new StoreCertificate("CN=PdfSigningJobsTests failures " + Guid.NewGuid().ToString("N")))
            using (var expired = new StoreCertificate("CN=PdfSigningJobsTests expired " + Guid.NewGuid().ToString("N"), DateTime.UtcNow.AddHours(-1)))
            {
                // A path the stand-in servers do not serve: the TSA answers 404.
                registry.Set(SignerUserKey, "TSA", servers.BaseUrl + "ws/missing.asmx");
                string pdf = files.NewPdf(1);
                var refused = new List<string>();
                var failedSignature = new List<string>();
                var failedTimestamp = new List<string>();
                bool certificateAsked = false;
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    using (var driver = new Ui.DialogDriver(refused))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => certificateAsked = true);
                        Ui.Invoke(form, "OnSignClick", null, EventArgs.Empty);
                        Ui.PumpUntil(() => refused.Count > 0, 30, "the refusal", refused);
                    }
                    Assert.False(certificateAsked);

                    LogIn();
                    using (var driver = new Ui.DialogDriver(failedSignature))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject, false, true));
                        Ui.Invoke(form, "OnSignClick", null, EventArgs.Empty);
                        Ui.PumpUntil(() => failedSignature.Count > 0, 90, "the signing error", failedSignature);
                    }
                    Assert.Equal(pdf, SigningForm.CurrentDocument.Path);

                    using (var driver = new Ui.DialogDriver(failedTimestamp))
                    {
                        // No authority at all: the stand-in servers are stopped.
                        servers.Dispose();
                        Ui.Invoke(form, "TimeStampDocument", null, EventArgs.Empty);
                        Ui.PumpUntil(() => failedTimestamp.Count > 0, 60, "the timestamp error", failedTimestamp);
                    }
                    Assert.Equal(pdf, SigningForm.CurrentDocument.Path);

                    using (var profile = new SigningProfileOfUser(expired, "Expired"))
                    {
                        var restrictions = new SigningProfileRestrictions { CompareKeyLengthWithRegistry = false };
                        var check = restrictions.CheckSigningProfile(profile.Profile, QuameLor.Core.SignatureType.Signature, form, false, (error, message) => false);
                        Ui.PumpUntil(() => check.IsCompleted, 60, "the profile check");
                        Assert.NotEqual(DialogResult.OK, check.Result);
                        Assert.Equal(SigningProfileCheckError.CertificateExpired, restrictions.CheckError);
                    }
                }, 300);

                Assert.Contains("NoSubs_Title_Expired", Assert.Single(refused));
                Assert.Contains("Error_Sign_TSANotFound", Assert.Single(failedSignature));
                Assert.Contains("Error_TimeStamp_General", Assert.Single(failedTimestamp));
                Assert.False(Pdf.HasSignature(pdf));
            }
        }

        /// <summary>
        /// The signing program's settings of the user (HKCU), where it reads its TSA.
        /// </summary>
        internal const string SignerUserKey = @"HKEY_CURRENT_USER\Software\Dalvavia\Long-Term Docs Signer";

        /// <summary>
        /// Sign (ribbon) on an open PDF, the test certificate chosen in the certificate dialog,
        /// no visible signature: the document the program shows afterwards carries a PAdES
        /// signature whose CMS verifies over its ByteRange with the test certificate.
        /// </summary>
        [Fact]
        public void SignButtonSignsOpenPdfWithCertificateChosenInCertDlg()
        {
            using (var files = new TempFiles())
            using (var certificate = new StoreCertificate("CN=PdfSigningJobsTests sign " + Guid.NewGuid().ToString("N")))
            {
                string pdf = files.NewPdf(2);
                byte[] signed = null;
                var messages = new List<string>();
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    LogIn();
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject, false, false));
                        Ui.Invoke(form, "OnSignClick", null, EventArgs.Empty);
                        Ui.PumpUntil(() => SigningForm.CurrentDocument != null && SigningForm.CurrentDocument.Path != pdf && Pdf.HasSignature(SigningForm.CurrentDocument.Path), 90, "the signed document", messages);
                    }
                    // (read now: the program deletes its temporary files when it ends)
                    signed = File.ReadAllBytes(SigningForm.CurrentDocument.Path);
                }, 300);

                Pdf.SignatureInfo signature = Pdf.VerifySignatures(signed).Single();
                Assert.Equal(certificate.Certificate.SerialNumber, signature.Signer.SerialNumber);
                Assert.Contains(messages, m => m.Contains("Message_Document_Signed"));
            }
        }

        /// <summary>
        /// Sign with a signing profile: the user's default (and only) profile (the test certificate,
        /// a reason, no visible signature) is confirmed when Sign asks whether to sign with it,
        /// and the document is signed with it without the certificate dialog: the signature
        /// verifies with the profile's certificate and carries the profile's reason.
        /// </summary>
        [Fact]
        public void SignButtonSignsWithTheDefaultSigningProfile()
        {
            using (var files = new TempFiles())
            using (var certificate = new StoreCertificate("CN=PdfSigningJobsTests profile " + Guid.NewGuid().ToString("N")))
            {
                string pdf = files.NewPdf(1);
                string reason = "Approved " + Guid.NewGuid().ToString("N").Substring(0, 8);
                byte[] signed = null;
                var messages = new List<string>();
                bool certificateAsked = false;
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    LogIn();
                    using (new SigningProfileOfUser(certificate, reason))
                    using (var driver = new Ui.DialogDriver(messages) { AcceptMessages = true })
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => certificateAsked = true);
                        Ui.Invoke(form, "OnSignClick", null, EventArgs.Empty);
                        Ui.PumpUntil(() => SigningForm.CurrentDocument.Path != pdf && Pdf.HasSignature(SigningForm.CurrentDocument.Path), 90, "the signed document", messages);
                    }
                    signed = File.ReadAllBytes(SigningForm.CurrentDocument.Path);
                }, 300);

                Assert.False(certificateAsked);
                Assert.Contains(messages, m => m.Contains("Message_Sign_UsingProfile"));
                Pdf.SignatureInfo signature = Pdf.VerifySignatures(signed).Single();
                Assert.Equal(certificate.Certificate.SerialNumber, signature.Signer.SerialNumber);
                Assert.Equal(reason, signature.Reason);
            }
        }

        /// <summary>
        /// A signing profile of the logged-in user made the default one, with the signing
        /// profiles switched on as the program's settings switch them; on Dispose the profile is
        /// removed and the switch and the loaded profiles are put back.
        /// </summary>
        private sealed class SigningProfileOfUser : IDisposable
        {
            private readonly bool wasActive;
            private SigningProfile profile;

            public SigningProfile Profile => profile;

            public SigningProfileOfUser(StoreCertificate certificate, string reason, string image = null)
            {
                wasActive = SigningProfilesManager.SigningProfilesActive;
                SigningProfilesManager.SetSigningProfilesActive(true, false);
                var native = new X509Certificate2(certificate.Certificate.GetEncoded());
                X509Certificate2 stored;
                using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    stored = store.Certificates.Find(X509FindType.FindByThumbprint, native.Thumbprint, false)[0];
                }
                var signing = new SBX509.TElX509Certificate();
                signing.FromX509Certificate2(stored);
                profile = new SigningProfile(Common.UserData.UserName)
                {
                    Alias = "Profile " + certificate.Subject,
                    Certificate = signing,
                    Type = SigningProfile.SigningProfileType.Signature,
                    Reason = reason,
                    AddTimeStamp = false,
                    Visualize = image != null,
                    SignatureImageFile = image,
                };
                Assert.True(SigningProfilesManager.Add(profile));
                Assert.True(SigningProfilesManager.SetDefaultProfile(profile));
            }

            public void Dispose()
            {
                SigningProfilesManager.Remove(ref profile);
                SigningProfilesManager.Clear();
                SigningProfilesManager.SetSigningProfilesActive(wasActive, false);
            }
        }

        /// <summary>
        /// A visible signature, with a timestamp: in the certificate dialog the visible signature and the
        /// timestamp are kept on, the signature area is drawn with the mouse on the page, and the
        /// document is signed there: the signature verifies, its field has the drawn place and an
        /// appearance, and its CMS carries a signature timestamp from the program's TSA (the
        /// registry value TSA, the stand-in authority) over the signature value.
        /// </summary>
        [Fact]
        public void VisibleSignatureInDrawnAreaWithTimestampFromTheConfiguredTsa()
        {
            using (var files = new TempFiles())
            using (var servers = new StandInServers())
            using (var registry = new LoginAgentHost.RegistryValues())
            using (var certificate = new StoreCertificate("CN=PdfSigningJobsTests visible " + Guid.NewGuid().ToString("N")))
            {
                registry.Set(SignerUserKey, "TSA", servers.TsaUrl);
                string pdf = files.NewPdf(1);
                byte[] signed = null;
                var messages = new List<string>();
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    LogIn();
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject, true, true));
                        Ui.Invoke(form, "OnSignClick", null, EventArgs.Empty);
                        Ui.PumpUntil(() => Ui.Field<DocumentCreator.AreaMode>(form, "CurrentAreaMode") == DocumentCreator.AreaMode.Signature, 30, "the signature area mode", messages);
                        Ui.DragArea(SigningForm.ActiveAreaTool, 1, 100, 100, 300, 160);
                        Ui.PumpUntil(() => SigningForm.CurrentDocument.Path != pdf && Pdf.HasSignature(SigningForm.CurrentDocument.Path), 90, "the signed document", messages);
                    }
                    signed = File.ReadAllBytes(SigningForm.CurrentDocument.Path);
                }, 300);

                Pdf.SignatureInfo signature = Pdf.VerifySignatures(signed).Single();
                Assert.Equal(certificate.Certificate.SerialNumber, signature.Signer.SerialNumber);
                double[] rect = Pdf.SignatureFieldRect(signed);
                Assert.InRange(rect[2] - rect[0], 150, 250);
                Assert.InRange(rect[3] - rect[1], 40, 80);
                TimeStampToken token = Pdf.SignatureTimeStamp(signature);
                token.Validate(servers.TsaCertificate);
                Assert.Equal(DigestUtilities.CalculateDigest("SHA-256", signature.SignerInfo.GetSignature()), token.TimeStampInfo.GetMessageImprintDigest());
                Assert.Contains(messages, m => m.Contains("Message_Document_SignedWithTS"));
            }
        }

        /// <summary>
        /// A visible signature whose image (the user's setting SignatureImage) is no image: the
        /// user declines the default image in the warning, and signing is cancelled as asked, not
        /// reported as failed; the document stays unsigned.
        /// </summary>
        [Fact]
        public void DecliningTheDefaultImageCancelsVisibleSigningWithoutError()
        {
            using (var files = new TempFiles())
            using (var registry = new LoginAgentHost.RegistryValues())
            using (var certificate = new StoreCertificate("CN=PdfSigningJobsTests image " + Guid.NewGuid().ToString("N")))
            {
                registry.Set(SignerUserKey, "SignatureImage", files.NewFile("signature.png", Encoding.ASCII.GetBytes("no image")));
                string pdf = files.NewPdf(1);
                var messages = new List<string>();
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    LogIn();
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject, true, false));
                        driver.OnMessageBox((box, text) => { messages.Add(text); box.DialogResult = DialogResult.No; return true; });
                        Ui.Invoke(form, "OnSignClick", null, EventArgs.Empty);
                        Ui.PumpUntil(() => Ui.Field<DocumentCreator.AreaMode>(form, "CurrentAreaMode") == DocumentCreator.AreaMode.Signature, 30, "the signature area mode", messages);
                        Ui.DragArea(SigningForm.ActiveAreaTool, 1, 100, 100, 300, 160);
                        DateTime settled = DateTime.UtcNow.AddSeconds(3);
                        Ui.PumpUntil(() => messages.Count > 0 && DateTime.UtcNow > settled, 30, "the image warning", messages);
                    }
                    Assert.False(Pdf.HasSignature(SigningForm.CurrentDocument.Path));
                }, 300);

                Assert.Contains("Warning_CUS_External_Visual_CheckImage_UseDefault", Assert.Single(messages));
            }
        }

        /// <summary>
        /// The default signing profile signs visibly with an image file that is no image: the
        /// user confirms the profile, draws the area and declines the general image in the
        /// warning, and signing is cancelled as asked, not signed nor reported as failed.
        /// </summary>
        [Fact]
        public void DecliningTheGeneralImageForTheProfileImageCancelsSigning()
        {
            using (var files = new TempFiles())
            using (var certificate = new StoreCertificate("CN=PdfSigningJobsTests profimage " + Guid.NewGuid().ToString("N")))
            {
                string image = files.NewFile("profile.png", Encoding.ASCII.GetBytes("no image"));
                string pdf = files.NewPdf(1);
                var messages = new List<string>();
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    LogIn();
                    using (new SigningProfileOfUser(certificate, "Approved", image))
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.OnMessageBox((box, text) => { messages.Add(text); box.DialogResult = text.Contains("CheckImage") ? DialogResult.No : DialogResult.OK; return true; });
                        Ui.Invoke(form, "OnSignClick", null, EventArgs.Empty);
                        Ui.PumpUntil(() => Ui.Field<DocumentCreator.AreaMode>(form, "CurrentAreaMode") == DocumentCreator.AreaMode.Signature, 30, "the signature area mode", messages);
                        Ui.DragArea(SigningForm.ActiveAreaTool, 1, 100, 100, 300, 160);
                        Ui.PumpUntil(() => messages.Any(m => m.Contains("CheckImage")), 30, "the image warning", messages);
                        DateTime settled = DateTime.UtcNow.AddSeconds(5);
                        Ui.PumpUntil(() => DateTime.UtcNow > settled, 10, "signing to go on or stop", messages);
                    }
                    Assert.False(Pdf.HasSignature(SigningForm.CurrentDocument.Path));
                }, 300);

                Assert.Contains(messages, m => m.Contains("Warning_CUS_External_Visual_CheckImage_UseGeneral"));
                Assert.DoesNotContain(messages, m => m.Contains("Error_Sign"));
            }
        }
    }

    /// <summary>
    /// Driving the program's windows from a test running on its UI thread.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Runs the UI's messages until done holds; fails after timeoutSeconds naming what was
        /// awaited, the open windows and the messages shown.
        /// </summary>
        public static void PumpUntil(Func<bool> done, int timeoutSeconds, string what, List<string> messages = null)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!done())
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("Waited " + timeoutSeconds + " s for " + what + "; open: "
                        + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "'"))
                        + (messages == null ? "" : "; messages: " + string.Join(" | ", messages)));
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Calls a handler (private method) of the form as its button does.
        /// </summary>
        public static object Invoke(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Single(m => m.Name == method && m.GetParameters().Length == args.Length);
            try
            {
                return info.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Draws an area on the viewer with the mouse, as a user drags it: from (x1, y1) to
        /// (x2, y2) in page points (origin bottom left) of that page.
        /// </summary>
        public static void DragArea(DocumentCreator viewer, int page, double x1, double y1, double x2, double y2)
        {
            viewer.SetCurrentPage(page);
            viewer.ConvPagePtToScreenPt(ref x1, ref y1, page);
            viewer.ConvPagePtToScreenPt(ref x2, ref y2, page);
            Invoke(viewer, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, (int)x1, (int)y1, 0));
            Invoke(viewer, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, (int)((x1 + x2) / 2), (int)((y1 + y2) / 2), 0));
            Invoke(viewer, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, (int)x2, (int)y2, 0));
            Invoke(viewer, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, (int)x2, (int)y2, 0));
        }

        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// In the certificate dialog, once its list is loaded: selects the certificate of that
        /// subject, sets the visible-signature and timestamp boxes and presses the select button.
        /// </summary>
        public static bool ChooseCertificate(QuameLor.Core.CertDlg dialog, string subject, bool visible = false, bool timestamp = false)
        {
            ListView list = Field<ListView>(dialog, "certListView");
            string name = subject.Substring(3);
            ListViewItem item = list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text.Contains(name)));
            if (item == null)
                return false;
            item.Selected = true;
            list.FocusedItem = item;
            Field<CheckBox>(dialog, "visualizationCheckBox").Checked = visible;
            Field<CheckBox>(dialog, "timeStampCheckBox").Checked = timestamp;
            Field<Button>(dialog, "selectButton").PerformClick();
            return true;
        }

        /// <summary>
        /// While it lives, answers the program's modal windows: each window of a type given to On
        /// is handed to its action (until the action returns true); message boxes are recorded and
        /// closed.
        /// </summary>
        internal sealed class DialogDriver : IDisposable
        {
            private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            private readonly Dictionary<Type, Func<Form, bool>> actions = new Dictionary<Type, Func<Form, bool>>();
            private readonly HashSet<Form> done = new HashSet<Form>();
            private readonly Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
            private readonly HashSet<Form> pending = new HashSet<Form>();
            private readonly List<string> messages;

            public DialogDriver(List<string> messages)
            {
                this.messages = messages;
                timer.Tick += OnTick;
                timer.Start();
            }

            public void On<T>(Func<T, bool> action) where T : Form
            {
                actions[typeof(T)] = form => action((T)form);
            }

            /// <summary>
            /// Answers the (Mono) open-file dialog: the path typed as the file name, then Open.
            /// </summary>
            public void OnFileDialog(string path)
            {
                Type dialogForm = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic);
                actions[dialogForm] = form =>
                {
                    var owner = (FileDialog)dialogForm.GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    Field<ComboBox>(owner, "fileNameComboBox").Text = path;
                    typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { null, EventArgs.Empty });
                    return true;
                };
            }

            /// <summary>
            /// Answers Mono's message boxes: the action gets the box and its text.
            /// </summary>
            public void OnMessageBox(Func<Form, string, bool> action)
            {
                Type box = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
                FieldInfo text = box.GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                actions[box] = form => action(form, (string)text.GetValue(form));
            }

            private void OnTick(object sender, EventArgs e)
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Visible)
                        continue;
                    if (!seen.ContainsKey(form))
                        seen[form] = DateTime.UtcNow;
                    if (done.Contains(form))
                    {
                        // Answered, but still open long after: the answer did not take.
                        if (DateTime.UtcNow - seen[form] > TimeSpan.FromSeconds(60) && !(form is SigningForm))
                        {
                            messages.Add("still open after its answer, closed: " + form.GetType().Name);
                            form.Close();
                        }
                        continue;
                    }
                    if (actions.TryGetValue(form.GetType(), out Func<Form, bool> action))
                    {
                        if (pending.Contains(form))
                            continue;
                        if (DateTime.UtcNow - seen[form] <= TimeSpan.FromSeconds(30))
                        {
                            // Run after this tick: the action may open further modal windows.
                            pending.Add(form);
                            form.BeginInvoke(() =>
                            {
                                if (action(form))
                                    done.Add(form);
                                pending.Remove(form);
                            });
                        }
                        else
                        {
                            // The window never came to the state the action waits for.
                            done.Add(form);
                            messages.Add("not answered, closed: " + form.GetType().Name + ": " + Describe(form));
                            form.Close();
                        }
                    }
                    else if (form.GetType().Name == "MessageBoxForm" || form is QuameLor.Core.DetailedMessageDlg)
                    {
                        done.Add(form);
                        messages.Add(form.GetType().Name + ": " + Describe(form));
                        FieldInfo buttons = form.GetType().GetField("msgbox_buttons", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (AcceptMessages && buttons != null)
                        {
                            // As the user presses OK (Yes where the box asks Yes or No).
                            var choice = (MessageBoxButtons)buttons.GetValue(form);
                            form.DialogResult = choice == MessageBoxButtons.YesNo || choice == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
                        }
                        else
                        {
                            form.Close();
                        }
                    }
                }
            }

            /// <summary>
            /// Message boxes are answered OK (or Yes) instead of being closed.
            /// </summary>
            public bool AcceptMessages { get; set; }

            private static string Describe(Control control)
            {
                var texts = new List<string>();
                if (!string.IsNullOrEmpty(control.Text))
                    texts.Add(control.Text);
                // Mono's message box draws its text itself.
                FieldInfo message = control.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (message != null)
                    texts.Add((string)message.GetValue(control));
                if (control is ListView list)
                    texts.AddRange(list.Items.Cast<ListViewItem>().Select(i => "[" + string.Join(", ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(t => t.Text)) + "]"));
                foreach (Control child in control.Controls)
                    texts.Add(Describe(child));
                return string.Join(" / ", texts.Where(t => t.Length > 0));
            }

            public void Dispose()
            {
                timer.Stop();
                timer.Dispose();
            }
        }
    }

    /// <summary>
    /// A test certificate with its RSA key made by BouncyCastle, put into the user's certificate
    /// store (CurrentUser\My; under Mono the certificate under ~/.config/.mono/certs, its key in the
    /// key container Mono looks it up by) and removed from there again on Dispose.
    /// </summary>
    internal sealed class StoreCertificate : IDisposable
    {
        public string Subject { get; }
        public BcCertificate Certificate { get; }
        public AsymmetricKeyParameter PrivateKey { get; }
        private readonly string container;

        /// <summary>
        /// Valid from yesterday until notAfter (a year from now when null), for the key usage
        /// given (digital signature and non-repudiation when null).
        /// </summary>
        public StoreCertificate(string subject, DateTime? notAfter = null, int? keyUsage = null)
        {
            Subject = subject;
            // Now and then Mono's store does not find the key of a certificate just added: that
            // certificate is removed and another key and certificate are made.
            for (int attempt = 0; ; attempt++)
            {
                var random = new SecureRandom();
                var keys = new RsaKeyPairGenerator();
                keys.Init(new KeyGenerationParameters(random, 2048));
                AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
                PrivateKey = pair.Private;
                var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
                generator.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
                generator.SetIssuerDN(new X509Name(subject));
                generator.SetSubjectDN(new X509Name(subject));
                generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
                generator.SetNotAfter(notAfter ?? DateTime.UtcNow.AddYears(1));
                generator.SetPublicKey(pair.Public);
                generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(keyUsage ?? KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
                // id-kp-documentSigning (RFC 9336): the certificate dialog lists signing certificates only.
                generator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(new List<Org.BouncyCastle.Asn1.DerObjectIdentifier> { new Org.BouncyCastle.Asn1.DerObjectIdentifier("1.3.6.1.5.5.7.3.36") }));
                Certificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private, random));

                // Mono finds a stored certificate's key in the container named by the hex digits of the
                // certificate's hash (its to-be-signed part, SHA-256 as it is signed with).
                container = BitConverter.ToString(DigestUtilities.CalculateDigest("SHA-256", Certificate.GetTbsCertificate())).Replace("-", "");
                using (var rsa = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container }))
                {
                    rsa.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)pair.Private));
                    rsa.PersistKeyInCsp = true;
                }
                var added = new X509Certificate2(Certificate.GetEncoded());
                using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Add(added);
                }
                using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    if (attempt == 9 || store.Certificates.Find(X509FindType.FindByThumbprint, added.Thumbprint, false).Cast<X509Certificate2>().All(stored => stored.HasPrivateKey))
                        return;
                }
                Dispose();
            }
        }

        public void Dispose()
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                var native = new X509Certificate2(Certificate.GetEncoded());
                foreach (X509Certificate2 stored in store.Certificates.Find(X509FindType.FindByThumbprint, native.Thumbprint, false))
                    store.Remove(stored);
            }
            using (var rsa = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container }))
            {
                rsa.PersistKeyInCsp = false;
                rsa.Clear();
            }
        }
    }

    /// <summary>
    /// Temporary input files of a test, deleted on Dispose.
    /// </summary>
    internal sealed class TempFiles : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "PdfSigningJobsTests-" + Guid.NewGuid().ToString("N"));

        public TempFiles() => Directory.CreateDirectory(folder);

        public string Folder => folder;

        /// <summary>
        /// A PDF of that many blank A4 pages, made with PDFsharp.
        /// </summary>
        public string NewPdf(int pages, string name = "document.pdf")
        {
            string path = Path.Combine(folder, name);
            using (var document = new PdfDocument())
            {
                for (int i = 0; i < pages; i++)
                    document.AddPage();
                document.Save(path);
            }
            return path;
        }

        public string NewFile(string name, byte[] content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    /// <summary>
    /// Reading a signed PDF's signatures as a verifier does: each signature dictionary's
    /// /ByteRange and /Contents, the CMS checked over the bytes the range covers.
    /// </summary>
    internal static class Pdf
    {
        internal sealed class SignatureInfo
        {
            public BcCertificate Signer;
            public CmsSignedData Cms;
            public SignerInformation SignerInfo;
            public string SubFilter;
            public string Reason;
            public long[] ByteRange;
        }

        private static readonly Regex ByteRangePattern = new Regex(@"/ByteRange\s*\[\s*(\d+)\s+(\d+)\s+(\d+)\s+(\d+)\s*\]");

        /// <summary>
        /// The /Rect of the (first) signature field's widget: x1, y1, x2, y2.
        /// </summary>
        public static double[] SignatureFieldRect(byte[] file)
        {
            using (var document = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(file), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                PdfArray fields = document.Internals.Catalog.Elements.GetDictionary("/AcroForm").Elements.GetArray("/Fields");
                foreach (PdfItem item in fields.Elements)
                {
                    var field = (PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)item).Value;
                    if (field.Elements.GetName("/FT") != "/Sig")
                        continue;
                    PdfDictionary widget = field.Elements.ContainsKey("/Rect") ? field : (PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)field.Elements.GetArray("/Kids").Elements[0]).Value;
                    Assert.True(widget.Elements.ContainsKey("/AP"), "The signature field has no appearance");
                    PdfArray rect = widget.Elements.GetArray("/Rect");
                    return Enumerable.Range(0, 4).Select(i => rect.Elements.GetReal(i)).ToArray();
                }
            }
            throw new InvalidOperationException("No signature field");
        }

        /// <summary>
        /// The content of the file embedded under that name (the document's /EmbeddedFiles name
        /// tree, /F or /UF of its file specification).
        /// </summary>
        public static byte[] EmbeddedFile(byte[] file, string name)
        {
            using (var document = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(file), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                PdfDictionary names = document.Internals.Catalog.Elements.GetDictionary("/Names");
                PdfDictionary tree = names?.Elements.GetDictionary("/EmbeddedFiles");
                Assert.True(tree != null, "The document has no embedded files");
                var found = new List<string>();
                foreach (PdfDictionary spec in FileSpecs(tree))
                {
                    string specName = spec.Elements.GetString("/UF");
                    if (string.IsNullOrEmpty(specName))
                        specName = spec.Elements.GetString("/F");
                    found.Add(specName);
                    if (specName != name)
                        continue;
                    PdfDictionary stream = spec.Elements.GetDictionary("/EF").Elements.GetDictionary("/F");
                    byte[] value = stream.Stream.Value;
                    return stream.Stream.TryUncompress() ? stream.Stream.Value : value;
                }
                throw new InvalidOperationException("No embedded file " + name + "; embedded: " + string.Join(", ", found));
            }
        }

        private static IEnumerable<PdfDictionary> FileSpecs(PdfDictionary node)
        {
            PdfArray pairs = node.Elements.GetArray("/Names");
            if (pairs != null)
                for (int i = 1; i < pairs.Elements.Count; i += 2)
                    yield return (PdfDictionary)(pairs.Elements[i] is PdfSharp.Pdf.Advanced.PdfReference r ? r.Value : pairs.Elements[i]);
            PdfArray kids = node.Elements.GetArray("/Kids");
            if (kids != null)
                foreach (PdfItem kid in kids.Elements)
                    foreach (PdfDictionary spec in FileSpecs((PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)kid).Value))
                        yield return spec;
        }

        /// <summary>
        /// The signature timestamp token (unsigned attribute id-aa-signatureTimeStampToken) of a
        /// signature.
        /// </summary>
        public static TimeStampToken SignatureTimeStamp(SignatureInfo signature)
        {
            Org.BouncyCastle.Asn1.Cms.Attribute attribute = signature.SignerInfo.UnsignedAttributes?[Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.IdAASignatureTimeStampToken];
            Assert.True(attribute != null, "The signature carries no timestamp");
            return new TimeStampToken(new CmsSignedData(attribute.AttrValues[0].GetEncoded()));
        }

        public static bool HasSignature(string path)
        {
            try
            {
                return File.Exists(path) && ByteRangePattern.IsMatch(Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(path)));
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// A signature dictionary's /Contents value, the bytes its /ByteRange covers and its
        /// /SubFilter.
        /// </summary>
        internal sealed class Contents
        {
            public byte[] Value;
            public byte[] SignedBytes;
            public string SubFilter;
            public string Reason;
            public long[] ByteRange;
        }

        /// <summary>
        /// Every signature dictionary of the file (in file order), each range checked: it covers
        /// the whole file except the /Contents hex string.
        /// </summary>
        public static List<Contents> ReadContents(byte[] file)
        {
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(file);
            var result = new List<Contents>();
            foreach (Match match in ByteRangePattern.Matches(text))
            {
                long[] range = Enumerable.Range(1, 4).Select(i => long.Parse(match.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
                Assert.Equal(0, range[0]);
                Assert.Equal(file.Length, range[2] + range[3]);
                Assert.Equal('<', text[(int)range[1]]);
                Assert.Equal('>', text[(int)range[2] - 1]);
                string hex = text.Substring((int)range[1] + 1, (int)(range[2] - range[1] - 2));
                byte[] padded = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
                // The CMS is as long as its DER header says (it may itself end in zero bytes); the rest is padding.
                int index = 1;
                int length = Dalvavia.ASN1.ReadLength(padded, ref index);
                byte[] value = padded.Take(index + length).ToArray();

                byte[] signedBytes = new byte[range[1] + range[3]];
                Buffer.BlockCopy(file, 0, signedBytes, 0, (int)range[1]);
                Buffer.BlockCopy(file, (int)range[2], signedBytes, (int)range[1], (int)range[3]);

                int dictionaryStart = text.LastIndexOf("<<", match.Index, StringComparison.Ordinal);
                Match subFilter = new Regex(@"/SubFilter\s*/([A-Za-z0-9.]+)").Match(text, dictionaryStart);
                Match reason = new Regex(@"/Reason\s*\(([^)]*)\)").Match(text, dictionaryStart);
                result.Add(new Contents
                {
                    Value = value,
                    SignedBytes = signedBytes,
                    SubFilter = subFilter.Success ? subFilter.Groups[1].Value : null,
                    Reason = reason.Success && reason.Index < range[2] + 1000 ? reason.Groups[1].Value : null,
                    ByteRange = range,
                });
            }
            return result;
        }

        /// <summary>
        /// Every signature of the file, each verified: its range covers the whole file except the
        /// /Contents hex string, and its CMS (detached) verifies over those bytes.
        /// </summary>
        public static List<SignatureInfo> VerifySignatures(byte[] file)
        {
            var result = new List<SignatureInfo>();
            foreach (Contents contents in ReadContents(file))
            {
                var cms = new CmsSignedData(new CmsProcessableByteArray(contents.SignedBytes), contents.Value);
                SignerInformation signer = cms.GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
                BcCertificate certificate = cms.GetCertificates().EnumerateMatches(signer.SignerID).Cast<BcCertificate>().First();
                Assert.True(signer.Verify(certificate), "The CMS signature does not verify over the ByteRange");
                result.Add(new SignatureInfo { Signer = certificate, Cms = cms, SignerInfo = signer, SubFilter = contents.SubFilter, Reason = contents.Reason, ByteRange = contents.ByteRange });
            }
            return result;
        }
    }

    /// <summary>
    /// The stand-in servers (stubs/Servers) on a free port of 127.0.0.1, with the certificate of
    /// their timestamp authority (printed at start); stopped on Dispose.
    /// </summary>
    internal sealed class StandInServers : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();

        public string BaseUrl { get; }

        /// <summary>
        /// The timestamp authority (TsaService): the address the program derives from its LTD
        /// service address, ending in pdf.asmx.
        /// </summary>
        public string TsaUrl => BaseUrl + "ws/pdf.asmx";

        public BcCertificate TsaCertificate { get; }

        public StandInServers()
        {
            int port = LoginAgentHost.FreePort();
            BaseUrl = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
            string exe = Path.Combine(TestPaths.ProjectOutput("stubs/Servers"), "StubServers.exe");
            process = new Process
            {
                StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + port.ToString(CultureInfo.InvariantCulture))
                {
                    UseShellExecute = false,
                    WorkingDirectory = Path.GetDirectoryName(exe),
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                },
            };
            process.OutputDataReceived += OnData;
            process.ErrorDataReceived += OnData;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            DateTime deadline = DateTime.UtcNow.AddSeconds(30);
            while (!Output.Contains("listening on") && !process.HasExited && DateTime.UtcNow < deadline)
                Thread.Sleep(100);
            Match tsa = Regex.Match(Output, "TSA certificate: ([A-Za-z0-9+/=]+)");
            if (!Output.Contains("listening on") || !tsa.Success)
            {
                Dispose();
                throw new InvalidOperationException("The stand-in servers did not start:" + Environment.NewLine + Output);
            }
            TsaCertificate = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(Convert.FromBase64String(tsa.Groups[1].Value));
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        private void OnData(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
                lock (output) output.AppendLine(e.Data);
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit(10000);
                }
            }
            catch (InvalidOperationException)
            {
                // Already ended.
            }
            process.Dispose();
        }
    }
}
