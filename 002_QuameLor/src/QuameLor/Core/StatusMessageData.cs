using QuameLor.Core.CustomUrlScheme.WebAPI;
using System;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// Result of an asynchronous PDF signing. Recoverable defaults to false, so only callers that
    /// pass true mark the error as recoverable.
    /// </summary>
    public class SignPDFAsyncResult
    {
        public WebAPIDetailedResult Result;
        //Contains information, if the error is recoverable.
        public bool Recoverable;
        public SignPDFAsyncResult(WebAPIDetailedResult result, bool recoverableError = false)
        {
            Result = result;
            Recoverable = recoverableError;
        }
    }

    public class StatusMessageData
    {
        public StatusMessageData(IWin32Window parent, String title, String message, MessageBoxButtons buttons, MessageBoxIcon icon, bool forceShow)
        {
            // The local time is taken at construction, not when the message is finally displayed.
            Date = DateTime.Now;
            Parent = parent;
            Title = title;
            Message = message;
            Buttons = buttons;
            Icon = icon;
            ForceShow = forceShow;
        }

        //when has happened
        public DateTime Date { get; private set; }

        //parent window - can be null
        public System.Windows.Forms.IWin32Window Parent { get; private set; }

        //title of the message
        public String Title { get; private set; }

        //text of the message
        public String Message { get; private set; }

        //buttons to be shown in the message box
        public MessageBoxButtons Buttons { get; private set; }

        //icon to be shown in the message box
        public MessageBoxIcon Icon { get; private set; }

        //says if the window should be shown even if the StatusMessage window is hidden
        public bool ForceShow { get; private set; }
    }
}
