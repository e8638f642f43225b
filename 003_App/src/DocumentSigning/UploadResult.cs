/*
 * Parses an XML reply into a result code and a text Description. After the base parsing, each
 * value comes from the first descendant element with its looked-up name, and any further matches
 * are ignored.
 */
using System.Xml;

namespace DocumentSigning
{
    public class UploadResult : XmlResponseBase
    {
        public string
            Description;

        public UploadResult(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    209013))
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
                        208974));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // When the value is not an integer, TryParse stores 0 in ResultCode.
                    System.Int32.TryParse(
                        ((nodes[0] as System.Xml.XmlElement).InnerText),
                        out ResultCode);
                }
            }

            nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        196089));

            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // InnerText concatenates all nested text, so child markup inside the element
                    // is flattened into one string. Description stays null when the element is
                    // absent.
                    Description = (nodes[0] as XmlElement).InnerText;
                }
            }
        }
    }
}
