/*
 * Builds a list of MessageAttachment objects from an XML reply, along with a result code.
 * ParseElement runs the base parsing and reads ResultCode. It then finds the first outer container
 * element, the first list element inside it, and wraps each matching direct child of that list in
 * a MessageAttachment.
 */
using System.Collections.Generic;
using System.Xml;

namespace DocumentSigning
{
    public class EntryListResponse : XmlResponseBase
    {
        public List<MessageAttachment>
            Records;

        public EntryListResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    208169))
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
                        208101));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // On failure TryParse assigns 0 to ResultCode.
                    bool parsed = System.Int32.TryParse(
                        ((nodes[0] as System.Xml.XmlElement).InnerText),
                        out ResultCode);
                }
            }

            nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        196271));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // The nodes variable is reused here. From this point it holds the matches
                    // found inside the first outer container, not the whole reply.
                    nodes = (
                        nodes[0] as System.Xml.XmlElement).GetElementsByTagName(
                            MessageStrings.Get(
                                208150));
                    if (nodes != null)
                    {
                        if (nodes.Count > 0)
                        {
                            // Records is created only at this point. It stays null when the
                            // container or the list element is missing, and it is empty when the
                            // list element has no children with the expected name.
                            Records =
                                new List<MessageAttachment>();
                            // Only the direct children of the first list element are visited,
                            // whereas GetElementsByTagName above searches all descendants.
                            foreach (System.Object node in
                                (nodes[0] as System.Xml.XmlElement).ChildNodes)
                            {
                                System.Xml.XmlElement child = (System.Xml.XmlElement)node;
                                if (child != null)
                                {
                                    // Name is the qualified name and Equals compares ordinally and
                                    // case-sensitively, so a prefixed or differently cased tag is
                                    // skipped.
                                    if (child.Name.Equals(
                                        MessageStrings.Get(
                                            203461)))
                                    {
                                        Records.Add(
                                            new MessageAttachment(
                                                child));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
