using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using App.Signing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.PELDERIA;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// J16: redaction, anonymisation and area data, as the program starts them: a portal's
    /// anonymize or get-area task link (the custom URL scheme the browser hands the program), its
    /// package (the task's PDF) fetched from the portal and checked, the PDF shown in a signing
    /// window where the user draws the area and confirms it.
    /// The answer goes back to the portal at an address built from hidden strings
    /// (FormData.BaseUrl: scheme + StringCrypt SLASHES + host + StringCrypt COLON + port), which is
    /// no URL with the placeholders, so the tests read the task's result as the program hands it to
    /// the answer (the form data the link handler sends).
    /// </summary>
    public class RedactionJobsTests
    {
        /// <summary>Where the test PDF writes its two words (Helvetica 24, page points).</summary>
        private const double SecretX = 72, SecretY = 700, PublicY = 400;

        /// <summary>
        /// J16 redact: in the anonymize task's window, the area drawn over one word and confirmed
        /// is redacted in the task's document: that word's text is gone from the page content, a
        /// filled box covers the area, and the text outside it stays.
        /// </summary>
        [Fact]
        public void AnonymizeTaskRedactsTheDrawnAreaOfThePortalsPdf()
        {
            FormAnonymizeData task = RunTask("anonymize", form => form.AnonymizeData, (form, data) => data.Result == CUSResult.OK);

            using (PdfDocument result = PdfReader.Open(new MemoryStream(task.Output), PdfDocumentOpenMode.Import))
            {
                Assert.Equal(1, result.PageCount);
                CSequence content = ContentReader.ReadContent(result.Pages[0]);
                string text = string.Concat(Strings(content));
                Assert.DoesNotContain("SECRET", text);
                Assert.Contains("PUBLIC", text);
                Assert.Contains(FilledBoxes(content), box => box[0] <= 61 && box[1] <= 691 && box[2] >= 299 && box[3] >= 739);
            }
        }

        /// <summary>
        /// J16 anonymise: the anonymize task ends with the result OK and the whole redacted
        /// document as its output (what the answer to the portal carries), and its window closes
        /// by itself; the task's own document is left as the portal sent it.
        /// </summary>
        [Fact]
        public void AnonymizeTaskHandsTheRedactedDocumentToTheAnswerAndCloses()
        {
            // Done once the window has closed itself with the result.
            FormAnonymizeData task = RunTask("anonymize", form => form.AnonymizeData, (form, data) => data.Result == CUSResult.OK && !form.Visible);

            Assert.Contains("SECRET", string.Concat(Strings(ReadPage(task.PDFData))));
            Assert.NotEqual(task.PDFData, task.Output);
            Assert.Equal("%PDF", Encoding.ASCII.GetString(task.Output, 0, 4));
        }

        /// <summary>
        /// J16 area data: the get-area task hands back the page and the box (page points) the
        /// user drew and confirmed, with the result OK, and its window closes by itself.
        /// </summary>
        [Fact]
        public void GetAreaTaskHandsBackTheDrawnPageAndBox()
        {
            FormGetAreaData task = RunTask("getarea", form => form.AreaDataForm, (form, data) => data.Result == CUSResult.OK && !form.Visible);

            Assert.Equal(1, task.Page);
            Assert.InRange(task.X1, 58, 62);
            Assert.InRange(task.Y1, 688, 692);
            Assert.InRange(task.X2, 298, 302);
            Assert.InRange(task.Y2, 738, 742);
        }

        /// <summary>
        /// Runs the program with the portal's task link for operation (its PDF: the two words),
        /// draws the area around the secret word in the task's window and confirms it; returns the
        /// task's form data once done holds for it.
        /// </summary>
        private static T RunTask<T>(string operation, Func<SigningForm, T> taskOf, Func<SigningForm, T, bool> done) where T : FormData
        {
            T task = null;
            var messages = new List<string>();
            QuameLor.Core.Common.InvokeFlags flags = QuameLor.Core.Common.InvocationFlags;
            using (var portal = new Portal())
            {
                portal.Put("17", TextPdf());
                try
                {
                    ProgramHost.Run(new[] { portal.TaskLink("17", operation) }, form =>
                    {
                        task = taskOf(form);
                        Assert.NotNull(task);
                        using (var driver = new Ui.DialogDriver(messages))
                        {
                            Ui.PumpUntil(() => SigningForm.CurrentDocument != null, 30, "the task's PDF to open", messages);
                            Ui.DragArea(SigningForm.ActiveAreaTool, 1, 60, 690, 300, 740);
                            Ui.Field<System.Windows.Forms.Button>(form, "redactTool").PerformClick();
                            Ui.PumpUntil(() => done(form, task), 60, "the task's result", messages);
                        }
                    }, 120);
                }
                finally
                {
                    typeof(QuameLor.Core.Common).GetProperty("InvocationFlags").SetValue(null, flags);
                }
                Assert.Contains("GET /portal.ashx?package=17&op=" + operation, portal.Requests());
            }
            return task;
        }

        // ---- the task's PDF and reading the result ----

        /// <summary>
        /// One A4 page with "SECRET" high up and "PUBLIC" lower down, in the standard Helvetica.
        /// </summary>
        private static byte[] TextPdf()
        {
            using (var document = new PdfDocument())
            {
                PdfPage page = document.AddPage();
                var font = new PdfDictionary(document);
                font.Elements.SetName("/Type", "/Font");
                font.Elements.SetName("/Subtype", "/Type1");
                font.Elements.SetName("/BaseFont", "/Helvetica");
                document.Internals.AddObject(font);
                var fonts = new PdfDictionary(document);
                fonts.Elements.SetReference("/F1", font);
                page.Resources.Elements["/Font"] = fonts;
                string content = "BT /F1 24 Tf " + SecretX + " " + SecretY + " Td (SECRET) Tj ET\nBT /F1 24 Tf " + SecretX + " " + PublicY + " Td (PUBLIC) Tj ET\n";
                page.Contents.CreateSingleContent().Stream.Value = Encoding.ASCII.GetBytes(content);
                var output = new MemoryStream();
                document.Save(output, false);
                return output.ToArray();
            }
        }

        private static CSequence ReadPage(byte[] pdf)
        {
            using (PdfDocument document = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import))
                return ContentReader.ReadContent(document.Pages[0]);
        }

        /// <summary>The string operands of the page's text operators.</summary>
        private static IEnumerable<string> Strings(CSequence content)
        {
            foreach (CObject item in content)
            {
                if (item is COperator op && (op.OpCode.Name == "Tj" || op.OpCode.Name == "TJ" || op.OpCode.Name == "'" || op.OpCode.Name == "\""))
                    foreach (CObject operand in Flatten(op.Operands))
                        if (operand is CString s)
                            yield return s.Value;
                if (item is CSequence nested)
                    foreach (string s in Strings(nested))
                        yield return s;
            }
        }

        private static IEnumerable<CObject> Flatten(CSequence sequence)
        {
            foreach (CObject item in sequence)
            {
                if (item is CSequence nested)
                    foreach (CObject inner in Flatten(nested))
                        yield return inner;
                else
                    yield return item;
            }
        }

        /// <summary>
        /// The rectangles the page fills (re then f), in page space (the current transformation
        /// applied): x1, y1, x2, y2 each.
        /// </summary>
        private static List<double[]> FilledBoxes(CSequence content)
        {
            var boxes = new List<double[]>();
            var pending = new List<double[]>();
            var stack = new Stack<double[]>();
            double[] ctm = { 1, 0, 0, 1, 0, 0 };
            foreach (COperator op in content.OfType<COperator>())
            {
                double[] n = op.Operands.Select(Number).ToArray();
                switch (op.OpCode.Name)
                {
                    case "q": stack.Push(ctm); break;
                    case "Q": ctm = stack.Count > 0 ? stack.Pop() : ctm; break;
                    case "cm":
                        ctm = new[] { n[0] * ctm[0] + n[1] * ctm[2], n[0] * ctm[1] + n[1] * ctm[3], n[2] * ctm[0] + n[3] * ctm[2], n[2] * ctm[1] + n[3] * ctm[3], n[4] * ctm[0] + n[5] * ctm[2] + ctm[4], n[4] * ctm[1] + n[5] * ctm[3] + ctm[5] };
                        break;
                    case "re":
                        double[] a = Transform(ctm, n[0], n[1]), b = Transform(ctm, n[0] + n[2], n[1] + n[3]);
                        pending.Add(new[] { Math.Min(a[0], b[0]), Math.Min(a[1], b[1]), Math.Max(a[0], b[0]), Math.Max(a[1], b[1]) });
                        break;
                    case "f": case "F": case "f*": case "b": case "B": case "b*": case "B*":
                        boxes.AddRange(pending);
                        pending.Clear();
                        break;
                    case "n": case "S": case "s":
                        pending.Clear();
                        break;
                }
            }
            return boxes;
        }

        private static double[] Transform(double[] m, double x, double y) => new[] { x * m[0] + y * m[2] + m[4], x * m[1] + y * m[3] + m[5] };

        private static double Number(CObject operand) => operand is CReal r ? r.Value : operand is CInteger i ? i.Value : 0;

        /// <summary>
        /// The stand-in servers (stubs/Servers) on a free port with their portal, whose certificate
        /// (it signs the task packages) the user trusts for the test (current user's root store).
        /// </summary>
        private sealed class Portal : IDisposable
        {
            private readonly Process process;
            private readonly StringBuilder output = new StringBuilder();
            private readonly X509Certificate2 certificate;

            public string Address { get; }

            public Portal()
            {
                int port = LoginAgentHost.FreePort();
                Address = "http://127.0.0.1:" + port + "/portal.ashx";
                string exe = Path.Combine(TestPaths.ProjectOutput("stubs/Servers"), "StubServers.exe");
                process = new Process { StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true } };
                process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                const string prefix = "Portal certificate: ";
                DateTime deadline = DateTime.UtcNow.AddSeconds(60);
                string text;
                while (!(text = Output).Contains("listening on") && !process.HasExited && DateTime.UtcNow < deadline)
                    Thread.Sleep(100);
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
            /// The custom link of a PELDERIA task: the portal's package of the form operation for
            /// the document, in Base64 after the scheme.
            /// </summary>
            public string TaskLink(string documentId, string operation)
            {
                string package = System.Security.SecurityElement.Escape(Address + "?package=" + documentId + "&op=" + operation);
                string task = "<signString type=\"" + operation + "\"><data><url>" + package + "</url><task>" + documentId + "</task></data></signString>";
                return "call-signer://" + Convert.ToBase64String(Encoding.UTF8.GetBytes(task));
            }

            public void Put(string name, byte[] data)
            {
                using (var client = new WebClient())
                    client.UploadData(Address + "?doc=" + Uri.EscapeDataString(name), "PUT", data);
            }

            /// <summary>The requests the portal served, "METHOD path?query" each.</summary>
            public string[] Requests()
            {
                using (var client = new WebClient())
                    return client.DownloadString(Address + "?requests").Split('\n');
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
    }
}
