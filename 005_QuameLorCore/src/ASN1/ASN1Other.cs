/*
 * Fallback element for tags the parser does not map. From a stream it either parses its content as
 * children or skips over it, as the caller chooses.
 */
using QuameLor.Core.ASN1.Model;
using System.IO;

namespace QuameLor.Core.ASN1
{
    public class ASN1Other : ASN1Object
    {
        public ASN1Other(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid) { }

        public ASN1Other(Stream stream, ASN1Object parent, bool processChildren) : base(stream, parent)
        {
            if (processChildren)
            {
                ProcessChildren(stream, 0);
            }
            else
            {
                SkipInStream(stream);
            }
        }
    }
}
