/*
 * Reads a PDF/X version string either from an XMP description node or from a PDF info dictionary,
 * and splits it into conformance text, a level digit and a year. Both Parse and ProcessInfoObject
 * send the string through DoData, so the two sources fill the same properties, and a later call
 * overwrites an earlier one.
 */
using System;
using System.Xml;
using pdftron.SDF;

namespace QuameLor.Core
{
    public class XMPPDFXDescription
    {
        public const string NAMESPACE_URI = "http://www.npes.org/pdfx/ns/id/";

        public const string LOCAL_NAME = "GTS_PDFXVersion";

        private string Prefix;

        public string FullVersion { get; private set; }
        public int Level { get; private set; } = -1;
        public string Conformance { get; private set; }
        public int Year { get; private set; } = -1;

        public bool Parse(string prefix, XmlNode node)
        {
            Prefix = prefix;
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    var node2 = child as XmlElement;
                    // This match is case-sensitive, unlike the other schemas, and the first
                    // matching element decides the result.
                    if (node2 != null && node2.LocalName.Equals("GTS_PDFXVersion")) return DoData(node2.InnerText);
                }
            }

            return false;
        }

        private bool DoData(string s)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(s) || !s.StartsWith("PDF/X", StringComparison.OrdinalIgnoreCase)) return false;
                // FullVersion is set before the split, so "PDF/X:" returns false yet leaves
                // HasData true.
                FullVersion = s;
                var text = FullVersion.Replace("PDF/X", string.Empty);
                var array = text.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (array.Length != 0)
                {
                    Conformance = array[0];
                    // Level is set only for a first character from '1' to '8'. "PDF/X3:2002" gives
                    // Conformance "3", Level 3 and Year 2002. Text whose conformance starts with
                    // another character keeps Level at -1.
                    if (Conformance[0] > '0' && Conformance[0] < '9') Level = Conformance[0] - '0';
                    if (array.Length > 1 && int.TryParse(array[1], out var result)) Year = result;
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// On .NET Framework this attribute lets the catch below also receive corrupted-state
        /// exceptions raised inside the PDF library.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        public bool ProcessInfoObject(Obj infoObj)
        {
            try
            {
                var dictIterator = infoObj?.Find("GTS_PDFXVersion");
                if (dictIterator != null && dictIterator.HasNext())
                {
                    var text = dictIterator.Value()?.GetAsPDFText();
                    // The result of DoData is ignored. The return value comes from HasData, so a
                    // version kept by an earlier Parse still gives true.
                    DoData(text);
                }
            }
            catch (Exception)
            {
            }

            return HasData();
        }

        public bool HasData()
        {
            return !string.IsNullOrEmpty(FullVersion);
        }
    }
}
