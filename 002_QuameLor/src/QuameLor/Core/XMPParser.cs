/*
 * Reads a PDF's XMP metadata into a set of description objects, and can build and attach a new
 * metadata stream from them. Loading takes the version from the file header and feeds one trailer
 * entry to PdfXDesc. It then decodes a stream found on the document root as UTF-8 and hands the
 * text to ParseXMP. ParseXMP routes elements with a given tag name to a description according to
 * the value of their prefixed attributes. CreateStream turns the descriptions back into XMP text
 * and keeps the resulting stream in metadataStream, which WriteStream stores on the root, so
 * CreateStream must run first.
 */
using pdftron.PDF;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CertificateFilters;
using Logger = QuameLor.Core.Logging.Logger;
using B = pdftron.Filters.FilterReader;
using C = QuameLor.Core.XMPPDFADescription;
using D = QuameLor.Core.XMPDCDescription;
using E = pdftron.SDF.SDFDoc;
using F = QuameLor.Core.XMPPDFXDescription;
using G = QuameLor.Core.XMPPDFDescription;
using H = pdftron.SDF.DictIterator;
using L = QuameLor.Core.XMPPDFEDescription;
using M = QuameLor.Core.XMPBasicDescription;
using N = QuameLor.Core.Logging.Logger.Verbosity;

namespace QuameLor.Core {
    /// <summary>
    /// Every constructor runs Initialize first, so callers can read the descriptions even when
    /// nothing was loaded.
    /// </summary>
    public class XMPParser : IDisposable {
        /// <summary>
        /// ParseXMP and CreateStream use these public fields without null checks; only Dispose and
        /// GetPDFAPart test for null.
        /// </summary>
        public M XmpDesc;

        public D DcDesc;

        public G PdfDesc;

        public C PdfADesc;

        public L PdfEDesc;

        public F PdfXDesc;

        /// <summary>
        /// Holds the raw OuterXml of elements whose attribute value matched no known description;
        /// CreateStream copies them back, so unknown entries survive a round trip.
        /// </summary>
        public List<string> OtherDesc;

        const string xmlLangDefault = " xml:lang=\"x-default\"";

        bool hasData;
        /// <summary>
        /// Holds the stream from the last CreateStream call, which WriteStream puts on the root;
        /// CreateStream disposes it and resets it to the PdfObjHolder.Object sentinel when nothing
        /// is worth writing.
        /// </summary>
        Obj metadataStream;
        /// <summary>
        /// Holds the header text after its first dash, as set by LoadMetadata; it stays null when
        /// the header has no dash past the first character.
        /// </summary>
        string pdfVersion;

        public XMPParser() { Initialize(); }

        public XMPParser(PDFDocEx document) : this() { LoadMetadata(document); }

        /// <summary>
        /// The document is disposed once loading ends, so the descriptions stay usable but
        /// CreateStream needs an open document passed in.
        /// </summary>
        public XMPParser(string pdfDocPath) : this() {
            using(PDFDocEx document = new PDFDocEx(pdfDocPath, null, true)) { LoadMetadata(document); }
        }

        public bool HasData { get { return hasData; } private set { hasData = value; } }

        public string PDFVersion { get { return pdfVersion; } private set { pdfVersion = value; } }

        /// <summary>
        /// True only when PdfADesc reports full data and its Part equals one fixed string-table
        /// value; partial data yields false.
        /// </summary>
        public bool IsPDFA3 {
            get {
                if (PdfADesc.HasFullData())
                    return PdfADesc.Part.Equals(StringTable.Get(127462));
                return false;
            }
        }

        /// <summary>
        /// Runs before any loading, so no description field is null when LoadMetadata or ParseXMP
        /// start.
        /// </summary>
        void Initialize() {
            XmpDesc = new M();
            DcDesc = new D();
            PdfDesc = new G();
            PdfADesc = new C();
            PdfEDesc = new L();
            PdfXDesc = new F();
            OtherDesc = new List<string>();
        }

        /// <summary>
        /// Log indentation is pushed here and popped in finally, so it is restored on the early
        /// null return and on any exception; exceptions are logged, not rethrown, leaving whatever
        /// was parsed before the failure in place.
        /// </summary>
        void LoadMetadata(PDFDocEx document) {
            Logger.Log(StringTable.Get(127465), N.DEFAULT);
            Logger.Indent(1);
            try {
                if (document == null) {
                    Logger.Log(StringTable.Get(127512), N.DEFAULT);
                    return;
                }

                var xmpBuilder = new StringBuilder();

                E sdfDoc = document.GetSDFDoc();

                if (sdfDoc != null) {
                    string hdr = sdfDoc.GetHeader();

                    if (!string.IsNullOrEmpty(hdr)) {
                        // Example: a header of "%PDF-1.7" gives idx2 4 and PDFVersion "1.7"; idx2
                        // > 0 also skips a header whose dash is its first character.
                        var idx2 = hdr.IndexOf('-');

                        if (idx2 > 0)
                            PDFVersion = hdr.Substring(idx2 + 1);
                    }

                    {
                        // The trailer read runs under the document lock and its own catch, so a
                        // failure here is swallowed and the root metadata below is still read;
                        // Unlock runs in finally whatever happens.
                        try {
                            document.Lock();

                            Obj trailer = sdfDoc.GetTrailer();

                            // A null trailer maps to the DictIteratorHolder.Iterator sentinel, so
                            // the comparison below skips it just like a missing key.
                            H pdfxIterator = trailer == null ? DictIteratorHolder.Iterator : trailer.Find(StringTable.Get(45370));

                            if (DictIteratorComparison.IsNotEqual(pdfxIterator, DictIteratorHolder.Iterator)) {
                                if (pdfxIterator.HasNext()) {
                                    // The trailer data goes in before ParseXMP runs, and ParseXMP
                                    // fills PdfXDesc only while it has no data, so a usable
                                    // trailer entry takes precedence over the XMP copy.
                                    PdfXDesc.ProcessInfoObject(pdfxIterator.Value());
                                }
                            }
                        }
                        catch (Exception) {
                        }
                        finally { document.Unlock(); }
                    }
                }

                // Unlike the trailer read, this lookup has no lock or catch of its own, so a
                // failure skips the rest of loading and lands in the outer catch.
                H metadataIterator = document.GetRoot().Find(StringTable.Get(127573));

                if (DictIteratorComparison.IsNotEqual(metadataIterator, DictIteratorHolder.Iterator)) {
                    if (metadataIterator.HasNext()) {
                        var reader = new B(metadataIterator.Value().GetDecodedStream());

                        int buffLen = 2048;
                        var buffer = ByteArrayFactory.CreateByteArray(buffLen);
                        int readIn = 0;
                        // One Decoder is kept across chunks because it holds the leading bytes of
                        // a UTF-8 sequence split at a 2048-byte boundary and completes it on the
                        // next read.
                        System.Text.Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();

                        while ((readIn = reader.Read(buffer)) != 0) {
                            // GetCharCount leaves the decoder state unchanged, so the array is
                            // sized exactly for what GetChars then produces from the first readIn
                            // bytes.
                            char[] chars = new char[decoder.GetCharCount(buffer, 0, readIn)];
                            decoder.GetChars(buffer, 0, readIn, chars, 0);
                            string xmlPart = new string(chars);
                            xmpBuilder.Append(xmlPart);

                            Array.Clear(buffer, 0, buffLen);
                        }

                        metadataIterator.Dispose();
                    }
                }

                // ParseXMP runs only when some text was read, so a document without the stream
                // leaves HasData false.
                if (xmpBuilder.Length > 0)
                    ParseXMP(xmpBuilder.ToString());
            }
            catch (Exception e) {
                Logger.Log(StringTable.Get(15389) + e.ToString(), N.DEFAULT);
            }
            finally {
                Logger.Unindent(1);
                Logger.Log(StringTable.Get(127590), N.DEFAULT);
            }
        }

        /// <summary>
        /// Converts the bytes to text as UTF-8 and hands it to the string overload.
        /// </summary>
        public void ParseXMP(byte[] xmpData, int offset, long length) {
            var xmpString = System.Text.Encoding.UTF8.GetString(xmpData, offset, xmpData.Length);

            ParseXMP(xmpString);
        }

        /// <summary>
        /// Null or empty input returns before HasData is touched; malformed XML throws from Load
        /// before any description is filled, and HasData stays unset.
        /// </summary>
        public void ParseXMP(string xmp) {
            if (string.IsNullOrEmpty(xmp))
                return;

            using (XmlReader reader = XmlReader.Create(new StringReader(xmp), Util.CreateXMLInjectionPreventingSettings())) {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(reader);

                var rdfNodes = xmlDoc.GetElementsByTagName(StringTable.Get(127633));

                if (rdfNodes != null) {
                    foreach (var item in rdfNodes) {
                        var node = item as XmlNode;

                        // Every attribute whose prefix matches one string-table value, ignoring
                        // case, is checked; a node with several such attributes is dispatched once
                        // per attribute, each time with that attribute's local name and the whole
                        // node.
                        for (int i = 0; i < node.Attributes.Count; ++i) {
                            if (node.Attributes[i].Prefix.Equals(StringTable.Get(127664), StringComparison.OrdinalIgnoreCase)) {
                                string value = node.Attributes[i].Value;

                                // The branches are tried in order and the first match wins: the
                                // first ignores case, the next two match on a case-sensitive
                                // substring, and the rest need an exact ordinal match, so a value
                                // containing both substrings goes to DcDesc.
                                if (value.Equals(StringTable.Get(127675), StringComparison.OrdinalIgnoreCase)) {
                                    XmpDesc.Parse(node.Attributes[i].LocalName, node);
                                }
                                else if (value.Contains(StringTable.Get(127732))) {
                                    DcDesc.Parse(node.Attributes[i].LocalName, node);
                                }
                                else if (value.Contains(StringTable.Get(127771))) {
                                    PdfDesc.Parse(node.Attributes[i].LocalName, node);
                                }
                                else if (value.Equals(StringTable.Get(127820))) {
                                    PdfADesc.Parse(node.Attributes[i].LocalName, node);
                                }
                                else if (value.Equals(StringTable.Get(127883))) {
                                    PdfEDesc.Parse(node.Attributes[i].LocalName, node);
                                }
                                else if (value.Equals(StringTable.Get(127946))) {
                                    // This branch is skipped once PdfXDesc has data, whether that
                                    // came from the trailer entry in LoadMetadata or from an
                                    // earlier matching attribute.
                                    if (!PdfXDesc.HasData()) {
                                        PdfXDesc.Parse(node.Attributes[i].LocalName, node);
                                    }
                                }
                                else {
                                    // A node with two unmatched prefixed attributes is added
                                    // twice.
                                    OtherDesc.Add(node.OuterXml);
                                }
                            }
                        }
                    }
                }
            }

            // HasData is set even when no element matched, so it means that XMP text was parsed,
            // not that any description was filled.
            HasData = true;
        }

        /// <summary>
        /// Builds the whole XMP packet as one string from fixed string-table fragments and the
        /// current descriptions, then creates an indirect stream in the document; nothing is put on
        /// the root here.
        /// </summary>
        public Obj CreateStream(PDFDocEx document) {
            Logger.Log(StringTable.Get(128009), N.DEFAULT);
            Logger.Indent(1);

            // Only sections taken from the descriptions set this flag; the dates and the fixed
            // wrapper are always written but do not count as content on their own.
            var hasContent = false;

            try {

                if (document == null) {
                    Logger.Log(StringTable.Get(128068), N.DEFAULT);
                    return PdfObjHolder.Object;
                }

                // As a side effect, both XmpDesc dates are overwritten with the same current local
                // time, so every call moves them.
                XmpDesc.ModifyDate = XmpDesc.MetadataDate = DateTime.Now.ToString(StringTable.Get(128121));
                var xmp = StringTable.Get(128174) + XmpDesc.ModifyDate + StringTable.Get(128694);

                if (!string.IsNullOrEmpty(XmpDesc.CreateDate))
                    xmp += StringTable.Get(128733) + XmpDesc.CreateDate + StringTable.Get(128778);

                xmp += StringTable.Get(128817) + XmpDesc.MetadataDate + StringTable.Get(128866);

                if (!string.IsNullOrEmpty(XmpDesc.CreatorTool)) {
                    xmp += StringTable.Get(128909) + EscapeValue(XmpDesc.CreatorTool) + StringTable.Get(128956);
                    hasContent = true;
                }

                // A positive PDFUAPart adds an extra fragment to this opening and a formatted
                // part-number element after the lists below.
                xmp += StringTable.Get(128997) + (DcDesc.PDFUAPart > 0 ? StringTable.Get(129203) : string.Empty) + StringTable.Get(129300);

                // Each list is written only when its Has check passes; every item goes through
                // EscapeValue, and any list counts as content.
                if (DcDesc.HasTitles()) {
                    xmp += StringTable.Get(129399);

                    for (int i = 0; i < DcDesc.Titles.Count; ++i)
                        xmp += StringTable.Get(129470) + EscapeValue(DcDesc.Titles[i]) + StringTable.Get(129547);

                    xmp += StringTable.Get(129570);

                    hasContent = true;
                }

                if (DcDesc.HasCreators()) {
                    xmp += StringTable.Get(129645);

                    for (int i = 0; i < DcDesc.Creators.Count; ++i)
                        xmp += StringTable.Get(129720) + EscapeValue(DcDesc.Creators[i]) + StringTable.Get(129547);

                    xmp += StringTable.Get(129753);

                    hasContent = true;
                }

                if (DcDesc.HasPublishers()) {
                    xmp += StringTable.Get(129832);

                    for (int i = 0; i < DcDesc.Publishers.Count; ++i)
                        xmp += StringTable.Get(129911) + EscapeValue(DcDesc.Publishers[i]) + StringTable.Get(129547);

                    xmp += StringTable.Get(129986);

                    hasContent = true;
                }

                if (DcDesc.HasDescriptions()) {
                    xmp += StringTable.Get(130069);

                    // Descriptions reuse the same item opening fragment as Publishers.
                    for (int i = 0; i < DcDesc.Descriptions.Count; ++i)
                        xmp += StringTable.Get(129911) + EscapeValue(DcDesc.Descriptions[i]) + StringTable.Get(129547);

                    xmp += StringTable.Get(130152);

                    hasContent = true;
                }

                if (DcDesc.HasSubjects()) {
                    xmp += StringTable.Get(130239);

                    for (int i = 0; i < DcDesc.Subjects.Count; ++i)
                        xmp += StringTable.Get(129720) + EscapeValue(DcDesc.Subjects[i]) + StringTable.Get(129547);

                    xmp += StringTable.Get(130314);

                    hasContent = true;
                }

                if (DcDesc.HasContributors()) {
                    xmp += StringTable.Get(130393);

                    for (int i = 0; i < DcDesc.Contributors.Count; ++i)
                        xmp += StringTable.Get(129720) + EscapeValue(DcDesc.Contributors[i]) + StringTable.Get(129547);

                    xmp += StringTable.Get(130476);

                    hasContent = true;
                }

                if (DcDesc.PDFUAPart > 0)
                    xmp += string.Format(StringTable.Get(130563), DcDesc.PDFUAPart);

                xmp += StringTable.Get(130642);

                // PdfDesc adds a block only when HasData is true; Producer, Keywords and its own
                // PDFVersion, which is separate from the header-derived PDFVersion property, are
                // each optional and escaped.
                if (PdfDesc.HasData()) {
                    xmp += StringTable.Get(130691);

                    if (!string.IsNullOrEmpty(PdfDesc.Producer))
                        xmp += StringTable.Get(130847) + EscapeValue(PdfDesc.Producer) + StringTable.Get(130888);

                    if (!string.IsNullOrEmpty(PdfDesc.Keywords))
                        xmp += StringTable.Get(130923) + EscapeValue(PdfDesc.Keywords) + StringTable.Get(130964);

                    if (!string.IsNullOrEmpty(PdfDesc.PDFVersion))
                        xmp += StringTable.Get(130999) + EscapeValue(PdfDesc.PDFVersion) + StringTable.Get(131044);

                    xmp += StringTable.Get(130642);

                    hasContent = true;
                }

                // This block depends on a non-blank Part, not on HasData; Conformance is added
                // only when it is also non-blank.
                if (!string.IsNullOrWhiteSpace(PdfADesc.Part)) {
                    xmp += StringTable.Get(131083) + PdfADesc.Part + StringTable.Get(131295);

                    if (!string.IsNullOrWhiteSpace(PdfADesc.Conformance))
                        xmp += StringTable.Get(131328) + PdfADesc.Conformance + StringTable.Get(131387);

                    xmp += StringTable.Get(130642);

                    hasContent = true;
                }

                if (PdfEDesc.HasData()) {
                    xmp += StringTable.Get(131434) + PdfEDesc.FullVersion + StringTable.Get(131660);

                    hasContent = true;
                }

                if (PdfXDesc.HasData()) {
                    // Parsed PdfXDesc data below level 4 is left out of the packet.
                    if (PdfXDesc.Level >= 4) {
                        xmp += StringTable.Get(131759) + PdfXDesc.FullVersion + StringTable.Get(131993);

                        hasContent = true;
                    }
                }

                // Unrecognised elements kept by ParseXMP are appended as stored, each followed by
                // one fixed separator.
                foreach (string other in OtherDesc)
                    xmp += other + StringTable.Get(29921);

                xmp += StringTable.Get(132096);

                if (hasContent) {
                    var xmpBytes = System.Text.Encoding.UTF8.GetBytes(xmp);

                    // Encoding.UTF8.GetBytes writes no byte order mark; two names are then set on
                    // the new stream's dictionary.
                    metadataStream = document.CreateIndirectStream(xmpBytes);
                    metadataStream.PutName(StringTable.Get(132358), StringTable.Get(132373));
                    metadataStream.PutName(StringTable.Get(132380), StringTable.Get(127573));
                }
                else if (SdfObjInequality.IsNotEqual(metadataStream, PdfObjHolder.Object)) {
                    metadataStream.Dispose();
                    metadataStream = PdfObjHolder.Object;
                }

                return metadataStream;

            }
            catch (Exception ex) {
                Logger.Log(StringTable.Get(15389) + ex.ToString(), N.DEFAULT);
                // metadataStream is not reset on this path, so it keeps whatever was assigned
                // before the failure.
                return PdfObjHolder.Object;
            }
            finally {
                Logger.Unindent(1);
                Logger.Log(StringTable.Get(132389), N.DEFAULT);
            }
        }

        /// <summary>
        /// Blank or null values come back unchanged; otherwise two different substrings are each
        /// replaced by the same string, the first before the second.
        /// </summary>
        string EscapeValue(string value) {
            if (string.IsNullOrWhiteSpace(value))
                return value;

            return value.Replace(StringTable.Get(132444), StringTable.Get(132449))
                        .Replace(StringTable.Get(100781), StringTable.Get(132449));
        }

        /// <summary>
        /// Returns false only for a null document or an exception, and true otherwise, even when no
        /// stream was attached.
        /// </summary>
        public bool WriteStream(PDFDocEx document, out bool oldMetadataStreamRemoved) {
            oldMetadataStreamRemoved = false;

            try {
                if (document == null) {
                    return false;
                }

                // The old root entry is erased only on an unsigned document, and the out flag
                // reports that erase; on a signed document the flag stays false.
                if (!document.HasSignatures()) {
                    document.GetRoot().Erase(StringTable.Get(127573));
                    oldMetadataStreamRemoved = true;
                }

                // HasData then shows whether a stream was put on the root.
                if (SdfObjInequality.IsNotEqual(metadataStream, PdfObjHolder.Object)) {
                    document.GetRoot().Put(StringTable.Get(127573), metadataStream);

                    HasData = true;
                }
                else
                    HasData = false;

                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the document is unsigned and its root had the entry, which is
        /// erased through the iterator; metadataStream and HasData are left unchanged.
        /// </summary>
        public bool RemoveMetadata(PDFDocEx document) {
            if (document != null && !document.HasSignatures()) {
                Obj rootObj = document.GetRoot();

                H metadataIterator = rootObj == null ? DictIteratorHolder.Iterator : rootObj.Find(StringTable.Get(127573));

                if (DictIteratorComparison.IsNotEqual(metadataIterator, DictIteratorHolder.Iterator)) {
                    if (metadataIterator.HasNext()) {
                        rootObj.Erase(metadataIterator);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Of the descriptions, only DcDesc is disposed; OtherDesc is emptied and metadataStream is
        /// left alone.
        /// </summary>
        public void Dispose() {
            var dcDescription = DcDesc;

            if (dcDescription != null)
                dcDescription.Dispose();
            OtherDesc?.Clear();
        }

        /// <summary>
        /// Returns null when PdfADesc has been set to null, and otherwise its Part as stored.
        /// </summary>
        public string GetPDFAPart() {
            var pdfaDescription = PdfADesc;

            if (pdfaDescription == null) {
                return null;
            }

            return pdfaDescription.Part;
        }
    }
}
