using System;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// Sorts CertDlg's certificate list by the clicked column (ListViewExtensions.ColumnClicked
    /// toggles the order). It starts unsorted on column 0; the validity columns (2 and 3) compare
    /// as dates, the others as text.
    /// </summary>
    public class ColumnSorter : ListSorter
    {
        public ColumnSorter() : base(0, SortOrder.None, false) { }

        protected override int CompareValuesInColumn(ListViewItem lvi1, ListViewItem lvi2, int column)
        {
            if (lvi1 == null || lvi2 == null)
                return 0;
            // A row with fewer columns (a Bluetooth entry) compares as empty text there.
            string text1 = column < lvi1.SubItems.Count ? lvi1.SubItems[column].Text : string.Empty;
            string text2 = column < lvi2.SubItems.Count ? lvi2.SubItems[column].Text : string.Empty;

            int rc;
            switch (column)
            {
                case 2:
                case 3:
                    // Dates are shown in the current culture; unreadable text sorts first.
                    DateTime date1, date2;
                    if (!DateTime.TryParse(text1, out date1))
                        date1 = DateTime.MinValue;
                    if (!DateTime.TryParse(text2, out date2))
                        date2 = DateTime.MinValue;
                    rc = date1.CompareTo(date2);
                    break;
                default:
                    rc = CompareStrings(text1 ?? string.Empty, text2 ?? string.Empty);
                    break;
            }
            return OrderOfSort == SortOrder.Descending ? -rc : rc;
        }
    }
}
