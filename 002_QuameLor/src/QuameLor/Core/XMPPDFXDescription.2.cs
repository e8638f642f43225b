/*
 * Extracts the PDF/X version, level, conformance and year, either from an XMP description node
 * (Parse) or from a document info dictionary through PDFNet (ProcessInfoObject). Both paths pass
 * the version text to ParseString, which splits it on colons. HasData reports whether a version
 * string was accepted. Values are not reset between calls, so a later parse overwrites only what
 * it sets.
 */
#region Usings

using System;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using pdftron.SDF;

#endregion

namespace QuameLor.Core
{
    public class XMPPDFXDescription
    {
        public const string NAMESPACE_URI = "http://www.npes.org/pdfx/ns/id/";
        public const string LOCAL_NAME = "GTS_PDFXVersion";

        private string prefixPDFX;

        private string fullVersion;
        public string FullVersion
        {
            get { return fullVersion; }
            private set { fullVersion = value; }
        }
        /// <summary>
        /// -1 means no level was found. Year below uses the same convention, and only ParseString
        /// sets either one.
        /// </summary>
        private int pdfxLevel = -1;
        public int Level
        {
            get { return pdfxLevel; }
            private set { pdfxLevel = value; }
        }
        private string conformance;
        public string Conformance
        {
            get { return conformance; }
            private set { conformance = value; }
        }
        private int pdfxYear = -1;
        public int Year
        {
            get { return pdfxYear; }
            private set { pdfxYear = value; }
        }

        /// <summary>
        /// Only the first child whose local name matches exactly, case included, is used, and its
        /// ParseString result is returned. Children that are not elements are skipped.
        /// </summary>
        public bool Parse(string prefix, XmlNode node)
        {
            prefixPDFX = prefix;
            if (node != null)
            {
                foreach (var child in node.ChildNodes)
                {
                    XmlElement xmlNode = child as XmlElement;
                    if (xmlNode != null && xmlNode.LocalName.Equals(LOCAL_NAME))
                    {
                        return ParseString(xmlNode.InnerText);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts text that starts with the PDF/X constant, ignoring case. After that constant is
        /// removed, "1a:2001" for example gives Conformance "1a", Level 1 and Year 2001. Returns
        /// false for other text or on any exception.
        /// </summary>
        private bool ParseString(string versionString)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(versionString) && versionString.StartsWith(Constants.PDFData.PDFX, StringComparison.OrdinalIgnoreCase))
                {
                    FullVersion = versionString; // e.g. "PDF/X-4"
                    string[] details = FullVersion.Replace(Constants.PDFData.PDFX, string.Empty).Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries); // e.g. ["4", "2010"]
                    // FullVersion is already set at this point, so text with nothing after the
                    // prefix returns false yet still makes HasData true.
                    if (details.Length > 0)
                    {
                        Conformance = details[0];
                        // Level is set only when the first character is '1' through '8'; otherwise
                        // it keeps its previous value.
                        if (Conformance[0] > 0x30 && Conformance[0] < 0x39) { Level = Conformance[0] - 0x30; } // ascii/UTF-8: 0x30 = 48dec = 0, 0x39 = 57dec = 9
                        int year = 0;
                        // Year is left unchanged when there is no second piece or it is not an
                        // integer, and true is returned either way.
                        if (details.Length > 1 && Int32.TryParse(details[1], out year)) { Year = year; } // e.g. "4" => 4, "2010" => 2010
                        return true;
                    }
                }
            }
            catch (Exception ex) { }
            return false;
        }

        /// <summary>
        /// This attribute lets the catch below receive corrupted-state exceptions, such as access
        /// violations from native PDFNet code, on .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public bool ProcessInfoObject(pdftron.SDF.Obj infoObj)
        {
            try
            {
                // The null-conditional call lets a null info object through, and HasNext is true
                // only when the key exists in the dictionary.
                DictIterator pdfxidItr = infoObj?.Find(Constants.XMLData.Keys.PDFXVERSION);
                if (pdfxidItr != null && pdfxidItr.HasNext())
                {
                    ParseString(pdfxidItr.Value()?.GetAsPDFText());
                }
            }
            catch (Exception ex) { }
            // Reports the current state, so a version parsed earlier by Parse also gives true
            // here.
            return HasData();
        }

        public bool HasData()
        {
            return string.IsNullOrEmpty(FullVersion) ? false : true;
        }
    }
}
