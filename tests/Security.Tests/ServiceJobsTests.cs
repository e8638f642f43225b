using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using App.Signing;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.HSM;
using SBCustomCertStorage;
using SBX509;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Jobs of the signing program that go to outside services, run from its start (ProgramHost)
    /// against the stand-in servers (stubs/Servers): HSM sealing on the QWS service, conversion on
    /// the LTD service, upload to SharePoint and the batch signing window. Clicking a command is
    /// calling the handler the job runs; the program's dialogs are answered as a user answers them.
    /// </summary>
    public class ServiceJobsTests : IDisposable
    {
        /// <summary>
        /// Seconds a run of the program may take: longer than any one wait for the program.
        /// </summary>
        private const int Timeout = 180;

        private const string SignerUserKey = @"HKEY_CURRENT_USER\Software\Dalvavia\Long-Term Docs Signer";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "ServiceJobsTests-" + Guid.NewGuid().ToString("N"));

        public ServiceJobsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Common.UserData = null;
            Common.HSMService = null;
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// The open PDF is sealed on the HSM with the logged-in user's HSM certificate: the PIN
        /// is asked for, the service seals the document and the sealed PDF replaces it in the
        /// viewer; its CMS verifies over the ByteRange with the HSM's certificate.
        /// </summary>
        [Fact]
        public void HsmSealOfOpenPdfVerifiesWithTheHsmCertificate()
        {
            string pdf = WriteTextPdf("contract.pdf", "Contract to seal");
            using (var servers = new StandInServers())
            {
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    PumpUntil(() => SigningForm.CurrentDocument != null, "the document to open");
                    TElX509Certificate certificate = LogInAndGetHsmCertificate(servers);
                    var messages = new List<string>();
                    SignPDFAsyncResult result = null;
                    using (new Dialogs()
                        .On("SealDlg", dialog => Dialogs.EnterPin(dialog, servers.HsmPin))
                        .On("MessageBoxForm", dialog => messages.Add(Dialogs.Close(dialog, DialogResult.OK))))
                    {
                        var _ = form.backgroundWorkerSignPDF_DoWork(null, SigningForm.CurrentDocument, r => result = r, Storage(certificate));
                        PumpUntil(() => result != null, "the seal");
                    }

                    Assert.Equal(WebAPIDetailedResult.OK, result.Result);
                    Assert.Single(messages);
                    Assert.NotEqual(pdf, SigningForm.CurrentDocument.Path);
                    VerifyPdfSignature(File.ReadAllBytes(SigningForm.CurrentDocument.Path), certificate.CertificateBinary);
                }, Timeout);
            }
        }

        /// <summary>
        /// A PIN the HSM refuses fails the seal: the service's reason is shown in the error
        /// details, the caller learns the failure and the document in the viewer stays as it was.
        /// </summary>
        [Fact]
        public void HsmSealWithAWrongPinFailsAndKeepsTheDocument()
        {
            string pdf = WriteTextPdf("contract.pdf", "Contract to seal");
            using (var servers = new StandInServers())
            {
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    PumpUntil(() => SigningForm.CurrentDocument != null, "the document to open");
                    PDFDocEx opened = SigningForm.CurrentDocument;
                    TElX509Certificate certificate = LogInAndGetHsmCertificate(servers);
                    var details = new List<string>();
                    SignPDFAsyncResult result = null;
                    using (new Dialogs()
                        .On("SealDlg", dialog => Dialogs.EnterPin(dialog, "0" + servers.HsmPin))
                        .On("DetailedMessage", dialog => details.Add(Dialogs.CloseDetailed(dialog))))
                    {
                        var _ = form.backgroundWorkerSignPDF_DoWork(null, SigningForm.CurrentDocument, r => result = r, Storage(certificate));
                        PumpUntil(() => result != null, "the seal");
                    }

                    Assert.Equal(WebAPIDetailedResult.FailedToSignDocument, result.Result);
                    Assert.Contains(details, d => d.Contains("Wrong PIN"));
                    Assert.Same(opened, SigningForm.CurrentDocument);
                }, Timeout);
            }
        }

        /// <summary>
        /// The open PDF is converted to PDF/A on the LTD service (format chosen in the
        /// conversion options): the converted document replaces it in the viewer, a PDF/A with
        /// the pages and title of the original.
        /// </summary>
        [Fact]
        public void ConvertOpenPdfToPdfAOnTheLtdService()
        {
            string pdf = WriteTextPdf("report.pdf", "Quarterly report", 2);
            using (var servers = new StandInServers())
            using (new LtdAddress(servers.LtdUrl))
            {
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    PumpUntil(() => SigningForm.CurrentDocument != null, "the document to open");
                    PDFDocEx opened = SigningForm.CurrentDocument;
                    LogIn(servers);
                    using (new Dialogs().On("ConvertOptionsDialog", dialog => Dialogs.ChooseFormat(dialog, QuameLor.LTDService.PdfFormat.PDF_A_2b)))
                    {
                        Click(form, "convertButton");
                        PumpUntil(() => SigningForm.CurrentDocument != opened, "the converted document");
                    }

                    using (PdfDocument converted = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(Bytes(SigningForm.CurrentDocument)), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                    {
                        Assert.Equal(2, converted.PageCount);
                        Assert.Equal("Quarterly report", converted.Info.Title);
                        Assert.Contains("pdfaid:part", Encoding.UTF8.GetString(((PdfDictionary)converted.Internals.Catalog.Elements.GetReference("/Metadata").Value).Stream.UnfilteredValue));
                    }
                }, Timeout);
            }
        }

        /// <summary>
        /// Converting an open PDF that carries an attachment asks how its attachments are
        /// converted (for a PDF, not whether to leave them out); the user keeps them unconverted and
        /// the PDF/A that replaces the document in the viewer holds the attachment as it was.
        /// </summary>
        [Fact]
        public void ConvertPdfWithAttachmentAsksHowAndKeepsTheAttachment()
        {
            string pdf = Path.Combine(folder, "claim.pdf");
            using (var document = new PdfDocument())
            {
                document.AddPage();
                document.AddEmbeddedFile("receipt.txt", new MemoryStream(Encoding.ASCII.GetBytes("Receipt 42")));
                document.Save(pdf);
            }
            bool? ignoreOffered = null;
            using (var servers = new StandInServers())
            using (new LtdAddress(servers.LtdUrl))
            {
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    PumpUntil(() => SigningForm.CurrentDocument != null, "the document to open");
                    PDFDocEx opened = SigningForm.CurrentDocument;
                    LogIn(servers);
                    using (new Dialogs()
                        .On("ConvertOptionsDialog", dialog => Dialogs.ChooseFormat(dialog, QuameLor.LTDService.PdfFormat.PDF_A_2b))
                        .On("AttachmentConversionDialog", dialog =>
                        {
                            ignoreOffered = Ui.Field<RadioButton>(dialog, "ignoreAttachmentsRadioButton").Visible;
                            Ui.Field<RadioButton>(dialog, "attachWithoutConversionRadioButton").Checked = true;
                            Ui.Field<Button>(dialog, "okButton").PerformClick();
                        }))
                    {
                        Click(form, "convertButton");
                        PumpUntil(() => SigningForm.CurrentDocument != opened, "the converted document");
                    }

                    PDFResolvedAttachment attachment = SigningForm.CurrentDocument.GetAttachments().Single();
                    Assert.Equal("receipt.txt", attachment.Name);
                    Assert.Equal("Receipt 42".Length, attachment.Size);
                    Assert.Contains("pdfaid:part", Encoding.UTF8.GetString(Bytes(SigningForm.CurrentDocument)));
                }, Timeout);
            }
            Assert.False(ignoreOffered);
        }

        /// <summary>
        /// A web page converted to PDF on the LTD service opens as a new document holding
        /// the page's title and text.
        /// </summary>
        [Fact]
        public void ConvertWebPageOpensItsText()
        {
            using (var servers = new StandInServers())
            using (new LtdAddress(servers.LtdUrl))
            using (var page = new WebPage("<html><head><title>Opening hours</title></head><body><h1>Opening hours</h1><p>Monday to Friday 8 to 16</p><script>var hidden = 1;</script></body></html>"))
            {
                ProgramHost.Run(new string[0], form =>
                {
                    LogIn(servers);
                    using (new Dialogs().On("UrlInputForm", dialog => Dialogs.EnterUrl(dialog, page.Url)))
                    {
                        Click(form, "webPageButton");
                        PumpUntil(() => SigningForm.CurrentDocument != null, "the converted page");
                    }

                    using (PdfDocument converted = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(Bytes(SigningForm.CurrentDocument)), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                    {
                        string text = string.Join("\n", converted.Pages.Cast<PdfPage>().SelectMany(PageText));
                        Assert.Equal("Opening hours\nOpening hours\nMonday to Friday 8 to 16", text);
                    }
                }, Timeout);
            }
        }

        /// <summary>
        /// In the e-government mode the signed file goes to the SharePoint folder of the
        /// upload options: the bytes arrive in the library under the input's name, with the signer
        /// column the program sets and the uploading user as author; the user is told, the input
        /// file is removed and the program ends.
        /// </summary>
        [Fact]
        public void SignedFileIsUploadedToSharePoint()
        {
            string input = WriteTextPdf("application.pdf", "Application");
            string signed = WriteTextPdf("application-signed.pdf", "Application, signed");
            using (var servers = new StandInServers())
            using (var registry = new LoginAgentHost.RegistryValues())
            {
                registry.Set(SignerUserKey, "SpecMode", "EGovernmentPortugal");
                string options = WriteUploadOptions(servers, servers.BaseUrl + "sharepoint/Shared Documents");
                ProgramHost.Run(new[] { input }, form =>
                {
                    TElX509Certificate signer = LogInAndGetHsmCertificate(servers);
                    LoadUploadOptions(form, options);
                    var messages = new List<string>();
                    using (new Dialogs().On("MessageBoxForm", dialog => messages.Add(Dialogs.Close(dialog, DialogResult.OK))))
                    {
                        Invoke(form, "OnCertificateSelected", true, signed, signer, null);
                        PumpUntil(() => messages.Count > 0, "the upload");
                    }

                    Assert.Equal(File.ReadAllBytes(signed), servers.Get("sharepoint/Shared%20Documents/application.pdf"));
                    var columns = Newtonsoft.Json.Linq.JObject.Parse(Encoding.UTF8.GetString(servers.Get("sharepoint/_api/web/GetFileByServerRelativeUrl('%2Fsharepoint%2FShared%20Documents%2Fapplication.pdf')/ListItemAllFields")));
                    Assert.Equal("clerk", (string)columns["Author"]);
                    // The signer column and its text go by hidden names: their placeholders (S79991, S79925).
                    Assert.StartsWith("S79925", (string)columns["S79991"]);
                    Assert.False(File.Exists(input));
                }, Timeout);
            }
        }

        /// <summary>
        /// An upload to a folder the site does not have fails; with credentials the upload
        /// dialog comes back with the options' folder and user, and the folder the user enters
        /// there receives the file; the user is told of that upload.
        /// </summary>
        [Fact]
        public void UploadToAMissingFolderAsksAgainAndUploadsWhereTheUserSays()
        {
            string input = WriteTextPdf("application.pdf", "Application");
            string signed = WriteTextPdf("application-signed.pdf", "Application, signed");
            using (var servers = new StandInServers())
            using (var registry = new LoginAgentHost.RegistryValues())
            {
                registry.Set(SignerUserKey, "SpecMode", "EGovernmentPortugal");
                string missing = servers.BaseUrl + "sharepoint/Shared Documents/Archive/";
                string options = WriteUploadOptions(servers, missing);
                ProgramHost.Run(new[] { input }, form =>
                {
                    TElX509Certificate signer = LogInAndGetHsmCertificate(servers);
                    LoadUploadOptions(form, options);
                    var errors = new List<string>();
                    var asked = new List<string>();
                    var messages = new List<string>();
                    using (new Dialogs()
                        .On("DetailedMessageDlg", dialog => errors.Add(Dialogs.CloseDetailed(dialog)))
                        .On("SharePointUploadDialog", dialog => asked.Add(Dialogs.ChangeFolder(dialog, servers.BaseUrl + "sharepoint/Shared Documents/")))
                        .On("MessageBoxForm", dialog => messages.Add(Dialogs.Close(dialog, DialogResult.OK))))
                    {
                        Invoke(form, "OnCertificateSelected", true, signed, signer, null);
                        PumpUntil(() => messages.Count > 0, "the second upload");
                    }

                    Assert.Single(errors);
                    Assert.Contains("Error_SharePoint_NoParentFolder", errors[0]);
                    Assert.Contains("Message_SharePoint_FileUploaded", Assert.Single(messages));
                    Assert.Equal(new[] { missing + " clerk application.pdf" }, asked);
                    Assert.Equal(File.ReadAllBytes(signed), servers.Get("sharepoint/Shared%20Documents/application.pdf"));
                    Assert.Null(servers.TryGet("sharepoint/Shared%20Documents/Archive/application.pdf"));
                }, Timeout);
            }
        }

        /// <summary>
        /// The batch window signs its files with the user's signing profile of an HSM
        /// certificate and a timestamp: the text file is converted to PDF on the LTD service, the
        /// PIN is asked for once, both PDFs are sealed on the HSM and written to the output folder;
        /// each seal verifies with the HSM's certificate and carries the TSA's token.
        /// </summary>
        [Fact]
        public void BatchSealsConvertedAndPdfFilesWithTheHsmProfile()
        {
            string text = Path.Combine(folder, "minutes.txt");
            File.WriteAllText(text, "Minutes of the meeting");
            string pdf = WriteTextPdf("invoice.pdf", "Invoice");
            string output = Directory.CreateDirectory(Path.Combine(folder, "signed")).FullName;
            using (var servers = new StandInServers())
            using (new LtdAddress(servers.LtdUrl))
            {
                ProgramHost.Run(new string[0], form =>
                {
                    TElX509Certificate certificate = LogInAndGetHsmCertificate(servers);
                    using (new HsmProfile(certificate))
                    {
                        var pins = new List<string>();
                        var messages = new List<string>();
                        BatchSignForm batch = null;
                        using (new Dialogs()
                            .On("BatchSignForm", dialog => RunBatch(batch = (BatchSignForm)dialog, new[] { text, pdf }, output, () => pins.Count > 0))
                            .On("MessageBoxForm", dialog => messages.Add(Dialogs.Close(dialog, DialogResult.OK)))
                            .On("SealDlg", dialog => { pins.Add(dialog.Text); Dialogs.EnterPin(dialog, servers.HsmPin); }))
                        {
                            Click(form, "batchSignButton");
                        }

                        Assert.Single(messages);
                        Assert.Single(pins);
                        Assert.Empty((System.Collections.IList)typeof(BatchSignForm).GetField("failures", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(batch));
                        // The output names are joined with hidden separators and suffixes: their
                        // placeholders (S12016, S10585).
                        VerifySignatureTimestamp(VerifyPdfSignature(File.ReadAllBytes(output + "S12016invoice.pdf"), certificate.CertificateBinary), servers);
                        byte[] converted = File.ReadAllBytes(output + "S12016minutesS10585");
                        VerifySignatureTimestamp(VerifyPdfSignature(converted, certificate.CertificateBinary), servers);
                        using (PdfDocument document = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(converted), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                            Assert.Contains("Minutes of the meeting", document.Pages.Cast<PdfPage>().SelectMany(PageText));
                    }
                }, Timeout);
            }
        }

        // ---- outside state the jobs rest on ----

        /// <summary>
        /// The user logged in to a company account whose signing service is the stand-in QWS
        /// service (what the login sets), and the HSM certificate looked up by its alias as a
        /// signing profile looks it up.
        /// </summary>
        private static TElX509Certificate LogInAndGetHsmCertificate(StandInServers servers)
        {
            LogIn(servers);
            Common.HSMService = new HSMWebServiceEx(Common.UserData);
            TElX509Certificate certificate = Common.HSMService.GetCertWithAlias(servers.HsmAlias, out string error);
            Assert.True(certificate != null, "HSM certificate not listed: " + error);
            return certificate;
        }

        /// <summary>
        /// A logged-in user of a company account with remote signing on the stand-in QWS
        /// service: the program's conversions and seals are for logged-in users only.
        /// </summary>
        private static void LogIn(StandInServers servers)
        {
            Common.UserData = new CurrentUserData("seal-user", "seal-password", servers.QwsUrl)
            {
                RemoteSigningAvailable = true,
                RemoteSigningURL = servers.QwsUrl,
            };
        }

        /// <summary>
        /// The SharePoint options file the upload takes (-SharePointOptions): the user "clerk", the
        /// stand-in site and the target folder.
        /// </summary>
        private string WriteUploadOptions(StandInServers servers, string targetFolder)
        {
            string path = Path.Combine(folder, "sharepoint.xml");
            File.WriteAllText(path, "<SharePointOptions><AuthMode>Credentials</AuthMode><Login>clerk</Login><Password>clerk-password</Password>"
                + "<SiteUrl>" + servers.BaseUrl + "sharepoint</SiteUrl><TargetFolder>" + targetFolder + "</TargetFolder></SharePointOptions>");
            return path;
        }

        /// <summary>
        /// The upload options of the window, read from the options file as the sign command's
        /// -SharePointOptions switch reads them (PrepareSigning).
        /// </summary>
        private static void LoadUploadOptions(SigningForm form, string path)
        {
            var options = new SharePointUpload.UploadOptions();
            options.Load(path);
            typeof(SigningForm).GetField("documentOptions", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, options);
        }

        private static TElMemoryCertStorage Storage(TElX509Certificate certificate)
        {
            var storage = new TElMemoryCertStorage();
            storage.Add(certificate, false);
            return storage;
        }

        // ---- inputs and results ----

        /// <summary>
        /// A PDF of pages with a grey bar, the text as its title.
        /// </summary>
        private string WriteTextPdf(string name, string text, int pages = 1)
        {
            string path = Path.Combine(folder, name);
            using (var document = new PdfDocument())
            {
                for (int i = 0; i < pages; i++)
                {
                    using (XGraphics graphics = XGraphics.FromPdfPage(document.AddPage()))
                        graphics.DrawRectangle(XBrushes.LightGray, 50, 50 + 30 * i, 200, 20);
                }
                document.Info.Title = text;
                document.Save(path);
            }
            return path;
        }

        /// <summary>
        /// The document's bytes: its file, or as the viewer holds it when it was read from memory.
        /// </summary>
        private byte[] Bytes(PDFDocEx document)
        {
            if (document.Path != null)
                return File.ReadAllBytes(document.Path);
            string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".pdf");
            document.Save(path);
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// The strings the page shows (its text operators), one a line of text.
        /// </summary>
        private static IEnumerable<string> PageText(PdfPage page)
        {
            var strings = new List<string>();
            Collect(PdfSharp.Pdf.Content.ContentReader.ReadContent(page), strings);
            return strings;
        }

        private static void Collect(PdfSharp.Pdf.Content.Objects.CObject content, List<string> strings)
        {
            if (content is PdfSharp.Pdf.Content.Objects.COperator op && (op.OpCode.Name == "Tj" || op.OpCode.Name == "TJ"))
            {
                var line = new StringBuilder();
                foreach (PdfSharp.Pdf.Content.Objects.CObject operand in op.Operands)
                    AppendStrings(operand, line);
                strings.Add(line.ToString());
            }
            else if (content is PdfSharp.Pdf.Content.Objects.CSequence sequence)
            {
                foreach (PdfSharp.Pdf.Content.Objects.CObject item in sequence)
                    Collect(item, strings);
            }
        }

        private static void AppendStrings(PdfSharp.Pdf.Content.Objects.CObject operand, StringBuilder line)
        {
            if (operand is PdfSharp.Pdf.Content.Objects.CString text)
                line.Append(text.Value);
            else if (operand is PdfSharp.Pdf.Content.Objects.CSequence array)
                foreach (PdfSharp.Pdf.Content.Objects.CObject item in array)
                    AppendStrings(item, line);
        }

        /// <summary>
        /// The last signature of the PDF: its CMS verifies over the bytes its ByteRange names,
        /// with the given certificate; its signer is returned.
        /// </summary>
        private static SignerInformation VerifyPdfSignature(byte[] pdf, byte[] certificateDer)
        {
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(pdf);
            Match range = Regex.Matches(text, @"/ByteRange\s*\[\s*(\d+)\s+(\d+)\s+(\d+)\s+(\d+)\s*\]").Cast<Match>().LastOrDefault();
            Assert.True(range != null, "The PDF has no signature");
            int[] r = Enumerable.Range(1, 4).Select(i => int.Parse(range.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(pdf.Length, r[2] + r[3]);
            byte[] signed = pdf.Skip(r[0]).Take(r[1]).Concat(pdf.Skip(r[2]).Take(r[3])).ToArray();
            string hex = text.Substring(r[0] + r[1] + 1, r[2] - r[0] - r[1] - 2);
            byte[] contents = Enumerable.Range(0, hex.Length / 2).Select(i => byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber)).ToArray();
            // The placeholder is longer than the CMS: the zeros after it are not read.
            var cms = new CmsSignedData(new CmsProcessableByteArray(signed), ContentInfo.GetInstance(new Asn1InputStream(contents).ReadObject()));
            SignerInformation signer = cms.GetSignerInfos().GetSigners().Single();
            Assert.True(signer.Verify(new X509CertificateParser().ReadCertificate(certificateDer)), "The CMS does not verify with the certificate");
            return signer;
        }

        /// <summary>
        /// The signature's time-stamp token (unsigned attribute) is the stand-in TSA's, over the
        /// SHA-256 of the signature value.
        /// </summary>
        private static void VerifySignatureTimestamp(SignerInformation signer, StandInServers servers)
        {
            Org.BouncyCastle.Asn1.Cms.Attribute attribute = signer.UnsignedAttributes?[Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.IdAASignatureTimeStampToken];
            Assert.True(attribute != null, "The signature has no time-stamp token");
            var token = new Org.BouncyCastle.Tsp.TimeStampToken(new CmsSignedData(attribute.AttrValues[0].GetEncoded()));
            token.Validate(new X509CertificateParser().ReadCertificate(Convert.FromBase64String(servers.TsaCertificate)));
            Assert.Equal(System.Security.Cryptography.SHA256.Create().ComputeHash(signer.GetSignature()), token.TimeStampInfo.GetMessageImprintDigest());
        }

        // ---- driving the program ----

        /// <summary>
        /// A click on the ribbon button of the main window.
        /// </summary>
        private static void Click(SigningForm form, string button) =>
            ((RibbonItem)typeof(SigningForm).GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).PerformClick();

        /// <summary>
        /// In the batch window (posted, so that the dialogs of the batch are answered): the files
        /// added, the output folder set and not opened after, Start pressed; once the batch has
        /// started and ended, the window is closed.
        /// </summary>
        private static void RunBatch(Form window, string[] files, string output, Func<bool> started)
        {
            window.BeginInvoke(() =>
            {
                try
                {
                    typeof(BatchSignForm).GetMethod("AddFiles", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { files });
                    window.Controls.Find("outputFolderTextBox", true).Single().Text = output;
                    ((CheckBox)window.Controls.Find("openFolderCheckBox", true).Single()).Checked = false;
                    ((Button)window.Controls.Find("startButton", true).Single()).PerformClick();
                    PumpUntil(() => started() && !(bool)typeof(BatchSignForm).GetProperty("Running", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window), "the batch");
                }
                finally
                {
                    window.Close();
                }
            });
        }

        private static object Invoke(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == method && m.GetParameters().Length == args.Length);
            try
            {
                return info.Invoke(info.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Runs the UI thread's messages (background workers' completions, dialogs) until
        /// condition holds.
        /// </summary>
        private static void PumpUntil(Func<bool> condition, string what, int seconds = 90)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("Waited in vain for " + what + "; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "'")));
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Answers the modal dialogs the program shows: a timer on the UI thread finds each new
        /// dialog by its type name and hands it to the answer given for it. A dialog with no
        /// answer fails the test (it is cancelled, its type named).
        /// </summary>
        private sealed class Dialogs : IDisposable
        {
            private readonly Dictionary<string, Action<Form>> answers = new Dictionary<string, Action<Form>>();
            private readonly HashSet<Form> seen = new HashSet<Form>();
            private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            private readonly List<string> unexpected = new List<string>();

            public Dialogs()
            {
                seen.UnionWith(Application.OpenForms.Cast<Form>());
                timer.Tick += OnTick;
                timer.Start();
            }

            public Dialogs On(string typeName, Action<Form> answer)
            {
                answers[typeName] = answer;
                return this;
            }

            private void OnTick(object sender, EventArgs e)
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!dialog.Visible || !dialog.Modal || seen.Contains(dialog))
                        continue;
                    seen.Add(dialog);
                    if (answers.TryGetValue(dialog.GetType().Name, out Action<Form> answer))
                    {
                        answer(dialog);
                    }
                    else
                    {
                        unexpected.Add(dialog.GetType().Name + " '" + dialog.Text + "': " + MessageText(dialog) + " " + Texts(dialog));
                        dialog.DialogResult = DialogResult.Cancel;
                    }
                }
            }

            public void Dispose()
            {
                timer.Stop();
                timer.Dispose();
                if (unexpected.Count > 0)
                    throw new Xunit.Sdk.XunitException("Unexpected dialogs: " + string.Join("; ", unexpected));
            }

            private static IEnumerable<Control> All(Control parent)
            {
                foreach (Control child in parent.Controls)
                {
                    yield return child;
                    foreach (Control inner in All(child))
                        yield return inner;
                }
            }

            private static Control Named(Form dialog, string name) => All(dialog).Single(c => c.Name == name);

            /// <summary>
            /// UrlInputForm: the address typed, then OK.
            /// </summary>
            public static void EnterUrl(Form dialog, string url)
            {
                Named(dialog, "textBoxURL").Text = url;
                ((Button)Named(dialog, "buttonOK")).PerformClick();
            }

            public static void EnterPin(Form dialog, string pin)
            {
                Named(dialog, "textPassword").Text = pin;
                ((Button)Named(dialog, "enterButton")).PerformClick();
            }

            public static string Close(Form dialog, DialogResult result)
            {
                string text = MessageText(dialog);
                dialog.DialogResult = result;
                return text;
            }

            /// <summary>
            /// DetailedMessageDlg (or the form of Util.InvokeDetailedMessage): its message and
            /// details, closed with OK.
            /// </summary>
            public static string CloseDetailed(Form dialog)
            {
                string text = Texts(dialog);
                dialog.DialogResult = DialogResult.OK;
                return text;
            }

            private static string Texts(Form dialog) =>
                string.Join(Environment.NewLine, All(dialog).OfType<TextBoxBase>().Select(t => t.Text).Concat(All(dialog).OfType<Label>().Select(l => l.Text)));

            /// <summary>
            /// ConvertOptionsDialog: the PDF/A format picked, then OK.
            /// </summary>
            public static void ChooseFormat(Form dialog, QuameLor.LTDService.PdfFormat format)
            {
                ((ComboBox)Named(dialog, "formatComboBox")).SelectedItem = format;
                ((Button)Named(dialog, "okButton")).PerformClick();
            }

            /// <summary>
            /// SharePointUploadDialog: what it was opened with ("folder user file"), then the
            /// folder changed and OK.
            /// </summary>
            public static string ChangeFolder(Form dialog, string folderUrl)
            {
                string shown = Named(dialog, "folderTextBox").Text + " " + Named(dialog, "userTextBox").Text + " " + Named(dialog, "fileNameTextBox").Text;
                Named(dialog, "folderTextBox").Text = folderUrl;
                ((Button)Named(dialog, "okButton")).PerformClick();
                return shown;
            }

            private static string MessageText(Form dialog)
            {
                FieldInfo field = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                return field?.GetValue(dialog) as string ?? dialog.Text;
            }
        }

        /// <summary>
        /// The user's one signing profile, the default, with the HSM certificate and a timestamp (the program's
        /// profile store, SigningProfilesManager); removed after the test, the profiles switch
        /// and the store's file put back as they were.
        /// </summary>
        private sealed class HsmProfile : IDisposable
        {
            private readonly bool wasActive = QuameLor.Core.SigningProfiles.SigningProfilesManager.SigningProfilesActive;
            private readonly string file;
            private readonly bool fileExisted;
            private QuameLor.Core.SigningProfiles.SigningProfile profile;

            public HsmProfile(TElX509Certificate certificate)
            {
                file = (string)typeof(QuameLor.Core.SigningProfiles.SigningProfilesManager).GetMethod("GetSigningProfilesFile", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                fileExisted = File.Exists(file);
                QuameLor.Core.SigningProfiles.SigningProfilesManager.SetSigningProfilesActive(true, false);
                profile = new QuameLor.Core.SigningProfiles.SigningProfile(Common.UserData.UserName)
                {
                    Alias = "HSM seal",
                    Type = QuameLor.Core.SigningProfiles.SigningProfile.SigningProfileType.Signature,
                    IsDefault = true,
                    AddTimeStamp = true,
                    Certificate = certificate,
                };
                Assert.True(QuameLor.Core.SigningProfiles.SigningProfilesManager.Add(profile));
            }

            public void Dispose()
            {
                QuameLor.Core.SigningProfiles.SigningProfilesManager.Remove(ref profile);
                QuameLor.Core.SigningProfiles.SigningProfilesManager.ClearDefaultProfile();
                QuameLor.Core.SigningProfiles.SigningProfilesManager.SetSigningProfilesActive(wasActive, false);
                if (!fileExisted && File.Exists(file))
                    File.Delete(file);
            }
        }

        /// <summary>
        /// The LTD service's address in the program's settings (Signer.exe.config:
        /// QuameLor.Properties.Settings, Long_Term_Docs_Signer_LTDService_LTDWebService), put back
        /// after the test. The program makes its LTD client once a process
        /// (AppSettings.WebPdfConverter); the client of an earlier run here is dropped, as a new
        /// start of the program begins without one.
        /// </summary>
        private sealed class LtdAddress : IDisposable
        {
            private const string Name = "Long_Term_Docs_Signer_LTDService_LTDWebService";
            private readonly System.Configuration.SettingsBase settings;
            private readonly object previous;

            public LtdAddress(string url)
            {
                Type type = typeof(Program).Assembly.GetType("QuameLor.Properties.Settings", true);
                settings = (System.Configuration.SettingsBase)type.GetProperty("Default", BindingFlags.Public | BindingFlags.Static).GetValue(null);
                previous = settings[Name];
                settings[Name] = url;
                DropClient();
            }

            public void Dispose()
            {
                settings[Name] = previous;
                DropClient();
            }

            private static void DropClient()
            {
                typeof(AppSettings).GetField("webPdfConverter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        /// <summary>
        /// A web page served on a free port of 127.0.0.1 while the test runs.
        /// </summary>
        private sealed class WebPage : IDisposable
        {
            private readonly System.Net.HttpListener listener = new System.Net.HttpListener();

            public string Url { get; }

            public WebPage(string html)
            {
                Url = "http://127.0.0.1:" + LoginAgentHost.FreePort().ToString(CultureInfo.InvariantCulture) + "/hours.html";
                listener.Prefixes.Add(Url.Substring(0, Url.LastIndexOf('/') + 1));
                listener.Start();
                byte[] body = Encoding.UTF8.GetBytes(html);
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        try
                        {
                            System.Net.HttpListenerContext context = listener.GetContext();
                            context.Response.ContentType = "text/html; charset=utf-8";
                            context.Response.OutputStream.Write(body, 0, body.Length);
                            context.Response.Close();
                        }
                        catch (Exception)
                        {
                            // Stopped.
                        }
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() => listener.Close();
        }

        /// <summary>
        /// The stand-in servers (StubServers.exe) on a free port of 127.0.0.1, with the alias and
        /// PIN of the QWS HSM's seal key that they print at start.
        /// </summary>
        private sealed class StandInServers : IDisposable
        {
            private readonly Process process;
            private readonly StringBuilder output = new StringBuilder();

            public string BaseUrl { get; }
            public string QwsUrl => BaseUrl + "qws/default.asmx";
            public string LtdUrl => BaseUrl + "ws/ltd.asmx";
            public string HsmAlias { get; }
            public string HsmPin { get; }

            /// <summary>
            /// The stand-in TSA's certificate (Base64), as it prints it at start.
            /// </summary>
            public string TsaCertificate => Regex.Match(Output, @"TSA certificate: (\S+)").Groups[1].Value;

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
                    }
                };
                process.OutputDataReceived += OnData;
                process.ErrorDataReceived += OnData;
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                DateTime deadline = DateTime.UtcNow.AddSeconds(30);
                while (!Output.Contains("listening on") && DateTime.UtcNow < deadline && !process.HasExited)
                    Thread.Sleep(100);
                Match hsm = Regex.Match(Output, @"QWS HSM seal certificate: alias (\S+), PIN (\d+)");
                if (!Output.Contains("listening on") || !hsm.Success)
                {
                    Dispose();
                    throw new InvalidOperationException("The stand-in servers did not start:" + Environment.NewLine + Output);
                }
                HsmAlias = hsm.Groups[1].Value;
                HsmPin = hsm.Groups[2].Value;
            }

            public string Output
            {
                get { lock (output) return output.ToString(); }
            }

            /// <summary>
            /// GET of a path of the servers as the SharePoint user "clerk".
            /// </summary>
            public byte[] Get(string path)
            {
                using (var client = new System.Net.WebClient { Credentials = new System.Net.NetworkCredential("clerk", "clerk-password") })
                    return client.DownloadData(BaseUrl + path);
            }

            /// <summary>
            /// As Get; null when the server has nothing there (404).
            /// </summary>
            public byte[] TryGet(string path)
            {
                try
                {
                    return Get(path);
                }
                catch (System.Net.WebException ex) when ((ex.Response as System.Net.HttpWebResponse)?.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return null;
                }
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
}
