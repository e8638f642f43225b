/*
 * Captures the arguments for one message box together with the local time it was created; nothing
 * can be changed once it is built. The owner window and the ForceShow flag are stored alongside
 * the title, text, buttons and icon.
 */
using System;
using System.Windows.Forms;


namespace QuameLor.Core
{
    public class StatusMessageData
    {
        public DateTime Date { get; private set; }
        public IWin32Window Parent {get; private set;}
        public string Title { get; private set; }
        public string Message { get; private set;}
        public MessageBoxButtons Buttons { get; private set; }
        public MessageBoxIcon Icon { get; private set; }

        public bool ForceShow { get; private set; }


        public StatusMessageData(IWin32Window parent, string title, string message, MessageBoxButtons buttons, MessageBoxIcon icon, bool forceShow)
        {
            Date = DateTime.Now;
            Parent = parent;
            Title = title;
            Message = message;
            Buttons = buttons;
            Icon = icon;
            ForceShow = forceShow;
        }



    }
}
