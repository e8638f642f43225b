/*
 * Reads an XML reply into a result code and a string stored in Path. Each value comes from the
 * first descendant element with its looked-up name, after the base parsing. Path stays null if no
 * such element exists.
 */
using System.Xml;

namespace DocumentSigning
{
    public class PathResponse : XmlResponseBase
    {
        public string
            Path;

        public PathResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    209083))
        {
        }

        protected 
            override void ParseElement(
                System.Xml.XmlElement element)
        {
            base.ParseElement(element);
            if ((element == null) || (!element.HasChildNodes))
                return;
            XmlNodeList nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        209056));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // A failed parse sets ResultCode to 0.
                    System.Int32.TryParse(
                        ((nodes[0] as XmlElement).InnerText),
                        out ResultCode);
                }
            }

            nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        197573));

            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // InnerText joins all text inside the element, including nested elements. An
                    // empty element gives an empty string, not null.
                    Path = (nodes[0] as XmlElement).InnerText;
                }
            }
        }
    }
}
