using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using App.Signing;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Signing and verifying files in the signing program (jobs J5, J6, J7, J11, J29, J30): the
    /// program is started through its Main (ProgramHost), its ribbon buttons are clicked and its
    /// dialogs are answered as a user answers them (Ui.DialogDriver, FileDialogAnswers).
    /// </summary>
    public class FormatJobsTests
    {
        /// <summary>
        /// J5: CAdES (ribbon) of a chosen file: the saved .p7s holds the file and a signature of
        /// the chosen certificate that verifies; a changed byte of the content makes it fail.
        /// </summary>
        [Fact]
        public void CadesOfAFileSavesACmsThatVerifies()
        {
            using (var certificate = new StoreCertificate("CN=J5 CAdES Signer, O=Security Tests"))
            using (var files = new TempFiles())
            {
                byte[] content = Encoding.UTF8.GetBytes("J5 content " + Guid.NewGuid());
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
                form.BeginInvoke((Action)(() =>
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = path;
                    typeof(FileDialog).GetMethod("OnClickOpenSaveButton", flags).Invoke(dialog, new object[] { null, EventArgs.Empty });
                }));
            }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
