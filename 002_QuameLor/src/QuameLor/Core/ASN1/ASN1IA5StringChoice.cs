/*
 * Stream-only choice element that records tag 0x86, the context-specific primitive form of tag
 * number 6.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1IA5StringChoice : ASN1Choice
	{
		public ASN1IA5StringChoice(Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = 0x86;
		}

		protected override string GetPrintName()
		{
			return "ASN1IA5StringChoice";
		}
	}
}
