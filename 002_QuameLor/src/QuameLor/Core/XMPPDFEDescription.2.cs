/*
 * Reads the PDF/E version from an XMP description node. Parse records the prefix, then scans the
 * node's direct children for the version element, keeping its text as FullVersion and a numeric
 * Level taken from it. HasData then reports whether any version text was captured.
 */
using System;
using System.Xml;

namespace QuameLor.Core
{
    public class XMPPDFEDescription
    {
        public const string NAMESPACE_URI = "http://www.aiim.org/pdfe/ns/id/";
        public const string LOCAL_NAME = "ISO_PDFEVersion";
        public string NSPrefix = null;

        private string _FullVersion = null;
        public string FullVersion
        {
            get
            {
                return _FullVersion;
            }
            private set
            {
                _FullVersion = value;
            }
        }
        /// <summary>
        /// Stays -1 until a numeric version is parsed.
        /// </summary>
        private int _Level = -1;
        public int Level
        {
            get
            {
                return _Level;
            }
            private set
            {
                _Level = value;
            }
        }

        

        /// <summary>
        ///  <pdfeid:ISO_PDFEVersion>PDF/E-1</pdfeid:ISO_PDFEVersion> 
        /// </summary>
        public bool Parse(string prefix, XmlNode node)
        {
            // Set before the null check, so the prefix is recorded even when Parse returns false.
            this.NSPrefix = prefix;
            if (node == null)
            {
                return false;
            }
            try
            {
                if (node.HasChildNodes)
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        // The first direct child whose local name matches, ignoring case, wins;
                        // its namespace is not checked.
                        if (childNode.LocalName.Equals(LOCAL_NAME, StringComparison.OrdinalIgnoreCase))
                        {
                            FullVersion = childNode.InnerText;
                            // Strips the version prefix and parses the remainder, so "PDF/E-1"
                            // gives Level 1; text with another prefix or suffix fails to parse and
                            // Level keeps its previous value.
                            if (int.TryParse(FullVersion?.Replace("PDF/E-", string.Empty), out int level))
                            {
                                Level = level;
                            }
                            // True once the element is found, even if Level could not be parsed.
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool HasData()
        {
            // A matching element with empty text makes Parse return true but HasData false.
            return !(string.IsNullOrEmpty(FullVersion));
        }
    }
}
