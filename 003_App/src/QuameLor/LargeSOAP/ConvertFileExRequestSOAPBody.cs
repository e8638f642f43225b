/*
 * Wraps a ConvertFileEx payload as a SOAP body for a LongTermDocsOperation, serialized under a
 * fixed element name and namespace.
 */
using System.Xml.Serialization;
using QuameLor.Core;
using DocumentSigning;
using System.Windows.Forms;

namespace QuameLor.LargeSOAP
{
    public class ConvertFileExRequestSOAPBody : LongTermDocsOperation
    {
        [XmlElement(Namespace="http://dalvavia.com/longtermdocs/", ElementName="ConvertFileEx")]
        public ConvertFileEx convertEx;

        public ConvertFileExRequestSOAPBody() : base()
        {
            this.convertEx  = new ConvertFileEx();
        }

        public override string SOAPActionName
        {
            // The action name comes from a keyed message-string lookup rather than a literal.
            get { return global::DocumentSigning.MessageStrings.Get(171509); }
        }
    }
}
