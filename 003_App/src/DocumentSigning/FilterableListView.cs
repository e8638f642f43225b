using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace DocumentSigning
{
    /// <summary>
    /// ListView that overrides ListViewItemCollection. 
    /// Therefore it can use the filter method to filter ListViewItems that contains the filter string
    /// in any of their already added items.
    /// </summary>
    public class FilterableListView : ListView
    {

        /// <summary>
        /// My custom ListViewItemCollection object
        /// </summary>
        public FilteredItemCollection FilteredItems;

        /// <summary>
        /// My custom filterable ListView class.
        /// </summary>
        public FilterableListView()
        {
            FilteredItems = new FilteredItemCollection(this);
        }


        /// <summary>
        /// Gets SelectedIndices parsed as index related to the items properties order, 
        /// not display order.   
        /// </summary>
        public List<int> FilteredSelectedIndices
        {
            // Display indexes differ from allItems indexes once rows are hidden. For example, if
            // only allItems rows 2 and 5 are shown, selecting display row 1 yields 5.
            get
            {
                List<int> selectedIndices = new List<int>();
                if (FilteredItems.HasFilterText() || !FilteredItems.IsFilterInclusive())
                {   // it means that some filtering exists                   
                    foreach (var displayIndex in SelectedIndices)
                    {
                        int originalIndex = FilteredItems.ToAllIndex((int)displayIndex);
                        // ToAllIndex returns -1 for a row not held in allItems, and that row is
                        // left out.
                        if (originalIndex >= 0)
                        {
                            selectedIndices.Add(originalIndex);
                        }
                    }
                }
                else
                {
                    // Without filter text and with every row shown, display indexes are returned unchanged.
                    foreach (var displayIndex in SelectedIndices)
                        selectedIndices.Add((int)displayIndex);
                }
                return selectedIndices;
            }
        }


        /// <summary>
        /// Method that filters ListViewItems,
        /// showing only the ListViewItems that contains the filter string
        /// in any of their already added items.
        /// It also deselects any selected item. 
        /// </summary>
        /// <param name="filter">String that filter criteria. If it is empty, all ListViewItems will shown.</param>
        public void ApplyFilter(string filter)
        {
            // The one-argument form resets the columns to all and shows not-applicable rows again.
            ApplyFilter(filter, null, true);
        }

        /// <summary>
        /// Method that filters ListViewItems,
        /// showing only the ListViewItems that contains the filter string
        /// in the specified item index.
        /// It also deselects any selected item. 
        /// </summary>
        /// <param name="filter">String that filter criteria. If it is empty, all ListViewItems will shown.</param>
        /// <param name="column">index of the item from which to look for the filter string</param>
        public void ApplyFilter(string filter, int column)
        {
            // A null filter leaves the current filter and the rows unchanged, while an empty
            // string shows every row.
            if (filter == null)
            {
                return;
            }
            // Repainting is suspended while the rows are cleared and refilled.
            BeginUpdate();
            // The single-column form always shows not-applicable rows.
            FilteredItems.ApplyFilter(filter, column, true);
            EndUpdate();
        }


        /// <summary>
        /// Method that filters ListViewItems,
        /// showing only the ListViewItems that contains the filter string
        /// in any of the specified item indexes.
        /// </summary>
        /// <param name="filter">String that filter criteria. If it is empty, all ListViewItems will shown.</param>
        /// <param name="columns">list of the indexes of item from which to look for the filter string. <br/>null value will be parsed to all indexes.</param>
        /// <param name="showNotApplicable">Sets the specified listview behaviour of hidden not applicable items.</param>
        public void ApplyFilter(string filter, List<int> columns, bool showNotApplicable)
        {
            if (filter == null)
            {
                return;
            }
            BeginUpdate();
            FilteredItems.ApplyFilter(filter, columns, showNotApplicable);
            EndUpdate();
        }

        #region items collection shortcuts

        /// <summary>
        /// Gets the filter value
        /// </summary>
        /// <returns>string filter</returns>
        public string GetFilterText()
        {
            return FilteredItems.GetFilterText();
        }

        /// <summary>
        /// Gets the columns in which looks for the filter
        /// </summary>
        /// <returns>List of indexes</returns>
        public List<int> GetFilterColumns()
        {
            return FilteredItems.GetFilterColumns();
        }

        public bool HasFilterText()
        {
            return FilteredItems.HasFilterText();
        }


        public bool IsFilterInclusive()
        {
            return FilteredItems.IsFilterInclusive();
        }
        #endregion


        /// <summary>
        /// My custom collection object to be applied on the parent ListView
        /// </summary>
        public class FilteredItemCollection : ListViewItemCollection
        {

            /// <summary>
            /// The parent ListView object.
            /// </summary>
            private FilterableListView parentListView;        // parent ListView

            /// <summary>
            /// My custom collection containing ListViewItem items
            /// </summary>
            private List<ListViewItem> allItems;



            /// <summary>
            /// Stores the filter string
            /// </summary>
            private string filterText = "";

            /// <summary>
            /// Stores list of the column indexes in which the filter string will be applied.
            /// </summary>
            private List<int> filterColumns;

            /// <summary>
            /// Sets the behaviour of hidden not applicable items. 
            /// If set to <code>true</code> the parent ListView will show not applicabe items
            /// but with a gray background.
            /// If set to <code>false</code> the parent ListView will not show not applicable items.
            /// </summary>
            private bool showNotApplicable = true;


            /// <summary>
            /// Calls on base act on the owner's displayed rows, while allItems holds the full set.
            /// </summary>
            public FilteredItemCollection(FilterableListView listView) : base(listView)
            {
                parentListView = listView;
                allItems = new List<ListViewItem>();
            }

            /// <summary>
            /// Adds a ListViewItem value to the custom items collection.
            /// It the filter criteria is met, it also adds the object to the parent ListViewItemCollection.   
            /// </summary>
            /// <param name="rListViewItem">ListViewItem object</param>
            public void AddItem(ListViewItem rListViewItem)
            {
                // Every item is kept in allItems, even when hidden, so a later, looser filter can
                // show it again.
                allItems.Add(rListViewItem);
                if (MatchesFilter(rListViewItem))
                {
                    base.Add(rListViewItem);
                }
            }

            /// <summary>
            /// Removes a ListViewItem value from the custom items collection.
            /// It the filter criteria is met, it also removes the object in the parent ListViewItemCollection.   
            /// </summary>
            /// <param name="rListViewItem">ListViewItem object</param>
            public void RemoveItem(ListViewItem rListViewItem)
            {
                // Removing from both lists works whether the item is currently shown or hidden.
                base.Remove(rListViewItem);
                var rListViewItem_ = allItems.Remove(rListViewItem);
            }


            /// <summary>
            /// Removes a ListViewItem value from the custom items collection.
            /// It the filter criteria is met, it also removes the object in the parent ListViewItemCollection.   
            /// </summary>
            /// <param name="index">The zero-based index of the item to remove.</param>
            public void RemoveItemAt(int index)
            {
                // The index refers to the displayed rows, not allItems. The item is read before
                // RemoveAt shifts the rows.
                ListViewItem rListViewItem = this[index];
                var rListViewItem_ = allItems.Remove(rListViewItem);
                base.RemoveAt(index);
            }

            /// <summary>
            /// Removes a ListViewItem value from the parent ListViewItemCollection with the specified Key value.
            /// </summary>
            /// <param name="key">The key of the item to remove.</param>
            public void RemoveMatching(string key)
            {
                try
                {
                    // Find searches only the displayed rows by key, so only shown items with this
                    // key are removed from allItems.
                    foreach (var rListViewItem in base.Find(key, false))
                    {
                        var rListViewItem_ = allItems.Remove(rListViewItem);
                    }
                }
                catch (Exception)
                {

                }
                base.RemoveByKey(key);
            }


            /// <summary>
            /// Removes all ListViewItem values from the custome and parent ListViewItemCollection.
            /// </summary>
            public void ClearAll()
            {
                // Both lists are cleared together so that no hidden item can reappear on the next
                // ApplyFilter.
                allItems.Clear();
                base.Clear();
            }



            /// <summary>
            /// Method that applies the test of the filter criteria 
            /// to the specified ListViewItem.
            /// </summary>
            /// <param name="listViewItem">ListViewItem object</param>
            /// <returns>
            /// Returns true if in any of the items of the specified listViewItem
            /// the filter criteria is met.
            /// Returns false if the filter criteria is not met.
            /// Returns false if the specified lsitViewItem is null. 
            /// Returns true if the filter string is empty.
            /// </returns>
            private bool MatchesFilter(ListViewItem listViewItem)
            {

                if (listViewItem == null)
                {
                    return false;   // if it is null, it may return false
                }
                // The not-applicable test runs before the empty-filter test, so rows with a Status
                // of 10 stay hidden even when there is no filter text.
                if (!showNotApplicable)
                {
                    if (listViewItem.Tag is MessageRecord)
                    {
                        if ((listViewItem.Tag as MessageRecord).Status == 10)
                        {
                            return false;
                        }
                    }
                }
                if (string.IsNullOrEmpty(filterText))
                {
                    return true;    // if empty, it means that no filtered applied
                }
                // Matching is case-insensitive because both sides are lowered. For example, "Abc"
                // matches the cell text "xABCx".
                string lowerFilter = filterText.ToLower();
                // A null or empty column list means every subitem is searched, including subitem
                // 0, which is the item's own text.
                if (filterColumns == null || filterColumns.Count == 0)
                {
                    // checking the filter on all the indexes
                    for (var i = 0; i < listViewItem.SubItems.Count; i++)
                    {
                        if (listViewItem.SubItems[i].Text.ToLower().Contains(lowerFilter))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // checking only the index in the list
                    foreach (var e in filterColumns)
                    {
                        // Column indexes outside the subitem range are skipped, so a list holding
                        // only such indexes matches nothing while filter text is set.
                        if (e >= 0 && e < listViewItem.SubItems.Count)
                        {
                            if (listViewItem.SubItems[e].Text.ToLower().Contains(lowerFilter))
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }





            /// <summary>
            /// Method that filters ListViewItems,
            /// showing only the ListViewItems that contains the filter string
            /// in any of their already added items.
            /// It also deselects any selected item. 
            /// </summary>
            /// <param name="filter">String that defines filter criteria</param>
            public void ApplyFilter(string filter)
            {
                ApplyFilter(filter, null, true);
            }

            /// <summary>
            /// Method that filters ListViewItems,
            /// showing only the ListViewItems that contains the filter string
            /// in the specified item index.
            /// It also deselects any selected item. 
            /// </summary>
            /// <param name="filter">String that filter criteria. If it is empty, all ListViewItems will shown.</param>
            /// <param name="column">index of the item from which to look for the filter string. <br/>negative value will be parsed to all indexes.</param>
            public void ApplyFilter(string filter, int column, bool showNotApplicable)
            {
                if (filter == null)
                {
                    return;
                }
                // A negative column means all columns. A single column is wrapped in a one-element
                // list.
                if (column >= 0)
                {
                    List<int> columns = new List<int>();
                    columns.Add(column);
                    ApplyFilter(filter, columns, showNotApplicable);
                }
                else
                {
                    ApplyFilter(filter, null, showNotApplicable);
                }
            }

            /// <summary>
            /// Method that filters ListViewItems,
            /// showing only the ListViewItems that contains the filter string
            /// in any of the specified item indexes.
            /// </summary>
            /// <param name="filter">String that filter criteria. If it is empty, all ListViewItems will shown.</param>
            /// <param name="columns">list of the indexes of item from which to look for the filter string. <br/>null value will be parsed to all indexes.</param>
            /// <param name="showNotApplicable">Sets the behaviour of hidden not applicable items. </param>
            public void ApplyFilter(string filter, List<int> columns, bool showNotApplicable)
            {
                if (filter == null)
                {
                    return;
                }
                // Clear the displayed rows and refill them from allItems, so the shown order
                // always follows allItems order. Any selection is lost, because the selected rows
                // are removed.
                base.Clear();
                // Store the filter state before the loop, because MatchesFilter reads these fields
                // rather than the arguments.
                filterText = filter;
                // The caller's list is kept by reference, so later changes to it affect later
                // matches and GetFilterColumns.
                filterColumns = columns;
                this.showNotApplicable = showNotApplicable;
                foreach (var rListViewItem in allItems)
                {
                    if (MatchesFilter(rListViewItem))
                    {
                        base.Add(rListViewItem);
                    }
                }
            }





            /// <summary>
            /// This is a linear search for the first allItems entry equal to the displayed row at
            /// rIndex. It returns -1 if there is none.
            /// </summary>
            public int ToAllIndex(int rIndex)
            {
                ListViewItem rListViewItem = this[rIndex];
                int i = 0;
                while (i < allItems.Count)
                {
                    if (allItems[i].Equals(rListViewItem))
                    {
                        return i;
                    }
                    i++;
                }
                return -1;
            }


            /// <summary>
            /// Gets the filter value
            /// </summary>
            /// <returns>string filter</returns>
            public string GetFilterText()
            {
                return filterText;
            }


            /// <summary>
            /// Gets the columns in which looks for the filter
            /// </summary>
            /// <returns>List of indexes</returns>
            public List<int> GetFilterColumns()
            {
                return filterColumns;
            }

            /// <summary>
            /// Only the text counts here; column choice and hidden not-applicable rows are not
            /// considered.
            /// </summary>
            public bool HasFilterText()
            {
                return (!string.IsNullOrEmpty(filterText));
            }


            public bool IsFilterInclusive()
            {
                return showNotApplicable;
            }

        }
    }
}
