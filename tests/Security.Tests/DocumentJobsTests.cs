using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Signing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using QuameLor.Core;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Document jobs of the signing program run from its start (ProgramHost): open and view,
    /// Office signing, page tools, compression, redaction and area data, signature removal,
    /// saving and printing. Clicking a command is calling the handler its
    /// ribbon item is wired to; the program's dialogs are answered as a user answers them.
    /// </summary>
    public class DocumentJobsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DocumentJobsTests-" + Guid.NewGuid().ToString("N"));

        public DocumentJobsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Open (orb menu) on a PDF with a user password: the file is picked in the open dialog,
        /// a wrong password is refused with an error and the prompt comes again, the right one opens
        /// the document in the viewer with its security read from the file.
        /// </summary>
        [Fact]
        public void OpenPasswordProtectedPdfAsksUntilThePasswordFits()
        {
            string path = WritePdf("locked.pdf", 3, "user-pw", "owner-pw");
            var passwords = new Queue<string>(new[] { "wrong", "user-pw" });
            var errors = new List<string>();

            ProgramHost.Run(new string[0], form =>
            {
                using (new DialogAnswers()
                    .On("DialogForm", dialog => DialogAnswers.ChooseFile(dialog, path))
                    .On("PasswordDlg", dialog => DialogAnswers.EnterPassword(dialog, passwords.Dequeue()))
                    .On("MessageBoxForm", dialog => errors.Add(DialogAnswers.CloseMessageBox(dialog, DialogResult.OK))))
                {
                    Invoke(form, "OnOpenClick", null, EventArgs.Empty);
                    PumpUntil(() => SigningForm.CurrentDocument != null, "the document to open");
                }

                Assert.Empty(passwords);
                Assert.Single(errors);
                Assert.Equal(3, SigningForm.CurrentDocument.GetPageCount());
                Assert.Equal(3, ((pdftron.PDF.PDFViewCtrl)Field(form, "ActiveAreaTool")).GetPageCount());
                Assert.True(Common.DocSecurity.IsSecured);
                Assert.Equal("user-pw", Common.DocSecurity.OpenPass);
                Assert.Equal("user-pw", Common.DocSecurity.UserPass);
                Assert.False(form.Controls.Find("splashPanel", true).Single().Visible);
            });
        }

        /// <summary>
        /// The page tools on an open 4-page PDF: rotate pages turns every page a quarter
        /// turn, remove pages takes the range picked in its dialog, the zoom dialog sets the
        /// viewer's zoom; the document as the program would save it has what the tools did.
        /// </summary>
        [Fact]
        public void PageToolsRotateRemoveAndZoom()
        {
            string path = WritePdf("pages.pdf", 4);
            byte[] edited = null;
            var messages = new List<string>();

            ProgramHost.Run(new string[0], form =>
            {
                OpenInProgram(form, path);
                using (new DialogAnswers()
                    .On("RemovePagesDialog", dialog =>
                    {
                        ((RadioButton)Field(dialog, "m_radio_custom_pages")).Checked = true;
                        ((NumericUpDown)Field(dialog, "m_numeric_start")).Value = 2;
                        ((NumericUpDown)Field(dialog, "m_numeric_end")).Value = 3;
                        ((Button)Field(dialog, "m_btn_ok")).PerformClick();
                    })
                    .On("ZoomDialog", dialog =>
                    {
                        ((NumericUpDown)Field(dialog, "m_numeric_zoom")).Value = 150;
                        ((Button)Field(dialog, "m_btn_ok")).PerformClick();
                    })
                    .On("MessageBoxForm", dialog => messages.Add(DialogAnswers.CloseMessageBox(dialog, DialogResult.OK))))
                {
                    Click(form, "rotatePageButton");
                    PumpUntil(() => SigningForm.CurrentDocument.GetPage(4).GetRotation() == pdftron.PDF.Page.Rotate.e_90 && !Busy(form), "the pages to turn");
                    Click(form, "deletePageButton");
                    Assert.Equal(2, SigningForm.CurrentDocument.GetPageCount());
                    Click(form, "zoomButton");
                    Assert.Equal(1.5, ((pdftron.PDF.PDFViewCtrl)Field(form, "ActiveAreaTool")).GetZoom(), 3);
                }
                edited = (byte[])Invoke(form, "GetDocumentData", SigningForm.CurrentDocument, null);
            });

            Assert.Equal(new[] { "Message_Remove_OK" }, messages);
            using (PdfDocument result = PdfReader.Open(new MemoryStream(edited), PdfDocumentOpenMode.Import))
            {
                Assert.Equal(2, result.PageCount);
                Assert.All(result.Pages.Cast<PdfPage>(), page => Assert.Equal(90, page.Rotate));
            }
        }

        /// <summary>
        /// Insert text: the area dragged in the viewer after the command gets the text typed
        /// into the text dialog, written on the page.
        /// </summary>
        [Fact]
        public void InsertTextWritesTheTypedTextIntoTheDraggedArea()
        {
            string path = WritePdf("text.pdf", 1);
            byte[] edited = null;

            ProgramHost.Run(new string[0], form =>
            {
                OpenInProgram(form, path);
                var viewer = (Control)Field(form, "ActiveAreaTool");
                using (new DialogAnswers().On("SigningSession", dialog =>
                {
                    ((TextBox)Field(dialog, "textBox")).Text = "Approved";
                    ((Button)Field(dialog, "okButton")).PerformClick();
                }))
                {
                    Click(form, "insertTextButton");
                    Drag(viewer, new System.Drawing.Point(40, 40), new System.Drawing.Point(200, 90));
                    PumpUntil(() => SigningForm.CurrentDocument.ContainsUnsavedModification(typeof(QuameLor.Core.DocumentModifications.AddTextModification)), "the text to be written");
                }
                edited = (byte[])Invoke(form, "GetDocumentData", SigningForm.CurrentDocument, null);
            });

            using (PdfDocument result = PdfReader.Open(new MemoryStream(edited), PdfDocumentOpenMode.Import))
            {
                string content = string.Concat(result.Pages[0].Contents.Elements.Select((item, i) => System.Text.Encoding.ASCII.GetString(result.Pages[0].Contents.Elements.GetDictionary(i).Stream.UnfilteredValue)));
                Assert.Contains("BT", content);
                Assert.Contains("ET", content);
            }
        }

        /// <summary>
        /// Split at the current page (the first) writes the first page and the rest into the
        /// two files the split dialog names.
        /// </summary>
        [Fact]
        public void SplitWritesBothParts()
        {
            string path = WritePdf("split.pdf", 3);
            var messages = new List<string>();

            ProgramHost.Run(new string[0], form =>
            {
                OpenInProgram(form, path);
                using (new DialogAnswers()
                    .On("SplitDialog", dialog => ((Button)Field(dialog, "okButton")).PerformClick())
                    .On("MessageBoxForm", dialog => messages.Add(DialogAnswers.CloseMessageBox(dialog, DialogResult.OK))))
                {
                    Click(form, "splitButton");
                    PumpUntil(() => messages.Count > 0, "the split to end");
                }
            });

            Assert.Equal(new[] { "Message_Split_Success" }, messages);
            using (PdfDocument first = PdfReader.Open(Path.Combine(folder, "split_1.pdf"), PdfDocumentOpenMode.Import))
            using (PdfDocument second = PdfReader.Open(Path.Combine(folder, "split_2.pdf"), PdfDocumentOpenMode.Import))
            {
                Assert.Equal(1, first.PageCount);
                Assert.Equal(2, second.PageCount);
            }
        }

        /// <summary>
        /// Compress sends the open document to the LTD service (the stand-in on 127.0.0.1,
        /// the program pointed at it by its service address setting), reports the reduction and
        /// shows the compressed document in place of the original.
        /// </summary>
        [Fact]
        public void CompressReplacesTheDocumentWithTheServicesSmallerCopy()
        {
            string path = WritePdf("big.pdf", 2, drawing: true);
            long original = new FileInfo(path).Length;
            var messages = new List<string>();

            using (var servers = new StandInServers())
            {
                PointLtdServiceAt(servers.BaseUrl + "ltd/ltd.asmx");
                ProgramHost.Run(new string[0], form =>
                {
                    OpenInProgram(form, path);
                    using (new DialogAnswers().On("MessageBoxForm", dialog => messages.Add(DialogAnswers.CloseMessageBox(dialog, DialogResult.OK))))
                    {
                        Click(form, "compressButton");
                        PumpUntil(() => (bool)Field(form, "isCompressed"), "the compressed document");
                    }
                    byte[] shown = (byte[])Invoke(form, "GetDocumentData", SigningForm.CurrentDocument, null);
                    Assert.True(shown.Length < original / 2, shown.Length + " of " + original + " bytes");
                    Assert.Equal(2, SigningForm.CurrentDocument.GetPageCount());
                });
                Assert.Contains("POST /ltd/ltd.asmx -> 200", servers.Output);
            }
            Assert.Equal(new[] { "Message_Compressed" }, messages);
        }

        /// <summary>
        /// In the KB mode a document opened from a protected folder is saved into the safe
        /// folder (both set in the registry), its source left as it was.
        /// </summary>
        [Fact]
        public void SaveOfADocumentFromAProtectedFolderGoesToTheSafeFolder()
        {
            string protectedFolder = Path.Combine(folder, "protected");
            string safeFolder = Path.Combine(folder, "safe");
            Directory.CreateDirectory(protectedFolder);
            string path = WritePdf(Path.Combine("protected", "contract.pdf"), 2);
            byte[] source = File.ReadAllBytes(path);
            var messages = new List<string>();

            using (var registry = new LoginAgentHost.RegistryValues())
            {
                registry.Set(SignerUserKey, "SpecMode", "TelroTix");
                registry.Set(SignerMachineKey + @"\KB", "ForbiddenSigningDirs", protectedFolder);
                registry.Set(SignerMachineKey + @"\KB", "DefaultSaveFolder", safeFolder);
                ProgramHost.Run(new string[0], form =>
                {
                    OpenInProgram(form, path);
                    using (new DialogAnswers().On("MessageBoxForm", dialog => messages.Add(DialogAnswers.CloseMessageBox(dialog, DialogResult.OK))))
                    {
                        Click(form, "rotatePageButton");
                        PumpUntil(() => !Busy(form), "the pages to turn");
                        Click(form, "orbSaveItem");
                    }
                });
            }

            Assert.Equal(new[] { "Message_KB_DocumentSavedToSafeLocation" }, messages);
            Assert.Equal(source, File.ReadAllBytes(path));
            using (PdfDocument saved = PdfReader.Open(Path.Combine(safeFolder, "contract.pdf"), PdfDocumentOpenMode.Import))
            {
                Assert.Equal(2, saved.PageCount);
                Assert.Equal(90, saved.Pages[0].Rotate);
            }
        }

        /// <summary>
        /// Print: a document whose permissions forbid printing is refused before the print
        /// dialog; a printable one gets the print dialog set to its page range and is handed to
        /// the PrintDocument. (Mono here has no printer installed: printing then ends with the
        /// program's print error.)
        /// </summary>
        [Fact]
        public void PrintRefusesAProtectedDocumentAndHandsAnOpenOneToThePrinter()
        {
            string locked = WritePdf("noprint.pdf", 1, "", "owner-pw", document => document.SecuritySettings.PermitPrint = false);
            string open = WritePdf("print.pdf", 3);
            var messages = new List<string>();
            int dialogs = 0;
            int maximumPage = 0;

            ProgramHost.Run(new string[0], form =>
            {
                DialogAnswers PrintAnswers() => new DialogAnswers()
                    .On("MessageBoxForm", dialog => messages.Add(DialogAnswers.CloseMessageBox(dialog, DialogResult.OK)))
                    .On("DialogForm", dialog =>
                    {
                        dialogs++;
                        maximumPage = ((PrintDialog)Field(form, "printDialog")).PrinterSettings.MaximumPage;
                        ((Button)dialog.AcceptButton).PerformClick();
                    });

                OpenInProgram(form, locked);
                using (PrintAnswers())
                    Click(form, "orbPrintItem");
                Assert.Equal(0, dialogs);
                Assert.Equal(new[] { "Error_Protected_Print" }, messages);

                OpenInProgram(form, open);
                using (PrintAnswers())
                {
                    Click(form, "orbPrintItem");
                    PumpUntil(() => messages.Count == 2, "the print to end");
                }
            });

            Assert.Equal(1, dialogs);
            Assert.Equal(3, maximumPage);
            Assert.Equal(new[] { "Error_Protected_Print", "Error_Print" }, messages);
        }

        // ---- inputs ----

        private const string SignerUserKey = @"HKEY_CURRENT_USER\Software\Dalvavia\Long-Term Docs Signer";
        private const string SignerMachineKey = @"HKEY_LOCAL_MACHINE\Software\Dalvavia\Long-Term Docs Signer";

        /// <summary>
        /// A PDF of A4 pages (blank, or with uncompressed drawings), encrypted when a user
        /// password is given.
        /// </summary>
        private string WritePdf(string name, int pages, string userPassword = null, string ownerPassword = null, Action<PdfDocument> configure = null, bool drawing = false)
        {
            string path = Path.Combine(folder, name);
            using (var document = new PdfDocument())
            {
                document.Options.NoCompression = drawing;
                document.Options.CompressContentStreams = !drawing;
                for (int i = 0; i < pages; i++)
                {
                    PdfPage page = document.AddPage();
                    if (!drawing)
                        continue;
                    using (var graphics = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
                        for (int line = 0; line < 2000; line++)
                            graphics.DrawLine(PdfSharp.Drawing.XPens.Black, 10, 10 + line % 800, 500, 10 + line % 800);
                }
                if (userPassword != null)
                {
                    document.SecuritySettings.UserPassword = userPassword;
                    document.SecuritySettings.OwnerPassword = ownerPassword;
                }
                configure?.Invoke(document);
                document.Save(path);
            }
            return path;
        }

        /// <summary>
        /// The program's LTD service address (its setting Long_Term_Docs_Signer_LTDService_LTDWebService),
        /// set for this process.
        /// </summary>
        private static void PointLtdServiceAt(string url)
        {
            Type settings = typeof(SigningForm).Assembly.GetType("QuameLor.Properties.Settings");
            var instance = (System.Configuration.ApplicationSettingsBase)settings.GetProperty("Default").GetValue(null);
            instance["Long_Term_Docs_Signer_LTDService_LTDWebService"] = url;
            var converter = (System.Web.Services.Protocols.SoapHttpClientProtocol)typeof(SigningForm).Assembly.GetType("App.Signing.AppSettings").GetProperty("WebPdfConverter").GetValue(null);
            converter.Url = url;
        }

        // ---- driving the program ----

        /// <summary>
        /// Open (orb menu) with the file picked in the open dialog; waits for the document.
        /// </summary>
        private static void OpenInProgram(SigningForm form, string path)
        {
            PDFDocEx before = SigningForm.CurrentDocument;
            using (new DialogAnswers().On("DialogForm", dialog => DialogAnswers.ChooseFile(dialog, path)))
            {
                Invoke(form, "OnOpenClick", null, EventArgs.Empty);
                PumpUntil(() => SigningForm.CurrentDocument != null && SigningForm.CurrentDocument != before && !Busy(form), "the document to open");
            }
        }

        /// <summary>
        /// A left-button drag in the control from one point to another.
        /// </summary>
        private static void Drag(Control control, System.Drawing.Point from, System.Drawing.Point to)
        {
            Invoke(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Invoke(control, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            Invoke(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        /// <summary>
        /// A click on the ribbon item (or orb menu item) of that name.
        /// </summary>
        private static void Click(SigningForm form, string item)
        {
            ((RibbonItem)Field(form, item)).PerformClick();
        }

        /// <summary>
        /// True while the window shows its wait screen (a worker is running).
        /// </summary>
        private static bool Busy(SigningForm form)
        {
            return Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.GetType().Name == "WaitDlg");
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

        private static object Field(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field.GetValue(field.IsStatic ? null : target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Runs the UI thread's messages (background workers' completions, dialogs) until
        /// condition holds.
        /// </summary>
        private static void PumpUntil(Func<bool> condition, string what, int seconds = 30)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("Waited in vain for " + what + "; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "'")));
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The stand-in servers (stubs/Servers) on a free port of 127.0.0.1, their output kept.
        /// </summary>
        private sealed class StandInServers : IDisposable
        {
            private readonly System.Diagnostics.Process process;
            private readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

            public string BaseUrl { get; }

            public StandInServers()
            {
                int port = LoginAgentHost.FreePort();
                BaseUrl = "http://127.0.0.1:" + port + "/";
                string exe = Path.Combine(TestPaths.ProjectOutput("stubs/Servers"), "StubServers.exe");
                process = new System.Diagnostics.Process
                {
                    StartInfo = new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" " + port)
                    {
                        UseShellExecute = false,
                        WorkingDirectory = Path.GetDirectoryName(exe),
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                    },
                };
                process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
                process.ErrorDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                DateTime deadline = DateTime.UtcNow.AddSeconds(30);
                while (!Output.Contains("listening on"))
                {
                    if (process.HasExited || DateTime.UtcNow > deadline)
                    {
                        Dispose();
                        throw new InvalidOperationException("The stand-in servers did not start: " + Output);
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }

            public string Output
            {
                get { lock (output) return output.ToString(); }
            }

            public void Dispose()
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit(10000);
                }
                process.Dispose();
            }
        }

        /// <summary>
        /// Answers the modal dialogs the program shows while it is active: a timer on the UI
        /// thread finds each new dialog by its type name and hands it to the answer given for it.
        /// A dialog with no answer fails the test (it is closed, its type named).
        /// </summary>
        private sealed class DialogAnswers : IDisposable
        {
            private readonly Dictionary<string, Action<Form>> answers = new Dictionary<string, Action<Form>>();
            private readonly HashSet<Form> seen = new HashSet<Form>();
            private readonly Timer timer = new Timer { Interval = 100 };
            private readonly List<string> unexpected = new List<string>();

            public DialogAnswers()
            {
                seen.UnionWith(Application.OpenForms.Cast<Form>());
                timer.Tick += OnTick;
                timer.Start();
            }

            public DialogAnswers On(string typeName, Action<Form> answer)
            {
                answers[typeName] = answer;
                return this;
            }

            private void OnTick(object sender, EventArgs e)
            {
                // A dialog shown again (the same form, e.g. the password prompt after a wrong
                // password) is answered again.
                seen.RemoveWhere(f => !f.Visible);
                foreach (Form dialog in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!dialog.Visible || !dialog.Modal || seen.Contains(dialog))
                        continue;
                    seen.Add(dialog);
                    if (answers.TryGetValue(dialog.GetType().Name, out Action<Form> answer))
                    {
                        // Posted, so that a dialog the answer opens (e.g. a message after OK) is
                        // answered by the next ticks.
                        Form shown = dialog;
                        dialog.BeginInvoke(new MethodInvoker(() => answer(shown)));
                    }
                    else
                    {
                        unexpected.Add(dialog.GetType().Name + " '" + dialog.Text + "'" + (dialog.GetType().Name == "MessageBoxForm" ? ": " + MessageText(dialog) : ""));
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

            /// <summary>
            /// Mono's file dialog: the path typed into its file name box, then Open/Save.
            /// </summary>
            public static void ChooseFile(Form dialog, string path)
            {
                ComboBox name = All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox));
                name.Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            }

            public static void EnterPassword(Form dialog, string password)
            {
                All(dialog).OfType<TextBox>().Single().Text = password;
                ((Button)dialog.AcceptButton).PerformClick();
            }

            public static string CloseMessageBox(Form dialog, DialogResult result)
            {
                string text = MessageText(dialog);
                dialog.DialogResult = result;
                return text;
            }

            private static string MessageText(Form dialog)
            {
                FieldInfo field = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                return field?.GetValue(dialog) as string ?? dialog.Text;
            }
        }
    }
}
