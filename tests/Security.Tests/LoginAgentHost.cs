using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using QuameLor.Core;
using QuameLor.Core.Login.Agent;

namespace Security.Tests
{
    /// <summary>
    /// What the login agent's tests start: the stand-in LTD/QWS servers on a free port, the registry
    /// values the agent reads (set for the test, restored after it), and the agent itself, started
    /// as a user starts it (mono Signer.LoginAgent.exe start, from its own output folder).
    /// </summary>
    internal sealed class LoginAgentHost : IDisposable
    {
        private const string SignerUserKey = @"HKEY_CURRENT_USER\Software\Dalvavia\Long-Term Docs Signer";
        private const string LoginAgentMachineKey = @"HKEY_LOCAL_MACHINE\Software\Dalvavia\Long-Term Docs Signer\LoginAgent";

        /// <summary>
        /// Name of the agent's login check interval (seconds) under LoginAgentMachineKey: the
        /// placeholder of its hidden name (RegistrySettings.LoginAgent.GetLoginCheckInterval).
        /// </summary>
        private const string LoginCheckIntervalValue = "S291821";

        private readonly List<IDisposable> started = new List<IDisposable>();
        private readonly List<string> pipeNames = new List<string> { Util.GetLoginAgentPipeName() };

        public string LtdUrl { get; }
        public string QwsUrl { get; }

        /// <summary>
        /// The agent's first handshake, made while waiting for it to start.
        /// </summary>
        public LoginAgentHandshakeResponse FirstHandshake { get; }

        /// <summary>
        /// Starts the stand-in servers (qwsDown: the QWS address names a port nothing listens on)
        /// and the agent pointed at them.
        /// </summary>
        public LoginAgentHost(bool qwsDown = false, int loginCheckIntervalSeconds = 0)
        {
            Util.Initialize("Security.Tests");
            try
            {
                var servers = new StandInServers();
                started.Add(servers);
                LtdUrl = servers.BaseUrl + "ws/ltd.asmx";
                QwsUrl = (qwsDown ? "http://127.0.0.1:" + FreePort().ToString(CultureInfo.InvariantCulture) + "/" : servers.BaseUrl) + "qws/default.asmx";

                var registry = new RegistryValues();
                started.Add(registry);
                registry.Set(SignerUserKey, "Debug_UserEnv", "Prod");
                registry.Set(SignerUserKey, "Debug_PDFA_Url", LtdUrl);
                registry.Set(SignerUserKey, "Debug_QWS_Url", QwsUrl);
                if (loginCheckIntervalSeconds > 0)
                    registry.Set(LoginAgentMachineKey, LoginCheckIntervalValue, loginCheckIntervalSeconds);

                started.Add(new PipeFiles(pipeNames));
                var agent = new MonoProcess(Path.Combine(TestPaths.ProjectOutput("004_App"), "Signer.LoginAgent.exe"), "start");
                started.Add(agent);
                FirstHandshake = WaitForHandshake(agent);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// HELLO on the agent's handshake pipe, through the signing program's own client.
        /// </summary>
        public LoginAgentHandshakeResponse Handshake(string broadcastListenerID, int timeout = 5000)
        {
            using (var pipe = new LoginAgentHandshakePipeClient())
            {
                string reply = pipe.SendHandshake(broadcastListenerID, timeout);
                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginAgentHandshakeResponse>(reply);
                pipeNames.Add(response.CommnunicationPipeID);
                return response;
            }
        }

        private LoginAgentHandshakeResponse WaitForHandshake(MonoProcess agent)
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (true)
            {
                if (agent.HasExited)
                    throw new InvalidOperationException("The login agent ended at start:" + Environment.NewLine + agent.Output);
                try
                {
                    return Handshake(null, 1000);
                }
                catch (Exception) when (DateTime.UtcNow < deadline)
                {
                    // Not listening yet.
                    Thread.Sleep(250);
                }
            }
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // The agent first, then its pipe files, the registry and the servers.
            for (int i = started.Count - 1; i >= 0; i--)
                started[i].Dispose();
            started.Clear();
        }

        /// <summary>
        /// The files of the agent's pipes, which Mono keeps as sockets in the temp folder: an agent
        /// that is killed leaves them behind, so they are removed after it.
        /// </summary>
        private sealed class PipeFiles : IDisposable
        {
            private readonly List<string> names;

            public PipeFiles(List<string> names) => this.names = names;

            public void Dispose()
            {
                foreach (string name in names)
                {
                    string file = Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + name);
                    if (File.Exists(file))
                        File.Delete(file);
                }
            }
        }

        /// <summary>
        /// The stand-in LTD/QWS servers (stubs/Servers) on a free port of 127.0.0.1.
        /// </summary>
        internal sealed class StandInServers : IDisposable
        {
            private readonly MonoProcess process;

            public string BaseUrl { get; }

            public StandInServers()
            {
                int port = FreePort();
                BaseUrl = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
                process = new MonoProcess(Path.Combine(TestPaths.ProjectOutput("stubs/Servers"), "StubServers.exe"), port.ToString(CultureInfo.InvariantCulture));
                if (!process.WaitForOutput("listening on", TimeSpan.FromSeconds(30)))
                {
                    process.Dispose();
                    throw new InvalidOperationException("The stand-in servers did not start:" + Environment.NewLine + process.Output);
                }
            }

            public void Dispose() => process.Dispose();
        }

        /// <summary>
        /// A program run under mono, its output collected; ended (killed) on Dispose.
        /// </summary>
        private sealed class MonoProcess : IDisposable
        {
            private readonly Process process;
            private readonly StringBuilder output = new StringBuilder();

            public MonoProcess(string exe, string arguments)
            {
                var startInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
                {
                    UseShellExecute = false,
                    WorkingDirectory = Path.GetDirectoryName(exe),
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                process = new Process { StartInfo = startInfo };
                process.OutputDataReceived += OnData;
                process.ErrorDataReceived += OnData;
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }

            public bool HasExited => process.HasExited;

            public string Output
            {
                get { lock (output) return output.ToString(); }
            }

            public bool WaitForOutput(string text, TimeSpan timeout)
            {
                var deadline = DateTime.UtcNow + timeout;
                while (DateTime.UtcNow < deadline && !process.HasExited)
                {
                    if (Output.Contains(text))
                        return true;
                    Thread.Sleep(100);
                }
                return Output.Contains(text);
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

        /// <summary>
        /// Registry values set for a test (Mono's registry: HKCU under ~/.mono/registry, HKLM under
        /// MONO_REGISTRY_PATH or /etc/mono/registry) and put back as they were on Dispose: earlier
        /// values restored, new values and new keys removed.
        /// </summary>
        internal sealed class RegistryValues : IDisposable
        {
            private readonly List<Action> undo = new List<Action>();

            public void Set(string keyName, string valueName, object value)
            {
                int split = keyName.IndexOf('\\');
                RegistryKey hive = keyName.StartsWith("HKEY_LOCAL_MACHINE", StringComparison.Ordinal) ? Registry.LocalMachine : Registry.CurrentUser;
                string subKey = keyName.Substring(split + 1);

                // The first key of the path that does not exist yet is removed again, with all below it.
                string[] parts = subKey.Split('\\');
                for (int i = 1; i <= parts.Length; i++)
                {
                    string path = string.Join("\\", parts, 0, i);
                    using (RegistryKey existing = hive.OpenSubKey(path))
                    {
                        if (existing == null)
                        {
                            undo.Add(() => hive.DeleteSubKeyTree(path, false));
                            break;
                        }
                    }
                }

                using (RegistryKey key = hive.CreateSubKey(subKey))
                {
                    object previous = key.GetValue(valueName);
                    if (previous != null)
                    {
                        RegistryValueKind kind = key.GetValueKind(valueName);
                        undo.Add(() => { using (RegistryKey k = hive.CreateSubKey(subKey)) k.SetValue(valueName, previous, kind); });
                    }
                    else
                    {
                        undo.Add(() => { using (RegistryKey k = hive.OpenSubKey(subKey, true)) k?.DeleteValue(valueName, false); });
                    }
                    key.SetValue(valueName, value);
                }
            }

            public void Dispose()
            {
                for (int i = undo.Count - 1; i >= 0; i--)
                    undo[i]();
                undo.Clear();
            }
        }
    }

    internal static class TestPaths
    {
        /// <summary>
        /// The output folder of a project of the repository built in the tests' configuration
        /// (tests/Security.Tests/bin/Release -> 004_App/bin/Release).
        /// </summary>
        public static string ProjectOutput(string projectFolder)
        {
            string testOutput = Path.GetDirectoryName(typeof(TestPaths).Assembly.Location);
            string configuration = Path.GetFileName(testOutput);
            string repository = Path.GetFullPath(Path.Combine(testOutput, "..", "..", "..", ".."));
            return Path.Combine(repository, projectFolder, "bin", configuration);
        }
    }
}
