/*
 * Adds a ColumnRightClick event that a plain ListView lacks. WndProc watches WM_NOTIFY for the
 * right-click notify code, gets the header window, hit-tests the cursor position against it, and
 * raises the event with the column index the hit test returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuameLor.Core.Widgets
{
	public class MyListView : ListView
	{
		private const int LVM_FIRST = 0x1000;
		private const int LVM_GETHEADER = LVM_FIRST + 31;

		[DllImport("User32.dll", EntryPoint = "SendMessage")]
		private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wparam, IntPtr lparam);

		/// <summary>
		/// The events for listview.
		/// </summary>
		[Category("Action")]
		public event ColumnClickEventHandler ColumnRightClick;

		/// <summary>
		/// The method that will fire the event when it is triggered.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnColumnRightClick(ColumnClickEventArgs e)
		{
			if (ColumnRightClick != null)
				ColumnRightClick(this, e);
		}


		const int HDM_FIRST = 0x1200;
		const int HDM_HITTEST = HDM_FIRST + 6;


		/// <summary>
		/// Sequential layout matches the structure that HDM_HITTEST fills in, and the Column field
		/// receives the index of the column that was hit.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct HitTestInfo
		{
			public Point Location;
			public uint Flags;
			public int Column;
		}


		[DllImport("User32.dll", EntryPoint = "SendMessage")]
		private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wparam, ref HitTestInfo lparam);
		[DllImport("User32.dll", EntryPoint = "GetMessagePos")]
		static extern uint GetMessagePos();

		const int WM_NOTIFY = 0x004E;
		const int NM_FIRST = 0;
		const int NM_RCLICK = NM_FIRST - 5;

		private struct NotifyHeader
		{
			public IntPtr SourceHandle;
			public IntPtr ControlId;
			public int NotifyCode;
		};


		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_NOTIFY) // is a WM_NOTIFY message
			{
				if (((NotifyHeader)m.GetLParam(typeof(NotifyHeader))).NotifyCode == -5)  // its a NM_RCLICK event
				{
					IntPtr hHeader = (IntPtr)SendMessage(Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

					var point = GetMessagePos();//holds the 2 values of coordinates (x, and y)
					// GetMessagePos packs x in the low 16 bits and y in the high 16 bits. The
					// short cast keeps x signed, and PointToClient turns the screen position into
					// this control's coordinates.
					Point pt = PointToClient(new Point((short)point, (int)point >> 16));

					HitTestInfo hittestinfo = new HitTestInfo();
					hittestinfo.Location = pt;
					SendMessage(hHeader, HDM_HITTEST, IntPtr.Zero, ref hittestinfo);
					OnColumnRightClick(new ColumnClickEventArgs(hittestinfo.Column));
				}
			}

			// Runs after the check, so the list view still handles every message, including the
			// right-click notification, in the usual way.
			base.WndProc(ref m);
		}
	}
}
