using System;
using System.Runtime.InteropServices;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    /// <summary>
    /// A Windows system certificate store of the current user (CryptoAPI), opened by name ("MY"
    /// by default) so that its certificate contexts can be enumerated with
    /// Native.CertEnumCertificatesInStore.
    /// </summary>
    public class SystemStore
    {
        [DllImport("crypt32.dll", EntryPoint = "CertOpenSystemStoreW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CertOpenSystemStore(IntPtr hProv, string szSubsystemProtocol);

        [DllImport("crypt32.dll", SetLastError = true)]
        private static extern bool CertCloseStore(IntPtr hCertStore, uint dwFlags);

        private readonly string mStoreName;

        /// <summary>
        /// Handle of the open store; IntPtr.Zero while it is not open.
        /// </summary>
        public IntPtr hSysStore { get; private set; } = IntPtr.Zero;

        public SystemStore() : this(Localization.CrossConsts.MY_CERT_STORE)
        {
        }

        public SystemStore(string storeName)
        {
            mStoreName = storeName;
        }

        /// <summary>
        /// Opens the store. Returns false when it cannot be opened, also where CryptoAPI is not
        /// available. An open store stays open.
        /// </summary>
        public bool Open()
        {
            if (hSysStore != IntPtr.Zero)
            {
                return true;
            }
            try
            {
                hSysStore = CertOpenSystemStore(IntPtr.Zero, mStoreName);
                if (hSysStore == IntPtr.Zero)
                {
                    Logger.Log($"SystemStore.Open('{mStoreName}') failed, error {Marshal.GetLastWin32Error()}", Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                Logger.Log($"SystemStore.Open('{mStoreName}'): CryptoAPI not available: {ex.Message}", Logger.Verbosity.DEFAULT);
                hSysStore = IntPtr.Zero;
            }
            return hSysStore != IntPtr.Zero;
        }

        /// <summary>
        /// Closes the store if it is open.
        /// </summary>
        public void Close()
        {
            if (hSysStore == IntPtr.Zero)
            {
                return;
            }
            try
            {
                CertCloseStore(hSysStore, 0);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
            }
            hSysStore = IntPtr.Zero;
        }
    }
}
