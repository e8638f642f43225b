/*
 * Reads the XMP stream of a PDF into a set of description objects, and can build and attach a
 * replacement stream. A constructor receives or opens the document and reads the version from the
 * file header. It lets PdfXDesc read the trailer's info entry, then decodes the root entry's
 * stream as UTF-8 and hands each RDF node to the description whose namespace attribute matches.
 * Nodes with no match are kept as raw XML in OtherDesc. CreateStream then regenerates XML from
 * those objects into DocumentMetadataStream, and WriteStream puts that stream into the root, so
 * CreateStream has to run first.
 */
using pdftron.Filters;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using static A.cdf737f97909ca679823dea3805220f8d;

namespace QuameLor.Core
{
    public class XMPParser : IDisposable
    {
        #region Private fields
        private const string CDATA_Opening = " xml:lang=\"x-default\"";
        #endregion

        #region Public properties
        /// <summary>
        /// Set true once any text has been decoded from the existing stream. WriteStream resets it
        /// later to show whether a new stream was attached.
        /// </summary>
        public bool HasData { get; private set; }
        public XMPBasicDescription XmpDesc;
        public XMPDCDescription DcDesc;
        public XMPPDFDescription PdfDesc;
        public XMPPDFADescription PdfADesc;
        public XMPPDFEDescription PdfEDesc;
        public XMPPDFXDescription PdfXDesc;
        /// <summary>
        /// Holds the full outer XML of RDF nodes whose namespace matched none of the known
        /// descriptions. CreateStream writes these back unchanged.
        /// </summary>
        public List<string> OtherDesc;
        /// <summary>
        /// Holds the text after the first dash of the file header; for example, "%PDF-1.7" gives
        /// "1.7". It stays null when the header is empty or has no dash after its first character.
        /// </summary>
        public string PDFVersion { get; private set; }
        #endregion

        #region Private fields

        /// <summary>
        /// Built by CreateStream and consumed by WriteStream. It is null until CreateStream has
        /// exported at least one optional block.
        /// </summary>
        Obj DocumentMetadataStream;

        #endregion

        #region Constructors
        /// <summary>
        /// Every other constructor runs this first through this(), so all description objects and
        /// the list exist even when the document is null or parsing throws.
        /// </summary>
        public XMPParser() => Initialize();

        public XMPParser(PDFDocEx document) : this() => Initialize(document);

        /// <summary>
        /// The document is opened only for parsing and disposed when the constructor returns; the
        /// parser keeps no reference to it.
        /// </summary>
        public XMPParser(string pdfDocPath) : this()
        {
            using (PDFDocEx document = new PDFDocEx(pdfDocPath, null, true))
            {
                Initialize(document);
            }
        }
        #endregion

        #region Destructors

        // Public implementation of Dispose pattern callable by consumers.
        public void Dispose()
        {
            DcDesc?.Dispose();
            OtherDesc?.Clear();
        }
        #endregion

        #region Initialization
        void Initialize()
        {
            XmpDesc = new XMPBasicDescription();
            DcDesc = new XMPDCDescription();
            PdfDesc = new XMPPDFDescription();
            PdfADesc = new XMPPDFADescription();
            PdfEDesc = new XMPPDFEDescription(); 
            PdfXDesc = new XMPPDFXDescription();
            OtherDesc = new List<string>();
        }

        /// <summary>
        /// Exceptions are logged rather than thrown, so a damaged stream leaves whatever was parsed
        /// before the failure. The finally block always undoes the log indent.
        /// </summary>
        void Initialize(PDFDocEx document)
        {
            Logger.Log(c08f9929d101551add6612a6850e54c32(112845), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            try
            {
                if (document == null)
                {
                    Logger.Log(c08f9929d101551add6612a6850e54c32(112892), Logger.Verbosity.DEFAULT);
                    return;
                }

                StringBuilder sb = new StringBuilder();

                //determine PDF version
                if (document.GetSDFDoc() is SDFDoc sDoc && sDoc != null)
                {
                    string docHeader = sDoc.GetHeader();
                    if (!string.IsNullOrEmpty(docHeader))
                    {
                        // Requiring dashIndex > 0 rejects a header whose dash is its first
                        // character.
                        int dashIndex = docHeader.IndexOf('-');
                        if (dashIndex > 0)
                        {
                            PDFVersion = docHeader.Substring(dashIndex+1);
                        }
                    }

                    try
                    {
                        // The lock covers only the trailer read. Any exception in this step is
                        // swallowed so that the stream parsing below still runs, and the finally
                        // block releases the lock.
                        document.Lock();

                        // Find yields an iterator. HasNext being true means the key exists, and
                        // Value() is that entry's value, which is handed to PdfXDesc.
                        if (sDoc.GetTrailer()?.Find(c08f9929d101551add6612a6850e54c32(38326)) is DictIterator infoValue && infoValue != null)
                        {
                            if (infoValue.HasNext())
                            {
                                PdfXDesc.ProcessInfoObject(infoValue.Value());
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    finally
                    {
                        document.Unlock();
                    }
                }

                DictIterator itr = document.GetRoot().Find(c08f9929d101551add6612a6850e54c32(112953));
                if (itr != null && itr.HasNext())
                {
                    // Reads the decoded stream in 2048-byte blocks (0x800). A single stateful
                    // Decoder is kept across blocks so a multi-byte UTF-8 character split between
                    // blocks is rebuilt. For example, if a 3-byte character has two bytes at the
                    // end of one block, those bytes stay inside the decoder and yield one char
                    // when the next block arrives.
                    FilterReader reader = new FilterReader(itr.Value().GetDecodedStream());
                    int dbSize = 0x800;
                    byte[] dataBlock = new byte[dbSize];
                    int bytesRead = 0;
                    Decoder decoder = Encoding.UTF8.GetDecoder();
                    while ((bytesRead = reader.Read(dataBlock)) != 0)
                    {
                        char[] chars = new char[decoder.GetCharCount(dataBlock, 0, bytesRead)];
                        decoder.GetChars(dataBlock, 0, bytesRead, chars, 0);
                        string s = new string(chars);
                        sb.Append(s);
                        // Only bytesRead bytes are decoded on each pass, so stale bytes beyond
                        // that count are never read.
                        Array.Clear(dataBlock, 0, dbSize);
                    }
                    itr.Dispose();
                }
                if (sb.Length > 0)
                {
                    // HasData is set before the XML is loaded, so it stays true even if loading
                    // throws.
                    HasData = true;
                    using (XmlReader xmlReader = XmlReader.Create(new StringReader(sb.ToString()), Util.CreateXMLInjectionPreventingSettings()))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(xmlReader);
                        sb.Clear();
                        // GetElementsByTagName matches the qualified name, so an element with the
                        // same local name under a different prefix is not found.
                        XmlNodeList rdfList = xmlDoc.GetElementsByTagName(c08f9929d101551add6612a6850e54c32(112970));

                        if (rdfList != null)
                        {
                            foreach (XmlNode rdfNode in rdfList)
                            {
                                // go through RDF element attributes looking for namespace prefixes
                                for (int i = 0; i < rdfNode.Attributes.Count; i++)
                                {
                                    if (rdfNode.Attributes[i].Prefix.Equals(c08f9929d101551add6612a6850e54c32(113001), StringComparison.OrdinalIgnoreCase))
                                    {
                                        string nameSpace = rdfNode.Attributes[i].Value;
                                        // The first matching branch wins. Two branches test by
                                        // substring and the rest by exact match. Only this first
                                        // comparison ignores case, because string.Equals(string)
                                        // without a comparison argument is ordinal and
                                        // case-sensitive.
                                        if (nameSpace.Equals(c08f9929d101551add6612a6850e54c32(113012), StringComparison.OrdinalIgnoreCase))
                                        {
                                            // The whole RDF node is passed, not a child, so each
                                            // description scans every child of that node itself.
                                            XmpDesc.Parse(rdfNode.Attributes[i].LocalName, rdfNode);
                                        }
                                        else if (nameSpace.Contains(c08f9929d101551add6612a6850e54c32(113069)))
                                        {
                                            DcDesc.Parse(rdfNode.Attributes[i].LocalName, rdfNode);
                                        }
                                        else if (nameSpace.Contains(c08f9929d101551add6612a6850e54c32(113108)))
                                        {
                                            PdfDesc.Parse(rdfNode.Attributes[i].LocalName, rdfNode);
                                        }
                                        else if (nameSpace.Equals(c08f9929d101551add6612a6850e54c32(113157)))
                                        {
                                            PdfADesc.Parse(rdfNode.Attributes[i].LocalName, rdfNode);
                                        }
                                        else if (nameSpace.Equals(c08f9929d101551add6612a6850e54c32(113220)))
                                        {
                                            bool pdfESuccess = PdfEDesc.Parse(rdfNode.Attributes[i].LocalName, rdfNode);
                                        }
                                        else if (nameSpace.Equals(c08f9929d101551add6612a6850e54c32(113283)))
                                        {
                                            // PdfXDesc may already hold values from the trailer's
                                            // info entry. In that case the XMP values are not
                                            // parsed, so the info values take precedence.
                                            if (!PdfXDesc.HasData())
                                            {
                                                bool pdfXSuccess = PdfXDesc.Parse(rdfNode.Attributes[i].LocalName, rdfNode);
                                            }
                                        }
                                        else
                                        {
                                            // Reached for each attribute that carries the
                                            // looked-up prefix but matches none of the known
                                            // namespaces.
                                            OtherDesc.Add(rdfNode.OuterXml);
                                        }
                                    }
                                } // end for loop
                            } // end foreach
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(c08f9929d101551add6612a6850e54c32(11432) + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(c08f9929d101551add6612a6850e54c32(113346), Logger.Verbosity.DEFAULT);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Builds the new XML by joining fixed fragments with the current values. It sets exported
        /// only when an optional block is written, so the two dates alone never produce a stream.
        /// It returns null for a null document, on any exception, or when nothing was exported; in
        /// that last case it also drops an earlier stream.
        /// </summary>
        public Obj CreateStream(PDFDocEx document)
        {
            Logger.Log(c08f9929d101551add6612a6850e54c32(113389), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            bool exported = false;

            try
            {
                if (document == null)
                {
                    Logger.Log(c08f9929d101551add6612a6850e54c32(113448), Logger.Verbosity.DEFAULT);
                    return null;
                }

                // Overwrites both dates on XmpDesc on every call, using the current local time, so
                // the parsed values for these two fields are lost.
                XmpDesc.ModifyDate = XmpDesc.MetadataDate = DateTime.Now.ToString(c08f9929d101551add6612a6850e54c32(113501));

                StringBuilder sb = new StringBuilder();

                sb.Append(c08f9929d101551add6612a6850e54c32(113554));
                sb.Append(XmpDesc.ModifyDate);
                sb.Append(c08f9929d101551add6612a6850e54c32(114074));

                if (!string.IsNullOrEmpty(XmpDesc.CreateDate))
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(114113));
                    sb.Append(XmpDesc.CreateDate);
                    sb.Append(c08f9929d101551add6612a6850e54c32(114158));
                }

                sb.Append(c08f9929d101551add6612a6850e54c32(114197));
                sb.Append(XmpDesc.MetadataDate);
                sb.Append(c08f9929d101551add6612a6850e54c32(114246));

                // The dates above are always written but do not set exported; a creator tool value
                // does.
                if (!string.IsNullOrEmpty(XmpDesc.CreatorTool))
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(114289));
                    sb.Append(EscapeCDATAContent(XmpDesc.CreatorTool));
                    sb.Append(c08f9929d101551add6612a6850e54c32(114336));
                    exported = true;
                }
                
                sb.Append(c08f9929d101551add6612a6850e54c32(114377));

                // A positive PDFUAPart adds a fragment here and another one after the Dublin Core
                // lists.
                sb.Append(DcDesc.PDFUAPart > 0 ? c08f9929d101551add6612a6850e54c32(114583) : string.Empty);

                sb.Append(c08f9929d101551add6612a6850e54c32(114680));

                // Each list writes an opening fragment, one item per entry with its text escaped,
                // and a closing fragment. Publishers and descriptions share one item fragment, and
                // creators, subjects and contributors share another.
                if (DcDesc.HasTitles())
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(114779));
                    for (int i = 0; i < DcDesc.Titles.Count; i++)
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(114850));
                        sb.Append(EscapeCDATAContent(DcDesc.Titles[i]));
                        sb.Append(c08f9929d101551add6612a6850e54c32(114927));
                    }
                    sb.Append(c08f9929d101551add6612a6850e54c32(114950));
                    exported = true;
                }

                if (DcDesc.HasCreators())
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(115025));
                    for (int i = 0; i < DcDesc.Creators.Count; i++)
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(115100));
                        sb.Append(EscapeCDATAContent(DcDesc.Creators[i]));
                        sb.Append(c08f9929d101551add6612a6850e54c32(114927));
                    }
                    sb.Append(c08f9929d101551add6612a6850e54c32(115133));
                    exported = true;
                }

                if (DcDesc.HasPublishers())
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(115212));
                    for (int i = 0; i < DcDesc.Publishers.Count; i++)
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(115291));
                        sb.Append(EscapeCDATAContent(DcDesc.Publishers[i]));
                        sb.Append(c08f9929d101551add6612a6850e54c32(114927));
                    }
                    sb.Append(c08f9929d101551add6612a6850e54c32(115366));
                    exported = true;
                }

                if (DcDesc.HasDescriptions()) {
                    sb.Append(c08f9929d101551add6612a6850e54c32(115449));
                    for (int i = 0; i < DcDesc.Descriptions.Count; i++)
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(115291));
                        sb.Append(EscapeCDATAContent(DcDesc.Descriptions[i]));
                        sb.Append(c08f9929d101551add6612a6850e54c32(114927));
                    }
                    sb.Append(c08f9929d101551add6612a6850e54c32(115532));
                    exported = true;
                }

                if (DcDesc.HasSubjects())
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(115619));
                    for (int i = 0; i < DcDesc.Subjects.Count; i++)
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(115100));
                        sb.Append(EscapeCDATAContent(DcDesc.Subjects[i]));
                        sb.Append(c08f9929d101551add6612a6850e54c32(114927));
                    }
                    sb.Append(c08f9929d101551add6612a6850e54c32(115694));
                    exported = true;
                }

                if (DcDesc.HasContributors())
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(115773));
                    for (int i = 0; i < DcDesc.Contributors.Count; i++)
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(115100));
                        sb.Append(EscapeCDATAContent(DcDesc.Contributors[i]));
                        sb.Append(c08f9929d101551add6612a6850e54c32(114927));
                    }
                    sb.Append(c08f9929d101551add6612a6850e54c32(115856));
                    exported = true;
                }

                if (DcDesc.PDFUAPart > 0)
                {
                    sb.Append(string.Format(c08f9929d101551add6612a6850e54c32(115943), DcDesc.PDFUAPart));
                }

                sb.Append(c08f9929d101551add6612a6850e54c32(116022));

                // Producer, keywords and version are each written only when non-empty, inside one
                // block that is opened only when PdfDesc reports data.
                if (PdfDesc.HasData())
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(116071));

                    if (!string.IsNullOrEmpty(PdfDesc.Producer))
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(116227));
                        sb.Append(EscapeCDATAContent(PdfDesc.Producer));
                        sb.Append(c08f9929d101551add6612a6850e54c32(116268));
                    }

                    if (!string.IsNullOrEmpty(PdfDesc.Keywords))
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(116303));
                        sb.Append(EscapeCDATAContent(PdfDesc.Keywords));
                        sb.Append(c08f9929d101551add6612a6850e54c32(116344));
                    }

                    if (!string.IsNullOrEmpty(PdfDesc.PDFVersion))
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(116379));
                        sb.Append(EscapeCDATAContent(PdfDesc.PDFVersion));
                        sb.Append(c08f9929d101551add6612a6850e54c32(116424));
                    }

                    sb.Append(c08f9929d101551add6612a6850e54c32(116022));
                    exported = true;
                }

                // The PDF/A block depends only on Part having visible text. Conformance is written
                // only inside that block.
                if (!string.IsNullOrWhiteSpace(PdfADesc.Part))
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(116463));
                    // Part and Conformance are appended without EscapeCDATAContent, unlike the
                    // free-text fields.
                    sb.Append(PdfADesc.Part);
                    sb.Append(c08f9929d101551add6612a6850e54c32(116675));

                    if (!string.IsNullOrWhiteSpace(PdfADesc.Conformance))
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(116708));
                        sb.Append(PdfADesc.Conformance);
                        sb.Append(c08f9929d101551add6612a6850e54c32(116767));
                    }

                    sb.Append(c08f9929d101551add6612a6850e54c32(116022));
                    exported = true;
                }

                if (PdfEDesc.HasData())
                {
                    sb.Append(c08f9929d101551add6612a6850e54c32(116814));
                    sb.Append(PdfEDesc.FullVersion);
                    sb.Append(c08f9929d101551add6612a6850e54c32(117040));

                    exported = true;
                }

                if (PdfXDesc.HasData())
                {
                    // Only levels 4 and above produce a block here. At level 3, for example,
                    // nothing is written and exported stays unchanged even though HasData is true.
                    if (PdfXDesc.Level >= 4)
                    {
                        sb.Append(c08f9929d101551add6612a6850e54c32(117139));
                        sb.Append(PdfXDesc.FullVersion);
                        sb.Append(c08f9929d101551add6612a6850e54c32(117373));
                        exported = true;
                    }
                }

                // The stored nodes are appended verbatim, each followed by a separator. They do
                // not set exported, so they alone never cause a stream to be created.
                for (int i = 0; i < OtherDesc.Count; i++)
                {
                    sb.Append(OtherDesc[i] + c08f9929d101551add6612a6850e54c32(23662));
                }

                
                sb.Append(c08f9929d101551add6612a6850e54c32(117476));

                // Without at least one exported block, no stream is created, and any stream from
                // an earlier call is disposed so WriteStream will attach nothing.
                if (exported)
                {
                    byte[] stream = Encoding.UTF8.GetBytes(sb.ToString());
                    DocumentMetadataStream = document.CreateIndirectStream(stream);
                    Obj RootType = DocumentMetadataStream.PutName(c08f9929d101551add6612a6850e54c32(117738), c08f9929d101551add6612a6850e54c32(117753));
                    // The second name entry uses the same key that the root lookup in Initialize
                    // and the Put in WriteStream use.
                    DocumentMetadataStream.PutName(c08f9929d101551add6612a6850e54c32(117760), c08f9929d101551add6612a6850e54c32(112953));
                }
                else if (DocumentMetadataStream != null)
                {
                    DocumentMetadataStream.Dispose();
                    DocumentMetadataStream = null;
                }

                return DocumentMetadataStream;
            }
            catch (Exception ex)
            {
                Logger.Log(c08f9929d101551add6612a6850e54c32(11432) + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(c08f9929d101551add6612a6850e54c32(117769), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Null or whitespace-only input is returned unchanged. Otherwise two looked-up substrings
        /// are both replaced with the same replacement text.
        /// </summary>
        string EscapeCDATAContent(string content)
        {
            if (string.IsNullOrWhiteSpace(content)) return content;
            else return content.Replace(c08f9929d101551add6612a6850e54c32(117824), c08f9929d101551add6612a6850e54c32(117829)).Replace(c08f9929d101551add6612a6850e54c32(84587), c08f9929d101551add6612a6850e54c32(117829));
        }

        /// <summary>
        /// For unsigned documents the old root entry is erased first, and oldMetadataStreamRemoved
        /// reports this. For signed documents the old entry is left, and Put replaces it only when
        /// a new stream exists. Returns false only for a null document or an exception. If
        /// CreateStream produced nothing, an unsigned document ends up with the entry removed and
        /// HasData false.
        /// </summary>
        public bool WriteStream(PDFDocEx document, out bool oldMetadataStreamRemoved)
        {
            oldMetadataStreamRemoved = false;
            try
            {
                if (document == null)
                {
                    return false;
                }

                if (!document.HasSignatures())
                {
                    document.GetRoot().Erase(c08f9929d101551add6612a6850e54c32(112953));
                    oldMetadataStreamRemoved = true;
                }

                if (DocumentMetadataStream != null)
                {
                    document.GetRoot().Put(c08f9929d101551add6612a6850e54c32(112953), DocumentMetadataStream);
                    HasData = true;
                }
                else
                {
                    HasData = false;
                }

                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the document is unsigned and the root entry existed and was
        /// erased. A signed document is never changed.
        /// </summary>
        public bool RemoveMetadata(PDFDocEx document)
        {
            if (document != null)
            {
                if (!document.HasSignatures())
                {
                    Obj root = document.GetRoot();
                    DictIterator itr = root?.Find(c08f9929d101551add6612a6850e54c32(112953));
                    if (itr != null)
                    {
                        if (itr.HasNext())
                        {
                            // Erases through the iterator from Find, so the exact entry just
                            // located is the one removed.
                            root.Erase(itr);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// PdfADesc is a public field, so the null check guards against callers who set it to null.
        /// </summary>
        public string GetPDFAPart() => PdfADesc?.Part;
        #endregion
    }
}
