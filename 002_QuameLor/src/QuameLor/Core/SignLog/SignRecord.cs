/*
 * Stores and reloads one entry of a signing history: what was signed, when, with which certificate
 * and key storage, whether and how a timestamp was used, the signature type, reason, location,
 * signer identity and the SHA-256 hash of the output file. A record is written as a `<Records>`
 * XML fragment, passed through Util.Protect with CurrentUser scope, and appended as one line to
 * the file from SignRecordsManager.GetRecordFile. The string constructor reverses this: it
 * unprotects the line, repairs older unescaped values and parses the elements back into fields.
 * The static SaveSignRecord methods build a record from the signature properties and the signer's
 * last timestamp response, then save it only when LogSignaturesHistory is on. ToListViewItem and
 * ToCSVRow render a record, turning stored placeholders into localized text.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using SBX509;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using static QuameLor.Core.SignLog.SignRecord;

namespace QuameLor.Core.SignLog
{
    using Encoding = System.Text.Encoding; // QuameLor.Core.Encoding is a namespace
    /// <summary>
    /// Fields are public and are filled either by the static SaveSignRecord builders or by the
    /// string constructor, which parses a saved line. User text goes through two encodings on
    /// write: URI escaping in GetSaveString, then angle-bracket replacement in AddEntry. Reading
    /// undoes them in reverse order: GetElementInnerText first, then the URI unescaping at the end
    /// of the constructor.
    /// </summary>
    public class SignRecord
    {
        /// <summary>
        /// Element names are shared by GetSaveString and the loading constructor, so renaming one
        /// leaves records already on disk unreadable for that field.
        /// </summary>
        private const string ED_INPUT = "DocumentInput";
        private const string ED_SIGNING_TIME = "SigningTime";
        private const string ED_SIGNING_CERT_SUBJECT = "SigningCertSubject";
        private const string ED_SIGNING_CERT_SERIAL = "SigningCertSerial";
        private const string ED_SIGNING_CERT_ID = "SigningCertID";
        private const string ED_SIGNING_CERT_STORAGE = "SigningCertStorage";
        private const string ED_SIGNING_CERT_TIMESTAMP = "TimestampUsed";
        /// <summary>
        /// Attribute names placed on the TimestampUsed element rather than written as separate
        /// elements.
        /// </summary>
        private const string A_STANDALONETIMESTAMP = "standalone";
        private const string A_SUBJECT = "certSubject";
        private const string A_SERIAL = "certSerial";
        private const string ED_SIGNING_CERT_VISUALIZED = "Visualized";
        /// <summary>
        /// Only read, never written: GetSaveString writes the SignatureType element instead, so a
        /// record loaded in this form is stored in the newer form when saved again.
        /// </summary>
        private const string ED_SIGNING_CERT_PADES = "PAdES";
        private const string ED_SIGNING_CERT_SIGTYPE = "SignatureType";
        private const string ED_SIGNING_CERT_REASON = "Reason";
        private const string ED_SIGNING_CERT_LOCATION = "Location";
        private const string ED_IDENTITY = "Identity";

        private const string ED_OUTPUT_HASH = "OutputHash";

        /// <summary>
        /// Language-neutral tokens stored in DocumentInput in place of localized text;
        /// EvaluateInputPlaceholder turns them back into the current language's wording.
        /// </summary>
        public const string PLACEHOLDER_FORM_DATA = "{form-data}";
        public const string PLACEHOLDER_DYNAMIC_DOCUMENT = "{dynamic-document}";
        public const string PLACEHOLDER_VERIFICATION_CLAUSE = "{verification-clause}";
        /// <summary>
        /// Holds one path, several paths joined with "*", or one of the placeholders above.
        /// </summary>
        public string DocumentInput;
        /// <summary>
        /// DateTime.MinValue means the time is unknown: GetSaveString then omits the element, and
        /// the display methods show the "unknown" resource text.
        /// </summary>
        public DateTime SigningTime = DateTime.MinValue;
        public string SigningCertSubjectCN;
        /// <summary>
        /// Built with BitConverter.ToString on the serial bytes, so bytes 0x01 and 0xAB give
        /// "01-AB".
        /// </summary>
        public string SigningCertSerial;
        public string SigningCertID;
        public bool TimeStampUsed;
        /// <summary>
        /// A standalone timestamp has no signing certificate of its own; see how GetSaveString
        /// stores its certificate subject.
        /// </summary>
        public bool TimeStampStandalone;
        public string TimeStampCertSubjectCN;
        public string TimeStampCertSerial;
        public bool Visualized;
        public string Reason;
        public string Location;
        public SignatureType SigType;
        
        /// <summary>
        /// True only when the loaded line had the PAdES element; new records and records saved
        /// afterwards leave it false.
        /// </summary>
        private bool _legacyFormat;
        public bool LegacyFormat
        {
            get { return _legacyFormat; }
            private set { _legacyFormat = value; }
        }
        
        /// <summary>
        /// Hex text of the SHA-256 hash of the signed or timestamped output file, taken from
        /// FileProperties.HashHex.
        /// </summary>
        private string _outputHashHex;
        public string OutputHashHex
        {
            get { return _outputHashHex; }
            private set { _outputHashHex = value; }
        }

        /// <summary>
        /// The raw protected line given to the string constructor, kept so that GetSaveString can
        /// write it back unchanged if parsing fails.
        /// </summary>
        private string _cachedXml;

        public string Identity { get; private set; }

        public bool LoadFailure { get; private set; }

        /// <summary>
        /// Identity prefers the application user name and falls back to the Windows account name.
        /// If both lookups throw, the failure is only logged and Identity stays null.
        /// </summary>
        public SignRecord()
        {
            try
            {
                Identity = string.IsNullOrEmpty(Common.UserData?.UserName) ? WindowsIdentity.GetCurrent()?.Name : Common.UserData.UserName;
            }
            catch (Exception ex)
            {
                Logger.Log($@"[SignRecord] Failed retrieving username. Ex: {ex.Message}", Logger.Verbosity.DEFAULT);
            }
        }
        
        /// <summary>
        /// Each named value is a separate bit and Unspecified is zero. Combined values round-trip
        /// through text because Enum.ToString writes "Windows, SBT" for 3, and Enum.TryParse reads
        /// that form back.
        /// </summary>
        [Flags]
        public enum KeyStorageType
        {
            Windows = 0b1,
            SBT = 0b10,
            QSCD = 0b100,
            NonQualifiedHWToken = 0b1000,
            HSM = 0b10000,
            TSA = 0b100000,
            Unspecified = 0,
        }

        /// <summary>
        /// Records loaded without a storage element keep Windows. An element whose text does not
        /// parse gets Unspecified, because Enum.TryParse sets its out value to zero on failure.
        /// </summary>
        public KeyStorageType SigningCertStorageType = KeyStorageType.Windows;

        /// <summary>
        /// Set by the loading constructor when it changed stored content, such as escaping an old
        /// raw value or replacing localized input text with a placeholder.
        /// </summary>
        public bool NeedsResaving {  get; private set; } = false;

        /// <summary>
        /// Parses one saved line. An empty or null line returns at once, leaving all defaults with
        /// LoadFailure false and nothing cached.
        /// </summary>
        public SignRecord(string record)
        {
            if (string.IsNullOrEmpty(record))
            {
                return;
            }
            // Starts as "" so that the log line in the catch block has a value even when Unprotect
            // itself throws.
            string unprotectedContent = "";
            // Cached before decryption, so a failure at any later step can still write the
            // original line back.
            _cachedXml = record;
            try
            {
                // The result is treated as XML only when it begins with "<"; that check guards the
                // legacy repair step below.
                unprotectedContent = Util.Unprotect(record, string.Empty, out _, DataProtectionScope.CurrentUser);
                if (unprotectedContent != null && unprotectedContent.StartsWith("<"))
                {
                    // When the text equals its own URI-unescaped form, it holds no percent
                    // escapes. It is then taken to be an older record whose values were stored
                    // raw, and the four user-text elements are escaped so that the later
                    // unescaping has the right input.
                    if (unprotectedContent.EqualsIgnoreCase(Uri.UnescapeDataString(unprotectedContent)))
                    {
                        // For legacy support, escapes values of elements that were stored unescaped
                        // Had to make it a separate function so that the method could know when it fixed an unescaped XML value
                        var inputString = this.FixUnescapedValueInElement(unprotectedContent, ED_INPUT, out var isFixed);
                        // The flags are ORed, so one repaired element is enough to mark the record
                        // for resaving.
                        NeedsResaving |= isFixed;
                        
                        // Each repair works on the output of the one before, so all four fixes
                        // land in the same string.
                        var subjectEscapedString = this.FixUnescapedValueInElement(inputString, ED_SIGNING_CERT_SUBJECT, out isFixed);
                        NeedsResaving |= isFixed;

                        var locationEscapedString = this.FixUnescapedValueInElement(subjectEscapedString, ED_SIGNING_CERT_LOCATION, out isFixed);
                        NeedsResaving |= isFixed;

                        var reasonEscapedString = this.FixUnescapedValueInElement(locationEscapedString, ED_SIGNING_CERT_REASON, out isFixed);
                        NeedsResaving |= isFixed;

                        unprotectedContent = reasonEscapedString;
                    }
                }
                var recordXml = new XmlDocument();
                recordXml.LoadXml(unprotectedContent);
                
                var inputText = GetElementInnerText(ref recordXml, ED_INPUT);
                // Older records stored the localized input text itself. Matching it here swaps in
                // the language-neutral placeholder and marks the record for resaving. Only text in
                // the current language's resources can match.
                if (QuameLor.Core.Properties.Resources.SignRecord_FormData.EqualsIgnoreCase(inputText))
                {
                    inputText = PLACEHOLDER_FORM_DATA;
                    NeedsResaving = true;
                } else if (QuameLor.Core.Properties.Resources.SignRecord_DynamicDocument.EqualsIgnoreCase(inputText))
                {
                    inputText = PLACEHOLDER_DYNAMIC_DOCUMENT;
                    NeedsResaving = true;
                }
                else if (QuameLor.Core.Properties.Resources.SignRecord_DynamicDocument_VerClause.EqualsIgnoreCase(inputText))
                {
                    inputText = PLACEHOLDER_VERIFICATION_CLAUSE;
                    NeedsResaving = true;
                }
                DocumentInput = inputText;
                // Missing elements keep MinValue; see GetTime for the time zone handling.
                SigningTime = GetTime(ref recordXml, ED_SIGNING_TIME, DateTime.MinValue);
                SigningCertSubjectCN = GetElementInnerText(ref recordXml, ED_SIGNING_CERT_SUBJECT);
                SigningCertSerial = GetElementInnerText(ref recordXml, ED_SIGNING_CERT_SERIAL);
                SigningCertID = GetElementInnerText(ref recordXml, ED_SIGNING_CERT_ID);
                // Only touches SigningCertStorageType when the element exists, so the field
                // initializer's Windows survives on older records.
                var sigStorageType = GetElement(ref recordXml, ED_SIGNING_CERT_STORAGE);
                if (sigStorageType != null)
                {
                    Enum.TryParse(sigStorageType.InnerText, out SigningCertStorageType);
                }
                // bool.TryParse accepts the "True" and "False" text that GetSaveString writes with
                // bool.ToString.
                var useTimeStamp = GetElement(ref recordXml, ED_SIGNING_CERT_TIMESTAMP);
                if (useTimeStamp != null)
                {
                    bool.TryParse(useTimeStamp.InnerText, out TimeStampUsed);
                    if (TimeStampUsed)
                    {
                        // XmlElement.GetAttribute returns an empty string, not null, when the
                        // attribute is missing. So an absent standalone attribute leaves
                        // TimeStampStandalone false.
                        var standaloneValue = useTimeStamp.GetAttribute(A_STANDALONETIMESTAMP);
                        if (!string.IsNullOrEmpty(standaloneValue))
                        {
                            bool.TryParse(standaloneValue, out TimeStampStandalone);
                        }
                        if (!TimeStampStandalone) // No cert subject when standalone
                        {
                            // These attributes can be empty strings after loading, whereas a
                            // record built in memory may leave them null.
                            TimeStampCertSubjectCN = useTimeStamp.GetAttribute(A_SUBJECT); //It's possible to not contain info about certSubject and certSerial attributes
                            TimeStampCertSerial = useTimeStamp.GetAttribute(A_SERIAL);
                        }
                    }
                }

                // GetBool yields false when the element is missing.
                Visualized = GetBool(ref recordXml, ED_SIGNING_CERT_VISUALIZED);

                //Get signature type from PAdES tag
                var legacyFormatElement = GetElement(ref recordXml, ED_SIGNING_CERT_PADES);
                if (legacyFormatElement != null)
                {
                    LegacyFormat = true;
                    bool.TryParse(legacyFormatElement.InnerText, out bool isPAdES);
                    if (isPAdES)
                    {
                        SigType = SignatureType.PAdES;
                        if (Util.HasOfficeExtension(DocumentInput))
                        {
                            SigType = SignatureType.XAdES_detached;
                        }
                    }
                }
                //Get signature type from SignatureType (no Office for this)
                else
                {
                    // Newer records name the enum value directly; an unparsable name leaves
                    // SigType at the enum's zero value.
                    var signatureType = GetElementInnerText(ref recordXml, ED_SIGNING_CERT_SIGTYPE);
                    if (signatureType != null)
                    {
                        Enum.TryParse(signatureType, out SigType);
                    }
                }

                Reason = GetElementInnerText(ref recordXml, ED_SIGNING_CERT_REASON);
                Location = GetElementInnerText(ref recordXml, ED_SIGNING_CERT_LOCATION);

                //Unescape data - backwards compatibility
                if(!string.IsNullOrWhiteSpace(DocumentInput))
                {
                    DocumentInput = System.Uri.UnescapeDataString(DocumentInput);
                }

                if(!string.IsNullOrWhiteSpace(SigningCertSubjectCN))
                {
                    SigningCertSubjectCN = System.Uri.UnescapeDataString(SigningCertSubjectCN);
                }

                if(!string.IsNullOrWhiteSpace(SigningCertSerial))
                {
                    SigningCertSerial = System.Uri.UnescapeDataString(SigningCertSerial);
                }

                if(!string.IsNullOrWhiteSpace(Reason))
                {
                    Reason = System.Uri.UnescapeDataString(Reason);
                }

                if(!string.IsNullOrWhiteSpace(Location))
                {
                    Location = System.Uri.UnescapeDataString(Location);
                }
                // This constructor does not run the parameterless one, so Identity comes only from
                // the stored element and stays null when it is missing.
                Identity = GetElementInnerText(ref recordXml, ED_IDENTITY);
                if (!string.IsNullOrEmpty(Identity))
                {
                    Identity = System.Uri.UnescapeDataString(Identity);
                }
                OutputHashHex = GetElementInnerText(ref recordXml, ED_OUTPUT_HASH);
            }
            catch (Exception ex) 
            {
                // Fields parsed before the exception keep their values. LoadFailure makes
                // GetSaveString return the cached raw line instead of rebuilding it from them.
                LoadFailure = true;
                Logger.Log("[SignRecord] Load() Exception!", Logger.Verbosity.DEFAULT);
            	Logger.DebugLog($"[SignRecord] Record (after decryption, inner XML, expected token inside the <Records> element): '" + unprotectedContent);
                Logger.Log($@"[SignRecord] Exception message: {ex}", Logger.Verbosity.DEFAULT);
            }
        }
        
        /// <summary>
        /// Finds the first exact `&lt;name&gt;` tag with no attributes, takes the text up to the
        /// next `&lt;/name&gt;` and URI-escapes it. For example, "&lt;Reason&gt;a b&lt;/Reason&gt;"
        /// becomes "&lt;Reason&gt;a%20b&lt;/Reason&gt;" with valueFixed true.
        /// "&lt;Reason&gt;abc&lt;/Reason&gt;" escapes to itself, so the input is returned with
        /// valueFixed false, as it is when either tag is missing.
        /// </summary>
        public string FixUnescapedValueInElement(string xmlString, string elementName, out bool valueFixed)
        {
            if (!string.IsNullOrWhiteSpace(xmlString))
            {
                var startElementTag = $"<{elementName}>";
                var endElementTag = $"</{elementName}>"; 
                int startOfElement = xmlString.IndexOf(startElementTag);
                if (startOfElement >= 0)
                {
                    var endOfElement = xmlString.IndexOf(endElementTag, startOfElement);
                    // Requires the closing tag after the opening one; an empty element such as
                    // "<Reason></Reason>" escapes to "" and counts as unchanged.
                    if (startOfElement >= 0 && endOfElement > startOfElement)
                    {
                        int startIndex = startOfElement + startElementTag.Length;
                        int length = endOfElement - startIndex;
                        var sourceValue = xmlString.Substring(startIndex, length);
                        var escapedValue = Uri.EscapeDataString(sourceValue);
                        
                        // Compare the strings to avoid unnecessary operations
                        if (!sourceValue.EqualsIgnoreCase(escapedValue))
                        {
                            valueFixed = true;
                            // Rebuilds the string around the value, keeping everything before the
                            // content and everything from the closing tag on.
                            return xmlString.Substring(0, startIndex) + escapedValue + xmlString.Substring(endOfElement);
                        }
                    }
                }   
            }
            valueFixed = false;
            return xmlString;
        }
        
        /// <summary>
        /// Appends this record's save string as one line of the shared record file. An empty or
        /// null save string writes nothing, and any exception is logged rather than thrown to the
        /// caller.
        /// </summary>
        public void Save()
        {
            var saveString = string.Empty;
            try
            {
                saveString = GetSaveString();
                if (!string.IsNullOrEmpty(saveString))
                {
                    var fileName = SignRecordsManager.GetRecordFile();
                    File.AppendAllText(fileName, saveString, Encoding.UTF8);
                        
                    // The record is already written by this point, so a failure to hide the file
                    // is ignored.
                    try // Set the hidden attribute
                    {
                        File.SetAttributes(fileName, File.GetAttributes(fileName) | FileAttributes.Hidden);
                    }
                    catch (Exception)
                    {
                        // Ignore errors
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Failed saving sign record: " + e, Logger.Verbosity.DEFAULT);
            }
        }

        // Returns the first XmlElement in the given XmlDocument which matches the specified name
        private XmlElement GetElement(ref XmlDocument xmlDoc, string name)
        {
            if (xmlDoc == null || string.IsNullOrEmpty(name)) return null;

            var matchingNodes = xmlDoc.GetElementsByTagName(name);
            if (matchingNodes == null || matchingNodes.Count == 0) return null;

            return matchingNodes[0] as XmlElement;
        }

        // Looks at the given XmlDocument for an element with the specified name. If it is found, then it reads
        // its innerText value and attempts to parse it as a boolean. If any part of this process fails for
        // any reason, this function safely returns the defaultValue.
        private bool GetBool(ref XmlDocument xmlDoc, string name, bool defaultValue = false)
        {
            var retValue = defaultValue;
            var xmlElement = GetElement(ref xmlDoc, name);
            if (xmlElement != null)
            {
                bool.TryParse(xmlElement.InnerText, out retValue);
            }
            return retValue;
        }

        // Looks at the given XmlDocument for an element with the specified name. If it is found, then it returns its
        // innerText value. If any part of this process fails for any reason, this function safely returns the
        // defaultValue.
        private string GetElementInnerText(ref XmlDocument xmlDoc, string name, string defaultValue = null)
        {
            // UnEscapeWildcards reverses AddEntry's bracket replacement; callers apply URI
            // unescaping afterwards where the value was escaped on write.
            var xmlElement = GetElement(ref xmlDoc, name);
            if (xmlElement != null)
            {
                return UnEscapeWildcards(xmlElement.InnerText);
            }
            return defaultValue;
        }

        // Looks at the given XmlDocument for an element with the specified name. If it is found, then it reads
        // its innerText value and attempts to parse it as a DateTime. If any part of this process fails for
        // any reason, this function safely returns the defaultValue.
        private DateTime GetTime(ref XmlDocument xmlDoc, string name, DateTime defaultValue)
        {
            // GetSaveString writes the time in UTC with a trailing Z; ToLocalTime makes sure the
            // loaded value is in local time, which is what the display methods format.
            var retValue = defaultValue;
            var xmlElement = GetElement(ref xmlDoc, name);
            if (xmlElement != null)
            {
                if (DateTime.TryParse(xmlElement.InnerText, out retValue))
                {
                    retValue = retValue.ToLocalTime();
                }
            }
            return retValue;
        }

        /// <summary>
        /// Writes nothing when the value is null or empty. A null Reason, for example, becomes ""
        /// through StringOrEmpty, is skipped, and loads back as null because the element is
        /// missing.
        /// </summary>
        private void AddEntry(ref StringBuilder sb, string name, string value, string attributeName = null,
            string attributeValue = null)
        {
            if(sb == null || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value)) return;

            //Optional single attribute of the element
            if (!string.IsNullOrEmpty(attributeName) && !string.IsNullOrEmpty(attributeValue))
            {
                sb.Append($"<{name} {attributeName}=\"{EscWildcards(attributeValue)}\">{EscWildcards(value)}</{name}>");
            }
            //Otherwise the plain element
            else
            {
                sb.Append($"<{name}>{EscWildcards(value)}</{name}>");
            }
        }

        /// <summary>
        /// Iterating a NameValueCollection yields its keys, and the indexer returns that key's
        /// values. Attributes appear in the order they were added.
        /// </summary>
        private void AddEntry(ref StringBuilder sb, string name, string value, 
            NameValueCollection attributes)
        {
            if(sb == null || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value)) return;

            sb.Append($"<{name}");
            if(attributes != null)
            {
                foreach (var key in attributes)
                {
                    var attribute = key.ToString();
                    sb.Append($" {attribute}=\"{EscWildcards(attributes[attribute])}\"");
                }
            }

            sb.Append($">{EscWildcards(value)}</{name}>");
        }

        //Replaces the angle brackets in a value with placeholder tokens before it is written into an element
        private string EscWildcards(string value)
        {
            if(string.IsNullOrEmpty(value))
            {
                return value;
            }
            // For example, "a<b>" is written as "a_AMPERSAND_b@".
            return value.Replace("<", "_AMPERSAND_").Replace(">", "@");
        }

        //Performs the reverse translation of EscWildcards to get the original values back
        private string UnEscapeWildcards(string value)
        {
            if(string.IsNullOrEmpty(value))
            {
                return value;
            }
            // For example, "a_AMPERSAND_b@" reads back as "a<b>".
            return value.Replace("_AMPERSAND_", "<").Replace("@", ">");
        }

        //Returns string of this object instance, encrypted by DPAPI, suitable for saving, or null if an error
        public string GetSaveString()
        {
            // Record failed to load, save as-is
            if (LoadFailure)
            {
                if (!string.IsNullOrEmpty(_cachedXml))
                {
                    if (!_cachedXml.EndsWith(Environment.NewLine))
                    {
                        return _cachedXml + Environment.NewLine;
                    }
                }
                return _cachedXml;
            }
            
            try
            {
                var entries = new StringBuilder();
                // Placeholders survive the round trip through escaping: "{dynamic-document}" is
                // stored as "%7Bdynamic-document%7D" and unescaped on load.
                AddEntry(ref entries, ED_INPUT, Uri.EscapeDataString(Util.StringOrEmpty(DocumentInput)));
                // Written only for a known time. It is converted to UTC and formatted with a
                // literal Z, which GetTime reads back.
                if (SigningTime.CompareTo(DateTime.MinValue) > 0)
                {
                    const string xmlTimeFormat = "yyyy-MM-ddTHH:mm:ssZ";
                    AddEntry(ref entries, ED_SIGNING_TIME, SigningTime.ToUniversalTime().ToString(xmlTimeFormat));
                }

                // For a standalone timestamp, the subject and serial elements hold the timestamp
                // certificate's values. On load they come back in SigningCertSubjectCN and
                // SigningCertSerial, because the standalone attribute stops the timestamp
                // attributes being read.
                AddEntry(ref entries, ED_SIGNING_CERT_SUBJECT, Uri.EscapeDataString(Util.StringOrEmpty(TimeStampStandalone ? TimeStampCertSubjectCN : SigningCertSubjectCN)));
                AddEntry(ref entries, ED_SIGNING_CERT_SERIAL, Uri.EscapeDataString(Util.StringOrEmpty(TimeStampStandalone ? TimeStampCertSerial : SigningCertSerial)));
                AddEntry(ref entries, ED_SIGNING_CERT_ID, Util.StringOrEmpty(SigningCertID));
                // Flag combinations are written as comma-separated names, which Enum.TryParse in
                // the constructor accepts.
                AddEntry(ref entries, ED_SIGNING_CERT_STORAGE, SigningCertStorageType.ToString());
                // No point in escaping this element -- it doesn't take user input
                var timestampAttributes = new NameValueCollection();
                if (TimeStampUsed)
                {
                    timestampAttributes.Add(A_STANDALONETIMESTAMP, TimeStampStandalone.ToString());
                    //No certificate attributes when the timestamp is standalone
                    if (!TimeStampStandalone)
                    {
                        if(TimeStampCertSubjectCN != null)
                        {
                            timestampAttributes.Add(A_SUBJECT, TimeStampCertSubjectCN);
                        }
                        if(TimeStampCertSerial != null)
                        {
                            timestampAttributes.Add(A_SERIAL, TimeStampCertSerial);
                        }
                    }
                }
                // The value is "True" or "False" and never empty, so this element is always
                // present.
                AddEntry(ref entries, ED_SIGNING_CERT_TIMESTAMP, TimeStampUsed.ToString(), timestampAttributes);
                AddEntry(ref entries, ED_SIGNING_CERT_VISUALIZED, Visualized.ToString());

                // Always written as the enum name, never as the legacy PAdES element.
                AddEntry(ref entries, ED_SIGNING_CERT_SIGTYPE, SigType.ToString());
                
                AddEntry(ref entries, ED_SIGNING_CERT_REASON, Uri.EscapeDataString(Util.StringOrEmpty(Reason)));
                AddEntry(ref entries, ED_SIGNING_CERT_LOCATION, Uri.EscapeDataString(Util.StringOrEmpty(Location)));
                AddEntry(ref entries, ED_IDENTITY, Uri.EscapeDataString(Util.StringOrEmpty(Identity)));

                AddEntry(ref entries, ED_OUTPUT_HASH, OutputHashHex);
                
                if (entries.Length > 0)
                {
                    // The `<Records>` wrapper gives the loader's LoadXml a single root element;
                    // the trailing newline keeps one record per line in the appended file.
                    string encoded = Util.Protect($"<Records>{entries.ToString()}</Records>", string.Empty, DataProtectionScope.CurrentUser);
                    //Let's always end with an empty line
                    return encoded + Environment.NewLine;
                }
            }
            catch (Exception e)
            {
                Logger.Log("Failed creating save string: " + e, Logger.Verbosity.DEFAULT);
            }
            return null;
        }

        /// <summary>
        /// Builds a record after a signature. It returns null when sigProps is null or when
        /// anything throws; otherwise it returns the record whether or not it was written to the
        /// history.
        /// </summary>
        public static SignRecord SaveSignRecord(List<string> files, TElX509Certificate cert, SignatureProperties sigProps, string signedFile)
        {
            Util.CheckInitialized();
            if (sigProps == null)
            {
                Logger.Log("Attempted to save record with NULL parameter/s!", Logger.Verbosity.DEFAULT);
                return null;
            }

            try
            {
                var record = new SignRecord();

                // With a timestamp, the timestamp authority's response time is used. The current
                // time is used instead when there is no response or its time is MinValue. Without
                // a timestamp, an explicit SignatureTime later than MinValue wins, and the current
                // time otherwise.
                if (sigProps.AddTimestamp)
                {
                    var lastTSAttributes = Common.Signer?.LastTSResponseAttributes;
                    var lastTsAttribTime = lastTSAttributes?.LocalTime ?? default(DateTime?);
                    var lastTsTime = lastTsAttribTime ?? DateTime.Now;
                    record.SigningTime = lastTsTime.Equals(DateTime.MinValue) ? DateTime.Now : lastTsTime;
                }
                else if (sigProps.SignatureTime.CompareTo(DateTime.MinValue) == 1)
                {
                    record.SigningTime = sigProps.SignatureTime;
                }
                else
                {
                    record.SigningTime = DateTime.Now;
                }
                // For example, ["a.pdf", "b.pdf"] is stored as "a.pdf*b.pdf"; a null or empty list
                // stores the dynamic-document placeholder.
                record.DocumentInput = files != null && files.Count > 0 ? string.Join("*", files) : PLACEHOLDER_DYNAMIC_DOCUMENT;
                record.SigType = sigProps.SigType;

                record.Reason = sigProps.Reason;
                record.Location = sigProps.Locality;
                // Without a certificate, the subject, serial and ID stay null and the storage type
                // keeps the Windows default.
                if (cert != null)
                {
                    record.SigningCertSerial = BitConverter.ToString(cert.SerialNumber);
                    record.SigningCertSubjectCN = cert.SubjectName.CommonName;
                    record.SigningCertID = cert.CreateCertificateID();
                    if (sigProps.BluetoothCertInfo != null)
                    {
                        record.SigningCertStorageType = KeyStorageType.SBT;
                    }
                    else
                    {
                        // The checks run in order, so a certificate matching several gets the
                        // first: HSM or eToken, then QSCD, then other hardware. One matching none
                        // keeps Windows, as it does when the check is turned off in configuration.
                        if (!RegistrySettings.DocumentSignatures.GetSkipCertOriginCheck(out bool _))
                        {
                            if (cert.IsFromNativeHSM() || cert.IsFromEToken())
                            {
                                record.SigningCertStorageType = KeyStorageType.HSM;
                            }
                            else if (cert.IsQualifiedOnQSCD())
                            {
                                record.SigningCertStorageType = KeyStorageType.QSCD;
                            }
                            else if (cert.IsOnHardware(out bool _))
                            {
                                record.SigningCertStorageType = KeyStorageType.NonQualifiedHWToken;
                            }
                        }
                        else
                        {
                            Logger.Log($"Skipping cert origin check (config) when filling-in signature log.", Logger.Verbosity.DEFAULT);
                        }
                    }
                }

                //TS Additions
                record.TimeStampUsed = sigProps.AddTimestamp;
                // The timestamp certificate details come from the signer's last response; if there
                // is none, they stay null and GetSaveString writes no certificate attributes.
                if (sigProps.AddTimestamp)
                {
                    //Double-check - we should already have timestamp credentials here
                    if (Common.Signer?.LastTSResponseAttributes != null)
                    {
                        record.TimeStampCertSubjectCN = Common.Signer.LastTSResponseAttributes.SubjectCN;
                        record.TimeStampCertSerial = Common.Signer.LastTSResponseAttributes.CertSerial;
                    }
                }

                //Visibility properties
                record.Visualized = sigProps.VisSignRect.HasValue;

                //Hash of output
                if (!string.IsNullOrEmpty(signedFile))
                {
                    // Hashes the produced file with SHA-256 so that the saved record can be
                    // matched to its output later.
                    var outputProps = new FileProperties(signedFile, HashAlg.SHA256);
                    record.OutputHashHex = outputProps.HashHex;
                }

                //Save the info
                if (RegistrySettings.LogSignaturesHistory)
                {
                    // Writing depends on the setting; the record is built and returned either way.
                    record.Save();
                }

                return record;
            }
            catch (Exception ex)
            {
                Logger.Log($"Failed to save signing record: {ex}", Logger.Verbosity.DEFAULT);
            }
            return null;
        }

        public static SignRecord SaveSignRecord(string input, TElX509Certificate cert, SignatureProperties sigProps,
            string signedFile)
        {
            // Wraps a single input in a list and shares all logic with the list overload.
            var record = SaveSignRecord(new List<string>() { input }, cert, sigProps, signedFile);
            return record;
        }

        /// <summary>
        /// Builds a record for a timestamp applied without a signature. There is no signing
        /// certificate, so the storage type is TSA and sigProps may be null.
        /// </summary>
        public static SignRecord SaveSignRecord_StandaloneTimeStamp(List<string> inputFiles, SignatureProperties sigProps, string timestampedFile)
        {
            Util.CheckInitialized();
            try
            {
                var record = new SignRecord()
                {
                    DocumentInput = inputFiles != null && inputFiles.Count > 0 ? string.Join("*", inputFiles) : PLACEHOLDER_DYNAMIC_DOCUMENT,
                    TimeStampUsed = true,
                    TimeStampStandalone = true,
                    SigningCertStorageType = KeyStorageType.TSA
                };
                
                if (sigProps != null)
                {
                    record.SigType = sigProps.SigType;
                }

                //Double-check - we should already have timestamp credentials here
                if (Common.Signer?.LastTSResponseAttributes != null)
                {
                    // Without a timestamp response, SigningTime stays MinValue, so no time is
                    // saved and the display shows the "unknown" text.
                    record.SigningTime = Common.Signer.LastTSResponseAttributes.LocalTime;
                    record.TimeStampCertSubjectCN = Common.Signer.LastTSResponseAttributes.SubjectCN;
                    record.TimeStampCertSerial = Common.Signer.LastTSResponseAttributes.CertSerial;
                }

                //Hash of output
                if (timestampedFile != null)
                {
                    var outputProps = new FileProperties(timestampedFile, HashAlg.SHA256);
                    record.OutputHashHex = outputProps.HashHex;
                }

                //Save the info
                if (RegistrySettings.LogSignaturesHistory)
                {
                    record.Save();
                }

                return record;
            }
            catch (Exception ex)
            {
                Logger.Log($"Failed to save timestamp record: {ex}", Logger.Verbosity.DEFAULT);
            }
            return null;
        }

        public static SignRecord SaveSignRecord_StandaloneTimeStamp(string inputFile, SignatureProperties sigProps, string timestampedFile)
        {
            // Single-input form of the list overload above.
            var record = SaveSignRecord_StandaloneTimeStamp(new List<string>() { inputFile }, sigProps, timestampedFile);
            return record;
        }

        public ListViewItem ToListViewItem()
        {
            // The certificate column reads "CN (serial)", or the "unknown" text followed by the
            // serial when no subject is stored.
            var certificateInfo = string.IsNullOrEmpty(SigningCertSubjectCN) ? Resources.Unknown_Masculinum : SigningCertSubjectCN;
            if(!string.IsNullOrWhiteSpace(SigningCertSerial))
            {
                certificateInfo += $" ({SigningCertSerial})";
            }
            var input = EvaluateInputPlaceholder();
            // Column order here matches ToCSVRow: time, input, certificate, timestamp, type,
            // visualized, reason, location, identity.
            var viewRecord = new ListViewItem(new[] {
                SigningTime.Equals(DateTime.MinValue) ? Resources.Unknown_Masculinum : SigningTime.ToString(Resources.Format_DateTime_HM),
                string.IsNullOrEmpty(input) ? Resources.Unknown_Masculinum : input,               
                certificateInfo,
                TimeStampUsed ? (TimeStampStandalone ? Resources.SignRecord_StandaloneTimeStamp : Resources.CheckMark) : "",
                SignatureTypeToLocalizedString(SigType),
                Visualized ? Resources.CheckMark : "",
                Util.StringOrEmpty(Reason),
                Util.StringOrEmpty(Location),
                Util.StringOrEmpty(Identity)
            });

            // Only exact single values get a colour. TSA, Unspecified, Windows and any combination
            // such as Windows | SBT keep the list's default colour.
            switch (SigningCertStorageType)
            {
                case KeyStorageType.NonQualifiedHWToken:
                    viewRecord.ForeColor = Constants.Colors.LVI_NONQSCD;
                    break;
                case KeyStorageType.QSCD:
                    viewRecord.ForeColor = Constants.Colors.LVI_QSCD;
                    break;
                case KeyStorageType.SBT:
                    viewRecord.ForeColor = Constants.Colors.LVI_BLUETOOTH;
                    break;
                case KeyStorageType.Windows:
                    viewRecord.Tag = SigningCertSerial;
                    break;
                case KeyStorageType.Windows | KeyStorageType.SBT:
                    break;
                case KeyStorageType.HSM:
                    viewRecord.ForeColor = Constants.Colors.LVI_HSM;
                    break;
            }
            // After the switch, Tag always holds the record itself.
            viewRecord.Tag = this;
            return viewRecord;
        }

        
        
        /// <summary>
        /// Builds one ";"-separated export row with the same columns as ToListViewItem. Only the
        /// free-text columns go through CsvField; the time, timestamp, type and visualized columns
        /// are written as they are.
        /// </summary>
        public string ToCSVRow()
        {
            var certificateInfo = string.IsNullOrEmpty(SigningCertSubjectCN) ? Resources.Unknown_Masculinum : SigningCertSubjectCN;
            if(!string.IsNullOrWhiteSpace(SigningCertSerial))
            {
                certificateInfo += $" ({SigningCertSerial})";
            }
            var input = EvaluateInputPlaceholder();
            const string separator = ";";

            var sb = new StringBuilder();
            sb.Append((SigningTime.Equals(DateTime.MinValue) ? Resources.Unknown_Masculinum : SigningTime.ToString(Resources.Format_DateTime_HM)) + separator);
            sb.Append(CsvField(string.IsNullOrEmpty(input) ? Resources.Unknown_Masculinum : input) + separator);
            sb.Append(CsvField(certificateInfo) + separator);
            sb.Append((TimeStampUsed ? (TimeStampStandalone ? Resources.SignRecord_StandaloneTimeStamp : Resources.CheckMark) : "") + separator);
            sb.Append(SignatureTypeToLocalizedString(SigType) + separator);
            sb.Append((Visualized ? Resources.CheckMark : string.Empty) + separator);
            sb.Append(CsvField(Util.StringOrEmpty(Reason)) + separator);
            sb.Append(CsvField(Util.StringOrEmpty(Location)) + separator);
            sb.Append(CsvField(Util.StringOrEmpty(Identity)) ?? "");
            return sb.ToString();
        }

        /// <summary>
        /// A text column of a ";"-separated row: quoted when it holds the separator, a quote or a
        /// line break.
        /// </summary>
        public static string CsvField(string value)
        {
            // Null and values without special characters are returned unchanged. Otherwise the
            // value is quoted with inner quotes doubled: a;b becomes "a;b", and say "hi" becomes
            // "say ""hi""".
            if (value == null || value.IndexOfAny(new[] { ';', '"', '\r', '\n' }) < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Matches the placeholders exactly and case-sensitively, unlike HasInputPlaceholder, which
        /// ignores case. Any other input, including "*"-joined paths, is returned as stored.
        /// </summary>
        public string EvaluateInputPlaceholder()
        {
            if (DocumentInput == null) return null;
            
            // Returns the localized text for a stored placeholder, otherwise the input itself
            if (PLACEHOLDER_DYNAMIC_DOCUMENT.Equals(DocumentInput))
            {
                return Properties.Resources.SignRecord_DynamicDocument;
            }
            else if (PLACEHOLDER_FORM_DATA.Equals(DocumentInput))
            {
                return Properties.Resources.SignRecord_FormData;
            }
            else if (PLACEHOLDER_VERIFICATION_CLAUSE.Equals(DocumentInput))
            {
                return Properties.Resources.SignRecord_DynamicDocument_VerClause;
            }
            return DocumentInput;
        }

        /// <summary>
        /// Types without a dedicated resource text here fall back to the default type text.
        /// </summary>
        public static string SignatureTypeToLocalizedString(SignatureType type)
        {
            if (type == SignatureType.PAdES)
            {
                return Resources.SignLog_Type_PAdES;
            }
            else if (type == SignatureType.CAdES)
            {
                return Resources.SignLog_Type_CAdES;
            }
            else if (type == SignatureType.CAdES_detached)
            {
                return Resources.SignLog_Type_CAdES_detached;
            }
            else if (type == SignatureType.XAdES_detached)
            {
                return Resources.SignLog_Type_XAdES_detached;
            }
            else if (type == SignatureType.XAdES_enveloped)
            {
                return Resources.SignLog_Type_XAdES_enveloped;
            }
            else if (type == SignatureType.XAdES_enveloping)
            {
                return Resources.SignLog_Type_XAdES_enveloping;
            }
            
            else if (type == SignatureType.ASiC_XAdES)
            {
                return Resources.SignLog_Type_ASiC_XAdES;
            }
            else if (type == SignatureType.ASiC_CAdES)
            {
                return Resources.SignLog_Type_ASiC_CAdES;
            }
            else if (type == SignatureType.ASiC_timestamp)
            {
                return Resources.SignLog_Type_ASiC_TS;
            }
            return Resources.SignLog_Type_Default;
        }

        /// <summary>
        /// True when DocumentInput holds any of the three placeholders, compared without regard to
        /// case; false for null or real paths.
        /// </summary>
        public bool HasInputPlaceholder()
        {
            if (DocumentInput == null) return false;

            if (PLACEHOLDER_DYNAMIC_DOCUMENT.EqualsIgnoreCase(DocumentInput)
                || PLACEHOLDER_FORM_DATA.EqualsIgnoreCase(DocumentInput)
                || PLACEHOLDER_VERIFICATION_CLAUSE.EqualsIgnoreCase(DocumentInput))
            {
                return true;
            }

            return false;
        }
    }
}
