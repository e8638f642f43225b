/*
 * Orders attachment rows in a list view for the base sorter. Rows are compared by the
 * PDFResolvedAttachment stored in each item's Tag: by name in column 0 and by size in column 1.
 * The result is then flipped for descending order.
 */
using System;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;

namespace App.Signing {
    class AttachmentListSorter: ListSorter {
        public AttachmentListSorter() : base(0, SortOrder.Ascending, true)
        { }

        protected override int CompareValuesInColumn(ListViewItem lvi1, ListViewItem lvi2, int column) {
            if (OrderOfSort == SortOrder.None) return 0;

            // If either item has no Tag or a Tag of another type, the pair compares as equal.
            if (!(lvi1?.Tag is PDFResolvedAttachment obj1) || !(lvi2?.Tag is PDFResolvedAttachment obj2)) 
                return 0;

            int compareComponentsResult = 0;
            switch (column) {
                case 0: //Name
                    // SortStringsNaturally chooses the natural-order extension comparison instead
                    // of plain string CompareTo.
                    compareComponentsResult = SortStringsNaturally
                        ? ( obj1.Name.CompareNatural(obj2.Name))
                        : (obj1.Name.CompareTo(obj2.Name));
                    break;
                case 1: //Size
                    var aSize = obj1.Size;
                    compareComponentsResult = aSize.CompareTo(obj2.Size);
                    break;
                // Any column other than 0 or 1 compares as equal, so sorting on it leaves the rows
                // unordered.
                default:
                    break;
            }

            switch (OrderOfSort) {
                case SortOrder.Ascending:
                    return compareComponentsResult;
                case SortOrder.Descending:
                    // Negating reverses the order: sizes 10 and 20 give a negative result
                    // ascending and a positive one descending.
                    return -compareComponentsResult;
                default:
                    return 0;
            }
        }
    }
}
