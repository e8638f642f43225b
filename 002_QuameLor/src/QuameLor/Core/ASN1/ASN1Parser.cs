/*
 * Starts ASN.1 decoding: the tag byte at an offset picks the element class, whose constructor
 * reads the rest from the same buffer. Stream parsing begins only at a top-level SEQUENCE and
 * hands the stream to ASN1Sequence.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1Parser
	{
		private const byte ASN1_OBJECT_TAG_SEQUENCE = 0x30;
		private const byte ASN1_OBJECT_TAG_BLOCK_MARKER = 0x82;

		public ASN1Parser()
		{
		}

		public static ASN1Object GetObject(ref byte[] bytes)
		{
			// Parses from the start of the buffer at nesting level zero.
			return GetObject(ref bytes, 0, 0);
		}

		public static ASN1Object GetObject(ref byte[] bytes, int offset, int level, string oid = null)
		{
			Util.CheckInitialized();

			// A null buffer or an offset at or past its end gives null instead of an element.
			if (bytes == null || offset >= bytes.Length)
			{
				return null;
			}

			switch (bytes[offset])
			{
				case ASN1Tag.OBJ_BOOLEAN:
					return new ASN1Boolean(ref bytes, offset, level, oid);
				case ASN1_OBJECT_TAG_SEQUENCE:
					return new ASN1Sequence(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_SET:
					return new ASN1Set(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_INTEGER:
					return new ASN1Integer(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_IDENTIFIER:
					return new ASN1ObjectIdentifier(ref bytes, offset, level, oid);

				case ASN1Tag.OBJ_A0ATTR:
					return new ASN1A0Attribute(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_A1ATTR:
					return new ASN1A1Attribute(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_A2ATTR:
					return new ASN1A2Attribute(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_A3ATTR:
					return new ASN1A3Attribute(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_A4ATTR:
					return new ASN1A4Attribute(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_OCTETSTRING:
				// 0x24 is OCTET STRING (0x04) with the constructed bit 0x20 set, so both forms go
				// to the same class.
				case 0x24: //Octet string encoded as constructed
					return new ASN1OctetString(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_NULL:
					return new ASN1Null(ref bytes, offset, level, oid);

				case ASN1Tag.OBJ_UTF8STRING:
					return new ASN1UTF8String(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_PRINTABLESTRING:
					return new ASN1PrintableString(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_GENERALIZEDTIME:
					return new ASN1GeneralizedTime(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_VISIBLESTRING:
					return new ASN1VisibleString(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_UTCTIME:
					return new ASN1UTCTime(ref bytes, offset, level, oid);
				case ASN1Tag.OBJ_BITSTRING:
					return new ASN1BitString(ref bytes, offset, level, oid);

				// Any tag not matched above becomes the generic ASN1Other.
				default:
					return new ASN1Other(ref bytes, offset, level, oid);
			}
		}

		public static ASN1Object ParseHierarchyFromStream(Stream stream)
		{
			ASN1Object ret = null;
			// Only seekable streams are read; the first byte must be 0x30 and is consumed before
			// ASN1Sequence reads the rest, so any other first byte or a non-seekable stream gives
			// null.
			if (stream.CanSeek)
			{
				if (ASN1_OBJECT_TAG_SEQUENCE == stream.ReadByte())
				{
					ret = new ASN1Sequence(stream, null);
				}
			}

			return ret;
		}
	}
}
