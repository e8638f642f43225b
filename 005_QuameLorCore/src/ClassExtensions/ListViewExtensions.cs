/*
 * Shows sort arrows in a WinForms ListView column header by sending Win32 messages to the header
 * control. SetSortIcon asks the list view for its header handle. For every column it reads that
 * column's format flags with HDM_GETITEM, adjusts only the sort bits, and writes them back with
 * HDM_SETITEM. ColumnClicked is the entry point for a column click: it updates the ListSorter,
 * re-sorts, then refreshes the arrows, logging header failures instead of throwing them.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuameLor.Core.ClassExtensions
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ListViewExtensions
	{
		public const int LVM_FIRST = 0x1000;
		public const int LVM_GETHEADER = LVM_FIRST + 0x1f;

		public const int HDM_FIRST = 0x1200;
		public const int HDM_GETITEM = HDM_FIRST + 11;
		public const int HDM_SETITEM = HDM_FIRST + 12;

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref HDITEM lParam);

		/// <summary>
		/// Field order and types follow the native header item layout so it can be marshalled by
		/// ref; this code uses only mask and fmt.
		/// </summary>
		public struct HDITEM
		{
			public Mask mask;
			public int cxy;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string pszText;
			public IntPtr hbm;
			public int cchTextMax;
			public Format fmt;
			public IntPtr lParam;
			public int iImage;
			public int iOrder;
			public uint type;
			public IntPtr pvFilter;
			public uint state;

			[Flags]
			public enum Mask
			{
				Format = 0x4,
			}

			[Flags]
			public enum Format
			{
				SortDown = 0x200,
				SortUp = 0x400,
			}
		}

		public static void SetSortIcon(this ListView listViewControl, int columnIndex, SortOrder order)
		{
			var columnHeader = SendMessage(listViewControl.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

			for (var columnNumber = 0; columnNumber <= listViewControl.Columns.Count - 1; columnNumber++)
			{
				var columnPtr = new IntPtr(columnNumber);

				// With only the Format mask bit set, the header reads and writes just fmt, so the
				// text, image and width of the column are left untouched.
				var item = new HDITEM
				{
					mask = HDITEM.Mask.Format,
				};

				// A zero return means the message failed; because SetLastError is true, the
				// parameterless Win32Exception picks up that last error code.
				if (SendMessage(columnHeader, HDM_GETITEM, columnPtr, ref item) == IntPtr.Zero)
				{
					throw new Win32Exception();
				}

				// For columnIndex 2, Ascending and four columns, column 2 gets SortUp and columns
				// 0, 1 and 3 go to the else branch. With order None, every column, including
				// columnIndex, loses its arrow.
				if (order != SortOrder.None && columnNumber == columnIndex)
				{
					switch (order)
					{
						case SortOrder.Ascending:
							// Clearing the opposite bit first keeps a column from carrying both
							// arrows after the direction flips.
							item.fmt &= ~HDITEM.Format.SortDown;
							item.fmt |= HDITEM.Format.SortUp;
							break;
						case SortOrder.Descending:
							item.fmt &= ~HDITEM.Format.SortUp;
							item.fmt |= HDITEM.Format.SortDown;
							break;
					}
				}
				else
				{
					item.fmt &= ~(HDITEM.Format.SortDown | HDITEM.Format.SortUp);
				}

				if (SendMessage(columnHeader, HDM_SETITEM, columnPtr, ref item) == IntPtr.Zero)
				{
					throw new Win32Exception();
				}
			}
		}

		public static void ColumnClicked(this ListView listView, ColumnClickEventArgs e)
		{
			// If no sorter is set, or it is not a ListSorter, the click is ignored: there is no
			// sort and no arrow change.
			if (!(listView.ListViewItemSorter is ListSorter sorter)) return;
			sorter.Update(e);
			listView.Sort();

			// The sort has already been applied, so a header failure here only costs the arrow and
			// is logged.
			try
			{
				listView.SetSortIcon(e.Column, sorter.Order);
			}
			catch (Win32Exception ex)
			{
				Logger.Log("Exception was thrown while updating column sort icon: " + ex.Message, Logger.Verbosity.DEFAULT);
			}
		}
	}
}
