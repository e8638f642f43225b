/*
 * Finds a signing-reasons XML file and reads its reason texts into a list, along with a mode and a
 * flag saying whether free-text reasons are permitted. LoadReasons drives the whole run: it calls
 * Reset to restore defaults, then ResolveSourceFile to pick a path from the machine registry
 * value, the user registry value or a file in My Documents, and then parses the Reasons element of
 * that file. Results are exposed through properties with private setters, so they change only
 * during LoadReasons, and calling it again discards the previous results first.
 */
namespace CertificateFilters
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using QuameLor.Core;
    using static QuameLor.Core.Constants;
    using QuameLor.Core.Logging;
    using Properties = QuameLor.Core.Properties;

    internal class SigningReasonLoader
    {
        /// <summary>
        /// Parsed case-insensitively from the mode attribute; Reset chooses Add when the attribute
        /// is missing or cannot be parsed.
        /// </summary>
        internal enum BehaviorMode
        {
            Add,
            Replace,
        }

        /// <summary>
        /// File name looked for in the user's My Documents folder when no registry path yields an
        /// existing file.
        /// </summary>
        const String SettingsFileName = "signing_reasons.xml";

        const String ReasonsElementName = "Reasons";
        const String ReasonElementName = "Reason";

        const String ModeAttributeName = "mode";
        const String CustomReasonAllowedAttributeName = "customReasonAllowed";
        /// <summary>
        /// Created once by Reset and afterwards cleared and reused, so a caller holding this list
        /// sees it emptied and refilled by the next LoadReasons.
        /// </summary>
        List<String> mReasons;
        internal List<string> Reasons
        {
            get { return mReasons; }
            private set { mReasons = value; }
        }
        internal BehaviorMode Mode { get; private set; }
        bool mCustomReasonAllowed;
        internal bool CustomReasonAllowed
        {
            get { return mCustomReasonAllowed; }
            private set { mCustomReasonAllowed = value; }
        }
        String mSourceFile;
        internal String SourceFile
        {
            get
            {
                return mSourceFile;
            }
            private set
            {
                mSourceFile = value;
            }
        }
        /// <summary>
        /// Cap on collected reasons; the loop stops once the count equals it, so a value of zero or
        /// below never matches and leaves the list uncapped.
        /// </summary>
        readonly int mMaxItems;

        internal SigningReasonLoader(int maxItems = 16)
        {
            this.mMaxItems               = maxItems;
        }

        /// <summary>
        /// Restores defaults before each load: an empty list, an empty source path, Add mode and
        /// custom reasons allowed.
        /// </summary>
        void Reset()
        {
            if (this.Reasons == null)
            {
                this.Reasons = new List<String>();
            }
            else
            {
                this.Reasons.Clear();
            }
            this.SourceFile = String.Empty;
            this.Mode = BehaviorMode.Add;
            this.CustomReasonAllowed = true;
        }

        /// <summary>
        /// Sets SourceFile from the first source that applies: the machine registry value, else the
        /// user one, then a download if it is an http or https URL, then My Documents. Logging is
        /// indented meanwhile, and the finally block restores the indentation and logs the final
        /// location on every path, including exceptions.
        /// </summary>
        void ResolveSourceFile()
        {
            Logger.Log(Properties.Resources.T_signing_reasons_config_search_file, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            String location = String.Empty;
            Boolean location_Available = false;
            try
            {
                {
                    location = (String)QuameLor.Core.Util.Registry_GetValue_Safe(Registry.Keys.Machine.SIGNER, Registry.Values.Signer.COMMON_SETTINGS_PATH);
                    // The user value is read only when the machine value is null; an empty machine
                    // value is kept and later treated as not found, and location_Available only
                    // selects the wording of the log line.
                    if (location != null)
                    {
                        location_Available = true;
                    }
                    else
                    {
                        location = (String)QuameLor.Core.Util.Registry_GetValue_Safe(Registry.Keys.User.SIGNER, Registry.Values.Signer.COMMON_SETTINGS_PATH);
                    }
                }

                if (! string.IsNullOrWhiteSpace(location))
                {
                    Logger.Log(Properties.Resources.T_signing_reasons_config_search_location_available + (location_Available ? Properties.Resources.T_signing_reasons_config_search_location_type_machine : Properties.Resources.T_signing_reasons_config_search_location_type_user) + Properties.Resources.T_signing_reasons_config_search_location_resolving + location + Properties.Resources.T_signing_reasons_config_search_location_path_detected_suffix, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);

                    // A URL is replaced by the path of a downloaded temporary copy that is
                    // registered for deletion on exit; if the download throws, location keeps the
                    // URL, File.Exists fails below and the My Documents fallback is tried.
                    if (QuameLor.Core.ClassExtensions.StringExtension.HasHttpScheme(location) || QuameLor.Core.ClassExtensions.StringExtension.HasHttpsScheme(location))
                    {
                        try
                        {
                            location = QuameLor.Core.Util.DownloadToTempFile(location);
                            Common.RequestFileDeletionOnExit(location);
                        }
                        catch (Exception e)
                        {
                            Logger.Log(Properties.Resources.T_File_download_failed + e.ToString(), QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                        }
                    }
                }


                // If My Documents has no settings file either, location keeps its earlier value,
                // which may be null, empty or a path that does not exist.
                if (String.IsNullOrWhiteSpace(location) || ! File.Exists(location))
                {
                    Logger.Log(Properties.Resources.T_signing_reasons_config_search_common_settings_local_file, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                    String DOCS = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    if (!String.IsNullOrWhiteSpace(DOCS))
                    {
                        String path = Path.Combine(DOCS, SigningReasonLoader.SettingsFileName);
                        if (File.Exists(path))
                        {
                            Logger.Log(Properties.Resources.T_signing_reasons_config_search_local_settings_found, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                            location = path;
                        }
                        else
                        {
                            Logger.Log(Properties.Resources.T_signing_reasons_config_search_local_settings_not_found_at + path + Properties.Resources.T_file, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                        }
                    }
                }

                // Reached only without an exception; otherwise SourceFile keeps the empty string
                // set by Reset.
                this.SourceFile = location;

                return;
            }
            catch (Exception e)
            {
                Logger.Log(String.Format(Properties.Resources.T_X_3_A_An_exception_occurred__3_A__3__3_1, e), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(Properties.Resources.T_signing_reasons_setting + QuameLor.Core.Util.StringValueOrNullStr(location) + Properties.Resources.T_3_1_signing_reasons_setting, Logger.Verbosity.DEFAULT);
            }

        }

        /// <summary>
        /// Runs a complete load and returns how many reasons were collected. Exceptions are logged
        /// rather than thrown, so a missing or malformed file yields zero or the count read before
        /// the failure, with Mode and CustomReasonAllowed keeping whatever had been set by then.
        /// </summary>
        internal Int32 LoadReasons()
        {
            // The Mode and CustomReasonAllowed logged here are those left by the previous load,
            // because Reset runs afterwards.
            Logger.Log(
                    String.Format(
                                     Properties.Resources.T_X3_3__3_1_op_Addition_3_1_op_Addition_X1_3__3_1_op_Addition_X2_3_op_Addition_X3_1_op_Addition_3_1_X4_3__3_1_X5_3_1_op_Addition_3_1X6_3__Reasons_max_items_parsing_invalid_value_3__3_1_X7_3_Reasons_max_items_parsing_has_been_reached_3__3_1,
					                          Mode,
					                          CustomReasonAllowed,
                                              Properties.Resources.WS_Language,
                                              mMaxItems
                                 ),
                    Logger.Verbosity.DEFAULT
                 );
            Logger.Indent(1);

            Reset();
            try
            {
                ResolveSourceFile();

                // A null path means no source was found and parsing is skipped; a path to a
                // missing file makes XmlReader.Create throw, which the outer catch logs.
                if (SourceFile != null)
                {
                    // The reader uses the settings from CreateXMLInjectionPreventingSettings, and
                    // the using block closes the file even when parsing throws.
                    using (XmlReader reader = XmlReader.Create(SourceFile, QuameLor.Core.Util.CreateXMLInjectionPreventingSettings()))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(reader);

                        // When GetFirstChildWithName returns null, the defaults from Reset stand
                        // and no reasons are added.
                        XmlElement reasons = QuameLor.Core.ClassExtensions.XmlDocumentExtension.GetFirstChildWithName(doc, ReasonsElementName);

                        if (reasons != null)
                        {
                            {
                                BehaviorMode mode;
                                if (Enum.TryParse(reasons.GetAttribute(ModeAttributeName), true, out mode))
                                {
                                    Mode = mode;
                                }
                            }

                            // customReasonAllowed is read only in Replace mode; in Add mode the
                            // flag stays true from Reset whatever the file says, and an unparsable
                            // value also leaves it true.
                            if (Mode == BehaviorMode.Replace)
                            {
                                Boolean customReasonAllowed;
                                if (Boolean.TryParse(reasons.GetAttribute(CustomReasonAllowedAttributeName), out customReasonAllowed))
                                {
                                    CustomReasonAllowed = customReasonAllowed;
                                }
                            }

                            // GetElementsByTagName matches Reason elements at any depth below
                            // Reasons, not only direct children; each contributes the text of its
                            // child whose name is the WS_Language resource value.
                            foreach (XmlNode node in reasons.GetElementsByTagName(ReasonElementName))
                            {
                                if (node as XmlElement != null)
                                {
                                    // Failures are caught per element, so one bad entry is logged
                                    // and skipped; for example an empty language element has no
                                    // FirstChild, the NodeType check throws, and the loop moves on
                                    // to the next Reason.
                                    try
                                    {
                                        XmlElement language = QuameLor.Core.ClassExtensions.XmlElementExtension.GetFirstChildWithName(node as XmlElement, Properties.Resources.WS_Language);
                                        if (language != null)
                                        {
                                            if (language.FirstChild.NodeType == XmlNodeType.Text)
                                            {
                                                // Whitespace-only text is skipped, but the untrimmed
                                                // InnerText is what gets added, so surrounding
                                                // spaces and line breaks are kept.
                                                if (!String.IsNullOrEmpty((language == null ? String.Empty : ((language.InnerText == null) ? String.Empty : language.InnerText.Trim()))))
                                                {
                                                    Reasons.Add(language.InnerText);
                                                    // With the default cap of 16, the sixteenth accepted
                                                    // reason triggers this log and ends the loop, and
                                                    // later entries are ignored.
                                                    if (Reasons.Count == mMaxItems)
                                                    {
                                                        Logger.Log(String.Format(Properties.Resources.T_X3_1_3_10_Reasons_max_items_to_parse_has_been_reached_3_1, mMaxItems), Logger.Verbosity.DEFAULT);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.Log(Properties.Resources.T_X3_3_1_X_3_2_3_2_3_1_X2_3_1_3__3_1 + e.Message, Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(String.Format(Properties.Resources.T_X_3_A_An_exception_occurred__3_A__3__3_1, e), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);

                // Logged in finally so the count appears even after an exception; Reasons is
                // non-null here because Reset runs before the try.
                Logger.Log(String.Format(Properties.Resources.T_Successfully_parsed__1_signing_reasons, Reasons.Count), Logger.Verbosity.DEFAULT);
            }

            return Reasons.Count;
        }
    }
}
