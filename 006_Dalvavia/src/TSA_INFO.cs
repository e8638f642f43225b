using System;
using System.Runtime.InteropServices;

namespace Dalvavia
{
    /// <summary>
    /// Time-stamp authority settings handed to the native SignPDF library (through
    /// PDF_SIGNATURE_INFO.lpTSAInfo). Field order is the native layout; strings marshal as
    /// UTF-16 pointers and the bool as a 4-byte BOOL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TSA_INFO
    {
        /// <summary>
        /// Marshalled size of this structure, set by SignPDF.Sign.
        /// </summary>
        public uint dwStructSize;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUseTSAService;
        public string wszAddress;
        public string wszUser;
        public string wszPassword;
        /// <summary>
        /// HTTP status of the last time-stamp request.
        /// </summary>
        public uint dwHTTP_status;
    }
}
