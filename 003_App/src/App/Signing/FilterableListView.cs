using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameLor.ISDS.Model;

namespace App.Signing
{
    /// <summary>
    /// ListView that overrides ListViewItemCollection.
    /// Therefore it can use the filter method to filter ListViewItems that contains the filter string
    /// in any of their already added items.
    /// (Joined from DocumentSigning.FilterableListView; its FilteredItems is App.Signing's MessageItems.)
    /// </summary>
    public class FilterableListView : ListView
    {
        /// <summary>
        /// My custom ListViewItemCollection object
        /// </summary>
        public FilteredItemCollection MessageItems;

        public FilterableListView()
        {
            MessageItems = new FilteredItemCollection(this);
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
            MessageItems.ApplyFilter(filter, columns, showNotApplicable);
            EndUpdate();
        }

        /// <summary>
        /// My custom collection object to be applied on the parent ListView
        /// </summary>
        public class FilteredItemCollection : ListViewItemCollection
        {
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
            /// If set to <code>true</code> the parent ListView will show not applicabe items.
            /// If set to <code>false</code> the parent ListView will not show not applicable items.
            /// </summary>
            private bool showNotApplicable = true;

            /// <summary>
            /// Calls on base act on the owner's displayed rows, while allItems holds the full set.
            /// </summary>
            public FilteredItemCollection(FilterableListView listView) : base(listView)
            {
                allItems = new List<ListViewItem>();
                owner = listView;
            }

            // The displayed rows are the owner's Items (Mono keeps a second collection's items apart from them).
            private readonly ListView owner;

            public new int Count => owner.Items.Count;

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
                    owner.Items.Add(rListViewItem);
                }
            }

            /// <summary>
            /// Removes all ListViewItem values from the custome and parent ListViewItemCollection.
            /// </summary>
            public void ClearAll()
            {
                allItems.Clear();
                owner.Items.Clear();
            }

            /// <summary>
            /// Returns true if in any of the items of the specified listViewItem the filter
            /// criteria is met, or when the filter string is empty; false for null. A message kept
            /// in the data vault (not applicable) is hidden unless showNotApplicable.
            /// </summary>
            private bool MatchesFilter(ListViewItem listViewItem)
            {
                if (listViewItem == null)
                {
                    return false;
                }
                if (!showNotApplicable)
                {
                    MessageListItem message = listViewItem.Tag as MessageListItem;
                    if (message?.Envelope != null && message.Envelope.LastEventType == MessageEventType.InVault)
                    {
                        return false;
                    }
                }
                if (string.IsNullOrEmpty(filterText))
                {
                    return true;
                }
                // Matching is case-insensitive because both sides are lowered.
                string lowerFilter = filterText.ToLower();
                if (filterColumns == null || filterColumns.Count == 0)
                {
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
                    foreach (var e in filterColumns)
                    {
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
            /// Shows only the ListViewItems that contain the filter string in any of the specified
            /// item indexes; the displayed rows are refilled from allItems in their order.
            /// </summary>
            public void ApplyFilter(string filter, List<int> columns, bool showNotApplicable)
            {
                if (filter == null)
                {
                    return;
                }
                owner.Items.Clear();
                filterText = filter;
                filterColumns = columns;
                this.showNotApplicable = showNotApplicable;
                foreach (var rListViewItem in allItems)
                {
                    if (MatchesFilter(rListViewItem))
                    {
                        owner.Items.Add(rListViewItem);
                    }
                }
            }
        }
    }
}
