using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;
using CertificateFilters;
using Newtonsoft.Json;
using QuameLor.Core.Login.Agent;
using QuameLor.Core.Login.Agent.Requests;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The login agent (004_App) run as a user runs it, pointed at the stand-in LTD/QWS servers,
    /// and asked over its pipes by the signing program's own clients; its start
    /// is run in this process.
    /// </summary>
    public class LoginAgentTests
    {
        /// <summary>
        /// The agent's own start (AgentInfo.Main "start", in this process) shows its window
        /// with the tray icon, whose menu holds About and Quit: About shows the agent's title,
        /// version and copyright; Quit ends the agent, Main returns and its handshake pipe is gone.
        /// </summary>
        [Fact]
        public void StartShowsTrayMenuAndQuitEndsAgent()
        {
            QuameLor.Core.Util.Initialize("Security.Tests");
            Assembly agent = typeof(App.MainForm).Assembly;
            MethodInfo main = agent.GetType("App.AgentInfo").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var texts = new ResourceManager("QuameLor.Core.Languages.language", agent);
            string pipeFile = Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + QuameLor.Core.Util.GetLoginAgentPipeName());
            var messages = new List<string>();
            string[] menu = null;
            bool trayShown = false, listening = false, aboutEnabledAfter = false, quitEnded = false;
            Exception error = null;

            // On the UI thread of the signing program's runs (ProgramHost): Mono's WinForms posts
            // through a control made on the process's first UI thread.
            Task run = ProgramHost.UiThread.Post(() =>
            {
                using (var dialogs = new Ui.DialogDriver(messages) { AcceptMessages = true })
                using (var timer = new Timer { Interval = 100 })
                {
                    DateTime deadline = DateTime.UtcNow.AddSeconds(20);
                    timer.Tick += (sender, e) =>
                    {
                        App.MainForm form = Application.OpenForms.OfType<App.MainForm>().FirstOrDefault();
                        if (form == null && DateTime.UtcNow < deadline)
                            return;
                        timer.Stop();
                        if (form == null)
                        {
                            error = new TimeoutException("The agent's window was not shown within 20 s.");
                            return;
                        }
                        try
                        {
                            NotifyIcon tray = Ui.Field<NotifyIcon>(form, "notifyIcon");
                            trayShown = tray.Visible && tray.Icon != null;
                            listening = File.Exists(pipeFile);
                            ToolStripItemCollection items = tray.ContextMenuStrip.Items;
                            menu = items.Cast<ToolStripItem>().Select(i => i is ToolStripSeparator ? "-" : i.Text).ToArray();
                            // The about box is answered by the dialog driver.
                            items[0].PerformClick();
                            aboutEnabledAfter = items[0].Enabled;
                            items[items.Count - 1].PerformClick();
                            quitEnded = form.IsDisposed;
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        finally
                        {
                            if (!form.IsDisposed)
                                form.Close();
                        }
                    };
                    timer.Start();
                    try
                    {
                        main.Invoke(null, new object[] { new[] { "start" } });
                    }
                    catch (TargetInvocationException ex)
                    {
                        error = error ?? ex.InnerException;
                    }
                    // Quit's Close and Application.Exit each post a quit message: the one left
                    // over would end the next run's loop at once.
                    Application.DoEvents();
                }
            });
            Assert.True(run.Wait(TimeSpan.FromSeconds(30)), "AgentInfo.Main did not return");
            if (error != null)
                throw new Exception("The agent's run failed", error);

            Assert.True(trayShown);
            Assert.True(listening);
            Assert.Equal(new[] { texts.GetString("ctxMenu_About"), "-", texts.GetString("ctxMenu_Quit") }, menu);
            string about = Assert.Single(messages);
            Assert.Contains(texts.GetString("ctxMenu_About"), about);
            Assert.Contains(agent.GetCustomAttribute<AssemblyTitleAttribute>().Title + " v.", about);
            Assert.Contains(agent.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright, about);
            Assert.True(aboutEnabledAfter);
            Assert.True(quitEnded);
            Assert.False(File.Exists(pipeFile));
        }

        private static LoginVerificationResponse GetLoginData(string pipeID, int timeout = 5000)
        {
            using (var pipe = new LoginAgentCommunicationPipeClient(pipeID))
            {
                // The client decrypts the agent's encrypted reply itself (Encrypt is set).
                string reply = pipe.SendRequest(new LoadLoginRequest(true), true, timeout);
                return JsonConvert.DeserializeObject<LoginVerificationResponse>(reply);
            }
        }

        /// <summary>
        /// HELLO is answered with the agent's id and the id of a new communication pipe.
        /// </summary>
        [Fact]
        public void HandshakeAnswersAgentIdAndNewPipe()
        {
            using (var agent = new LoginAgentHost())
            {
                LoginAgentHandshakeResponse response = agent.Handshake(null);

                Assert.Matches("^[A-Za-z0-9]{12}$", response.AgentID);
                Assert.Equal(agent.FirstHandshake.AgentID, response.AgentID);
                Assert.Matches("^[0-9a-fA-F-]{15}000$", response.CommnunicationPipeID);
                Assert.NotEqual(agent.FirstHandshake.CommnunicationPipeID, response.CommnunicationPipeID);
            }
        }

        /// <summary>
        /// GET_LOGIN_DATA with ForceReload checks the user against both services and answers
        /// what each stand-in server said.
        /// </summary>
        [Fact]
        public void LoginDataComesFromBothServices()
        {
            using (var agent = new LoginAgentHost())
            {
                LoginVerificationResponse data = GetLoginData(agent.FirstHandshake.CommnunicationPipeID);

                Assert.NotNull(data.UserData);
                Assert.Equal(agent.LtdUrl, data.LTDInfo.Url);
                Assert.True(data.LTDAvailable);
                Assert.StartsWith("LTD stand-in ", data.LTDInfo.VersionInfo);
                Assert.Equal(agent.QwsUrl, data.LansaTroInfo.Url);
                Assert.True(data.LansaTroAvailable);
                Assert.StartsWith("QWS stand-in ", data.LansaTroInfo.VersionInfo);
            }
        }

        /// <summary>
        /// GET_LOGIN_DATA with the QWS service down: the agent still answers, LTD available and QWS not, with
        /// no version from it.
        /// </summary>
        [Fact]
        public void LoginDataMarksServiceDown()
        {
            using (var agent = new LoginAgentHost(qwsDown: true))
            {
                LoginVerificationResponse data = GetLoginData(agent.FirstHandshake.CommnunicationPipeID);

                Assert.True(data.LTDAvailable);
                Assert.Equal(agent.QwsUrl, data.LansaTroInfo.Url);
                Assert.False(data.LansaTroAvailable);
                Assert.Null(data.LansaTroInfo.VersionInfo);
            }
        }

        /// <summary>
        /// GOODBYE ends the client's communication pipe: the agent answers no more on it.
        /// </summary>
        [Fact]
        public void GoodbyeEndsClientPipe()
        {
            using (var agent = new LoginAgentHost())
            {
                string pipeID = agent.FirstHandshake.CommnunicationPipeID;
                Assert.NotNull(GetLoginData(pipeID).LTDInfo);

                using (var pipe = new LoginAgentCommunicationPipeClient(pipeID))
                    pipe.SendRequest(new GoodbyeRequest(null), true, 5000);

                // The agent closes the pipe right after its reply to GOODBYE: a client that got in
                // before that is dropped unanswered; after it, no client can connect any more.
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while (true)
                {
                    try
                    {
                        Assert.Null(GetLoginData(pipeID, 500));
                    }
                    catch (TimeoutException)
                    {
                        break;
                    }
                    catch (IOException)
                    {
                        // Dropped while sending.
                    }
                    Assert.True(DateTime.UtcNow < deadline, "the pipe still takes clients after GOODBYE");
                }
            }
        }

        /// <summary>
        /// Once a client has asked for login data, the agent's periodic refresh pushes fresh
        /// data to the broadcast listener the client registered in its handshake.
        /// </summary>
        [Fact]
        public void RefreshReachesRegisteredListener()
        {
            using (var agent = new LoginAgentHost(loginCheckIntervalSeconds: 1))
            {
                var received = new TaskCompletionSource<LoginVerificationResponse>();
                string listenerID = Dalvavia.Generators.AlphaNumericString.Generate(16);
                var listener = new LoginAgentBroadcastListener(listenerID)
                {
                    BroadcastCallback = data => received.TrySetResult(data)
                };
                listener.StartOnBackground(false);
                try
                {
                    LoginAgentHandshakeResponse handshake = agent.Handshake(listenerID);
                    GetLoginData(handshake.CommnunicationPipeID);

                    Assert.True(received.Task.Wait(TimeSpan.FromSeconds(30)), "no refresh reached the listener");
                    LoginVerificationResponse pushed = received.Task.Result;
                    Assert.NotNull(pushed);
                    Assert.StartsWith("LTD stand-in ", pushed.LTDInfo.VersionInfo);
                    Assert.StartsWith("QWS stand-in ", pushed.LansaTroInfo.VersionInfo);
                }
                finally
                {
                    listener.Terminate();
                }
            }
        }
    }
}
