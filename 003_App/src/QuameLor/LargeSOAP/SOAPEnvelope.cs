/*
 * Makes a serialized operation the Body element of a SOAP 1.1 Envelope; the constructor gives Body
 * a new T, so Body starts non-null.
 */
namespace QuameLor.LargeSOAP {
    using DocumentSigning;
    using System.Xml.Serialization;

    [XmlRoot(Namespace = "http://schemas.xmlsoap.org/soap/envelope/", ElementName = "Envelope")]
    public class SOAPEnvelope<T> where T : SoapOperation, new() {
        [XmlElement(Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
        public T Body;

        public SOAPEnvelope() {
            this.Body = new T();
        }
    }
}
