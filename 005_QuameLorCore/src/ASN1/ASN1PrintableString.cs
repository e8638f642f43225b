/*
 * Represents a PrintableString element, tag 19 (0x13), using the ASCII handling of its base, and
 * builds raw encodings from strings.
 */
using QuameLor.Core.ASN1.Model;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QuameLor.Core.ASN1
{
    public class ASN1PrintableString : ASN1AsciiString
    {
        public ASN1PrintableString(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid) { }

        public ASN1PrintableString(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            this.Tag = 0x13;
        }

        public static byte[] CreateRawFromString(string str)
        {
            if (str != null)
            {
                // The text is encoded as UTF-8 and written after tag 19 and the length from
                // GetLengthBytes, which counts bytes rather than characters. A null string returns
                // null.
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                List<byte> list = new List<byte>() { 19 };
                list.AddRange(GetLengthBytes(bytes.Length));
                list.AddRange(bytes);
                return list.ToArray();
            }
            return null;
        }

        protected override string GetPrintName()
        {
            return "PrintableString";
        }
    }
}
