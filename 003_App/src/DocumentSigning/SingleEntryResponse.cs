/*
 * Parses an XML reply into a result code and a single MessageAttachment held in Entry. After the
 * base parsing, the method always creates a fresh Entry once the element has children. It fills
 * Entry.Data from the first Base64 data element, then passes the first descriptor element to
 * Entry.LoadFromXml. It uses the same data-element key and log message as ContentResponse.
 */
using System.Xml;

namespace DocumentSigning
{
    public class SingleEntryResponse : XmlResponseBase
    {
        public MessageAttachment Entry;

        public SingleEntryResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    208642))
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
                        208507));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // A failed TryParse leaves ResultCode at 0.
                    bool parsed = System.Int32.TryParse(
                        ((nodes[0] as System.Xml.XmlElement).InnerText),
                        out ResultCode);
                }
            }

            // Entry is replaced on every parse with children, even when neither data nor
            // descriptor elements exist, so callers get an empty attachment instead of null.
            Entry = new MessageAttachment();

            nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        195974));

            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    try
                    {
                        // A decode error is logged and swallowed, so Entry.Data keeps whatever the
                        // new MessageAttachment starts with.
                        Entry.Data = System.Convert.FromBase64String(
                            (nodes[0] as System.Xml.XmlElement).InnerText);
                    }
                    catch (System.Exception ex)
                    {
                        QuameLor.Core.Logger.Log(
                            MessageStrings.Get(
                                208560) + ex.ToString(),
                            QuameLor.Core.Logger.Verbosity.DebugSimple);
                    }
                }
            }

            nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        208617));

            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // LoadFromXml runs after Data is assigned, so any Data handling inside it sees
                    // the decoded bytes.
                    Entry.LoadFromXml(
                        nodes[0] as XmlElement);
                }
            }
        }
    }
}
