/*
 * Groups data messages, taken from checked list rows or from a single message, into one download
 * job, together with a flag for sent or received direction. Download asks the service to load each
 * message and writes the result to a file. It counts processed and failed items, records errors,
 * and reports through per-item and job-completion callbacks. Cancel sets a flag that is checked
 * before each request. A static counter is incremented by every batch created and is included in
 * log lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DocumentSigning
{
    /// <summary>
    /// Obálka pro ds.
    /// </summary>
    public class DownloadBatch
    {
        /// <summary>
        /// This is static, so every batch shares it and logs its current value. For example, after
        /// three batches have been created, each of them logs 3.
        /// </summary>
        private static int Counter = 0; // Instance tohoto načtení datových zpráv.

        private List<DownloadItem> Downloaded;
        private bool Sent;
        /// <summary>
        /// Gets an entry for each load failure and each exception while saving. A message with no
        /// file path counts as failed but adds no entry here.
        /// </summary>
        public List<DownloadError> errors;

        public bool IsCanceled { get; private set; }
        public int ItemCount
        {
            get { return Downloaded == null ? 0 : Downloaded.Count; }
        }

        /// <summary>
        /// Konstruktor z vybraných indexů v přehledu datových zpráv.
        /// </summary>
        /// <param name="CheckedItems"></param>
        /// <param name="AllItems"></param>
        /// <param name="p_sent"></param>
        public DownloadBatch(ListView.CheckedIndexCollection CheckedItems, ref List<DownloadItem> AllItems, bool p_sent)
        {
            // Init runs before the guard so the lists exist even when the arguments are null.
            Init();

            Sent = p_sent;

            if (CheckedItems == null || AllItems == null) return;

            // Items are added in checked-index order. Indexes outside 0..AllItems.Count-1 are
            // skipped silently.
            foreach (var index in CheckedItems)
            {
                if ((int)index >= 0)
                {
                    if ((int)index < AllItems.Count)
                        Downloaded.Add(AllItems.ElementAt((int)index));
                }
            }

        } // public DownloadBatch (ListView.CheckedIndexCollection CheckedItems, ref List<DownloadItem> AllItems, bool p_sent)


        /// <summary>
        /// Konstruktor pro 1 zprávu.
        /// </summary>
        /// <param name="p_Msg"></param>
        public DownloadBatch(DownloadItem p_Msg)
        {
            // A null message leaves an empty batch with Sent false.
            Init();

            if (p_Msg == null) return;

            Downloaded.Add(p_Msg);
            Sent = p_Msg.Type == QuameLor.ISDS.Model.DataMessageType.SENT;
        }

        private void Init()
        {
            Counter++;
            Downloaded = new List<DownloadItem>();
            errors = new List<DownloadError>();
        }

        /// <summary>
        /// Returns the live list, so changes made through it affect CountItems and Download.
        /// </summary>
        public List<DownloadItem> GetItems()
        {
            return Downloaded;
        }

        /// <summary>
        /// Počet zpráv.
        /// </summary>
        /// <returns></returns>
        public int CountItems()
        {
            return Downloaded.Count;
        }


        /// <summary>
        /// Zjišťujem, jestli se jedná o odchozí nebo příchozí zprávy.
        /// </summary>
        public bool IsSent()
        {
            return Sent;
        }


        /// <summary>
        /// Vrátí počet vytvořených instancí tohoto objektu.
        /// </summary>
        /// <returns></returns>
        public int GetInstanceCount()
        {
            return Counter;
        }

        /// <summary>
        /// Throws ArgumentException without a service. Completion is counted inside the load
        /// callback, so the job callback fires when the processed count reaches the item count. An
        /// empty batch never invokes it.
        /// </summary>
        public void Download(IsdsService p_service,
            string p_targetFolder,
            Action<DownloadBatch, bool> p_OnItemCompleted, 
            Action<DownloadBatch, int, int> p_OnJobCompleted)
        {
            if (p_service == null)
            {
                throw new ArgumentException(ErrorMessages.Error_Archive_JobException_NoService);
            }
            var processed = 0;
            var failed = 0;
            foreach (var dataBox in Downloaded)
            {
                // Cancellation is checked only before each request starts. On cancel, the job
                // callback gets the counts reached so far.
                if (IsCanceled)
                {
                    QuameLor.Core.Logger.Log(string.Format(MessageStrings.GetString(311429), Counter), QuameLor.Core.Logger.Verbosity.BASIC);
                    p_OnJobCompleted?.Invoke(this, processed, failed);
                    return;
                }
                // The token is None, so Cancel does not stop a request that has already been
                // issued.
                p_service.LoadMessageData(dataBox.DataMessage, Sent, System.Threading.CancellationToken.None, result =>
                {
                    var success = false;
                    if (result != null && result.IsSuccess())
                    {
                        try
                        {
                            // If a target folder is given, only the file name is kept and placed
                            // in that folder. For example, a default path ending in msg.zfo with
                            // target D:\out becomes D:\out\msg.zfo.
                            var file = dataBox.DataMessage.GetFilePath(true);
                            if (!string.IsNullOrEmpty(file) && !string.IsNullOrEmpty(p_targetFolder))
                            {
                                file = System.IO.Path.Combine(p_targetFolder, System.IO.Path.GetFileName(file));
                            }
                            if (string.IsNullOrEmpty(file))
                            {
                                QuameLor.Core.Logger.Log(string.Format(MessageStrings.GetString(398962), Counter), QuameLor.Core.Logger.Verbosity.BASIC);
                                failed++;
                            }
                            else
                            {
                                QuameLor.Core.Logger.Log(string.Format(MessageStrings.GetString(399142), Counter, file), QuameLor.Core.Logger.Verbosity.BASIC);
                                // A ZFO result already has a file, which is moved to the
                                // destination. Any other result's Content is decoded from Base64
                                // and written, replacing an existing file.
                                if (result is ZfoResult zfoLoadResult)
                                {
                                    QuameLor.Core.Util.Move(zfoLoadResult.ZFOFile, file);
                                }
                                else
                                {
                                    System.IO.File.WriteAllBytes(file, System.Convert.FromBase64String(result.Content));
                                }
                                QuameLor.Core.Logger.Log(string.Format(MessageStrings.GetString(399263), Counter, result.DataMessageID), QuameLor.Core.Logger.Verbosity.BASIC);
                                success = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures while moving, decoding or writing are counted and recorded
                            // here instead of ending the loop.
                            QuameLor.Core.Logger.Log(string.Format(MessageStrings.GetString(399314), Counter, result.DataMessageID, ex), QuameLor.Core.Logger.Verbosity.BASIC);
                            failed++;
                            errors.Add(new DownloadError(dataBox.DataMessage, ex.Message));
                        }
                    }
                    else
                    {
                        // nepovedlo se načíst
                        var message = result == null ? ErrorMessages.Error_Unknown : result.GetErrorMessage(true);
                        // Reached when the result is null or not successful. A null result is
                        // logged with the generic unknown-error message.
                        QuameLor.Core.Logger.Log(string.Format(MessageStrings.GetString(399458), Counter, dataBox.DataMessage.DmID, message), QuameLor.Core.Logger.Verbosity.BASIC);
                        failed++;
                        errors.Add(new DownloadError(dataBox.DataMessage, message));
                    }
                    // Fires once for every finished item, whether it succeeded or not.
                    p_OnItemCompleted?.Invoke(this, success);
                    // processed counts successes and failures alike. With three items, the third
                    // callback raises it to 3 and reports the job along with the failed count.
                    if (++processed == CountItems())
                    {
                        p_OnJobCompleted?.Invoke(this, processed, failed);
                    }
                });
            } // foreach (var dataBox in Downloaded)

        } // public void Download(IsdsService p_service, string p_targetFolder, Action<DownloadBatch, bool> p_OnItemCompleted, Action<DownloadBatch,int,int> p_OnJobCompleted)





        /// <summary>
        /// Method cancels running Document Load job.
        /// </summary>
        public void Cancel()
        {
            // Only sets the flag; Download notices it at the start of its next loop iteration.
            IsCanceled = true;
            QuameLor.Core.Logger.Log(string.Format(MessageStrings.GetString(311518), Counter), QuameLor.Core.Logger.Verbosity.BASIC);
        }

    }

} // namespace DocumentSigning
