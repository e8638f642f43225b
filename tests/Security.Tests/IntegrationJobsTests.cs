using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using App.Signing;
using Newtonsoft.Json.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The signing program's integration jobs, each started as its user (or a browser) starts it:
    /// operations script, Web-API tasks, browser native messaging, custom links and Outlook tasks,
    /// repeated tasks and the card API test mode.
    /// </summary>
    public class IntegrationJobsTests
    {
        private const string SignerUserKey = @"HKEY_CURRENT_USER\Software\Dalvavia\Long-Term Docs Signer";
        private const string RuntimeKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\";

        /// <summary>Command-line switches: the placeholders of their hidden ids.</summary>
        private const string CardTestSwitch = "S169447";
        private const string RepeatedTasksSwitch = "S169460";

        /// <summary>What Chrome passes a native messaging host: the caller's origin and its window.</summary>
        private static readonly string[] ChromeArguments = { "chrome-extension://ilfoopambfaclfjmpiaijnccgcmbeigi/", "--parent-window=0" };

        /// <summary>
        /// "/runscript ops.xml" opens a PDF, saves it as another file and ends the program
        /// (Exit) without anyone closing it.
        /// </summary>
        [Fact]
        public void OperationsScriptOpensAndSavesAsAnotherFile()
        {
            using (var folder = new TempFolder())
            using (var registry = RuntimeRegistered())
            {
                string input = folder.CreatePdf("in.pdf", 3);
                string output = folder.Path("out.pdf");
                string script = folder.Write("ops.xml", Operations("<Open>" + input + "</Open>", "<SaveAs>" + output + "</SaveAs>", "<Close/>", "<Exit/>"));

                using (var signer = new SignerProcess("/runscript", script))
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(90)), "The script's Exit did not end the program.");

                Assert.Equal(3, PageCount(output));
                Assert.True(File.Exists(input));
            }
        }

        /// <summary>
        /// A script's Sign signs the opened PDF with the certificate the user picks in the
        /// certificate dialog, and its SaveAs then writes the signed document: its PAdES
        /// signature's CMS verifies over its ByteRange with that certificate.
        /// </summary>
        [Fact]
        public void OperationsScriptSignsThePdfAndSavesTheSignedDocument()
        {
            using (var folder = new TempFolder())
            using (var registry = RuntimeRegistered())
            using (var certificate = new StoreCertificate("CN=Operations script signer " + Guid.NewGuid().ToString("N")))
            {
                string input = folder.CreatePdf("in.pdf", 2);
                string output = folder.Path("signed.pdf");
                string script = folder.Write("ops.xml", Operations("<Open>" + input + "</Open>", "<Sign/>", "<SaveAs>" + output + "</SaveAs>"));
                var messages = new List<string>();
                // Signing asks for a logged-in account (what the login sets).
                QuameLor.Core.Common.UserData = new QuameLor.Core.CurrentUserData("script-user", "script-password", "http://127.0.0.1:9/ws/ltd.asmx");
                Ui.DialogDriver driver = null;
                try
                {
                    // The script runs as the window loads: the certificate dialog and the program's
                    // messages are answered as they come, until the signed document is saved.
                    Assert.True(RunMain<SigningForm>(new[] { "/runscript", script }, form =>
                    {
                        driver = new Ui.DialogDriver(messages);
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject));
                    }, 120, () => File.Exists(output) && Pdf.HasSignature(output)), string.Join(" | ", messages));
                }
                finally
                {
                    // Mono fires every WinForms timer from whichever UI loop runs: the driver's
                    // must not answer the dialogs of the runs that follow.
                    driver?.Dispose();
                    QuameLor.Core.Common.UserData = null;
                }

                Pdf.SignatureInfo signature = Pdf.VerifySignatures(File.ReadAllBytes(output)).Single();
                Assert.Equal(certificate.Certificate.SerialNumber, signature.Signer.SerialNumber);
                Assert.Equal(2, PageCount(output));
            }
        }

        /// <summary>
        /// Script rules: an operation the program does not know is dropped and the rest of the script
        /// runs; a script file that is no XML leaves the program open with nothing done.
        /// </summary>
        [Fact]
        public void OperationsScriptDropsUnknownOperationsAndRefusesBrokenScripts()
        {
            using (var folder = new TempFolder())
            using (var registry = RuntimeRegistered())
            {
                string input = folder.CreatePdf("in.pdf", 2);
                string output = folder.Path("out.pdf");
                string script = folder.Write("ops.xml", Operations("<Open>" + input + "</Open>", "<Rotate>90</Rotate>", "<SaveAs>" + output + "</SaveAs>", "<Exit/>"));
                using (var signer = new SignerProcess("/runscript", script))
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(90)), "The script after the unknown operation did not run to its Exit.");
                Assert.Equal(2, PageCount(output));

                string broken = folder.Write("broken.xml", "<Operations><Open>" + input + "</Open>");
                File.Delete(output);
                using (var signer = new SignerProcess("/runscript", broken))
                    Assert.False(signer.WaitForExit(TimeSpan.FromSeconds(15)), "A broken script must not end the program.");
                Assert.False(File.Exists(output));
            }
        }

        /// <summary>
        /// Started as Chrome starts a native messaging host, the program answers the
        /// length-prefixed JSON requests on its standard input: connect keeps the session open,
        /// the version request is answered and ends it.
        /// </summary>
        [Fact]
        public void ChromeNativeMessagingAnswersConnectAndVersion()
        {
            using (var signer = new SignerProcess(true, ChromeArguments))
            {
                signer.WriteMessage("{\"request\":\"connect\"}");
                JObject connected = signer.ReadMessage();
                Assert.Equal("native-message", (string)connected["request"]);
                Assert.Equal("connect", (string)connected["response"]);
                Assert.Equal("CONNECTED", (string)connected["result"]);

                signer.WriteMessage("{\"request\":\"app-version\"}");
                JObject version = signer.ReadMessage();
                Assert.Equal("app-version", (string)version["response"]);
                Assert.Equal(QuameLor.Core.Common.AppVersion, (string)version["result"]);
                Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(30)), "The host did not end after the version request.");
            }
        }

        /// <summary>
        /// Native messaging rules: Firefox's start (manifest path and extension id) is recognised too; a
        /// request the host does not know is answered with an error and ends the session, as
        /// does a browser that closes the pipe.
        /// </summary>
        [Fact]
        public void NativeMessagingAnswersUnknownRequestsAndClosedInputWithErrors()
        {
            using (var folder = new TempFolder())
            {
                string manifest = folder.Write("signer.json", "{}");
                using (var signer = new SignerProcess(true, manifest, "signer@vendor.example"))
                {
                    signer.WriteMessage("{\"request\":\"reboot\"}");
                    JObject reply = signer.ReadMessage();
                    Assert.Equal("error", (string)reply["response"]);
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(30)));
                }

                using (var signer = new SignerProcess(true, ChromeArguments))
                {
                    signer.CloseInput();
                    Assert.Equal("error", (string)signer.ReadMessage()["response"]);
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(30)));
                }
            }
        }

        /// <summary>
        /// A task link in a native message (the portal's document id, its package on the
        /// portal) is fetched, its signature checked (the portal's certificate, trusted by the
        /// user, issued to the portal's host) and its form operation answered to the browser.
        /// </summary>
        [Fact]
        public void NativeMessagingTaskLinkIsFetchedFromThePortalAndAnswered()
        {
            using (var portal = new Portal())
            using (var signer = new SignerProcess(true, ChromeArguments))
            {
                signer.WriteMessage(new JObject { ["request"] = "task", ["dl"] = portal.TaskLink("42", "plugininfo") }.ToString(Newtonsoft.Json.Formatting.None));
                JObject reply = signer.ReadMessage();
                Assert.Equal("task", (string)reply["response"]);
                Assert.Equal("42", (string)reply["docId"]);
                Assert.Contains("<pluginInfo NAME=\"" + QuameLor.Core.Common.APP_NAME_SHORT + "\"", (string)reply["result"]);
                Assert.Contains("GET /portal.ashx?package=42&op=plugininfo", portal.Requests());
                Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(30)));
            }
        }

        /// <summary>
        /// A Web API batch link from the portal (the custom URL scheme the browser hands the
        /// program) has every document of the portal's batch list CAdES-signed with the requested
        /// certificate and timestamped, uploads each signature and each task's status, then the
        /// batch's overall status, and ends.
        /// </summary>
        [Fact]
        public void WebApiBatchSignsEveryDocumentAndReportsToThePortal()
        {
            using (var portal = new Portal())
            using (var certificate = new StoreCertificate("CN=Web API Signer " + Guid.NewGuid().ToString("N")))
            using (var registry = RuntimeRegistered())
            using (var folder = new TempFolder())
            {
                var documents = new Dictionary<string, byte[]>
                {
                    ["a.pdf"] = File.ReadAllBytes(folder.CreatePdf("a.pdf", 1)),
                    ["b.pdf"] = File.ReadAllBytes(folder.CreatePdf("b.pdf", 2)),
                };
                foreach (var document in documents)
                    portal.Put(document.Key, document.Value);
                using (var bitmap = new System.Drawing.Bitmap(8, 8))
                using (var png = new MemoryStream())
                {
                    bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                    portal.Put("sig.png", png.ToArray());
                }

                // The batch's signature image is given by its address alone, without a type.
                string image = "<imageholder>" + Base64(portal.Address + "?doc=sig.png") + "</imageholder>";
                string batch = portal.Address + "?batch=a.pdf,b.pdf&type=cades&cert=" + Thumbprint(certificate) + "&tsa=" + Uri.EscapeDataString(portal.TsaUrl);
                using (var signer = new SignerProcess(WebApiLink("batch", batch, portal.Address + "?status=batch", image)))
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(180)), "The batch did not end.");
                Assert.Contains("GET /portal.ashx?doc=sig.png", portal.Requests());

                foreach (var document in documents)
                {
                    byte[] signature = portal.Document(document.Key + ".cades");
                    Assert.True(signature != null, "No signature of " + document.Key + "; status " + portal.Status(document.Key) + ", batch " + portal.Status("batch") + "; the portal served: " + string.Join(" | ", portal.Requests()));
                    var cms = new SignedCms();
                    cms.Decode(signature);
                    cms.CheckSignature(true);
                    Assert.Equal(document.Value, cms.ContentInfo.Content);
                    SignerInfo signerInfo = cms.SignerInfos.Cast<SignerInfo>().Single();
                    Assert.Equal(Thumbprint(certificate), signerInfo.Certificate.Thumbprint);
                    // The timestamp token of the portal's timestamp authority (id-aa-signatureTimeStampToken).
                    Assert.Contains(signerInfo.UnsignedAttributes.Cast<CryptographicAttributeObject>(), a => a.Oid.Value == "1.2.840.113549.1.9.16.2.14");
                    Assert.Equal("None", portal.Status(document.Key));
                }
                Assert.Equal("BatchResultDone", portal.Status("batch"));
            }
        }

        /// <summary>
        /// A single Web API sign task (no advanced type: the PDF's external signing) that
        /// runs without a window (NoGUI) has the portal's PDF signed with the requested
        /// certificate and timestamped, the signed PDF uploaded to the task's output and its
        /// status reported once the window closes, and the program ends.
        /// </summary>
        [Fact]
        public void WebApiSignTaskSignsThePdfAndReportsToThePortal()
        {
            using (var portal = new Portal())
            using (var certificate = new StoreCertificate("CN=Web API Signer " + Guid.NewGuid().ToString("N")))
            using (var registry = RuntimeRegistered())
            using (var folder = new TempFolder())
            {
                portal.Put("a.pdf", File.ReadAllBytes(folder.CreatePdf("a.pdf", 2)));

                string more = "<Output type=\"url\">" + Base64(portal.Address + "?doc=a.pdf.signed") + "</Output>"
                    + "<certificate id=\"" + Thumbprint(certificate) + "\"/>"
                    + "<timestamp url=\"" + System.Security.SecurityElement.Escape(portal.TsaUrl) + "\" required=\"true\"/><NoGUI/>";
                using (var signer = new SignerProcess(WebApiLink("sign", portal.Address + "?doc=a.pdf", portal.Address + "?status=a.pdf", more)))
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(60)), "The sign task did not end.");

                byte[] signed = portal.Document("a.pdf.signed");
                Assert.True(signed != null, "No signed PDF; status " + portal.Status("a.pdf") + "; the portal served: " + string.Join(" | ", portal.Requests()));
                Pdf.SignatureInfo signature = Pdf.VerifySignatures(signed).Single();
                Assert.Equal(certificate.Certificate.SerialNumber, signature.Signer.SerialNumber);
                string output = folder.Path("signed.pdf");
                File.WriteAllBytes(output, signed);
                Assert.Equal(2, PageCount(output));
                Assert.Equal("None", portal.Status("a.pdf"));
            }
        }

        /// <summary>
        /// A Web API CAdES task whose requested certificate is not in the user's store and that
        /// allows a substitute: the user agrees to choose another one, picks it in the certificate
        /// dialog, and the document is signed with it and the signature uploaded.
        /// </summary>
        [Fact]
        public void WebApiCadesTaskWithAMissingCertificateIsSignedWithTheSubstituteTheUserPicks()
        {
            using (var portal = new Portal())
            using (var certificate = new StoreCertificate("CN=Web API Substitute " + Guid.NewGuid().ToString("N")))
            using (var registry = RuntimeRegistered())
            using (var folder = new TempFolder())
            {
                byte[] document = File.ReadAllBytes(folder.CreatePdf("a.pdf", 1));
                portal.Put("a.pdf", document);
                string more = "<Output type=\"url\">" + Base64(portal.Address + "?doc=a.pdf.cades") + "</Output><advanced type=\"cades\"/>"
                    + "<certificate id=\"" + new string('0', 40) + "\" substitute=\"true\"/>"
                    + "<timestamp url=\"" + System.Security.SecurityElement.Escape(portal.TsaUrl) + "\" required=\"true\"/>";
                var messages = new List<string>();
                Ui.DialogDriver driver = null;
                SigningForm window = null;
                // The task starts with the window: the dialogs are answered as they come, from
                // the program's own loops, and the run ends when the window has closed itself.
                RunMain<SigningForm>(new[] { WebApiLink("sign", portal.Address + "?doc=a.pdf", portal.Address + "?status=a.pdf", more) }, form =>
                {
                    window = form;
                    driver = new Ui.DialogDriver(messages) { AcceptMessages = true };
                    driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, certificate.Subject));
                }, 90, () => window.IsDisposed);
                ProgramHost.UiThread.Post(() => driver?.Dispose()).Wait();

                byte[] signature = portal.Document("a.pdf.cades");
                Assert.True(signature != null, "No signature; status " + portal.Status("a.pdf") + "; messages: " + string.Join(" | ", messages));
                var cms = new SignedCms();
                cms.Decode(signature);
                cms.CheckSignature(true);
                Assert.Equal(Thumbprint(certificate), cms.SignerInfos.Cast<SignerInfo>().Single().Certificate.Thumbprint);
                Assert.Equal("None", portal.Status("a.pdf"));
            }
        }

        /// <summary>
        /// Web API batch rule: in a batch that runs without a window (NoGUI), documents of a content type the
        /// program does not know are reported as such one by one and the batch goes on to its end,
        /// which it reports as done with errors; nothing is signed.
        /// </summary>
        [Fact]
        public void WebApiBatchReportsDocumentsOfAnUnknownTypeAndGoesOn()
        {
            using (var portal = new Portal())
            using (var certificate = new StoreCertificate("CN=Web API Signer " + Guid.NewGuid().ToString("N")))
            using (var registry = RuntimeRegistered())
            using (var folder = new TempFolder())
            {
                portal.Put("a.pdf", File.ReadAllBytes(folder.CreatePdf("a.pdf", 1)));
                portal.Put("b.pdf", File.ReadAllBytes(folder.CreatePdf("b.pdf", 1)));

                string batch = portal.Address + "?batch=a.pdf,b.pdf&type=cades&format=spreadsheet&cert=" + Thumbprint(certificate);
                using (var signer = new SignerProcess(WebApiLink("batch", batch, portal.Address + "?status=batch", "<NoGUI/>")))
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(120)), "The batch did not end.");

                foreach (string name in new[] { "a.pdf", "b.pdf" })
                {
                    Assert.Equal("UnknownInputFormat", portal.Status(name));
                    Assert.Null(portal.Document(name + ".cades"));
                }
                Assert.Equal("BatchResultDoneWithErrors", portal.Status("batch"));
            }
        }

        /// <summary>
        /// Web API batch rule: a task's output upload answered with the batch-terminating status
        /// (499) ends the batch there; the next task's document is never fetched.
        /// </summary>
        [Fact]
        public void WebApiBatchEndsWhenAnUploadIsAnsweredWithTheTerminatingStatus()
        {
            using (var portal = new Portal())
            using (var certificate = new StoreCertificate("CN=Web API Signer " + Guid.NewGuid().ToString("N")))
            using (var registry = RuntimeRegistered())
            using (var folder = new TempFolder())
            using (var refusing = new HttpListener())
            {
                portal.Put("a.pdf", File.ReadAllBytes(folder.CreatePdf("a.pdf", 1)));
                portal.Put("b.pdf", File.ReadAllBytes(folder.CreatePdf("b.pdf", 1)));
                string refusingUrl = "http://127.0.0.1:" + LoginAgentHost.FreePort() + "/";
                refusing.Prefixes.Add(refusingUrl);
                refusing.Start();
                refusing.BeginGetContext(result =>
                {
                    try
                    {
                        HttpListenerContext context = refusing.EndGetContext(result);
                        context.Request.InputStream.CopyTo(Stream.Null);
                        context.Response.StatusCode = 499;
                        context.Response.Close();
                    }
                    catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException)
                    {
                        // Closed before any upload came.
                    }
                }, null);

                string Task(string name, string output) => "<task type=\"sign\"><input type=\"url\">" + Base64(portal.Address + "?doc=" + name) + "</input>"
                    + "<Output type=\"url\">" + Base64(output) + "</Output><StatusReceiver type=\"url\">" + Base64(portal.Address + "?status=" + name) + "</StatusReceiver>"
                    + "<certificate id=\"" + Thumbprint(certificate) + "\"/><timestamp url=\"" + System.Security.SecurityElement.Escape(portal.TsaUrl) + "\" required=\"true\"/></task>";
                portal.Put("batch.xml", Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><batch>"
                    + Task("a.pdf", refusingUrl + "a.pdf.signed") + Task("b.pdf", portal.Address + "?doc=b.pdf.signed") + "</batch>"));
                using (var signer = new SignerProcess(WebApiLink("batch", portal.Address + "?doc=batch.xml", portal.Address + "?status=batch", "<NoGUI/>")))
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(120)), "The batch did not end; the portal served: " + string.Join(" | ", portal.Requests()));

                string[] served = portal.Requests();
                Assert.Contains("GET /portal.ashx?doc=a.pdf", served);
                Assert.DoesNotContain("GET /portal.ashx?doc=b.pdf", served);
            }
        }

        /// <summary>
        /// The program started with a custom link (as the browser starts it for the link's
        /// scheme) fetches the portal's task package and checks it, then ends.
        /// </summary>
        [Fact]
        public void CustomLinkFetchesAndChecksThePortalsTaskPackage()
        {
            using (var portal = new Portal())
            using (var registry = RuntimeRegistered())
            {
                using (var signer = new SignerProcess(portal.TaskLink("7", "checkapp")))
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(90)), "The program did not end after the link's task.");
                Assert.Contains("GET /portal.ashx?package=7&op=checkapp", portal.Requests());
                // The same package opening with an XML declaration is the same task.
                QuameLor.Core.Util.Initialize("Security.Tests");
                Assert.IsType<QuameLor.Core.PELDERIA.FormCheckAppData>(QuameLor.Core.CustomUrlScheme.CertificateRequestHandler.onTaskFetched("<?xml version=\"1.0\" encoding=\"utf-8\"?><checkapp docId=\"7\"/>", new Uri(portal.Address)));
            }
        }

        /// <summary>
        /// A link's choose-certificate task with a certificate filter: the certificate dialog
        /// opened with it (as the task opens it, with the task's filter text) lists the store's
        /// certificate the filter takes and leaves the other out.
        /// </summary>
        [Fact]
        public void ChooseCertificateTaskListsOnlyTheCertificatesItsFilterTakes()
        {
            string marker = Guid.NewGuid().ToString("N");
            using (var taken = new StoreCertificate("CN=Filter taken " + marker))
            using (var other = new StoreCertificate("CN=Filter other " + Guid.NewGuid().ToString("N")))
            {
                var messages = new List<string>();
                string[] listed = null;
                ProgramHost.Run(new string[0], form =>
                {
                    using (var driver = new Ui.DialogDriver(messages))
                    using (var dialog = new QuameLor.Core.CertDlg(new QuameLor.Core.CertDlg.CertDlgOptions(QuameLor.Core.CertDlg.CertDlgOptions.DialogConfiguration.ChooseCert), "CONTAINS(2.5.4.3," + marker + ")"))
                    {
                        driver.On<QuameLor.Core.CertDlg>(shown =>
                        {
                            string[] texts = Ui.Field<ListView>(shown, "certListView").Items.Cast<ListViewItem>().SelectMany(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>()).Select(s => s.Text).ToArray();
                            if (!texts.Any(t => t.Contains(marker)))
                                return false;
                            listed = texts;
                            shown.Close();
                            return true;
                        });
                        dialog.ShowDialog(form);
                    }
                });
                Assert.True(listed != null, string.Join(" | ", messages));
                Assert.DoesNotContain(listed, t => t.Contains(other.Subject.Substring(3)));
            }
        }

        /// <summary>
        /// A portal's sign task whose signature fails verification (the certificate carries
        /// another key), answered Yes (sign again) with another certificate picked in the
        /// dialog: the task is signed again with the picked certificate and answered with it.
        /// </summary>
        [Fact]
        public void SignTaskRetriedWithAnotherCertificateIsSignedWithIt()
        {
            using (var picked = new StoreCertificate("CN=Sign task retry " + Guid.NewGuid().ToString("N")))
            {
                System.Xml.XmlElement task = FailingSignTask(picked, out SBX509.TElX509Certificate broken);
                string response = null;
                var messages = new List<string>();
                ProgramHost.Run(new string[0], form =>
                {
                    var data = new QuameLor.Core.PELDERIA.FormSignData(null, new Uri("http://127.0.0.1/"), task);
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        int boxes = 0;
                        // Yes to the first failed verification, Cancel to any later one.
                        driver.OnMessageBox((box, text) => { box.DialogResult = boxes++ == 0 ? DialogResult.Yes : DialogResult.Cancel; return true; });
                        driver.On<QuameLor.Core.CertDlg>(dialog => Ui.ChooseCertificate(dialog, picked.Subject));
                        response = QuameLor.Core.CustomUrlScheme.CertificateRequestHandler.SignAndCreateResponse(data, broken, false, null, form);
                    }
                });
                Assert.Contains("RESULT=OK", response);
                Assert.Contains(">" + Convert.ToBase64String(picked.Certificate.GetEncoded()) + "</certificate>", response);
            }
        }

        /// <summary>
        /// A sign task of one SHA-256 hash, and a certificate carrying picked's key instead of
        /// its own, so that the signature made with it fails verification.
        /// </summary>
        private static System.Xml.XmlElement FailingSignTask(StoreCertificate picked, out SBX509.TElX509Certificate broken)
        {
            broken = AccountJobsTests.StorageCertificate("CN=Sign task broken key", DateTime.UtcNow.AddYears(1), false);
            broken.LoadKeyFromBuffer(Org.BouncyCastle.Pkcs.PrivateKeyInfoFactory.CreatePrivateKeyInfo(picked.PrivateKey).GetEncoded());
            var task = new System.Xml.XmlDocument();
            task.LoadXml("<sign><DataListIdentical Algorithm=\"RsaPkcs1Sha256\" HashAlg=\"SHA256\">" + Convert.ToBase64String(new byte[32]) + "</DataListIdentical></sign>");
            return task.DocumentElement;
        }

        /// <summary>
        /// A sign task answered to the portal (posted to its response address, as in the
        /// custom link's mode): a cancelled task is posted as the plugin's response.
        /// </summary>
        [Fact]
        public void CancelledSignTaskIsPostedToThePortal()
        {
            using (var portal = new Portal())
            {
                QuameLor.Core.Util.Initialize("Security.Tests");
                var data = new QuameLor.Core.PELDERIA.FormSignData { BaseUrl = portal.BaseUrl, RespUrl = "portal.ashx?status=sign" };
                QuameLor.Core.CustomUrlScheme.CertificateRequestHandler.SendSignResponse(data, null, null, null, null, true, null)?.Close();
                Assert.Contains("PluginResponse", portal.Status("sign"));
            }
        }

        /// <summary>
        /// The same sign task answered to the portal, Yes (sign again) answered but the
        /// certificate dialog then closed: the portal is told the task was cancelled and gets
        /// no signature of the failed one.
        /// </summary>
        [Fact]
        public void SignTaskRetryWithTheDialogClosedIsCancelled()
        {
            using (var portal = new Portal())
            using (var picked = new StoreCertificate("CN=Sign task retry " + Guid.NewGuid().ToString("N")))
            {
                System.Xml.XmlElement task = FailingSignTask(picked, out SBX509.TElX509Certificate broken);
                var messages = new List<string>();
                ProgramHost.Run(new string[0], form =>
                {
                    var data = new QuameLor.Core.PELDERIA.FormSignData(null, null, task) { BaseUrl = portal.BaseUrl, RespUrl = "portal.ashx?status=sign" };
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.OnMessageBox((box, text) => { box.DialogResult = DialogResult.Yes; return true; });
                        driver.On<QuameLor.Core.CertDlg>(dialog => { dialog.DialogResult = DialogResult.Cancel; return true; });
                        QuameLor.Core.CustomUrlScheme.CertificateRequestHandler.SignAndSendResponse(data, broken, false, null, form)?.Close();
                    }
                });
                string answer = portal.Status("sign");
                Assert.NotNull(answer);
                Assert.DoesNotContain(Convert.ToBase64String(broken.CertificateBinary), answer);
            }
        }

        /// <summary>
        /// The server certificate check of the portal session's logout call (TouchURL): a
        /// certificate the user trusts (the portal's) passes, unless the client reports it
        /// issued to another host than the one asked.
        /// </summary>
        [Fact]
        public void PortalLogoutCertificateCheckRefusesAnotherHostsCertificate()
        {
            MethodInfo check = typeof(QuameLor.Core.CustomUrlScheme.CertificateRequestHandler).GetMethod("AcceptCertificateValidation", BindingFlags.NonPublic | BindingFlags.Static);
            using (var portal = new Portal())
            {
                var certificate = new SBX509.TElX509Certificate();
                certificate.LoadFromBuffer(portal.Certificate.RawData);
                foreach (var reported in new[] { System.Net.Security.SslPolicyErrors.None, System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch })
                {
                    // As the client hands them on: its verdict and the TLS errors it found.
                    var validity = reported == System.Net.Security.SslPolicyErrors.None ? SBX509.TSBCertificateValidity.cvOk : SBX509.TSBCertificateValidity.cvInvalid;
                    var args = new object[] { null, certificate, validity, (int)reported };
                    check.Invoke(null, args);
                    Assert.Equal(validity, args[2]);
                }
            }
        }

        /// <summary>
        /// A get-area task in the custom link's mode (answers posted to the portal), here
        /// without a PDF to draw on: its outcome is posted to the portal.
        /// </summary>
        [Fact]
        public void GetAreaTaskOfACustomLinkIsAnsweredToThePortal()
        {
            using (var portal = new Portal())
            {
                var messages = new List<string>();
                ProgramHost.Run(new string[0], form =>
                {
                    var data = new QuameLor.Core.PELDERIA.FormGetAreaData { BaseUrl = portal.BaseUrl, RespUrl = "portal.ashx?status=area", ResponseMode = QuameLor.Core.CustomUrlScheme.ResponseMode.CUS };
                    using (new Ui.DialogDriver(messages))
                    {
                        QuameLor.Core.CustomUrlScheme.CertificateRequestHandler.ProcessFormData(data, form, QuameLor.Core.CustomUrlScheme.ResponseMode.CUS, out string text, out HttpWebResponse posted, out bool wait);
                        posted?.Close();
                    }
                });
                Assert.Contains("PluginResponse", portal.Status("area"));
            }
        }

        /// <summary>
        /// An Outlook add-in link (the custom scheme's outlooktask) is recognised as such: the
        /// program marks the start as the add-in's and opens its main window with the parsed task
        /// rather than taking the link for a file.
        /// </summary>
        [Fact]
        public void OutlookTaskLinkOpensTheMainWindowForTheAddIn()
        {
            string message = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"msgId\":\"AAMkAGI2\",\"name\":\"contract.pdf\",\"size\":1024,\"contentType\":\"application/pdf\"}"));
            string link = "call-signer://outlooktask/?message=" + Uri.EscapeDataString(message) + "&uploadAs=signed.pdf";
            ProgramHost.Run(new[] { link }, form =>
            {
                Assert.True(QuameLor.Core.Common.WasInvokedByOutlookAddIn());
                var task = (QuameLor.Core.CustomUrlScheme.OutlookTask)typeof(SigningForm).GetField("outlookTask", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal("AAMkAGI2", task.MessageId);
                Assert.Equal("contract.pdf", task.AttachmentName);
                Assert.Equal("signed.pdf", task.UploadAs);
                Assert.True(form.Controls.Find("splashPanel", true).Single().Visible);
            });
        }

        /// <summary>
        /// The repeated tasks switch runs the task after the count (here an operations
        /// script) that many times, each run a program of its own, and ends when they have.
        /// </summary>
        [Fact]
        public void RepeatedTasksModeRunsTheTaskTheGivenNumberOfTimes()
        {
            using (var folder = new TempFolder())
            using (var registry = RuntimeRegistered())
            {
                string log = folder.Path("signer.log");
                registry.Set(SignerUserKey, "LTDLogEnable", 1);
                registry.Set(SignerUserKey, "CustomLogFile", log);
                string input = folder.CreatePdf("in.pdf", 1);
                string output = folder.Path("out.pdf");
                string script = folder.Write("ops.xml", Operations("<Open>" + input + "</Open>", "<SaveAs>" + output + "</SaveAs>", "<Exit/>"));

                using (var signer = new SignerProcess(RepeatedTasksSwitch, "2", "/runscript", script))
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(180)), "The repeated runs did not end.");

                Assert.Equal(1, PageCount(output));
                // Each run saves once, each in a process of its own.
                string[] saves = File.ReadAllLines(log).Where(line => line.Contains("Document saved to " + output)).ToArray();
                Assert.Equal(2, saves.Length);
                Assert.Equal(2, saves.Select(line => line.Substring(0, line.IndexOf('|', line.IndexOf('|') + 1))).Distinct().Count());
            }
        }

        /// <summary>
        /// Repeated tasks rule: a count that is no positive number runs nothing.
        /// </summary>
        [Fact]
        public void RepeatedTasksModeWithoutAValidCountRunsNothing()
        {
            using (var folder = new TempFolder())
            using (var registry = RuntimeRegistered())
            {
                string input = folder.CreatePdf("in.pdf", 1);
                string output = folder.Path("out.pdf");
                string script = folder.Write("ops.xml", Operations("<Open>" + input + "</Open>", "<SaveAs>" + output + "</SaveAs>", "<Exit/>"));

                foreach (string count in new[] { "0", "twice" })
                {
                    using (var signer = new SignerProcess(RepeatedTasksSwitch, count, "/runscript", script))
                        Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(90)));
                    Assert.False(File.Exists(output));
                }
            }
        }

        /// <summary>
        /// With the special mode CardApiTest set, the card test switch shows the card API
        /// test window; with no PKCS#11 module present it lists no token.
        /// </summary>
        [Fact]
        public void CardApiTestModeShowsTheStartupFormWithoutTokens()
        {
            using (var registry = new LoginAgentHost.RegistryValues())
            {
                registry.Set(SignerUserKey, "SpecMode", "CardApiTest");
                registry.Set(SignerUserKey, "PKCS11Modules", Path.Combine(Path.GetTempPath(), "no-such-pkcs11-module.so"));
                bool shown = RunMain<StartupForm>(new[] { CardTestSwitch }, form =>
                {
                    var tokens = (ListView)form.Controls.Find("tokenListView", true).Single();
                    Assert.True(tokens.Visible);
                    Assert.Empty(tokens.Items);
                    Assert.Equal("0 / 0", form.Controls.Find("statusLabel", true).Single().Text);
                });
                Assert.True(shown);
            }
        }

        /// <summary>
        /// Card test rule: without the CardApiTest mode the card test switch ends the program without a
        /// window.
        /// </summary>
        [Fact]
        public void CardTestSwitchOutsideTheModeShowsNoWindow()
        {
            using (var registry = new LoginAgentHost.RegistryValues())
            {
                registry.Set(SignerUserKey, "SpecMode", "Quamelix");
                Assert.False(RunMain<StartupForm>(new[] { CardTestSwitch }, form => { }, 15));
            }
        }

        #region Helpers

        private static string Operations(params string[] operations)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + "<Operations>" + string.Concat(operations) + "</Operations>";
        }

        private static int PageCount(string pdf)
        {
            using (PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
                return document.PageCount;
        }

        /// <summary>
        /// A Web API link of the custom URL scheme: the task element (type, input URL, status
        /// receiver, more elements) in Base64 after the scheme.
        /// </summary>
        private static string WebApiLink(string type, string input, string statusReceiver, string more = "")
        {
            string task = "<browserWebAPIcmdPackage type=\"" + type + "\">"
                + "<input type=\"url\">" + Base64(input) + "</input>"
                + "<StatusReceiver type=\"url\">" + Base64(statusReceiver) + "</StatusReceiver>"
                + more + "</browserWebAPIcmdPackage>";
            return "call-signer://" + Base64(task);
        }

        private static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        private static string Thumbprint(StoreCertificate certificate) => new X509Certificate2(certificate.Certificate.GetEncoded()).Thumbprint;

        /// <summary>
        /// The Visual C++ runtime registered as its installer registers it (the program refuses to
        /// show its main window without it); restored on Dispose.
        /// </summary>
        private static LoginAgentHost.RegistryValues RuntimeRegistered()
        {
            var registry = new LoginAgentHost.RegistryValues();
            registry.Set(RuntimeKey + (Environment.Is64BitProcess ? "x64" : "x86"), "Installed", 1);
            return registry;
        }

        /// <summary>
        /// Runs App.Signing.Program.Main in this process on the UI thread of ProgramHost's runs;
        /// when a visible form of type T is shown, onShown runs with it on the UI thread and
        /// returns at once; once until holds (at once without one) every open form is closed so
        /// that Main returns. False when Main returned without showing such a form (or none came
        /// within the timeout).
        /// </summary>
        private static bool RunMain<T>(string[] args, Action<T> onShown, int timeoutSeconds = 60, Func<bool> until = null) where T : Form
        {
            MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            Exception error = null;
            bool shown = false;
            // Mono's WinForms posts every BackgroundWorker completion through one control made on
            // the first UI thread of the process: all runs share that thread.
            System.Threading.Tasks.Task finished = ProgramHost.UiThread.Post(() =>
            {
                using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    DateTime deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
                    timer.Tick += (sender, e) =>
                    {
                        try
                        {
                            if (!shown)
                            {
                                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                                if (form != null)
                                {
                                    shown = true;
                                    onShown(form);
                                }
                            }
                            bool done = shown && (until == null || until());
                            if (!done && DateTime.UtcNow < deadline)
                                return;
                            if (shown && !done)
                                throw new TimeoutException("The program's work did not end within " + timeoutSeconds + " s; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "'")));
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        timer.Stop();
                        foreach (Form open in Application.OpenForms.Cast<Form>().Reverse().ToList())
                            open.Close();
                    };
                    timer.Start();
                    try
                    {
                        main.Invoke(null, new object[] { args });
                    }
                    catch (TargetInvocationException ex)
                    {
                        error = error ?? ex.InnerException;
                    }
                    finally
                    {
                        ProgramHost.EndRun();
                    }
                }
            });
            if (!finished.Wait(TimeSpan.FromSeconds(timeoutSeconds + 30)))
                throw new TimeoutException("Program.Main did not return after its forms were closed.");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return shown;
        }

        /// <summary>
        /// Signer.exe started as a user or a browser starts it: mono, from the program's own output
        /// folder, standard input and output as pipes (a native messaging host talks over them).
        /// Killed on Dispose if still running.
        /// </summary>
        private sealed class SignerProcess : IDisposable
        {
            private readonly Process process;
            private readonly StringBuilder errors = new StringBuilder();

            public SignerProcess(params string[] args)
                : this(false, args)
            {
            }

            /// <summary>
            /// nativeMessaging: standard output carries the host's messages (ReadMessage); otherwise
            /// it is read away as it comes, so that a full pipe never stops the program.
            /// </summary>
            public SignerProcess(bool nativeMessaging, params string[] args)
            {
                string exe = System.IO.Path.Combine(TestPaths.ProjectOutput("003_App"), "Signer.exe");
                var startInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
                {
                    UseShellExecute = false,
                    WorkingDirectory = System.IO.Path.GetDirectoryName(exe),
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                process = new Process { StartInfo = startInfo };
                process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (errors) errors.AppendLine(e.Data); };
                process.OutputDataReceived += (sender, e) => { };
                process.Start();
                process.BeginErrorReadLine();
                if (!nativeMessaging)
                    process.BeginOutputReadLine();
            }

            /// <summary>A native message: its UTF-8 length (4 bytes, little-endian) and the JSON.</summary>
            public void WriteMessage(string json)
            {
                byte[] data = Encoding.UTF8.GetBytes(json);
                Stream input = process.StandardInput.BaseStream;
                input.Write(BitConverter.GetBytes(data.Length), 0, 4);
                input.Write(data, 0, data.Length);
                input.Flush();
            }

            public void CloseInput() => process.StandardInput.Close();

            public JObject ReadMessage()
            {
                Stream output = process.StandardOutput.BaseStream;
                byte[] length = ReadExactly(output, 4);
                return JObject.Parse(Encoding.UTF8.GetString(ReadExactly(output, BitConverter.ToInt32(length, 0))));
            }

            private byte[] ReadExactly(Stream stream, int count)
            {
                var buffer = new byte[count];
                var read = stream.ReadAsync(buffer, 0, count);
                int total = 0;
                while (total < count)
                {
                    if (!read.Wait(TimeSpan.FromSeconds(60)) || read.Result == 0)
                        throw new EndOfStreamException("No reply from the program; its errors: " + errors);
                    total += read.Result;
                    if (total < count)
                        read = stream.ReadAsync(buffer, total, count - total);
                }
                return buffer;
            }

            public bool WaitForExit(TimeSpan timeout) => process.WaitForExit((int)timeout.TotalMilliseconds);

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

        /// <summary>
        /// The stand-in servers (stubs/Servers) on a free port with their portal: its certificate
        /// is trusted by the user (the current user's root store) for the test, as a user trusts
        /// their portal.
        /// </summary>
        private sealed class Portal : IDisposable
        {
            private readonly Process process;
            private readonly StringBuilder output = new StringBuilder();
            private readonly X509Certificate2 certificate;

            public string BaseUrl { get; }

            public string Address => BaseUrl + "portal.ashx";

            public string TsaUrl => BaseUrl + "pdf.asmx";

            /// <summary>The portal's certificate, trusted by the user while the portal runs.</summary>
            public X509Certificate2 Certificate => certificate;

            public Portal()
            {
                int port = LoginAgentHost.FreePort();
                BaseUrl = "http://127.0.0.1:" + port + "/";
                string exe = System.IO.Path.Combine(TestPaths.ProjectOutput("stubs/Servers"), "StubServers.exe");
                process = new Process
                {
                    StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + port)
                    {
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                    },
                };
                process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                DateTime deadline = DateTime.UtcNow.AddSeconds(60);
                string text;
                while (!(text = Output).Contains("listening on") && !process.HasExited && DateTime.UtcNow < deadline)
                    Thread.Sleep(100);
                const string prefix = "Portal certificate: ";
                string line = text.Split('\n').FirstOrDefault(l => l.StartsWith(prefix, StringComparison.Ordinal));
                if (!text.Contains("listening on") || line == null)
                {
                    Dispose();
                    throw new InvalidOperationException("The stand-in servers did not start:" + Environment.NewLine + text);
                }
                certificate = new X509Certificate2(Convert.FromBase64String(line.Substring(prefix.Length).Trim()));
                using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Add(certificate);
                }
            }

            private string Output
            {
                get { lock (output) return output.ToString(); }
            }

            /// <summary>
            /// A task link of the custom URL scheme: the portal's package of the form operation
            /// for the document, in Base64 after the scheme.
            /// </summary>
            public string TaskLink(string documentId, string operation)
            {
                string package = System.Security.SecurityElement.Escape(Address + "?package=" + documentId + "&op=" + operation);
                return "call-signer://" + Base64("<signString type=\"" + operation + "\"><data><url>" + package + "</url><task>" + documentId + "</task></data></signString>");
            }

            public void Put(string name, byte[] data)
            {
                using (var client = new WebClient())
                    client.UploadData(Address + "?doc=" + Uri.EscapeDataString(name), "PUT", data);
            }

            /// <summary>The document stored under name, null when there is none.</summary>
            public byte[] Document(string name) => Get("doc=" + Uri.EscapeDataString(name));

            public string Status(string id)
            {
                byte[] status = Get("status=" + Uri.EscapeDataString(id));
                return status == null ? null : Encoding.UTF8.GetString(status);
            }

            /// <summary>The requests the portal served, "METHOD path?query" each.</summary>
            public string[] Requests() => Encoding.UTF8.GetString(Get("requests")).Split('\n');

            private byte[] Get(string query)
            {
                using (var client = new WebClient())
                {
                    try
                    {
                        return client.DownloadData(Address + "?" + query);
                    }
                    catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                    {
                        return null;
                    }
                }
            }

            public void Dispose()
            {
                if (certificate != null)
                {
                    using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
                    {
                        store.Open(OpenFlags.ReadWrite);
                        store.Remove(certificate);
                    }
                }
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

        /// <summary>
        /// A folder of its own for a test's files, removed on Dispose.
        /// </summary>
        private sealed class TempFolder : IDisposable
        {
            private readonly string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "IntegrationJobs-" + Guid.NewGuid().ToString("N"));

            public TempFolder() => Directory.CreateDirectory(root);

            public string Path(string name) => System.IO.Path.Combine(root, name);

            public string Write(string name, string text)
            {
                File.WriteAllText(Path(name), text);
                return Path(name);
            }

            /// <summary>A PDF of blank A4 pages made with PDFsharp.</summary>
            public string CreatePdf(string name, int pages)
            {
                using (var document = new PdfDocument())
                {
                    for (int i = 0; i < pages; i++)
                        document.AddPage();
                    document.Save(Path(name));
                }
                return Path(name);
            }

            public void Dispose()
            {
                try
                {
                    Directory.Delete(root, true);
                }
                catch (IOException)
                {
                    // A program still ending may hold a file; the temp folder is cleared later.
                }
            }
        }

        #endregion
    }
}
