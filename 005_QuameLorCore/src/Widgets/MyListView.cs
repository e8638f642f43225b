/*
 * Adds a ColumnRightClick event to the list view by watching the WM_NOTIFY messages it receives.
 * On an NM_RCLICK notification it takes the cursor position of the current message and converts it
 * to client coordinates. It then asks the header control which column lies under that point and
 * raises the event with that column index before normal message processing continues.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace QuameLor.Core.Widgets
{
    /// <summary>
    /// Extends standard generic list view with C# custom events for:
    ///     - column right click
    /// </summary>
    public class MyListView : ListView
    {
        #region User32 imported functions

        [DllImport("User32.dll")]
        static extern Int32 SendMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// This overload passes the hit-test structure by reference so the header can write its
        /// result back into it.
        /// </summary>
        [DllImport("User32.dll")]
        static extern Int32 SendMessage(
            IntPtr hWnd, Int32 msg, IntPtr wParam, ref LVHITTESTINFO lParam);

        [DllImport("User32.dll")]
        static extern UInt32 GetMessagePos();

        #endregion User32 imported functions

        #region User32 imported constants

        private const int NM_FIRST = 0;
        private const int NM_RCLICK = NM_FIRST - 5;
        private const uint LVM_FIRST = 0x1000;
        private const uint LVM_GETHEADER = (LVM_FIRST + 31);
        private const int HDM_FIRST = 0x1200;
        private const int HDM_HITTEST = HDM_FIRST + 6;
        private const int WM_NOTIFY = 78;
        #endregion User32 imported constants

        #region C# events members

        [Category("Action")]
        public event ColumnClickEventHandler ColumnRightClick;

        /// <summary>
        /// Subclasses can override this to intercept the right-click; the event is raised only when
        /// it has subscribers.
        /// </summary>
        protected virtual void OnColumnRightClick(ColumnClickEventArgs e)
        {
            if (ColumnRightClick != null)
                ColumnRightClick(this, e);
        }

        #endregion C# events members

        protected override void WndProc(ref Message m)
        {
            // Listen for operating system messages.
            if (m.Msg == WM_NOTIFY)
            {
                NMHDR nm = (NMHDR)m.GetLParam(typeof(NMHDR));

                if (nm.code == NM_RCLICK)
                {
                    IntPtr hListViewHeader = (IntPtr)SendMessage(Handle, (int)LVM_GETHEADER,
                        IntPtr.Zero, IntPtr.Zero);

                    var position = GetMessagePos();
                    // GetMessagePos packs x in the low 16 bits and y in the high 16 bits. The
                    // Int16 cast and the arithmetic shift keep negative coordinates negative; for
                    // example, 0x00C80064 gives (100, 200).
                    Point ptScreen = new Point((Int16)position, (int)position >> 16);
                    Point ptLocal;

                    ptLocal = PointToClient(new Point(ptScreen.X, ptScreen.Y));

                    LVHITTESTINFO lvHitTest = new LVHITTESTINFO();
                    lvHitTest.pt = ptLocal;

                    // The header fills iItem with the index of the column under the point, and
                    // that index becomes the event's Column.
                    int intRetVal = SendMessage(hListViewHeader, HDM_HITTEST,
                        IntPtr.Zero, ref lvHitTest);

                    ColumnClickEventArgs columnClickEvent = new ColumnClickEventArgs(lvHitTest.iItem);
                    OnColumnRightClick(columnClickEvent);
                }
            }

            // Base processing runs for every message, including the right-click notification after
            // the event is raised, so default list view behaviour is kept.
            base.WndProc(ref m);
        }

        #region Structures

        /// <summary>
        /// Field order and types must match the native hit-test layout (point, flags, item index),
        /// because the struct is marshalled by reference.
        /// </summary>
        struct LVHITTESTINFO
        {
            public Point pt;
            public uint flags;
            public int iItem;
        };


        /// <summary>
        /// Mirrors the native notification header read from LParam; only code is inspected.
        /// </summary>
        struct NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            public int code;
        };
        #endregion Structures
    }
}
