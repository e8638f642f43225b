using System;
using System.IO;
using Microsoft.Win32;
using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// Checks that the Microsoft Visual C++ runtime the native signing library needs is installed.
    /// </summary>
    internal static class RuntimeChecker
    {
        /// <summary>
        /// Where the Visual C++ 2015-2022 redistributable records its installation.
        /// </summary>
        private const string RuntimeKeyFormat = @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\{0}";

        private const string RuntimeDll = "vcruntime140.dll";

        /// <summary>
        /// True when the redistributable of this process's bitness is registered as installed
        /// (value Installed = 1), or its runtime DLL is in the system folder.
        /// </summary>
        internal static bool IsRuntimeInstalled()
        {
            string platform = Environment.Is64BitProcess ? "x64" : "x86";
            try
            {
                foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (RegistryKey key = baseKey.OpenSubKey(string.Format(RuntimeKeyFormat, platform)))
                    {
                        if (key != null && Convert.ToInt32(key.GetValue("Installed", 0)) == 1)
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("RuntimeChecker: " + ex.Message, Logger.Verbosity.Normal);
            }
            string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
            return !string.IsNullOrEmpty(systemFolder) && File.Exists(Path.Combine(systemFolder, RuntimeDll));
        }
    }
}
