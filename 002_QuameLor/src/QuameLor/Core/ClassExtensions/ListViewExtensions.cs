/*
 * Adds WinForms ListView helpers that sort on a column click and show the sort arrow in the column
 * header through Win32 header messages. ColumnClicked acts only when the view's item sorter is a
 * ListSorter: it passes the click on, re-sorts, then calls SetSortIcon. SetSortIcon fetches the
 * header control and, for each column in turn, reads its format flags, sets the up or down arrow
 * on the sorted column, clears both arrows elsewhere and writes the flags back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QuameLor.Core.Logging;

namespace QuameLor.Core.ClassExtensions
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ListViewExtensions
	{
		public const Int32 LVM_FIRST = 0x1000;
		/// <summary>
		/// LVM_GETHEADER returns the handle of the list view's header control.
		/// </summary>
		public const Int32 LVM_GETHEADER = LVM_FIRST + 31;

		public const Int32 HDM_FIRST = 0x1200;
		public const Int32 HDM_GETITEM = HDM_FIRST + 11;
		public const Int32 HDM_SETITEM = HDM_FIRST + 12;

		/// <summary>
		/// Two bindings to the same user32 SendMessage export: one passes a plain pointer, the
		/// other marshals an HDITEM by reference so the header can fill it in and read it back.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg, IntPtr wParam, ref HDITEM lParam);

		/// <summary>
		/// Mirrors the Win32 HDITEM layout; fields are marshalled in declaration order, so their
		/// order and types must not change.
		/// </summary>
		public struct HDITEM
		{
			public Mask mask;
			public int cxy;
			[MarshalAs(UnmanagedType.LPTStr)] public string pszText;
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
				Format = 0x4, // HDI_FORMAT
			};

			[Flags]
			public enum Format
			{
				SortDown = 0x200, // HDF_SORTDOWN
				SortUp = 0x400, // HDF_SORTUP
			};
		}

		public static void SetSortIcon(this ListView listViewControl, Int32 columnIndex, SortOrder order)
		{
			var columnHeader = SendMessage(listViewControl.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

			for (var columnNumber = 0; columnNumber <= listViewControl.Columns.Count - 1; columnNumber++)
			{
				var columnPtr = new IntPtr(columnNumber);
				// Only the format bit is set in the mask, so only fmt is fetched and written back
				// and other header item fields are left alone.
				var item = new HDITEM
				{
					mask = HDITEM.Mask.Format
				};

				// HDM_GETITEM and HDM_SETITEM return zero on failure, which becomes a
				// Win32Exception built from the last error.
				if (SendMessage(columnHeader, HDM_GETITEM, columnPtr, ref item) == IntPtr.Zero)
					throw new Win32Exception();

				if (order != SortOrder.None && columnNumber == columnIndex)
					switch (order)
					{
						case SortOrder.Ascending:
							// Clearing the opposite flag first keeps both arrows from showing at
							// once.
							item.fmt &= ~HDITEM.Format.SortDown;
							item.fmt |= HDITEM.Format.SortUp;
							break;
						case SortOrder.Descending:
							item.fmt &= ~HDITEM.Format.SortUp;
							item.fmt |= HDITEM.Format.SortDown;
							break;
					}
				else
					item.fmt &= ~(HDITEM.Format.SortDown | HDITEM.Format.SortUp);

				if (SendMessage(columnHeader, HDM_SETITEM, columnPtr, ref item) == IntPtr.Zero)
					throw new Win32Exception();
			}
		}

		public static void ColumnClicked(this ListView listView, ColumnClickEventArgs e)
		{
			//Sort the column when clicked on
			if (listView.ListViewItemSorter is ListSorter sorter)
			{
				sorter.Update(e);
				listView.Sort();

				try
				{
					listView.SetSortIcon(e.Column, sorter.Order);
				}
				catch (Win32Exception ex)
				{
					Logger.Log("ListView.SetSortIcon icon error: " + ex.Message);
				}
			}
		}
	}
}
