using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using App.Signing;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Signing and verifying files in the signing program (CAdES, XAdES, ASiC, PDF signature list): the
    /// program is started through its Main (ProgramHost), its ribbon buttons are clicked and its
    /// dialogs are answered as a user answers them (Ui.DialogDriver, FileDialogAnswers).
    /// </summary>
    public class FormatJobsTests : IDisposable
    {
        /// <summary>
        /// The user logged in to an account (what the login sets): signing asks for one.
        /// </summary>
        public FormatJobsTests()
        {
            QuameLor.Core.Common.UserData = new QuameLor.Core.CurrentUserData("format-user", "format-password", "http://127.0.0.1:9/ws/ltd.asmx");
        }

        public void Dispose()
        {
            QuameLor.Core.Common.UserData = null;
        }

        /// <summary>
        /// CAdES (ribbon) of a chosen file: the saved .p7s holds the file and a signature of
        /// the chosen certificate that verifies; a changed byte of the content makes it fail.
        /// </summary>
        [Fact]
        public void CadesOfAFileSavesACmsThatVerifies()
        {
            using (var certificate = new StoreCertificate("CN=FormatJobsTests CAdES " + Guid.NewGuid().ToString("N")))
            using (var files = new TempFiles())
            {
                byte[] content = Encoding.UTF8.GetBytes("CAdES content " + Guid.NewGuid());
                string input = files.NewFile("contract.txt", content);
                string output = Path.Combine(files.Folder, "contract_signed.p7s");
                var messages = new List<string>();
                ProgramHost.Run(new string[0], form =>
                {
                    using (var driver = new Ui.DialogDriver(messages))
                    using (new FileDialogAnswers(input, output))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject));
                        Click(form, "highlightButton");
                        Ui.PumpUntil(() => messages.Any(m => m.Contains("Message_CAdES_Saved")), 60, "the CAdES signature saved", messages);
                    }
                });

                var cms = new SignedCms();
                cms.Decode(File.ReadAllBytes(output));
                cms.CheckSignature(true);
                Assert.Equal(content, cms.ContentInfo.Content);
                Assert.Equal(certificate.Certificate.GetEncoded(), cms.SignerInfos[0].Certificate.RawData);

                byte[] tampered = File.ReadAllBytes(output);
                tampered[IndexOf(tampered, content)] ^= 1;
                var changed = new SignedCms();
                changed.Decode(tampered);
                Assert.Throws<CryptographicException>(() => changed.CheckSignature(true));
            }
        }

        /// <summary>
        /// The core's CAdES signing without signature properties (taken as no timestamp): the
        /// message is signed with the certificate and saved where asked.
        /// </summary>
        [Fact]
        public void CadesWithoutSignaturePropertiesSignsTheMessage()
        {
            QuameLor.Core.Util.Initialize("Security.Tests");
            using (var files = new TempFiles())
            {
                SBX509.TElX509Certificate certificate = AccountJobsTests.StorageCertificate("CN=FormatJobsTests CAdES core", DateTime.UtcNow.AddYears(1), true);
                byte[] content = Encoding.UTF8.GetBytes("CAdES content " + Guid.NewGuid());
                var message = new SBCMS.TElSignedCMSMessage();
                message.CreateNew(content, 0, content.Length);
                string output = QuameLor.Core.Signer.SignCAdES(message, certificate, null, Path.Combine(files.Folder, "core.p7s"));

                var cms = new SignedCms();
                cms.Decode(File.ReadAllBytes(output));
                cms.CheckSignature(true);
                Assert.Equal(content, cms.ContentInfo.Content);
                Assert.Equal(certificate.CertificateBinary, cms.SignerInfos[0].Certificate.RawData);
            }
        }

        /// <summary>
        /// XAdES (ribbon) of a chosen XML file: the saved enveloping signature holds the
        /// document, verifies with SignedXml with the chosen certificate, and fails once the
        /// document in it changes.
        /// </summary>
        [Fact]
        public void XadesOfAnXmlFileSavesASignatureThatVerifies()
        {
            using (var certificate = new StoreCertificate("CN=FormatJobsTests XAdES " + Guid.NewGuid().ToString("N")))
            using (var files = new TempFiles())
            {
                string item = Guid.NewGuid().ToString();
                string input = files.NewFile("order.xml", Encoding.UTF8.GetBytes("<order id=\"xades\"><item>" + item + "</item></order>"));
                string output = Path.Combine(files.Folder, "order_signature.xml");
                var messages = new List<string>();
                ProgramHost.Run(new string[0], form =>
                {
                    using (var driver = new Ui.DialogDriver(messages))
                    using (new FileDialogAnswers(input, output))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject));
                        Click(form, "commentButton");
                        Ui.PumpUntil(() => messages.Any(m => m.Contains("Message_XAdES_Saved")), 60, "the XAdES signature saved", messages);
                    }
                });

                var signer = new X509Certificate2(certificate.Certificate.GetEncoded());
                string signed = File.ReadAllText(output);
                Assert.Contains("<item>" + item + "</item>", signed);
                Assert.True(CheckXmlSignature(signed, signer));
                Assert.False(CheckXmlSignature(signed.Replace("<item>", "<item>changed "), signer));
            }
        }

        /// <summary>
        /// ASiC with a CAdES signature (ribbon) of the open PDF: the saved container holds the
        /// document and a detached CMS of the chosen certificate over it that verifies; the
        /// document changed makes it fail.
        /// </summary>
        [Fact]
        public void AsicWithCadesOfAFileSavesAContainerThatVerifies()
        {
            using (var certificate = new StoreCertificate("CN=FormatJobsTests ASiC " + Guid.NewGuid().ToString("N")))
            using (var files = new TempFiles())
            {
                string input = files.NewPdf(2, "report.pdf");
                string output = Path.Combine(files.Folder, "report.asics");
                var messages = new List<string>();
                ProgramHost.Run(new[] { input }, form =>
                {
                    // The temporary copy of the document fails once (another program holds the file
                    // where it goes, the ending being the hidden name's placeholder S10585); the
                    // user closes that program and answers Retry.
                    var blocked = new FileStream(QuameLor.Core.Util.GetTempFolder() + QuameLor.Core.Util.ExtractFileName(input, false) + "S10585", FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                    using (blocked)
                    using (var driver = new Ui.DialogDriver(messages))
                    using (new FileDialogAnswers(output))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject));
                        driver.OnMessageBox((dialog, text) =>
                        {
                            messages.Add(text);
                            if (text.Contains("Error_Save_Temporary"))
                            {
                                blocked.Dispose();
                                dialog.DialogResult = DialogResult.Retry;
                            }
                            else
                                dialog.Close();
                            return true;
                        });
                        Click(form, "strikeButton");
                        Ui.PumpUntil(() => messages.Any(m => m.Contains("Message_ASiC_Saved")), 60, "the ASiC container saved", messages);
                    }
                });

                Assert.Single(messages, m => m.Contains("Error_Save_Temporary"));
                byte[] document, signature;
                using (var zip = System.IO.Compression.ZipFile.OpenRead(output))
                {
                    Assert.Equal("application/vnd.etsi.asic-s+zip", Encoding.ASCII.GetString(Entry(zip, e => e.Name == "mimetype")));
                    document = Entry(zip, e => e.Name.StartsWith("report", StringComparison.Ordinal));
                    signature = Entry(zip, e => e.Name.EndsWith(".p7m", StringComparison.Ordinal));
                }
                Assert.Equal(File.ReadAllBytes(input), document);
                var cms = new SignedCms(new ContentInfo(document), true);
                cms.Decode(signature);
                cms.CheckSignature(true);
                Assert.Equal(certificate.Certificate.GetEncoded(), cms.SignerInfos[0].Certificate.RawData);
                document[document.Length / 2] ^= 1;
                var changed = new SignedCms(new ContentInfo(document), true);
                changed.Decode(signature);
                Assert.Throws<CryptographicException>(() => changed.CheckSignature(true));
            }
        }

        /// <summary>
        /// Verify (ribbon) on an open PDF signed over its ByteRange: the signature list shows
        /// the signer with a valid signature; the same PDF with a byte of its signed range changed
        /// shows the signature invalid.
        /// </summary>
        [Fact]
        public void VerifyShowsTheSignatureOfAPdfValidAndOfAChangedPdfInvalid()
        {
            using (var certificate = new StoreCertificate("CN=FormatJobsTests verify " + Guid.NewGuid().ToString("N")))
            using (var files = new TempFiles())
            {
                string signedPdf = SignPdf(files.NewPdf(1, "signed.pdf"), certificate);
                byte[] changed = File.ReadAllBytes(signedPdf);
                changed[IndexOf(changed, Encoding.ASCII.GetBytes("/Reason(Verify)")) + 10] = (byte)'2';
                string changedPdf = files.NewFile("changed.pdf", changed);

                string signer = certificate.Subject.Substring(3);
                Assert.Equal(new[] { signer + ": Valid" }, VerifiedSignatures(signedPdf));
                Assert.Equal(new[] { signer + ": Invalid" }, VerifiedSignatures(changedPdf));
            }
        }

        /// <summary>
        /// Opens the PDF in the program, clicks Verify and returns each signature the signature list
        /// shows: "signer: status".
        /// </summary>
        private static string[] VerifiedSignatures(string pdf)
        {
            var messages = new List<string>();
            string[] statuses = null;
            ProgramHost.Run(new[] { pdf }, form =>
            {
                using (var driver = new Ui.DialogDriver(messages))
                {
                    driver.On<SignatureDialog>(dialog =>
                    {
                        var list = Ui.Field<ListView>(dialog, "signaturesListView");
                        statuses = list.Items.Cast<ListViewItem>().Select(item => item.Text + ": " + ((QuameLor.Core.DocumentSignature)item.Tag).Status).ToArray();
                        dialog.Close();
                        return true;
                    });
                    Click(form, "verifyButton");
                    Ui.PumpUntil(() => statuses != null, 60, "the signature list", messages);
                }
            });
            return statuses;
        }

        /// <summary>
        /// The PDF signed by PDFsharp (adbe.pkcs7.detached) with a CMS over its ByteRange made by
        /// BouncyCastle with the certificate's key; returns the signed file.
        /// </summary>
        private static string SignPdf(string pdf, StoreCertificate certificate)
        {
            string signed = Path.ChangeExtension(pdf, ".signed.pdf");
            using (var document = PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify))
            {
                PdfSharp.Pdf.Signatures.DigitalSignatureHandler.ForDocument(document, new CmsSigner(certificate), new PdfSharp.Pdf.Signatures.DigitalSignatureOptions { Reason = "Verify" });
                document.Save(signed);
            }
            return signed;
        }

        private sealed class CmsSigner : PdfSharp.Pdf.Signatures.IDigitalSigner
        {
            private readonly StoreCertificate certificate;

            public CmsSigner(StoreCertificate certificate) => this.certificate = certificate;

            public string CertificateName => certificate.Subject;

            public System.Threading.Tasks.Task<int> GetSignatureSizeAsync() => System.Threading.Tasks.Task.FromResult(8192);

            public System.Threading.Tasks.Task<byte[]> GetSignatureAsync(Stream stream)
            {
                // PDFsharp's ranged stream reads the whole ByteRange in one read of its length.
                var content = new byte[stream.Length];
                stream.Read(content, 0, content.Length);
                var generator = new Org.BouncyCastle.Cms.CmsSignedDataGenerator();
                generator.AddSigner(certificate.PrivateKey, certificate.Certificate, Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha256);
                generator.AddCertificate(certificate.Certificate);
                return System.Threading.Tasks.Task.FromResult(generator.Generate(new Org.BouncyCastle.Cms.CmsProcessableByteArray(content), false).GetEncoded());
            }
        }

        /// <summary>
        /// An XML signature (ds:Signature the root) checked by SignedXml with the certificate.
        /// </summary>
        private static bool CheckXmlSignature(string xml, X509Certificate2 certificate)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml(xml);
            var signature = new SignedXml(document);
            signature.LoadXml(document.DocumentElement);
            return signature.CheckSignature(certificate, true);
        }

        private static byte[] Entry(System.IO.Compression.ZipArchive zip, Func<System.IO.Compression.ZipArchiveEntry, bool> which)
        {
            using (Stream stream = zip.Entries.Single(which).Open())
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        private static void Click(SigningForm form, string button)
        {
            Ui.Field<RibbonItem>(form, button).PerformClick();
        }

        private static int IndexOf(byte[] data, byte[] part)
        {
            for (int i = 0; i + part.Length <= data.Length; i++)
            {
                int j = 0;
                while (j < part.Length && data[i + j] == part[j])
                    j++;
                if (j == part.Length)
                    return i;
            }
            throw new InvalidOperationException("Part not found.");
        }
    }

    /// <summary>
    /// While it lives, answers the program's file dialogs (Mono's open/save dialog windows), one
    /// path each in the given order, as a user types the name and presses Open/Save.
    /// </summary>
    internal sealed class FileDialogAnswers : IDisposable
    {
        private readonly Queue<string> paths;
        private readonly Timer timer = new Timer { Interval = 200 };
        private readonly HashSet<Form> answered = new HashSet<Form>();

        public FileDialogAnswers(params string[] paths)
        {
            this.paths = new Queue<string>(paths);
            timer.Tick += OnTick;
            timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !answered.Contains(f)).ToList())
            {
                if (!(form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form) is FileDialog dialog) || paths.Count == 0)
                    continue;
                answered.Add(form);
                string path = paths.Dequeue();
                form.BeginInvoke(() =>
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = path;
                    typeof(FileDialog).GetMethod("OnClickOpenSaveButton", flags).Invoke(dialog, new object[] { null, EventArgs.Empty });
                });
            }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
