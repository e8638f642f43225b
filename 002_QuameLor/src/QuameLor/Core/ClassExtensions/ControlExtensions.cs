/*
 * Centres a control horizontally by setting Left from the parent's client width, less the parent's
 * padding and the control's own width and margins.
 */
using System.Windows.Forms;

namespace QuameLor.Core.ClassExtensions
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Centers the control horizontally in its parent control.
        /// </summary>
        public static void HCenterInParent(this Control control)
        {
            // ClientRectangle is a struct, so this is null only when there is no parent, and then
            // Left is left unchanged.
            if (control.Parent?.ClientRectangle == null)
            {
                return;
            }

            // Example: client width 300, padding 10 and 10, control width 100, margins 5 and 5
            // give (300 - 20 - 110) / 2 = 85.
            control.Left = (control.Parent.ClientRectangle.Width - control.Parent.Padding.Left - control.Parent.Padding.Right - (control.Width + control.Margin.Left + control.Margin.Right)) / 2;
        }
    }
}
