/*
 * Models an ASN.1 BIT STRING, keeping only the count of unused bits in its last byte, taken from
 * the first content byte.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1BitString : ASN1Object
	{
		public int UnusedBitsInLastbyte { get; private set; }

		public ASN1BitString(ref byte[] bytes, int offset = 0, int level = 0, string oid = null) : base(ref bytes, offset, level, oid)
		{
			UnusedBitsInLastbyte = bytes[DataGlobalOffset];
		}

		public ASN1BitString(Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = 0x03;
			UnusedBitsInLastbyte = stream.ReadByte();
			// The unused-bits byte is already consumed, so one less than the content length is
			// skipped.
			SkipInStream(stream, InnerLength - 1);
		}

		protected override string GetPrintName()
		{
			return "ASN1BitString";
		}
	}
}
