/*
 * Finishes a message forward, loads an archived message file on a background worker, and deletes
 * checked archive entries from disk. A forward context holds a cancellation source and the owning
 * form. Its result handler either saves the downloaded message to the download folder and opens a
 * forward dialog, or reports a failure. The load context reads the file, choosing streamed or
 * in-memory parsing by file size, and marks the record as archived; its completion handler then
 * shows the record or reports the exception. Deletion removes each checked file, removes the
 * per-user archive folder if it is left empty, and refreshes the archive list.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuameLor.ISDS.Model;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace App.Signing
{

	public partial class MessageListForm : FormWithWait
	{

		#region Private Members

		/// <summary>
		/// Carries what a forward operation's callbacks need: the token source that cancels it and
		/// the form to update.
		/// </summary>
		private sealed class ForwardMessageContext
		{
			public CancellationTokenSource CancellationSource;
			public MessageListForm Owner;

			/// <summary>
			/// Logs, then requests cancellation on the shared source; it always returns false.
			/// </summary>
			internal bool CancelForward()
			{
				Logger.Log(StringTable.GetString2(389992), Logger.Verbosity.INFO);
				CancellationSource.Cancel();
				return false;
			}

			/// <summary>
			/// Ends the wait display first, then takes one of three paths: a null result, an
			/// IsErrorStatus result, or any other result. Only the IsErrorStatus path saves a file
			/// and opens the forward dialog.
			/// </summary>
			internal void HandleForwardResult(IMessageResult result)
			{
				Owner.EndWaiting();
				string filePath = null;
				// Starts true and is cleared by each failure path; the block at the end reports
				// any failure.
				bool succeeded = true;
				string errorMessage = "";
				if (result == null)
				{
					Logger.Log(StringTable.GetString2(390059), Logger.Verbosity.INFO);
					succeeded = false;
				}
				else if (result.IsErrorStatus())
				{
					Logger.Log(StringTable.GetString2(107543), Logger.Verbosity.INFO);
					try
					{
						Logger.Log(StringTable.GetString2(390130), Logger.Verbosity.INFO);
						// The file name is a sent or received prefix, the message id and a fixed
						// suffix, joined by plain concatenation with the download folder.
						filePath = string.Concat(result.Type == DataMessageType.SENT ? ErrorMessages.Downloaded_Message_Prefix_Sent : ErrorMessages.Downloaded_Message_Prefix_Received, result.messageId, StringTable.GetString2(32935));
						filePath = string.Concat(IsdsClient.GetDownloadFolder(), filePath);
						DataMessageResponse response;
						// A DataMessageResponse already has the message in a file, which is moved;
						// any other result carries it as Base64 text, which is decoded into the
						// file.
						if ((response = result as DataMessageResponse) != null)
						{
							Util.Move(response.ZFOFile, filePath, 0);
						}
						else
						{
							File.WriteAllBytes(filePath, Convert.FromBase64String(result.elementText));
						}
						Logger.Log(StringTable.GetString2(390183), Logger.Verbosity.INFO);
						// The message is taken from the list that matches the result type, at that
						// list's current index, so the selection must still be valid when this
						// runs.
						int index = result.Type == DataMessageType.RECEIVED ? Owner.ReceivedIndex : Owner.SentIndex;
						MessageRecord message = (result.Type == DataMessageType.RECEIVED ? Owner.ReceivedMessages : Owner.SentMessages).Items[index].Message;
						ForwardDialog dialog = new ForwardDialog(new MessageComposer(MessageComposer.ComposerParametersType.FORWARD, message, string.Concat(StringTable.GetString2(390242), message.DmAnnotation), new string[] { filePath }, true));
						dialog.ShowDialog(Owner);
						// A relogin request returns early, which skips the failure report and the
						// final log line.
						if (dialog.ReloginRequired)
						{
							Owner.Relogin(false);
							return;
						}
					}
					catch (Exception ex)
					{
						// Any exception while saving or showing the dialog becomes a failure, and
						// its message is shown to the user.
						Logger.Log(string.Concat(StringTable.GetString2(57042), ex.ToString()), Logger.Verbosity.INFO);
						succeeded = false;
						errorMessage = ex.Message;
					}
				}
				else
				{
					// When HasValidResponse holds, the form logs in again and no error is
					// reported.
					if (result.HasValidResponse())
					{
						Owner.Relogin(true);
						return;
					}
					Owner.ResetDetail();
					Logger.Log(StringTable.GetString2(390251), Logger.Verbosity.INFO);
					succeeded = false;
					if (result != null)
					{
						errorMessage = result.GetErrorMessage(true);
					}
				}
				if (!succeeded)
				{
					// A null message is turned into an empty one. Only a non-empty message is
					// logged, but the error dialog is shown either way.
					if (errorMessage == null)
					{
						errorMessage = "";
					}
					if (!string.IsNullOrEmpty(errorMessage))
					{
						Logger.Log(string.Concat(StringTable.GetString2(312309), errorMessage), Logger.Verbosity.INFO);
					}
					// The error names the DmID of the form's selectedItem, not an id taken from
					// the result.
					Util.ShowMessage(Owner, string.Format(ErrorMessages.Error_Forward_DownloadFailed, Owner.selectedItem.Message.DmID, errorMessage), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
				}
				Logger.Log(StringTable.GetString2(390314), Logger.Verbosity.INFO);
			}
		}

		/// <summary>
		/// Predicate holder that compares an item's DmID with MessageId using ordinal,
		/// case-sensitive Equals.
		/// </summary>
		private sealed class MessageIdMatcher
		{
			public string MessageId;

			internal bool MatchesMessageId(MessageListItem item) => item.Message.DmID.Equals(MessageId);
		}

		/// <summary>
		/// Performs the same DmID comparison as MessageIdMatcher.
		/// </summary>
		private sealed class MessageIdMatcherAlt
		{
			public string MessageId;

			internal bool MatchesMessageId(MessageListItem item) => item.Message.DmID.Equals(MessageId);
		}

		private sealed class ZfoLoadContext
		{
			public MessageListForm Owner;
			public string MessageId;

			/// <summary>
			/// Runs on the worker thread. Exceptions never escape: e.Result holds either the parsed
			/// record or the caught exception for OnZfoLoaded.
			/// </summary>
			internal void LoadZfoInBackground(object sender, DoWorkEventArgs e)
			{
				try
				{
					Owner.UpdateWaitMessage(ErrorMessages.WaitDlg_Message_ZFO_ReadingFile);
					string filePath = (e.Argument as ZfoMessageReference).ZFOFilePath;
					bool useStreaming = false;
					bool isDefault;
					// The threshold is in MB, with 30 passed as the default. A value of zero or
					// less disables streaming. Example: with a threshold of 30, a 45 MB file is
					// streamed and a 10 MB file is read whole.
					int threshold = RegistrySettings.GetZFOStreamReadingThreshold(30, out isDefault);
					if (threshold > 0)
					{
						useStreaming = Util.GetSizeInUnits(new FileInfo(filePath).Length, Util.SizeUnit.MB) > threshold;
					}
					DeliveryRecord record;
					// Large files are parsed straight from an Asn1FileStream. Smaller files first
					// go through SignedContentReader, which the wait text labels as signature
					// verification, and the stream it returns is then parsed.
					if (useStreaming)
					{
						using (Asn1FileStream stream = new Asn1FileStream(filePath, Asn1FileStream.ReadMode.FillBuffer))
						{
							Owner.UpdateWaitMessage(ErrorMessages.WaitDlg_Message_ZFO_Parsing);
							record = PageRangeDialog.ParseZfoStream(stream);
						}
					}
					else
					{
						Stream content = null;
						using (FileStream file = File.OpenRead(filePath))
						{
							Owner.UpdateWaitMessage(ErrorMessages.WaitDlg_Message_ZFO_VerifyingSignatures);
							content = SignedContentReader.GetSignedContent(file);
						}
						Owner.UpdateWaitMessage(ErrorMessages.WaitDlg_Message_ZFO_Parsing);
						record = PageRangeDialog.ParseZfo(content);
					}
					if (record != null)
					{
						// Tags the record as ARCHIVED so the form treats it as an archive entry.
						record.Type = DataMessageType.ARCHIVED;
					}
					// When the parsed message has no author, a data box lookup by DmID is tried
					// before the record is returned.
					if (record.Message?.Message?.Author == null)
					{
						Owner.UpdateWaitMessage(ErrorMessages.WaitDlg_Message_ZFO_GettingAuthor);
						AuthorLookupResult lookup = MessageListForm.DataBoxService.FindDataBoxInfo(record.Message.Message.DmID);
						if (lookup.IsErrorStatus())
						{
							record.Message.Message.Author = lookup.Author;
						}
					}
					e.Result = record;
				}
				catch (Exception ex)
				{
					e.Result = ex;
				}
			}

			/// <summary>
			/// Runs after the worker finishes and restores the wait state and cursor before
			/// branching on the type of e.Result.
			/// </summary>
			internal void OnZfoLoaded(object sender, RunWorkerCompletedEventArgs e)
			{
				Owner.EndWaiting();
				Owner.Cursor = Cursors.Default;
				DeliveryRecord record;
				if ((record = e.Result as DeliveryRecord) != null)
				{
					// The loaded record becomes the displayed archive message; it is appended to
					// ArchivedMessages only when that list exists.
					Owner.DisplayedArchiveMessage = record;
					Owner.ArchivedMessages?.Add(Owner.DisplayedArchiveMessage);
					Owner.ShowArchivedMessage();
					return;
				}
				Exception ex;
				if ((ex = e.Result as Exception) != null)
				{
					Logger.Log(string.Format(StringTable.GetString2(390337), ex), Logger.Verbosity.INFO);
					Util.ShowMessage(Owner, string.Format(ErrorMessages.Error_ArchivedMessage_Display, ex.Message), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
				}
			}

			/// <summary>
			/// Compares MessageId with the record's nested DmID. A record without a header yields
			/// null, which never equals a non-null id.
			/// </summary>
			internal bool MatchesArchiveId(DeliveryRecord record)
			{
				string id = MessageId;
				MessageHeader header = record.Message;
				string recordId = header == null ? null : header.Message?.DmID;
				return id.Equals(recordId);
			}
		}
		#endregion

		private async void DeleteCheckedArchivedMessages()
		{
			// The prompt text is singular or plural depending on how many items are checked; any
			// answer other than Yes cancels.
			if (Util.ShowMessage(this, ArchiveListView.CheckedItems.Count == 1 ? ErrorMessages.Prompt_Archive_DeleteMessage : ErrorMessages.Prompt_Archive_DeleteMessages, ErrorMessages.Prompt, MessageBoxButtons.YesNo, MessageBoxIcon.Question, false) != DialogResult.Yes)
			{
				return;
			}
			string filePath = null;
			int deletedCount = 0;
			// Each item is handled on its own. An item without a path is logged and skipped, and a
			// failure shows an error and moves on to the next item.
			foreach (ListViewItem item in ArchiveListView.CheckedItems)
			{
				try
				{
					ZfoMessageReference reference = item.Tag as ZfoMessageReference;
					filePath = reference == null ? null : reference.ZFOFilePath;
					if (string.IsNullOrWhiteSpace(filePath))
					{
						Logger.Log(string.Concat(StringTable.GetString2(390462), item.SubItems[1].Text, StringTable.GetString2(390543)), Logger.Verbosity.INFO);
						continue;
					}
					File.Delete(filePath);
					deletedCount++;
				}
				catch (Exception ex)
				{
					Logger.Log(string.Concat(StringTable.GetString2(390596), filePath, StringTable.GetString2(6952), ex.Message), Logger.Verbosity.INFO);
					Util.ShowMessage(this, string.Format(ErrorMessages.Error_Archive_DeleteFile, item.SubItems[1].Text, ex.Message), ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
				}
			}
			// Cleanup and refresh happen only when at least one file was deleted. The per-user
			// folder is removed only if it is empty, and errors there are ignored so the refresh
			// still runs.
			if (deletedCount > 0)
			{
				try
				{
					string folder = Path.Combine(MessageListForm.GetArchiveRootPath(), MessageListForm.DataBoxService.GetUserName());
					string[] files = Directory.GetFiles(folder);
					if (files == null || files.Length == 0)
					{
						Directory.Delete(folder);
					}
				}
				catch (Exception)
				{
				}
				await RefreshMessages(DataBoxList.ARCHIVE);
			}
		}

		public enum ActiveRibbon
		{
			Received = 0,
			Sent = 1,
			Archive = 2,
			Message = 3,
		}

		private enum AttachmentPanelActions
		{
			Download_Files = 1,
			Download_SignedMessage = 2,
			/// <summary>
			/// Download is 3, which is Download_Files (1) plus Download_SignedMessage (2), and All
			/// is 255 with every low bit set, so these values combine as bits.
			/// </summary>
			Download = 3,
			Reply = 4,
			All = 255,
		}

		private enum AttachmentPanelMode
		{
			Hidden = 0,
			System = 1,
			Received = 2,
			Sent = 3,
		}

		private enum AttachmentPanelVisibility
		{
			Hidden = 0,
			ActionsOnly = 1,
			Files = 2,
			/// <summary>
			/// Full is 3, which is ActionsOnly (1) plus Files (2).
			/// </summary>
			Full = 3,
		}

		public delegate void RefreshCallback();
	}
}
