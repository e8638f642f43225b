/*
 * Base class for ASN.1 attribute nodes that parse their children once the base constructor has
 * read the header. From a byte array this happens only if that parse succeeded and the data offset
 * is nonzero. From a stream, children are read starting at 0.
 */
using QuameLor.Core.ASN1.Model;
using System.IO;

namespace QuameLor.Core.ASN1
{
    public abstract class ASN1Attribute : ASN1Object
    {
        public ASN1Attribute(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
        {
            if (!bIsOK)
                return;
            if (DataGlobalOffset == 0)
                return;
            ProcessChildren(ref bytes, DataGlobalOffset, level);
        }

        public ASN1Attribute(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            ProcessChildren(stream, 0);
        }
    }
}
