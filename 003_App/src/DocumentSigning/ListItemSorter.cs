/*
 * Orders ListView rows by the DmMessage in each row's Tag, picking the compared field from the
 * sort column and flipping the result for descending order.
 */
using System.Windows.Forms;
using QuameLor.Core;


namespace DocumentSigning
{
    public class ListItemSorter: QuameLor.Core.ListSorter
    {
        public ListItemSorter() : base(0, SortOrder.None, false) { }

        public override int Compare(object x, object y)
        {
            var lvi1 = x as ListViewItem;
            var lvi2 = y as ListViewItem;
            var item1 = lvi1?.Tag as DmMessage;
            var item2 = lvi2?.Tag as DmMessage;

            // A row whose Tag is not a DmMessage, or a null argument, compares equal to
            // everything.
            if (item1 == null || item2 == null)
                return 0;

            var result = 0;
            // Columns 0 to 3 map to ID, sender, annotation and delivery time; any other index
            // gives 0.
            switch (ColumnToSort)
            {
                case 0:
                    result = item1.DmID.CompareTo(item2.DmID);
                    break;
                case 1:
                    result = item1.DmSender.CompareTo(item2.DmSender);
                    break;
                case 2:
                    result = item1.DmAnnotation.CompareTo(item2.DmAnnotation);
                    break;
                case 3:
                    result = item1.DmDeliveryTime.CompareTo(item2.DmDeliveryTime);
                    break;
                default:
                    result = 0;
                    break;
            }

            if (OrderOfSort == SortOrder.Ascending)
            {
                return result;
            }
            if (OrderOfSort == SortOrder.Descending)
            {
                // Negating turns, say, 1 into -1, so the larger value sorts first.
                return -result;
            }
            // Any other order, SortOrder.None included, treats every pair as equal.
            return 0;
        }
    }
}
