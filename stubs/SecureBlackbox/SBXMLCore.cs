// Stand-in for SecureBlackbox unit SBXMLCore (not served): the XML DOM, handed on to System.Xml
// (XmlDocument and its nodes, XPath through SelectNodes with a namespace manager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace SBXMLCore
{
    /// <summary>The XML could not be parsed.</summary>
    public class EXMLDOMSyntax : SBUtils.ESecureBlackboxError
    {
        public EXMLDOMSyntax(string message) : base(message) { }
    }

    /// <summary>Prefix to namespace URI bindings for XPath queries.</summary>
    public class TElXMLNamespaceMap
    {
        internal readonly List<KeyValuePair<string, string>> Items = new List<KeyValuePair<string, string>>();

        public int AddNamespace(string Prefix, string URI)
        {
            Items.Add(new KeyValuePair<string, string>(Prefix ?? "", URI ?? ""));
            return Items.Count - 1;
        }

        internal XmlNamespaceManager ToManager(XmlNameTable names)
        {
            var m = new XmlNamespaceManager(names);
            foreach (var kv in Items) m.AddNamespace(kv.Key, kv.Value);
            return m;
        }
    }

    /// <summary>A node of the DOM (a wrapper over a System.Xml node).</summary>
    public class TElXMLDOMNode
    {
        internal TElXMLDOMNode(XmlNode node) { Node = node; }

        internal XmlNode Node { get; }

        internal static TElXMLDOMNode Wrap(XmlNode node)
        {
            switch (node)
            {
                case null: return null;
                case SBXmlDocument d: return d.Owner;
                case XmlDocument d: return new TElXMLDOMDocument(d);
                case XmlElement e: return new TElXMLDOMElement(e);
                case XmlAttribute a: return new TElXMLDOMAttr(a);
                default: return new TElXMLDOMNode(node);
            }
        }

        public string NodeName => Node.Name;

        public string LocalName => Node.LocalName;

        public string NodeValue
        {
            get => Node.Value;
            set => Node.Value = value;
        }

        public TElXMLDOMNode FirstChild => Wrap(Node.FirstChild);

        public TElXMLDOMNodeList ChildNodes => new TElXMLDOMNodeList(Node.ChildNodes);

        public TElXMLDOMNamedNodeMap Attributes => Node.Attributes == null ? null : new TElXMLDOMNamedNodeMap(Node.Attributes);

        public TElXMLDOMDocument OwnerDocument => (TElXMLDOMDocument)Wrap(Node as XmlDocument ?? Node.OwnerDocument);

        public override bool Equals(object obj) => obj is TElXMLDOMNode n && n.Node == Node;

        public override int GetHashCode() => Node.GetHashCode();
    }

    public class TElXMLDOMElement : TElXMLDOMNode
    {
        internal TElXMLDOMElement(XmlElement element) : base(element) { }

        internal XmlElement Element => (XmlElement)Node;

        public string GetAttribute(string Name) => Element.GetAttribute(Name);
    }

    public class TElXMLDOMAttr : TElXMLDOMNode
    {
        internal TElXMLDOMAttr(XmlAttribute attr) : base(attr) { }
    }

    public class TElXMLDOMNodeList
    {
        private readonly XmlNodeList _list;

        internal TElXMLDOMNodeList(XmlNodeList list) { _list = list; }

        public int Length => _list.Count;

        public TElXMLDOMNode this[int Index] => TElXMLDOMNode.Wrap(_list[Index]);
    }

    public class TElXMLDOMNamedNodeMap
    {
        private readonly XmlAttributeCollection _attributes;

        internal TElXMLDOMNamedNodeMap(XmlAttributeCollection attributes) { _attributes = attributes; }

        public int Count => _attributes.Count;

        public TElXMLDOMNode this[int Index] => TElXMLDOMNode.Wrap(_attributes[Index]);
    }

    /// <summary>The nodes an XPath query selected.</summary>
    public class TElXMLNodeSet : IDisposable
    {
        private readonly List<TElXMLDOMNode> _nodes = new List<TElXMLDOMNode>();

        internal TElXMLNodeSet(XmlNodeList list)
        {
            foreach (XmlNode n in list) _nodes.Add(TElXMLDOMNode.Wrap(n));
        }

        public int Count => _nodes.Count;

        public TElXMLDOMNode this[int Index] => _nodes[Index];

        public void Dispose() => _nodes.Clear();
    }

    /// <summary>The XmlDocument under a TElXMLDOMDocument, pointing back at it.</summary>
    internal sealed class SBXmlDocument : XmlDocument
    {
        public TElXMLDOMDocument Owner;
    }

    public class TElXMLDOMDocument : TElXMLDOMNode, IDisposable
    {
        public TElXMLDOMDocument() : this(NewDocument()) { }

        internal TElXMLDOMDocument(XmlDocument document) : base(document)
        {
            if (document is SBXmlDocument sb && sb.Owner == null) sb.Owner = this;
        }

        private static XmlDocument NewDocument() => new SBXmlDocument { PreserveWhitespace = true, XmlResolver = null };

        internal XmlDocument Document => (XmlDocument)Node;

        public TElXMLDOMElement DocumentElement => (TElXMLDOMElement)Wrap(Document.DocumentElement);

        /// <summary>Loads the document from a file; Encoding names the file's encoding ("" reads it from the file).</summary>
        public void LoadFromFile(string FileName, string Encoding, bool PreserveWhitespace)
        {
            using (var fs = File.OpenRead(FileName))
                LoadFromStream(fs, Encoding, PreserveWhitespace);
        }

        internal void LoadFromStream(Stream Stream, string Encoding, bool PreserveWhitespace)
        {
            Document.RemoveAll();
            Document.PreserveWhitespace = PreserveWhitespace;
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            try
            {
                if (string.IsNullOrEmpty(Encoding))
                {
                    using (var reader = XmlReader.Create(Stream, settings))
                        Document.Load(reader);
                }
                else
                {
                    using (var text = new StreamReader(Stream, System.Text.Encoding.GetEncoding(Encoding)))
                    using (var reader = XmlReader.Create(text, settings))
                        Document.Load(reader);
                }
            }
            catch (XmlException e)
            {
                throw new EXMLDOMSyntax(e.Message);
            }
        }

        /// <summary>Saves the document as it is (no reformatting), in the encoding its declaration names (UTF-8 by default).</summary>
        public void SaveToFile(string FileName)
        {
            using (var fs = File.Create(FileName))
                SaveToStream(fs);
        }

        internal void SaveToStream(Stream Stream)
        {
            Encoding encoding = new UTF8Encoding(false);
            if (Document.FirstChild is XmlDeclaration decl && !string.IsNullOrEmpty(decl.Encoding))
            {
                try { encoding = System.Text.Encoding.GetEncoding(decl.Encoding); }
                catch (ArgumentException) { }
                if (encoding is UTF8Encoding) encoding = new UTF8Encoding(false);
            }
            var settings = new XmlWriterSettings { Encoding = encoding, Indent = false, NewLineHandling = NewLineHandling.None, OmitXmlDeclaration = !(Document.FirstChild is XmlDeclaration) };
            using (var writer = XmlWriter.Create(Stream, settings))
                Document.Save(writer);
        }

        /// <summary>Evaluates an XPath expression with the given prefix bindings.</summary>
        public TElXMLNodeSet SelectNodes(string XPath, TElXMLNamespaceMap Namespaces)
        {
            XmlNodeList list = Namespaces == null
                ? Document.SelectNodes(XPath)
                : Document.SelectNodes(XPath, Namespaces.ToManager(Document.NameTable));
            return list == null ? null : new TElXMLNodeSet(list);
        }

        /// <summary>The first element named Name (qualified name as written), searching the whole tree when Recursive.</summary>
        public TElXMLDOMNode FindNode(string Name, bool Recursive)
        {
            foreach (XmlNode child in Document.ChildNodes)
            {
                XmlNode found = Find(child, Name, Recursive);
                if (found != null) return Wrap(found);
            }
            return null;
        }

        private static XmlNode Find(XmlNode node, string name, bool recursive)
        {
            if (node is XmlElement e && (e.Name == name || (name.StartsWith(":") && e.LocalName == name.Substring(1)))) return e;
            if (!recursive && !(node is XmlDocument)) return null;
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlNode found = Find(child, name, recursive);
                if (found != null) return found;
            }
            return null;
        }

        public void Dispose() => Document.RemoveAll();
    }
}
