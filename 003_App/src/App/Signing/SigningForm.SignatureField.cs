using System;

namespace App.Signing
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// The insert panel's area button: starts drawing the area of a new empty signature field
        /// on the open document. The drawn area is confirmed on the accept panel, which adds the
        /// field to the working copy of the document (EvaluateCreateEmptySignatureField_IsAlreadyPrepared).
        /// </summary>
        private void OnSignatureFieldClick(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            if (GetTimeStampFile() == null)
                return;
            CurrentAreaMode = DocumentCreator.AreaMode.SignatureField;
            ActiveAreaTool.SetAreaMode(DocumentCreator.AreaMode.SignatureField);
        }
    }
}
