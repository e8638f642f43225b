/*
 * Places a form in the middle of a given screen's bounds, or closes a form after setting the
 * DialogResult its caller reads.
 */
using QuameLor.Core.Logging;
using System.Windows.Forms;

namespace QuameLor.Core.ClassExtensions
{
    public static class FormExtension
    {
        public static void CenterInScreen(this Form form, Screen screen)
        {
            // A null screen is only logged, and the form keeps its position.
            if (screen == null)
            {
                Logger.Log("Screen is not specified", Logger.Verbosity.DEFAULT);

                return;
            }

            form.Left = screen.Bounds.Left + ((screen.Bounds.Width - form.Width) / 2);
            form.Top = screen.Bounds.Top + ((screen.Bounds.Height - form.Height) / 2);
        }

        public static void Close(this Form form, DialogResult dialogResult)
        {
            form.DialogResult = dialogResult;
            form.Close();
        }
    }
}
