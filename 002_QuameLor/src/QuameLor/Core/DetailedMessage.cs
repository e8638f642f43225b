using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// The detailed message box under the name the older code uses for it: the same dialog as
    /// DetailedMessageDlg (its DMButtons, ShowDialog and texts).
    /// </summary>
    public class DetailedMessage : DetailedMessageDlg
    {
        public DetailedMessage(string msg, string title, string details, DMButtons buttons, MessageBoxIcon icon)
            : base(msg, title, details, buttons, icon)
        {
        }
    }
}
