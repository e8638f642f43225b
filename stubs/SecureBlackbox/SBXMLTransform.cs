// Stand-in for SecureBlackbox unit SBXMLTransform (not served): the transforms of an XML signature
// reference - enveloped signature, XPath Filter 2.0 (subtract) and canonicalization - applied to a
// private copy of the document; canonicalization is handed on to System.Security.Cryptography.Xml
// (XmlDsigC14NTransform, XmlDsigExcC14NTransform).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.Xml;
using System.Xml;
using SBXMLDefs;

namespace SBXMLTransform
{
    public abstract class TElXMLTransform
    {
        internal abstract string AlgorithmUri { get; }

        /// <summary>Writes the ds:Transform element.</summary>
        internal virtual XmlElement ToXml(XmlDocument doc, string prefix, string dsNamespace)
        {
            XmlElement e = XmlCanonicalizer.CreateElement(doc, prefix, "Transform", dsNamespace);
            e.SetAttribute("Algorithm", AlgorithmUri);
            return e;
        }

        internal abstract void Apply(XmlReferenceData data);
    }

    /// <summary>Canonicalization with the given method code (see SBXMLDefs: 1 C14N, 2 with comments, 4 exclusive, 5 exclusive with comments).</summary>
    public class TElXMLC14NTransform : TElXMLTransform
    {
        public TElXMLC14NTransform() : this(1) { }

        public TElXMLC14NTransform(short CanonicalizationMethod)
        {
            this.CanonicalizationMethod = CanonicalizationMethod;
        }

        public short CanonicalizationMethod { get; set; }

        internal override string AlgorithmUri => XmlAlgorithms.CanonicalizationUri(CanonicalizationMethod);

        internal override void Apply(XmlReferenceData data)
        {
            data.Octets = XmlCanonicalizer.Canonicalize(data, CanonicalizationMethod);
            data.Document = null;
            data.Apex = null;
        }
    }

    /// <summary>Removes the Signature element that holds the reference.</summary>
    public class TElXMLEnvelopedSignatureTransform : TElXMLTransform
    {
        internal override string AlgorithmUri => "http://www.w3.org/2000/09/xmldsig#enveloped-signature";

        internal override void Apply(XmlReferenceData data)
        {
            if (data.Document == null) throw new EElXMLSecurityError("The enveloped signature transform needs XML input", XmlAlgorithms.ErrorReference, 0);
            data.Signature?.ParentNode?.RemoveChild(data.Signature);
        }
    }

    /// <summary>One XPath of an XPath Filter 2.0 transform; Filter: 1 intersect, 2 subtract, 3 union.</summary>
    public class TElXMLXPathFilterItem
    {
        public int Filter { get; set; } = 2;

        public string XPath { get; set; } = "";

        internal string FilterName
        {
            get
            {
                switch (Filter)
                {
                    case 1: return "intersect";
                    case 2: return "subtract";
                    case 3: return "union";
                    default: throw new EElXMLSecurityError("Unknown XPath filter " + Filter, XmlAlgorithms.ErrorUnsupportedAlgorithm, 0);
                }
            }
        }
    }

    public class TElXMLXPathFilter2Transform : TElXMLTransform
    {
        internal const string FilterNamespace = "http://www.w3.org/2002/06/xmldsig-filter2";

        private readonly List<TElXMLXPathFilterItem> _items = new List<TElXMLXPathFilterItem>();

        public int Add(TElXMLXPathFilterItem Item)
        {
            _items.Add(Item ?? throw new ArgumentNullException(nameof(Item)));
            return _items.Count - 1;
        }

        internal override string AlgorithmUri => FilterNamespace;

        internal override XmlElement ToXml(XmlDocument doc, string prefix, string dsNamespace)
        {
            XmlElement e = base.ToXml(doc, prefix, dsNamespace);
            foreach (TElXMLXPathFilterItem item in _items)
            {
                XmlElement x = doc.CreateElement("dsig-xpath", "XPath", FilterNamespace);
                x.SetAttribute("Filter", item.FilterName);
                foreach (var ns in XmlCanonicalizer.PrefixesOf(item.XPath, doc))
                    x.SetAttribute("xmlns:" + ns.Key, ns.Value);
                x.InnerText = item.XPath;
                e.AppendChild(x);
            }
            return e;
        }

        internal override void Apply(XmlReferenceData data)
        {
            if (data.Document == null) throw new EElXMLSecurityError("The XPath filter transform needs XML input", XmlAlgorithms.ErrorReference, 0);
            foreach (TElXMLXPathFilterItem item in _items)
            {
                // This stub applies only subtract and throws for intersect and union, whereas an
                // XPath Filter 2.0 transform as the W3C standard defines it, and as SecureBlackbox
                // applies it, handles all three set operations.
                if (item.FilterName != "subtract")
                    throw new EElXMLSecurityError("XPath filter '" + item.FilterName + "' is not supported", XmlAlgorithms.ErrorUnsupportedAlgorithm, 0);
                var ns = new XmlNamespaceManager(data.Document.NameTable);
                foreach (var kv in XmlCanonicalizer.PrefixesOf(item.XPath, data.Document)) ns.AddNamespace(kv.Key, kv.Value);
                var selected = new List<XmlNode>();
                foreach (XmlNode n in data.Document.SelectNodes(item.XPath, ns)) selected.Add(n);
                foreach (XmlNode n in selected)
                {
                    if (n is XmlAttribute a) a.OwnerElement?.Attributes.Remove(a);
                    else n.ParentNode?.RemoveChild(n);
                }
            }
        }
    }

    public class TElXMLTransformChain
    {
        internal readonly List<TElXMLTransform> Items = new List<TElXMLTransform>();

        public int Add(TElXMLTransform Transform)
        {
            Items.Add(Transform ?? throw new ArgumentNullException(nameof(Transform)));
            return Items.Count - 1;
        }

        internal int Count => Items.Count;
    }

    /// <summary>The data of a reference while its transforms run: a node-set (a private copy of the document and the apex of the set) or octets.</summary>
    internal sealed class XmlReferenceData
    {
        public XmlDocument Document;
        public XmlNode Apex;
        public XmlElement Signature;
        public byte[] Octets;

        /// <summary>A node-set over a private copy of Source: the whole document, or the subtree of Node.</summary>
        internal static XmlReferenceData FromNode(XmlNode node, XmlElement signature)
        {
            XmlDocument source = node as XmlDocument ?? node.OwnerDocument;
            var copy = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            foreach (XmlNode child in source.ChildNodes)
            {
                if (child is XmlDocumentType) continue;
                copy.AppendChild(copy.ImportNode(child, true));
            }
            return new XmlReferenceData
            {
                Document = copy,
                Apex = node is XmlDocument ? copy : XmlCanonicalizer.Locate(copy, XmlCanonicalizer.PathOf(node)),
                Signature = signature == null ? null : XmlCanonicalizer.Locate(copy, XmlCanonicalizer.PathOf(signature)) as XmlElement,
            };
        }

        internal static XmlReferenceData FromOctets(byte[] octets) => new XmlReferenceData { Octets = octets };
    }

    internal static class XmlCanonicalizer
    {
        internal static XmlElement CreateElement(XmlDocument doc, string prefix, string localName, string ns) =>
            string.IsNullOrEmpty(prefix) ? doc.CreateElement(localName, ns) : doc.CreateElement(prefix, localName, ns);

        /// <summary>
        /// Gives every element and attribute of the subtree a declaring xmlns attribute for its prefix
        /// where none is in scope, so that the DOM canonicalizes as it will be written.
        /// </summary>
        internal static void DeclareNamespaces(XmlElement element)
        {
            Declare(element, element.Prefix, element.NamespaceURI);
            var attributes = new List<XmlAttribute>();
            foreach (XmlAttribute a in element.Attributes) attributes.Add(a);
            foreach (XmlAttribute a in attributes)
                if (a.Prefix.Length > 0 && a.Prefix != "xmlns" && a.Prefix != "xml") Declare(element, a.Prefix, a.NamespaceURI);
            foreach (XmlNode child in element.ChildNodes)
                if (child is XmlElement e) DeclareNamespaces(e);
        }

        private static void Declare(XmlElement element, string prefix, string ns)
        {
            string name = prefix.Length == 0 ? "xmlns" : "xmlns:" + prefix;
            for (XmlNode n = element; n is XmlElement e; n = n.ParentNode)
            {
                XmlAttribute decl = e.GetAttributeNode(name);
                if (decl != null)
                {
                    if (decl.Value == ns) return;
                    break;
                }
            }
            if (prefix.Length == 0 && ns.Length == 0 && !HasDefaultInScope(element)) return;
            element.SetAttribute(name, ns);
        }

        private static bool HasDefaultInScope(XmlElement element)
        {
            for (XmlNode n = element.ParentNode; n is XmlElement e; n = n.ParentNode)
            {
                XmlAttribute decl = e.GetAttributeNode("xmlns");
                if (decl != null) return decl.Value.Length > 0;
            }
            return false;
        }

        /// <summary>The child-index path of a node from its document.</summary>
        internal static List<int> PathOf(XmlNode node)
        {
            var path = new List<int>();
            for (XmlNode n = node; n != null && !(n is XmlDocument); n = n.ParentNode)
            {
                int index = 0;
                XmlNode parent = n.ParentNode;
                if (parent == null) break;
                foreach (XmlNode sibling in parent.ChildNodes)
                {
                    if (sibling == n) break;
                    if (!(sibling is XmlDocumentType)) index++;
                }
                path.Insert(0, index);
            }
            return path;
        }

        internal static XmlNode Locate(XmlDocument doc, List<int> path)
        {
            XmlNode n = doc;
            foreach (int index in path)
            {
                int i = 0;
                XmlNode next = null;
                foreach (XmlNode child in n.ChildNodes)
                {
                    if (child is XmlDocumentType) continue;
                    if (i++ == index) { next = child; break; }
                }
                n = next ?? throw new EElXMLSecurityError("Node not found in the document copy", XmlAlgorithms.ErrorReference, 0);
            }
            return n;
        }

        /// <summary>Bindings for the prefixes an XPath uses: ds is the signature namespace unless the document binds it otherwise.</summary>
        internal static List<KeyValuePair<string, string>> PrefixesOf(string xpath, XmlDocument doc)
        {
            var result = new List<KeyValuePair<string, string>>();
            var seen = new HashSet<string>();
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(xpath ?? "", @"([A-Za-z_][\w.-]*):(?!:)"))
            {
                string prefix = m.Groups[1].Value;
                if (!seen.Add(prefix)) continue;
                string uri = null;
                if (doc?.DocumentElement != null)
                {
                    uri = doc.DocumentElement.GetNamespaceOfPrefix(prefix);
                    if (string.IsNullOrEmpty(uri))
                        foreach (XmlAttribute a in doc.DocumentElement.Attributes)
                            if (a.Prefix == "xmlns" && a.LocalName == prefix) uri = a.Value;
                }
                if (string.IsNullOrEmpty(uri) && prefix == "ds") uri = XmlAlgorithms.DSigNamespace;
                if (!string.IsNullOrEmpty(uri)) result.Add(new KeyValuePair<string, string>(prefix, uri));
            }
            return result;
        }

        /// <summary>Canonicalizes the node-set (or parsed octets) of Data with the method code.</summary>
        internal static byte[] Canonicalize(XmlReferenceData data, int method)
        {
            XmlNode apex = data.Apex;
            if (data.Octets != null && data.Document == null)
            {
                var parsed = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
                using (var ms = new MemoryStream(data.Octets)) parsed.Load(ms);
                apex = parsed;
            }
            return Canonicalize(apex, method);
        }

        /// <summary>Canonicalizes a document or an element's subtree with the namespaces (and xml: attributes) in scope at it.</summary>
        internal static byte[] Canonicalize(XmlNode apex, int method)
        {
            XmlDocument input;
            if (apex is XmlDocument d) input = d;
            else
            {
                input = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
                var root = (XmlElement)input.ImportNode(apex, true);
                input.AppendChild(root);
                bool exclusive = method == 4 || method == 5;
                for (XmlNode anc = apex.ParentNode; anc is XmlElement ae; anc = anc.ParentNode)
                {
                    foreach (XmlAttribute a in ae.Attributes)
                    {
                        bool isNs = a.Prefix == "xmlns" || (a.Prefix.Length == 0 && a.LocalName == "xmlns");
                        bool isXml = a.Prefix == "xml" && !exclusive;
                        if (!isNs && !isXml) continue;
                        if (root.HasAttribute(a.Name)) continue;
                        if (isNs && a.Prefix.Length == 0 && root.NamespaceURI.Length == 0 && a.Value.Length > 0 && root.Prefix.Length == 0) continue;
                        var copy = (XmlAttribute)input.ImportNode(a, true);
                        root.Attributes.Append(copy);
                    }
                }
            }
            Transform t;
            switch (method)
            {
                case 1: t = new XmlDsigC14NTransform(false); break;
                case 2: t = new XmlDsigC14NTransform(true); break;
                case 4: t = new XmlDsigExcC14NTransform(false); break;
                case 5: t = new XmlDsigExcC14NTransform(true); break;
                default: throw new EElXMLSecurityError("Unsupported canonicalization method " + method, XmlAlgorithms.ErrorUnsupportedAlgorithm, 0);
            }
            t.LoadInput(input);
            using (var output = (Stream)t.GetOutput(typeof(Stream)))
            using (var ms = new MemoryStream())
            {
                output.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
