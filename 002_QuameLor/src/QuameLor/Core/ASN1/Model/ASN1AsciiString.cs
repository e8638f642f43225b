/*
 * String node holding ASCII text. The byte-array constructor decodes InnerLength bytes from
 * DataGlobalOffset into mText, but only if the base parse succeeded. The stream constructor adds
 * nothing to the base.
 */
using System.IO;
using System.Text;

namespace QuameLor.Core.ASN1.Model
{
    using Encoding = System.Text.Encoding;
    public abstract class ASN1AsciiString : ASN1String
    {
        public ASN1AsciiString(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
        {
            if (bIsOK)
            {
                mText = Encoding.ASCII.GetString(bytes, DataGlobalOffset, (int)InnerLength);
            }
        }

        public ASN1AsciiString(Stream stream, ASN1Object parent) : base(stream, parent)
        {
        }
    }
}
