/*
 * Holds the producer, PDF version and keywords found among the children of an XMP PDF-namespace
 * description node. Parse stores each matching child's text, and HasData tells whether any of the
 * three was filled.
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

        /// <summary>
        /// Matches local names, ignoring case, and a later duplicate child overwrites an earlier
        /// one. A null node leaves only Prefix set.
        /// </summary>
        public void Parse(string prefix, XmlNode node)
        {
            Prefix = prefix;
            if (node == null) { return; }
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName.Equals(Constants.XMLData.Keys.PRODUCER, StringComparison.OrdinalIgnoreCase))
                {
                    Producer = child.InnerText;
                }
                else if (child.LocalName.Equals(Constants.XMLData.Keys.PDF_VERSION, StringComparison.OrdinalIgnoreCase))
                {
                    PDFVersion = child.InnerText;
                }
                else if (child.LocalName.Equals(Constants.XMLData.Keys.KEYWORDS, StringComparison.OrdinalIgnoreCase))
                {
                    Keywords = child.InnerText;
                }
            }
        }
        public bool HasData()
        {
            return (String.IsNullOrEmpty(Producer) && String.IsNullOrEmpty(PDFVersion) && String.IsNullOrEmpty(Keywords)) ? false : true;
        }
    }
}
