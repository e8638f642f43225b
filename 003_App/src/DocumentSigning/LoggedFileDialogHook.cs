/*
 * A save-mode variant of the hook dialog: it always passes true for the save flag and logs the
 * initial directory at an indented level when constructed.
 */
using System.Windows.Forms;
using QuameLor.Core;

namespace DocumentSigning
{
    public class LoggedFileDialogHook : FileDialogHook
    {
        public LoggedFileDialogHook(string filter,
            string fileName,
            string title,
            Control control,
            string initialDirectory = null
            )
            : base(filter, fileName, title, control, true, initialDirectory) {
                Logger.Indent();
                Logger.Log("SecuBlackBoxManager constructor: " + initialDirectory);
                Logger.Unindent();
            }
    }
}
