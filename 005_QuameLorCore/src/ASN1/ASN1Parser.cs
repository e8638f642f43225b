/*
 * Dispatches on the first byte of an element, its tag, to the matching element class, which parses
 * the rest from the same buffer; unmapped tags become ASN1Other. A separate entry point builds a
 * whole tree from a stream whose first element must be a SEQUENCE.
 */
using QuameLor.Core.ASN1.Model;
using System.IO;

namespace QuameLor.Core.ASN1
{
    public class ASN1Parser
    {
        private const int SEQUENCE_ID = 48;
        private const int LONG_LENGTH = 130; //0x82
        
        public ASN1Parser() { }

        public static ASN1Object GetObject(ref byte[] bytes, int offset, int level, string oid = null)
        {
            Util.CheckInitialized();
            // A null buffer, or an offset at or past the end of the buffer, returns null instead
            // of throwing.
            if (bytes == null || offset >= bytes.Length)
            {
                return null;
            }
            switch (bytes[offset])
            {
                case 1:
                    return new ASN1Boolean(ref bytes, offset, level, oid);
                case 0x30:
                    return new ASN1Sequence(ref bytes, offset, level, oid);
                case 0x31:
                    return new ASN1Set(ref bytes, offset, level, oid);
                case 0x02:
                    return new ASN1Integer(ref bytes, offset, level, oid);
                case 0x06:
                    return new ASN1ObjectIdentifier(ref bytes, offset, level, oid);
                // The a0, a1, a3 and a4 tags each get their own attribute class; other context
                // tags fall through to ASN1Other.
                case 0xa0:
                    return new ASN1A0Attribute(ref bytes, offset, level, oid);
                case 0xa1:
                    return new ASN1A1Attribute(ref bytes, offset, level, oid);
                case 0xa3:
                    return new ASN1A3Attribute(ref bytes, offset, level, oid);
                case 0xa4:
                    return new ASN1A4Attribute(ref bytes, offset, level, oid);
                // Both the primitive (4) and constructed (0x24) octet string tags go to
                // ASN1OctetString, which decides for itself whether to parse children.
                case 4:
                case 0x24:
                    return new ASN1OctetString(ref bytes, offset, level, oid);
                case 5:
                    return new ASN1Null(ref bytes, offset, level, oid);
                case 12:
                    return new ASN1UTF8String(ref bytes, offset, level, oid);
                case 19:
                    return new ASN1PrintableString(ref bytes, offset, level, oid);
                case 24:
                    return new ASN1GeneralizedTime(ref bytes, offset, level, oid);
                case 0x1a:
                    return new ASN1VisibleString(ref bytes, offset, level, oid);
                case 23:
                    return new ASN1UTCTime(ref bytes, offset, level, oid);
                case 3:
                    return new ASN1BitString(ref bytes, offset, level, oid);
                default:
                    return new ASN1Other(ref bytes, offset, level, oid);
            }
        }

        public static ASN1Object ParseHierarchyFromStream(Stream stream)
        {
            ASN1Object asn1Object = null;
            // ReadByte consumes the tag, so the stream is already past it when the ASN1Sequence
            // stream constructor runs. A different first byte is consumed anyway and null is
            // returned. A non-seekable stream returns null without reading.
            if (stream.CanSeek && stream.ReadByte() == SEQUENCE_ID)
            {
                asn1Object = new ASN1Sequence(stream, null);
            }
            return asn1Object;
        }
    }
}
