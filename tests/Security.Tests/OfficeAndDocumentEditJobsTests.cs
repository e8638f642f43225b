using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using App.Signing;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Signatures;
using Xunit;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace Security.Tests
{
    /// <summary>
    /// Document jobs of the signing program run from its start (ProgramHost), the commands called
    /// as their ribbon items (or the command line) start them and the program's dialogs answered
    /// as a user answers them: sign an Office document in its preview, add an image, remove
    /// signatures.
    /// </summary>
    public class OfficeAndDocumentEditJobsTests : IDisposable
    {
        private const string RelationshipsNs = "http://schemas.openxmlformats.org/package/2006/relationships";
        private const string OriginType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
        private const string SignatureType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";

        public void Dispose()
        {
            QuameLor.Core.Common.UserData = null;
        }

        /// <summary>
        /// The user logged in to an account (what the login sets): signing asks for one.
        /// </summary>
        private static void LogIn()
        {
            QuameLor.Core.Common.UserData = new QuameLor.Core.CurrentUserData("signing-user", "signing-password", "http://127.0.0.1:9/ws/ltd.asmx");
        }

        /// <summary>
        /// The program started to sign a .docx (/signoffice file target) shows the document's
        /// preview; its Yes button asks for the certificate (CertDlg, the test certificate chosen)
        /// and the signed copy is written to the target: it carries an OPC package signature that
        /// verifies (SignedXml, the chosen certificate) and whose manifest digests match the parts.
        /// </summary>
        [Fact]
        public void SignOfficeCommandSignsTheDocxFromItsPreviewWithTheChosenCertificate()
        {
            using (var files = new TempFiles())
            using (var certificate = new StoreCertificate("CN=Office preview " + Guid.NewGuid().ToString("N")))
            {
                string docx = files.NewFile("contract.docx", Docx("Contract " + Guid.NewGuid()));
                string target = Path.Combine(files.Folder, "contract-signed.docx");
                var messages = new List<string>();
                ProgramHost.Run(new[] { "/signoffice", docx, target }, form =>
                {
                    OfficePreviewForm preview = Application.OpenForms.OfType<OfficePreviewForm>().Single();
                    LogIn();
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject));
                        Ui.Field<Button>(preview, "_buttonYes").PerformClick();
                        Ui.PumpUntil(() => File.Exists(target) && messages.Any(m => m.Contains("Message_Document_Signed")), 120, "the signed document", messages);
                    }
                }, 300);

                byte[] original = File.ReadAllBytes(docx);
                byte[] signed = File.ReadAllBytes(target);
                X509Certificate2 signer = VerifyPackageSignature(signed, out List<string> parts);
                Assert.Equal(new X509Certificate2(certificate.Certificate.GetEncoded()).Thumbprint, signer.Thumbprint);
                Assert.Contains("/word/document.xml", parts);
                Assert.Equal(Part(original, "word/document.xml"), Part(signed, "word/document.xml"));
            }
        }

        /// <summary>
        /// Office preview rules: the preview signs only for a user whose licence holds (without a login, Yes
        /// shows the licence message and no certificate is asked for); a certificate choice
        /// cancelled writes no signed copy; a legacy binary document (.doc) is previewed with Yes
        /// disabled and the warning shown.
        /// </summary>
        [Fact]
        public void OfficePreviewSignsOnlyWithALicenceAChosenCertificateAndAnOpenXmlDocument()
        {
            using (var files = new TempFiles())
            {
                string docx = files.NewFile("offer.docx", Docx("Offer"));
                string target = Path.Combine(files.Folder, "offer-signed.docx");
                var messages = new List<string>();
                int certificateDialogs = 0;
                ProgramHost.Run(new[] { "/signoffice", docx, target }, form =>
                {
                    OfficePreviewForm preview = Application.OpenForms.OfType<OfficePreviewForm>().Single();
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<QuameLor.Core.CertDlg>(dialog =>
                        {
                            certificateDialogs++;
                            dialog.DialogResult = DialogResult.Cancel;
                            return true;
                        });
                        QuameLor.Core.Common.UserData = null;
                        Ui.Field<Button>(preview, "_buttonYes").PerformClick();
                        Ui.PumpUntil(() => messages.Count > 0, 30, "the licence message", messages);
                        Assert.Equal(0, certificateDialogs);
                        Assert.Contains("NoSubs_Msg_Expired", messages.Single());

                        LogIn();
                        Ui.Field<Button>(preview, "_buttonYes").PerformClick();
                        Ui.PumpUntil(() => certificateDialogs == 1 && !Application.OpenForms.OfType<QuameLor.Core.CertDlg>().Any(f => f.Visible), 60, "the certificate dialog to be cancelled", messages);
                    }
                    Assert.True(preview.Visible);
                }, 300);
                Assert.False(File.Exists(target));
                Assert.Single(messages);

                string doc = files.NewFile("old.doc", new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });
                ProgramHost.Run(new[] { "/signoffice", doc }, form =>
                {
                    OfficePreviewForm preview = Application.OpenForms.OfType<OfficePreviewForm>().Single();
                    Assert.False(Ui.Field<Button>(preview, "_buttonYes").Enabled);
                    Assert.True(Ui.Field<FlowLayoutPanel>(preview, "_flowLayoutPanelWarning").Visible);
                    Assert.Equal("Error_InputDocument_LegacyOffice", Ui.Field<Label>(preview, "_labelWarning").Text);
                });
            }
        }

        /// <summary>
        /// Add image: after the command, the area dragged in the viewer gets the image picked
        /// in the open dialog; the page of the document as the program would save it draws an
        /// image XObject.
        /// </summary>
        [Fact]
        public void AddImagePlacesThePickedImageIntoTheDraggedArea()
        {
            using (var files = new TempFiles())
            {
                string pdf = files.NewPdf(1);
                string png = Path.Combine(files.Folder, "stamp.png");
                using (var bitmap = new Bitmap(40, 20))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                        g.Clear(Color.Red);
                    bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                }
                byte[] edited = null;
                var messages = new List<string>();
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.OnFileDialog(png);
                        ((RibbonItem)Ui.Field<object>(form, "insertImageButton")).PerformClick();
                        Drag(Viewer(), new Point(60, 60), new Point(220, 140));
                        Ui.PumpUntil(() => SigningForm.CurrentDocument.ContainsUnsavedModification(typeof(QuameLor.Core.DocumentModifications.ImageAnnotationModification)) && !Busy(), 60, "the image to be placed", messages);
                    }
                    edited = (byte[])Ui.Invoke(form, "GetDocumentData", SigningForm.CurrentDocument, null);
                }, 300);

                using (PdfDocument result = PdfReader.Open(new MemoryStream(edited), PdfDocumentOpenMode.Import))
                {
                    PdfDictionary xObjects = result.Pages[0].Elements.GetDictionary("/Resources")?.Elements.GetDictionary("/XObject");
                    Assert.True(xObjects != null, "The page has no XObjects");
                    Assert.Contains(xObjects.Elements.Values, item => ((PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)item).Value).Elements.GetName("/Subtype") == "/Image");
                    string content = string.Concat(Enumerable.Range(0, result.Pages[0].Contents.Elements.Count).Select(i => Encoding.ASCII.GetString(result.Pages[0].Contents.Elements.GetDictionary(i).Stream.UnfilteredValue)));
                    Assert.Contains(" Do", content);
                }
            }
        }

        /// <summary>
        /// Remove signatures: on a PDF signed (PAdES, by the test) the page tool that removes
        /// the old signatures and the pages picked (its dialog, page 2 of 2): the document as the
        /// program would save it keeps page 1 and no signature (no signature value, no signature
        /// field).
        /// </summary>
        [Fact]
        public void RemoveSignaturesLeavesNoSignatureInTheDocument()
        {
            using (var files = new TempFiles())
            {
                string pdf = SignedPdf(files.NewPdf(2, "signed.pdf"));
                Assert.Single(Pdf.VerifySignatures(File.ReadAllBytes(pdf)));
                byte[] edited = null;
                var messages = new List<string>();
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<RemovePagesDialog>(dialog =>
                        {
                            Ui.Field<RadioButton>(dialog, "m_radio_custom_pages").Checked = true;
                            Ui.Field<NumericUpDown>(dialog, "m_numeric_start").Value = 2;
                            Ui.Field<NumericUpDown>(dialog, "m_numeric_end").Value = 2;
                            Ui.Field<Button>(dialog, "m_btn_ok").PerformClick();
                            return true;
                        });
                        ((RibbonItem)Ui.Field<object>(form, "deletePageButton")).PerformClick();
                    }
                    edited = (byte[])Ui.Invoke(form, "GetDocumentData", SigningForm.CurrentDocument, null);
                }, 300);

                Assert.Contains(messages, m => m.Contains("Message_Remove_OK"));
                string text = Encoding.GetEncoding("ISO-8859-1").GetString(edited);
                Assert.DoesNotContain("/ByteRange", text);
                Assert.DoesNotContain("/adbe.pkcs7", text);
                using (PdfDocument result = PdfReader.Open(new MemoryStream(edited), PdfDocumentOpenMode.Import))
                {
                    Assert.Equal(1, result.PageCount);
                    PdfArray fields = result.Internals.Catalog.Elements.GetDictionary("/AcroForm")?.Elements.GetArray("/Fields");
                    Assert.True(fields == null || fields.Elements.All(f => ((PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)f).Value).Elements.GetName("/FT") != "/Sig"));
                }
            }
        }

        /// <summary>
        /// Removal rule: a reversed page range in the removal dialog is refused with an error, the
        /// dialog stays open for another range, and cancelling it keeps every page.
        /// </summary>
        [Fact]
        public void RemoveDialogRefusesAReversedRangeAndKeepsThePages()
        {
            using (var files = new TempFiles())
            {
                string pdf = files.NewPdf(3);
                var messages = new List<string>();
                bool stayedOpen = false;
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the document to open");
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<RemovePagesDialog>(dialog =>
                        {
                            Ui.Field<RadioButton>(dialog, "m_radio_custom_pages").Checked = true;
                            Ui.Field<NumericUpDown>(dialog, "m_numeric_start").Value = 3;
                            Ui.Field<NumericUpDown>(dialog, "m_numeric_end").Value = 2;
                            Ui.Field<Button>(dialog, "m_btn_ok").PerformClick();
                            stayedOpen = dialog.Visible && messages.Count == 1;
                            dialog.DialogResult = DialogResult.Cancel;
                            return true;
                        });
                        ((RibbonItem)Ui.Field<object>(form, "deletePageButton")).PerformClick();
                    }
                    Assert.Equal(3, SigningForm.CurrentDocument.GetPageCount());
                }, 120);

                Assert.True(stayedOpen, "The dialog closed on a reversed range");
                Assert.Contains("Error_Remove_BadInterval", messages.Single());
            }
        }

        // ---- inputs ----

        /// <summary>
        /// A minimal WordprocessingML package: content types, the package relationship to the
        /// main part, and the main part with one paragraph.
        /// </summary>
        private static byte[] Docx(string text)
        {
            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>",
                ["_rels/.rels"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"" + RelationshipsNs + "\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>",
                ["word/document.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>" + System.Security.SecurityElement.Escape(text) + "</w:t></w:r></w:p></w:body></w:document>",
            };
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (var part in parts)
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry(part.Key).Open(), new UTF8Encoding(false)))
                            writer.Write(part.Value);
                    }
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The PDF signed in place with PDFsharp (detached CMS over the ByteRange, made by
        /// BouncyCastle with a key and certificate of the test's own).
        /// </summary>
        private static string SignedPdf(string path)
        {
            var random = new SecureRandom();
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            generator.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            generator.SetIssuerDN(new X509Name("CN=Signature removal"));
            generator.SetSubjectDN(new X509Name("CN=Signature removal"));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            BcCertificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private, random));

            byte[] signed;
            using (PdfDocument document = PdfReader.Open(path, PdfDocumentOpenMode.Modify))
            using (var output = new MemoryStream())
            {
                DigitalSignatureHandler.ForDocument(document, new CmsSigner(certificate, pair.Private), new DigitalSignatureOptions { Reason = "Approved", Location = "Test" });
                document.Save(output);
                signed = output.ToArray();
            }
            File.WriteAllBytes(path, signed);
            return path;
        }

        /// <summary>
        /// PDFsharp's signer: the detached CMS (SHA-256, RSA) of the signed byte ranges.
        /// </summary>
        private sealed class CmsSigner : IDigitalSigner
        {
            private readonly BcCertificate certificate;
            private readonly AsymmetricKeyParameter key;

            public CmsSigner(BcCertificate certificate, AsymmetricKeyParameter key)
            {
                this.certificate = certificate;
                this.key = key;
            }

            public string CertificateName => certificate.SubjectDN.ToString();

            public Task<int> GetSignatureSizeAsync() => Task.FromResult(Cms(new byte[0]).Length + 256);

            public Task<byte[]> GetSignatureAsync(Stream stream)
            {
                // Read by hand from its start: PDFsharp's range stream throws on CanSeek.
                stream.Position = 0;
                var content = new MemoryStream();
                var buffer = new byte[81920];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    content.Write(buffer, 0, read);
                return Task.FromResult(Cms(content.ToArray()));
            }

            private byte[] Cms(byte[] content)
            {
                var generator = new CmsSignedDataGenerator();
                generator.AddSignerInfoGenerator(new SignerInfoGeneratorBuilder().Build(new Asn1SignatureFactory("SHA256WithRSA", key), certificate));
                generator.AddCertificate(certificate);
                return generator.Generate(new CmsProcessableByteArray(content), false).GetEncoded("DER");
            }
        }

        // ---- reading the results ----

        private static byte[] Part(byte[] package, string name)
        {
            using (var zip = new ZipArchive(new MemoryStream(package), ZipArchiveMode.Read))
            {
                ZipArchiveEntry entry = zip.GetEntry(name);
                if (entry == null)
                    return null;
                using (Stream stream = entry.Open())
                using (var copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    return copy.ToArray();
                }
            }
        }

        private static XmlDocument Xml(byte[] data)
        {
            var document = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            document.Load(new MemoryStream(data));
            return document;
        }

        /// <summary>
        /// Finds the package's signature as a verifier does (the package's origin relationship,
        /// the origin's signature relationship), checks its XML signature with the certificate it
        /// carries and every manifest reference's digest against the part it names (a
        /// relationship part through the OPC relationship transform). Returns the signer's
        /// certificate and the parts the manifest covers.
        /// </summary>
        private static X509Certificate2 VerifyPackageSignature(byte[] package, out List<string> parts)
        {
            string origin = Target(Xml(Part(package, "_rels/.rels")), OriginType, "");
            Assert.True(origin != null, "The package has no digital signature origin");
            string originRels = Path.GetDirectoryName(origin).Replace('\\', '/');
            originRels = (originRels.Length > 0 ? originRels + "/" : "") + "_rels/" + Path.GetFileName(origin) + ".rels";
            string signaturePart = Target(Xml(Part(package, originRels)), SignatureType, Path.GetDirectoryName(origin).Replace('\\', '/'));
            Assert.True(signaturePart != null, "The signature origin names no signature");

            XmlDocument signature = Xml(Part(package, signaturePart));
            var signedXml = new SignedXml(signature);
            signedXml.LoadXml((XmlElement)signature.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
            X509Certificate2 certificate = signedXml.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<X509Certificate2>()).First();
            Assert.True(signedXml.CheckSignature(certificate, true), "The package signature does not verify");

            parts = new List<string>();
            var ns = new XmlNamespaceManager(signature.NameTable);
            ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
            foreach (XmlElement reference in signature.SelectNodes("//ds:Manifest/ds:Reference", ns))
            {
                string uri = reference.GetAttribute("URI");
                string partName = uri.Split('?')[0];
                parts.Add(partName);
                byte[] data = Part(package, partName.TrimStart('/'));
                Assert.True(data != null, "The manifest names a missing part " + partName);
                XmlElement relationshipTransform = (XmlElement)reference.SelectSingleNode("ds:Transforms/ds:Transform[@Algorithm='http://schemas.openxmlformats.org/package/2006/RelationshipTransform']", ns);
                if (relationshipTransform != null)
                    data = RelationshipTransform(data, relationshipTransform.ChildNodes.OfType<XmlElement>().Select(r => r.GetAttribute("SourceId")).ToList());
                string algorithm = ((XmlElement)reference.SelectSingleNode("ds:DigestMethod", ns)).GetAttribute("Algorithm");
                Assert.Equal("http://www.w3.org/2001/04/xmlenc#sha256", algorithm);
                using (var sha256 = SHA256.Create())
                    Assert.Equal(reference.SelectSingleNode("ds:DigestValue", ns).InnerText, Convert.ToBase64String(sha256.ComputeHash(data)));
            }
            return certificate;
        }

        /// <summary>
        /// The part a relationship of that type points to (its target resolved against the
        /// folder of the part the relationships belong to).
        /// </summary>
        private static string Target(XmlDocument relationships, string type, string folder)
        {
            XmlElement relationship = relationships.GetElementsByTagName("Relationship", RelationshipsNs).OfType<XmlElement>().FirstOrDefault(r => r.GetAttribute("Type") == type);
            if (relationship == null)
                return null;
            string target = relationship.GetAttribute("Target");
            return target.StartsWith("/") ? target.Substring(1) : (folder.Length > 0 ? folder + "/" : "") + target;
        }

        /// <summary>
        /// ECMA-376 part 2's relationship transform: the relationships of the given ids, sorted by
        /// id, TargetMode written out, canonicalized (C14N without comments).
        /// </summary>
        private static byte[] RelationshipTransform(byte[] rels, List<string> ids)
        {
            var result = new XmlDocument();
            XmlElement root = result.CreateElement("Relationships", RelationshipsNs);
            result.AppendChild(root);
            foreach (XmlElement source in Xml(rels).GetElementsByTagName("Relationship", RelationshipsNs).OfType<XmlElement>().Where(r => ids.Contains(r.GetAttribute("Id"))).OrderBy(r => r.GetAttribute("Id"), StringComparer.Ordinal))
            {
                XmlElement copy = result.CreateElement("Relationship", RelationshipsNs);
                foreach (string attribute in new[] { "Id", "Target", "TargetMode", "Type" })
                    if (source.HasAttribute(attribute))
                        copy.SetAttribute(attribute, source.GetAttribute(attribute));
                if (!copy.HasAttribute("TargetMode"))
                    copy.SetAttribute("TargetMode", "Internal");
                root.AppendChild(copy);
            }
            var c14n = new XmlDsigC14NTransform();
            c14n.LoadInput(result);
            using (var output = (Stream)c14n.GetOutput(typeof(Stream)))
            using (var copy = new MemoryStream())
            {
                output.CopyTo(copy);
                return copy.ToArray();
            }
        }

        // ---- driving the program ----

        /// <summary>
        /// A left-button drag in the control from one point to another.
        /// </summary>
        private static void Drag(Control control, Point from, Point to)
        {
            Ui.Invoke(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Ui.Invoke(control, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            Ui.Invoke(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        /// <summary>
        /// The window's document viewer (its static ActiveAreaTool).
        /// </summary>
        private static Control Viewer()
        {
            return (Control)typeof(SigningForm).GetField("ActiveAreaTool", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(null);
        }

        /// <summary>
        /// True while the window shows its wait screen (a worker is running).
        /// </summary>
        private static bool Busy()
        {
            return Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.GetType().Name == "WaitDlg");
        }
    }
}
