/*
 * Defines the concrete kinds of document change that DocumentModificationStack records. Classes
 * deriving from InlineDocumentModification call its parameterless constructor, while the rest pass
 * false to the DocumentModification constructor. The stack reads the resulting Inline property of
 * its newest entry to decide whether changes are unsaved. Save and its subclass TempSave mark save
 * points, which the stack finds with an is-Save test. Several kinds store one value set at
 * construction and append it to the base ToString text.
 */
using System;

namespace QuameLor.Core
{
    public class ImageAnnotationModification : InlineDocumentModification
    {
        public ImageAnnotationModification() : base()
        {
        }
    }

    public class MetadataModification : InlineDocumentModification
    {
        public MetadataModification() : base()
        {
        }
    }

    public class PortfolioModification : InlineDocumentModification
    {
        public PortfolioModification() : base()
        {
        }
    }

    public class RemoveAttachmentModification : InlineDocumentModification
    {
        public RemoveAttachmentModification() : base()
        {
        }
    }

    public class RemovePagesModification : InlineDocumentModification
    {
        public RemovePagesModification() : base()
        {
        }
    }

    /// <summary>
    /// Records a rotation; ToString gives the base text followed by a space and the direction, e.g.
    /// the base text then " Right".
    /// </summary>
    public class RotationModification : InlineDocumentModification
    {
        public RotationModification(eDirection direction) : base()
        {
            Direction = direction;
        }

        public eDirection Direction { get; private set; }

        public enum eDirection
        {
            Left,
            Right
        }

        public override string ToString()
        {
            return base.ToString() + " " + Direction.ToString();
        }
    }

    /// <summary>
    /// ToString puts the security mode in quotes inside parentheses, so mode M prints as the base
    /// text followed by ("M").
    /// </summary>
    public class SecurityModification : InlineDocumentModification
    {
        public SecurityModification(DocumentSecurity.eMode usedSecurityMode) : base()
        {
            UsedSecurityMode = usedSecurityMode;
        }

        public DocumentSecurity.eMode UsedSecurityMode { get; private set; }

        public override string ToString()
        {
            return base.ToString() + @" (""" + UsedSecurityMode.ToString() + @""")";
        }
    }

    /// <summary>
    /// Count is stored as given, with no range check; ToString prints it in parentheses, so a count
    /// of 3 gives the base text followed by " (3)".
    /// </summary>
    public class AddAttachmentModification : DocumentModification
    {
        public AddAttachmentModification(int count) : base(false)
        {
            Count = count;
        }
        public int Count { get; private set; }

        public override string ToString()
        {
            return String.Format("{0} ({1})", base.ToString(), Count);
        }
    }

    public class CompressionModification : DocumentModification
    {
        public CompressionModification() : base(false)
        {
        }
    }

    public class ConversionModification : DocumentModification
    {
        public ConversionModification(string format) : base(false)
        {
            Format = format;
        }

        public string Format { get; private set; }

        public override string ToString()
        {
            // Format may be null; it passes through Util.StringOrEmpty before being quoted in
            // parentheses.
            return base.ToString() + @" (""" + Util.StringOrEmpty(Format) + @""")";
        }
    }

    public class OCRModification : DocumentModification
    {
        public OCRModification() : base(false)
        {
        }

    }

    public class RedactionModification : DocumentModification
    {
        public RedactionModification() : base(false)
        {
        }

    }

    public class SignModification : DocumentModification
    {
        public SignModification() : base(false)
        {
        }

    }

    public class SignatureRemoveModification : DocumentModification
    {
        public SignatureRemoveModification() : base(false)
        {
        }

    }

    public class SplitModification : DocumentModification
    {
        public SplitModification() : base(false)
        {
        }

    }

    public class TimestampModification : DocumentModification
    {
        public TimestampModification() : base(false)
        {
        }

    }

    /// <summary>
    /// Any entry that is a Save counts as a save point for DocumentModificationStack, so
    /// HasUserModifications skips it and Contains with unsavedOnly stops at it.
    /// </summary>
    public class Save : DocumentModification
    {
        public Save() : base(false)
        {
        }

        /// <summary>
        /// The parentheses set save entries apart from user changes when the history is printed.
        /// </summary>
        public override string ToString()
        {
            return "("+base.ToString()+")";
        }
    }

    /// <summary>
    /// Inherits the false flag and parenthesised ToString from Save; being a Save, it is treated as
    /// a save point by every is-Save test in DocumentModificationStack.
    /// </summary>
    public class TempSave : Save
    {
        public TempSave() : base()
        {
        }

    }
}
