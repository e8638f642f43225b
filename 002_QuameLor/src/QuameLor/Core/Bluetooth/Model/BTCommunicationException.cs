using System.Windows.Forms;
using QuameLor.Core.Bluetooth.Resources;

namespace QuameLor.Core.Bluetooth.Model
{
    /// <summary>
    /// Communication with the Bluetooth device failed. The caller shows it to the user with Show.
    /// </summary>
    public class BTCommunicationException : BTException
    {
        public BTCommunicationException(string msg) : base(msg) { }

        /// <summary>
        /// Shows the message in an error box over the owner and returns the button pressed.
        /// </summary>
        public DialogResult Show(IWin32Window owner)
        {
            return Util.ShowMessage(owner, Message, BTResources.Error_Title_Communication, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }
}
