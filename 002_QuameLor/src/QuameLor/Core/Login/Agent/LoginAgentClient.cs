/*
 * Finds, starts and talks to a separate login agent process over pipes, and keeps all connection
 * state in static fields shared by the whole host process. LoadLogin is the entry point. It looks
 * for a running agent owned by the current user whose assembly GUID matches LOGIN_AGENT_ID, and
 * starts one if none is found. It handshakes again when the agent's process ID differs from the
 * one recorded. A handshake stores the communication pipe ID and agent ID, and it starts a
 * background broadcast listener if SetLoginBroadcastCallback was called beforehand.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using CertificateFilters;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Login;
using QuameLor.Core.Login.Agent;
using QuameLor.Core.Login.Agent.Requests;
using QuameLor.Core.Logging;
using QuameLor.Core.Pipes;
using Newtonsoft.Json;
using Dalvavia.Generators;

namespace QuameLor.Core.Login.Agent {
    /// <summary>
    /// Login agent client manages communication with the login agent server -
    /// after successfully connecting and handshaking, it can ask for login verification
    /// from the server.
    /// Login agent client should ALWAYS be used as a singleton attached to a given host application.
    /// </summary>
    public class LoginAgentClient {
        public const string BINARY_NAME = "Signer.LoginAgent";
        /// <summary>
        /// A candidate agent executable is accepted only if its GUID attribute matches this value,
        /// ignoring case.
        /// </summary>
        const string LOGIN_AGENT_ID = "03aeae42-4136-4f56-82b2-e75fb7585ea5";

        //Metadata on the running login agent server
        private static string communicationPipeID = null;
        private static bool isConnected = false;
        private static LoginAgentBroadcastListener periodicBroadcastListener = null;
        private static LoginAgentBroadcastListener.PeriodicLoginBroadcastCallback broadcastCallback = null;
        private static string agentID = null;
        /// <summary>
        /// Stays -1 until a handshake succeeds. LoadLogin compares it with the running agent's
        /// process ID to detect a restarted agent.
        /// </summary>
        private static int agentPID = -1;
        /// <summary>
        /// The first same-user process whose GUID can be read decides the result. A match stores
        /// its ID in processID and returns true; a mismatch returns false without checking the
        /// remaining processes. Processes whose file name, assembly or GUID attribute can't be read
        /// are skipped.
        /// </summary>
        private static bool GetRunningLoginAgentPID(out int processID) {
            processID = -1;
            try {
                Process[] loginAgentProcesses = Process.GetProcessesByName(BINARY_NAME);
                if (loginAgentProcesses != null && loginAgentProcesses.Length > 0) {
                    string currentUser = Process.GetCurrentProcess().GetUser();
                    if (string.IsNullOrEmpty(currentUser)) {
                        Logger.Log("Could not retrieve current user.", Logger.Verbosity.DEFAULT);
                        return false;
                    }
                    // Assemblies loaded from this process's base directory go into this separate
                    // AppDomain, so the Unload in the finally below discards them all together.
                    AppDomain assemblyLoadCheckDomain = AppDomain.CreateDomain("C29E296R9A4B43D19B7AB123D38D7DOP");
                    try {
                    foreach (Process process in loginAgentProcesses) {
                        if (currentUser.EqualsIgnoreCase(process.GetUser())) {
                            string procFilename = process.MainModule?.FileName;
                            if (string.IsNullOrEmpty(procFilename)) {
                                Logger.Log($"Could not retrieve file name of process: {process.Id}", Logger.Verbosity.DEFAULT);
                                continue;
                            }

                            string agentGuid = null;
                            Assembly loadedAssembly = null;
                            try {
                                // Executables under this process's base directory are loaded into
                                // the check domain and read for their GuidAttribute. Any others go
                                // through AssemblyContainer, which is unloaded right after its
                                // GUID is read. An assembly with no such attribute throws on [0],
                                // and the catch skips it.
                                if (process.MainModule.FileName.StartsWith(AppDomain.CurrentDomain.BaseDirectory, StringComparison.OrdinalIgnoreCase)) {
                                    loadedAssembly = assemblyLoadCheckDomain.Load(File.ReadAllBytes(process.MainModule.FileName));
                                    if (loadedAssembly == null) {
                                        continue;
                                    }

                                    GuidAttribute guidAttrib = loadedAssembly.GetCustomAttributes(typeof(GuidAttribute), true)[0] as GuidAttribute;
                                    if (guidAttrib == null) {
                                        continue;
                                    }
                                    agentGuid = guidAttrib.Value;
                                } else {
                                    AssemblyContainer assemblyContainer = AssemblyContainer.LoadAssembly(File.ReadAllBytes(process.MainModule.FileName), false);
                                    agentGuid = assemblyContainer?.GUID;

                                    assemblyContainer?.Unload();
                                }

                                // A null agentGuid, such as when AssemblyContainer returns null,
                                // compares unequal and is rejected.
                                bool accepted = LOGIN_AGENT_ID.Equals(agentGuid, StringComparison.OrdinalIgnoreCase);
                                if (!accepted) {
                                    Logger.Log("Login agent registration ID mismatch", Logger.Verbosity.DEFAULT);
                                } else {
                                    processID = process.Id;
                                }

                                return accepted;
                            } catch (Exception) {
                                //Ignore
                            } finally {
                                if (loadedAssembly != null) {
                                    loadedAssembly = null;
                                }
                            }
                        }
                    }
                    } finally {
                        AppDomain.Unload(assemblyLoadCheckDomain);
                    }
                }
            } catch (Exception ex) {
                Logger.Log($"Could not retrieve login agent process by name: {ex}", Logger.Verbosity.DEFAULT);
            }
            return false;
        }

        /// <summary>
        /// Tries to get path to the login agent executable
        /// </summary>
        /// <returns>Path to login agent executable</returns>
        private static string GetLoginAgentFilePath() {
            // With no install directory configured, the empty string makes Path.Combine return
            // just the file name, so the executable is resolved relative to the working directory.
            string signerInstallDir = RegistrySettings.GetSignerInstallDir();
            if(string.IsNullOrEmpty(signerInstallDir)){
                Logger.Log("Signer install directory is not set. Will try working directory of this executable.", Logger.Verbosity.DEFAULT);
            }
            signerInstallDir ??= String.Empty;
            return Path.Combine(signerInstallDir, BINARY_NAME + ".exe");
        }

        /// <summary>
        /// Attempts to start or already running login agent. Retrieves an agent "pipeID"
        /// which we will use to create a specific server "command" pipe.
        /// </summary>
        private static bool AttempStart() {
            try {
                Util.CheckInitialized();
                string loginAgentPath = GetLoginAgentFilePath();
                if(loginAgentPath == null) {
                    Logger.Log("Could not discover login agent installation path.", Logger.Verbosity.DEFAULT);
                    return false;
                }
                Logger.Log("Attempting to kickstart login agent from: " + Util.StringValueOrNullStr(loginAgentPath), Logger.Verbosity.DEFAULT);
                // The agent is started with the single argument start and without the shell. Its
                // process ID is recorded only if the handshake that follows succeeds; otherwise
                // agentPID is reset to -1.
                ProcessStartInfo psi = new ProcessStartInfo(loginAgentPath) {Arguments = "start", UseShellExecute = false};
                Process agent = new Process {
                    StartInfo = psi
                };
                if (!agent.Start()) {
                    Logger.Log("Could not <start> login agent.", Logger.Verbosity.DEFAULT);
                    return false;
                }

                if (AttemptHandshake()) {
                    agentPID = agent.Id;
                    return true;
                }
                agentPID = -1;
            } catch (Exception ex) {
                Logger.Log($"Could not start login agent: {ex}", Logger.Verbosity.DEFAULT);
            }
            return false;
        }

        /// <summary>
        /// Create pipe communication channel and assert success, use result
        /// to set agentID and communicationPipeID
        /// </summary>
        /// <returns>true if success</returns>
        private static bool AttemptHandshake() {
            try {
                using (LoginAgentHandshakePipeClient commandPipe = new LoginAgentHandshakePipeClient()) {
                    // A broadcaster ID is generated only when a callback is registered; otherwise
                    // an empty string is sent in the handshake.
                    string broadcasterID = (broadcastCallback != null) ? Dalvavia.Generators.AlphaNumericString.Generate(16) : string.Empty;
                    string res = commandPipe.SendHandshake(broadcasterID, 2000);
                    // Empty replies and replies that PipeServer.IsFailure flags are rejected
                    // before any JSON parsing.
                    if (string.IsNullOrEmpty(res) || PipeServer.IsFailure(res)) {
                        Logger.Log($"Login agent handshake failed: {Util.StringValueOrNullStr(res)}.", Logger.Verbosity.DEFAULT);
                        return false;
                    } else {
                        LoginAgentHandshakeResponse response = JsonConvert.DeserializeObject<LoginAgentHandshakeResponse>(res);
                        if (response == null) {
                            Logger.Log($"Could not deserialize handshake response from agent.", Logger.Verbosity.DEFAULT);
                            return false;
                        } else {
                            // LoadLogin and Goodbye later open their
                            // LoginAgentCommunicationPipeClient with the pipe ID stored here.
                            communicationPipeID = response.CommnunicationPipeID;
                            agentID = response.AgentID;
                            isConnected = true;
                            if(broadcastCallback != null) {
                                //We are now sure the other agent is running. 
                                //We created a broadcastID to expect within the handshake - 
                                //now we need to start listening for it.
                                periodicBroadcastListener = new LoginAgentBroadcastListener(broadcasterID);
                                periodicBroadcastListener.BroadcastCallback = broadcastCallback;
                                periodicBroadcastListener.StartOnBackground(false);
                            }
                            return true;
                        }
                    }
                }
            } catch (Exception ex) {
                Logger.Log($"Could not attempt handshake with login agent: {ex}", Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// Set the periodic broadcast callback to be called when login agent wants to call us back
        /// </summary>
        /// <param name="callback">Callback to call once per broadcast frequency.</param>
        public static void SetLoginBroadcastCallback(LoginAgentBroadcastListener.PeriodicLoginBroadcastCallback callback) {
            // Takes effect only for handshakes that run after this call, because AttemptHandshake
            // reads broadcastCallback when it runs.
            broadcastCallback = callback;
        }

        /// <summary>
        /// Load login via login agent
        /// </summary>
        /// <returns>Login on success, null otherwise</returns>
        public static LoginVerificationResponse LoadLogin(bool forceReload = false) {
            try {
                // There are three paths. If no matching agent is running, one is started and
                // handshaken. If a matching agent runs under a different process ID than the one
                // recorded, only a new handshake is made; this includes the first call, when
                // agentPID is -1. If the IDs match, the stored pipe ID is reused.
                if (!GetRunningLoginAgentPID(out int runninginLoginAgentPID)) {
                    Logger.Log("Agent not running.", Logger.Verbosity.DEFAULT);
                    if (!AttempStart())
                        return null;
                } else {
                    //Check if agent changed, reconnect
                    if (runninginLoginAgentPID != agentPID) {
                        Logger.Log("Agent PID has changed.", Logger.Verbosity.DEFAULT);
                        if (!AttemptHandshake()) {
                            return null;
                        }
                        // Updated only after the handshake succeeds, so a failed handshake keeps
                        // the old ID and the next call tries again.
                        agentPID = runninginLoginAgentPID;
                    }
                }

                using(LoginAgentCommunicationPipeClient commandPipe = new LoginAgentCommunicationPipeClient(communicationPipeID)) {
                    Logger.Log("After discovery, communicating with pipe-based agent REST.", Logger.Verbosity.DEFAULT);
                    
                    //Command to load login
                    string rest = commandPipe.SendRequest(new LoadLoginRequest(forceReload), true, 2000);
                    // A failure reply returns null without clearing communicationPipeID or
                    // agentPID. The next call reuses the same pipe unless the agent's process ID
                    // has changed.
                    if (PipeServer.IsFailure(rest)) {
                        Logger.Log($"We should RE-handshake with agent due to failure response: {rest}", Logger.Verbosity.DEFAULT);
                        return null;
                    }

                    if (string.IsNullOrEmpty(rest)) {
                        Logger.Log("Agent communication did not return a response.", Logger.Verbosity.DEFAULT);
                        return null;
                    }

                    Logger.Log("Agent response retrieved, decripting...", Logger.Verbosity.DEFAULT);

                    // The agent's reply is encrypted, and the pipe client (Encrypt is set on it)
                    // has already decrypted it: rest is the JSON of the login data.
                    return JsonConvert.DeserializeObject<LoginVerificationResponse>(rest);
                }
            } catch (Exception ex) {
                // Any exception, including a JSON parse error, ends as a null result, the same as
                // the other failure paths.
                Logger.Log($"Could not load login details via agent ({nameof(LoadLogin)}): {ex}", Logger.Verbosity.DEFAULT);
                return null;
            }
        }

        /// <summary>
        /// Inform login agent server that this broadcaster is going down (possibly
        /// ending the process), so the login agent can unregister it / retire it
        /// / release any resource
        /// </summary>
        public static void Goodbye() {
            try {
                // Without a stored pipe ID, no handshake has succeeded, so there is nothing to
                // sign off from.
                if(communicationPipeID == null) {
                    return;
                }
                using (LoginAgentCommunicationPipeClient commandPipe = new LoginAgentCommunicationPipeClient(communicationPipeID)) {
                    Logger.Log("After discovery, communicating signing off via pipe-based agent REST.", Logger.Verbosity.DEFAULT);
                    // The listener ID is null when no callback was registered, because no
                    // broadcast listener was started.
                    commandPipe.SendRequest(new GoodbyeRequest(periodicBroadcastListener?.ID), false, 1000);
                }
            } catch (Exception ex) {
                // Only ex.Message is logged here, whereas LoadLogin logs the full exception.
                Logger.Log($"Could not conclude communication with agent: {ex.Message}", Logger.Verbosity.DEFAULT);
            }
        }
    }
}
