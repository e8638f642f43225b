/*
 * Parses an XML reply into a result code and a text Message. After the base parsing, it reads
 * ResultCode from the first code element and Message from the first message element. It then logs
 * at DebugSimple one of two fixed MessageStrings texts, chosen by whether the message is blank.
 * The message text itself is not part of the log entry.
 */
using System.Xml;

namespace DocumentSigning
{
    public class StatusMessageResponse : XmlResponseBase
    {
        public string
            Message;

        public StatusMessageResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    208359))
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
                        208222));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // TryParse assigns 0 to ResultCode when the text is not an integer.
                    System.Int32.TryParse(
                        ((nodes[0] as XmlElement).InnerText),
                        out ResultCode);
                }
            }

            nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        195521));

            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // Message is set even when the element is empty, so it can be "" rather than
                    // null. It stays null only when no message element exists.
                    Message = (nodes[0] as XmlElement).InnerText;

                    // Whitespace-only text such as "  " counts as blank and takes the second log
                    // branch.
                    if (!string.IsNullOrWhiteSpace(Message))
                    {
                        QuameLor.Core.Logging.Logger.Log(
                            MessageStrings.Get(
                                208259),
                            QuameLor.Core.Logging.Logger.Verbosity.DebugSimple);
                    }
                    else
                    {
                        QuameLor.Core.Logging.Logger.Log(
                            MessageStrings.Get(
                                208308),
                            QuameLor.Core.Logging.Logger.Verbosity.DebugSimple);
                    }
                }
            }
        }
    }
}
