/*
 * A choice element read from a stream, with its tag set to 0x86 and printed as ChoiceIA5String.
 */
using QuameLor.Core.ASN1.Model;
using System.IO;

namespace QuameLor.Core.ASN1
{
    public class ASN1IA5StringChoice : ASN1Choice
    {
        public ASN1IA5StringChoice(Stream stream, ASN1Object parent) : base(stream, parent) { this.Tag = 0x86; }

        protected override string GetPrintName()
        {
            return "ChoiceIA5String";
        }
    }
}
