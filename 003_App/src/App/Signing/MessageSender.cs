using QuameLor.ISDS.Model;
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using QuameLor.Core.Logging;
using QuameLor.Core;

namespace App.Signing
{
    /// <summary>
    /// Holds the messages of one download job, hands them to the client one at a time, and keeps a
    /// failure entry per message in Errors.
    /// </summary>
    public class MessageSender
    {
        /// <summary>
        /// This counter is shared by all instances and grows on every construction, so the log tag
        /// shows the count at log time, not a fixed job number.
        /// </summary>
        private static int instanceCount = 0;
        private List<MessageListItem> mMessages;
        private readonly bool mIsSent;

        /// <summary>
        /// List of errors for each message in this job
        /// </summary>
        public List<SendError> Errors;

        private bool mIsCanceled = false;

        /// <summary>
        /// Only indices inside the list are taken, and out-of-range ones are skipped. With a null
        /// argument the job stays empty but still keeps isSent.
        /// </summary>
        public MessageSender(ListView.CheckedIndexCollection checkedIndices, ref List<MessageListItem> messages, bool isSent)
        {
            Init();
            mIsSent = isSent;
            if (checkedIndices == null || messages == null)
                return;

            foreach (int checkedIndex in checkedIndices)
            {
                // Add @checkedIndex-th item from mMessages listview
                if (checkedIndex >= 0 
                    && checkedIndex < messages.Count())
                    mMessages.Add(messages.ElementAt(checkedIndex));
            }
        }

        /// <summary>
        /// A null message leaves an empty job with mIsSent false.
        /// </summary>
        public MessageSender(MessageListItem message)
        {
            Init();
            if (message == null)
                return;

            mMessages.Add(message);
            mIsSent = message.Type == DataMessageType.SENT;
        }

        public bool IsCanceled
        {
            get { return mIsCanceled; }
            private set { mIsCanceled = value; }
        }

        /// <summary>
        /// Number of messages in this job
        /// </summary>
        public int MessageCount => mMessages?.Count ?? 0;

        /// <summary>
        /// Both constructors call this first, so the lists exist even when a constructor returns
        /// early.
        /// </summary>
        private void Init()
        {
            instanceCount++;
            mMessages = new List<MessageListItem>();
            Errors = new List<SendError>();
        }

        public List<MessageListItem> GetMessages()
        {
            return mMessages;
        }

        public int CountMessages()
        {
            return mMessages.Count;
        }

        public bool IsSent()
        {
            return mIsSent;
        }

        public int GetInitCount()
        {
            return instanceCount;
        }

        /// <summary>
        /// Execute job of downloading signed messages
        /// </summary>
        /// <param name="client">Message Box service</param>
        /// <param name="zfoPath">Temporary path for @zfo files. Must not end with directory separator("\"). Example: "C:\\Users\\UserName\\AppData\\Local\\Archive\\ZFO\\rand_dir_name"</param>
        /// <param name="itemCallback">Function that will be run after finishing one job/message - decrease progress bar, count number of canceled downloads.</param>
        /// <param name="completedCallback">Function that will be run after all messages of this job are processed or the job is canceled.</param>
        public void SendMessages(IsdsClient client, string zfoPath, Action<MessageSender, bool> itemCallback, Action<MessageSender, int, int> completedCallback)
        {
            // Argument check
            if (client == null)
                throw new ArgumentException(ErrorMessages.Error_Archive_JobException_NoService);

            // The callback below captures both counters and updates them whenever the client
            // reports a message.
            int errorCount = 0;
            int processedCount = 0;
            
            // For each message ...
            foreach (var item in mMessages)
            {
                // Cancellation is checked only before a message is handed to the client. Messages
                // already handed over still report through their callbacks.
                if (IsCanceled)
                {
                    Logger.Log($"\tMsgJob {instanceCount} canceled");
                    completedCallback?.Invoke(this, processedCount, errorCount);
                    return;
                }

                client.DownloadSignedMessage(item.Envelope
                    , mIsSent, System.Threading.CancellationToken.None, (result) =>
                {
                    // If downloaded message ...
                    bool stored = false;
                    if (result != null && result.IsErrorStatus())
                    {
                        try
                        {
                            // ... write to file
                            // Filename depends on message delivery timestamp and message id. Other characters are invalid.
                            string fileName = item.Envelope.GetFilePath(true);
                            // An empty name counts as a failure but adds no entry to Errors.
                            if (string.IsNullOrEmpty(fileName))
                            {
                                Logger.Log($"\tMsgJob {instanceCount} (def)Error: Failed to get filename from DeliveryTime & DmId - it's empty");
                                errorCount++;
                            }
                            else
                            {
                                Logger.Log($"\tMsgJob {instanceCount} Saving '{fileName}'");

                                // A response that already holds a local file is moved into place.
                                // Otherwise the Base64 text is decoded, and bad Base64 falls into
                                // the catch below.
                                if (result is DataMessageResponse)
                                {
                                    // Message is stored in local zfo file - move it
                                    Util.Move(((DataMessageResponse)result).ZFOFile, fileName, 0);
                                }
                                else
                                {
                                    System.IO.File.WriteAllBytes(fileName, Convert.FromBase64String(result.elementText));
                                }

                                Logger.Log($"\tMsgJob {instanceCount} Downloaded & Stored {result.messageId}");
                                stored = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures while naming, moving, decoding or writing are counted and
                            // recorded against this message.
                            Logger.Log($"\tMsgJob {instanceCount} " +
                                $"(def)Error: {result.messageId}, {ex}");
                            errorCount++;
                            Errors.Add(new SendError(item.Envelope, ex.Message));
                        }
                    }
                    else
                    {
                        string errorMessage = result == null ? ErrorMessages.Error_Unknown : result.GetErrorMessage(true);
                        Logger.Log($"\tMsgJob {instanceCount} Error: {item.Envelope.DmID}, {errorMessage}");
                        errorCount++;
                        Errors.Add(new SendError(item.Envelope, errorMessage));
                    }

                    // Decrease progress bar - this message is done
                    itemCallback?.Invoke(this, stored);
                    // Completion fires when the finished count reaches the job size. For example,
                    // with 3 messages the third callback calls completedCallback(this, 3, errors).
                    // An empty job never reaches this point, so it never reports completion.
                    if ((++processedCount) == CountMessages())
                        completedCallback?.Invoke(this, processedCount, errorCount);
                });
            }
        }

        /// <summary>
        /// This only sets the flag. It takes effect at the next check in SendMessages.
        /// </summary>
        public void Cancel()
        {
            IsCanceled = true;
            Logger.Log($"\tMsgJob {instanceCount} cancel requested");
        }
    }
}
