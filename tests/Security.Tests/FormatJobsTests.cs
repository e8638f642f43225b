using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using App.Signing;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Signing and verifying files in the signing program (jobs J5, J6, J7, J11, J29, J30): the
    /// program is started through its Main, the ribbon buttons are clicked and its dialogs are
    /// answered as a user answers them.
    /// </summary>
    public class FormatJobsTests
    {
        /// <summary>
        /// J5: CAdES of a chosen file: the saved .p7s holds the file and a signature of the test
        /// certificate that verifies; a changed byte of the content makes it fail.
        /// </summary>
        [Fact]
        public void CadesOfAFileSavesACmsThatVerifies()
        {
            using (var certificate = new TestCertificate("J5 CAdES Signer"))
            using (var folder = new TempFolder())
            {
                string input = folder.Write("contract.txt", "J5 content " + Guid.NewGuid());
                string output = Path.Combine(folder.Path, "contract_signed.p7s");
                var dialogs = new Dialogs()
                    .OnFileDialog(input)
                    .OnCertificateDialog(certificate.Certificate)
                    .OnFileDialog(output);
                ProgramHost.Run(new string[0], form =>
                {
                    dialogs.Run(() => Click(form, "highlightButton"), () => dialogs.Shown.Any(s => s.Contains("Message_CAdES_Saved")));
                });

                var cms = new SignedCms();
                cms.Decode(File.ReadAllBytes(output));
                cms.CheckSignature(true);
                Assert.Equal(File.ReadAllBytes(input), cms.ContentInfo.Content);
                Assert.Equal(certificate.Certificate.Thumbprint, cms.SignerInfos[0].Certificate.Thumbprint);

                byte[] tampered = File.ReadAllBytes(output);
                int at = IndexOf(tampered, File.ReadAllBytes(input));
                tampered[at] ^= 1;
                var changed = new SignedCms();
                changed.Decode(tampered);
                Assert.Throws<CryptographicException>(() => changed.CheckSignature(true));
            }
        }

        private static void Click(SigningForm form, string buttonField)
        {
            var button = (RibbonItem)typeof(SigningForm).GetField(buttonField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            button.PerformClick();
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
    /// Answers the program's modal dialogs in order (file dialogs, certificate dialog), and
    /// message boxes with their default button, recording each shown text ("type: title | text").
    /// </summary>
    internal sealed class Dialogs
    {
        private readonly Queue<Func<Form, bool>> steps = new Queue<Func<Form, bool>>();
        private readonly HashSet<Form> handled = new HashSet<Form>();

        public List<string> Shown { get; } = new List<string>();

        /// <summary>
        /// The next file dialog (open or save) is answered with path.
        /// </summary>
        public Dialogs OnFileDialog(string path)
        {
            steps.Enqueue(form =>
            {
                if (form.GetType().FullName != "System.Windows.Forms.CommonDialog+DialogForm")
                    return false;
                object dialog = Field(form, "owner");
                if (!(dialog is FileDialog))
                    return false;
                ((ComboBox)Field(dialog, "fileNameComboBox")).Text = path;
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
                return true;
            });
            return this;
        }

        /// <summary>
        /// The next certificate dialog: the certificate is selected in its list and OK is clicked.
        /// </summary>
        public Dialogs OnCertificateDialog(X509Certificate2 certificate)
        {
            steps.Enqueue(form =>
            {
                if (!(form is QuameLor.Core.CertDlg))
                    return false;
                var list = (ListView)form.Controls.Find("certListView", true).Single();
                ListViewItem item = list.Items.Cast<ListViewItem>().FirstOrDefault(i => (i.Tag as SBX509.TElX509Certificate)?.CertificateBinary?.SequenceEqual(certificate.RawData) == true);
                if (item == null)
                    return false;
                item.Selected = true;
                ((Button)form.Controls.Find("okBtn", true).Single()).PerformClick();
                return true;
            });
            return this;
        }

        /// <summary>
        /// Runs action (a click), then pumps the UI thread until done() holds, answering dialogs
        /// meanwhile (also those the action itself shows).
        /// </summary>
        public void Run(Action action, Func<bool> done, int timeoutSeconds = 30)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) => Answer();
                timer.Start();
                action();
                while (!done())
                {
                    if (DateTime.UtcNow > deadline)
                        throw new TimeoutException("Not done; shown: " + string.Join(Environment.NewLine, Shown) + Environment.NewLine + "open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name)));
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
            }
        }

        private void Answer()
        {
            Console.Error.WriteLine("TRACE open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().FullName + "[" + f.Visible + "," + f.Modal + "] " + f.Text)));
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !handled.Contains(f)).ToList())
            {
                if (steps.Count > 0 && steps.Peek()(form))
                {
                    steps.Dequeue();
                    handled.Add(form);
                    Shown.Add(form.GetType().Name + ": " + form.Text);
                }
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    handled.Add(form);
                    Shown.Add("MessageBox: " + form.Text + " | " + Field(form, "msgbox_text"));
                    form.DialogResult = ((Button)form.AcceptButton)?.DialogResult ?? DialogResult.OK;
                }
                else if (form is QuameLor.Core.DetailedMessageDlg)
                {
                    handled.Add(form);
                    Shown.Add("DetailedMessage: " + form.Text + " | " + form.Controls.Find("messageLbl", true).Single().Text + " | " + form.Controls.Find("detailsTxt", true).Single().Text);
                    form.DialogResult = DialogResult.OK;
                }
            }
        }

        private static object Field(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }

    /// <summary>
    /// A self-signed RSA certificate with its private key (BouncyCastle), in the current user's
    /// MY store for the test: Mono's store keeps the key in the key container named by the hex of
    /// the certificate's hash (its to-be-signed part, SHA-256 here). Removed with its key on Dispose.
    /// </summary>
    internal sealed class TestCertificate : IDisposable
    {
        public X509Certificate2 Certificate { get; }

        private readonly CspParameters container;

        public TestCertificate(string commonName)
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(new SecureRandom(), 2048));
            var pair = keys.GenerateKeyPair();
            var name = new X509Name("CN=" + commonName + ", O=Security Tests");
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(30));
            generator.SetPublicKey(pair.Public);
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            var bc = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private));

            byte[] hash;
            using (var sha = SHA256.Create())
                hash = sha.ComputeHash(bc.GetTbsCertificate());
            container = new CspParameters { KeyContainerName = BitConverter.ToString(hash).Replace("-", "") };
            using (var rsa = new RSACryptoServiceProvider(container))
            {
                rsa.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)pair.Private));
                rsa.PersistKeyInCsp = true;
            }
            Certificate = new X509Certificate2(bc.GetEncoded());
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(Certificate);
            }
        }

        public void Dispose()
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(Certificate);
            }
            using (var rsa = new RSACryptoServiceProvider(container))
            {
                rsa.PersistKeyInCsp = false;
                rsa.Clear();
            }
        }
    }

    internal sealed class TempFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "FormatJobs-" + Guid.NewGuid().ToString("N"));

        public TempFolder() => Directory.CreateDirectory(Path);

        public string Write(string name, string text)
        {
            string file = System.IO.Path.Combine(Path, name);
            File.WriteAllText(file, text);
            return file;
        }

        public void Dispose() => Directory.Delete(Path, true);
    }
}
