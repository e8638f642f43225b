/*
 * Connects to a COM object's events by finding one connection point on the container passed to the
 * constructor. The constructor only stores the container, and Init later looks up the connection
 * point and creates the sink-helper list, so both stay null until Init runs. Dispose calls
 * Finalize directly.
 */
#pragma warning disable 108

namespace axConvLib
{

    internal sealed partial class _IPDFConvEvents_EventProvider : _IPDFConvEvents_Event, System.IDisposable
    {

        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        private System.Collections.ArrayList m_aEventSinkHelpers;

        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            System.Guid tempGuid = new System.Guid(new byte[] {
                    31,
                    95,
                    144,
                    183,
                    184,
                    241,
                    109,
                    67,
                    170,
                    118,
                    147,
                    79,
                    110,
                    33,
                    24,
                    80});
            // The lookup uses the interface ID built from the bytes above.
            m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint);
            m_ConnectionPoint = tempConnectionPoint;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public _IPDFConvEvents_EventProvider(object container)
        {
            // The cast throws InvalidCastException when the container does not implement
            // IConnectionPointContainer.
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }

        public void Dispose()
        {
            Finalize();
            // Stops the garbage collector from calling the finalizer again after an explicit
            // Dispose.
            System.GC.SuppressFinalize(this);
        }
    }
}

#pragma warning restore 108
