/*
 * Models an ASN.1 SET, parsed like a sequence: after a successful header read, nested objects are
 * processed from the data offset, and the byte-array constructor wraps content under tag 0x31.
 */
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1Set : ASN1Object
	{
		public ASN1Set(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
			if (!bIsOK)
			{
				return;
			}

			if (DataGlobalOffset == 0)
			{
				return;
			}

			ProcessChildren(ref bytes, DataGlobalOffset, level);
		}
		public ASN1Set(byte[] bytes) : base(ASN1Tag.OBJ_SET, bytes)
		{

		}

		public ASN1Set(System.IO.Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = ASN1Tag.OBJ_SET;

			ProcessChildren(stream, 0);
		}

		protected override string GetPrintName()
		{
			return "Set";
		}
	}
}
