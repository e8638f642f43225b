namespace QuameLor.Core
{
    public partial class Callbacks
    {
        /// <summary>
        /// Shows or hides the interface's wait indicator (the document manager's loading panel):
        /// whether to wait, whether the change is forced, and the title and message to show.
        /// </summary>
        public delegate void DocumentManagerWaitChangeHandler(bool wait, bool force, string title, string message);

        /// <summary>
        /// Assigned by the interface; CertDlg clears the wait indicator through it once a hardware
        /// token it waited for is available.
        /// </summary>
        public static DocumentManagerWaitChangeHandler OnDocumentManagerWaitChange;
    }
}
