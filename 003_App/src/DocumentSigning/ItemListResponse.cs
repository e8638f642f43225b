/*
 * Builds a list of DmMessage objects from an XML reply, along with a result code. After the base
 * parsing and the ResultCode lookup, it finds the first outer container. Inside that it finds the
 * first list element, then walks the list's direct children with an explicit enumerator. Each
 * child whose name matches becomes a DmMessage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace DocumentSigning
{
    public class ItemListResponse : XmlResponseBase
    {
        public List<DmMessage>
            Entries;

        public ItemListResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    208060))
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
                        208016));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // When the text is not an integer, TryParse sets ResultCode to 0.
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
                    // The nodes variable now holds the list elements found under the first
                    // container only.
                    nodes = (
                        nodes[0] as System.Xml.XmlElement).GetElementsByTagName(
                            MessageStrings.Get(
                                208053));
                    if (nodes != null)
                    {
                        if (nodes.Count > 0)
                        {
                            // Entries remains null if either container lookup finds nothing. It is
                            // an empty list if the list element has no matching children.
                            Entries =
                                new List<DmMessage>();
                            // The enumerator is handled by hand so that the finally block can
                            // dispose it. This happens only if it implements IDisposable, even
                            // when a child constructor throws.
                            IEnumerator enumerator =
                                (nodes[0] as System.Xml.XmlElement).ChildNodes.GetEnumerator();
                            try
                            {
                                while (enumerator.MoveNext())
                                {
                                    System.Xml.XmlElement child = (System.Xml.XmlElement)enumerator.Current;
                                    if (child != null)
                                    {
                                        // The comparison is ordinal and case-sensitive against the
                                        // qualified Name, and children with any other name are
                                        // skipped.
                                        if (child.Name.Equals(
                                            MessageStrings.Get(
                                                204420)))
                                        {
                                            Entries.Add(
                                                new DmMessage(
                                                    child));
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                (enumerator as System.IDisposable)?.Dispose();
                            }
                        }
                    }
                }
            }
        }
    }
}
