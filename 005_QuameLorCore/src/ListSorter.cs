using System;
using System.Collections;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// A base class that manages the sort order of a ListView.
    /// </summary>
    public abstract class ListSorter : IComparer
    {
        protected int ColumnToSort;
        protected SortOrder OrderOfSort;
        protected bool SortStringsNaturally;

        /// <summary>
        /// A constructor.
        /// </summary>
        /// <param name="column">The index of the column to sort by.</param>
        /// <param name="order">The sort order of items in the list view.</param>
        /// <param name="sortStringsNaturally">
        /// Sorts items that are strings, differently. When true, sorting by strings will be equivalent to sorting numeric characters
        /// as numbers. Example: File1.dll &lt; File2.dll &lt; File11.dll; otherwise, File1.dll &lt; File11.dll &lt; File2.dll
        /// </param>
        public ListSorter(int column = 0, SortOrder order = SortOrder.None, bool sortStringsNaturally = false)
        {
            ColumnToSort = column;
            OrderOfSort = order;
            SortStringsNaturally = sortStringsNaturally;
        }

        /// <summary>
        /// The Item index of the column to sort by.
        /// </summary>
        public int SortColumn
        {
            get { return ColumnToSort; }
            set { ColumnToSort = value; }
        }

        /// <summary>
        /// The sort order of the items in the list view.
        /// </summary>
        public SortOrder Order
        {
            get { return OrderOfSort; }
            set { OrderOfSort = value; }
        }

        /// <summary>
        /// Compares two objects and returns a value indicating whether one is less than, equal to, or greater than the other.
        /// </summary>
        /// <param name="x">First object to compare.</param>
        /// <param name="y">Second object to compare.</param>
        /// <returns>Less than zero, if x is less than y; zero, if x equals y, or greater than zero, if x is greater than y.</returns>
        public virtual int Compare(object? x, object? y)
        {
            if (x is ListViewItem lvi1 && y is ListViewItem lvi2)
            {
                // With SortOrder.None every pair compares equal, so the list keeps its current
                // order.
                if (OrderOfSort == SortOrder.None)
                {
                    return 0;
                }

                // compare the primary column to sort by first...
                int compareResult = CompareValuesInColumn(lvi1, lvi2, ColumnToSort);

                // if values are equal, then compare all subitems...
                int subItemIndex = 0;
                // Ties on the sort column are broken by comparing the remaining columns left to
                // right until one differs. The count comes from lvi1, so lvi2 is assumed to have
                // at least as many subitems.
                while (subItemIndex < lvi1.SubItems.Count && 0 == compareResult /*values are equal*/ )
                {
                    // The sort column was compared already, so comparing it again would only
                    // repeat an equal result.
                    if (subItemIndex != ColumnToSort) /*skip comparing the column we've already compared*/
                    {
                        compareResult = CompareValuesInColumn(lvi1, lvi2, subItemIndex);
                    }

                    ++subItemIndex;
                }

                return compareResult;
            }

            // Anything other than two ListViewItems compares equal.
            return 0;
        }

        /// <summary>
        /// Virtual method used to compare two items in a column.
        /// </summary>
        protected virtual int CompareValuesInColumn(ListViewItem lvi1, ListViewItem lvi2, int column)
        {
            // The base version treats all values as equal. Subclasses override this to compare the
            // column's text or typed value and to apply OrderOfSort.
            return 0;
        }

        /// <summary>
        /// Concrete method providing two options of comparing strings.
        /// </summary>
        protected int CompareStrings(string str1, string str2)
        {
            if (SortStringsNaturally)
            {
                return ClassExtensions.StringExtension.CompareNatural(str1, str2);
            }
            else
            {
                // Non-natural comparison is culture-sensitive through CompareTo. A null str1
                // throws here.
                return str1.CompareTo(str2);
            }
        }

        /// <summary>
        /// Directs this comparer class how to sort on header clicks...
        /// </summary>
        public void Update(ColumnClickEventArgs e)
        {
            // Clicking the current sort column toggles the direction, and from None it goes to
            // Ascending. Clicking a different column always starts Ascending.
            if (e.Column == SortColumn)
            {
                if (Order == SortOrder.Ascending)
                {
                    Order = SortOrder.Descending;
                }
                else
                {
                    Order = SortOrder.Ascending;
                }
            }
            else
            {
                SortColumn = e.Column;
                Order = SortOrder.Ascending;
            }
        }
    }
}
