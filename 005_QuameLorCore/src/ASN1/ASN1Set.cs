/*
 * Represents an ASN.1 SET in the same way as the sequence type: the parsing constructors read
 * nested children through ProcessChildren, while the bytes-only constructor passes content to the
 * base with the SET tag and parses nothing.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1Set : ASN1Object
	{
		public ASN1Set(ref byte[] bytes, int offset, int level, string oid = null)
         : base(ref bytes, offset, level, oid)
		{
			if (bIsOK && DataGlobalOffset != 0)
				ProcessChildren(ref bytes, DataGlobalOffset, level);
		}

		public ASN1Set(byte[] bytes)
         : base(ASN1Tag.OBJ_SET, bytes)
		{
		}

		public ASN1Set(Stream stream, ASN1Object parent)
         : base(stream, parent)
		{
			Tag = ASN1Tag.OBJ_SET;
			ProcessChildren(stream);
		}

		protected override string GetPrintName()
		{
			return "SET";
		}
	}
}
