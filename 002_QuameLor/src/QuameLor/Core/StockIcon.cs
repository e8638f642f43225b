using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core
{
    /// <summary>
    /// The system icon that goes with a message box icon, as an image for a dialog.
    /// </summary>
    public class StockIcon
    {
        private readonly Icon mIcon;
        private Image mImage;

        /// <param name="icon">Message box icon whose system icon is wanted.</param>
        /// <param name="small">True for the small (16 px) size, false for the normal size.</param>
        public StockIcon(MessageBoxIcon icon, bool small)
        {
            Icon source;
            switch (icon)
            {
                case MessageBoxIcon.Error: source = SystemIcons.Error; break;          // also Hand, Stop
                case MessageBoxIcon.Warning: source = SystemIcons.Warning; break;      // also Exclamation
                case MessageBoxIcon.Question: source = SystemIcons.Question; break;
                case MessageBoxIcon.Information: source = SystemIcons.Information; break; // also Asterisk
                default: source = SystemIcons.Application; break;
            }
            mIcon = small ? new Icon(source, SystemInformation.SmallIconSize) : (Icon)source.Clone();
        }

        /// <summary>
        /// The icon as a bitmap; the same image on every call until Destroy.
        /// </summary>
        public Image GetImage()
        {
            return mImage ?? (mImage = mIcon.ToBitmap());
        }

        /// <summary>
        /// Releases the icon and its image.
        /// </summary>
        public void Destroy()
        {
            mImage?.Dispose();
            mImage = null;
            mIcon.Dispose();
        }
    }
}
