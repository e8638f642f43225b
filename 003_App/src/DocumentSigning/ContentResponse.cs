/*
 * Reads an XML reply into a numeric result code and a Base64-decoded byte array held in Content.
 * The work happens in the ParseElement override. It runs the base parsing first, then takes the
 * first descendant element with each looked-up name, so later duplicates are ignored.
 */
using System.Xml;

namespace DocumentSigning
{
    public class ContentResponse : XmlResponseBase
    {
        public byte[] Content;

        public ContentResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    208736))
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
                        208699));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // When the text does not parse, TryParse stores 0, so ResultCode becomes 0
                    // rather than keeping an earlier value.
                    System.Int32.TryParse(
                        ((nodes[0] as System.Xml.XmlElement).InnerText),
                        out ResultCode);
                }
            }

            nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        195974));

            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    try
                    {
                        // A decode failure is logged at DebugSimple and not rethrown, so Content
                        // stays null unless it was set before. For example, "SGk=" decodes to the
                        // two bytes 72 and 105.
                        Content = System.Convert.FromBase64String(
                            (nodes[0] as XmlElement).InnerText);
                    }
                    catch (System.Exception ex)
                    {
                        QuameLor.Core.Logging.Logger.Log(
                            MessageStrings.Get(
                                208560) + ex.ToString(),
                            QuameLor.Core.Logging.Logger.Verbosity.DebugSimple);
                    }
                }
            }
        }
    }
}
