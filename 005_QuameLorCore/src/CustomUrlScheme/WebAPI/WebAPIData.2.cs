/*
 * Parses a visual PDF-signing task from XML and holds the image, empty-field flag, signature text
 * and placement parameters it needs. The WebAPIVisualData constructor lets the base parse the task
 * and runs ParseInput. It then fills each visual setting from the task element or, for a batch
 * item, from the parent batch. It finishes with ParseOutput and, when no GUI is requested, the
 * compliance check. Download fetches the PDF and then the image, storing failures instead of
 * throwing, and ReleaseData drops the buffers. WebAPIVisualTextData and WebAPIVisualParams turn
 * child elements and attributes into values, logging and keeping defaults when input cannot be
 * used.
 */
using KeystoreProvidersLib.Desktop;
using KeystoreProvidersLib.Desktop.KeyProviders;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using QuameLor.Core.Properties;
using QuameLor.Core.UI.Forms.Slave;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// A batch item copies a setting from its parent only where the parent has one. A standalone
    /// task (isPartOfBatch false) reads everything from its own element, and every condition tests
    /// !isPartOfBatch first, so parent is never read on that path.
    /// </summary>
    public class WebAPIVisualData : WebAPISigningData
    {
        /// <summary>
        /// Taken from the task's image element; stays null when the element is absent or declared
        /// None, or when a batch parent already supplies the image.
        /// </summary>
        public string ImageSource;
        public eImageType ImageType;

        /// <summary>
        /// Written only through SetProcessedImageLocalFile; a batch item checks its parent's value
        /// to decide whether to read its own image element.
        /// </summary>
        private string m_processedImageLocalFile;

        /// <summary>
        /// Once the parent batch has this set, every item inherits true; an item can only turn it
        /// on for itself, never off.
        /// </summary>
        public bool SignEmptyField
        {
            get; private set;
        }

        /// <summary>
        /// Holds the PDF bytes returned by DownloadInput, exposed by GetPDFData and cleared by
        /// ReleaseData.
        /// </summary>
        private byte[] m_uploadData;
        /// <summary>
        /// Image bytes returned by DownloadFromUrl; cleared by ReleaseData.
        /// </summary>
        private byte[] m_downloadData;

        public WebAPIVisualTextData TextData;
        public WebAPIVisualParams Params;

        /// <summary>
        /// Failures from the PDF and image downloads are stored here rather than thrown, so
        /// Download returns normally.
        /// </summary>
        private Exception m_fileException;
        private Exception m_imageFileException;


        #region Constructor
        /// <summary>
        /// Order matters: the base constructor and ParseInput run before the visual settings are
        /// read, and the compliance check runs last so it sees Params already filled.
        /// </summary>
        public WebAPIVisualData(XmlElement task, bool isPartOfBatch, WebAPIBatchData parent) : base(task, isPartOfBatch, parent)
        {
            ImageSource = null;
            ImageType = eImageType.Unknown;
            m_processedImageLocalFile = null;
            SignEmptyField = false;

            m_uploadData = m_downloadData = null;

            TextData = null;
            Params = null;

            m_fileException = m_imageFileException = null;

            ParseInput();

            // if the Image is global (as part of the batch and a particular image is not provided
            if (!isPartOfBatch || parent.ImageType != eImageType.None && parent.GetProcessedImageLocalFile() == null)
            {
                // Reached for a standalone task, or for a batch item whose parent has an image
                // type other than None and no processed local file. Because && binds tighter than
                // ||, parent is never dereferenced for a standalone task.
                var imgEl = task.GetFirstChildWithName(Resources.WebAPI_Input_Image);
                if (imgEl != null)
                {
                    // Any exception is swallowed: if reading the text fails, ImageType keeps the
                    // attribute-only result, ImageSource stays null, and the log below still runs.
                    try
                    {
                        // The type is checked again once the element text is read, so a URL or
                        // file scheme there can override the declared type.
                        ImageType = ParseImageType(imgEl.GetAttribute(Resources.WebAPI_Input_Attr_Type), null);
                        // A declared None skips reading the element text, so the task has no
                        // image.
                        if (ImageType != eImageType.None)
                        {
                            ImageSource = Base64ToString(imgEl.InnerText);
                            ImageType = ParseImageType(imgEl.GetAttribute(Resources.WebAPI_Input_Attr_Type), ImageSource);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Logged even when no image element exists, in which case it shows Unknown and an
                // empty source.
                Log(string.Format(Resources.WebAPI_Log_ImageAddress, ImageType, ImageSource));
            }

            if (!isPartOfBatch || !parent.SignEmptyField)
            {
                // GetElementsByTagName matches descendants at any depth, so the flag is true if
                // one such element appears anywhere in the task, whatever its content.
                XmlNodeList emptyFieldElements = task.GetElementsByTagName(Resources.WebAPI_Input_EmptyField);
                SignEmptyField = emptyFieldElements != null && emptyFieldElements.Count > 0;

                if (SignEmptyField)
                {
                    Log(Resources.WebAPI_Log_PDF_EmptyFielSignature);
                }
            }
            else
            {
                // Reached only for a batch item whose parent flag is true, so this branch always
                // copies true.
                Log(Resources.WebAPI_Log_PDF_EmptyFielSignature_BATCH + parent.SignEmptyField.ToString() + Resources.WebAPI_Log_PDF_SignatureField_BATCH_END);   
                SignEmptyField = parent.SignEmptyField;
            }

            if (!isPartOfBatch || parent.VisualTextData == null)
            {
                // Built even when the text element is missing; the constructor then keeps both
                // show flags true with null texts, so TextData is never null on this path.
                TextData = new WebAPIVisualTextData(task.GetFirstChildWithName(Resources.WebAPI_Input_SignatureText));
                Log(string.Format(Resources.WebAPI_Log_PDF_SignatureText_ShowHeader, TextData.ShowHeader, Util.StringValueOrNullStr(TextData.HeaderText)));
                Log(string.Format(Resources.WebAPI_Log_PDF_SignatureText_ShowText, TextData.ShowText, Util.StringValueOrNullStr(TextData.Text)));
            }
            else
            {
                // WebAPIVisualTextData is a class, so every batch item that takes this branch
                // shares the parent's instance.
                TextData = parent.VisualTextData;
            }

            if (!isPartOfBatch || parent.VisualParams == null)
            {
                var paramsEl = task.GetFirstChildWithName(Resources.WebAPI_Input_Params);
                // Params stays null when the element is missing; when no GUI is requested, that
                // makes the compliance check fail.
                if (paramsEl != null)
                {
                    Params = new WebAPIVisualParams(paramsEl);
                    Log(string.Format(Resources.WebAPI_Log_PDF_SignatureParams_Page, Params.Page));
                    Log(Resources.WebAPI_Log_PDF_SignatureParams_Placement + Params.Placement.ToString());
                    Log(Resources.WebAPI_Log_PDF_SignatureParams_Position + Params.Position.ToString());
                    Log(Resources.WebAPI_Log_PDF_SignatureParams_Size + Params.Size.ToString());
                    Log(Resources.WebAPI_Log_PDF_SignatureParams_Margin + Params.Margin.ToString());
                }
            }
            else
            {
                // Shares the parent's WebAPIVisualParams instance, so a change to its public
                // fields through one item is seen by all items.
                Params = parent.VisualParams;
            }

            ParseOutput(false);

            if (NoGUIRequested)
            {
                // The return value is ignored here because the method records its outcome in
                // NoGUICompliant.
                CheckNoGUICompliance();
            }
        }
        #endregion


        /// <summary>
        /// Parses and validates image type attribute from the given input string
        /// </summary>
        public static eImageType ParseImageType(string type, string imagePath)
        {
            // Starts at Unknown, so an empty or unrecognized type attribute yields Unknown unless
            // the path scheme below decides the type.
            eImageType imageType = eImageType.Unknown;
            if (!string.IsNullOrEmpty(type))
            {
                if (type.Equals(Resources.WebAPI_Input_Attr_Type_Probably_Local))
                {
                    imageType = eImageType.Local;
                }
                else if (type.Equals(Resources.WebAPI_Input_Attr_Type_URL))
                {
                    imageType = eImageType.URL;
                }
                else if (type.Equals(Resources.WebAPI_Input_Attr_Type_None))
                {
                    imageType = eImageType.None;
                }
            }

            // if forced to local and the path looks like URL, use the URL instead (then it will be downloaded from there)
            if (imageType != eImageType.None)
            {
                // None is final and the path is ignored. Otherwise the path overrides the declared
                // type: Probably_Local with a path passing HasWebScheme becomes URL, and Unknown
                // with a path passing HasFileScheme becomes Local. A null path, as in the
                // constructor's first call, leaves the attribute result unchanged.
                if (!string.IsNullOrEmpty(imagePath))
                {
                    // The web check runs first, so a path accepted by both checks is treated as
                    // URL.
                    if (HasWebScheme(imagePath) || imagePath.StartsWith(Resources.URL_WebScheme, StringComparison.OrdinalIgnoreCase))
                    {
                        if (imageType != eImageType.URL)
                        {
                            imageType = eImageType.URL;
                        }
                    }
                    else if (HasFileScheme(imagePath))
                    {
                        if (imageType != eImageType.Local)
                        {
                            imageType = eImageType.Local;
                        }
                    }
                }
            }

            return imageType;
        }

        #region Setters/getters       
        public void SetProcessedImageLocalFile(string localImageFile)
        {
            m_processedImageLocalFile = localImageFile;
        }

        public string GetProcessedImageLocalFile()
        {
            return m_processedImageLocalFile;
        }
        #endregion


        /// <summary>
        /// Fetches the PDF before the image; neither step throws, so the image download is still
        /// attempted when the PDF download fails.
        /// </summary>
        public override void Download()
        {
            DownloadPDF();
            DownloadImage();
        }

        /// <summary>
        /// Downloads the PDF from the server
        /// </summary>
        private void DownloadPDF()
        {
            try
            {
                Log(Resources.Log_WebAPI_Download_StartDocument);

                // If DownloadInput throws, m_uploadData keeps its previous value, which is null on
                // first use.
                m_uploadData = DownloadInput();
            }
            catch (Exception ex)
            {
                m_fileException = ex;
            }
        }

        /// <summary>
        /// Downloads the image from the given address (URL) if the address is provided
        /// </summary>
        private void DownloadImage()
        {
            // Skipped when no source was read; otherwise ImageSource is passed to DownloadFromUrl
            // whatever ImageType holds.
            if (!string.IsNullOrEmpty(ImageSource))
            {
                try
                {
                    Log(Resources.Log_WebAPI_Download_Image);

                    m_downloadData = DownloadFromUrl(ImageSource);
                }
                catch (Exception ex)
                {
                    m_imageFileException = ex;
                }
            }
        }

        /// <summary>
        /// Returns null before Download runs, after a failed first PDF download, and after
        /// ReleaseData.
        /// </summary>
        public byte[] GetPDFData()
        {
            return m_uploadData;
        }

        /// <summary>
        /// Only the PDF release is logged, and image bytes are dropped without a log entry; a
        /// second call logs nothing because the log is guarded by the null check.
        /// </summary>
        public override void ReleaseData()
        {
            if (m_uploadData != null)
            {
                Log(Resources.WebAPI_Log_CleanupUpload);
                m_uploadData = null;
            }

            m_downloadData = null;
        }

        /// <summary>
        /// Returns false without recording errors when no GUI was requested. Otherwise the base
        /// checks must pass and Params must be present. The finally block writes the outcome to
        /// NoGUICompliant on every exit, including the early returns and any exception, which leave
        /// it false.
        /// </summary>
        protected override bool CheckNoGUICompliance()
        {
            bool result = false;
            try
            {
                if (NoGUIRequested)
                {
                    // check base NoGUI compliance
                    if (!base.CheckNoGUICompliance())
                        return result;

                    if (Params == null)
                    {
                        AddNoGUIComplianceError(Resources.Error_WebAPI_NoGUICompliance_VisualParamsMissing);
                        return result;
                    }

                    result = true;
                }

                return result;
            }
            finally
            {
                NoGUICompliant = result;
            }
        }

        /// <summary>
        /// Unknown is the value before parsing and for unrecognized types; None means the task has
        /// no image.
        /// </summary>
        public enum eImageType
        {
            Unknown, Local, URL, None
        }
    }

    public class WebAPIVisualTextData
    {
        /// <summary>
        /// Both show flags default to true and both texts to null, and a null element keeps those
        /// defaults. Each child whose name matches the header or text name can set its flag from a
        /// show attribute read by bool.TryParse, which accepts true or false in any case. A missing
        /// or invalid attribute leaves the flag unchanged. Text is captured only while its flag is
        /// true, so show="false" leaves that text null.
        /// </summary>
        public WebAPIVisualTextData(XmlElement el)
        {
            ShowHeader = ShowText = true;

            if (el == null)
                return;

            foreach (XmlElement c in el.ChildNodes)
            {
                if (Resources.WebAPI_Input_Param_Header.Equals(c.LocalName))
                {
                    if (bool.TryParse(c.GetAttribute(Resources.WebAPI_Input_Attr_Show), out bool b))
                    {
                        ShowHeader = b;
                    }

                    if (ShowHeader)
                    {
                        HeaderText = c.InnerText;
                    }
                }
                else if (Resources.WebAPI_Input_Param_Text.Equals(c.LocalName))
                {
                    if (bool.TryParse(c.GetAttribute(Resources.WebAPI_Input_Attr_Show), out bool b))
                    {
                        ShowText = b;
                    }

                    if (ShowText)
                    {
                        Text = c.InnerText;
                    }
                }
            }
        }

        public bool ShowHeader { get; private set; }
        public bool ShowText { get; private set; }
        public string HeaderText { get; private set; }
        public string Text { get; private set; }
    }

    /// <summary>
    /// Defaults apply to anything the XML omits or gives wrongly: page 1, bottom-right placement, a
    /// size of 100 by 50 and a margin of 50 by 50.
    /// </summary>
    public class WebAPIVisualParams
    {
        // parameters
        public int Page = 1;
        public ePlacement Placement = ePlacement.BottomRight;
        public Vector2 Position = new Vector2();
        public SizeD Size = new SizeD(100, 50);
        public SizeD Margin = new SizeD(50, 50);

        public enum ePlacement
        {
            Coords, TopLeft, TopRight, BottomLeft, BottomRight
        }

        #region Constructor
        public WebAPIVisualParams()
        {
        }

        public WebAPIVisualParams(XmlElement el)
        {
            // Pairs are split on ';' with empty entries removed, so '10;;20' still yields two
            // values.
            char[] split = new char[] { ';' };

            if (el == null)
                return;

            string pageVal = el.GetAttribute(Resources.WebAPI_Input_Param_Attr_Page);
            // An empty or whitespace page attribute keeps page 1.
            if (!string.IsNullOrWhiteSpace(pageVal))
            {
                int.TryParse(pageVal, out Page);
            }

            string pos = el.GetAttribute(Resources.WebAPI_Input_Param_Attr_Position);
            if (!string.IsNullOrEmpty(pos))
            {
                // A position containing the separator is read as coordinates, and anything else is
                // read as a named corner. Only the named path also reads the margin attribute, so
                // any margin given with coordinates is ignored.
                if (pos.Contains(Resources.WebAPI_Input_Param_Attr_Position_Separator))
                {
                    string[] val = pos.Split(split, StringSplitOptions.RemoveEmptyEntries);
                    // A value count other than two leaves placement and position unchanged, and
                    // nothing is logged.
                    if (val.Length == 2)
                    {
                        bool ok = true;
                        // double.TryParse uses the current culture, so the accepted decimal
                        // separator follows the machine's locale.
                        if (!double.TryParse(val[0], out double x))
                        {
                            ok = false;
                            Logger.Log(Resources.WebAPI_Log_Position_X_Notation_Error1 + val[0] + Resources.WebAPI_Log_Position_Error2, Logger.Verbosity.DEFAULT);
                        }

                        if (!double.TryParse(val[1], out double y))
                        {
                            ok = false;
                            Logger.Log(Resources.WebAPI_Log_Position_Y_Notation_Error1 + val[1] + Resources.WebAPI_Log_Position_Error2, Logger.Verbosity.DEFAULT);
                        }

                        if (!ok)
                        {
                            Logger.Log(string.Format(Resources.WebAPI_Log_Position_Using_Default, Placement), Logger.Verbosity.DEFAULT);
                        }
                        else if (x >= 0 && y >= 0)
                        {
                            // Both coordinates must be non-negative: '120;80' gives Position 120,
                            // 80 and switches Placement to Coords, while '-5;80' keeps the default
                            // corner and logs.
                            Position.X = x;
                            Position.Y = y;
                            Placement = ePlacement.Coords;
                        }
                        else
                        {
                            Logger.Log(string.Format(Resources.WebAPI_Log_Position_Invalid_Params, Placement), Logger.Verbosity.DEFAULT);
                        }
                    }
                }
                else
                {
                    // Corner names match case-insensitively; an unknown name keeps BottomRight and
                    // logs.
                    if (pos.EqualsIgnoreCase(Resources.WebAPI_Input_Param_Attr_Position_Type_TopLeft))
                    {
                        Placement = ePlacement.TopLeft;
                    }
                    else if (pos.EqualsIgnoreCase(Resources.WebAPI_Input_Param_Attr_Position_Type_TopRight))
                    {
                        Placement = ePlacement.TopRight;
                    }
                    else if (pos.EqualsIgnoreCase(Resources.WebAPI_Input_Param_Attr_Position_Type_BottomLeft))
                    {
                        Placement = ePlacement.BottomLeft;
                    }
                    else if (pos.EqualsIgnoreCase(Resources.WebAPI_Input_Param_Attr_Position_Type_BottomRight))
                    {
                        Placement = ePlacement.BottomRight;
                    }
                    else
                    {
                        Logger.Log(string.Format(Resources.WebAPI_Log_Position_Invalid_Notation, pos, Placement), Logger.Verbosity.DEFAULT);
                    }

                    string margin = el.GetAttribute(Resources.WebAPI_Input_Param_Attr_Margin);

                    if (!string.IsNullOrEmpty(margin))
                    {
                        bool ok = true;
                        // Margin accepts a pair or a single number; a single value sets both
                        // dimensions, so '20' gives 20 by 20. Negative values are rejected and the
                        // existing margin is kept.
                        if (margin.Contains(Resources.WebAPI_Input_Param_Attr_Position_Separator))
                        {
                            string[] val = margin.Split(split, StringSplitOptions.RemoveEmptyEntries);
                            if (val.Length == 2)
                            {
                                if (!double.TryParse(val[0], out double x))
                                {
                                    ok = false;
                                    Logger.Log(Resources.WebAPI_Log_Position_X_Notation_Error1 + val[0] + Resources.WebAPI_Log_Position_Error2, Logger.Verbosity.DEFAULT);
                                }

                                if (!double.TryParse(val[1], out double y))
                                {
                                    ok = false;
                                    Logger.Log(Resources.WebAPI_Log_Position_Y_Notation_Error1 + val[1] + Resources.WebAPI_Log_Position_Error2, Logger.Verbosity.DEFAULT);
                                }

                                // Print error
                                if (!ok)
                                {
                                    Logger.Log(Resources.WebAPI_Log_Position_Using_Default_X_Y, Logger.Verbosity.DEFAULT);
                                }
                                // Check if it's positive
                                else if (x >= 0 && y >= 0)
                                {
                                    Margin.Width = x;
                                    Margin.Height = y;
                                }
                                else
                                {
                                    Logger.Log(string.Format(Resources.WebAPI_Log_Position_Invalid_Params_Margin, Margin), Logger.Verbosity.DEFAULT);
                                }
                            }
                        }
                        else // Same value for both dimensions
                        {
                            if (!double.TryParse(margin, out double val))
                            {
                                ok = false;
                                Logger.Log(string.Format(Resources.WebAPI_Log_Position_Using_Default_Equal_X_Y, val, Margin), Logger.Verbosity.DEFAULT);
                            }
                            // Check if positive
                            else if (val >= 0)
                            {
                                Margin.Width = Margin.Height = val;
                            }
                            else
                            {
                                Logger.Log(string.Format(Resources.WebAPI_Log_Position_Invalid_Params_Equal_Margin, Margin), Logger.Verbosity.DEFAULT);
                            }
                        }
                    }
                }
            }

            // Size is read whether or not a position was given, and it is split on ';' without the
            // separator check used for position.
            string size = el.GetAttribute(Resources.WebAPI_Input_Param_Attr_Size);
            if (!string.IsNullOrEmpty(size))
            {
                string[] val = size.Split(split, StringSplitOptions.RemoveEmptyEntries);
                if (val.Length == 2)
                {
                    bool ok = true;
                    if (!double.TryParse(val[0], out double width))
                    {
                        ok = false;
                        Logger.Log(Resources.WebAPI_Log_Size_W_Notation_Error1 + val[0] + Resources.WebAPI_Log_Position_Error2, Logger.Verbosity.DEFAULT);
                    }

                    if (!double.TryParse(val[1], out double height))
                    {
                        ok = false;
                        Logger.Log(Resources.WebAPI_Log_Size_H_Notation_Error1 + val[1] + Resources.WebAPI_Log_Position_Error2, Logger.Verbosity.DEFAULT);
                    }

                    if (!ok)
                    {
                        Logger.Log(string.Format(Resources.WebAPI_Log_Size_Using_Default, Size), Logger.Verbosity.DEFAULT);
                        // Size is the last attribute read, so returning early skips nothing else.
                        return;
                    }

                    // Width and height must be strictly positive, unlike position and margin,
                    // which accept zero: '200;100' sets 200 by 100, while '0;50' keeps 100 by 50
                    // and logs.
                    if (width > 0 && height > 0)
                    {
                        Size.Width = width;
                        Size.Height = height;
                    }
                    else
                    {
                        Logger.Log(string.Format(Resources.WebAPI_Log_Size_Invalid_Params, Size), Logger.Verbosity.DEFAULT);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// The XML and ZIP input types add no members; they differ from WebAPIFileInput only in type.
    /// </summary>
    public class WebAPIXMLFileInput : WebAPIFileInput
    {
        public WebAPIXMLFileInput(string path, string name) : base(path, name)
        {}
    }

    public class WebAPIZIPFileInput : WebAPIFileInput
    {
        public WebAPIZIPFileInput(string path, string name) : base(path, name)
        {}
    }
}
