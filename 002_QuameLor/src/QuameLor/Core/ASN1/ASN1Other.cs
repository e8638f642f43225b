/*
 * Generic element for tags not otherwise matched; from a stream it parses its content as children
 * or skips past it, as the caller chooses.
 */
using System.IO;
using QuameLor.Core.ASN1.Model;
using QuameLor.Core.Logging;

namespace QuameLor.Core.ASN1
{
	public class ASN1Other : ASN1Object
	{
		public ASN1Other(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
		}

		public ASN1Other(Stream stream, ASN1Object parent, bool processChildren) : base(stream, parent)
		{
			if (processChildren)
				this.ProcessChildren(stream, 0);
			else
				this.SkipInStream(stream);
		}
	}
}
