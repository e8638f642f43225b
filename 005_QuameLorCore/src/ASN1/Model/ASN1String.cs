/*
 * Serves as the base for string types, which keep their text in mText and return it from Text and
 * ToString.
 */
using System.IO;

namespace QuameLor.Core.ASN1.Model
{
    public abstract class ASN1String : ASN1Object
    {
        protected string mText;
        public ASN1String(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
        {
        }

        public ASN1String(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            // After the header is read, the content is skipped, so the stream stops at the next
            // sibling's tag.
            SkipInStream(stream);
        }

        public string Text
        {
            get { return mText; }
        }

        public override string ToString()
        {
            return mText;
        }
    }
}
