/*
 * Parses an XML reply into the inherited ResultCode only. It reads the first descendant element
 * with the looked-up name after the base parsing has run.
 */
using System.Xml;

namespace DocumentSigning
{
    public class PageCountResponse : XmlResponseBase
    {
        public PageCountResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    207909))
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
                        207868));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // TryParse writes 0 on failure, so a missing or non-numeric value in that
                    // element yields ResultCode 0.
                    System.Int32.TryParse(
                        ((nodes[0] as XmlElement).InnerText),
                        out ResultCode);
                }
            }
        }
    }
}
