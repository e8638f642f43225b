/*
 * Turns an XML reply carried by an HttpWebResponse into a numeric result code and a byte array
 * decoded from Base64. The response and an element name looked up through MessageStrings go to
 * XmlResponseBase. This ParseElement override runs the base parsing first. It then reads the first
 * matching code element into the inherited ResultCode and the first matching data element into
 * Payload.
 */
using System.Xml;

namespace DocumentSigning
{
    public class BinaryDataResponse : XmlResponseBase
    {
        public byte[] Payload;

        public BinaryDataResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    208478))
        {
        }

        protected 
            override void ParseElement(
                System.Xml.XmlElement element)
        {
            base.ParseElement(element);
            if ((element == null) || (!element.HasChildNodes))
                return;
            System.Xml.XmlNodeList nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        208400));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // TryParse stores 0 when it fails, so a code text such as "abc" leaves
                    // ResultCode at 0, while " 12 " parses to 12.
                    System.Int32.TryParse(
                        ((nodes[0] as System.Xml.XmlElement).InnerText),
                        out ResultCode);
                }
            }

            nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        198224));

            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    try
                    {
                        // Any decoding error, such as a FormatException on bad Base64, is caught
                        // and logged, and Payload keeps the value it had. For example, "AQID"
                        // decodes to the bytes 1, 2, 3.
                        Payload = System.Convert.FromBase64String(
                            (nodes[0] as XmlElement).InnerText);
                    }
                    catch (System.Exception ex)
                    {
                        QuameLor.Core.Logging.Logger.Log(
                            MessageStrings.Get(
                                208425) + ex.ToString(),
                            QuameLor.Core.Logging.Logger.Verbosity.DebugSimple);
                    }
                }
            }
        }
    }
}
