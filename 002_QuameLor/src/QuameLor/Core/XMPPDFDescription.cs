/*
 * Reads Producer, PDFVersion and Keywords from the direct children of one XMP description node,
 * matching local names case-insensitively. HasData reports whether any of the three was found.
 */
using System;
using System.Xml;

namespace QuameLor.Core
{
    public class XMPPDFDescription
    {
        public const string NAMESPACE_URI = "http://ns.adobe.com/pdf/";

        public string Prefix;
        public string Keywords;
        public string PDFVersion;
        public string Producer;

        public XMPPDFDescription()
        {
        }

        public void Parse(string prefix, XmlNode node)
        {
            Prefix = prefix;
            if (node == null) return;
            foreach (XmlNode child in node.ChildNodes)
            {
                var node2 = child;
                if (node2.LocalName.Equals("Producer", StringComparison.OrdinalIgnoreCase)) Producer = node2.InnerText;
                else if (node2.LocalName.Equals("PDFVersion", StringComparison.OrdinalIgnoreCase)) PDFVersion = node2.InnerText;
                else if (node2.LocalName.Equals("Keywords", StringComparison.OrdinalIgnoreCase)) Keywords = node2.InnerText;
            }
        }

        public bool HasData()
        {
            // Any one non-empty field is enough, unlike the basic schema, which needs all of its
            // fields.
            return !string.IsNullOrEmpty(Producer) || !string.IsNullOrEmpty(PDFVersion) || !string.IsNullOrEmpty(Keywords);
        }
    }
}
