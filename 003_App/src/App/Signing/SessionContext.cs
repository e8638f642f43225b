namespace App.Signing
{
    /// <summary>
    /// What a signing of the open document may put into a PDF/A document: the image of a visible
    /// signature is left out or drawn without transparency where the PDF/A part forbids it. Made
    /// on first use for the kind of signature dialog it belongs to.
    /// </summary>
    public class SessionContext
    {
        /// <summary>
        /// The kind of signature the context was made for.
        /// </summary>
        public enum DialogMode
        {
            Signature,
            VisualizedSignature
        }

        /// <summary>
        /// How the signature image goes into a PDF/A document: as it is, without transparency,
        /// or not at all.
        /// </summary>
        public enum PDFAImageMode
        {
            Default,
            NoTransparency,
            NoImage
        }

        public SessionContext(DialogMode dialogMode)
        {
            Dialog = dialogMode;
        }

        public DialogMode Dialog { get; private set; }

        /// <summary>
        /// The image rule of the open document; Default until the document's PDF/A part sets one.
        /// </summary>
        public PDFAImageMode Mode { get; set; }
    }
}
