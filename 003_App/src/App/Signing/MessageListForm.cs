/*
 * Loads and shows data-box messages in a form with received, sent and archive tabs, and saves a
 * downloaded message to disk. LoadNewMessages asks DataBoxService for messages delivered after the
 * newest one already held. It drops the overlap by message ID and appends the rest to both the
 * DataMessageList and its list view. ShowLoginDialog and UpdateSelectedTab react to dialog results
 * and tab changes by calling RefreshMessages, Relogin or ShowMessageDetail. DownloadSaveContext
 * pairs a cancellation source with the form, so a download can be cancelled and its finished
 * result written to a file the user picks.
 */
using QuameLor;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.ISDS.Model;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace App.Signing
{
    public partial class MessageListForm : FormWithWait
    {
        /// <summary>
        /// Appends newly delivered messages to the received or sent list. AUTO picks the list from
        /// the selected tab, and when neither list matches nothing happens.
        /// </summary>
        private async Task LoadNewMessages(DataBoxList list)
        {
            // firstIndex is the first response item to append. It stays 0 unless the overlap scan
            // below finds the last held message in the response.
            int firstIndex = 0;
            int lastIndex = 0;

            if (list == DataBoxList.RECEIVED || (list == DataBoxList.AUTO && MessageTabs.SelectedTab == InboxTab))
            {
                DateTime from;
                // The query starts one second after the newest held delivery time so that message
                // is not fetched again. With an empty list the window starts at the current time.
                if (HasItems(ReceivedMessages))
                {
                    int count = ReceivedMessages.Items.Count;
                    from = ReceivedMessages.Items[count - 1].Envelope.DeliveryTime.AddSeconds(1);
                }
                else
                    from = DateTime.Now;

                Logger.Log("Stahuji nově doručené datové zprávy.");

                BeginWaiting(null, true, null);
                // Asks for two more than a page. The extra room lets the overlap with the last
                // held message be skipped while still leaving up to a full page of new ones.
                var response = await DataBoxService.GetReceivedMessages(from, DateTime.Now, null, null, 0, IsdsClient.DefaultPageSize + 2);

                // A null response means no answer at all and is reported as a generic failure.
                // Every exit after BeginWaiting calls EndWaiting first.
                if (response == null)
                { // error
                    EndWaiting();
                    Util.ShowMessage(this, ErrorMessages.Error_FailedToGetResponse, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // When IsErrorStatus returns false, a response for which HasValidResponse is true
                // forces a relogin; otherwise its error text is shown.
                if (!response.IsErrorStatus()) // Failed
                {
                    EndWaiting();

                    if (response.HasValidResponse())
                        Relogin(true); // force relogin
                    else
                        Util.ShowMessage(this, response.GetErrorMessage(false), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // An empty result is not treated as an error; it is only logged.
                if (!HasItems(response))
                {
                    EndWaiting();
                    Logger.Log("Nebyly nalezeny žádne nově doručené datové zprávy.");
                    return;
                }

                // Merge new
                lastIndex = response.Items.Count;
                // With no held messages a fresh list is created and nothing is skipped, so the
                // response is appended from index 0.
                if (!HasItems(ReceivedMessages))
                    ReceivedMessages = new DataMessageList();
                else
                {
                    int existingCount = ReceivedMessages.Items.Count;
                    Logger.Log("Obsah staženého boxu: " + lastIndex + " datových zpráv.");

                    if (existingCount > 0)
                    {
                        MessageListItem last = ReceivedMessages.Items[existingCount - 1];

                        // insert only NEW items -> skip any items up to the one having 'DmID' same as the last existing item
                        for (int i = firstIndex; i < lastIndex; i++)
                        {
                            // Example: the held list ends with ID X and the response IDs are X, Y,
                            // Z. The match at index 0 sets firstIndex to 1, so only Y and Z are
                            // added. If no ID matches, firstIndex stays 0 and everything is added.
                            if (response.Items[i].Envelope.DmID.Equals(last.Envelope.DmID))
                            {
                                firstIndex = i + 1;  // this will be skipped
                                break;
                            }
                        }
                    }
                }


                if (firstIndex < lastIndex)
                {
                    // Caps the append at one page. With DefaultPageSize 50, a 52-item response and
                    // a match at index 0 give firstIndex 1 and newCount min(51, 50) = 50, which
                    // adds items 1 through 50.
                    int newCount = Math.Min(lastIndex - firstIndex, IsdsClient.DefaultPageSize);

                    Logger.Log(string.Format("Přidávám {0} nových datových zpráv od pozice: {1}.", newCount, firstIndex));

                    // BeginUpdate and EndUpdate batch the inserts into a single redraw.
                    ReceivedListView.BeginUpdate();
                    for (int i = firstIndex; i < newCount + firstIndex; i++)
                    {
                        ReceivedMessages.Items.Add(response.Items[i]);
                        var lvi = response.Items[i].ToListViewItem();
                        // An item whose ToListViewItem returns null is still kept in the data list
                        // but gets no row, so the list and view counts can differ.
                        if (lvi != null)
                            ReceivedListView.MessageItems.AddItem(lvi);
                    }
                    ReceivedListView.EndUpdate();
                    ResizeLastColumn();
                }

                EndWaiting();
            }
            else if (list == DataBoxList.SENT || (list == DataBoxList.AUTO && MessageTabs.SelectedTab == SentTab))
            {
                // Same flow as the received branch, using SentMessages, GetSentMessages and
                // SentListView. It logs the same empty-result message.
                DateTime from;
                if (HasItems(SentMessages))
                {
                    int count = SentMessages.Items.Count;
                    from = SentMessages.Items[count - 1].Envelope.DeliveryTime.AddSeconds(1);
                }
                else
                    from = DateTime.Now;

                BeginWaiting(null, true, null);
                var response = await DataBoxService.GetSentMessages(from, DateTime.Now, null, null, 0, IsdsClient.DefaultPageSize + 2);

                if (response == null)
                { // error
                    EndWaiting();
                    Util.ShowMessage(this, ErrorMessages.Error_FailedToGetResponse, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!response.IsErrorStatus()) // Failed
                {
                    EndWaiting();

                    if (response.HasValidResponse())
                        Relogin(true); // force relogin
                    else
                        Util.ShowMessage(this, response.GetErrorMessage(false), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!HasItems(response))
                {
                    EndWaiting();
                    Logger.Log("Nebyly nalezeny žádne nově doručené datové zprávy.");
                    return;
                }

                // Merge new
                lastIndex = response.Items.Count;
                if (!HasItems(SentMessages))
                    SentMessages = new DataMessageList();
                else
                {
                    int existingCount = SentMessages.Items.Count;
                    Logger.Log("Obsah staženého boxu: " + lastIndex + " datových zpráv.");

                    if (existingCount > 0)
                    {
                        MessageListItem last = SentMessages.Items[existingCount - 1];

                        // insert only NEW items -> skip any items up to the one having 'DmID' same as the last existing item
                        for (int i = firstIndex; i < lastIndex; i++)
                        {
                            if (response.Items[i].Envelope.DmID.Equals(last.Envelope.DmID))
                            {
                                firstIndex = i + 1;  // this will be skipped
                                break;
                            }
                        }
                    }
                }

                if (firstIndex < lastIndex)
                {
                    int newCount = Math.Min(lastIndex - firstIndex, IsdsClient.DefaultPageSize);

                    Logger.Log(string.Format("Přidávám {0} nových datových zpráv od pozice: {1}.", newCount, firstIndex));

                    SentListView.BeginUpdate();
                    for (int i = firstIndex; i < newCount + firstIndex; i++)
                    {
                        SentMessages.Items.Add(response.Items[i]);
                        var lvi = response.Items[i].ToListViewItem();
                        if (lvi != null)
                            SentListView.MessageItems.AddItem(lvi);
                    }
                    SentListView.EndUpdate();
                    ResizeLastColumn();
                }

                EndWaiting();
            }
        }

        /// <summary>
        /// Shows ForwardDialog modally. Once it closes, the form either logs in again without
        /// forcing or reloads the sent list after success. Being async void, callers cannot await
        /// the refresh.
        /// </summary>
        private async void ShowLoginDialog()
        {
            ForwardDialog dialog = new ForwardDialog(null);
            dialog.ShowDialog(this);

            if (dialog.ReloginRequired)
            {
                Relogin(false);
                return;
            }

            if (dialog.Success)
            {
                await RefreshMessages(DataBoxList.SENT);
            }
        }

        /// <summary>
        /// Syncs the detail pane with the selected tab. The stored selection index is checked
        /// before use, and an invalid index clears the detail.
        /// </summary>
        private async void UpdateSelectedTab()
        {
            if (MessageTabs.SelectedTab == InboxTab)
            {
                if (IsValidReceivedIndex(ReceivedIndex))
                    ShowMessageDetail(ReceivedMessages.Items[ReceivedIndex]);
                else
                    ShowMessageDetail(null);
            }
            else if (MessageTabs.SelectedTab == SentTab)
            {
                if (IsValidSentIndex(SentIndex))
                    ShowMessageDetail(SentMessages.Items[SentIndex]);
                else
                    ShowMessageDetail(null);
            }
            else if (MessageTabs.SelectedTab == ArchiveTab)
            {
                // The archive is refreshed when its view is empty or IsArchiveLoaded is set.
                // Otherwise it is shown only once IsLoaded reports RefreshTarget ready, and
                // nothing happens if neither holds.
                if (ArchiveListView.MessageItems.Count == 0 || IsArchiveLoaded)
                {
                    // load the archive list when the tab is shown for the first time
                    await RefreshMessages(DataBoxList.ARCHIVE);
                }
                else if (IsLoaded(RefreshTarget))
                {
                    //already (asynchronously) loaded
                    ShowArchive();
                }
            }


            // Runs for every tab, including when no tab branch matched.
            ResizeLastColumn(); // size last column
        }

        /// <summary>
        /// Carries the state a download needs after it starts. This is the token source that can
        /// cancel it and the form whose wait state, save dialog and selected item the result is
        /// applied to.
        /// </summary>
        private sealed class DownloadSaveContext
        {
            public CancellationTokenSource cancelSource;
            public MessageListForm form;

            /// <summary>
            /// Logs the request and signals cancelSource, then returns false to its caller.
            /// </summary>
            internal bool CancelDownload()
            {
                Logger.Log("Uživatel požádal o zrušení hledání v datovém archivu.");
                cancelSource.Cancel();
                return false;
            }

            /// <summary>
            /// Runs when a download finishes. The wait state is ended first, so every outcome,
            /// whether error or save, leaves the form usable.
            /// </summary>
            internal void OnDownloadCompleted(IMessageResult result)
            {
                form.EndWaiting();

                if (result == null)
                { // error
                    Util.ShowMessage(form, ErrorMessages.Error_FailedToGetResponse, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!result.IsErrorStatus()) // Failed
                {
                    if (result.HasValidResponse())
                    {
                        form.Relogin(true); // force relogin
                        return;
                    }

                    // Only the error path that does not relogin clears the detail pane before
                    // showing the message.
                    form.ResetDetail();
                    Util.ShowMessage(form, result.GetErrorMessage(false), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The suggested name is the received or sent prefix plus the selected item's DmID
                // and a .zfo extension. This means form.selectedItem must still be set when the
                // download completes.
                form.saveDialog.FileName = ((result.Type == DataMessageType.RECEIVED)
                                        ? ErrorMessages.Downloaded_Message_Prefix_Received
                                        : ErrorMessages.Downloaded_Message_Prefix_Sent)
                                    + form.selectedItem.Envelope.DmID + ".zfo";

                if (form.saveDialog.ShowDialog(form) == DialogResult.OK)
                {
                    try
                    {
                        // A DataMessageResponse already holds the message in a file, which is
                        // moved into place. Other results carry it base64-encoded in elementText,
                        // which is decoded and written.
                        if (result is DataMessageResponse against)
                        {
                            bool OK = Util.Move(against.ZFOFile, form.saveDialog.FileName, 0); //The overwrite is already confirmed
                        }
                        else
                        {
                            File.WriteAllBytes(form.saveDialog.FileName, Convert.FromBase64String(result.elementText));
                        }

                        Util.ShowMessage(form, string.Format(ErrorMessages.Msg_MessageSaved, form.saveDialog.FileName),
                            ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, true);
                    }
                    catch (Exception err)
                    {
                        // A failed move, invalid base64 or a write error lands here and is shown
                        // with the full exception text.
                        new DetailedMessageDlg(ErrorMessages.Error_SaveMessage,
                            ErrorMessages2.Error, err.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(form, false, null);
                    }
                }
            }
        }
    }
}
