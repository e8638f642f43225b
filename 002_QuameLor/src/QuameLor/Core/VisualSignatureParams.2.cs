/*
 * Holds the page number, rectangle and optional image path of a visible signature, and keeps them
 * in a small XML file in the application data folder. Instances come from two kinds of empty-field
 * description, from web API placement values resolved against a page's size, or from Load. Load
 * first refreshes the application-data copy from the install folder when that copy is older,
 * unless a valid override file is given. It then reads the same element layout that Save writes.
 * GetRectangleOnPage flips the stored top-left-based values into the bottom-left rectangle the PDF
 * library uses, and Load, Save and DeleteConfigurationFile each call Util.CheckInitialized before
 * touching files.
 */
using System;
using System.IO;
using System.Xml;

namespace QuameLor.Core
{
    /// <summary>
    /// Represents the parameters of a visual signature within a PDF document
    /// </summary>
    public class VisualSignatureParams
    {
        /// <summary>
        /// Joined to Util.GetApplicationDataFolder() by plain string concatenation, so that folder
        /// string must end with a separator; joined to the install folder with Path.Combine.
        /// </summary>
        public const string FILENAME = "signature.xml";

        /// <summary>
        /// Load and Save share these names, so renaming any of them stops files written earlier
        /// from loading.
        /// </summary>
        const string XML_ELEMENT_SIGNATURE   = "signature";
        const string XML_ELEMENT_PAGE        = "page";
        const string XML_ELEMENT_RECTANGLE   = "rectangle";
        const string XML_ELEMENT_IMAGE       = "image";
        const string XML_ATTR_X              = "x";
        const string XML_ATTR_Y              = "y";
        const string XML_ATTR_W              = "width";
        const string XML_ATTR_H              = "height";

        /// <summary>
        /// The SBPDF constructor stores the field's Page plus one, while the other constructors
        /// copy Page unchanged.
        /// </summary>
        public int Page;
        /// <summary>
        /// HorPos and VerPos are offsets from the page's top-left corner, and HorSize and VerSize
        /// are width and height in the same units as the page dimensions used in
        /// GetRectangleOnPage.
        /// </summary>
        public double HorPos;
        public double HorSize;
        public double VerPos;
        public double VerSize;
        public string ImagePath;

        /// <summary>
        /// Set to true only by the two empty-field constructors, and only when they are given a
        /// non-null field.
        /// </summary>
        public bool SigningEmptyField { get; private set; } = false;
        public String EmptyFieldName { get; private set; } = null;

        /// <summary>
        /// Set by Load when anything inside its try throws; the object is still returned, holding
        /// whatever values had been read before the failure.
        /// </summary>
        public Exception LoadFailure = null;
        /// <summary>
        /// The file Load actually read, which may be the override, the application-data copy or the
        /// install copy.
        /// </summary>
        public string FilePath;
        /// <summary>
        /// True only when Load was given a non-blank override path that exists.
        /// </summary>
        public bool Overriden = false;

        #region Public members

        /// <summary>
        /// This constructor creates an invalid set of parameters
        /// </summary>
        public VisualSignatureParams()
        {
            // With a zero-sized rectangle at the origin, GetRectangleErrors reports all four
            // values.
            Page = 1;
            HorPos = HorSize = 0.0;
            VerPos = VerSize = 0.0;
        }

        /// <summary>
        /// Copy the visual signature position from an empty signature field info
        /// </summary>
        /// <param name="emptySignatureField"></param>
        public VisualSignatureParams(SBPDF.TElPDFSignatureInfo emptySignatureField)
        {
            // A null field leaves Page at 0 rather than 1, the rectangle at zero and
            // SigningEmptyField false.
            if(emptySignatureField != null)
            {
                // This source's page number is shifted by one, unlike
                // EmptySignatureFieldInfo.Page, which is copied as is.
                Page = emptySignatureField.Page + 1;
                HorPos = emptySignatureField.OffsetX;
                HorSize = emptySignatureField.Width;
                VerPos = emptySignatureField.OffsetY;
                VerSize = emptySignatureField.Height;

                SigningEmptyField = true;
                EmptyFieldName = emptySignatureField.FieldName;
            }
        }

        /// <summary>
        /// Copy the visual signature position from an empty signature field info
        /// </summary>
        /// <param name="emptySignatureField"></param>
        public VisualSignatureParams(EmptySignatureFieldInfo emptySignatureField)
        {
            if (emptySignatureField != null)
            {
                Page = emptySignatureField.Page;
                HorPos = emptySignatureField.X;
                HorSize = emptySignatureField.Width;
                VerPos = emptySignatureField.Y;
                VerSize = emptySignatureField.Height;

                SigningEmptyField = true;
                EmptyFieldName = emptySignatureField.Name;
            }
        }

        /// <summary>
        /// Constructor from WebAPIVisualParams, uses 'Size' property to compute X,Y.
        /// </summary>
        /// <param name="visualParams"></param>
        /// <param name="docPage"></param>
        public VisualSignatureParams(CustomUrlScheme.WebAPI.WebAPIVisualParams visualParams, pdftron.PDF.Page docPage)
        {
            // A null argument leaves Page at 0 and every position and size at 0.
            if (visualParams == null) return;

            // Size is copied whatever the placement; a Placement matching none of the branches
            // below leaves both positions at 0.
            this.HorSize = visualParams.Size.Width; // This should be pre-checked before call to this constructor
            this.VerSize = visualParams.Size.Height; // This should be pre-checked before call to this constructor
            this.Page = visualParams.Page;

            if (visualParams.Placement == CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.CoordInPoints)
            {
                this.HorPos = visualParams.Position.X;
                this.VerPos = visualParams.Position.Y;

            }
            else if (visualParams.Placement == CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.TopLeft)
            {
                this.HorPos = visualParams.Margin.Width;
                this.VerPos = visualParams.Margin.Height;
            }
            else if (visualParams.Placement == CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.TopRight)
            {
                // Margins are measured inward from the named edges. For example, page width 612,
                // margin 20 and width 200 give HorPos 392, so the right edge sits 20 from the
                // page's right side.
                this.HorPos = docPage.GetPageWidth() - visualParams.Margin.Width - visualParams.Size.Width;
                this.VerPos = visualParams.Margin.Height;
            }
            else if (visualParams.Placement == CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.BottomLeft)
            {
                this.HorPos = visualParams.Margin.Width;
                // Vertical positions count from the top, so bottom placement subtracts from the
                // page height: height 792, margin 30 and size 50 give VerPos 712.
                this.VerPos = docPage.GetPageHeight() - visualParams.Margin.Height - visualParams.Size.Height;
            }
            else if (visualParams.Placement == CustomUrlScheme.WebAPI.WebAPIVisualParams.ePlacement.BottomRight)
            {
                this.HorPos = docPage.GetPageWidth() - visualParams.Margin.Width - visualParams.Size.Width;
                this.VerPos = docPage.GetPageHeight() - visualParams.Margin.Height - visualParams.Size.Height;
            }
        }

        /// <summary>
        /// Translate the pdf document "top-left" coordinates to library "bottom-left", at the position of the signature.
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public pdftron.PDF.Rect GetRectangleOnPage(ref pdftron.PDF.Page page)
        {
            // Without a page there is no height to flip against, so the stored top-left values are
            // used unchanged as library coordinates.
            if (page == null)
                return new pdftron.PDF.Rect(HorPos, VerPos, HorPos + HorSize, VerPos + VerSize);
            pdftron.PDF.Rect pageDims = page.GetMediaBox();
            // Flips against the media box height. For example, a height of 792, VerPos 100 and
            // VerSize 50 give y from 642 to 692.
            return new pdftron.PDF.Rect(HorPos, pageDims.Height() - (VerPos + VerSize), HorPos + HorSize, pageDims.Height() - VerPos);
        }

        /// <summary>
        /// Returns an empty string when all four values are positive; otherwise it returns one
        /// formatted line per value that is zero or negative, each ending in a newline and filled
        /// in with that value.
        /// </summary>
        public string GetRectangleErrors()
        {
            string result = "";

            if (HorPos <= 0)
                result += string.Format(Properties.Resources.SignatureConfigFile_InvalidHorizontalPosition + "\n", HorPos);

            if (HorSize <= 0)
                result += string.Format(Properties.Resources.SignatureConfigFile_InvalidHorizontalSize + "\n", HorSize);

            if (VerPos <= 0)
                result += string.Format(Properties.Resources.SignatureConfigFile_InvalidVerticalPosition + "\n", VerPos);

            if (VerSize <= 0)
                result += string.Format(Properties.Resources.SignatureConfigFile_InvalidVerticalSize + "\n", VerSize);

            return result;
        }

        public System.Drawing.Rectangle GetEmptyFieldRectangle()
        {
            // The casts truncate toward zero, so 10.7 becomes 10, and no page flip is applied
            // here.
            return new System.Drawing.Rectangle((int)HorPos, (int)VerPos, (int)HorSize, (int)VerSize);
        }
        /// <summary>
        /// Loads the visual signature
        /// </summary>
        /// <param name="overridingConfigFile">Optional. Overriding configuration file.</param>
        /// <returns></returns>
        public static VisualSignatureParams Load(string overridingConfigFile = null)
        {
            // Every Indent here is matched by the Unindent in the finally block, so log nesting
            // stays balanced even when loading fails.
            Logger.Indent();
            Logger.Log("Signature.Load with override file " + overridingConfigFile + ". Using the default file from installation.", Logger.Verbosity.DEFAULT);

            Util.CheckInitialized();

            VisualSignatureParams sig = new VisualSignatureParams();

            try
            {
                // A null, empty or whitespace-only override falls back to the application-data
                // file.
                sig.Overriden = !string.IsNullOrWhiteSpace(overridingConfigFile);

                if (sig.Overriden && !File.Exists(overridingConfigFile))
                {
                    Logger.Log("Override file does not exist, reverting to default", Logger.Verbosity.DEFAULT);
                    sig.Overriden = false;
                }

                string fileName = sig.Overriden ? overridingConfigFile : Util.GetApplicationDataFolder() + FILENAME;

                // If the default file is in the install folder, move it to the applicationdata folder

                if (!sig.Overriden)
                {
                    // A missing file counts as DateTime.MinValue. If only the install copy exists,
                    // it is newer and gets copied; if neither exists, the dates are equal, nothing
                    // is copied, and File.Open below throws into LoadFailure.
                    DateTime sigFileDate = File.Exists(fileName) ? File.GetLastWriteTimeUtc(fileName) : DateTime.MinValue;
                    DateTime defaultFileDate = File.Exists(Path.Combine(Common.InstallDir, FILENAME)) ? File.GetLastWriteTimeUtc(Path.Combine(Common.InstallDir, FILENAME)) : DateTime.MinValue;
                    if (defaultFileDate.CompareTo(sigFileDate) == 1)
                    {
                        try
                        {
                            Logger.Log("Copying default signature configuration file from installation to " + fileName, Logger.Verbosity.DEFAULT);
                            // Overwrites the older application-data copy. The install copy is then
                            // deleted so later loads don't compare against it again, and a failed
                            // delete is ignored.
                            File.Copy(Path.Combine(Common.InstallDir, FILENAME), fileName, true);
                            Logger.Log("Copied", Logger.Verbosity.DEFAULT);
                            try
                            {
                                File.Delete(Path.Combine(Common.InstallDir, FILENAME)); 
                            }
                            catch(Exception)
                            {
                                //eat this exception - it can be because of operation system permissions
                            }
                        }
                        catch (Exception ex)
                        {
                            // This can happen when the user has off-lined the app
                            Logger.Log("Failed to copy the default signature file: " + ex.Message + ". Using the default file from installation.", Logger.Verbosity.DEFAULT);
                            // If copying failed, the install copy is read directly instead.
                            fileName = Path.Combine(Common.InstallDir, FILENAME);
                        }
                    }
                }

                sig.FilePath = fileName;

                Logger.Log("Loading image position config file: " + fileName, Logger.Verbosity.DEFAULT);
                using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    using (XmlReader reader = XmlReader.Create(fileStream, Util.CreateXMLInjectionPreventingSettings()))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(reader);
                        // The search covers the whole document, but only the direct children of
                        // the first match are read. Non-element nodes are skipped and unknown
                        // element names are ignored, while repeated known elements overwrite
                        // earlier values.
                        XmlNodeList xnodes = doc.GetElementsByTagName(XML_ELEMENT_SIGNATURE);
                        if (xnodes == null || xnodes.Count == 0)
                        {
                            Logger.Log("File does not contain signature data.", Logger.Verbosity.DEFAULT);
                        }
                        else
                        {
                            foreach (XmlNode node in xnodes[0].ChildNodes)
                            {
                                XmlElement element = node as XmlElement;
                                if (element == null)
                                    continue;
                                if (element.Name.Equals(XML_ELEMENT_PAGE))
                                {
                                    // On a failed parse TryParse writes 0 into Page.
                                    bool isParsed = int.TryParse(element.InnerText, out sig.Page);
                                }
                                else if (element.Name.Equals(XML_ELEMENT_RECTANGLE))
                                {
                                    // Parses in the order x, width, y, height and stops at the
                                    // first failure. The failing field becomes 0 and the fields
                                    // after it keep their earlier values. Parsing uses the current
                                    // culture, matching the ToString calls in Save.
                                    if (!double.TryParse(element.GetAttribute(XML_ATTR_X), out sig.HorPos))
                                        Logger.Log("Incorrect value for " + XML_ATTR_X + ": " + element.GetAttribute(XML_ATTR_X), Logger.Verbosity.DEFAULT);
                                    else if (!double.TryParse(element.GetAttribute(XML_ATTR_W), out sig.HorSize))
                                        Logger.Log("Incorrect value for " + XML_ATTR_W + ": " + element.GetAttribute(XML_ATTR_W), Logger.Verbosity.DEFAULT);
                                    else if (!double.TryParse(element.GetAttribute(XML_ATTR_Y), out sig.VerPos))
                                        Logger.Log("Incorrect value for " + XML_ATTR_Y + ": " + element.GetAttribute(XML_ATTR_Y), Logger.Verbosity.DEFAULT);
                                    else if (!double.TryParse(element.GetAttribute(XML_ATTR_H), out sig.VerSize))
                                        Logger.Log("Incorrect value for " + XML_ATTR_H + ": " + element.GetAttribute(XML_ATTR_H), Logger.Verbosity.DEFAULT);
                                }
                                else if (element.Name.Equals(XML_ELEMENT_IMAGE))
                                {
                                    try
                                    {
                                        // ImagePath is assigned before the copy is attempted, so
                                        // it keeps the XML text even when CreateSignatureImageCopy
                                        // throws; that failure is only logged.
                                        sig.ImagePath = element.InnerText;
                                        string newPath = Util.CreateSignatureImageCopy(element.InnerText);
                                    }
                                    catch (Exception)
                                    {
                                        Logger.Log("Invalid path to signature image in configuration XML: " + element.InnerText + ". Reverting to default.", Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the try don't propagate; callers must check LoadFailure to
                // tell a missing or malformed file from a loaded one.
                Logger.Log("Exception thrown during signature config file loading: " + ex.ToString(), Logger.Verbosity.DEFAULT);

                sig.LoadFailure = ex;
            }
            finally
            {
                Logger.Log("Signature.Load done", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
            return sig;
        }

        /// <summary>
        /// Save the visual signature parameters to a local XML file
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            Logger.Indent();
            Logger.Log("Signature.Save", Logger.Verbosity.DEFAULT);

            Util.CheckInitialized();

            bool success = false;
            try
            {
                // Always writes the application-data file, even when the values came from an
                // override, and FileMode.Create truncates any existing content.
                using (FileStream fileStream = File.Open(Util.GetApplicationDataFolder() + FILENAME, FileMode.Create, FileAccess.Write))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));

                    XmlElement root = doc.CreateElement(XML_ELEMENT_SIGNATURE);
                    XmlNode xnoderoot = doc.AppendChild(root);

                    XmlElement xelpage = doc.CreateElement(XML_ELEMENT_PAGE);
                    XmlNode xnodepage = xelpage.AppendChild(doc.CreateTextNode(Page.ToString()));

                    xnoderoot.AppendChild(xelpage);

                    XmlElement xelrect = doc.CreateElement(XML_ELEMENT_RECTANGLE);
                    // Numbers are written in the current culture's format, which Load's TryParse
                    // calls expect.
                    xelrect.SetAttribute(XML_ATTR_X, HorPos.ToString());
                    xelrect.SetAttribute(XML_ATTR_W, HorSize.ToString());
                    xelrect.SetAttribute(XML_ATTR_Y, VerPos.ToString());
                    xelrect.SetAttribute(XML_ATTR_H, VerSize.ToString());

                    XmlNode xnoderect = xnoderoot.AppendChild(xelrect);

                    // When there is no image path the element is left out, and Load then leaves
                    // ImagePath null.
                    if (!string.IsNullOrEmpty(ImagePath))
                    {
                        XmlElement xelimg = doc.CreateElement(XML_ELEMENT_IMAGE);
                        xelimg.AppendChild(doc.CreateTextNode(this.ImagePath));

                        xnoderoot.AppendChild(xelimg);

                    }
                    doc.Save(fileStream);

                    success = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Exception thrown during signature config file writing: " + ex.ToString(), Logger.Verbosity.DEFAULT);

                // Because the exception is rethrown, Save either returns true or throws; the false
                // value is never returned.
                throw;
            }
            finally
            {
                Logger.Log("Signature.Save done", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
            return success;
        }

        /// <summary>
        /// Blindly attempts to delete the configuration file without checking for its existence.
        /// </summary>
        /// <returns>True if delete operation was successful, false if exception is thrown.</returns>
        public static bool DeleteConfigurationFile()
        {
            Util.CheckInitialized();

            try
            {
                // File.Delete does not throw for a missing file, so this also returns true when
                // there was nothing to delete; it returns false for failures such as permission or
                // path errors.
                File.Delete(Util.GetApplicationDataFolder() + FILENAME);
                return true;
            }
            catch(Exception exception)
            {
                Logger.Log("Signature configuration file deletion failed.\n" + exception.Message, Logger.Verbosity.DEFAULT);
                return false;
            }
        }
        #endregion
    }
}
