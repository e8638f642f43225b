using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using Dalvavia.Generators;

namespace App
{
    internal static class AgentInfo
    {
        
        internal static Assembly ExecutingAssembly = null;

        private static string agentId;

        static AgentInfo()
        {
            // The static constructor runs once, on first use of the class, so AgentID keeps the
            // same value for the whole process.
            agentId = AlphaNumericString.Generate(12, false);
        }

        internal static string AgentID
        {
            get { return agentId; }
            private set { agentId = value; }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            // The list also counts this process. Startup stops once one process of the same user is
            // already recorded and a second one is found.
            var currentUser = Process.GetCurrentProcess()?.GetUser();
            string processName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            var sameUserProcesses = new List<Process>();
            var processes = Process.GetProcessesByName(processName);
            for (int i = 0; i < processes.Length; ++i)
            {
                string processUser = processes[i].GetUser();
                // Processes whose owner cannot be read are skipped and never count toward the
                // limit.
                if (processUser == null)
                    continue;
                if (!processUser.EqualsIgnoreCase(currentUser))
                    continue;
                // Returning here exits Main before any form, pipe or log is created.
                if (sameUserProcesses.Count > 0)
                    return;
                sameUserProcesses.Add(processes[i]);
            }
            // This must be set before MainForm is built, because the accessors below yield null
            // while it is unset.
            ExecutingAssembly = Assembly.GetExecutingAssembly();

            // DPI awareness is requested only when the OS major version is 6 or higher.
            if (Environment.OSVersion.Version.Major >= 6)
                Native.SetProcessDPIAware();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(true);
            Application.Run(new MainForm(args));
        }
        /// <summary>
        /// Each accessor returns null when ExecutingAssembly is unset or the attribute is absent.
        /// </summary>
        internal static Version GetVersion() => ExecutingAssembly?.GetName()?.Version;
        internal static string GetProductTitle() => ExecutingAssembly?.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
        internal static string GetCopyright() => ExecutingAssembly?.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
    }
}
