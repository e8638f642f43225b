/*
 * Defines marker objects for edits made to a document; each records its kind, an Inline flag and,
 * for a few kinds, a parameter used in its text form. Kinds deriving from
 * InlineDocumentModification get Inline set to true, and the rest pass false to the base
 * constructor. ToString builds a label from the runtime type name, and subclasses extend that
 * label with their parameters. TempSave derives from Save, so type tests for Save also match it,
 * and it reuses Save's label with its own type name.
 */
using System;
using CertificateFilters;

namespace QuameLor.Core.DocumentModifications
{
    public abstract class DocumentModification
    {
        /// <summary>
        /// Set once by the constructor and read-only afterwards; a subclass chooses it through the
        /// base type it derives from.
        /// </summary>
        public bool Inline { get; private set; }
        public DocumentModification(bool inline = false)
        {
            Inline = inline;
        }

        public override string ToString()
        {
            // GetType() returns the runtime subclass, so each kind gets its own label; every
            // occurrence of the StringTable.Get(198546) text is removed from the class name.
            return GetType().Name.Replace(StringTable.Get(198546), string.Empty);
        }
    }

    public abstract class InlineDocumentModification : DocumentModification
    {
        /// <summary>
        /// Fixes Inline to true, so subclasses built on this base need not pass the flag.
        /// </summary>
        public InlineDocumentModification() : base(inline: true)
        {
        }
    }

    public class AddPagesModification : InlineDocumentModification
    {
        public AddPagesModification() : base() { }
    }
    public class AddTextModification : InlineDocumentModification
    {
        public AddTextModification() : base() { }
    }

    public class CreateFieldModification : InlineDocumentModification
    {
        public CreateFieldModification() : base() { }
    }

    public class AddEmptySignatureFieldModification : InlineDocumentModification
    {
        public AddEmptySignatureFieldModification() : base() { }
    }

    public class ImageAnnotationModification : InlineDocumentModification
    {
        public ImageAnnotationModification() : base() { }
    }

    public class MetadataModification : InlineDocumentModification
    {
        public MetadataModification() : base() { }
    }
    public class PortfolioModification : InlineDocumentModification
    {
        public PortfolioModification() : base() { }
    }
    public class RemoveAttachmentModification : InlineDocumentModification
    {
        public RemoveAttachmentModification() : base() { }
    }

    public class RemovePagesModification : InlineDocumentModification
    {
        public RemovePagesModification() : base() { }
    }

    public class RotationModification : InlineDocumentModification
    {
        public enum eDirection { Left, Right }
        public eDirection Direction { get; private set; }

        public RotationModification(eDirection direction) : base() { Direction = direction; }

        public override string ToString()
        {
            // Enum ToString yields the member name, so a right rotation's label ends with Right
            // after the base label and a StringTable separator.
            return base.ToString() + StringTable.Get(4376) + Direction.ToString();
        }
    }

    public class SecurityModification : InlineDocumentModification
    {
        public DocumentSecurity.eMode UsedSecurityMode { get; private set; }
        public SecurityModification(DocumentSecurity.eMode usedSecurityMode) : base()
        {
            UsedSecurityMode = usedSecurityMode;
        }

        public override string ToString()
        {
            // The mode name is placed between two StringTable fragments after the base label.
            return base.ToString() + StringTable.Get(6129) + UsedSecurityMode.ToString() + StringTable.Get(4075);
        }
    }
    public class AddAttachmentModification : DocumentModification
    {
        public int Count { get; private set; }
        /// <summary>
        /// Passes inline: false explicitly, as does each kind below that derives from
        /// DocumentModification directly.
        /// </summary>
        public AddAttachmentModification(int count) : base(inline: false)
        {
            Count = count;
        }
        public override string ToString()
        {
            // The StringTable format string receives the base label as argument 0 and Count as
            // argument 1.
            return string.Format(StringTable.Get(198571), base.ToString(), Count);
        }
    }

    public class CompressionModification : DocumentModification
    {
        public CompressionModification() : base(inline: false) { }
    }

    public class ConversionModification : DocumentModification
    {
        public string Format { get; private set; }
        public ConversionModification(string format) : base(inline: false)
        {
            Format = format;
        }

        public override string ToString()
        {
            return base.ToString() + StringTable.Get(6129) + Util.StringOrEmpty(Format) + StringTable.Get(4075);
        }
    }

    public class OCRModification : DocumentModification
    {
        public OCRModification() : base(inline: false) { }
    }

    public class RedactionModification : DocumentModification
    {
        public RedactionModification() : base(inline: false) { }
    }

    public class SignModification : DocumentModification
    {
        public SignModification() : base(inline: false) { }
    }

    public class SignatureRemoveModification : DocumentModification
    {
        public SignatureRemoveModification() : base(inline: false) { }
    }

    public class SplitModification : DocumentModification
    {
        public SplitModification() : base(inline: false) { }
    }

    public class TimestampModification : DocumentModification
    {
        public TimestampModification() : base(inline: false) { }
    }

    public class Save : DocumentModification
    {
        public Save() : base(inline: false) { }
        public override string ToString()
        {
            // Wraps the base label between two StringTable fragments; TempSave inherits this
            // override, so its label is built the same way from the name TempSave.
            return StringTable.Get(111503) + base.ToString() + StringTable.Get(29371);
        }
    }

    /// <summary>
    /// Deriving from Save makes "is Save" true for a TempSave as well; DocumentModificationStack
    /// tests for TempSave separately to tell the two apart.
    /// </summary>
    public class TempSave : Save
    {
        public TempSave() : base() { }
    }
}
