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

        /// <summary>
        /// Part and conformance can come as attributes of the node or as child elements. Attributes
        /// are scanned first, and the scan stops after two matches.
        /// </summary>
        public void Parse(string prefix, XmlNode node)
        {
            Prefix = prefix;

            if (node == null) { return; }

            int aIdx = 0;
            if (node.Attributes != null)
            {
                for (int i = 0; i < node.Attributes.Count && aIdx < 2; i++)
                {
                    if (node.Attributes[i].LocalName.Equals(Constants.XMLData.Keys.PART, StringComparison.OrdinalIgnoreCase))
                    {
                        aIdx++;
                        Part = node.Attributes[i].Value;
                    }
                    else if (node.Attributes[i].LocalName.Equals(Constants.XMLData.Keys.CONFORMANCE, StringComparison.OrdinalIgnoreCase))
                    {
                        aIdx++;
                        Conformance = node.Attributes[i].Value;
                    }
                }
            }
            // Child elements are read only when no attribute matched. A node with only a part
            // attribute does not look for a conformance child.
            if (aIdx < 1)
            {
                if (node.HasChildNodes)
                {
                    foreach (var child in node.ChildNodes)
                    {
                        XmlNode xmlNode = (XmlNode)child;
                        if (xmlNode.LocalName.Equals(Constants.XMLData.Keys.PART, StringComparison.OrdinalIgnoreCase))
                        {
                            Part = xmlNode.InnerText;
                        }
                        else if (xmlNode.LocalName.Equals(Constants.XMLData.Keys.CONFORMANCE, StringComparison.OrdinalIgnoreCase))
                        {
                            Conformance = xmlNode.InnerText;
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
        /// Part "2" and conformance "B" give the PDFA constant followed by "2B". A part alone gives
        /// the constant followed by "2". Without a part the result is null.
        /// </summary>
        public string GetFullString()
        {
            return HasFullData() ? Constants.XMLData.Keys.PDFA + Part + Conformance : string.IsNullOrWhiteSpace(Part) ? null : Constants.XMLData.Keys.PDFA + Part;
        }
        /// <summary>
        /// Part "2" with conformance "B" gives "2B", and part alone gives "2". Without a part the
        /// result is null even if a conformance exists.
        /// </summary>
        public string GetVersionString()
        {
            string str = null;
            if (!string.IsNullOrWhiteSpace(Part)) { str = Part; if (!string.IsNullOrWhiteSpace(Conformance)) { str += Conformance; } }
            return str;
        }
    }
}
