using System;
using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using System.Xml;
using QuameLor.Core.SignAPI;
using System.IO;
using QuameLor.Core.ClassExtensions;
using System.Collections.Generic;
using SBPDF;
using QuameLor.Core.Properties;
using QuameLor.UserControls;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Stores data from the Web API call relevant to the visual appearance of the signature image as well as its content.
    /// </summary>
    public class WebAPIVisualData : WebAPISigningData
    {
        /// <summary>Location of a visual. May be a URL or an absolute path or URI to any (valid) local file. Not used if ImageType = None.</summary>
        public string ImageSource;
        /// <summary>Type specified by caller to describe Image File.</summary>
        public eImageType ImageType;

        // Next members should ultimately get refactored into means of accessing additional config items...
        private string mProcessedImageLocalFile;
        private bool mSignEmptyField;
        public List<TElPDFSignatureInfo> EmptyFields;
        private byte[] mPDFData;
        private byte[] mImageData;

        private Exception mInputException;
        private Exception mImageException;

        // And likewise other refactoring targets: visual text sections, and gui mode params... (all currently public)
        public WebAPIVisualTextData TextData;
        public WebAPIVisualParams Params;

        public WebAPIVisualData(XmlElement task, bool isPartOfBatch, WebAPIBatchData parent) : base(task, isPartOfBatch, parent) 
        {
            ImageSource = null;
            ImageType = eImageType.Unknown;
            mProcessedImageLocalFile = null;
            SignEmptyField = false;
            EmptyFields = null;
            mPDFData = mImageData = null;
            TextData = null;
            Params = null;
            mInputException = mImageException = null;

            ParseInput();

            // && binds tighter than ||, so a batch task reads its own image only when the parent's
            // type is not None and the parent has no processed local file yet.
            if (!isPartOfBatch || parent.ImageType != eImageType.None && parent.GetProcessedImageLocalFile() == null)
            {
                XmlElement image = task.GetFirstChildWithName(WebAPISignaturePDFJAR.IMAGE);
                if (image != null)
                {
                    try
                    {
                        // ImageSource is still null here, so only the type attribute decides; this
                        // first pass just tests for None before the inner text is decoded. A
                        // failure in either pass is swallowed and leaves the values set so far.
                        ImageType = ParseImageType(image.GetAttribute(WebAPISignaturePDFJAR.ATTR_TYPE), ImageSource);

                        if (ImageType != eImageType.None)
                        {
                            ImageSource = Base64ToString(image.InnerText);
                            // The second pass sees the decoded source, so its scheme can override
                            // the declared type (see ParseImageType).
                            ImageType = ParseImageType(image.GetAttribute(WebAPISignaturePDFJAR.ATTR_TYPE), ImageSource);
                        }
                    }
                    catch (Exception) { }
                }

                Log(String.Format(Messages.Debug_WebAPI_TaskImage, ImageType, ImageSource));
            }

            // A parent value of true is inherited, but a parent value of false still lets the task
            // decide for itself.
            if (!isPartOfBatch || !parent.SignEmptyField)
            {
                //look at signEmptyField
                XmlNodeList nodeList = task.GetElementsByTagName(WebAPISignaturePDFJAR.SIGN_EMPTY_FIELD);
                // GetElementsByTagName searches all descendants, and only the element's presence
                // matters, not its content. For example, one empty element anywhere in the task
                // switches this on.
                SignEmptyField = (nodeList != null && nodeList.Count > 0);

                if (SignEmptyField)
                {
                    Log(Messages.Debug_WebAPI_SignEmptyField);
                }
            }
            else
            {
                Log(Messages.Debug_WebAPI_TaskImageFromParent + parent.SignEmptyField.ToString() + Messages.Debug_WebAPI_PartOfBatch);
                SignEmptyField = parent.SignEmptyField;
            }

            if (!isPartOfBatch || parent.VisualTextData == null)
            {
                XmlElement text = task.GetFirstChildWithName(WebAPISignaturePDFJAR.TEXT);

                // TextData is always created, even with no text element; in that case both Show
                // flags are true and both texts are null.
                TextData = new WebAPIVisualTextData(text);

                Log(String.Format(Messages.Debug_WebAPI_VisualTextHeader, TextData.ShowHeader, Util.StringValueOrNullStr(TextData.HeaderText)));
                Log(String.Format(Messages.Debug_WebAPI_VisualTextText, TextData.ShowText, Util.StringValueOrNullStr(TextData.Text)));
            }
            else
            {
                // The task shares the parent's object rather than a copy.
                TextData = parent.VisualTextData;
            }

            if (!isPartOfBatch || parent.VisualParams == null)
            {

                //look at nogui params
                XmlElement visualParams = task.GetFirstChildWithName(WebAPISignaturePDFJAR.VISUALGUI);
                if (visualParams != null)
                {
                    // Params stays null when the element is missing, and that makes the no-GUI
                    // check fail.
                    Params = new WebAPIVisualParams(visualParams);

                    Log(String.Format(Messages.Debug_WebAPI_PageInfo, Params.Page));

                    Log(Messages.Debug_WebAPI_Placement + Params.Placement.ToString());
                    Log(Messages.Debug_WebAPI_Position  + Params.Position.ToString());
                    Log(Messages.Debug_WebAPI_Size      + Params.Size.ToString());
                    Log(Messages.Debug_WebAPI_Margin    + Params.Margin.ToString());
                }
            }
            else
            {
                // The task shares the parent's object rather than a copy.
                Params = parent.VisualParams;
            }

            ParseOutput(false);

            // This runs last because the check needs Params; its result is also stored in
            // NoGUICompliant by the check itself.
            if (NoGUIRequested)
            {
                bool ok = CheckNoGUICompliance();
            }
        }

        /// <summary>Possible sources of image to be displayed in visualisation of signature</summary>
        public enum eImageType
        {
            /// <summary> Unknown type not understood by Signer </summary>
            Unknown,
            /// <summary>Local file</summary>
            Local,
            /// <summary>URL</summary>
            URL,
            /// <summary>No image to be used</summary>
            None,
        };

       /// <summary>
       /// Boolean indicating whether or not a signature could be applied to an empty SigField in the PDF.
       /// </summary>
        public bool SignEmptyField { get; private set; }

        /// <summary>
        /// Parses a token from the Web API into an appropriate member of the eImageType enumeration 
        /// Early out if a Type was Specified
        /// Else try to deduce one from imagePath or leave as unspecified...(specified differently this may get changed as 
        /// part of parsing to none (if type was not specified but a valid image path was))
        /// unrecognized paths will cause the return of unknown
        /// </summary>
        /// <param name="type">Type of image we've been given - early out if we've recognized it</param>
        /// <param name="imagePath">Path to source of image data (string will be parsed to URI to better determine how to fetch it</param>
        /// <returns></returns>
        public static eImageType ParseImageType(string type, string imagePath)
        {
            // A path scheme overrides any declared type except None. For example, a declared Local
            // with a web path gives URL, an unrecognised type with a file path gives Local, and an
            // unknown path keeps the declared type or Unknown.
            eImageType lType = eImageType.Unknown;
            //allow for client implementations ignoring the type in the string
            if (!String.IsNullOrEmpty(type))
            {
                // The comparison is case-sensitive, so a token differing only in case gives
                // Unknown unless the path decides.
                if (type.Equals(WebAPISignaturePDFJAR.tLOCAL))
                {
                    lType = eImageType.Local;
                }
                else if (type.Equals(WebAPISignaturePDFJAR.tURL))
                {
                    lType = eImageType.URL;
                }
                else if (type.Equals(WebAPISignaturePDFJAR.tNONE))
                {
                    lType = eImageType.None;
                }
            }

            if (lType != eImageType.None)
            {
                if (!String.IsNullOrEmpty(imagePath))
                {
                    // The web prefix is matched case-insensitively.
                    if (WebAPIData.HasWebScheme(imagePath) || imagePath.StartsWith(Constants.sUrlSchemeWeb, StringComparison.OrdinalIgnoreCase))
                    {
                        if (lType != eImageType.URL)
                        {
                            lType = eImageType.URL;
                        }
                    }
                    else if (WebAPIData.HasFileScheme(imagePath))
                    {
                        if (lType != eImageType.Local)
                        {
                            lType = eImageType.Local;
                        }
                    }
                }
            }

            return lType;
        }

        /// <summary>
        /// Set path for local file that is result of a processed ImageSource
        /// </summary>
        public void SetProcessedImageLocalFile(string localImageFile)
        {
            mProcessedImageLocalFile = localImageFile;
        }

        /// <summary>
        /// Get path for local file that is result of a processed ImageSource
        /// </summary>
        public string GetProcessedImageLocalFile()
        {
            return mProcessedImageLocalFile;
        }

        public void FindEmptySignaturesFields(byte[] data)
        {
            EmptyFields = Signer.FindEmptySignatureFields(data);
        }

        /// <summary>
        /// Download any remote resources required for signing (mPdfData and image file if required).
        /// </summary>
        override public void Download()
        {
            // Failures are stored, not thrown; PrepareForProcessing rethrows them later on the
            // worker thread.
            TryDownloadInput();

            TryDownloadImage();
        }

        private void TryDownloadInput()
        {
            try
            {
                Log(Messages.Debug_WebAPI_DownloadPdf);
                mPDFData = DownloadInput();
            }
            catch (Exception ex)
            {
                // The stored exception is rethrown by PrepareForProcessing instead of retrying the
                // download.
                mInputException = ex;
            }
        }

        private void TryDownloadImage()
        {
            if (!String.IsNullOrEmpty(ImageSource))
            {
                try
                {
                    Log(Messages.Debug_WebAPI_DownloadImage);
                    mImageData = DownloadFromUrl(ImageSource);
                }
                catch (Exception ex)
                {
                    mImageException = ex;
                }
            }
        }

        /// <summary>
        ///  Does processing of any kind on data in worker thread prior to main thread handling
        /// </summary>
        public override WebAPIBackgroundTaskResult PrepareForProcessing()
        {
            // The result is cached, including a failed one, so later calls repeat neither the file
            // work nor the image step.
            if (mPrepareResult != null)
            {
                return mPrepareResult;
            }

            // When InputType is neither Local nor URL, mPrepareResult stays null, so null is
            // returned and nothing is cached.
            if (InputType == IOType.Local)
            {
                try
                {
                    Log(Messages.Debug_WebAPI_LocalInput);

                    // There are two copies: the backup keeps the source as received, and only the
                    // display copy is read and later modified.
                    var tempPath = Util.GetTempFile_Backup(true);

                    var tempDisplayPath = Util.GetTempFile_Display(true, Util.AppFileExt);

                    File.Copy(Input, tempPath, true);
                    // The read-only flag is cleared because the copies are to be written to.
                    var success = Util.SetReadOnly_Safe(tempPath, false, false);


                    //! copy of input pdf to file that will be open by app and modified
                    File.Copy(Input, tempDisplayPath, true);
                    var success2 = Util.SetReadOnly_Safe(tempDisplayPath, false, false);

                    //now load into memory w/ tempFile
                    mPDFData = File.ReadAllBytes(tempDisplayPath);

                    if (SignEmptyField)
                    {
                        // EmptyFields is filled only when SignEmptyField is set; otherwise it
                        // keeps its previous value.
                        FindEmptySignaturesFields(mPDFData);
                    }

                    mPrepareResult = new WebAPIBackgroundTaskResult(this, new PDFDocEx(mPDFData, mPDFData.Length, Input, includeReadSettings: false));

                    // For local input the log records the original path only; the URL branch
                    // records the display copy plus the URL.
                    SigLogInfo.SetInputFile(Input, null);
                }
                catch (Exception ex)
                {
                    LogError(Messages.Error_WebAPI_DocumentOpen + ex.ToString());
                    // The error travels in the result instead of being thrown, and the image step
                    // below still runs.
                    mPrepareResult = new WebAPIBackgroundTaskResult(this, new WebAPIDocumentOpenException(Input, ex));
                }
            }
            else if (InputType == IOType.URL)
            {
                try
                {
                    //retry
                    if (mPDFData == null)
                    {
                        // If the earlier Download already failed, its error is reused rather than
                        // fetched again; a download is attempted here only when Download never
                        // ran.
                        if (mInputException != null)
                        {
                            throw mInputException;
                        }
                        else
                        {
                            TryDownloadInput();
                            if (mInputException != null)
                            {
                                throw mInputException;
                            }
                        }
                    }

                    //First we want to write this somewhere else, just so we can send the original back...
                    var tempPath = Util.GetTempFile_Backup(true);

                    Log(Messages.Debug_WebAPI_WriteTempCopy + tempPath);

                    // The backup is written first and the display copy is made from it, so
                    // mPDFData is then re-read from the display copy.
                    File.WriteAllBytes(tempPath, mPDFData);


                    //now we prepare our various temp-copies...
                    //separate temp for display so user can always view source to complete signature even if unexpected markup bugs out the process
                    var tempDisplayPath = Util.GetTempFile_Display(true, Util.AppFileExt);
                    File.Copy(tempPath, tempDisplayPath, true);
                    mPDFData = File.ReadAllBytes(tempDisplayPath);

                    if (SignEmptyField)
                    {
                        FindEmptySignaturesFields(mPDFData);
                    }

                    mPrepareResult = new WebAPIBackgroundTaskResult(this, new PDFDocEx(mPDFData, mPDFData.Length, Input, includeReadSettings: false));

                    SigLogInfo.SetInputFile(tempDisplayPath, Input);
                }
                catch (Exception ex)
                {
                    LogError(Messages.Error_WebAPI_DocumentDownload + ex.ToString());
                    mPrepareResult = new WebAPIBackgroundTaskResult(this, new WebAPIDocumentDownloadException(Input, ex));
                }
            }

            // The image is processed even when the input step failed; an Unknown type matches no
            // branch and keeps any earlier processed path.
            if (!String.IsNullOrEmpty(ImageSource))
            {
                // GetTempFileName already creates the file, which is why the copy below must
                // overwrite.
                var outFile = System.IO.Path.GetTempFileName();

                if (ImageType == eImageType.Local)
                {
                    try
                    {
                        Log(Messages.Debug_WebAPI_LocalImageSource);
                        File.Copy(ImageSource, outFile, true);
                        SetProcessedImageLocalFile(outFile);
                    }
                    catch (Exception ex)
                    {
                        LogError(Messages.Error_WebAPI_ImageCopying + ex.ToString());
                        // A null processed path means no image; an image failure never fails the
                        // document result.
                        SetProcessedImageLocalFile(null);
                    }                  
                }
                else if (ImageType == eImageType.URL)
                {
                    try
                    {
                        //retry if necessary
                        if (mImageData == null)
                        {
                            if (mImageException != null)
                            {
                                throw mImageException;
                            }
                            else
                            {
                                // Unlike the input retry, a download error here is thrown straight
                                // into the catch below.
                                mImageData = DownloadFromUrl(ImageSource);
                            }
                        }
                        File.WriteAllBytes(outFile, mImageData);
                        SetProcessedImageLocalFile(outFile);
                    }
                    catch (Exception ex)
                    {
                        LogError(Messages.Error_WebAPI_ImageWriting + ex.ToString());
                        SetProcessedImageLocalFile(null);
                    }
                }
                else if (ImageType == eImageType.None)
                {
                    Log(Messages.Debug_WebAPI_NoImage);
                    SetProcessedImageLocalFile(null);
                }
            }

            return mPrepareResult;
        }

        /// <summary>
        /// Getter for in-memory PDF data representation
        /// </summary>
        public byte[] GetPDFData()
        {
            return mPDFData;
        }

        public override void ReleaseData()
        {
            if (mPDFData != null)
            {
                Log(Messages.Debug_WebAPI_ReleaseData);
                mPDFData = null;
            }

            mImageData = null;

            // The list is cleared in place, so every holder of this reference sees it emptied.
            EmptyFields?.Clear();
        }

        /// <summary>
        /// NoGUICompliant is written in finally on every path, so it is false when no-GUI was not
        /// requested or when the check throws.
        /// </summary>
        override protected bool CheckNoGUICompliance()
        {
            bool bNoGUICompliance = false;
            try
            {
                if (NoGUIRequested)
                {
                    if (!base.CheckNoGUICompliance())
                    {
                        return bNoGUICompliance;
                    }

                    if (Params == null)
                    {
                        AddNoGUIComplianceError(Resources.Error_WebAPI_NoGUICompliance_VisualParamsMissing);
                        return bNoGUICompliance;
                    }

                    bNoGUICompliance = true;
                }

                return bNoGUICompliance;
            }
            finally
            {
                NoGUICompliant = bNoGUICompliance;
            }
        }
    }
}
