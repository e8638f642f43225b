/*
 * Turns one sign task from a WebAPI request into a document ready for signing. The constructor
 * lets the base class read the shared signing settings, then reads the input, the first "advanced"
 * element and the output, and runs the NoGUI check once all of these are known. Download fetches
 * remote bytes into mData and stores any failure instead of throwing it. PrepareForProcessing is
 * called afterwards: it rethrows that failure or downloads on demand, writes the bytes to a temp
 * file where needed, and wraps the file or signing parameters in a result for the background task.
 * That result is cached, and ReleaseData drops only the byte buffer, so later PrepareForProcessing
 * calls still return the cached result.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Pairs the path of the file that will actually be signed with the name shown for the
    /// document; for downloaded input the path is a temp file, while the name still comes from the
    /// original input.
    /// </summary>
    public class WebAPIFileInput
    {
        public WebAPIFileInput(String path, String name)
        {
            Path = path;
            Name = name;
        }

        public String Path { get; private set; } = null;

        public String Name { get; private set; } = null;
    }

    /// <summary>
    /// Encapsulates WebAPI data for signing task.
    /// </summary>
    public class WebAPISignData : WebAPISigningData
    {
        /// <summary>
        /// The "advanced" element of a sign task: its type (cades, xades, asic, asic_e, asic_s) and
        /// the sub-type attributes, compared in lower case.
        /// </summary>
        protected const String XML_NODE_INPUT_ADVANCED = "advanced";
        protected const String XML_ATTR_TYPE = "type";
        /// <summary>
        /// CAdES and XAdES both read their sub-type from the same "detachedtype" attribute; only
        /// the accepted values differ.
        /// </summary>
        protected const String XML_ATTR_CADES_TYPE = "detachedtype";
        protected const String XML_ATTR_XADES_TYPE = "detachedtype";
        protected const String XML_ATTR_ASIC_TYPE = "asictype";
        protected const String ADVANCED_SIGNATURE_CADES = "cades";
        protected const String ADVANCED_SIGNATURE_CADES_TYPE_DETACHED = "detached";
        protected const String ADVANCED_SIGNATURE_XADES = "xades";
        protected const String ADVANCED_SIGNATURE_XADES_TYPE_ENVELOPED = "enveloped";
        protected const String ADVANCED_SIGNATURE_XADES_TYPE_ENVELOPING = "enveloping";
        /// <summary>
        /// The ASiC branch matches the type by this prefix, so "asic", "asic_e" and "asic_s" all
        /// enter it, but only the last two set AdvancedType.
        /// </summary>
        protected const String ADVANCED_SIGNATURE_ASIC = "asic";
        protected const String ADVANCED_SIGNATURE_ASIC_E = "asic_e";
        protected const String ADVANCED_SIGNATURE_ASIC_S = "asic_s";
        protected const String ADVANCED_SIGNATURE_TIMESTAMP = "timestamp";

        /// <summary>
        /// Detached is the first member and therefore the default, so XAdESType reads Detached
        /// whenever no xades element was parsed.
        /// </summary>
        public enum e_XAdESType
        {
            Detached, Enveloped, Enveloping
        }

        /// <summary>
        /// Specifies the version of CAdES to generate.
        /// </summary>
        public enum e_CAdESType
        {
            Detached,
            Enveloping
        }

        /// <summary>
        /// Specifies which ASiC container will the document be included into.
        /// </summary>
        public enum ASiCSignatureType
        {
            /// <summary>
            /// CMS signature will be added into ASiC-S container
            /// </summary>
            CAdES,
            /// <summary>
            /// XML signature will be added into ASiC-E container
            /// </summary>
            XAdES,
            /// <summary>
            /// TimeStampToken will be created and added into ASiC-S container. No signature will be performed.
            /// </summary>
            TimeStamp,
            /// <summary>
            /// The input holds signatures of more than one kind; the container follows the ASiC mode alone.
            /// </summary>
            Mixed
        }

        /// <summary>
        /// None is the default of AdvancedType and stays set when the type attribute is missing,
        /// names an unlisted kind such as "pades", or is plain "asic".
        /// </summary>
        public enum AdvancedSignatureType
        {
            None,
            CAdES,
            XAdES,
            ASiC_E,
            ASiC_S
        }

        /// <summary>
        /// Stays Enveloping unless a cades element says "detached" in any letter case.
        /// </summary>
        public e_CAdESType CAdESType { get; private set; } = e_CAdESType.Enveloping;

        /// <summary>
        /// Bytes of the downloaded input; null until Download succeeds and null again after
        /// ReleaseData.
        /// </summary>
        protected byte[] mData = null;

        /// <summary>
        /// Keeps a Download failure so that PrepareForProcessing can rethrow it inside its own try
        /// block, where it becomes a document-open error result.
        /// </summary>
        private Exception mDataDownloadException = null;

        public WebAPISignData(XmlElement task, Boolean isPartOfBatch, WebAPIBatchData parent)
            : base(task, isPartOfBatch, parent)
        {
            ParseInput(true);

            // GetElementsByTagName searches all descendants of the task, and only the first match
            // is read.
            XmlNodeList advancedInputNodes = task.GetElementsByTagName(XML_NODE_INPUT_ADVANCED);

            if (advancedInputNodes != null)
            {
                if (advancedInputNodes.Count > 0)
                {
                    String advancedInputType = null;

                    // Lower-casing makes "CAdES" and "cades" equal; a missing attribute yields an
                    // empty string, which matches no branch and leaves AdvancedType at None.
                    String advancedType = ((XmlElement)(advancedInputNodes[0])).GetAttribute(XML_ATTR_TYPE)?.ToLower() ?? String.Empty;
                    if (advancedType.Equals(ADVANCED_SIGNATURE_CADES))
                    {
                        AdvancedType = AdvancedSignatureType.CAdES;

                        // GetAttribute returns an empty string for a missing attribute, so that
                        // case takes the else branch: no detachedtype gives Enveloping.
                        advancedInputType = ((XmlElement)(advancedInputNodes[0])).GetAttribute(XML_ATTR_CADES_TYPE);
                        if (advancedInputType != null)
                        {
                            if (advancedInputType.Equals(ADVANCED_SIGNATURE_CADES_TYPE_DETACHED, StringComparison.OrdinalIgnoreCase))
                            {
                                CAdESType = e_CAdESType.Detached;
                            }
                            else
                            {
                                CAdESType = e_CAdESType.Enveloping;
                            }
                        }
                    }
                    else if (advancedType.Equals(ADVANCED_SIGNATURE_XADES))
                    {
                        AdvancedType = AdvancedSignatureType.XAdES;

                        // Example: detachedtype="Enveloped" gives Enveloped, "ENVELOPING" gives
                        // Enveloping, and a missing or any other value gives Detached.
                        advancedInputType = ((XmlElement)(advancedInputNodes[0])).GetAttribute(XML_ATTR_XADES_TYPE);
                        if (advancedInputType != null)
                        {
                            if (advancedInputType.Equals(ADVANCED_SIGNATURE_XADES_TYPE_ENVELOPED, StringComparison.OrdinalIgnoreCase))
                            {
                                XAdESType = e_XAdESType.Enveloped;
                            }
                            else if (advancedInputType.Equals(ADVANCED_SIGNATURE_XADES_TYPE_ENVELOPING, StringComparison.OrdinalIgnoreCase))
                            {
                                XAdESType = e_XAdESType.Enveloping;
                            }
                            else
                            {
                                XAdESType = e_XAdESType.Detached;
                            }
                        }
                    }
                    else if (advancedType.StartsWith(ADVANCED_SIGNATURE_ASIC))
                    {
                        // The asictype value picks what goes into the container: "xades" or
                        // "timestamp" in any case pick those, and any other value or none picks
                        // CAdES; Mixed is never set here.
                        advancedInputType = ((XmlElement)(advancedInputNodes[0])).GetAttribute(XML_ATTR_ASIC_TYPE);
                        if (advancedInputType != null)
                        {
                            if (advancedInputType.Equals(ADVANCED_SIGNATURE_XADES, StringComparison.OrdinalIgnoreCase))
                            {
                                ASiCType = ASiCSignatureType.XAdES;
                            }
                            else if (advancedInputType.Equals(ADVANCED_SIGNATURE_TIMESTAMP, StringComparison.OrdinalIgnoreCase))
                            {
                                ASiCType = ASiCSignatureType.TimeStamp;
                            }
                            else
                            {
                                ASiCType = ASiCSignatureType.CAdES;
                            }
                        }

                        // Compared after lower-casing, so "ASiC_E" matches; plain "asic" sets
                        // ASiCType but leaves AdvancedType at None.
                        if (advancedType.Equals(ADVANCED_SIGNATURE_ASIC_E))
                        {
                            AdvancedType = AdvancedSignatureType.ASiC_E;
                        }
                        else if (advancedType.Equals(ADVANCED_SIGNATURE_ASIC_S))
                        {
                            AdvancedType = AdvancedSignatureType.ASiC_S;
                        }
                    }
                }
            }

            ParseOutput(false);

            // Runs last because the check needs the output parsed just above and the certificate
            // resolved by the base constructor.
            if (NoGUIRequested)
            {
                CheckNoGUICompliance();
            }
        }

        /// <summary>
        /// Returns 0 both before a download and after ReleaseData.
        /// </summary>
        public Int32 DataLength
        {
            get
            {
                if (mData != null)
                {
                    return mData.Length;
                }

                return 0;
            }
        }

        public e_XAdESType XAdESType { get; private set; }

        public AdvancedSignatureType AdvancedType { get; private set; }
        public ASiCSignatureType ASiCType { get; private set; }

        /// <summary>
        /// Set by PrepareForProcessing to the file that will be signed, which is either the
        /// original local input or a temp copy of the downloaded bytes.
        /// </summary>
        public WebAPIFileInput PreparedLocalDocument { get; protected set; } = null;

        /// <summary>
        /// Never throws: a failure is stored in mDataDownloadException, and mData keeps its
        /// previous value because the assignment is skipped.
        /// </summary>
        public override void Download()
        {
            try
            {
                Log("Downloading document");
                mData = DownloadInput();
            }
            catch (Exception ex)
            {
                mDataDownloadException = ex;
            }
        }

        public override WebAPIBackgroundTaskResult PrepareForProcessing()
        {
            // Repeat calls return the first result unchanged, including a stored failure result,
            // without retrying.
            if (mPrepareResult != null)
            {
                return mPrepareResult;
            }

            try
            {
                // The display name comes from the input; an empty name falls back to the localized
                // default document name.
                String name = Util.ExtractFileName(Input, true);

                if (String.IsNullOrEmpty(name))
                {
                    name = Properties.Resources.Document_DefaultName;
                }
                if (this.InputType == IOType.Local)
                {
                    // A local PDF is opened in place; any downloaded bytes are ignored for this
                    // format.
                    if (this.InputFormat == IOFormat.PDF)
                    {
                        mPrepareResult = new WebAPIBackgroundTaskResult(this, new PDFDocEx(Input));
                        PreparedLocalDocument = new WebAPIFileInput(Input, name);
                    }
                    else if (this.InputFormat == IOFormat.OFFICE)
                    {
                        // Without bytes the local file is signed in place; with bytes they go to a
                        // temp file whose extension comes from the input path, e.g. "c:\a\b.docx"
                        // gives "docx", and a path without extension gives "pdf".
                        if ((mData == null) || (DataLength == 0))
                        {
                            PreparedLocalDocument = new WebAPIFileInput(Input, name);
                        }
                        else
                        {
                            String localExtension = System.IO.Path.GetExtension(Input);
                            PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile_Display(true, String.IsNullOrEmpty(localExtension) ? "pdf" : localExtension.TrimStart('.')), name);

                            File.WriteAllBytes(PreparedLocalDocument.Path, mData);
                        }

                        // Office input is handed on as signing parameters rather than a file
                        // wrapper; when a certificate filter is given, the certificate dialog is
                        // limited to its certificate type.
                        DocumentSigningParams aParams = new DocumentSigningParams(PreparedLocalDocument.Path, Input)
                        {
                            WebAPI_ReturnImmediately = true,
                            ShowOfficePreview = true,
                            CertDlgOptions = new CertDlg.CertDlgOptions(CertDlg.CertDlgOptions.DialogConfiguration.DefaultOffice)
                        };

                        if (CertificateFilter != null)
                        {
                            aParams.CertDlgOptions.CertType = CertificateFilter.CertificateType;
                        }

                        mPrepareResult = new WebAPIBackgroundTaskResult(this, aParams);
                    }
                    else if (this.InputFormat == IOFormat.XML)
                    {
                        // Same in-place or temp-copy choice as above, but with the XML wrapper
                        // type and a temp file requested with "xml".
                        if ((mData == null) || (DataLength == 0))
                        {
                            PreparedLocalDocument = new WebAPIXMLFileInput(Input, name);
                        }
                        else
                        {
                            PreparedLocalDocument = new WebAPIXMLFileInput(Util.GetTempFile_ToSign(false, true, null, "xml"), name);

                            File.WriteAllBytes(PreparedLocalDocument.Path, mData);
                        }

                        mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }
                    else if (this.InputFormat == IOFormat.ASiC)
                    {
                        // Same choice again with the ZIP wrapper type, the temp file being
                        // requested with "asic" where the XML branch passes "xml".
                        if ((mData == null) || (DataLength == 0))
                        {
                            PreparedLocalDocument = new WebAPIZIPFileInput(Input, name);
                        }
                        else
                        {
                            PreparedLocalDocument = new WebAPIZIPFileInput(Util.GetTempFile_ToSign(false, true, null, ADVANCED_SIGNATURE_ASIC), name);

                            File.WriteAllBytes(PreparedLocalDocument.Path, mData);
                        }

                        mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }
                    else if (this.InputFormat == IOFormat.Other)
                    {
                        if ((mData == null) || (DataLength == 0))
                        {
                            PreparedLocalDocument = new WebAPIFileInput(Input, name);
                        }
                        else
                        {
                            PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile_ToSign(false, true, null, "binary"), name);

                            File.WriteAllBytes(PreparedLocalDocument.Path, mData);
                        }

                        mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }

                    // Records the chosen file for the signing log after whichever local branch
                    // ran.
                    SigLogInfo.SetInputFile(PreparedLocalDocument);
                }
                else
                {
                    // Remote input cannot be prepared without bytes: an earlier Download failure
                    // is rethrown without retrying, and if Download never ran it runs now and its
                    // failure is rethrown.
                    if (mData == null)
                    {
                        if (mDataDownloadException != null)
                        {
                            throw mDataDownloadException;
                        }
                        else
                        {
                            Download();
                            if (mDataDownloadException != null)
                            {
                                throw mDataDownloadException;
                            }
                        }
                    }
                    if (this.InputFormat == IOFormat.PDF)
                    {
                        // Remote PDF bytes go to a temp display file, and the PDF is opened from
                        // there with the original input kept as its source file name.
                        PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile_Display(true, "pdf"), name);

                        File.WriteAllBytes(PreparedLocalDocument.Path, mData);

                        mPrepareResult = new WebAPIBackgroundTaskResult(this, new PDFDocEx(PreparedLocalDocument.Path, sourceFileName: Input));
                    }
                    else if (this.InputFormat == IOFormat.OFFICE)
                    {
                        // The temp file extension comes from the response MIME type; when the type
                        // maps to no extension, a PDF display temp file is used instead.
                        String extension = MimeTypeMap.GetExtension(InputContentType, true);

                        if (extension == null)
                        {
                            PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile_Display(true, "pdf"), name);
                        }
                        else
                        {
                            PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile(null, extension), name);
                        }

                        File.WriteAllBytes(PreparedLocalDocument.Path, mData);

                        // Unlike the local Office branch, the temp copy here is flagged for
                        // deletion once signing finishes.
                        DocumentSigningParams aParams = new DocumentSigningParams(PreparedLocalDocument.Path, Input)
                        {
                            WebAPI_ReturnImmediately = true,
                            ShowOfficePreview = true,
                            DeleteInputWhenFinished = true,
                            CertDlgOptions = new CertDlg.CertDlgOptions(CertDlg.CertDlgOptions.DialogConfiguration.DefaultOffice)
                        };

                        if (CertificateFilter != null)
                        {
                            aParams.CertDlgOptions.CertType = CertificateFilter.CertificateType;
                        }

                        mPrepareResult = new WebAPIBackgroundTaskResult(this, aParams);
                    }
                    else if (this.InputFormat == IOFormat.XML)
                    {
                        // Remote XML, ASiC and other input are always written to a temp file,
                        // using the same wrapper types and extensions as the local branch.
                        PreparedLocalDocument = new WebAPIXMLFileInput(Util.GetTempFile_ToSign(false, true, null, "xml"), name);

                        File.WriteAllBytes(PreparedLocalDocument.Path, mData);

                        mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }
                    else if (this.InputFormat == IOFormat.ASiC)
                    {
                        PreparedLocalDocument = new WebAPIZIPFileInput(Util.GetTempFile_ToSign(false, true, null, ADVANCED_SIGNATURE_ASIC), name);

                        File.WriteAllBytes(PreparedLocalDocument.Path, mData);

                        mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }
                    else if (this.InputFormat == IOFormat.Other)
                    {
                        PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile_ToSign(false, true, null, "binary"), name);

                        File.WriteAllBytes(PreparedLocalDocument.Path, mData);

                        mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }

                    Log(String.Format("Downloaded file was saved to '{0}'", PreparedLocalDocument.Path));
                    SigLogInfo.SetInputFile(PreparedLocalDocument);
                }
            }
            catch (Exception ex)
            {
                // Any failure above, including a rethrown download error or a failed temp file
                // write, becomes a cached WebAPIDocumentOpenException result instead of
                // propagating to the caller.
                LogError(String.Format("Failed to open input '{0}'", ex.ToString()));

                mPrepareResult = new WebAPIBackgroundTaskResult(this, new Exceptions.WebAPIDocumentOpenException(Input, ex));
            }

            return mPrepareResult;
        }

        /// <summary>
        /// Frees only the byte buffer; PreparedLocalDocument and the cached result are kept, so
        /// PrepareForProcessing keeps returning the earlier result.
        /// </summary>
        public override void ReleaseData()
        {
            if (mData != null)
            {
                Log("Releasing input data");
                mData = null;
            }
        }
    }
}
