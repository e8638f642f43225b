/*
 * Answers whether a provider's Name appears in a list of hardware provider entries read from
 * HWProviders.xml in the signerutil home folder. The first call to HasNameOfKnownHardwareProvider
 * runs loadWindowsDLLs. That method replaces the file with the embedded copy when the embedded
 * copy has a higher version. It then caches the text of every p element in the static windowsDLLs
 * list, which all instances share. Later calls reuse that cached list.
 */
using QuameLor.Core.ClassExtensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace QuameLor.Core
{
    public class ProviderInfo
    {
        private const string providerFilename = "HWProviders.xml";
        /// <summary>
        /// Stays null until a load gets far enough to create the list, so a failure before that
        /// point makes the next call try the whole load again.
        /// </summary>
        private static List<string> windowsDLLs = null;

        public string Name;

        public string DLL;

        public int Type;

        static void loadWindowsDLLs()
        {                        
            if (windowsDLLs != null)
                return;

            // copyOutdatedXML decides whether the embedded XML is written out, and
            // deleteExistingOutdatedFile records that a file already exists and must be moved
            // aside first.
            var copyOutdatedXML = false;
            var deleteExistingOutdatedFile = false;
            try
            {
                var signerUtilPath = new DirectoryInfo(Util.GetHomeFolder("signerutil")).FullName;
                var signerUtilXmlPath = Path.Combine(signerUtilPath, providerFilename);

                try
                {
                    deleteExistingOutdatedFile = File.Exists(signerUtilXmlPath);
                    if (deleteExistingOutdatedFile)
                    {

                        string signerUtilVersion = "";
                        string signerAppVersion = "";

                        using (var fs = new FileStream(signerUtilXmlPath, FileMode.Open, FileAccess.Read))
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            xmlDoc.Load(fs);
                            XmlElement versionElement = xmlDoc.GetFirstChildWithName("Hardware_Providers");
                            signerUtilVersion = versionElement == null ? "" : versionElement.GetAttribute("ver");
                        }
                        using (var stream = getCurrentProvidersXml())
                        {
                            if (stream != null)
                            {
                                XmlDocument xmlDoc = new XmlDocument();
                                xmlDoc.Load(stream);
                                XmlElement versionElement = xmlDoc.GetFirstChildWithName("Hardware_Providers");
                                signerAppVersion = versionElement == null ? "" : versionElement.GetAttribute("ver");
                            }
                        }

                        // The embedded copy replaces the file only when both ver attributes parse
                        // as long and the embedded one is larger. For example, file 3 with
                        // embedded 5 copies, while 5 with 5, or a missing ver, keeps the file.
                        if (long.TryParse(signerUtilVersion, out long signerUtilVersionNr))
                        {
                            if (long.TryParse(signerAppVersion, out long signerAppVersionNr))
                            {
                                copyOutdatedXML = signerAppVersionNr > signerUtilVersionNr;
                            }
                        }
                    }
                    else
                    {
                        copyOutdatedXML = true;
                    }
                }
                catch (Exception)
                {
                    // Any failure while reading or comparing the versions forces a fresh copy, and
                    // an existing file is still backed up first.
                    copyOutdatedXML = true;
                }

                // Back up outdated xml if it exists and copy the current one
                if (copyOutdatedXML)
                {
                    if (deleteExistingOutdatedFile)
                    {
                        Util.Move(signerUtilXmlPath, signerUtilXmlPath + ".backup");
                    }

                    using (var stream = getCurrentProvidersXml())
                    {
                        if (stream != null)
                        {
                            // OpenOrCreate with Write access does not truncate a file that is
                            // already at this path.
                            using (var fs = new FileStream(signerUtilXmlPath, FileMode.OpenOrCreate, FileAccess.Write))
                            {
                                stream.CopyTo(fs);
                                fs.Flush();
                            }
                        }
                    }
                }

                // The list is created before parsing, so a failure partway through keeps the
                // entries already added. Because windowsDLLs is then no longer null, the load is
                // not retried.
                windowsDLLs = new List<string>();
                using (var fs = new FileStream(signerUtilXmlPath, FileMode.Open, FileAccess.Read))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(fs);
                    foreach (XmlElement providerElement in xmlDoc.GetElementsByTagName("p"))
                    {
                        windowsDLLs.Add(providerElement.InnerText);
                    }
                }
            }
            catch (Exception)
            {
                //Exceptions are caught so that if the list doesn't exist, it can just be initialised empty instead
            }
        }

        /// <summary>
        /// Gets the current provider XML from the embedded resources.
        /// </summary>
        /// <returns></returns>
        private static Stream getCurrentProvidersXml()
            => Util.GetEmbeddedResourceStream(providerFilename);

        public bool HasNameOfKnownHardwareProvider()
        {
            loadWindowsDLLs();
            if (windowsDLLs == null)
                return false;
            // Compares Name, not DLL, with each listed entry through EqualsIgnoreCase, and returns
            // false if no list could be created.
            return windowsDLLs.Any(dll => dll.EqualsIgnoreCase(Name));
        }

        public ProviderInfo()
        {
            Name = DLL = string.Empty;
            Type = 0;
        }
    }
}
