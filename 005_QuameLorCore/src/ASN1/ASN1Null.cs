/*
 * Represents an ASN.1 NULL with tag 5, whose content must be empty. The buffer constructor marks
 * the element not OK and logs when it finds a nonzero inner length, and it does not pass the oid
 * argument on.
 */
using QuameLor.Core.ASN1.Model;
using System.IO;

namespace QuameLor.Core.ASN1
{
    public class ASN1Null : ASN1Object
    {
        public ASN1Null(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, null)
        {
            if (InnerLength > 0L)
            {
                this.bIsOK = false;
                Logger.Log("Null inner length not zero:" + InnerLength + ".", Logger.Verbosity.DEFAULT);
            }
        }

        public ASN1Null() : base(5, null) { }

        public ASN1Null(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            this.Tag = 0x05;
        }

        protected override string GetPrintName()
        {
            return "Null";
        }
    }
}
