/*
 * Refreshes one of the form's message lists (received, sent or archive), either the one named by
 * the caller or the one on the selected tab. For received and sent messages it asks DataBoxService
 * for one page of messages, from the delivery time of the last listed message up to now. It then
 * replaces the stored list, rebuilds the matching list view and reselects the previously selected
 * message by its ID. The archive is not fetched here; its loading is handed to the workerArchive
 * background worker along with a per-user path. In the received and sent branches, every return
 * after BeginWaiting calls EndWaiting first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using QuameLor;
using QuameLor.Core;
using QuameLor.ISDS.Model;
using QuameLor.Core.Logging;

namespace App.Signing
{
    public partial class MessageListForm : FormWithWait
    {
        /// <summary>
        /// Async void, so callers start it without awaiting; with AUTO it refreshes whichever list
        /// the selected tab shows.
        /// </summary>
        private async void InitialLoad()
        {
            await RefreshMessages(DataBoxList.AUTO);
        }

        /// <summary>
        /// Obnovi seznam zpráv v aplikaci (jen určitý seznam nebo automaticky podle vybraného tabu)
        /// </summary>
        /// <param name="list">Jaký seznam zpráv obnovit. Pokud je do parametru předáno AUTO, obnoví se seznam podle vybraného tabu</param>
        private async System.Threading.Tasks.Task RefreshMessages(DataBoxList list = DataBoxList.AUTO)
        {
            // Selection is remembered by message ID, not index, because the list is replaced and
            // positions can shift.
            string selectedDmIdReceived = null;
            string selectedDmIdSent = null;

            if (list == DataBoxList.RECEIVED || (list == DataBoxList.AUTO && MessageTabs.SelectedTab == InboxTab))
            {
                // The query starts at the delivery time of the last listed message; with an empty
                // list it falls back to this.Account.
                var lastDeliveryDate = HasItems(this.ReceivedMessages) ?
                    this.ReceivedMessages.Items[this.ReceivedMessages.Items.Count - 1].DmInfo.DmDeliveryTime :
                    this.Account;
                // Used below as the "new" threshold. For example, if the first listed message was
                // delivered at 10:00, a fetched one delivered at 10:05 is marked new, while one
                // delivered exactly at 10:00 is not, since CompareTo must be greater than zero.
                var firstNewDeliveryDate = HasItems(this.ReceivedMessages) ? this.ReceivedMessages.Items[0].DmInfo.DmDeliveryTime : this.Account;

                this.BeginWaiting(ErrorMessages.Message_Wait_UpdatingReceivedMessagesList);
                // Requests page 0 of IsdsClient.DefaultPageSize items, with both filter arguments
                // null.
                var result = await MessageListForm.DataBoxService.GetReceivedMessages(lastDeliveryDate, DateTime.Now, null, null, 0, IsdsClient.DefaultPageSize);
                // On a null result the current list and view stay as they were. The wait indicator
                // ends before the error box is shown.
                if (result == null)
                {
                    this.EndWaiting();
                    Util.ShowMessage(this, ErrorMessages.Error_FailedToGetResponse, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    return;
                }

                if (!result.IsErrorStatus())
                {
                    this.EndWaiting();
                    if (result.HasValidResponse())
                        Relogin(true);
                    else
                        Util.ShowMessage(this, result.GetErrorMessage(false), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    return;
                }

                // An empty result only logs and returns, so the old list stays displayed.
                if (!HasItems(result))
                {
                    this.EndWaiting();
                    Logger.Log(StringTable.GetString2(389280), Logger.Verbosity.Error);
                    return;
                }

                // Only the first selected index is used. It is read against the old
                // ReceivedMessages, so it must be resolved before that list is replaced.
                var selectedIndices = ReceivedListView.SelectedIndices.Count > 0 ? ReceivedListView.SelectedIndices[0] : -1;
                if (selectedIndices >= 0)
                {
                    var selectedDataboxInfo = this.ReceivedMessages.Items[selectedIndices];
                    selectedDmIdReceived = selectedDataboxInfo.DmInfo.DmID;
                }


                if (HasItems(this.ReceivedMessages))
                    this.ReceivedMessages.Items.Clear();

                this.ReceivedMessages = result;

                // Redrawing is suspended while the view is cleared, refilled and its selection
                // restored; EndUpdate comes after all of that.
                ReceivedListView.BeginUpdate();
                ReceivedListView.MessageItems.ClearAll();

                foreach (var databoxInfo in this.ReceivedMessages.Items)
                {
                    // The strict comparison against firstNewDeliveryDate decides which messages
                    // get SetNewStatus.
                    if (databoxInfo.DmInfo.DmDeliveryTime.CompareTo(firstNewDeliveryDate) > 0)
                        databoxInfo.SetNewStatus();

                    ReceivedListView.MessageItems.AddItem(databoxInfo.CreateListViewItem());
                }

                if (selectedDmIdReceived != null)
                {
                    // If the message is no longer in the new list, the index is negative and the
                    // selection is simply dropped.
                    var index = this.ReceivedMessages.IndexOfMessage(selectedDmIdReceived);

                    if (index >= 0)
                    {
                        // Indexing the view with a list index works because the loop above adds
                        // view items in the same order as ReceivedMessages.Items.
                        ReceivedListView.Items[index].Focused = true;
                        ReceivedListView.Items[index].Selected = true;
                    }
                }

                ReceivedListView.EndUpdate();

                DisplaySearchInfo();
                this.EndWaiting();
            }
            else if (list == DataBoxList.SENT || (list == DataBoxList.AUTO && MessageTabs.SelectedTab == SentTab))
            {
                // Same flow as the received branch, except no delivery-time threshold is kept and
                // no message is marked new.
                var lastDeliveryDate = HasItems(this.SentMessages) ?
                       this.SentMessages.Items[this.SentMessages.Items.Count - 1].DmInfo.DmDeliveryTime :
                       this.Account;

                this.BeginWaiting(ErrorMessages.Message_Wait_UpdatingSentMessagesList);
                var result = await MessageListForm.DataBoxService.GetSentMessages(lastDeliveryDate, DateTime.Now, null, null, 0, IsdsClient.DefaultPageSize);
                if (result == null)
                {
                    this.EndWaiting();
                    Util.ShowMessage(this, ErrorMessages.Error_FailedToGetResponse, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    return;
                }

                if (!result.IsErrorStatus())
                {
                    this.EndWaiting();
                    if (result.HasValidResponse())
                        Relogin(true);
                    else
                        Util.ShowMessage(this, result.GetErrorMessage(false), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    return;
                }

                if (!HasItems(result))
                {
                    this.EndWaiting();
                    Logger.Log(StringTable.GetString2(389357), Logger.Verbosity.Error);
                    return;
                }

                var selectedIndices = SentListView.SelectedIndices.Count > 0 ? SentListView.SelectedIndices[0] : -1;
                if (selectedIndices >= 0)
                {
                    var selectedDataboxInfo = this.SentMessages.Items[selectedIndices];
                    selectedDmIdSent = selectedDataboxInfo.DmInfo.DmID;
                }

                if (HasItems(this.SentMessages))
                    this.SentMessages.Items.Clear();

                this.SentMessages = result;


                SentListView.BeginUpdate();
                SentListView.MessageItems.ClearAll();

                foreach (var sentItem in this.SentMessages.Items) SentListView.MessageItems.AddItem(sentItem.CreateListViewItem());

                if (selectedDmIdSent != null)
                {
                    var index = this.SentMessages.IndexOfMessage(selectedDmIdSent);

                    if (index >= 0)
                    {
                        SentListView.Items[index].Focused = true;
                        SentListView.Items[index].Selected = true;
                    }
                }

                SentListView.EndUpdate();

                DisplaySearchInfo();

                this.EndWaiting();
            }
            else if (list == DataBoxList.ARCHIVE || (list == DataBoxList.AUTO && MessageTabs.SelectedTab == ArchiveTab))
            {
                // While the worker is still running, the request is ignored and no wait indicator
                // is shown.
                if (!workerArchive.IsBusy)
                {
                    this.BeginWaiting(null, true);

                    // The worker gets the archive root combined with the service's user name, or
                    // with an empty string when there is no service.
                    workerArchive.RunWorkerAsync(System.IO.Path.Combine(GetArchiveRootPath(), MessageListForm.DataBoxService == null ? "" : MessageListForm.DataBoxService.GetUserName()));
                }
            }
        }
    }
}
