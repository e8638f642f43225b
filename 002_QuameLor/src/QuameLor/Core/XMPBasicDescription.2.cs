/*
 * Collects four text values from the child elements of one XML node, matching each child by local
 * name without regard to case, and stores the prefix the caller found. XMPParser passes it an RDF
 * node whose namespace attribute matched, and later reads these fields back when it builds a new
 * stream.
 */
using System.Xml;

namespace QuameLor.Core
{
    using ClassExtensions;
    using static A.cdf737f97909ca679823dea3805220f8d;

    public class XMPBasicDescription
    {
        public const string NAMESPACE_URI = "http://ns.adobe.com/xap/1.0/";

        public string Prefix;
        public string CreatorTool;
        public string ModifyDate;
        public string CreateDate;
        public string MetadataDate;


        public XMPBasicDescription() { }

        public XMPBasicDescription(string prefix, XmlNode node) => Parse(prefix, node);

        /// <summary>
        /// Only direct children are scanned. If several children share a name, the last one wins. A
        /// null node still records the prefix and leaves the values as they were.
        /// </summary>
        public void Parse(string prefix, XmlNode node)
        {
            Prefix = prefix;

            if (node == null) return;

            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                XmlNode current = node.ChildNodes[i];

                if (current.LocalName.EqualsIgnoreCase(c08f9929d101551add6612a6850e54c32(117840)))
                    CreatorTool = current.InnerText;
                else if (current.LocalName.EqualsIgnoreCase(c08f9929d101551add6612a6850e54c32(117863)))
                    ModifyDate = current.InnerText;
                else if (current.LocalName.EqualsIgnoreCase(c08f9929d101551add6612a6850e54c32(117884)))
                    CreateDate = current.InnerText;
                else if (current.LocalName.EqualsIgnoreCase(c08f9929d101551add6612a6850e54c32(117905)))
                    MetadataDate = current.InnerText;
            }
        }

        /// <summary>
        /// True only when all four values are non-empty, so a single missing value makes the whole
        /// description report no data.
        /// </summary>
        public bool HasData()
        {
            return (
                (!string.IsNullOrEmpty(CreatorTool)) &&
                (!string.IsNullOrEmpty(ModifyDate)) &&
                (!string.IsNullOrEmpty(CreateDate)) &&
                (!string.IsNullOrEmpty(MetadataDate))
            );
        }
    }
}
