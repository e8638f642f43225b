#pragma warning disable CS1591

namespace axConvLib
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// _IPDFConvEvents_SinkHelper
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IPDFConvEvents_SinkHelper : _IPDFConvEvents
    {
        
        /// <summary>
        /// Public so code outside this class can store a value here; nothing shown reads or writes
        /// it after construction.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Internal, so only code in this assembly can create a sink.
        /// </summary>
        internal _IPDFConvEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
        }
    }
    
    /// <summary>
    /// IPDFConv
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("79B9CE2E-86C3-4293-A30E-5A2D42FE4E5E")]
    public interface IPDFConv
    {
        
        /// <summary>
        /// Dispatch IDs identify each method for late-bound IDispatch calls, so they must stay in
        /// step with the matching members of PDFConvClass.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CreatePDFFromScan([System.Runtime.InteropServices.InAttribute()] int preferedResolution, out int phMem);
        
        /// <summary>
        /// The path travels to the COM side as a BSTR, and both parameters are marked in-only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SaveToFile([System.Runtime.InteropServices.InAttribute()] int hMem, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FilePath);
    }
    
    /// <summary>
    /// PDFConv
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("axConvLib._IPDFConvEvents\0\0")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.GuidAttribute("94F7ABA3-FB1C-4F40-9179-BF43422D56C3")]
    public class PDFConvClass : IPDFConv, PDFConv, _IPDFConvEvents_Event
    {

        /// <summary>
        /// Extern with InternalCall and no body: the runtime forwards the call to the COM object,
        /// which produces both the return value and phMem.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int CreatePDFFromScan([System.Runtime.InteropServices.InAttribute()] int preferedResolution, out int phMem);

        /// <summary>
        /// Same dispatch ID and marshalling as the interface declaration, so this must change
        /// whenever that one does.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SaveToFile([System.Runtime.InteropServices.InAttribute()] int hMem, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FilePath);
    }
}
#pragma warning restore CS1591
