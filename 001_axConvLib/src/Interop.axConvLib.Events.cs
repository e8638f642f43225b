#pragma warning disable CS1591
#pragma warning disable CS0465

namespace axConvLib
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// _IPDFConvEvents: the event dispinterface of PDFConv (the connection point that
    /// _IPDFConvEvents_EventProvider.Init looks up has this interface id).
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("B7905F1F-F1B8-436D-AA76-934F6E211850")]
    public interface _IPDFConvEvents
    {
    }
    
    /// <summary>
    /// _IPDFConvEvents_Event: the .NET event side of _IPDFConvEvents, served by
    /// _IPDFConvEvents_EventProvider.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_IPDFConvEvents), typeof(_IPDFConvEvents_EventProvider))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public interface _IPDFConvEvents_Event
    {
    }
    
    /// <summary>
    /// PDFConv: the coclass interface; `new PDFConv()` creates a PDFConvClass.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("79B9CE2E-86C3-4293-A30E-5A2D42FE4E5E")]
    [System.Runtime.InteropServices.CoClassAttribute(typeof(PDFConvClass))]
    public interface PDFConv : IPDFConv, _IPDFConvEvents_Event
    {
    }
    
    internal sealed partial class _IPDFConvEvents_EventProvider
    {
        
        /// <summary>
        /// Unadvises every sink still connected and releases the connection point; called by
        /// Dispose.
        /// </summary>
        public void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IPDFConvEvents_SinkHelper sink = (_IPDFConvEvents_SinkHelper)m_aEventSinkHelpers[i];
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
#pragma warning restore CS1591
