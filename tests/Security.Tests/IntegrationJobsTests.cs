using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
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
    /// operations script (J19), Web-API tasks (J20), browser native messaging (J21), custom links
    /// and Outlook tasks (J22), repeated tasks (J23) and the card API test mode (J24).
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
        /// J19: "/runscript ops.xml" opens a PDF, saves it as another file and ends the program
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
        /// J19 rules: an operation the program does not know is dropped and the rest of the script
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
        /// J21: started as Chrome starts a native messaging host, the program answers the
        /// length-prefixed JSON requests on its standard input: connect keeps the session open,
        /// the version request is answered and ends it.
        /// </summary>
        [Fact]
        public void ChromeNativeMessagingAnswersConnectAndVersion()
        {
            using (var signer = new SignerProcess(ChromeArguments))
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
        /// J21 rules: Firefox's start (manifest path and extension id) is recognised too; a
        /// request the host does not know is answered with an error and ends the session, as
        /// does a browser that closes the pipe.
        /// </summary>
        [Fact]
        public void NativeMessagingAnswersUnknownRequestsAndClosedInputWithErrors()
        {
            using (var folder = new TempFolder())
            {
                string manifest = folder.Write("signer.json", "{}");
                using (var signer = new SignerProcess(manifest, "signer@vendor.example"))
                {
                    signer.WriteMessage("{\"request\":\"reboot\"}");
                    JObject reply = signer.ReadMessage();
                    Assert.Equal("error", (string)reply["response"]);
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(30)));
                }

                using (var signer = new SignerProcess(ChromeArguments))
                {
                    signer.CloseInput();
                    Assert.Equal("error", (string)signer.ReadMessage()["response"]);
                    Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(30)));
                }
            }
        }

        /// <summary>
        /// J23: the repeated tasks switch runs the task after the count (here an operations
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
        /// J23 rule: a count that is no positive number runs nothing.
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
                        Assert.True(signer.WaitForExit(TimeSpan.FromSeconds(60)));
                    Assert.False(File.Exists(output));
                }
            }
        }

        /// <summary>
        /// J24: with the special mode CardApiTest set, the card test switch shows the card API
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
        /// J24 rule: without the CardApiTest mode the card test switch ends the program without a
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
        /// Runs App.Signing.Program.Main in this process on an STA thread; when a visible form of
        /// type T is shown, onShown runs with it on the UI thread, then every open form is closed.
        /// False when Main returned without showing one (or none came within the timeout).
        /// </summary>
        private static bool RunMain<T>(string[] args, Action<T> onShown, int timeoutSeconds = 60) where T : Form
        {
            MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            Exception error = null;
            bool shown = false;
            var thread = new Thread(() =>
            {
                using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    DateTime deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
                    timer.Tick += (sender, e) =>
                    {
                        T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                        if (form == null && DateTime.UtcNow < deadline)
                            return;
                        timer.Stop();
                        try
                        {
                            if (form != null)
                            {
                                shown = true;
                                onShown(form);
                            }
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        finally
                        {
                            foreach (Form open in Application.OpenForms.Cast<Form>().Reverse().ToList())
                                open.Close();
                        }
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
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(TimeSpan.FromSeconds(timeoutSeconds + 30)))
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
                process.Start();
                process.BeginErrorReadLine();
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
