/*
 * Loads a list of signing-reason strings from an XML file, in the current UI language, together
 * with a behavior mode and a custom-reason flag. Load first resets all state, then
 * DetermineSourceFile picks the file. It tries the ReasonsPath registry value (machine, then
 * user), downloads http(s) links to a temporary file, and falls back to signing_reasons.xml in the
 * user's home folder. Load then reads the root's attributes and the language-specific text of each
 * Reason element, up to maxItemsCount. Failures are logged instead of thrown, and Load returns how
 * many reasons it kept.
 */
namespace QuameLor.Core
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using QuameLor.Core;
    using QuameLor.Core.ClassExtensions;
    using static QuameLor.Core.Constants;
    using QuameLor.Core.Properties;
    using QuameLor.Core.Logging;

    #endregion

    internal class SigningReasons
    {
        #region Constructors

        private const string ReasonsFileName = "signing_reasons.xml";

        private const string RootElementName = "Reasons";

        private const string ReasonElementName = "Reason";

        private const string ModeAttributeName = "mode";

        private const string CustomReasonAllowedAttributeName = "customReasonAllowed";



        /// <summary>
        /// Parsed case-insensitively from the root's mode attribute; only Replace lets
        /// customReasonAllowed be read from the file.
        /// </summary>
        internal enum BehaviorMode { Add, Replace };



        /// <summary>
        /// Null until the first Load; later loads clear the same list instance, so a reference
        /// taken from Reasons sees the new contents.
        /// </summary>
        private List<string> reasons;



        /// <summary>
        /// The initial false is replaced by true in Reset at the start of every Load.
        /// </summary>
        private bool customReasonAllowed = false;



        private string sourceFile;



        private readonly int maxItemsCount = 0;

        /// <summary>
        /// The limit is checked for equality after each add: 16 stops reading at the sixteenth
        /// reason, while zero or a negative value is never reached and leaves the list unbounded.
        /// </summary>
        internal SigningReasons(int maxItemsCount = 16)
        {
            this.maxItemsCount = maxItemsCount;
        }

        #endregion

        #region Properties

        internal List<string> Reasons
        {
            get { return reasons; }
            private set { reasons = value; }
        }



        internal BehaviorMode Mode
        {
            get;
            private set;
        }



        internal bool CustomReasonAllowed
        {
            get { return customReasonAllowed; }
            private set { customReasonAllowed = value; }
        }



        internal string SourceFile
        {
            get { return sourceFile; }
            private set { sourceFile = value; }
        }

        #endregion

        #region anything

        /// <summary>
        /// Runs at the start of each Load so nothing from an earlier load survives; the defaults
        /// are Add mode, custom reasons allowed and no source file.
        /// </summary>
        private void Reset()
        {
            if (Reasons == null)
            {
                Reasons = new List<string>();
            }
            else
            {
                Reasons.Clear();
            }



            SourceFile = null;
            Mode = BehaviorMode.Add;
            CustomReasonAllowed = true;
        }



        /// <summary>
        /// Stores the chosen file in SourceFile; an exception is logged and leaves SourceFile null,
        /// as Reset left it.
        /// </summary>
        private void DetermineSourceFile()
        {
            Logger.Log("Determining reasons source file...", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            string path = null;
            bool fromMachine = false;

            try
            {
                // The user key is read only when the machine value is null, so an empty machine
                // value blocks it, and the whitespace test below then treats the path as absent.
                path = (string)Util.Registry_GetValue_Safe(Registry.Keys.Machine.SIGNER, "ReasonsPath", null);

                if (path != null)
                {
                    fromMachine = true;
                }
                else
                {
                    path = (string)Util.Registry_GetValue_Safe(Registry.Keys.User.SIGNER, "ReasonsPath", null);
                }



                if (!string.IsNullOrWhiteSpace(path))
                {
                    Logger.Log("Found value in registry key \"" + (fromMachine ? "HKEY_LOCAL_MACHINE" : "HKEY_CURRENT_USER") + "\\ReasonsPath\" -- \"" + path + "\".", Logger.Verbosity.DEFAULT);

                    // check if is http(s) link
                    if (path.HasHttpScheme() || path.HasHttpsScheme())
                    {
                        try
                        {
                            // The downloaded file replaces the link and is marked for deletion at
                            // exit; if the download fails, path still holds the link, which
                            // File.Exists rejects below, so the home folder is tried.
                            path = Util.DownloadToTempFile(path);
                            Common.RequestFileDeletionOnExit(path);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("FAILED (for http(s) link). Using default value..." + ex.ToString(), Logger.Verbosity.DEFAULT);
                        }
                    }
                }



                if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
                {
                    Logger.Log("File from registry not exists or is null. Using local user folder...", Logger.Verbosity.DEFAULT);
                    string homeFolder = Util.GetHomeFolder(null);
                    if (!string.IsNullOrWhiteSpace(homeFolder))
                    {
                        string homePath = Path.Combine(homeFolder, ReasonsFileName);

                        if (File.Exists(homePath))
                        {
                            Logger.Log("File found in \"Home\" folder of current user...", Logger.Verbosity.DEFAULT);
                            path = homePath;
                        }
                        else
                        {
                            // path keeps its earlier value here, which may be null or a file that
                            // does not exist; Load skips reading only when it is null, and
                            // otherwise its catch logs the open failure.
                            Logger.Log("File at Home path (" + homePath + ") does not exits. ", Logger.Verbosity.DEFAULT);
                        }
                    }
                }



                SourceFile = path;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format("FAILED -- Exception -- {0}", ex), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
                // This logs path, not SourceFile, so after an exception the logged file may never
                // have been stored.
                Logger.Log("Using source file: \"" + Util.StringValueOrNullStr(path) + "\"", Logger.Verbosity.DEFAULT);
            }
        }

        #endregion

        /// <summary>
        /// Returns the reason count; every failure is caught and logged, so a missing or malformed
        /// file gives 0 or whatever was added before the failure.
        /// </summary>
        internal int Load()
        {
            // This runs before Reset, so it shows the previous load's mode and flag, or the field
            // defaults on the first call.
            Logger.Log(string.Format("Loading reasons, mode \"{0}\", customReasonAllowed {1}, Language {2}, MaxItemsCount {3} ...", Mode, CustomReasonAllowed, Resources.WS_Language, maxItemsCount), Logger.Verbosity.DEFAULT);

            Logger.Indent();

            Reset();

            try
            {
                DetermineSourceFile();

                if (SourceFile != null)
                {
                    using (XmlReader reader = XmlReader.Create(SourceFile, Util.CreateXMLInjectionPreventingSettings()))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(reader);

                        XmlElement root = document.GetFirstChildWithName(RootElementName);

                        // Without the root element the file is ignored and the defaults from Reset
                        // stay.
                        if (root != null)
                        {
                            // read mode
                            if (Enum.TryParse(root.GetAttribute(ModeAttributeName), true, out BehaviorMode mode))
                            {
                                // A missing attribute yields an empty string that fails to parse,
                                // so Mode stays Add; numeric text also parses, so "1" selects
                                // Replace.
                                Mode = mode;
                            }

                            // read customReasonAllowed
                            if (Mode == BehaviorMode.Replace)
                            {
                                // In Add mode this attribute is ignored and custom reasons stay
                                // allowed; in Replace mode a missing or unparsable value also
                                // leaves it true.
                                if (bool.TryParse(root.GetAttribute(CustomReasonAllowedAttributeName), out bool allowed))
                                {
                                    CustomReasonAllowed = allowed;
                                }
                            }

                            // GetElementsByTagName matches Reason elements at any depth below the
                            // root, in document order.
                            foreach (XmlNode node in root.GetElementsByTagName(ReasonElementName))
                            {
                                if (!(node is XmlElement)) continue;

                                try
                                {
                                    // The text sits in a child element named by the current
                                    // language resource value; a reason without that child is
                                    // skipped.
                                    XmlElement languageElement = (node as XmlElement).GetFirstChildWithName(Resources.WS_Language);

                                    if (languageElement != null)
                                    {
                                        // An empty element has a null FirstChild, and the
                                        // resulting exception is caught below so only that reason
                                        // is skipped; a first child that is CDATA or a comment
                                        // skips it too.
                                        if (languageElement.FirstChild.NodeType == XmlNodeType.Text)
                                        {
                                            if (!string.IsNullOrEmpty(languageElement?.InnerText?.Trim()))
                                            {
                                                // Blank text is rejected after trimming, but the
                                                // untrimmed InnerText is what gets stored.
                                                Reasons.Add(languageElement.InnerText);
                                                if (Reasons.Count == maxItemsCount)
                                                {
                                                    Logger.Log(string.Format("{0} reasons reading limit reached...", maxItemsCount), Logger.Verbosity.DEFAULT);
                                                    // The break leaves the foreach, so the remaining
                                                    // Reason elements are not read.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log("Skipping one element -- Exception -- " + ex.Message, Logger.Verbosity.DEFAULT);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format("FAILED -- Exception -- {0}", ex), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
                // Reasons cannot be null here because Reset ran before the try.
                Logger.Log(string.Format("Reasons list contains {0} item(s).", Reasons.Count), Logger.Verbosity.DEFAULT);
            }



            return Reasons.Count;
        }
    }
}
