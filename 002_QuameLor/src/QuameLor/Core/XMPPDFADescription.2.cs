/*
 * Reads the PDF/A identification, part and conformance, from an XMP description node and formats
 * it. Parse takes the values from attributes first and falls back to child elements only when no
 * attribute matched. GetFullString and GetVersionString then build strings from whatever was
 * found.
 */
#region Using Directives

using pdftron.SDF;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Runtime.ExceptionServices;
using System.DirectoryServices.ActiveDirectory;

#endregion

namespace QuameLor.Core
{
    public class XMPPDFADescription
    {
        public const string NAMESPACE_URI = "http://www.aiim.org/pdfa/ns/id/";

        /// <summary>
        /// Parse sets this even when the node is null.
        /// </summary>
        public string Prefix;

        private string part;
        public string Part
        {
            get { return part; }
            private set { part = value; }
        }
        private string conformance;
        public string Conformance
        {
            get { return conformance; }
            private set { conformance = value; }
        }

        public XMPPDFADescription()
        {
        }

        public void Parse(string prefix, XmlNode node)
        {
            Prefix = prefix;

            if (node == null) { return; }

            int matchedAttributeCount = 0;
            if (node.Attributes != null)
            {
                // Stops once both attributes have been seen. Attribute names are matched by local
                // name, ignoring case.
                for (int i = 0; i < node.Attributes.Count && matchedAttributeCount < 2; i++)
                {
                    if (node.Attributes[i].LocalName.Equals(Constants.XMLData.Keys.PART, StringComparison.OrdinalIgnoreCase))
                    {
                        matchedAttributeCount++;
                        Part = node.Attributes[i].Value;
                    }
                    else if (node.Attributes[i].LocalName.Equals(Constants.XMLData.Keys.CONFORMANCE, StringComparison.OrdinalIgnoreCase))
                    {
                        matchedAttributeCount++;
                        Conformance = node.Attributes[i].Value;
                    }
                }
            }
            // One matched attribute is enough to skip the children, so a part attribute together
            // with a conformance child leaves Conformance unset.
            if (matchedAttributeCount < 1)
            {
                if (node.HasChildNodes)
                {
                    // Each child is cast to XmlNode, and a later duplicate overwrites an earlier
                    // one.
                    foreach (var child in node.ChildNodes)
                    {
                        XmlNode childNode = (XmlNode)child;
                        if (childNode.LocalName.Equals(Constants.XMLData.Keys.PART, StringComparison.OrdinalIgnoreCase))
                        {
                            Part = childNode.InnerText;
                        }
                        else if (childNode.LocalName.Equals(Constants.XMLData.Keys.CONFORMANCE, StringComparison.OrdinalIgnoreCase))
                        {
                            Conformance = childNode.InnerText;
                        }
                    }
                }
            }
        }

        public bool HasFullData()
        {
            return (string.IsNullOrEmpty(Conformance) || string.IsNullOrEmpty(Part)) ? false : true;
        }
        /// <summary>
        /// For example, Part "2" and Conformance "B" give the PDFA key followed by "2B". Part alone
        /// gives the key plus "2", and no part gives null.
        /// </summary>
        public string GetFullString()
        {
            return HasFullData() ? Constants.XMLData.Keys.PDFA + Part + Conformance : string.IsNullOrWhiteSpace(Part) ? null : Constants.XMLData.Keys.PDFA + Part;
        }
        /// <summary>
        /// Same order without the key: "2B", "2" or null. A conformance without a part yields null.
        /// </summary>
        public string GetVersionString()
        {
            string version = null;
            if (!string.IsNullOrWhiteSpace(Part)) { version = Part; if (!string.IsNullOrWhiteSpace(Conformance)) { version += Conformance; } }
            return version;
        }
    }
}
