/*
 * CHOICE node read from a stream whose content is skipped right after the base constructor reads
 * it.
 */
using System.IO;

namespace QuameLor.Core.ASN1.Model
{
    public abstract class ASN1Choice : ASN1Object
    {
        public ASN1Choice(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            SkipInStream(stream);
        }
    }
}
