using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.Logging;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.Properties;

namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Runs a portal's anonymize task (Callbacks.OnFormAnonymizeData) in a signing window of its
        /// own over owner: the user covers areas of the task's PDF; the redacted document is left in
        /// data.Output (OnRedactionCompleted) for the answer to the portal.
        /// </summary>
        internal static void RunAnonymizeTask(FormAnonymizeData data, IWin32Window owner)
        {
            using (var form = new SigningForm(new[] { CommandLineArgs.Commands.AnonymizeCommand }, null) { AnonymizeData = data })
                form.ShowDialog(owner);
        }

        /// <summary>
        /// Runs a portal's get-area task (Callbacks.OnFormGetAreaData) in a signing window of its
        /// own over owner: the page and box the user draws on the task's PDF are left in data
        /// (EvaluateFormData_IsAlreadyPrepared) for the answer to the portal.
        /// </summary>
        internal static void RunGetAreaTask(FormGetAreaData data, IWin32Window owner)
        {
            using (var form = new SigningForm(new[] { CommandLineArgs.Commands.VisualCommand }, null) { AreaDataForm = data })
                form.ShowDialog(owner);
        }

        /// <summary>
        /// The accept panel's confirm button: completes the drawn area in the current area mode.
        /// </summary>
        private void OnAcceptAreaClick(object sender, System.EventArgs e) => EvaluateCurrentMode_MustBeAlreadyPrepared();

        /// <summary>
        /// Opens the PDF of a portal's form task without the ribbon and starts drawing its area in
        /// mode (FormAnonymize or FormGetArea); a task without a readable PDF, or an XFA form, ends
        /// the window (its result stays ERROR).
        /// </summary>
        private void StartFormAreaTask(byte[] pdf, DocumentCreator.AreaMode mode)
        {
            if (pdf == null)
            {
                Logger.Log("Form task without PDF data.", Logger.Verbosity.INFO);
                Util.ShowMessage(this, ErrorMessages2.Error_PELDERIA_Anonymize_NoData, Util.CreateMsgBoxTitle(Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
                DialogResult = DialogResult.Ignore;
                Close();
                return;
            }
            var document = new PDFDocEx(pdf, pdf.Length, null, true);
            if (document.IsXFA())
            {
                Util.ShowMessage(this, ErrorMessages2.Warning_XFA, Util.CreateMsgBoxTitle(Resources.Warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);
                DialogResult = DialogResult.Ignore;
                Close();
                return;
            }
            if (!OpenDocument(document, null, false, ActiveRibbon.RIBBON_HIDE_ALL, true))
                return;
            ApplyAreaModeLayout(mode);
            CurrentAreaMode = mode;
            ActiveAreaTool.SetAreaMode(mode);
            ActiveAreaTool.UpdateCursor(mode);
        }
    }
}
