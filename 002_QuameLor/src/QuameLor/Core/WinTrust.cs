using System;
using System.Runtime.InteropServices;

namespace QuameLor.Core
{
    /// <summary>
    /// Checks the Authenticode signature embedded in a file (an installer) with WinVerifyTrust from
    /// wintrust.dll, using the generic verify action and the WINTRUST_DATA values of CoreEnums.
    /// </summary>
    internal static class WinTrust
    {
        /// <summary>
        /// WINTRUST_ACTION_GENERIC_VERIFY_V2: Authenticode policy provider.
        /// </summary>
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private sealed class WinTrustFileInfo
        {
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
            public IntPtr FilePath;
            public IntPtr File = IntPtr.Zero;
            public IntPtr KnownSubject = IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private sealed class WinTrustData
        {
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
            public IntPtr PolicyCallbackData = IntPtr.Zero;
            public IntPtr SIPClientData = IntPtr.Zero;
            public WinTrustDataUIChoice UIChoice = WinTrustDataUIChoice.None;
            public WinTrustDataRevocationChecks RevocationChecks = WinTrustDataRevocationChecks.WholeChain;
            public WinTrustDataChoice UnionChoice = WinTrustDataChoice.File;
            public IntPtr FileInfo;
            public WinTrustDataStateAction StateAction = WinTrustDataStateAction.Ignore;
            public IntPtr StateData = IntPtr.Zero;
            public string URLReference = null;
            public WinTrustDataProvFlags ProvFlags = WinTrustDataProvFlags.RevocationCheckChainExcludeRoot;
            public WinTrustDataUIContext UIContext = WinTrustDataUIContext.Execute;
        }

        [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern WinVerifyTrustResult WinVerifyTrust(
            [In] IntPtr hwnd,
            [In] [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID,
            [In] WinTrustData pWVTData);

        /// <summary>
        /// Verifies the embedded signature of <paramref name="fileName"/> without any UI and with a
        /// revocation check of the whole chain except the root. Returns WinVerifyTrust's result
        /// (Success for a valid, trusted signature).
        /// </summary>
        public static WinVerifyTrustResult VerifyEmbeddedSignature(string fileName)
        {
            IntPtr filePath = Marshal.StringToCoTaskMemUni(fileName);
            IntPtr fileInfo = IntPtr.Zero;
            try
            {
                var info = new WinTrustFileInfo { FilePath = filePath };
                fileInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
                Marshal.StructureToPtr(info, fileInfo, false);

                var data = new WinTrustData { FileInfo = fileInfo };
                return WinVerifyTrust(IntPtr.Zero, WINTRUST_ACTION_GENERIC_VERIFY_V2, data);
            }
            finally
            {
                if (fileInfo != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(fileInfo);
                Marshal.FreeCoTaskMem(filePath);
            }
        }
    }
}
