/*
 * Tests that the signing program opens, verifies and shows a local ZFO, and that the data boxes
 * window lists, filters and deletes archived messages. Each ZFO test writes a freshly signed file
 * from Zfo into a temporary folder, starts the program on it through OpenZfo, and checks the
 * Viewer values copied from its viewer dialog. The archive test stores a protected login in the
 * registry, drops two ZFO files into that user's archive folder and drives the window's handlers
 * by name, pumping messages until each asynchronous step is done. Zfo builds its keys,
 * certificates, signature and timestamp on every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using App.Signing;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Xunit;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace Security.Tests
{
    /// <summary>
    /// The data box jobs: a local ZFO (a CMS SignedData around the ISDS message XML) opened in the
    /// signing program, verified and shown in its viewer; the data boxes window's archive.
    /// </summary>
    public class DataBoxJobsTests
    {
        private const string MessageId = "4711";
        private const string Sender = "DataBoxJobsTests Office";
        private const string Subject = "Invoice 2026-12";
        private const string TsaName = "CN=DataBoxJobsTests TSA";

        /// <summary>
        /// The program started with a ZFO verifies its signature and shows the message's
        /// envelope, its file and the timestamp authority that sealed it.
        /// </summary>
        [Fact]
        public void OpenLocalZfo_ShowsVerifiedMessage()
        {
            // A unique folder per run keeps parallel tests apart, and the finally block removes it
            // with its contents even when an assertion fails.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DataBoxJobsTests_" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                string zfo = Path.Combine(folder, "message.zfo");
                File.WriteAllBytes(zfo, Zfo(false));
                // OpenZfo runs the whole program on the file and returns what its viewer showed
                // once it has been read and closed.
                Viewer shown = OpenZfo(zfo);

                // Envelope holds the text of every cell of every row, so Contains passes wherever
                // the value appears.
                Assert.Contains(MessageId, shown.Envelope);
                Assert.Contains(Sender, shown.Envelope);
                Assert.Contains(Subject, shown.Envelope);
                Assert.Equal(new[] { "note.txt" }, shown.Files);
                // The label shows the timestamp authority's name without its "CN=" prefix.
                Assert.Equal("DataBoxJobsTests TSA", shown.Signature);
                // Dark red is the colour the changed-content test expects for a signature that is
                // not valid.
                Assert.NotEqual(Color.DarkRed, shown.SignatureColor);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Error path: a ZFO whose content was changed after signing is still shown, with its
        /// signature marked not valid.
        /// </summary>
        [Fact]
        public void OpenLocalZfo_ChangedContent_MarksSignatureNotValid()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DataBoxJobsTests_" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                string zfo = Path.Combine(folder, "changed.zfo");
                File.WriteAllBytes(zfo, Zfo(true));
                Viewer shown = OpenZfo(zfo);

                // Zfo(true) turns the last letter of Sender into 'a', so "Office" becomes
                // "Offica"; the changed content is still read and shown.
                Assert.Contains(Sender.Replace("Office", "Offica"), shown.Envelope);
                Assert.Equal(Color.DarkRed, shown.SignatureColor);
                // With the signature not valid, the label no longer names the timestamp authority.
                Assert.NotEqual("DataBoxJobsTests TSA", shown.Signature);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The data boxes window, opened by its ribbon button with a stored data box login,
        /// lists the messages saved in the box's archive folder, narrows the list by the filter
        /// dialog's text and deletes the checked message's file. (The received and sent lists, the
        /// download, forward and report need the data box service, whose address is a hidden
        /// string: see the report.)
        /// </summary>
        [Fact]
        public void DataBoxArchive_ListsFiltersAndDeletesSavedMessages()
        {
            var messages = new List<string>();
            // Stays null if the callback fails before creating the folder, which the cleanup after
            // Run checks for.
            string archive = null;
            using (var registry = new LoginAgentHost.RegistryValues())
            {
                ProgramHost.Run(new string[0], form =>
                {
                    // The login as the program stores it: box, user name and password, protected for the user.
                    registry.Set(@"HKEY_CURRENT_USER\Software\Dalvavia\Long-Term Docs Signer", "ISDS_Login",
                        QuameLor.Core.Util.Protect("DataBoxJobsTests box\ndatabox_user\nsecret", QuameLor.Core.Constants.REG_ENT_ISDS_LOGINS, System.Security.Cryptography.DataProtectionScope.CurrentUser));
                    // The folder is named after the user name stored in the login above, and it
                    // lies under the program's home folder rather than the temporary folder.
                    archive = Directory.CreateDirectory(Path.Combine(QuameLor.Core.Util.GetHomeFolder("ISDS"), "databox_user")).FullName;
                    // Both files hold a valid ZFO and differ only in name; the part before "-@-"
                    // is what the list shows as an item's text, as the filter check below expects.
                    File.WriteAllBytes(Path.Combine(archive, "111-@-Invoice.zfo"), Zfo(false));
                    File.WriteAllBytes(Path.Combine(archive, "222-@-Reminder.zfo"), Zfo(false));

                    using (var driver = new Ui.DialogDriver(messages) { AcceptMessages = true })
                    {
                        // Calls the non-public handler the ribbon button is wired to, as a click
                        // would.
                        Ui.Invoke(form, "OnDataBoxClick", null, EventArgs.Empty);
                        MessageListForm boxes = Application.OpenForms.OfType<MessageListForm>().Single();
                        // The received list is asked for first; its answer (a message) ends that wait.
                        Ui.PumpUntil(() => messages.Count > 0, 30, "the received list's answer", messages);
                        ListView list = Ui.Field<ListView>(boxes, "ArchiveListView");
                        Ui.Field<TabControl>(boxes, "MessageTabs").SelectedTab = Ui.Field<TabPage>(boxes, "ArchiveTab");
                        // The archive list fills only after its tab is selected, so the wait has
                        // to follow the switch.
                        Ui.PumpUntil(() => list.Items.Count == 2, 30, "the archive list", messages);

                        // The answer is registered before the click that opens the filter dialog;
                        // "222" matches only the second file.
                        driver.On<FilterDialog>(dialog =>
                        {
                            Ui.Field<TextBox>(dialog, "_searchStringTextBox").Text = "222";
                            Ui.Field<Button>(dialog, "_btnOK").PerformClick();
                            return true;
                        });
                        Ui.Invoke(boxes, "FilterButton_Click", null, EventArgs.Empty);
                        Assert.Equal(new[] { "222" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

                        list.Items[0].Checked = true;
                        // Deletion acts on the checked items, and the file may disappear only
                        // later, so the test waits for it and then checks that the other file was
                        // left alone.
                        Ui.Invoke(boxes, "DeleteButton_Click", null, EventArgs.Empty);
                        Ui.PumpUntil(() => !File.Exists(Path.Combine(archive, "222-@-Reminder.zfo")), 30, "the deletion", messages);
                        Assert.True(File.Exists(Path.Combine(archive, "111-@-Invoice.zfo")));
                    }
                }, 90);
            }
            // The archive folder is outside the temporary folder, so it is removed here, after the
            // registry values have been restored.
            if (archive != null && Directory.Exists(archive))
                Directory.Delete(archive, true);
        }

        /// <summary>
        /// Values copied out of the viewer dialog before it is closed, so that the test can check
        /// them after the program has ended.
        /// </summary>
        private sealed class Viewer
        {
            /// <summary>
            /// The texts of all subitems, row after row, flattened into one list.
            /// </summary>
            public List<string> Envelope;
            public List<string> Files;
            public string Signature;
            public Color SignatureColor;
        }

        /// <summary>
        /// Starts the program with the ZFO and reads its viewer (PageRangeDialog), then closes it.
        /// </summary>
        private static Viewer OpenZfo(string zfo)
        {
            Viewer shown = null;
            var messages = new List<string>();
            ProgramHost.Run(new[] { zfo }, form =>
            {
                using (var driver = new Ui.DialogDriver(messages))
                {
                    // For a ZFO, the program's viewer is a PageRangeDialog; its controls are read
                    // by field name.
                    driver.On<PageRangeDialog>(dialog =>
                    {
                        shown = new Viewer
                        {
                            Envelope = Ui.Field<ListView>(dialog, "envelopeListView").Items.Cast<ListViewItem>().SelectMany(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)).ToList(),
                            Files = Ui.Field<ListView>(dialog, "attachmentsListView").Items.Cast<ListViewItem>().Select(i => i.Text).ToList(),
                            Signature = Ui.Field<Label>(dialog, "signatureLabel").Text,
                            SignatureColor = Ui.Field<Label>(dialog, "signatureLabel").ForeColor
                        };
                        // Closed once read, so that the program does not stay on the dialog after
                        // the wait below ends.
                        dialog.Close();
                        return true;
                    });
                    Ui.PumpUntil(() => shown != null, 40, "the ZFO viewer", messages);
                }
            }, 60);
            return shown;
        }

        /// <summary>
        /// A ZFO as the data box service seals it: the message XML signed (CMS SignedData with the
        /// content inside), a timestamp token on the signature. changed: one letter of the content
        /// changed after signing.
        /// </summary>
        private static byte[] Zfo(bool changed)
        {
            // Sender occurs only here, not in either certificate name, so the byte search for the
            // changed variant lands inside the signed content.
            string xml = "<q:MessageDownloadResponse xmlns:q=\"http://isds.czechpoint.cz/v20/message\" xmlns:p=\"http://isds.czechpoint.cz/v20\">"
                + "<q:dmReturnedMessage><p:dmDm>"
                + "<p:dmID>" + MessageId + "</p:dmID><p:dmSender>" + Sender + "</p:dmSender><p:dmSenderAddress>Main street 1</p:dmSenderAddress>"
                + "<p:dmRecipient>DataBoxJobsTests Recipient</p:dmRecipient><p:dmAnnotation>" + Subject + "</p:dmAnnotation>"
                + "<p:dmFiles><p:dmFile dmMimeType=\"text/plain\" dmFileMetaType=\"main\" dmFileDescr=\"note.txt\"><p:dmEncodedContent>"
                + Convert.ToBase64String(Encoding.UTF8.GetBytes("the note")) + "</p:dmEncodedContent></p:dmFile></p:dmFiles>"
                + "</p:dmDm><q:dmDeliveryTime>2026-12-01T10:00:00</q:dmDeliveryTime></q:dmReturnedMessage></q:MessageDownloadResponse>";
            var random = new SecureRandom();
            AsymmetricCipherKeyPair signerKey = Key(random);
            // Each call makes new RSA keys and self-signed certificates, one for the signer and
            // one for the timestamp authority.
            BcCertificate signer = Certificate("CN=DataBoxJobsTests ISDS", signerKey, random, null);
            AsymmetricCipherKeyPair tsaKey = Key(random);
            // The timestamp authority's certificate carries a critical extended key usage for
            // timestamping.
            BcCertificate tsa = Certificate(TsaName, tsaKey, random, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));

            var generator = new CmsSignedDataGenerator();
            generator.AddSignerInfoGenerator(new SignerInfoGeneratorBuilder().Build(new Asn1SignatureFactory("SHA256WithRSA", signerKey.Private, random), signer));
            generator.AddCertificate(signer);
            // The true argument encapsulates the XML inside the SignedData, so the ZFO carries its
            // own content.
            CmsSignedData signed = generator.Generate(new CmsProcessableByteArray(Encoding.UTF8.GetBytes(xml)), true);

            // Only one signer info generator was added, so there is exactly one signer.
            SignerInformation signerInfo = signed.GetSignerInfos().GetSigners().Single();
            var tokens = new TimeStampTokenGenerator(tsaKey.Private, tsa, TspAlgorithms.Sha256, "1.2.3.4");
            tokens.SetCertificates(CollectionUtilities.CreateStore(new[] { tsa }));
            var requests = new TimeStampRequestGenerator();
            requests.SetCertReq(true);
            // The request covers the SHA-256 digest of the signature value, which is what a
            // signature timestamp token seals; SetCertReq puts the authority's certificate into
            // the token.
            TimeStampRequest request = requests.Generate(TspAlgorithms.Sha256, DigestUtilities.CalculateDigest("SHA256", signerInfo.GetSignature()));
            // The serial number is 1 and the time is now.
            TimeStampToken token = tokens.Generate(request, BigInteger.One, DateTime.UtcNow);
            var attribute = new Org.BouncyCastle.Asn1.Cms.Attribute(PkcsObjectIdentifiers.IdAASignatureTimeStampToken, new DerSet(Asn1Object.FromByteArray(token.GetEncoded())));
            // Unsigned attributes are outside the signed data, so adding the token leaves the
            // signature valid; ReplaceSigners then rebuilds the SignedData with the changed
            // signer.
            signerInfo = SignerInformation.ReplaceUnsignedAttributes(signerInfo, new Org.BouncyCastle.Asn1.Cms.AttributeTable(new Asn1EncodableVector(attribute)));
            byte[] zfo = CmsSignedData.ReplaceSigners(signed, new SignerInformationStore(signerInfo)).GetEncoded("DER");
            if (changed)
            {
                // The same length, so the structure stays readable.
                byte[] original = Encoding.UTF8.GetBytes(Sender);
                int at = IndexOf(zfo, original);
                // Swapping one byte keeps every DER length the same, so the file still parses, but
                // the content's digest no longer matches the one that was signed.
                zfo[at + original.Length - 1] = (byte)'a';
            }
            return zfo;
        }

        /// <summary>
        /// Returns the first offset where part occurs in data, comparing byte by byte at each
        /// offset, and throws if part is not found.
        /// </summary>
        private static int IndexOf(byte[] data, byte[] part)
        {
            for (int i = 0; i + part.Length <= data.Length; i++)
            {
                if (data.Skip(i).Take(part.Length).SequenceEqual(part))
                    return i;
            }
            throw new ArgumentException("not found");
        }

        private static AsymmetricCipherKeyPair Key(SecureRandom random)
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 2048));
            return keys.GenerateKeyPair();
        }

        private static BcCertificate Certificate(string subject, AsymmetricCipherKeyPair key, SecureRandom random, ExtendedKeyUsage usage)
        {
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            // A random 64-bit value plus one, so the serial number is never zero.
            generator.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            // Issuer and subject are the same name and the certificate is signed with its own key,
            // which makes it self-signed.
            generator.SetIssuerDN(new X509Name(subject));
            generator.SetSubjectDN(new X509Name(subject));
            // Backdated by a day, so the certificate is already valid when it signs a moment
            // later.
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(key.Public);
            if (usage != null)
                generator.AddExtension(X509Extensions.ExtendedKeyUsage, true, usage);
            return generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", key.Private, random));
        }
    }
}
