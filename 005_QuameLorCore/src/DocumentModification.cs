using System;

namespace QuameLor.Core
{
    /// <summary>
    /// Represents any modification of the document.
    /// The main concern of this class is to track all modifications in the document so that the signature can be removed properly.
    /// Inline modifications are visible and usually do not break signature verification (.Inline == true).
    /// External modifications are not visible (.Inline == false) and inherently break signature verification. External modification cannot be undone, and will invalidate all signatures even if later removed.
    /// </summary>
    /// <remarks>
    /// Inline modification representation on disk is bound to the concrete document format, e.g. the actual pages, text or field.
    /// Representation of an external modification is usually a specific workspace directory or a file with modified contents. Signature removal is implemented accordingly.
    /// </remarks>
    public abstract class DocumentModification
    {
        /// <summary>
        /// Modifications are external by default. Only InlineDocumentModification and its
        /// subclasses pass true.
        /// </summary>
        public DocumentModification(bool inline = false)
        {
            this.Inline = inline;
        }

        /// <summary>
        /// Gets whether this modification is inline, i.e. does not break signature verification.
        /// </summary>
        public bool Inline { get; private set; }

        public override string ToString()
        {
            // The display name is the type name with every "Modification" removed, for example
            // AddPagesModification becomes "AddPages". Renaming a class changes this text.
            return this.GetType().Name.Replace("Modification", string.Empty);
        }
    }

    /// <summary>
    /// Represents any inline modification of the document.
    /// </summary>
    /// <remarks>
    /// Inline modification representation on disk is bound to the concrete document format, e.g. the actual pages, text or field.
    /// Representation of an external modification is usually a specific workspace directory or a file with modified contents. Signature removal is implemented accordingly.
    /// </remarks>
    public abstract class InlineDocumentModification : DocumentModification
    {
        /// <summary>
        /// All inline kinds derive from this class, so Inline is always true for them and cannot be
        /// set otherwise.
        /// </summary>
        public InlineDocumentModification() : base(true)
        { }
    }

    public class AddPagesModification : InlineDocumentModification
    { }

    public class AddTextModification : InlineDocumentModification
    { }

    public class CreateFieldModification : InlineDocumentModification
    { }

    public class AddEmptySignatureFieldModification : InlineDocumentModification
    { }

    public class ImageAnnotationModification : InlineDocumentModification
    { }

    public class MetadataModification : InlineDocumentModification
    { }
}
