/*
 * Reads the PDF/A identification part and conformance from one XMP description node, taking them
 * from attributes first and from child elements only when no attribute matched. GetFullString and
 * GetVersionString join the two values into labels and fall back to the part alone when
 * conformance is missing.
 */
using System;
using System.Xml;

namespace QuameLor.Core
{
    public class XMPPDFADescription
    {
        public const string NAMESPACE_URI = "http://www.aiim.org/pdfa/ns/id/";

        public string Prefix;

        public string Part { get; private set; }
        public string Conformance { get; private set; }

        public void Parse(string prefix, XmlNode node)
        {
            Prefix = prefix;
            if (node == null) return;
            // Counts the matched attributes; more than two are never read.
            int num = 0;
            if (node.Attributes != null)
            {
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    if (num >= 2) break;
                    if (node.Attributes[i].LocalName.Equals("part", StringComparison.OrdinalIgnoreCase))
                    {
                        num++;
                        Part = node.Attributes[i].Value;
                    }
                    else if (node.Attributes[i].LocalName.Equals("conformance", StringComparison.OrdinalIgnoreCase))
                    {
                        num++;
                        Conformance = node.Attributes[i].Value;
                    }
                }
            }

            // One matching attribute is enough to skip the children. With part as an attribute and
            // conformance as an element, Conformance stays null.
            if (num >= 1) return;
            if (!node.HasChildNodes) return;
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    var node2 = child;
                    if (node2.LocalName.Equals("part", StringComparison.OrdinalIgnoreCase)) Part = node2.InnerText;
                    else if (node2.LocalName.Equals("conformance", StringComparison.OrdinalIgnoreCase)) Conformance = node2.InnerText;
                }
            }
        }

        public bool HasFullData()
        {
            return !(string.IsNullOrEmpty(Part) || string.IsNullOrEmpty(Conformance));
        }

        public string GetFullString()
        {
            if (HasFullData())
            {
                // Part "1" and Conformance "B" give "PDFA1B".
                return string.Concat("PDFA", Part, Conformance);
            }
            // With only Part "2" this gives "PDFA2"; a blank or missing Part gives null.
            if (!string.IsNullOrWhiteSpace(Part)) return string.Concat("PDFA", Part);
            return null;
        }

        public string GetVersionString()
        {
            // Unlike GetFullString, this returns an empty string rather than null when Part is
            // blank.
            var text = string.Empty;
            if (!string.IsNullOrWhiteSpace(Part))
            {
                text = Part;
                if (!string.IsNullOrWhiteSpace(Conformance)) text = string.Concat(text, Conformance);
            }

            return text;
        }
    }
}
