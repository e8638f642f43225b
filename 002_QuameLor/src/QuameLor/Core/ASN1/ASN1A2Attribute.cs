/*
 * Models the context-specific constructed element tagged 0xA2, read from a byte array or a stream;
 * only the stream constructor assigns Tag.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1A2Attribute : ASN1Attribute
	{
		public ASN1A2Attribute(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
		}

		public ASN1A2Attribute(Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = 0xA2;
		}

		protected override string GetPrintName()
		{
			return "ASN1A2";
		}
	}
}
