/*
 * Abstract base for attribute objects that parse their nested children the same way sequences do,
 * from either a byte buffer or a stream.
 */
using System.IO;
using QuameLor.Core.ASN1;

namespace QuameLor.Core.ASN1.Model
{
	public abstract class ASN1Attribute : ASN1Object
	{
		public ASN1Attribute(ref byte[] bytes, int offset, int level, string oid = null)
         : base(ref bytes, offset, level, oid)
		{
			if (bIsOK && DataGlobalOffset != 0)
				ProcessChildren(ref bytes, DataGlobalOffset, level);
		}

		public ASN1Attribute(Stream stream, ASN1Object parent)
         : base(stream, parent)
		{
			ProcessChildren(stream);
		}
	}
}
