using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using App.Signing;

namespace Security.Tests
{
    /// <summary>
    /// Runs the signing program in this process through its own start, App.Signing.Program.Main,
    /// on an STA thread, with the Visual C++ runtime registered as an installer registers it (Mono's
    /// registry, restored after). When the main window is shown, the test's callback runs with it
    /// on the UI thread; then the program's forms are closed so that Main returns.
    /// </summary>
    internal static class ProgramHost
    {
        private static bool stuck;

        /// <summary>
        /// Where the Visual C++ redistributable records its installation (RuntimeChecker reads it).
        /// </summary>
        private const string RuntimeKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\";

        /// <summary>
        /// The login agent switch (RegistrySettings.LoginAgent.GetEnabled: the placeholder of its
        /// hidden name). The program asks the agent when its window is shown and starts one when
        /// none answers; only the tests of the login through the agent (loginAgent) let it.
        /// </summary>
        private const string LoginAgentKey = @"HKEY_LOCAL_MACHINE\Software\Dalvavia\Long-Term Docs Signer\LoginAgent";

        /// <summary>
        /// timeoutSeconds bounds, each on its own, the wait for the main window and the callback:
        /// a callback still running after it (a dialog nobody answers) ends in a TimeoutException
        /// naming the open forms, which are then closed, the topmost first.
        /// </summary>
        public static void Run(string[] args, Action<SigningForm> onShown, int timeoutSeconds = 60, bool loginAgent = false)
        {
            // A run that never returned still holds the one UI thread: the later runs fail at once.
            if (stuck)
                throw new InvalidOperationException("An earlier run of Program.Main did not return; the UI thread is still held.");
            MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            Exception error = null;
            bool shown = false;
            System.Threading.Tasks.Task finished = UiThread.Post(() =>
            {
                using (var registry = new LoginAgentHost.RegistryValues())
                using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                using (var watchdog = new System.Windows.Forms.Timer { Interval = 500 })
                using (var wake = new Control())
                {
                    wake.CreateControl();
                    registry.Set(RuntimeKey + (Environment.Is64BitProcess ? "x64" : "x86"), "Installed", 1);
                    registry.Set(LoginAgentKey, "S291806", loginAgent ? 1 : 0);
                    DateTime deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
                    bool closing = false;
                    DateTime closed = DateTime.MaxValue;
                    timer.Tick += (sender, e) =>
                    {
                        if (closing)
                        {
                            // What the program shows while it ends (an error dialog of Main, a
                            // prompt) is closed too, the topmost first, until Main returns.
                            Form open = Application.OpenForms.Cast<Form>().LastOrDefault();
                            if (open != null)
                                open.Close();
                            else if (DateTime.UtcNow - closed > TimeSpan.FromSeconds(1))
                            {
                                // All closed and Main still runs: the window was closed while a
                                // modal loop ran below the callback (a message box shown before
                                // it), which took the quit.
                                closed = DateTime.MaxValue;
                                EndMessageLoop();
                            }
                            return;
                        }
                        SigningForm form = Application.OpenForms.OfType<SigningForm>().FirstOrDefault(f => f.Visible);
                        if (form == null && DateTime.UtcNow < deadline)
                            return;
                        // While the callback runs, the watchdog's ticks reach the dialogs it waits on.
                        timer.Stop();
                        deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
                        watchdog.Start();
                        try
                        {
                            if (form == null)
                                throw new TimeoutException("The main window was not shown within " + timeoutSeconds + " s; open: " + OpenForms());
                            shown = true;
                            onShown(form);
                        }
                        catch (Exception ex)
                        {
                            error = error ?? ex;
                        }
                        finally
                        {
                            watchdog.Stop();
                            closing = true;
                            closed = DateTime.UtcNow;
                            bool closedByProgram = form != null && form.IsDisposed;
                            CloseOpenForms();
                            timer.Start();
                            if (closedByProgram)
                                EndMessageLoop();
                        }
                    };
                    watchdog.Tick += (sender, e) =>
                    {
                        if (DateTime.UtcNow < deadline)
                            return;
                        error = error ?? new TimeoutException("The test did not end within " + timeoutSeconds + " s; open: " + OpenForms());
                        Application.OpenForms.Cast<Form>().LastOrDefault()?.Close();
                        // Mono's modal loop looks at its dialog's result only when a message comes
                        // (a timer's tick is none).
                        wake.BeginInvoke(new Action(() => { }));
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
                        // Windows still open when Main returns end with the process.
                        CloseOpenForms();
                        EndRun();
                    }
                }
            });
            if (!finished.Wait(TimeSpan.FromSeconds(2 * timeoutSeconds + 60)))
            {
                stuck = true;
                throw new TimeoutException("Program.Main did not return after its forms were closed.");
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            if (!shown)
                throw new InvalidOperationException("Program.Main returned without showing the main window.");
        }

        /// <summary>
        /// What the end of the program's process would clear, on the UI thread after Main has
        /// returned: a quit message left over (EndMessageLoop's, after the window's own) would end
        /// the next run's loop at once; the program keeps its document (and whether it is a new,
        /// unsaved one) and whether it went offline in static fields. The next start begins anew.
        /// </summary>
        internal static void EndRun()
        {
            Application.DoEvents();
            SigningForm.CurrentDocument?.Close();
            SigningForm.CurrentDocument = null;
            SigningForm.IsFresh = false;
            QuameLor.Core.Common.Connection = new QuameLor.Core.Common.ConnectionInfo();
        }

        private static string OpenForms()
        {
            return string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "'"));
        }

        /// <summary>
        /// Ends Application.Run of a main window that the program closed while the callback ran
        /// the messages itself (e.g. after an upload): Mono's loop then waits for a quit message
        /// that it posts to that window, which no longer exists; the quit goes to the thread.
        /// </summary>
        private static void EndMessageLoop()
        {
            const BindingFlags all = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type thread = typeof(Application).GetNestedType("MWFThread", all);
            object current = thread?.GetProperty("Current", all)?.GetValue(null);
            if (current == null || !(thread.GetProperty("Context", all).GetValue(current) is ApplicationContext context))
                return;
            context.MainForm = null;
            typeof(Application).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostQuitMessage", all).Invoke(null, new object[] { 0 });
        }

        private static void CloseOpenForms()
        {
            foreach (Form open in Application.OpenForms.Cast<Form>().Reverse().ToList())
                open.Close();
        }

        /// <summary>
        /// The one STA thread the program's runs take turns on. Mono's WinForms posts every
        /// BackgroundWorker completion (WindowsFormsSynchronizationContext) to a control made on
        /// the first UI thread of the process, so a run on a later thread would never see one.
        /// </summary>
        internal static class UiThread
        {
            private static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();
            private static Thread thread;

            /// <summary>
            /// Queues body; the task ends when it has run (faulted when it threw).
            /// </summary>
            public static System.Threading.Tasks.Task Post(Action body)
            {
                var finished = new System.Threading.Tasks.TaskCompletionSource<bool>();
                lock (work)
                {
                    if (thread == null)
                    {
                        thread = new Thread(() =>
                        {
                            foreach (Action next in work.GetConsumingEnumerable())
                                next();
                        });
                        thread.IsBackground = true;
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                    }
                }
                work.Add(() =>
                {
                    try
                    {
                        body();
                        finished.SetResult(true);
                    }
                    catch (Exception ex)
                    {
                        finished.SetException(ex);
                    }
                });
                return finished.Task;
            }
        }
    }
}
