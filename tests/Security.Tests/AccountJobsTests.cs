using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Signing;
using QuameLor.Core;
using QuameLor.Core.Login.Agent;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Account and certificate jobs of the signing program, run from its own start (ProgramHost):
    /// J25 login through the login agent.
    /// </summary>
    public class AccountJobsTests
    {
        private const string SignerUserKey = @"HKEY_CURRENT_USER\Software\Dalvavia\Long-Term Docs Signer";
        private const string SignerMachineKey = @"HKEY_LOCAL_MACHINE\Software\Dalvavia\Long-Term Docs Signer";

        /// <summary>
        /// J25: when its window is shown the program asks the login agent, which it starts from its
        /// install folder, and shows the agent's answer on the status bar; the agent's user
        /// becomes the program's user (the agent knows no login of this user: FAILED-NO-LOGIN).
        /// </summary>
        [Fact]
        public void ProgramStartsLoginAgentAndShowsItsAnswer()
        {
            using (var servers = new LoginAgentHost.StandInServers())
            using (var registry = new LoginAgentHost.RegistryValues())
            using (var agents = new StartedAgents())
            {
                registry.Set(SignerUserKey, "Debug_UserEnv", "Prod");
                registry.Set(SignerUserKey, "Debug_PDFA_Url", servers.BaseUrl + "ws/ltd.asmx");
                registry.Set(SignerUserKey, "Debug_QWS_Url", servers.BaseUrl + "qws/default.asmx");
                registry.Set(SignerMachineKey, "InstallDir", TestPaths.ProjectOutput("004_App"));
                try
                {
                    ProgramHost.Run(new string[0], form =>
                    {
                        var label = Ui.Field<ToolStripStatusLabel>(form, "toolStripStatusLabel1");
                        Ui.PumpUntil(() => label.Text == "FAILED-NO-LOGIN", 60, "the login agent's answer on the status bar");
                        Assert.Equal(Color.Gray, label.ForeColor);
                        Assert.NotNull(Common.UserData);
                        Assert.Null(Common.UserData.UserName);
                    }, 120, loginAgent: true);
                    Assert.NotEmpty(agents.Collect());
                }
                finally
                {
                    Common.UserData = null;
                }
            }
        }

        /// <summary>
        /// J25 rules of the agent's answer: a user whose services were not reached puts the program
        /// offline with the offline notice; a later successful login with saved credentials brings
        /// it back online with the user's name and address, after telling the user.
        /// </summary>
        [Fact]
        public void LoginAnswerSwitchesOfflineAndBack()
        {
            bool wasOffline = LTDServer.Instance.OfflineMode;
            ProgramHost.Run(new string[0], form =>
            {
                var messages = new List<string>();
                using (new Ui.DialogDriver(messages))
                {
                    var user = new CurrentUserData(false) { UserName = "jane.doe@example.test", FirstName = "Jane", LastName = "Doe", Remember = true };
                    Ui.Invoke(form, "ShowLoginResponse", new LoginVerificationResponse { UserData = user, LTDInfo = new WebServiceInfo { Available = false } });
                    Assert.True(LTDServer.Instance.OfflineMode);
                    Assert.Equal(Util.RetrieveString("OfflineMode"), Ui.Field<ToolStripStatusLabel>(form, "toolStripStatusLabel3").Text);
                    Assert.Empty(messages);

                    Ui.Invoke(form, "ShowLoginResponse", new LoginVerificationResponse { UserData = user, LTDInfo = new WebServiceInfo { Available = true } });
                    Ui.PumpUntil(() => messages.Count > 0, 10, "the login message");
                    Assert.False(LTDServer.Instance.OfflineMode);
                    Assert.Equal("jane.doe@example.test", LTDServer.Instance.User.Email);
                    Assert.Equal("Jane Doe", LTDServer.Instance.User.FullName);
                    Assert.True(LTDServer.Instance.IsLoginSaved);
                    Assert.Contains(Util.RetrieveString("SUCCESS - LOGIN_SUCCESS_KNOWN"), messages.Single());
                }
            });
            LTDServer.Instance.OfflineMode = wasOffline;
        }

        /// <summary>
        /// The login agents the program under test started (children of this process running
        /// Signer.LoginAgent.exe), ended on Dispose with the pipe files they and the program left.
        /// </summary>
        private sealed class StartedAgents : IDisposable
        {
            private readonly HashSet<string> pipeFiles = new HashSet<string>(PipeFiles());

            private readonly List<int> started = new List<int>();

            private static IEnumerable<string> PipeFiles() => Directory.GetFiles(Path.GetTempPath(), "CoreFxPipe_*");

            /// <summary>
            /// Adds the agents started so far (Linux: /proc/PID/stat names the parent, cmdline the
            /// program).
            /// </summary>
            public List<int> Collect()
            {
                int self = Process.GetCurrentProcess().Id;
                foreach (string dir in Directory.GetDirectories("/proc"))
                {
                    if (!int.TryParse(Path.GetFileName(dir), out int pid) || started.Contains(pid))
                        continue;
                    try
                    {
                        string stat = File.ReadAllText(Path.Combine(dir, "stat"));
                        string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                        if (int.Parse(fields[1]) == self && File.ReadAllText(Path.Combine(dir, "cmdline")).Contains("Signer.LoginAgent.exe"))
                            started.Add(pid);
                    }
                    catch (IOException)
                    {
                        // Ended meanwhile.
                    }
                }
                return started;
            }

            public void Dispose()
            {
                foreach (int pid in Collect())
                {
                    try
                    {
                        using (Process agent = Process.GetProcessById(pid))
                        {
                            agent.Kill();
                            agent.WaitForExit(10000);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // Already ended.
                    }
                }
                foreach (string file in PipeFiles().Where(f => !pipeFiles.Contains(f)))
                    File.Delete(file);
            }
        }
    }
}
