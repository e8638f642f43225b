/*
 * Turns an XML task element into a typed web API task and, for visual signing, gathers the
 * document, image, text and stamp settings it needs. WebAPITask picks a data class from the
 * element's type attribute and can load that data at once: URL input is fetched early through
 * Download, other input goes straight to PrepareForProcessing. WebAPIVisualData fills its settings
 * either from its own element or, inside a batch, from the parent batch data. Download failures
 * are stored rather than thrown, and PrepareForProcessing later copies the data to temp files,
 * rethrows any stored failure and caches one result for later calls.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.SymbolStore;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using SBPDF;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Wraps one task element and the data object chosen for its type; Data stays null when the
    /// type matches none of the known values.
    /// </summary>
    public class WebAPITask : CUSTask
    {
        /// <summary>
        /// Values of the task's type attribute. The constructor compares them ignoring case, so
        /// "Visual" and "VISUAL" both select the visual data class.
        /// </summary>
        public const string TYPE_SIGN = "sign";
        public const string TYPE_VISUAL = "visual";
        public const string TYPE_BATCH = "batch";
        public const string TYPE_CHOOSECERT = "choosecert";
        public const string TYPE_GETVERSION = "getversion";

        public const string PREFIX = "/webapi";
        public const string PARAM_VISUAL = "/webapi_visual";
        public const string PARAM_SIGN = "/webapi_sign";
        public const string PARAM_BATCH = "/webapi_batch";
        public const string PARAM_CHOOSECERT = "/webapi_choosecert";

        public string Type;
        public WebAPIData Data;

        /// <summary>
        /// Set once in the constructor and passed to the chosen data class, which uses it to decide
        /// whether settings come from the parent batch.
        /// </summary>
        private readonly bool mIsPartOfBatch;

        public WebAPITask(XmlElement task, bool loadDataImmediately, bool isPartOfBatch = false, WebAPIBatchData parent = null)
        {
            mIsPartOfBatch = isPartOfBatch;

            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // XmlElement.GetAttribute returns an empty string for a missing attribute, so the
            // check below treats a missing and an empty type the same way.
            Type = task.GetAttribute("type");
            if (string.IsNullOrEmpty(Type))
            {
                throw new ArgumentNullException("type");
            }

            // Only the get-version data class is built from the element alone; each other class
            // also receives the batch flag and the parent.
            if (Type.Equals(TYPE_VISUAL, StringComparison.CurrentCultureIgnoreCase))
            {
                Data = new WebAPIVisualData(task, mIsPartOfBatch, parent);
            }
            else if (Type.Equals(TYPE_SIGN, StringComparison.CurrentCultureIgnoreCase))
            {
                Data = new WebAPISignData(task, mIsPartOfBatch, parent);
            }
            else if (Type.Equals(TYPE_BATCH, StringComparison.CurrentCultureIgnoreCase))
            {
                Data = new WebAPIBatchData(task, mIsPartOfBatch, parent);
            }
            else if (Type.Equals(TYPE_CHOOSECERT, StringComparison.CurrentCultureIgnoreCase))
            {
                Data = new WebAPIChooseCertData(task, mIsPartOfBatch, parent);
            }
            else if (Type.Equals(TYPE_GETVERSION, StringComparison.CurrentCultureIgnoreCase))
            {
                Data = new WebAPIGetVersionData(task);
            }

            // For URL input only the download runs here, and PrepareForProcessing is left for
            // later. Any other input type is prepared at once, and that result is cached by the
            // data object.
            if (loadDataImmediately && Data != null)
            {
                if (Data.InputType == WebAPIData.IOType.URL)
                {
                    Data.Download();
                }
                else
                {
                    Data.PrepareForProcessing();
                }
            }
        }

        public bool IsPartOfBatch()
        {
            return mIsPartOfBatch;
        }
    }

    /// <summary>
    /// Fills the inherited timestamp server fields and logs every value, passing the password
    /// through Util.HidePasswordInRelease before it is written.
    /// </summary>
    public class WebAPITimestampParams : TSAParams
    {
        public WebAPITimestampParams(string url, string username, string password, bool required, bool allowed)
        {
            Url = url;
            User = username;
            Password = password;
            Required = required;
            Allowed = allowed;

            const string format = "<webapi_timestampparams>\n\turl = {0}\n\tusername = {1}\n\tpassword = {2}\n\trequired = {3}\n\tallowed = {4}\n</webapi_timestampparams>";
            Logger.Log(string.Format(format, new object[]
                {
                    url.StringValueOrNullStr(),
                    username.StringValueOrNullStr(),
                    Util.HidePasswordInRelease(password).StringValueOrNullStr(),
                    required,
                    allowed
                }
            ), Logger.Verbosity.DEFAULT);
        }

        public bool Required { get; private set; }
        public bool Allowed { get; private set; }
    }

    /// <summary>
    /// Holds everything a visual signature task needs: the input PDF bytes, an optional stamp
    /// image, text and placement settings, and the empty signature fields to fill.
    /// </summary>
    public class WebAPIVisualData : WebAPISigningData
    {
        /// <summary>
        /// An image path starting with this is downloaded even without a full scheme check.
        /// </summary>
        private const string HTTP_PREFIX = "http";

        public enum eImageType
        {
            Unknown,
            Local,
            URL,
            None
        }

        public string ImageSource;
        public eImageType ImageType;
        /// <summary>
        /// Path of the temp copy of the image made by PrepareForProcessing, or null when no image
        /// is available or none was requested.
        /// </summary>
        private string mLocalImageFile;
        public bool SignEmptyField { get; private set; }
        public List<SBPDF.TElPDFSignatureInfo> EmptyFields;
        private byte[] mPDFData;
        private byte[] mImageData;
        public WebAPIVisualTextData TextData;
        public WebAPIVisualParams Params;
        /// <summary>
        /// Failures from Download are kept here so that PrepareForProcessing can rethrow them
        /// inside its own error handling, instead of fetching again or failing during the early
        /// download.
        /// </summary>
        private Exception mPDFDataDownloadException;
        private Exception mImageDataDownloadException;

        public WebAPIVisualData(XmlElement task, bool isPartOfBatch, WebAPIBatchData parent)
            : base(task, isPartOfBatch, parent)
        {
            ImageSource = null;
            ImageType = eImageType.Unknown;
            mLocalImageFile = null;
            SignEmptyField = false;
            EmptyFields = null;
            mPDFData = mImageData = null;
            TextData = null;
            Params = null;
            mPDFDataDownloadException = mImageDataDownloadException = null;

            ParseInput(true);

            // The && binds tighter than ||, so the image holder is read when the task is not in a
            // batch, or when the parent's image type is not None and the parent has no processed
            // image file of its own.
            if (!isPartOfBatch || parent.ImageType != eImageType.None && parent.GetProcessedImageLocalFile() == null)
            {
                var imgElGroup = task.GetFirstChildWithName("imageholder");
                if (imgElGroup != null)
                {
                    try
                    {
                        // ImageSource is still null here, so only the type attribute counts. If
                        // that gives None, the element's text is never read and no image is used.
                        ImageType = ParseImageType(imgElGroup.GetAttribute("type"), ImageSource);
                        if (ImageType != eImageType.None)
                        {
                            ImageSource = Base64ToString(imgElGroup.InnerText);
                            ImageType = ParseImageType(imgElGroup.GetAttribute("type"), ImageSource);
                        }
                    }
                    catch (Exception)
                    {
                        //ignore failure
                    }
                }

                Log(string.Format("<webapi_visual>\n\timagesource = {0}\n\timagedata={1}\n</webapi_visual>", ImageType, ImageSource));
            }

            if (!isPartOfBatch || !parent.SignEmptyField)
            {
                // GetElementsByTagName searches all descendants, and the element's presence alone
                // turns the option on, whatever its content.
                var signEmptyFieldEl = task.GetElementsByTagName("tr_empty_signature");
                SignEmptyField = signEmptyFieldEl != null && signEmptyFieldEl.Count > 0;
                if (SignEmptyField)
                {
                    Log("<webapi_visual>\n\ttr_empty_signature=true\n</webapi_visual>");
                }
            }
            else
            {
                Log("<webapi_visual>\n\t(from parent) tr_empty_signature = " + parent.SignEmptyField + "</webapi_visual>");
                SignEmptyField = parent.SignEmptyField;
            }

            //text
            if (!isPartOfBatch || parent.VisualTextData == null)
            {
                TextData = new WebAPIVisualTextData(task.GetFirstChildWithName("visualization"));
                Log(string.Format("<webapi_visual>\n\t<webapi_header>\n\t\tshow={0}\n\t\ttext={1}\n\t</webapi_header>\n</webapi_visual>", new object[] { TextData.ShowHeader, TextData.HeaderText.StringValueOrNullStr() }));
                Log(string.Format("<webapi_visual>\n\t<webapi_text>\n\t\tshow={0}\n\t\ttext={1}\n\t</webapi_text>\n</webapi_visual>", new object[] { TextData.ShowText, TextData.Text.StringValueOrNullStr() }));
            }
            else
            {
                TextData = parent.VisualTextData;
            }

            //params
            if (!isPartOfBatch || parent.VisualParams == null)
            {
                var placementEl = task.GetFirstChildWithName("stamp");
                if (placementEl != null)
                {
                    Params = new WebAPIVisualParams(placementEl);
                    Log(string.Format("<webapi_visual>\n\t<webapi_placement>\n\t\tpage={0}", new object[] { Params.Page }));
                    Log("<webapi_visual>\n\t\tplacement=" + Params.Placement + "</webapi_placement>\n</webapi_visual>");
                    Log("<webapi_visual>\n\t\tposition=" + Params.Position + "</webapi_placement>\n</webapi_visual>");
                    Log("<webapi_visual>\n\t\tsize=" + Params.Size + "</webapi_placement>\n</webapi_visual>");
                    Log("<webapi_visual>\n\t\tmargin=" + Params.Margin + "</webapi_placement>\n</webapi_visual>");
                }
            }
            else
            {
                Params = parent.VisualParams;
            }

            ParseOutput(false, true);

            if (NoGUIRequested)
            {
                CheckNoGUICompliance();
            }
        }

        /// <summary>
        /// Maps the type attribute, which is matched case-sensitively so "Local" gives Unknown, and
        /// then lets the path's scheme correct it. None is never overridden. A path with neither
        /// scheme keeps the attribute's result.
        /// </summary>
        public static eImageType ParseImageType(string type, string imagePath)
        {
            eImageType imgType = eImageType.Unknown;

            if (!string.IsNullOrEmpty(type))
            {
                if (type.Equals("local"))
                {
                    imgType = eImageType.Local;
                }
                else if (type.Equals("url"))
                {
                    imgType = eImageType.URL;
                }
                else if (type.Equals("none"))
                {
                    imgType = eImageType.None;
                }
            }

            if (imgType != eImageType.None)
            {
                if (!string.IsNullOrEmpty(imagePath))
                {
                    // The prefix test is case-insensitive, so any path beginning with "http" or
                    // "HTTP" counts as a URL even when HasWebScheme rejects it.
                    if (HasWebScheme(imagePath) || imagePath.StartsWith(HTTP_PREFIX, StringComparison.OrdinalIgnoreCase))
                    {
                        if (imgType != eImageType.URL)
                        {
                            imgType = eImageType.URL;
                        }
                    }
                    else if (HasFileScheme(imagePath))
                    {
                        if (imgType != eImageType.Local)
                        {
                            imgType = eImageType.Local;
                        }
                    }
                }
            }

            return imgType;
        }

        public void SetProcessedImageLocalFile(string localImageFile)
        {
            mLocalImageFile = localImageFile;
        }

        public string GetProcessedImageLocalFile()
        {
            return mLocalImageFile;
        }

        /// <summary>
        /// Scans the bytes with a null open password; the matching fields replace any earlier list.
        /// </summary>
        public void FindEmptySignaturesFields(byte[] documentBytes, string openPass)
        {
            EmptyFields = Signer.FindEmptySignatureFields(documentBytes, openPass);
        }

        /// <summary>
        /// Each download catches its own failure, so a failed PDF download does not stop the image
        /// download.
        /// </summary>
        public override void Download()
        {
            DownloadInputData();
            DownloadImage();
        }

        private void DownloadInputData()
        {
            try
            {
                Log("Downloading input file...");
                mPDFData = DownloadInput();
            }
            catch (Exception e)
            {
                mPDFDataDownloadException = e;
            }
        }

        private void DownloadImage()
        {
            if (!string.IsNullOrEmpty(ImageSource))
            {
                try
                {
                    Log("Downloading image...");
                    mImageData = DownloadFromUrl(ImageSource);
                }
                catch (Exception e)
                {
                    mImageDataDownloadException = e;
                }
            }
        }

        public override WebAPIBackgroundTaskResult PrepareForProcessing()
        {
            // The first result is returned on every later call, even after ReleaseData, in which
            // case GetPDFData then returns null.
            if (mPrepareResult != null)
            {
                return mPrepareResult;
            }

            //input data
            if (InputType == IOType.Local)
            {
                try
                {
                    Log("Localizing input file...");

                    // The input is copied twice, to a backup temp file and to a display temp file.
                    // The PDF bytes are read from the display copy, not from the caller's file.
                    var tmpFileOriginal = Util.GetTempFile_Backup(true);
                    var tmpFileProcessed = Util.GetTempFile_Display(true, ".pdf");

                    File.Copy(Input, tmpFileOriginal, true);
                    // File.Copy carries the source file's attributes to the copy, so each copy is
                    // passed to Util.SetReadOnly_Safe with false.
                    Util.SetReadOnly_Safe(tmpFileOriginal, false);

                    File.Copy(Input, tmpFileProcessed, true);
                    Util.SetReadOnly_Safe(tmpFileProcessed, false);

                    mPDFData = File.ReadAllBytes(tmpFileProcessed);

                    if (SignEmptyField)
                    {
                        FindEmptySignaturesFields(mPDFData, null);
                    }

                    mPrepareResult = new WebAPIBackgroundTaskResult(this, new PDFDocEx(mPDFData, mPDFData.Length, Input, false));
                    SigLogInfo.SetInputFile(Input, null);
                }
                catch (Exception e)
                {
                    LogError("Failed to localize input file: " + e);
                    // Errors are returned inside the result rather than thrown, and this failed
                    // result is cached like a successful one.
                    mPrepareResult = new WebAPIBackgroundTaskResult(this, new WebAPIDocumentOpenException(Input, e));
                }
            }
            else if (InputType == IOType.URL)
            {
                try
                {
                    // A download that already failed is rethrown and not tried again. The download
                    // is only attempted here when nothing was fetched earlier.
                    if (mPDFData == null)
                    {
                        if (mPDFDataDownloadException != null)
                        {
                            throw mPDFDataDownloadException;
                        }
                        DownloadInputData();
                        if (mPDFDataDownloadException != null)
                        {
                            throw mPDFDataDownloadException;
                        }
                    }

                    //save downloaded input data
                    var tmpFileDownloaded = Util.GetTempFile_Backup(true);
                    Log("Saving downloaded input file to " + tmpFileDownloaded);
                    File.WriteAllBytes(tmpFileDownloaded, mPDFData);

                    //process downloaded input data
                    var tmpFileProcessed = Util.GetTempFile_Display(true, ".pdf");
                    File.Copy(tmpFileDownloaded, tmpFileProcessed, true);
                    mPDFData = File.ReadAllBytes(tmpFileProcessed);

                    if (SignEmptyField)
                    {
                        FindEmptySignaturesFields(mPDFData, null);
                    }

                    mPrepareResult = new WebAPIBackgroundTaskResult(this, new PDFDocEx(mPDFData, mPDFData.Length, Input, false));
                    // For URL input the log records the processed temp file together with the
                    // original URL, while local input records only the caller's path.
                    SigLogInfo.SetInputFile(tmpFileProcessed, Input);
                }
                catch (Exception e)
                {
                    LogError("Failed to process input file: " + e);
                    mPrepareResult = new WebAPIBackgroundTaskResult(this, new WebAPIDocumentDownloadException(Input, e));
                }
            }

            //image data
            if (!string.IsNullOrEmpty(ImageSource))
            {
                // Path.GetTempFileName creates an empty file at once; the copy or write below
                // replaces its content.
                var tmpFileImage = Path.GetTempFileName();
                if (ImageType == eImageType.Local)
                {
                    try
                    {
                        Log("Localizing image file...");

                        File.Copy(ImageSource, tmpFileImage, true);
                        SetProcessedImageLocalFile(tmpFileImage);
                    }
                    catch (Exception e)
                    {
                        LogError("Failed to localize image file: " + e);
                        // A failed copy leaves no processed image file, and the error is only
                        // logged; it does not change the cached result.
                        SetProcessedImageLocalFile(null);
                    }
                }
                else if (ImageType == eImageType.URL)
                {
                    try
                    {
                        // This follows the same rule as the input step: reuse bytes fetched
                        // earlier, rethrow an earlier download failure, or download now.
                        if (mImageData == null)
                        {
                            if (mImageDataDownloadException != null)
                            {
                                throw mImageDataDownloadException;
                            }

                            mImageData = DownloadFromUrl(ImageSource);
                        }

                        File.WriteAllBytes(tmpFileImage, mImageData);
                        SetProcessedImageLocalFile(tmpFileImage);
                    }
                    catch (Exception e)
                    {
                        LogError("Failed to process image file: " + e);
                        SetProcessedImageLocalFile(null);
                    }
                }
                else if (ImageType == eImageType.None)
                {
                    Log("Image will not be drawn.");
                    SetProcessedImageLocalFile(null);
                }
            }

            // When the input type is neither Local nor URL this is null. Because null is not
            // cached, the next call runs the image step again.
            return mPrepareResult;
        }

        public byte[] GetPDFData()
        {
            return mPDFData;
        }

        /// <summary>
        /// Drops the byte arrays and the field list but keeps mPrepareResult and the processed
        /// image path.
        /// </summary>
        public override void ReleaseData()
        {
            if (mPDFData != null)
            {
                Log("Unloading input data.");
                mPDFData = null;
            }
            mImageData = null;

            EmptyFields?.Clear();
        }

        protected override bool CheckNoGUICompliance()
        {
            // NoGUICompliant is set from retVal in the finally block on every return. It therefore
            // becomes false when no-GUI mode was not requested, when the base checks fail, or when
            // Params is missing.
            bool retVal = false;

            try
            {
                if (NoGUIRequested)
                {
                    if(!base.CheckNoGUICompliance())
                    {
                        return retVal;
                    }
                    

                    if (Params == null)
                    {
                        AddNoGUIComplianceError(Resources.Error_WebAPI_NoGUICompliance_VisualParamsMissing);
                        return retVal;
                    }

                    retVal = true;
                }
                return retVal;
            }
            finally
            {
                NoGUICompliant = retVal;
            }
        }
    }

    /// <summary>
    /// Reads the header and body text settings from the direct child elements of a visualization
    /// element.
    /// </summary>
    public class WebAPIVisualTextData
    {
        public WebAPIVisualTextData(XmlElement el)
        {
            // Both parts default to shown, so a missing element, or a missing or unparsable show
            // attribute, leaves them visible with whatever text was read.
            ShowHeader = ShowText = true;

            if (el == null)
            {
                return;
            }

            // Only direct element children are checked, by LocalName, so namespace prefixes do not
            // matter. A repeated element overwrites the earlier one.
            foreach (XmlElement n in el.ChildNodes.OfType<XmlElement>())
            {
                if ("header".Equals(n.LocalName))
                {
                    // bool.TryParse accepts "true" or "false" in any case. Any other value leaves
                    // the earlier setting, so a second header without show keeps a false from the
                    // first and its text is ignored.
                    if (bool.TryParse(n.GetAttribute("show"), out var show))
                    {
                        ShowHeader = show;
                    }

                    // Text is stored only while the part is shown. With show="false" the text
                    // stays null, unless an earlier element of the same name already set it.
                    if (ShowHeader)
                    {
                        HeaderText = n.InnerText;
                    }
                }
                else if ("text".Equals(n.LocalName))
                {
                    if (bool.TryParse(n.GetAttribute("show"), out var show))
                    {
                        ShowText = show;
                    }

                    if (ShowText)
                    {
                        Text = n.InnerText;
                    }
                }
            }
        }

        public bool ShowHeader { get; private set; }
        public bool ShowText { get; private set; }
        public string HeaderText { get; private set; }
        public string Text { get; private set; }

        public string GetProcessedHeaderText()
        {
            // Built from the stored text on each call rather than cached, so every call runs the
            // template processing again.
            return Util.ProcessVisualizationDateTimeTemplates(HeaderText);
        }

        public string GetProcessedText()
        {
            return Util.ProcessVisualizationDateTimeTemplates(Text);
        }
    }
}
