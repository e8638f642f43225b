/*
 * Turns a "sign" task element into signature-format settings and a local file that the signing
 * step can work on. The constructor lets the base class read the common settings, calls
 * ParseInput, reads the first "advanced" element for the CAdES, XAdES or ASiC options, calls
 * ParseOutput, and runs the no-GUI check last. Download fetches remote input bytes into mData and
 * keeps any failure in msgError instead of throwing. PrepareForProcessing then uses the local
 * input path, or writes the held or downloaded bytes to a temp file chosen by InputFormat, and
 * caches the result. ReleaseData drops the bytes once they are no longer needed.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using QuameLor.Core.Properties;
using System;
using System.IO;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPISignData : WebAPISigningData
    {
        public enum e_CAdESType
        {
            Detached,
            Enveloping
        }

        public enum e_XAdESType
        {
            Detached,
            Enveloped,
            Enveloping
        }

        public enum AdvancedSignatureType
        {
            None,
            CAdES,
            XAdES,
            ASiC_E,
            ASiC_S
        }

        public enum ASiCSignatureType
        {
            CAdES,
            XAdES,
            TimeStamp
        }

        /// <summary>
        /// Input bytes, null until Download succeeds and again after ReleaseData. For a local
        /// input, non-empty bytes make PrepareForProcessing write a temp copy instead of using the
        /// input path.
        /// </summary>
        protected byte[] mData;
        /// <summary>
        /// Failure kept by Download so that a download started while the task is being built does
        /// not throw there. PrepareForProcessing rethrows it, and its catch turns it into an error
        /// result.
        /// </summary>
        private Exception msgError = null;

        /// <summary>
        /// Set only by PrepareForProcessing, as the file that the format-specific result refers to.
        /// </summary>
        private WebAPIFileInput mPreparedLocalDocument = null;

        /// <summary>
        /// Stays Enveloping unless an "advanced" element of type cades asks for detached.
        /// </summary>
        public e_CAdESType CAdESType { get; private set; } = e_CAdESType.Enveloping;

        /// <summary>
        /// Without a value from the task this is Detached, the enum's first member. In the same
        /// way, AdvancedType defaults to None and ASiCType to CAdES.
        /// </summary>
        public e_XAdESType XAdESType { get; private set; }

        public AdvancedSignatureType AdvancedType { get; private set; }

        public ASiCSignatureType ASiCType { get; private set; }

        /// <summary>
        /// Gives 0 for both missing and empty data, so callers can test one value.
        /// </summary>
        public int DataLength
        {
            get
            {
                if (mData != null)
                    return mData.Length;
                else
                    return 0;
            }
        }
        /// <summary>
        /// The order matters: ParseInput runs before the format options are read, and the no-GUI
        /// check runs after the base constructor has resolved the signing certificate and after
        /// ParseOutput.
        /// </summary>
        public WebAPISignData(XmlElement task, bool isPartOfBatch, WebAPIBatchData parent)
            : base(task, isPartOfBatch, parent)
        {
            ParseInput();
            // GetElementsByTagName searches all descendants, and only the first match is used.
            XmlNodeList childNodes = task.GetElementsByTagName("advanced");
            if (childNodes != null)
            {
                if (childNodes.Count > 0)
                {
                    string type = null;
                    // The value is lowercased so that mixed case matches, for example "ASiC_E"
                    // becomes "asic_e". GetAttribute returns an empty string for a missing
                    // attribute, so the result is never null.
                    string att = (((XmlElement)childNodes[0]).GetAttribute("type") ?? string.Empty).ToLower();
                    if (att.Equals("cades"))
                    {
                        AdvancedType = AdvancedSignatureType.CAdES;
                        // A missing cadestype comes back as an empty string, not null. It
                        // therefore falls to the else branch, so any value other than "detached"
                        // gives Enveloping.
                        type = ((XmlElement)childNodes[0]).GetAttribute("cadestype");
                        if (type != null)
                        {
                            if (type.Equals("detached", StringComparison.OrdinalIgnoreCase))
                            {
                                CAdESType = e_CAdESType.Detached;
                            }
                            else
                            { // Enveloping
                                CAdESType = e_CAdESType.Enveloping;
                            }
                        }
                    }
                    else
                    {
                        if (att.Equals("xades"))
                        {
                            AdvancedType = AdvancedSignatureType.XAdES;
                            // Any xadestype other than enveloped or enveloping, including a
                            // missing one, gives Detached.
                            type = ((XmlElement)childNodes[0]).GetAttribute("xadestype");
                            if (type != null)
                            {
                                if (type.Equals("enveloped", StringComparison.OrdinalIgnoreCase))
                                    XAdESType = e_XAdESType.Enveloped;
                                else if (type.Equals("enveloping", StringComparison.OrdinalIgnoreCase))
                                    XAdESType = e_XAdESType.Enveloping;
                                else // detached
                                    XAdESType = e_XAdESType.Detached;
                            }
                        }
                        else
                        {
                            if (att.StartsWith("asic"))
                            {
                                // Any asictype other than xades or timestamp, including a missing
                                // one, gives CAdES.
                                type = ((XmlElement)childNodes[0]).GetAttribute("asictype");
                                if (type != null)
                                {
                                    if (type.Equals("xades", StringComparison.OrdinalIgnoreCase))
                                        ASiCType = ASiCSignatureType.XAdES;
                                    else if (type.Equals("timestamp", StringComparison.OrdinalIgnoreCase))
                                    {
                                        ASiCType = ASiCSignatureType.TimeStamp;
                                    }
                                    else // CAdES
                                        ASiCType = ASiCSignatureType.CAdES;
                                }

                                // A type that starts with "asic" but is neither asic_e nor asic_s
                                // (for example plain "asic") sets ASiCType but leaves AdvancedType
                                // at None. An unknown type such as "pades" also leaves
                                // AdvancedType at None.
                                if (att.Equals("asic_e"))
                                    AdvancedType = AdvancedSignatureType.ASiC_E;
                                else if (att.Equals("asic_s"))
                                    AdvancedType = AdvancedSignatureType.ASiC_S;
                            }
                        }
                    }
                }
            }

            ParseOutput(false);

            if (this.NoGUIRequested)
            {
                // The return value is not used here. CheckNoGUICompliance records its outcome in
                // NoGUICompliant and the compliance error list.
                var checkRes = CheckNoGUICompliance();
            }
        }

        /// <summary>
        /// If DownloadInput throws, the assignment never happens and mData keeps its previous
        /// value.
        /// </summary>
        public override void Download()
        {
            try
            {
                Log("Downloading data ...");
                mData = this.DownloadInput();
            }
            catch (Exception e)
            {
                msgError = e;
            }
        }

        public WebAPIFileInput PreparedLocalDocument
        {
            get => mPreparedLocalDocument;
            protected set => mPreparedLocalDocument = value;
        }

        /// <summary>
        /// The first outcome, success or error, is cached in mPrepareResult, and every later call
        /// returns it without redoing any work.
        /// </summary>
        public override WebAPIBackgroundTaskResult PrepareForProcessing()
        {
            if (this.mPrepareResult != null)
                return mPrepareResult;

            try
            {
                // If no name can be extracted, the resource default is used as the display name.
                string fileName = Util.ExtractFileName(this.Input, true, "");
                if (string.IsNullOrEmpty(fileName))
                    fileName = Resources.Document_DefaultName;

                // Local inputs are used in place when no bytes are held. Held bytes are written to
                // a temp file so that the input file itself is not modified.
                if (this.InputType == IOType.Local)
                {
                    if (this.InputFormat == IOFormat.PDF)
                    {
                        // A local PDF is always opened from its own path, and mData is not used.
                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, new PDFDocEx(this.Input, null, false));
                        PreparedLocalDocument = new WebAPIFileInput(this.Input, fileName);
                    }
                    else if (this.InputFormat == IOFormat.OFFICE)
                    {
                        // If Input is "C:\docs\a.docx" and bytes are held, the temp file gets
                        // ".docx". An input without an extension gets ".pdf".
                        if (this.mData == null || DataLength == 0)
                           PreparedLocalDocument = new WebAPIFileInput(this.Input, fileName);
                        else
                        {
                           PreparedLocalDocument =  new WebAPIFileInput(Util.GetTempFile_Display(true, string.IsNullOrEmpty(System.IO.Path.GetExtension(this.Input)) ? ".pdf" : System.IO.Path.GetExtension(this.Input)), fileName);
                            File.WriteAllBytes(PreparedLocalDocument.Path, this.mData);
                        }
                        
                        // The prepared path is the file to be signed, and Input is passed
                        // alongside it.
                        DocumentSigningParams parameters = new DocumentSigningParams(PreparedLocalDocument.Path, this.Input);
                        parameters.WebAPI_ReturnImmediately = true;
                        parameters.ShowOfficePreview = true;
                        parameters.CertDlgOptions = new CertDlg.CertDlgOptions(CertDlg.CertDlgOptions.DialogConfiguration.DefaultOffice);
                        // The task's certificate filter, when present, narrows the certificate
                        // type that the Office dialog offers.
                        if (this.CertificateFilter != null)
                            parameters.CertDlgOptions.CertType = this.CertificateFilter.CertificateType;

                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, parameters);
                    }
                    else if (this.InputFormat == IOFormat.XML)
                    {
                        // XML and ASiC inputs follow the same pattern, with their own input
                        // subclasses and temp extensions.
                        if (this.mData == null || DataLength == 0)
                            PreparedLocalDocument = new WebAPIXMLFileInput(this.Input, fileName);
                        else
                        {
                            PreparedLocalDocument = new WebAPIXMLFileInput(Util.GetTempFile_ToSign(false, true, null, ".xml"), fileName);
                            File.WriteAllBytes(PreparedLocalDocument.Path, this.mData);
                        }

                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }
                    else if (InputFormat == IOFormat.ASiC)
                    {
                        if (this.mData == null || DataLength == 0)
                            PreparedLocalDocument = new WebAPIZIPFileInput(Input, fileName);
                        else 
                        {
                            PreparedLocalDocument = new WebAPIZIPFileInput(Util.GetTempFile_ToSign(false, true, null, ".zip"), fileName);
                            File.WriteAllBytes(PreparedLocalDocument.Path, this.mData);
                        }

                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }
                    else if (this.InputFormat == IOFormat.Other)
                    {
                        // Formats not otherwise handled are written with a ".sec" temp extension
                        // when bytes are held.
                        if (this.mData == null || DataLength == 0)
                            PreparedLocalDocument = new WebAPIFileInput(Input, fileName);
                        else
                        {
                            PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile_ToSign(false, true, null, ".sec"), fileName);
                            File.WriteAllBytes(PreparedLocalDocument.Path, this.mData);
                        }

                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }

                    SigLogInfo.SetInputFile(PreparedLocalDocument);
                }
                else
                {
                    // Remote input is downloaded here only if it was not loaded earlier. An error
                    // stored by an earlier Download is rethrown without a retry.
                    if (this.mData == null)
                    {
                        if (msgError != null)
                            throw msgError;

                        this.Download();

                        if (msgError != null)
                            throw msgError;
                    }

                    if (this.InputFormat == IOFormat.PDF)
                    {
                        // A remote PDF is always written to a ".pdf" temp file, and PDFDocEx
                        // receives both the temp path and the original Input.
                        PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile_Display(true, ".pdf"), fileName);
                        File.WriteAllBytes(PreparedLocalDocument.Path, this.mData);

                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, new PDFDocEx(PreparedLocalDocument.Path, Input, false));
                    }
                    else if (this.InputFormat == IOFormat.OFFICE)
                    {
                        // The file is a temp file with the extension mapped from InputContentType.
                        // With no mapping, a .pdf temp file is used.
                        string extension = MimeTypeMap.GetExtension(this.InputContentType, true);
                        if (extension == null)
                            PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile_Display(true, ".pdf"), fileName);
                        else
                            PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile(null, extension), fileName);

                        // The bytes must be on disk before DocumentSigningParams is given the
                        // path.
                        File.WriteAllBytes(PreparedLocalDocument.Path, this.mData);

                        DocumentSigningParams parameters = new DocumentSigningParams(PreparedLocalDocument.Path, this.Input);
                        parameters.WebAPI_ReturnImmediately = true;
                        parameters.ShowOfficePreview = true;
                        // The Office file here is always a temp copy, so it is marked for deletion
                        // when signing finishes.
                        parameters.DeleteInputWhenFinished = true;
                        parameters.CertDlgOptions = new CertDlg.CertDlgOptions(CertDlg.CertDlgOptions.DialogConfiguration.DefaultOffice);
                        if (this.CertificateFilter != null)
                            parameters.CertDlgOptions.CertType = this.CertificateFilter.CertificateType;

                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, parameters);
                    }
                    else if (this.InputFormat == IOFormat.XML)
                    {
                        // XML, ASiC and other formats mirror the local branches but always write a
                        // temp file, because remote input has no local path.
                        PreparedLocalDocument = new WebAPIXMLFileInput(Util.GetTempFile_ToSign(false, true, null, ".xml"), fileName);
                        File.WriteAllBytes(PreparedLocalDocument.Path, this.mData);

                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }
                    else if (InputFormat == IOFormat.ASiC)
                    {
                        PreparedLocalDocument = new WebAPIZIPFileInput(Util.GetTempFile_ToSign(false, true, null, ".zip"), fileName);
                        File.WriteAllBytes(PreparedLocalDocument.Path, this.mData);

                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }
                    else if (InputFormat == IOFormat.Other)
                    {
                        PreparedLocalDocument = new WebAPIFileInput(Util.GetTempFile_ToSign(false, true, null, ".sec"), fileName);
                        File.WriteAllBytes(PreparedLocalDocument.Path, this.mData);

                        this.mPrepareResult = new WebAPIBackgroundTaskResult(this, PreparedLocalDocument);
                    }
                    // PreparedLocalDocument is always set by this point in the handled formats. A
                    // format with no branch makes this line throw, and the exception is caught
                    // below.
                    this.Log("Prepared local file for processing at " + PreparedLocalDocument.Path + ".");
                    SigLogInfo.SetInputFile(PreparedLocalDocument);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a download, file write or document open, becomes a cached
                // result that wraps WebAPIDocumentOpenException, so later calls do not retry.
                this.LogError("Couldn't prepare document for processing! - " + e.ToString());
                this.mPrepareResult = new WebAPIBackgroundTaskResult(this, new WebAPIDocumentOpenException(Input, e));
            }

            return mPrepareResult;
        }

        /// <summary>
        /// Drops only the bytes. A cached preparation result and any temp file already written
        /// stay, and DataLength becomes 0.
        /// </summary>
        public override void ReleaseData()
        {
            if (this.mData != null)
            {
                this.Log("Releasing data.");
                this.mData = null;
            }
        }
    }
}
