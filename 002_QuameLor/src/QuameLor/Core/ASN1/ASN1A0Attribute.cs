/*
 * Models the context-specific constructed element tagged 0xA0, read from a byte array at an offset
 * or from a stream; only the stream constructor sets Tag.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1A0Attribute : ASN1Attribute
	{
		public ASN1A0Attribute(ref byte[] bytes, int offset, int level, string oid) : base(ref bytes, offset, level, oid)
		{
		}

		public ASN1A0Attribute(Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = 0xA0;
		}

		protected override string GetPrintName()
		{
			return "ASN1A0";
		}
	}
}
