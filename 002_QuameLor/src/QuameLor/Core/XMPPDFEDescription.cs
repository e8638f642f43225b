/*
 * Finds the PDF/E version element among a description node's children, keeps its text and tries to
 * read a numeric level from it. Parse returns whether the element was found, and HasData reports
 * whether a version string was kept.
 */
using System;
using System.Xml;

namespace QuameLor.Core
{
    public class XMPPDFEDescription
    {
        public const string NAMESPACE_URI = "http://www.aiim.org/pdfe/ns/id/";

        public const string LOCAL_NAME = "ISO_PDFEVersion";

        public string NSPrefix;
        public string FullVersion { get; private set; }
        public int Level { get; private set; } = -1;

        public bool Parse(string prefix, XmlNode node)
        {
            NSPrefix = prefix;
            if (node == null) return false;
            try
            {
                if (node.HasChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        var node2 = child;
                        // The first matching child ends the loop, so later duplicates are ignored.
                        if (node2.LocalName.Equals("ISO_PDFEVersion", StringComparison.OrdinalIgnoreCase))
                        {
                            FullVersion = node2.InnerText;
                            // "PDF/E-1" becomes "1" and gives Level 1. Text that still fails to
                            // parse leaves Level at -1, but Parse still returns true.
                            if (int.TryParse(FullVersion?.Replace("PDF/E-", string.Empty), out var result))
                            {
                                Level = result;
                            }

                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached when the node has no children, none match, or an exception was swallowed.
            return false;
        }

        public bool HasData()
        {
            return !string.IsNullOrEmpty(FullVersion);
        }
    }
}
