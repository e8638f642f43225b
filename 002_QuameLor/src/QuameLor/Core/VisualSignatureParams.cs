/*
 * Holds where and how big a visual signature is: its page, position, size and optional image path.
 * The values can come from an existing empty PDF signature field, from a web API placement
 * request, or from the signature.xml placement file. Load chooses which placement file to read,
 * parses it into the public fields and stores any exception in LoadFailure instead of throwing.
 * Save writes the same XML shape back to the application data folder and rethrows errors.
 * GetRectangleOnPage and GetEmptyFieldRectangle turn the stored numbers into rectangles for the
 * PDF library or for drawing.
 */
using System;
using System.Xml;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    /// <summary>
    /// Class for glueing the visual signature parameters all together.
    /// </summary>
    public class VisualSignatureParams
    {
        /// <summary>
        /// Load, Save and DeleteConfigurationFile join this name to Util.GetApplicationDataFolder()
        /// by plain string concatenation, so that folder string must already end with a path
        /// separator.
        /// </summary>
        public const string FILENAME = "signature.xml";
        /// <summary>The placement file's name, as messages about it name it.</summary>
        public const string VIS_PARAM_FILE = FILENAME;
        /// <summary>
        /// Save writes "rectangle", "x", "y", "width" and "height" as literals, so those literals
        /// must stay equal to these keys or Load will no longer find the rectangle.
        /// </summary>
        private const string KEY_SIGNATURE = "signature";
        private const string KEY_PAGE = "page";
        private const string KEY_RECTANGLE = "rectangle";
        private const string KEY_IMAGE = "image";
        private const string KEY_X = "x";
        private const string KEY_Y = "y";
        private const string KEY_WIDTH = "width";
        private const string KEY_HEIGHT = "height";

        /// <summary>
        /// One-based page number. The default constructor starts it at 1, and the SBPDF constructor
        /// adds one to the library's page index.
        /// </summary>
        public int Page;
        /// <summary>
        /// The position and size fields are public fields rather than properties so that Load can
        /// pass them straight to TryParse as out arguments.
        /// </summary>
        public double HorPos;
        public double HorSize;
        public double VerPos;
        public double VerSize;
        public string ImagePath;
        /// <summary>
        /// True only when one of the two empty-field constructors received a non-null field.
        /// </summary>
        public bool SigningEmptyField { get; private set; }
        public string EmptyFieldName { get; private set; }
        /// <summary>
        /// Set by Load when any exception escapes parsing. Null means the load finished, though
        /// single bad values may still have been logged and left at zero.
        /// </summary>
        public Exception LoadFailure;
        /// <summary>
        /// The path Load actually read. After a failed copy this can be the installation-folder
        /// file instead of the application data file.
        /// </summary>
        public string FilePath;
        /// <summary>
        /// True only when Load was given a non-blank override path that exists on disk.
        /// </summary>
        public bool Overriden;

        /// <summary>
        /// With these defaults all four rectangle values are zero, so GetRectangleErrors reports
        /// every one of them.
        /// </summary>
        public VisualSignatureParams()
        {
            Page = 1;
            HorPos = HorSize = VerPos = VerSize = 0;
        }

        public VisualSignatureParams(SBPDF.TElPDFSignatureInfo emptySignatureField)
        {
            // A null field leaves Page at 0 rather than 1, because the default constructor is not
            // chained; every other value stays zero and SigningEmptyField stays false.
            if (emptySignatureField != null)
            {
                // The SBPDF page index starts at zero, so index 0 becomes page 1.
                Page = emptySignatureField.Page + 1;
                HorPos = emptySignatureField.OffsetX;
                HorSize = emptySignatureField.Width;
                VerPos = emptySignatureField.OffsetY;
                VerSize = emptySignatureField.Height;
                SigningEmptyField = true;
                EmptyFieldName = emptySignatureField.FieldName;
            }
        }

        public VisualSignatureParams(EmptySignatureFieldInfo emptySignatureField)
        {
            if (emptySignatureField != null)
            {
                // This field type's page is copied unchanged, with no one added.
                Page = emptySignatureField.Page;
                HorPos = emptySignatureField.X;
                HorSize = emptySignatureField.Width;
                VerPos = emptySignatureField.Y;
                VerSize = emptySignatureField.Height;
                SigningEmptyField = true;
                EmptyFieldName = emptySignatureField.Name;
            }
        }

        public VisualSignatureParams(CustomUrlScheme.WebAPI.WebAPIVisualParams visualParams, pdftron.PDF.Page docPage)
        {
            if (visualParams == null)
            {
                // Returning here leaves Page at 0 and the rectangle empty, the same as a null
                // field in the other constructors.
                return;
            }
            HorSize = visualParams.Size.Width;
            VerSize = visualParams.Size.Height;
            Page = visualParams.Page;

            // Positions are offsets from the page's top-left corner. docPage must be non-null for
            // the three placements that read page width or height. A placement not listed below
            // leaves HorPos and VerPos at 0.
            switch (visualParams.Placement)
            {
                case CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.Coords:
                    HorPos = visualParams.Position.X;
                    VerPos = visualParams.Position.Y;
                    break;

                case CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.TopLeft:
                    HorPos = visualParams.Margin.Width;
                    VerPos = visualParams.Margin.Height;
                    break;

                case CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.TopRight:
                    // Example: page width 612, margin width 20, signature width 150 gives HorPos =
                    // 612 - 20 - 150 = 442, so the right edge sits 20 units from the page edge.
                    HorPos = docPage.GetPageWidth() - visualParams.Margin.Width - visualParams.Size.Width;
                    VerPos = visualParams.Margin.Height;
                    break;

                case CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.BottomLeft:
                    HorPos = visualParams.Margin.Width;
                    // Example: page height 792, margin height 30, signature height 60 gives VerPos
                    // = 792 - 30 - 60 = 702.
                    VerPos = docPage.GetPageHeight() - visualParams.Margin.Height - visualParams.Size.Height;
                    break;

                case CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.BottomRight:
                    HorPos = docPage.GetPageWidth() - visualParams.Margin.Width - visualParams.Size.Width;
                    VerPos = docPage.GetPageHeight() - visualParams.Margin.Height - visualParams.Size.Height;
                    break;
            }
        }
        
        /// <summary>
        /// Sets rectangle parameters in the page, so that the visual signature
        /// will be placed correctly.
        /// </summary>
        /// <param name="page">Current visual signature page</param>
        public pdftron.PDF.Rect GetRectangleOnPage(ref pdftron.PDF.Page page)
        {
            // With no page there is no height to flip against, so the stored values are used
            // directly as corner coordinates.
            if (page == null)
            {
                return new pdftron.PDF.Rect(HorPos, VerPos, HorPos + HorSize, VerPos + VerSize);
            }
            else
            {
                // VerPos is counted from the top edge here and flipped into the media box's upward
                // y axis. Example: height 792, VerPos 100, VerSize 50 gives y from 642 to 692.
                pdftron.PDF.Rect mediaBox = page.GetMediaBox();
                return new pdftron.PDF.Rect(HorPos, mediaBox.Height() - (VerPos + VerSize), HorPos + HorSize, mediaBox.Height() - VerPos);
            }
        }

        /// <summary>
        /// Returns an empty string when all four values are positive. Each failing value adds its
        /// formatted resource message followed by the log bullet. Zero counts as invalid, so a
        /// signature placed exactly at the page edge is reported. Page and ImagePath are not
        /// checked.
        /// </summary>
        public string GetRectangleErrors()
        {
            string retval = "";

            if (HorPos <= 0)
            {
                retval += string.Format(Properties.Resources.SignatureConfigFile_InvalidHorizontalPosition + Common.BULLET_FOR_LOGS, HorPos);
            }
            if (HorSize <= 0)
            {
                retval += string.Format(Properties.Resources.SignatureConfigFile_InvalidHorizontalSize + Common.BULLET_FOR_LOGS, HorSize);
            }
            if (VerPos <= 0)
            {
                retval += string.Format(Properties.Resources.SignatureConfigFile_InvalidVerticalPosition + Common.BULLET_FOR_LOGS, VerPos);
            }
            if (VerSize <= 0)
            {
                retval += string.Format(Properties.Resources.SignatureConfigFile_InvalidVerticalSize + Common.BULLET_FOR_LOGS, VerSize);
            }

            return retval;
        }

        public System.Drawing.Rectangle GetEmptyFieldRectangle()
        {
            // The int casts drop the fraction toward zero, so 10.9 becomes 10 and the drawn
            // rectangle can be up to one unit smaller.
            return new System.Drawing.Rectangle((int)HorPos, (int)VerPos, (int)HorSize, (int)VerSize);
        }


        /// <summary>
        /// Load visual signature parameters from a configuration file.
        /// </summary>
        /// <returns>The newly loaded VisualSignatureParams object.</returns>
        public static VisualSignatureParams Load(string overridingConfigFile=null)
        {
            // Paired with the Unindent in the finally block, so the log indentation is restored
            // even when loading fails.
            Logger.Indent();

            Logger.Log("Loading signature placement info from file: " + overridingConfigFile, Logger.Verbosity.DEFAULT);

            Util.CheckInitialized();

            VisualSignatureParams retval = new VisualSignatureParams();
            try
            {
                // The override applies only when its path is non-blank and the file exists.
                // Otherwise Load falls back to the application data file.
                retval.Overriden = !string.IsNullOrWhiteSpace(overridingConfigFile);
                if (retval.Overriden)
                {
                    if (!System.IO.File.Exists(overridingConfigFile))
                    {
                        Logger.Log("Overriding signature config file doesn't exist", Logger.Verbosity.DEFAULT);
                        retval.Overriden = false;
                    }
                }

                string fileName = retval.Overriden ? overridingConfigFile : Util.GetApplicationDataFolder() + VisualSignatureParams.FILENAME;

                if (!retval.Overriden)
                {
                    //See if we have placement info stored in the installation folder.
                    //Reason: QuameLor may need to run with elevated privileges (additional software modules) and when browsed via CrossSigner from a portal,
                    //        we can't be sure about having write access to the folder containing FILENAME.
                    System.DateTime localDate = System.IO.File.Exists(fileName) ? System.IO.File.GetLastWriteTimeUtc(fileName) : System.DateTime.MinValue;
                    // A file that does not exist counts as DateTime.MinValue. So the
                    // installation-folder copy is used whenever it exists and the application data
                    // file does not, and it is never used when it is itself missing.
                    string installDirVersionSignatureVSPFileName = System.IO.Path.Combine(Common.InstallDir, VisualSignatureParams.FILENAME);
                    System.DateTime remoteDate = System.IO.File.Exists(installDirVersionSignatureVSPFileName) ? System.IO.File.GetLastWriteTimeUtc(installDirVersionSignatureVSPFileName) : System.DateTime.MinValue;
                    // The installation-folder file must be strictly newer; equal write times keep
                    // the application data file.
                    if (remoteDate.CompareTo(localDate) == 1)
                    {
                        try
                        {
                            Logger.Log(Common.BULLET_FOR_LOGS + "Overriding signature placement info file at:" + fileName, Logger.Verbosity.DEFAULT);
                            // Copying overwrites the application data file. The source is then
                            // deleted so that it is applied once, and a failed delete is ignored.
                            System.IO.File.Copy(installDirVersionSignatureVSPFileName, fileName, true);

                            Logger.Log("...done.", Logger.Verbosity.DEFAULT);

                            try
                            {
                                System.IO.File.Delete(installDirVersionSignatureVSPFileName);
                            }
                            catch (Exception)
                            {
                            }

                        }
                        catch (Exception err)
                        {
                            Logger.Log("Error when overriding signature placement info: " + err.Message, Logger.Verbosity.DEFAULT);
                            // When the copy fails, this run reads the installation-folder file
                            // directly and leaves the application data file as it was.
                            fileName = installDirVersionSignatureVSPFileName;
                        }
                    }
                }

                retval.FilePath = fileName;

                Logger.Log("VSP path: " + fileName, Logger.Verbosity.DEFAULT);

                // A missing or unreadable file throws here and lands in the outer catch, which
                // leaves the defaults (page 1, empty rectangle) with LoadFailure set.
                using (System.IO.FileStream fs = System.IO.File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fs, Util.CreateXMLInjectionPreventingSettings()))
                {
                    XmlDocument signatureConfiguration = new XmlDocument();
                    signatureConfiguration.Load(reader);

                    // Only the first signature element is read, and non-element children such as
                    // comments are skipped. A repeated page or rectangle element overwrites the
                    // earlier values.
                    XmlNodeList signatureList = signatureConfiguration.GetElementsByTagName(KEY_SIGNATURE);
                    if (signatureList == null || signatureList.Count == 0)
                    {
                        Logger.Log("No signature info", Logger.Verbosity.DEFAULT);
                    }
                    else
                    {
                        foreach (XmlNode node in signatureList[0].ChildNodes)
                        {
                            XmlElement key = node as XmlElement;
                            if (key == null)
                                continue;
                            if (key.Name.Equals(KEY_PAGE))
                            {
                                // A failed parse sets Page to 0, because TryParse always assigns
                                // its out argument.
                                int.TryParse(key.InnerText, out retval.Page);
                            }
                            else if (key.Name.Equals(KEY_RECTANGLE))
                            {
                                // Attributes are parsed in the order x, width, y, height, and the
                                // chain stops at the first bad one. That value becomes 0 and the
                                // later ones keep what they had before. Parsing uses the current
                                // culture, the same culture Save's ToString uses.
                                if (!double.TryParse(key.GetAttribute(KEY_X), out retval.HorPos))
                                {
                                    Logger.Log("Error: Invalid signature parameter X: " + key.GetAttribute(KEY_X), Logger.Verbosity.DEFAULT);
                                }
                                else if (!double.TryParse(key.GetAttribute(KEY_WIDTH), out retval.HorSize))
                                {
                                    Logger.Log("Error: Invalid rectangle width: " + key.GetAttribute(KEY_WIDTH), Logger.Verbosity.DEFAULT);
                                }
                                else if (!double.TryParse(key.GetAttribute(KEY_Y), out retval.VerPos))
                                {
                                    Logger.Log("Error: Invalid signature parameter Y: " + key.GetAttribute(KEY_Y), Logger.Verbosity.DEFAULT);
                                }
                                else if (!double.TryParse(key.GetAttribute(KEY_HEIGHT), out retval.VerSize))
                                {
                                    Logger.Log("Error: Invalid rectangle height: " + key.GetAttribute(KEY_HEIGHT), Logger.Verbosity.DEFAULT);
                                }
                            }
                            else if (key.Name.Equals(KEY_IMAGE))
                            {
                                try
                                {
                                    // ImagePath is assigned before the copy, so it stays set even
                                    // when the copy throws. The returned copy path is not used
                                    // here.
                                    retval.ImagePath = key.InnerText;
                                    string copyPath = Util.CreateSignatureImageCopy(key.InnerText);
                                }
                                catch (Exception)
                                {
                                    Logger.Log("Error: File not found: " + key.InnerText, Logger.Verbosity.DEFAULT);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Values parsed before the exception are kept, so callers must check LoadFailure
                // rather than trust the returned object alone.
                Logger.Log("Error loading signature placement info: " + err.ToString(), Logger.Verbosity.DEFAULT);
                retval.LoadFailure = err;
            }
            finally
            {
                Logger.Log("...done", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }

            return retval;
        }

        /// <summary>
        /// Save visual signature parameters to a configuration file
        /// </summary>
        /// <returns>Save status.</returns>
        public bool Save()
        {
            Logger.Indent();

            // Util.CheckInitialized runs first, before any file is touched.
            Logger.Log("Saving signature placement info to file: ", Logger.Verbosity.DEFAULT);
            Util.CheckInitialized();

            bool retval = false;
            try
            {
                // Save always writes to the application data file, even when Load read an override
                // or installation-folder file. FileMode.Create empties an existing file first.
                using (System.IO.FileStream fs = System.IO.File.Open(Util.GetApplicationDataFolder() + VisualSignatureParams.FILENAME, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    XmlDocument signatureConfiguration = new XmlDocument();

                    // The XML declaration must be added before the signature element, which
                    // becomes the document's single root.
                    XmlNode rootElement = signatureConfiguration.AppendChild(signatureConfiguration.CreateXmlDeclaration("1.0", "UTF-8", null));

                    //signatureParams is the sub-element for signature.
                    XmlElement signatureParams = signatureConfiguration.CreateElement(KEY_SIGNATURE);
                    XmlNode signatureEntry = signatureConfiguration.AppendChild(signatureParams);

                    //page is the sub-element for page where we want to put the signature.
                    XmlElement pageElement = signatureConfiguration.CreateElement(KEY_PAGE);
                    XmlNode pageText = pageElement.AppendChild(signatureConfiguration.CreateTextNode(this.Page.ToString()));
                    XmlNode pageEntry = signatureParams.AppendChild(pageElement);

                    //rectProp is the sub-element that contains all the information of the signature rectangle. 
                    //The attributes instead:
                    //x -> the horizontal location of the bottom-left corner of the rectangle.
                    //y -> the vertical location of the bottom-left corner of the rectangle.
                    //width -> the width of the rectangle.
                    //height -> the height of the rectangle. 
                    XmlElement rectProp = signatureConfiguration.CreateElement("rectangle");
                    // Values are written with the current culture's number format, the same one
                    // Load's TryParse expects.
                    rectProp.SetAttribute("x", this.HorPos.ToString());
                    rectProp.SetAttribute("width", this.HorSize.ToString());
                    rectProp.SetAttribute("y", this.VerPos.ToString());
                    rectProp.SetAttribute("height", this.VerSize.ToString());

                    XmlNode rectPropEntry = signatureParams.AppendChild(rectProp);

                    // With no image path the image element is left out, so a later Load leaves
                    // ImagePath null.
                    if (!string.IsNullOrEmpty(this.ImagePath))
                    {
                        XmlElement imagePathElement = signatureConfiguration.CreateElement(KEY_IMAGE);
                        XmlNode imagePathText = imagePathElement.AppendChild(signatureConfiguration.CreateTextNode(this.ImagePath));
                        XmlNode imagePathEntry = signatureParams.AppendChild(imagePathElement);
                    }

                    signatureConfiguration.Save(fs);

                    retval = true;
                }
            }
            catch (Exception err)
            {
                Logger.Log("Error saving signature placement info: " + err.ToString(), Logger.Verbosity.DEFAULT);
                // Rethrowing means Save returns true whenever it returns at all; failures reach
                // the caller as exceptions.
                throw;
            }
            finally
            {
                Logger.Log("...done", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }

            return retval;
        } //Save

        /// <summary>
        /// File.Delete does not throw for a file that does not exist, so a missing file still
        /// returns true. Only real delete errors are logged and return false.
        /// </summary>
        public static bool DeleteConfigurationFile()
        {
            Util.CheckInitialized();
            try
            {
                System.IO.File.Delete(Util.GetApplicationDataFolder() + VisualSignatureParams.FILENAME);
                return true;
            }
            catch (Exception err)
            {
                Logger.Log("Error when deleting the signature placement info file: " + err.Message, Logger.Verbosity.DEFAULT);
                return false;
            }
        }
    }//class
}
