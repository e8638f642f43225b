/*
 * Runs a hidden tray application that hands each client that calls a handshake pipe its own
 * communication pipe server, and every one of those pipes shares a single LoginAgent2. The
 * constructor sets up utilities, registry settings, logging, network defaults and the agent. It
 * then starts the handshake pipe in the background and builds the tray icon menu. A handshake
 * creates a pipe, records it in communicationPipes and answers with JSON naming the agent and the
 * new pipe. A goodbye removes that pipe again, and closing the form terminates the handshake pipe,
 * every pipe still listed and the agent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Login.Agent;
using QuameLor.Core.Pipes;
using Newtonsoft.Json;
using Util = QuameLor.Core.Util;
using System.Diagnostics;
using System.Net;
using QuameLor.Core.Logging;

namespace App
{
    public partial class MainForm : Form
    {
        private const string AppName = "Signer.LoginAgent";
        private readonly NotifyIcon notifyIcon;
        /// <summary>
        /// Additions in OnHandshakeRequest, removals in OnGoodbyeRequest and the copy taken in
        /// MainForm_FormClosing all lock this list itself.
        /// </summary>
        private List<LoginAgentCommunicationPipeServer> communicationPipes;
        private LoginAgentHandshakePipeServer handshakePipe;
        private LoginAgent2 loginAgent;
        public MainForm(string[] args)
        {
            communicationPipes = new List<LoginAgentCommunicationPipeServer>();
            InitializeComponent();

            // Util.Initialize runs first, and RegistrySettings.Load must come before the
            // GetUseSignerLog read below.
            Util.Initialize(AppName);
            bool sbbInitialized = Util.InitSBB();
            RegistrySettings.Load();

            // With the registry flag set, the name goes in the third argument; otherwise
            // "LoginAgent" goes in the first. If no process is returned, the process id falls back
            // to 0.
            if (RegistrySettings.LoginAgent.GetUseSignerLog())
                Logger.InitLogging(null, Process.GetCurrentProcess()?.Id ?? 0, "Signer.LoginAgent", false);
            else
                Logger.InitLogging("LoginAgent", Process.GetCurrentProcess()?.Id ?? 0, null, false);

            string version = Util.VersionToString(AgentInfo.GetVersion());
            Logger.Log("Login-Agent v." + version + " started. BaseDirectory=" + Util.StringValueOrNullStr(AppDomain.CurrentDomain?.BaseDirectory), Logger.Verbosity.INFO);

            // The agent must exist before the handshake pipe starts, because each handshake passes
            // it to a new communication pipe.
            loginAgent = new LoginAgent2(this);
            loginAgent.ConnectionChanged += OnConnectionChanged;


            // This turns off the HTTP 100-Continue exchange for requests made through
            // ServicePointManager.
            ServicePointManager.Expect100Continue = false;
            Util.SetSecurityProtocol();

            Common.AppUserAgent = "Signer.LoginAgent/" + version;
            Common.ProxySettings = Util.LoadProxySettings(eCallingApp._SIGNERLOGINAGENT);

            handshakePipe = new LoginAgentHandshakePipeServer();
            handshakePipe.OnHandshakeRequest += OnHandshakeRequest;
            handshakePipe.DisconnectAfterResponse();
            handshakePipe.StartOnBackground(true, 0d);

            var ctxMenu = new ContextMenuStrip();
            // The About item disables itself around the ShowMessage call and is enabled again
            // afterwards. The cast guards against a sender that is not a menu item.
            ctxMenu.Items.Add(new ToolStripMenuItem(Resources2.ctxMenu_About, null, (sender, e) =>
            {
                var menuItem = sender as ToolStripMenuItem;
                if (menuItem != null)
                    menuItem.Enabled = false;
                Logger.Log("Showing about dialog", Logger.Verbosity.INFO);
                Util.ShowMessage(this, AgentInfo.GetProductTitle() + " v." + version + Environment.NewLine + AgentInfo.GetCopyright(), Resources2.ctxMenu_About, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                if (menuItem != null)
                    menuItem.Enabled = true;
            }));
            ctxMenu.Items.Add(new ToolStripSeparator());
            var quitItemIndex = ctxMenu.Items.Add(new ToolStripMenuItem(Resources2.ctxMenu_Quit, null, OnQuitClicked));

            // The form starts minimized and hidden from the taskbar, so this tray icon and its
            // menu are the only visible entry point.
            notifyIcon = new NotifyIcon(new Container())
            {
                Icon = Resources2.favicon,
                Text = AgentInfo.GetProductTitle(),
                Visible = true,
                ContextMenuStrip = ctxMenu
            };
        }

        private void OnConnectionChanged(bool connected)
        {
            if (connected)
                Logger.Log("Connected via hwnd broadcast channel", Logger.Verbosity.WARNING);
            else
                Logger.Log("Disconnected from hwnd broadcast channel", Logger.Verbosity.WARNING);
        }

        /// <summary>
        /// The pipe id is the first 15 characters of a new GUID string plus "000", which gives 18
        /// characters; for example "0a1b2c3d4e5f678" becomes "0a1b2c3d4e5f678000". The pipe is
        /// started before it is listed. A broadcast id is added only when both data and its
        /// BroadcastListenerID are non-null.
        /// </summary>
        private string OnHandshakeRequest(HandshakeData data)
        {
            string pipeId = Util.CreateGUIDString(true).Substring(0, 15) + "000";
            Logger.Log("LoginAgent received handshake request", Logger.Verbosity.DEBUG);
            var communicationPipe = new LoginAgentCommunicationPipeServer(loginAgent, pipeId);
            communicationPipe.OnGoodbyeRequest += OnGoodbyeRequest;
            communicationPipe.StartOnBackground(true, 0d);
            // The lock orders this addition against removals on goodbye and the snapshot taken on
            // close.
            lock (communicationPipes)
                communicationPipes.Add(communicationPipe);
            if (data != null)
            {
                if (data.BroadcastListenerID != null)
                    loginAgent.AddBroadcastId(data.BroadcastListenerID);
            }

            // response
            var response = JsonConvert.SerializeObject(new LoginAgentHandshakeResponse()
            {
                AgentID = AgentInfo.AgentID,
                CommnunicationPipeID = pipeId
            });
            return response;
        }

        private void MainForm_Load(object sender, EventArgs e)
        {

        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.Log("Closing login agent app ...", Logger.Verbosity.WARNING);
            // Clearing the icon before disposing takes the icon out of the tray.
            notifyIcon.Icon = null;
            notifyIcon.Dispose();
            if (handshakePipe != null)
            {
                handshakePipe.Terminate();
                Logger.Log("Terminated signer login agent handshake pipe", Logger.Verbosity.WARNING);
            }
            if (communicationPipes != null)
            {
                List<LoginAgentCommunicationPipeServer> pipes;
                // Terminate is called on a copy taken under the lock. The loop therefore holds no
                // lock and is unaffected by removals from the shared list during iteration.
                lock (communicationPipes)
                    pipes = new List<LoginAgentCommunicationPipeServer>(communicationPipes);
                if (pipes.Count > 0)
                {
                    Logger.Log(string.Format("Terminate {0} not closed pipe(s) ...", pipes.Count), Logger.Verbosity.TRACE);
                    foreach (var item in pipes)
                        item.Terminate();
                }
            }
            // The agent is disposed last, after the pipes that were given it have been terminated.
            loginAgent?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // MainForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(284, 261);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LoginAgent";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Signer.LoginAgent";
            WindowState = System.Windows.Forms.FormWindowState.Minimized;
            FormClosing += MainForm_FormClosing;
            Load += MainForm_Load;
            ResumeLayout(false);
        }

        /// <summary>
        /// Close runs the MainForm_FormClosing cleanup, and then Application.Exit ends the message
        /// loop.
        /// </summary>
        private void OnQuitClicked(object sender, EventArgs e)
        {
            Logger.Log("Closing login agent app via contex-menu", Logger.Verbosity.WARNING);
            Close();
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// If goodbyeData is null, a null id is passed to RemoveBroadcastId. Dropping the pipe here
        /// keeps it out of the termination loop on close.
        /// </summary>
        private void OnGoodbyeRequest(LoginAgentCommunicationPipeServer pipe, QuameLor.Core.Login.Agent.Data.GoodbyeData goodbyeData)
        {
            loginAgent?.RemoveBroadcastId(goodbyeData?.BroadcastListenerID);
            lock (communicationPipes)
                communicationPipes.Remove(pipe);
        }
    }
}
