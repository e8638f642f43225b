/*
 * Holds the four XMP basic-schema strings read from one description node. Parse walks only the
 * node's direct children, matching each local name with StringExtension.EqualsIgnoreCase, so a
 * repeated element overwrites the earlier value. HasData then reports whether all four were found.
 */
using System.Xml;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    public class XMPBasicDescription
    {
        public const string NAMESPACE_URI = "http://ns.adobe.com/xap/1.0/";

        public string Prefix;

        public string CreatorTool;
        public string ModifyDate;
        public string CreateDate;
        public string MetadataDate;

        public XMPBasicDescription()
        {
        }

        public XMPBasicDescription(string prefix, XmlNode node)
        {
            Parse(prefix, node);
        }

        public void Parse(string prefix, XmlNode node)
        {
            Prefix = prefix;
            // Prefix is stored before the null check, so a null node still records the prefix but
            // leaves every value field as it was.
            if (node == null) return;
            foreach (XmlNode child in node.ChildNodes)
            {
                var node2 = child;
                if (StringExtension.EqualsIgnoreCase("CreatorTool", node2.LocalName)) CreatorTool = node2.InnerText;
                else if (StringExtension.EqualsIgnoreCase("ModifyDate", node2.LocalName)) ModifyDate = node2.InnerText;
                else if (StringExtension.EqualsIgnoreCase("CreateDate", node2.LocalName)) CreateDate = node2.InnerText;
                else if (StringExtension.EqualsIgnoreCase("MetadataDate", node2.LocalName)) MetadataDate = node2.InnerText;
            }
        }

        public bool HasData()
        {
            // True only when all four fields are non-empty; a description that lacks just
            // MetadataDate counts as having no data.
            return !(string.IsNullOrEmpty(CreatorTool) || string.IsNullOrEmpty(ModifyDate) || string.IsNullOrEmpty(CreateDate) || string.IsNullOrEmpty(MetadataDate));
        }
    }
}
