/*
 * Holds the page number, placement rectangle and optional image path for the visual block of a
 * signature, and reads or writes them as a small XML file. Load picks a config file (a
 * caller-given path if it exists; otherwise the per-user file, first refreshed from a newer copy
 * in the install folder). It parses the page, rectangle and image children of the signature root
 * into a new instance, and stores any exception in LoadFailure instead of throwing. Save writes
 * the fields back to the per-user file in the same layout, and DeleteConfigurationFile removes it.
 * Load, Save and DeleteConfigurationFile all call Util.CheckInitialized first.
 */
using SecureBlackbox.Base;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;

namespace QuameLor.Core
{
    /// <summary>
    /// Представляет объект, хранящий параметры графического представления ЭП
    /// </summary>
    public class VisualSignatureParams
    {
        /// <summary>
        /// The per-user path is built by joining this name to Util.GetApplicationDataFolder() with
        /// plain concatenation, so that folder string must end with a separator. Load also looks
        /// for the same name in Common.InstallDir.
        /// </summary>
        public const string FILENAME = "signature.xml";
        /// <summary>
        /// Element and attribute names shared by Load and Save; changing one side alone breaks
        /// reading files written by the other.
        /// </summary>
        const string TAG_SIGNATURE = "signature";
        const string TAG_PAGE = "page";
        const string TAG_RECTANGLE = "rectangle";
        const string TAG_IMAGE = "image";
        const string ATTR_X = "x";
        const string ATTR_Y = "y";
        const string ATTR_WIDTH = "width";
        const string ATTR_HEIGHT = "height";

        /// <summary>
        /// Страница, на которой расположено графическое представление ЭП
        /// </summary>
        public int Page;
        /// <summary>
        /// Координата левого нижнего угла блока представления ЭП по горизонтали, pharses
        /// </summary>
        public double HorPos;
        /// <summary>
        /// Ширина блока представления ЭП, pharses
        /// </summary>
        public double HorSize;
        /// <summary>
        /// Координата левого нижнего угла блока представления ЭП по вертикали, pharses
        /// </summary>
        public double VerPos;
        /// <summary>
        /// Высота блока представления ЭП, pharses
        /// </summary>
        public double VerSize;
        /// <summary>
        /// Путь к файлу (картинка), содержащему графическое представление ЭП
        /// </summary>
        public string ImagePath;
        private bool signingEmptyField = false;
        private string emptyFieldName = null;

        /// <summary>
        /// Сущность исключительного состояния, возникшего при загрузке файла настроек графического представления (если было)
        /// </summary>
        public Exception LoadFailure;
        /// <summary>
        /// Полный путь к файлу с сохранённой конфигурацией графического представления ЭП
        /// </summary>
        public string FilePath;
        /// <summary>
        /// Признак использования файла параметров, указанного пользователем
        /// </summary>
        public bool Overriden;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public VisualSignatureParams()
        {
            // Page defaults to 1 and the rectangle to zeros, so a fresh instance fails all four
            // checks in GetRectangleErrors until a rectangle is loaded or assigned.
            Page = 1;
            HorPos = HorSize = 0;
            VerPos = VerSize = 0;
        }

        /// <summary>
        /// The setter is private, so outside code can only read this flag; it starts as false.
        /// </summary>
        public bool SigningEmptyField {
            get {
                return signingEmptyField;
            }
            private set {
                signingEmptyField = value;
            }
        }

        public string EmptyFieldName {
            get {
                return emptyFieldName;
            }
            private set {
                emptyFieldName = value;
            }
        }

        /// <summary>
        /// Проверка корректности размеров отображаемого прямоугольника
        /// </summary>
        /// <returns>Список сообщений об ошибках (или пустая строка - в случае успешной проверки)</returns>
        public string GetRectangleErrors() {
            // Each non-positive value adds one formatted line, and zero counts as invalid. For
            // example, HorPos=0, HorSize=120, VerPos=5, VerSize=40 gives exactly one line, for the
            // horizontal position. An empty result means all four values are positive.
            string res = "";
            if (HorPos <= 0)
            {
                // The newline is joined to the resource format string before formatting, so the
                // {0} placeholder in the resource receives the value.
                res += string.Format(Properties.Resources.SignatureConfigFile_InvalidHorizontalPosition + Environment.NewLine, HorPos);
            }
            if (HorSize <= 0)
            {
                res += string.Format(Properties.Resources.SignatureConfigFile_InvalidHorizontalSize + Environment.NewLine, HorSize);
            }
            if (VerPos <= 0)
            {
                res += string.Format(Properties.Resources.SignatureConfigFile_InvalidVerticalPosition + Environment.NewLine, VerPos);
            }
            if (VerSize <= 0)
            {
                res += string.Format(Properties.Resources.SignatureConfigFile_InvalidVerticalSize + Environment.NewLine, VerSize);
            }
            return res;
        }

        public Rectangle GetEmptyFieldRectangle() {
            // The casts truncate toward zero, so HorPos 10.7 becomes 10 and a width of 99.9
            // becomes 99; a width below 1 becomes 0.
            return new Rectangle((int)HorPos, (int)VerPos, (int)HorSize, (int)VerSize);
        }

        /// <summary>
        /// Метод, выполняющий загрузку конфигурации из ранее созданного файла "signature.xml", который должен лежать в папке пользователя
        /// </summary>
        /// <param name="overridingConfigFile">Путь к файлу параметров, подлежащему использования вместо файла в папке пользователя (необязательный параметр)</param>
        /// <returns></returns>
        public static VisualSignatureParams Load(string overridingConfigFile = null)
        {
            // The indent is undone in the finally block, so logging depth stays balanced even when
            // an exception is caught.
            Logger.Indent(1);
            Logger.Log("VisualSignatureParams.Load(): Entering with '" + overridingConfigFile + "'");
            Util.CheckInitialized();
            VisualSignatureParams res = new VisualSignatureParams();
            try
            {                
                // A non-blank path counts as an override only if the file exists; otherwise Load
                // quietly falls back to the per-user file.
                res.Overriden = !string.IsNullOrWhiteSpace(overridingConfigFile);
                if (res.Overriden && !File.Exists(overridingConfigFile))
                {
                    Logger.Log("VisualSignatureParams.Load(): Specified config file does not exist. Will be ignored");
                    res.Overriden = false;
                }
                string actualConfigFile = res.Overriden ? overridingConfigFile : Util.GetApplicationDataFolder() + FILENAME;
                if (!res.Overriden)
                {
                    // A missing file gets DateTime.MinValue, so an installer copy wins whenever
                    // the per-user file is absent. If neither file exists, both dates are equal,
                    // nothing is copied, and File.Open below fails into LoadFailure.
                    DateTime appDataLastWrite = File.Exists(actualConfigFile) ? File.GetLastWriteTimeUtc(actualConfigFile) : DateTime.MinValue;
                    string updateFileFromInstaller = Path.Combine(Common.InstallDir, FILENAME);
                    DateTime installerFileLastWrite = File.Exists(updateFileFromInstaller) ? File.GetLastWriteTimeUtc(updateFileFromInstaller) : DateTime.MinValue;
                    // Only a strictly newer installer file triggers the copy; equal timestamps
                    // leave the per-user file as it is.
                    if (installerFileLastWrite.CompareTo(appDataLastWrite) == 1)
                    {
                        // an update from installer is newer than app data config
                        try
                        {
                            Logger.Log("VisualSignatureParams.Load() - Updating: Copying update from installer over " + actualConfigFile);
                            // Overwrites the per-user file. The installer copy is then deleted,
                            // and a failure to delete is ignored so that the copied config is
                            // still used.
                            File.Copy(updateFileFromInstaller, actualConfigFile, true);
                            Logger.Log("VisualSignatureParams.Load() - Updating: Completed. Trying to clean up update dir...");
                            // clean the update folder
                            try
                            {
                                File.Delete(updateFileFromInstaller);
                            }
                            catch (Exception )
                            {
                                // no big deal
                            }
                        }
                        catch (Exception ue)
                        {
                            Logger.Log("VisualSignatureParams.Load(): EXCEPTION while updating config file: '" + ue.Message + "'");
                            // If the copy fails, this call reads the installer file directly; the
                            // per-user file stays unchanged.
                            actualConfigFile = updateFileFromInstaller;
                        }
                    }
                }
                // FilePath records the file actually chosen, which may be the installer copy. It
                // is set before opening, so it is filled even when the open or parse fails.
                res.FilePath = actualConfigFile;
                Logger.Log("VisualSignatureParams.Load(): Using config file '" + actualConfigFile + "'");
                using (FileStream fs = File.Open(actualConfigFile, FileMode.Open, FileAccess.Read))
                {
                    using (XmlReader xr = XmlReader.Create(fs, Util.CreateXMLInjectionPreventingSettings())) {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(xr);
                        // GetElementsByTagName searches the whole document, and only the first
                        // match's children are read. A missing root logs and returns defaults
                        // without setting LoadFailure.
                        XmlNodeList rs = doc.GetElementsByTagName(TAG_SIGNATURE);
                        if (rs == null || rs.Count == 0)
                        {
                            // root element not found
                            Logger.Log("VisualSignatureParams.Load(): Root element '" + TAG_SIGNATURE + "' not found");
                        }
                        else
                        {
                            // Each child is cast to XmlElement, so a comment or other non-element
                            // node under the root raises InvalidCastException, ending parsing via
                            // the outer catch. Unknown element names are skipped, and a repeated
                            // element overwrites the earlier values.
                            foreach (XmlElement element in rs[0].ChildNodes)
                            {
                                if (element.Name.Equals(TAG_PAGE))
                                {
                                    // int.TryParse writes 0 on failure, so unparsable page text
                                    // sets Page to 0 rather than keeping the default 1. Parsing
                                    // uses the current culture.
                                    int.TryParse(element.InnerText, out res.Page);
                                }
                                else if (element.Name.Equals(TAG_RECTANGLE))
                                {
                                    // Attributes are parsed in the order x, width, y, height,
                                    // straight into the fields. A failed parse sets that field to
                                    // 0, and continue skips the rest. For example, x="12" with
                                    // width="abc" leaves HorPos 12, HorSize 0, and VerPos/VerSize
                                    // at their earlier values. A missing attribute reads as an
                                    // empty string and fails.
                                    if (!double.TryParse(element.GetAttribute(ATTR_X), out res.HorPos))
                                    {
                                        Logger.Log("VisualSignatureParams.Load(): Invalid value of attribute " + ATTR_X + ": " + element.GetAttribute(ATTR_X));
                                        continue;
                                    }
                                    if (!double.TryParse(element.GetAttribute(ATTR_WIDTH), out res.HorSize))
                                    {
                                        Logger.Log("VisualSignatureParams.Load(): Invalid value of attribute " + ATTR_WIDTH + ": " + element.GetAttribute(ATTR_WIDTH));
                                        continue;
                                    }
                                    if (!double.TryParse(element.GetAttribute(ATTR_Y), out res.VerPos))
                                    {
                                        Logger.Log("VisualSignatureParams.Load(): Invalid value of attribute " + ATTR_Y + ": " + element.GetAttribute(ATTR_Y));
                                        continue;
                                    }
                                    if (!double.TryParse(element.GetAttribute(ATTR_HEIGHT), out res.VerSize))
                                    {
                                        Logger.Log("VisualSignatureParams.Load(): Invalid value of attribute " + ATTR_HEIGHT + ": " + element.GetAttribute(ATTR_HEIGHT));
                                        continue;
                                    }
                                }
                                else if (element.Name.Equals(TAG_IMAGE))
                                {
                                    try
                                    {
                                        // ImagePath is assigned before
                                        // Util.CreateSignatureImageCopy runs, so it still holds
                                        // the text if that call throws. The exception is only
                                        // logged, and parsing moves to the next child.
                                        res.ImagePath = element.InnerText;
                                        string snapshot = Util.CreateSignatureImageCopy(element.InnerText);
                                    }
                                    catch (Exception )
                                    {
                                        Logger.Log("VisualSignatureParams.Load(): Image file '" + element.InnerText + "' was not found/accessible. Will not use signature image.");
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("VisualSignatureParams.Load(): EXCEPTION (see next lines)...\r\n" + e.ToString());
                // Any file, XML or cast failure ends up here. The returned object keeps whatever
                // fields were parsed before the failure, so callers must check LoadFailure rather
                // than expect an exception.
                res.LoadFailure = e;
            }
            finally
            {
                Logger.Log("VisualSignatureParams.Load(): Exiting.");
                Logger.Unindent(1);
            }                        

            // A non-null instance is returned in every case, even when loading failed.
            return res;
        }

        /// <summary>
        /// Сохранение конфигурации в файле "signature.xml", расположенном в папке пользователя
        /// </summary>
        /// <returns>True - в случае успешного выполнения, false - в противном случае (например, в случае ошибки создания/записи в файл)</returns>
        public bool Save()
        {
            Logger.Indent(1);
            Logger.Log("VisualSignatureParams.Save(): Entering...");
            Util.CheckInitialized();
            // Exceptions are logged and rethrown, so this method either returns true or throws.
            bool res = false;
            try
            {
                // FileMode.Create creates or truncates the per-user file. Save always writes
                // there, not to FilePath or to an override path passed to Load.
                using (FileStream fs = File.Open(Util.GetApplicationDataFolder() + FILENAME, FileMode.Create, FileAccess.Write))
                {
                    XmlDocument doc = new XmlDocument();
                    XmlNode xmlnode = doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", null));
                    XmlElement root = doc.CreateElement(TAG_SIGNATURE);
                    doc.AppendChild(root);
                    XmlElement page = doc.CreateElement(TAG_PAGE);
                    XmlNode pagenode = page.AppendChild(doc.CreateTextNode(Page.ToString()));
                    XmlNode pageret = root.AppendChild(page);
                    XmlElement rect = doc.CreateElement(TAG_RECTANGLE);
                    // Numbers are written with the current culture, matching the culture-sensitive
                    // parsing in Load. A file written under one decimal separator may fail to
                    // parse under another.
                    rect.SetAttribute(ATTR_X, HorPos.ToString());
                    rect.SetAttribute(ATTR_WIDTH, HorSize.ToString());
                    rect.SetAttribute(ATTR_Y, VerPos.ToString());
                    rect.SetAttribute(ATTR_HEIGHT, VerSize.ToString());
                    XmlNode ret = root.AppendChild(rect);
                    // The image element is written only for a non-empty path; when it is absent, a
                    // later Load leaves ImagePath null.
                    if (!string.IsNullOrEmpty(ImagePath))
                    {
                        XmlElement image = doc.CreateElement(TAG_IMAGE);
                        XmlNode imagenode = image.AppendChild(doc.CreateTextNode(ImagePath));
                        XmlNode imageret = root.AppendChild(image);
                    }
                    // The document carries a UTF-8 declaration and is written to the open stream,
                    // which the using block closes.
                    doc.Save(fs);
                    res = true;
                }
            }
            catch (Exception e)
            {
                Logger.Log("VisualSignatureParams.Save(): EXCEPTION (see next lines)...\r\n" + e.ToString());
                throw;
            }
            finally
            {
                Logger.Log("VisualSignatureParams.Save(): Exiting.");
                Logger.Unindent(1);
            }
            return res;
        }

        /// <summary>
        /// Удаление файла "signature.xml" из папки пользователя
        /// </summary>
        /// <returns>True - в случае успешного выполнения; false - в случае ошибки</returns>
        public static bool DeleteConfigurationFile()
        {
            Util.CheckInitialized();
            try
            {
                // Deleting a file that is missing from an existing folder does not throw, so this
                // still returns true. Other errors, such as denied access, are logged and give
                // false.
                File.Delete(Util.GetApplicationDataFolder() + FILENAME);
                return true;
            }
            catch (Exception e)
            {
                Logger.Log("VisualSignatureParams.DeleteConfigurationFile(): EXCEPTION (see below)...\r\n" + e.Message);
                return false;
            }
        }

    }
}
