/*
 * Represents an ASN.1 PrintableString node, reusing its ASCII-string base for parsing byte arrays,
 * and builds a raw PrintableString encoding from a .NET string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	using Encoding = System.Text.Encoding;
	public class ASN1PrintableString : ASN1AsciiString
	{
		public ASN1PrintableString(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{

		}

		public static byte[] CreateRawFromString(string str)
		{
			if(str == null)
				return null;

			byte[] strData = Encoding.UTF8.GetBytes(str);

			List<byte> retData = new List<byte>() { ASN1Tag.OBJ_PRINTABLESTRING };

			// The length written is the encoded byte count, so a character that UTF-8 encodes as
			// two bytes adds two to it.
			retData.AddRange(ASN1Object.GetLengthBytes(strData.Count()));

			retData.AddRange(strData);

			return retData.ToArray();
		}

		protected override string GetPrintName()
		{
			return "PrintableString";
		}

		public ASN1PrintableString(System.IO.Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = ASN1Tag.OBJ_PRINTABLESTRING;
		}
	}
}
