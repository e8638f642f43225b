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
    /// Document jobs of the signing program run from its start (ProgramHost): open and view (J2),
    /// Office signing (J8), page tools (J14), compression (J15), redaction and area data (J16),
    /// signature removal, saving and printing (J17). Clicking a command is calling the handler its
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
        /// J2: Open (orb menu) on a PDF with a user password: the file is picked in the open dialog,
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
                Assert.False(((Control)form.Controls.Find("splashPanel", true).Single()).Visible);
            });
        }

        // ---- inputs ----

        /// <summary>
        /// A PDF of blank A4 pages, encrypted when a user password is given.
        /// </summary>
        private string WritePdf(string name, int pages, string userPassword = null, string ownerPassword = null)
        {
            string path = Path.Combine(folder, name);
            using (var document = new PdfDocument())
            {
                for (int i = 0; i < pages; i++)
                    document.AddPage();
                if (userPassword != null)
                {
                    document.SecuritySettings.UserPassword = userPassword;
                    document.SecuritySettings.OwnerPassword = ownerPassword;
                }
                document.Save(path);
            }
            return path;
        }

        // ---- driving the program ----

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
        private static void PumpUntil(Func<bool> condition, string what, int seconds = 60)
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
                        answer(dialog);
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
