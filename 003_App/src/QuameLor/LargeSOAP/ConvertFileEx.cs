using System.Xml.Serialization;

namespace QuameLor.LargeSOAP
{
    /// <summary>
    /// The ConvertFileEx request element that ConvertFileExRequestSOAPBody sends: the operation's
    /// input parts in the order LTDWebService.ConvertFileEx sends them. Input is streamed from its
    /// file as base64 by SOAPAttachment, so a large document is never held in memory.
    /// </summary>
    public class ConvertFileEx
    {
        [XmlElement(Namespace="http://dalvavia.com/longtermdocs/")]
        public SOAPAttachment Input;

        [XmlElement(Namespace="http://dalvavia.com/longtermdocs/")]
        public string FileName;

        [XmlElement(Namespace="http://dalvavia.com/longtermdocs/")]
        public QuameLor.LTDService.ConvertOptions Options;

        [XmlElement(Namespace="http://dalvavia.com/longtermdocs/")]
        public string CustomXMLData;
    }
}
