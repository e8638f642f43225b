/*
 * Represents an ASN.1 UTF8String: the byte-array constructor decodes the content as UTF-8 into the
 * inherited text, and a static helper encodes a string under tag 0x0C.
 */
using System.Collections.Generic;
using System.Text;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	using Encoding = System.Text.Encoding;
	public class ASN1UTF8String : ASN1String
	{
		public ASN1UTF8String(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
		    if (!bIsOK)
		    {
		        return;
		    }

		    mText = Encoding.UTF8.GetString(bytes, DataGlobalOffset, (int)InnerLength);
		}

		public ASN1UTF8String(System.IO.Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = ASN1Tag.OBJ_UTF8STRING;
		}

		public static byte[] CreateRawFromUTF8String(string utf8str)
		{
			List<byte> retData = new List<byte>();

			byte[] data = Encoding.UTF8.GetBytes(utf8str);

			retData.Add(ASN1Tag.OBJ_UTF8STRING);

			// The length is the UTF-8 byte count, not the character count; a null input makes
			// Encoding.UTF8.GetBytes throw ArgumentNullException.
			retData.AddRange(ASN1Object.GetLengthBytes(data.Length));
			retData.AddRange(data);

			return retData.ToArray();
		}

		protected override string GetPrintName()
		{
			return "UTF8";
		}
	}
}
