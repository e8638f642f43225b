/*
 * Represents an IA5String element using the ASCII handling of its base. The stream constructor
 * fixes the tag to 0x16, and the byte-array constructor passes null as the oid.
 */
using QuameLor.Core.ASN1.Model;
using System.IO;

namespace QuameLor.Core.ASN1
{
    public class ASN1IA5String : ASN1AsciiString
    {
        public ASN1IA5String(ref byte[] bytes, int offset, int level) : base(ref bytes, offset, level, null) { }

        public ASN1IA5String(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            this.Tag = 0x16;
        }

        protected override string GetPrintName()
        {
            return "IA5String";
        }
    }
}
