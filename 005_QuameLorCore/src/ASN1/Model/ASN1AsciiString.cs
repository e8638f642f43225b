/*
 * String node whose byte-array constructor decodes its content as ASCII, reading InnerLength bytes
 * from DataGlobalOffset, and only after the base constructor reports success through bIsOK.
 */
using System.IO;

namespace QuameLor.Core.ASN1.Model
{
    public abstract class ASN1AsciiString : ASN1String
    {
        public ASN1AsciiString(ref byte[] bytes, int offset, int level, string oid = null)
            : base(ref bytes, offset, level, oid)
        {
            if (!bIsOK)
            {
                return;
            }
            mText = System.Text.Encoding.ASCII.GetString(bytes, DataGlobalOffset, (int)InnerLength);
        }
        public ASN1AsciiString(System.IO.Stream stream, ASN1Object parent)
            : base(stream, parent)
        {
        }
    }
}
