/*
 * Abstract CHOICE node whose stream constructor passes the stream to SkipInStream right after the
 * base constructor runs.
 */
using System.IO;

namespace QuameLor.Core.ASN1.Model
{
    public abstract class ASN1Choice : ASN1Object
    {
        public ASN1Choice(System.IO.Stream stream, ASN1Object parent)
            : base(stream, parent)
        {
            SkipInStream(stream);
        }
    }
}
