/*
 * Parses a visible string exactly as its ASCII-string base does, differing only in the name it
 * prints.
 */
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1VisibleString : ASN1AsciiString
	{
		public ASN1VisibleString(ref byte[] bytes, int offset, int level, string oid = null)
         : base(ref bytes, offset, level, oid)
		{
		}

		protected override string GetPrintName()
		{
			return "VISIBLE STRING";
		}
	}
}
