/*
 * Sorts ListView rows by the MessageAttachment stored in each row's Tag. It compares on the column
 * chosen in the base ListSorter and follows its sort order. The obsolete SortComparerBase holds
 * its own column and order fields with matching properties, and ListViewItemSorter does not derive
 * from it.
 */
using QuameLor.Core;
using System.Windows.Forms;

namespace DocumentSigning
{
    public class ListViewItemSorter : QuameLor.Core.ListSorter
    {
        /// <summary>
        /// The base is built with column 0 and order None. The body then sets the column to 0 and
        /// the order to Ascending, so a new sorter sorts the first column upward.
        /// </summary>
        public ListViewItemSorter() : base(0, System.Windows.Forms.SortOrder.None, false)
        {
            SortColumn = 0;
            Order = System.Windows.Forms.SortOrder.Ascending;
        }

        public override int Compare(object x, object y)
        {
            System.Windows.Forms.ListViewItem listViewItem = (System.Windows.Forms.ListViewItem)x;
            // Both items must be ListViewItems whose Tag is a MessageAttachment or null. Any other
            // Tag type makes the cast throw InvalidCastException.
            MessageAttachment primeraPartida = (MessageAttachment)listViewItem.Tag;

            System.Windows.Forms.ListViewItem secondListViewItem = (System.Windows.Forms.ListViewItem)y;
            MessageAttachment segundaPartida = (MessageAttachment)secondListViewItem.Tag;

            // Treating a missing Tag as equal keeps rows without attachments from being reordered
            // against others.
            if (primeraPartida == null || segundaPartida == null)
            {
                return 0;
            }

            int compareResult;
            switch (ColumnToSort)
            {
                case 0:
                    compareResult = primeraPartida.FileName.CompareTo(segundaPartida.FileName);
                    // Equal file names fall back to Id, so two rows both named "a.pdf" keep a
                    // stable order by Id.
                    if (compareResult == 0)
                    {
                        compareResult = primeraPartida.Id.CompareTo(segundaPartida.Id);
                    }
                    break;
                case 1:
                    compareResult = primeraPartida.MimeType.CompareTo(segundaPartida.MimeType);
                    break;
                case 2:
                    compareResult = primeraPartida.GetSize().CompareTo(segundaPartida.GetSize());
                    break;
                case 3:
                    compareResult = primeraPartida.Created.CompareTo(segundaPartida.Created);
                    break;
                case 4:
                    compareResult = primeraPartida.Id.CompareTo(segundaPartida.Id);
                    break;

                // Any column outside 0 to 4 compares everything as equal.
                default:
                    compareResult = 0;
                    break;
            }
            // Descending negates the result, for example 1 becomes -1. With None or any other
            // order, all items compare equal.
            if (OrderOfSort == System.Windows.Forms.SortOrder.Ascending)
            {
                return compareResult;
            }
            else if (OrderOfSort == System.Windows.Forms.SortOrder.Descending)
            {
                return -compareResult;
            }
            else
            {
                return 0;
            }
        }
    }


    /// <summary>
    /// Holds a column index and a SortOrder for IComparer implementations, which start at column 0
    /// and None. Subclasses provide Compare.
    /// </summary>
    [System.Obsolete]
    public abstract class SortComparerBase : System.Collections.IComparer
    {
        protected int sortColumn;

        protected SortOrder OrderOfSort;

        public abstract int Compare(object x, object y);

        public SortComparerBase()
        {
            sortColumn = 0;
            OrderOfSort = SortOrder.None;
        }

        public int SortColumn
        {
            get

            { return sortColumn; }
            set

            { sortColumn = value; }
        }

        public SortOrder Order
        {
            get

            { return OrderOfSort; }

            set

            { OrderOfSort = value; }
        }
    }
}
