/*
 * Reads and writes ASN.1 UTF8String values. The byte-array constructor decodes the content bytes
 * into the text, while the stream constructor only sets the tag.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1UTF8String : ASN1String
	{
		public ASN1UTF8String(ref byte[] bytes, int offset, int level, string oid = null)
         : base(ref bytes, offset, level, oid)
		{
			if (!bIsOK) return;
			mText = Encoding.UTF8.GetString(bytes, DataGlobalOffset, (int)InnerLength);
		}

		public ASN1UTF8String(Stream stream, ASN1Object parent)
         : base(stream, parent)
		{
			Tag = ASN1Tag.OBJ_UTF8STRING;
		}

		public static byte[] CreateRawFromUTF8String(string utf8str)
		{
			List<byte> bytelist = new List<byte>();
			byte[] utfbytes = Encoding.UTF8.GetBytes(utf8str);

			bytelist.Add(ASN1Tag.OBJ_UTF8STRING);
			// The length counts encoded bytes, not characters: "é" gives two content bytes and a
			// length of 2.
			bytelist.AddRange(GetLengthBytes(utfbytes.Length));
			bytelist.AddRange(utfbytes);

			return bytelist.ToArray();
		}

		protected override string GetPrintName()
		{
			return "UTF8 STRING";
		}
	}
}
