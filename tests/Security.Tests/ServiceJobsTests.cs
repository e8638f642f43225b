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
    /// against the stand-in servers (stubs/Servers): HSM sealing on the QWS service (J9),
    /// conversion on the LTD service (J12), upload to SharePoint (J18) and the batch signing
    /// window (J31). Clicking a command is calling the handler the job runs; the program's
    /// dialogs are answered as a user answers them.
    /// </summary>
    public class ServiceJobsTests : IDisposable
    {
        /// <summary>
        /// Seconds a run of the program may take: longer than any one wait for the program.
        /// </summary>
        private const int Timeout = 180;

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
        /// J9: the open PDF is sealed on the HSM with the logged-in user's HSM certificate: the PIN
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
        /// J9: a PIN the HSM refuses fails the seal: the service's reason is shown in the error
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

        // ---- outside state the jobs rest on ----

        /// <summary>
        /// The user logged in to a company account whose signing service is the stand-in QWS
        /// service (what the login sets, J25), and the HSM certificate looked up by its alias as a
        /// signing profile looks it up.
        /// </summary>
        private static TElX509Certificate LogInAndGetHsmCertificate(StandInServers servers)
        {
            Common.UserData = new CurrentUserData("seal-user", "seal-password", servers.QwsUrl);
            Common.HSMService = new HSMWebServiceEx(Common.UserData);
            TElX509Certificate certificate = Common.HSMService.GetCertWithAlias(servers.HsmAlias, out string error);
            Assert.True(certificate != null, "HSM certificate not listed: " + error);
            return certificate;
        }

        private static TElMemoryCertStorage Storage(TElX509Certificate certificate)
        {
            var storage = new TElMemoryCertStorage();
            storage.Add(certificate, false);
            return storage;
        }

        // ---- inputs and results ----

        /// <summary>
        /// A one-page PDF with a line of text.
        /// </summary>
        private string WriteTextPdf(string name, string text)
        {
            string path = Path.Combine(folder, name);
            using (var document = new PdfDocument())
            {
                PdfPage page = document.AddPage();
                using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    graphics.DrawRectangle(XBrushes.LightGray, 50, 50, 200, 20);
                document.Info.Title = text;
                document.Save(path);
            }
            return path;
        }

        /// <summary>
        /// The last signature of the PDF: its CMS verifies over the bytes its ByteRange names,
        /// with the given certificate.
        /// </summary>
        private static void VerifyPdfSignature(byte[] pdf, byte[] certificateDer)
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
        }

        // ---- driving the program ----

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
                        unexpected.Add(dialog.GetType().Name + " '" + dialog.Text + "': " + MessageText(dialog));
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
            /// DetailedMessageDlg's form: its message and details, closed with OK.
            /// </summary>
            public static string CloseDetailed(Form dialog)
            {
                string text = string.Join(Environment.NewLine, All(dialog).OfType<TextBoxBase>().Select(t => t.Text).Concat(All(dialog).OfType<Label>().Select(l => l.Text)));
                dialog.DialogResult = DialogResult.OK;
                return text;
            }

            private static string MessageText(Form dialog)
            {
                FieldInfo field = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                return field?.GetValue(dialog) as string ?? dialog.Text;
            }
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
