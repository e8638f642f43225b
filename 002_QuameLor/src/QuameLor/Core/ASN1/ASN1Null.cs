/*
 * Models ASN.1 NULL, whose content must be empty; a nonzero length read from bytes marks the
 * object invalid and logs it.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;
using QuameLor.Core.Logging;

namespace QuameLor.Core.ASN1
{
	public class ASN1Null : ASN1Object
	{
		public ASN1Null(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, null)
		{
			if (InnerLength > 0)
			{
				bIsOK = false;
				Logger.Log($"ASN1Null::Error: expecting ZERO length was {InnerLength}");
			}
		}

		/// <summary>
		/// Creates a NULL element from its tag with no content bytes.
		/// </summary>
		public ASN1Null() : base(ASN1OBJECT_TAG_NULL, null)
		{
		}

		public ASN1Null(Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = 5;
		}

		protected override string GetPrintName()
		{
			return "ASN1Null";
		}
	}
}
