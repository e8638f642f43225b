/*
 * Describes a PDF signing request as a record laid out sequentially for marshaling to unmanaged
 * code, with strings sent as wide characters unless a field says otherwise. It carries signer and
 * appearance text, placement and page, hash and buffer pointers, and an error buffer. Field order
 * and types define the native layout, so reordering or retyping fields changes what native code
 * reads.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalvavia
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class PDF_SIGNATURE_INFO
    {
        /// <summary>
        /// True when any bit of flag is also set in dwFlags: with dwFlags 0x5, flag 0x4 and flag
        /// 0x6 both return true.
        /// </summary>
        public bool FlagSet (uint flag) { return ((dwFlags & flag) != 0); }

        public uint dwStructSize;
        public uint dwFlags;

        public string wszCertificateID;
        public string wszPKeyPassword;

        public string wszReason;
        public string wszLocation;
        public string wszContact;
        public string wszComment;
        public string wszImagePath;

        public Int32 PosX;
        public Int32 PosY;
        public Int32 SizeX;
        public Int32 SizeY;

        public string wszText;

        public IntPtr lpTSAInfo;
        public uint dwReservedSpace;

        /// <summary>
        /// Marshaled inline as a fixed 1024-character buffer, matching the default of dwMaxError.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string wszError;
        public uint dwMaxError = 1024;

        public string wszUserPassword;

        public Int32 nPage;

        public string wszAppName;
        public string wszAppVer;
        public string wszLogoFile;
        public string wszValidSignature;

        public string wszCertParams;

        public uint dwContentsOfs;
        public uint dwContentsLen;

        // additional signing parameters
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32 [] ByteRange;

        /// <summary>
        /// These three strings marshal as ANSI pointers, unlike the wide-character strings around
        /// them.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public String szSignatureType;
        [MarshalAs(UnmanagedType.LPStr)]
        public String szSignatureFilter;
        [MarshalAs(UnmanagedType.LPStr)]
        public String szSignatureSubFilter;
        public string wszHashAlgorithm;
        public IntPtr lpSigner;
        public IntPtr lpSignatureHashForTSA;
        public uint dwSignatureHashLen;
        public IntPtr lpHashForSigning;
        public uint dwHashForSigningLen;
        public string wszSigFieldName;
        public string wszAddSigMeta;

        public string wszTextHeader;
        public string wszForceTime;
        public string wszAdditionalOptions;

        public IntPtr lpBufferList = IntPtr.Zero;
    }
}
