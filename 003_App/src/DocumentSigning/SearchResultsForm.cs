/*
 * Turns a SearchResponse from the server into changes to the form's two document lists:
 * m_Documents, shown in lvDocuments, and m_Historical, shown in lvHistorical. Each callback first
 * handles a null response, a failed one (expired certificate or a server error message) and one
 * with no documents, and only then touches the lists. Replace and Refresh rebuild a list wholesale
 * and then reselect the previously selected row by its DmID. A refresher reaches its form and that
 * stored id through the ReplaceResultsHandler it holds as Parent. Prepend and Append merge in only
 * the entries not already at the top or bottom of a list. Replace, Refresh and Append end the
 * owner's wait state on every exit path, while Prepend leaves it alone.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuameLor.Core;

namespace DocumentSigning
{
    public partial class SearchResultsForm : QuameLor.Core.FormWithWait
    {
        #region Handlers

        /// <summary>
        /// Merges newer entries from the server into the top of m_Documents and lvDocuments.
        /// LastIndex is the highest response index to prepend: the response's last one, lowered
        /// below the entry now at the top of m_Documents when the response holds it.
        /// </summary>
        private sealed class PrependResultsHandler
        {
            public SearchResultsForm Owner;
            public int LastIndex;
            /// <summary>
            /// FirstItem and CurrentItem are only written inside Prepend and keep their values from
            /// the last merge after it returns.
            /// </summary>
            public DocumentEntry FirstItem;
            public DocumentEntry CurrentItem;

            /// <summary>
            /// On success it inserts each new entry at index 0 of both m_Documents and lvDocuments
            /// in the same loop, so rows and entries keep the same order.
            /// </summary>
            internal void Prepend(SearchResponse json)
            {
                if (json == null)
                {
                    //An error has occurred while fetching data from server
                    _ = Util.ShowMessage(Owner, ErrorMessages.Error_FailedToGetResponse, UiStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    if (!json.IsSuccessful())
                    {
                        //An error has occurred, read the error message from the response.
                        if (json.IsCertificateExpired())
                        {
                            Owner.ShowCertificateExpiredMessage(true);
                        }
                        else
                        {
                            _ = Util.ShowMessage(Owner, json.GetErrorMessageFromResponse(false), UiStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        // A successful response without documents is only logged, and the current
                        // list stays as it is.
                        if (!Owner.HasDocuments(json))
                        {
                            Logger.Log("No json returned or documents missing", Logger.Verbosity.Debug);
                            return;
                        }

                        // The starting assumption is that every entry in the response is new.
                        LastIndex = json.SignerDocuments.Count - 1;
                        // With no current documents nothing can overlap, so a fresh container is
                        // made and the whole response is prepended.
                        if (!Owner.HasDocuments(Owner.m_Documents))
                        {
                            Owner.m_Documents = new SearchResponse();
                        }
                        else
                        {
                            Logger.Log("Extending the list with " + json.SignerDocuments.Count + " document(s)", Logger.Verbosity.Debug);

                            FirstItem = Owner.m_Documents.SignerDocuments[0];

                            // The scan runs from the end of the response toward its start, looking
                            // for the entry now at the top; entries before it count as newer.
                            // Example: response A, B, C, D with C at the top finds C at index 2,
                            // so LastIndex becomes 1 and only A and B are added. If no DmID
                            // matches, LastIndex stays at Count - 1 and the whole response is
                            // prepended.
                            for (int i = LastIndex; i >= 0; i--)
                            {
                                CurrentItem = json.SignerDocuments[i];

                                if (CurrentItem.Document.DmID.Equals(FirstItem.Document.DmID))
                                {
                                    LastIndex = i - 1;
                                    break;
                                }
                            }
                        }

                        // LastIndex is -1 when the match is the response's first entry, meaning
                        // nothing newer arrived.
                        if (LastIndex >= 0)
                        {
                            Logger.Log("Prepending " + (LastIndex + 1) + " document(s) from index " + LastIndex + " to the current list", Logger.Verbosity.Debug);

                            // Prepend all documents.
                            DocumentEntry sd = null;
                            // Repainting of the list view is suspended until EndUpdate, so a batch
                            // of inserts redraws only once.
                            Owner.lvDocuments.BeginUpdate();

                            // Walking down from LastIndex and inserting each entry at 0 leaves
                            // them in response order: with LastIndex 1, B is inserted first and A
                            // then lands above it.
                            for (int i = LastIndex; i >= 0; i--)
                            {
                                sd = json.SignerDocuments[i];

                                Owner.m_Documents.SignerDocuments.Insert(0, sd);

                                var item = sd.ToListViewItem();
                                if (item != null)
                                {
                                    var li = Owner.lvDocuments.Items.Insert(0, item);
                                }
                            }

                            Owner.lvDocuments.EndUpdate();
                        }
                        else
                        {
                            Logger.Log("Nothing to update", Logger.Verbosity.Debug);
                        }
                    }
                }
            }
        }

        private sealed class ReplaceResultsHandler
        {
            public SearchResultsForm Owner;
            /// <summary>
            /// SelectedDmId is never cleared here, and RefreshResultsHandler also writes it through
            /// Parent, so when no row is selected, the id stored by an earlier call is the one
            /// reselected.
            /// </summary>
            public string SelectedDmId;

            internal void Replace(SearchResponse json)
            {
                if (json == null)
                {
                    // Every failure path ends the wait state before any message box is shown.
                    Owner.EndWaiting();
                    //An error has occurred while fetching data from server
                    _ = Util.ShowMessage(Owner, ErrorMessages.Error_FailedToGetResponse, UiStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    if (!json.IsSuccessful())
                    {
                        Owner.EndWaiting();
                        //An error has occurred, read the error message from the response.
                        if (json.IsCertificateExpired())
                        {
                            Owner.ShowCertificateExpiredMessage(true);
                        }
                        else
                        {
                            _ = Util.ShowMessage(Owner, json.GetErrorMessageFromResponse(false), UiStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        if (!Owner.HasDocuments(json))
                        {
                            Owner.EndWaiting();

                            Logger.Log("No json returned or documents missing", Logger.Verbosity.Debug);
                            return;
                        }

                        // The selected row index is used directly as an index into m_Documents,
                        // which relies on rows and entries sharing positions; -1 means nothing is
                        // selected.
                        var index = Owner.lvDocuments.SelectedIndices.Count > 0 ? Owner.lvDocuments.SelectedIndices[0] : -1;
                        if (index >= 0)
                        {
                            SelectedDmId = Owner.m_Documents.SignerDocuments[index].Document.DmID;
                        }

                        // The old response's entry list is emptied before the field is pointed at
                        // the new response object.
                        if (Owner.HasDocuments(Owner.m_Documents))
                        {
                            Owner.m_Documents.SignerDocuments.Clear();
                        }

                        Owner.m_Documents = json;
                        Owner.lvDocuments.BeginUpdate();

                        Owner.lvDocuments.Items.Clear();
                        // Rows are built from every entry of the new response and added in a
                        // single AddRange call.
                        Owner.lvDocuments.Items.AddRange(Owner.m_Documents.SignerDocuments.Select(sd => sd.ToListViewItem()).ToArray());

                        if (SelectedDmId != null)
                        {
                            // Reselection goes by DmID rather than by row index, because the new
                            // response can hold different entries in a different order; if the id
                            // is no longer present, nothing is selected.
                            var sdIndex = Owner.m_Documents.IndexOf(SelectedDmId);

                            if (sdIndex >= 0)
                            {
                                Owner.lvDocuments.Items[sdIndex].Focused = true;
                                Owner.lvDocuments.Items[sdIndex].Selected = true;
                            }
                        }

                        Owner.lvDocuments.EndUpdate();
                        // The file menu is updated once the list has been rebuilt and before the
                        // wait ends.
                        Owner.UpdateFileMenu();
                        Owner.EndWaiting();
                    }
                }
            }
        }

        private sealed class RefreshResultsHandler
        {
            /// <summary>
            /// A document counts as new when its ModifiedOn is later than this moment.
            /// </summary>
            public DateTime Cutoff;
            /// <summary>
            /// Parent supplies the owning form and the SelectedDmId slot that is shared with
            /// Replace.
            /// </summary>
            public ReplaceResultsHandler Parent;

            /// <summary>
            /// Follows the same steps as Replace, but works on m_Historical and lvHistorical and
            /// flags recently modified entries.
            /// </summary>
            internal void Refresh(SearchResponse json)
            {
                if (json == null)
                {
                    Parent.Owner.EndWaiting();
                    //An error has occurred while fetching data from server
                    _ = Util.ShowMessage(Parent.Owner, ErrorMessages.Error_FailedToGetResponse, UiStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    if (!json.IsSuccessful())
                    {
                        Parent.Owner.EndWaiting();
                        //An error has occurred, read the error message from the response.
                        if (json.IsCertificateExpired())
                        {
                            Parent.Owner.ShowCertificateExpiredMessage(true);
                        }
                        else
                        {
                            _ = Util.ShowMessage(Parent.Owner, json.GetErrorMessageFromResponse(false), UiStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        if (!Parent.Owner.HasDocuments(json))
                        {
                            Parent.Owner.EndWaiting();
                            Logger.Log("No json returned or documents missing", Logger.Verbosity.Debug);
                            return;
                        }

                        // The selected historical row is mapped to its entry by index and stored
                        // in Parent, so it overwrites any id Replace left there.
                        var index = Parent.Owner.lvHistorical.SelectedIndices.Count > 0 ? Parent.Owner.lvHistorical.SelectedIndices[0] : -1;
                        if (index >= 0)
                        {
                            Parent.SelectedDmId = Parent.Owner.m_Historical.SignerDocuments[index].Document.DmID;
                        }

                        if (Parent.Owner.HasDocuments(Parent.Owner.m_Historical))
                        {
                            Parent.Owner.m_Historical.SignerDocuments.Clear();
                        }
                        Parent.Owner.m_Historical = json;

                        Parent.Owner.lvHistorical.BeginUpdate();

                        Parent.Owner.lvHistorical.Items.Clear();
                        foreach (var doc in Parent.Owner.m_Historical.SignerDocuments)
                        {
                            // CompareTo greater than zero means strictly later, so a document
                            // modified exactly at Cutoff is not marked. MarkAsNew runs before
                            // ToListViewItem, so the row is built from the already marked entry.
                            if (doc.Document.ModifiedOn.CompareTo(Cutoff) > 0)
                            {
                                doc.MarkAsNew();
                            }

                            Parent.Owner.lvHistorical.Items.Add(doc.ToListViewItem());
                        }

                        if (Parent.SelectedDmId != null)
                        {
                            var sdIndex = Parent.Owner.m_Historical.IndexOf(Parent.SelectedDmId);

                            if (sdIndex >= 0)
                            {
                                Parent.Owner.lvHistorical.Items[sdIndex].Focused = true;
                                Parent.Owner.lvHistorical.Items[sdIndex].Selected = true;
                            }
                        }

                        Parent.Owner.lvHistorical.EndUpdate();
                        Parent.Owner.UpdateFileMenu();
                        Parent.Owner.EndWaiting();
                    }
                }
            }
        }

        /// <summary>
        /// Adds the next page of historical documents to the bottom of m_Historical and
        /// lvHistorical. StartIndex is the first response index considered and must be set before
        /// the call. NewCount is read from the response.
        /// </summary>
        private sealed class AppendResultsHandler
        {
            public SearchResultsForm Owner;
            public int NewCount;
            /// <summary>
            /// StartIndex is only raised inside AppendSecondary and stays on the instance, so a
            /// later call on the same handler starts scanning from it.
            /// </summary>
            public int StartIndex;

            internal void AppendSecondary(SearchResponse json)
            {
                if (json == null)
                {
                    Owner.EndWaiting();
                    //An error has occurred while fetching data from server
                    _ = Util.ShowMessage(Owner, ErrorMessages.Error_FailedToGetResponse, UiStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    if (!json.IsSuccessful())
                    {
                        Owner.EndWaiting();
                        //An error has occurred, read the error message from the response.
                        if (json.IsCertificateExpired())
                        {
                            Owner.ShowCertificateExpiredMessage(true);
                        }
                        else
                        {
                            _ = Util.ShowMessage(Owner, json.GetErrorMessageFromResponse(false), UiStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        if (!Owner.HasDocuments(json))
                        {
                            Owner.EndWaiting();
                            Logger.Log("No json returned or documents missing", Logger.Verbosity.Debug);
                            return;
                        }

                        // NewCount is the full size of the response, not the number of entries
                        // that will be added.
                        NewCount = json.SignerDocuments.Count;
                        if (!Owner.HasDocuments(Owner.m_Historical))
                        {
                            // With no historical entries there is nothing to overlap, so
                            // StartIndex is used as it was set.
                            Owner.m_Historical = new SearchResponse();
                        }
                        else
                        {
                            int currentCount = Owner.m_Historical.SignerDocuments.Count;
                            Logger.Log("Extending the list with " + NewCount + " document(s)", Logger.Verbosity.Debug);

                            if (currentCount > 0)
                            {
                                DocumentEntry lastDoc = Owner.m_Historical.SignerDocuments[currentCount - 1];
                                // The response is searched from StartIndex onward for the current
                                // last entry, and everything up to and including it is skipped. If
                                // it is not found, StartIndex stays where it is and appending
                                // begins there.
                                for (int i = StartIndex; i < NewCount; i++)
                                {
                                    if (json.SignerDocuments[i].Document.DmID.Equals(lastDoc.Document.DmID))
                                    {
                                        StartIndex = i + 1;
                                        break;
                                    }
                                }
                            }
                        }

                        if (StartIndex < NewCount)
                        {
                            // At most one page is appended. Example: StartIndex 0, 30 entries in
                            // the response, the current last entry at index 19 and PageSize 25;
                            // StartIndex becomes 20 and appendCount is min(10, 25) = 10, so
                            // indices 20 to 29 are added.
                            int appendCount = Math.Min(NewCount - StartIndex, Configuration.Paging.PageSize);
                            Logger.Log(string.Format("Appending {0} document(s) from index {1}", appendCount, StartIndex), Logger.Verbosity.Debug);

                            //Append all documents.
                            Owner.lvHistorical.BeginUpdate();
                            // The upper bound is StartIndex + appendCount, so the loop never reads
                            // past NewCount.
                            for (int i = StartIndex; i < appendCount + StartIndex; i++)
                            {
                                Owner.m_Historical.SignerDocuments.Add(json.SignerDocuments[i]);
                                var item = json.SignerDocuments[i].ToListViewItem();
                                if (item != null)
                                {
                                    Owner.lvHistorical.Items.Add(item);
                                }
                            }
                            Owner.lvHistorical.EndUpdate();
                            // The file menu is refreshed only when something was appended, but the
                            // wait below ends either way.
                            Owner.UpdateFileMenu();
                        }

                        Owner.EndWaiting();
                    }
                }
            }
        }

        #endregion Handlers
    }
}
