/*
 * Models an ASN.1 IA5String as an ASCII string; the stream constructor records tag 22 (0x16), the
 * universal IA5String tag.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1IA5String : ASN1AsciiString
	{
		public ASN1IA5String(ref byte[] bytes, int offset, int level) : base(ref bytes, offset, level, null)
		{
		}

		public ASN1IA5String(Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = 22;
		}
		protected override string GetPrintName()
		{
			return "ASN1IA5String";
		}
	}
}
