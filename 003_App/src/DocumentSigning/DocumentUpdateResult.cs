/*
 * Parses an XML reply down to just the inherited ResultCode. After the base parsing, it takes the
 * first element with the looked-up name anywhere under the given element.
 */
using System.Xml;

namespace DocumentSigning
{
    public class DocumentUpdateResult : XmlResponseBase
    {
        public DocumentUpdateResult(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    208820))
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
                        208777));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // Text that is not an integer makes TryParse write 0 into ResultCode.
                    System.Int32.TryParse(
                        ((nodes[0] as System.Xml.XmlElement).InnerText),
                        out ResultCode);
                }
            }
        }
    }
}
