/*
 * Models one entry of a signature history log and converts it between its stored text, its
 * in-memory fields and the forms shown to the user. The static SaveSignRecord factories fill a
 * record from the certificate, the signature properties and the last timestamp response, then call
 * Save when history logging is enabled. Save appends the text from GetSaveString to the record
 * file: an XML fragment of percent-escaped values passed through Util.Protect. The string
 * constructor reverses this with Util.Unprotect, repairs values stored without escaping, parses
 * the XML and unescapes the fields, setting NeedsResaving or LoadFailure along the way. A record
 * that failed to load keeps its raw text, and ToListViewItem and ToCSVRow render the same nine
 * columns for display and export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Windows.Forms;
using SBX509;

using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Constants;
using QuameLor.Core.Interfaces.COM;
using QuameLor.Core.Properties;
using QuameLor.Models;

namespace QuameLor.Core.SignLog
{
    /// <summary>
    /// Fields are public and are read back only by the string constructor, so new records are built
    /// with the parameterless constructor followed by field assignments.
    /// </summary>
    public class SignRecord
    {
        /// <summary>
        /// Language-neutral tokens stored in DocumentInput instead of a file path;
        /// EvaluateInputPlaceholder turns them into localized text, and the loader maps older
        /// records that held the localized text to these tokens.
        /// </summary>
        public const string PLACEHOLDER_FORM_DATA = "{form-data}";
        public const string PLACEHOLDER_DYNAMIC_DOCUMENT = "{dynamic-document}";
        public const string PLACEHOLDER_VERIFICATION_CLAUSE = "{verification-clause}";

        /// <summary>
        /// Element names of the stored XML, matched by tag name anywhere in the document; renaming
        /// one makes existing records lose that value on load.
        /// </summary>
        private const string XML_KEY_DOCUMENT_INPUT = "DocumentInput";
        private const string XML_KEY_SIGNING_TIME = "SigningTime";
        private const string XML_KEY_SIGNING_CERT_SUBJECT = "SigningCertSubject";
        private const string XML_KEY_SIGNING_CERT_SERIAL = "SigningCertSerial";
        private const string XML_KEY_SIGNING_CERT_ID = "SigningCertID";
        private const string XML_KEY_SIGNING_CERT_STORAGE = "SigningCertStorage";
        private const string XML_KEY_TIMESTAMP_USED = "TimestampUsed";
        /// <summary>
        /// Attribute on the TimestampUsed element, not an element of its own.
        /// </summary>
        private const string XML_KEY_TIMESTAMP_STANDALONE = "standalone";
        private const string XML_KEY_VISUALIZED = "Visualized";
        /// <summary>
        /// Only legacy records hold this element; GetSaveString never writes it and writes
        /// SignatureType instead.
        /// </summary>
        private const string XML_KEY_PADES_FLAG = "PAdES";

        private const string XML_KEY_SIGNATURE_TYPE = "SignatureType";
        private const string XML_KEY_REASON = "Reason";
        private const string XML_KEY_LOCATION = "Location";
        private const string XML_KEY_IDENTITY = "Identity";

        /// <summary>
        /// Stored by member name through ToString and read back with Enum.TryParse, so renaming a
        /// member makes older records fall back to zero. Each assignment in this class uses a
        /// single member.
        /// </summary>
        [Flags]
        public enum KeyStorageType
        {
            Windows = 1,
            SBT = 1 << 1,
            QSCD = 1 << 2,
            NonQualifiedHWToken = 1 << 3,
            HSM = 1 << 4,
            TSA = 1 << 5,
        }

        //header values
        public String DocumentInput = null;
        [Obsolete]
        public String DocumentOutput = null;
        [Obsolete]
        public String DocumentName = null;
        /// <summary>
        /// DateTime.MinValue means unknown: GetSaveString omits the element, and the list and CSV
        /// show the unknown label instead of a time.
        /// </summary>
        public DateTime SigningTime = DateTime.MinValue;
        /// <summary>
        /// Stays Windows when no origin check classifies the certificate.
        /// </summary>
        public KeyStorageType SigningCertStorageType = KeyStorageType.Windows;
        public String SigningCertSubjectCN = null;
        public String SigningCertSerial = null;
        public String SigningCertID = null;
        /// <summary>
        /// TimeStampStandalone only matters when TimeStampUsed is true, and it is written as an
        /// attribute only in that case.
        /// </summary>
        public Boolean TimeStampUsed = false;
        public Boolean TimeStampStandalone = false;
        /// <summary>
        /// Set only when a record is created from a timestamp response; the loader never reads them
        /// back, because for standalone timestamps GetSaveString writes them into the signing
        /// certificate subject and serial elements.
        /// </summary>
        public String TimeStampCertSubjectCN = null;
        public String TimeStampCertSerial = null;
        public Boolean Visualized = false;
        public String Reason = null;
        public String Location = null;
        /// <summary>
        /// Stays at its default value when the stored type cannot be parsed or a legacy record has
        /// a false PAdES flag.
        /// </summary>
        public SignatureType SigType;

        /// <summary>
        /// Text exactly as passed to the string constructor, kept so that GetSaveString can write
        /// back a record that failed to parse.
        /// </summary>
        private String m_strBase64RecordRaw = null;

        /// <summary>
        /// Indicates whether the loaded record was in legacy XML format.
        /// If the record was loaded from new XML format, this property will be false.
        /// </summary>
        public Boolean LegacyFormat { get; private set; }

        /// <summary>
        /// Set by the loader when it had to escape a raw value or replace localized input text with
        /// a token, meaning the parsed record no longer matches its stored text.
        /// </summary>
        public Boolean NeedsResaving { get; private set; }
        /// <summary>
        /// For new records this is the application user name or the Windows account; for loaded
        /// records it comes from the Identity element.
        /// </summary>
        public String Identity { get; private set; }
        /// <summary>
        /// True when parsing threw; fields read before the failure keep their values.
        /// </summary>
        public Boolean LoadFailure { get; private set; }

        /// <summary>
        /// Prefers Common.UserData.UserName and falls back to the current Windows account name; if
        /// a lookup throws, the error is logged and Identity stays null.
        /// </summary>
        public SignRecord()
        {
            try
            {
                if (!string.IsNullOrEmpty(Common.UserData?.UserName))
                {
                    Identity = Common.UserData.UserName;
                }
                else
                {
                    Identity = WindowsIdentity.GetCurrent()?.Name;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error while determining the signing identity: " + ex.Message,
                    Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one does not look up the current user, so a
        /// record without an Identity element loads with a null Identity.
        /// </summary>
        public SignRecord(String record)
        {
            // An empty record leaves every field at its default and LoadFailure false, so
            // GetSaveString would build a new record from the defaults instead of returning the
            // empty input.
            if (String.IsNullOrEmpty(record))
                return;

            String xmlString = null;
            m_strBase64RecordRaw = record;
            try
            {
                xmlString = Util.Unprotect(record, string.Empty, out bool unprotected, DataProtectionScope.CurrentUser);
                // The repair runs only when the text starts like XML and unescaping it changes
                // nothing, that is, when it holds no percent-escape sequence; a record whose
                // values were escaped, for example a space stored as %20, skips this step.
                if (xmlString != null && xmlString.StartsWith("<") && Uri.UnescapeDataString(xmlString).EqualsIgnoreCase(xmlString))
                {
                    bool valueFixed;
                    // Each repair escapes a raw value so LoadXml can parse it, e.g. R&D becomes
                    // R%26D, and the unescaping further down restores the text.
                    xmlString = FixUnescapedValueInElement(xmlString, XML_KEY_DOCUMENT_INPUT, out valueFixed);
                    NeedsResaving |= valueFixed;
                    xmlString = FixUnescapedValueInElement(xmlString, XML_KEY_SIGNING_CERT_SUBJECT, out valueFixed);
                    NeedsResaving |= valueFixed;
                    xmlString = FixUnescapedValueInElement(xmlString, XML_KEY_LOCATION, out valueFixed);
                    NeedsResaving |= valueFixed;
                    xmlString = FixUnescapedValueInElement(xmlString, XML_KEY_REASON, out valueFixed);
                    NeedsResaving |= valueFixed;
                }

                XmlDocument xml = new XmlDocument();
                // Malformed XML throws here and lands in the catch below, which sets LoadFailure.
                xml.LoadXml(xmlString);

                String documentInput = GetStringFromXml(ref xml, XML_KEY_DOCUMENT_INPUT);
                // The comparison runs on the text before percent-unescaping, which happens further
                // down.
                if (Resources.SignRecord_FormData.EqualsIgnoreCase(documentInput))
                {
                    documentInput = PLACEHOLDER_FORM_DATA;
                    NeedsResaving = true;
                }
                else if (Resources.SignRecord_DynamicDocument.EqualsIgnoreCase(documentInput))
                {
                    documentInput = PLACEHOLDER_DYNAMIC_DOCUMENT;
                    NeedsResaving = true;
                }
                else if (Resources.SignRecord_DynamicDocument_VerClause.EqualsIgnoreCase(documentInput))
                {
                    documentInput = PLACEHOLDER_VERIFICATION_CLAUSE;
                    NeedsResaving = true;
                }
                DocumentInput = documentInput;

                SigningTime = GetDateTimeFromXml(ref xml, XML_KEY_SIGNING_TIME, DateTime.MinValue);
                SigningCertSubjectCN = GetStringFromXml(ref xml, XML_KEY_SIGNING_CERT_SUBJECT);
                SigningCertSerial = GetStringFromXml(ref xml, XML_KEY_SIGNING_CERT_SERIAL);
                SigningCertID = GetStringFromXml(ref xml, XML_KEY_SIGNING_CERT_ID);

                XmlElement storageElement = GetElementFromXml(ref xml, XML_KEY_SIGNING_CERT_STORAGE);
                if (storageElement != null)
                {
                    // On a failed parse Enum.TryParse sets the field to zero, which is no named
                    // member, so the list row gets no storage colour.
                    Enum.TryParse(storageElement.InnerText, out SigningCertStorageType);
                }

                XmlElement timeStampElement = GetElementFromXml(ref xml, XML_KEY_TIMESTAMP_USED);
                if (timeStampElement != null)
                {
                    // Any text other than true or false, in any letter case, yields false.
                    Boolean.TryParse(timeStampElement.InnerText, out TimeStampUsed);
                    if (TimeStampUsed)
                    {
                        // Read only when a timestamp was used, matching GetSaveString, which
                        // writes the attribute only in that case.
                        String standalone = timeStampElement.GetAttribute(XML_KEY_TIMESTAMP_STANDALONE);
                        if (!string.IsNullOrEmpty(standalone))
                            Boolean.TryParse(standalone, out TimeStampStandalone);
                    }
                }

                Visualized = GetBooleanFromXml(ref xml, XML_KEY_VISUALIZED, false);

                // When a legacy PAdES flag is true, the type becomes PAdES, or XAdES_detached when
                // Util.HasOfficeExtension accepts the input name; DocumentInput is still
                // percent-escaped at this point.
                XmlElement padesElement = GetElementFromXml(ref xml, XML_KEY_PADES_FLAG);
                if (padesElement != null)
                {
                    LegacyFormat = true;
                    Boolean.TryParse(padesElement.InnerText, out Boolean padesFlag);
                    if (padesFlag)
                    {
                        SigType = SignatureType.PAdES;
                        if (Util.HasOfficeExtension(DocumentInput))
                            SigType = SignatureType.XAdES_detached;
                    }
                }
                else
                {
                    // Newer records store the SignatureType member name.
                    String signatureType = GetStringFromXml(ref xml, XML_KEY_SIGNATURE_TYPE);
                    if (signatureType != null)
                        Enum.TryParse(signatureType, out SigType);
                }

                Reason = GetStringFromXml(ref xml, XML_KEY_REASON);
                Location = GetStringFromXml(ref xml, XML_KEY_LOCATION);

                // Undoes the Uri.EscapeDataString applied by GetSaveString and by the repairs
                // above; SigningCertID is neither escaped on save nor unescaped here.
                if (!string.IsNullOrWhiteSpace(DocumentInput))
                    DocumentInput = Uri.UnescapeDataString(DocumentInput);
                if (!string.IsNullOrWhiteSpace(SigningCertSubjectCN))
                    SigningCertSubjectCN = Uri.UnescapeDataString(SigningCertSubjectCN);
                if (!string.IsNullOrWhiteSpace(SigningCertSerial))
                    SigningCertSerial = Uri.UnescapeDataString(SigningCertSerial);
                if (!string.IsNullOrWhiteSpace(Reason))
                    Reason = Uri.UnescapeDataString(Reason);
                if (!string.IsNullOrWhiteSpace(Location))
                    Location = Uri.UnescapeDataString(Location);

                // A missing element leaves Identity null.
                Identity = GetStringFromXml(ref xml, XML_KEY_IDENTITY);
                if (!string.IsNullOrEmpty(Identity))
                    Identity = Uri.UnescapeDataString(Identity);
            }
            catch (Exception ex)
            {
                // LoadFailure makes GetSaveString return the raw text; the parsed XML text goes
                // only to the debug log.
                LoadFailure = true;
                Logger.Log("Error while loading a signature record.", Logger.Verbosity.DEFAULT);
                Logger.DebugLog("Details: " + xmlString);
                Logger.Log("Details: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Escapes an unescaped value of the given element in the record XML
        /// </summary>
        /// <param name="xmlString">XML string for parsing</param>
        /// <param name="elementName">Name of XML element</param>
        /// <param name="valueFixed">Indicates whether it executed fixing or not</param>
        /// <returns>Fixed XML string</returns>
        public string FixUnescapedValueInElement(string xmlString, string elementName, out bool valueFixed)
        {
            // Only an element written exactly as this bare open tag is found; for example, in
            // <Location>New York</Location> the value New York becomes New%20York.
            string openTag = "<" + elementName + ">";
            string closeTag = "</" + elementName + ">";
            if (!string.IsNullOrWhiteSpace(xmlString))
            {
                int startIndex = xmlString.IndexOf(openTag);
                if (startIndex >= 0)
                {
                    // The close tag is searched from the open tag onward, so only the first
                    // element of that name is examined.
                    int endIndex = xmlString.IndexOf(closeTag, startIndex);
                    if (startIndex >= 0 && endIndex > startIndex)
                    {
                        var xmlValueOpened = startIndex + openTag.Length;
                        int xmlValueLength = endIndex - xmlValueOpened;
                        string xmlValue = xmlString.Substring(xmlValueOpened, xmlValueLength);

                        // The value counts as unescaped when Uri.EscapeDataString would change it.
                        if (!xmlValue.EqualsIgnoreCase(Uri.EscapeDataString(xmlValue)))
                        {
                            valueFixed = true;
                            return xmlString.Replace(xmlValue, Uri.EscapeDataString(xmlValue));
                        }
                    }
                }
            }
            // Empty input, a missing element, or a value that needs no escaping returns the string
            // unchanged with valueFixed false.
            valueFixed = false;
            return xmlString;
        }

        /// <summary>
        /// File.AppendAllText creates the file if needed. A failure to set the hidden attribute is
        /// ignored; any other error is logged rather than thrown, so callers cannot tell whether
        /// the write succeeded.
        /// </summary>
        public void Save()
        {
            try
            {
                String saveString = GetSaveString();
                // GetSaveString returns null when building the text throws, and then nothing is
                // written.
                if (!String.IsNullOrEmpty(saveString))
                {
                    string filename = SignRecordsManager.GetRecordFile();
                    File.AppendAllText(filename, saveString, Encoding.UTF8);
                    try
                    {
                        File.SetAttributes(filename, File.GetAttributes(filename) | FileAttributes.Hidden);
                    }
                    catch (Exception) { /*Do nothing*/}
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error while saving a signature record.\r\n" + ex.ToString(),
                    Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Returns the first element with this tag name anywhere in the document, in document
        /// order, or null; the values are found without going through the SIGN_RECORD wrapper.
        /// </summary>
        private XmlElement GetElementFromXml(ref XmlDocument xml, String path)
        {
            if (xml == null || string.IsNullOrEmpty(path))
            {
                return null;
            }

            XmlNodeList matches = xml.GetElementsByTagName(path);
            if (matches == null || matches.Count == 0)
            {
                return null;
            }
            else
            {
                return (XmlElement)matches[0];
            }
        }

        /// <summary>
        /// A present element whose text does not parse yields false, not defValue, because TryParse
        /// overwrites result.
        /// </summary>
        private Boolean GetBooleanFromXml(ref XmlDocument xml, String path, Boolean defValue = false)
        {
            Boolean result = defValue;
            XmlElement el = GetElementFromXml(ref xml, path);
            if (el != null)
                Boolean.TryParse(el.InnerText, out result);
            return result;
        }

        /// <summary>
        /// Percent-unescaping is left to the caller; a missing element returns defValue.
        /// </summary>
        private String GetStringFromXml(ref XmlDocument xml, String path, String defValue = null)
        {
            XmlElement el = GetElementFromXml(ref xml, path);
            if (el != null)
                return UnescapeFromXml(el.InnerText);
            return defValue;
        }

        /// <summary>
        /// GetSaveString writes the time in UTC without a zone marker, so TryParse yields an
        /// unspecified kind, which ToLocalTime treats as UTC; a stored 10:00 reads as 12:00 on a
        /// machine two hours ahead of UTC. Unparseable text yields DateTime.MinValue regardless of
        /// defValue.
        /// </summary>
        private DateTime GetDateTimeFromXml(ref XmlDocument xml, String path, DateTime defValue)
        {
            DateTime result = defValue;
            XmlElement el = GetElementFromXml(ref xml, path);
            if (el != null)
            {
                if (DateTime.TryParse(el.InnerText, out result))
                {
                    result = result.ToLocalTime();
                }
            }
            return result;
        }

        /// <summary>
        /// Writes one tab-indented element per CRLF-ended line and skips null or empty values, so
        /// an empty field leaves no element and loads back as null. The attribute is written only
        /// when both its name and its data are non-empty.
        /// </summary>
        private void AppendToXml(ref StringBuilder output, String tagName, String value, String attribute = null, String attributeData = null)
        {
            if (output == null || string.IsNullOrEmpty(tagName) || string.IsNullOrEmpty(value))
                return;

            if (!string.IsNullOrEmpty(attribute) && !string.IsNullOrEmpty(attributeData))
                output.Append(String.Format("\t<{0} {1}=\"{2}\">{3}</{0}>\r\n", tagName, attribute, EscapeForXml(attributeData), EscapeForXml(value)));
            else
                output.Append(String.Format("\t<{0}>{1}</{0}>\r\n", tagName, EscapeForXml(value)));
        }

        /// <summary>
        /// Replaces only &lt; and &gt;; GetSaveString percent-escapes the text fields first, which
        /// also removes ampersands, while SigningCertID and the fixed-format values are passed as
        /// they are.
        /// </summary>
        private string EscapeForXml(string unescapedString)
        {
            if (String.IsNullOrEmpty(unescapedString))
                return unescapedString;
            return unescapedString.Replace("<", "&lt;").Replace(">", "&gt;");
        }


        /// <summary>
        /// Reverses the two replacements of EscapeForXml.
        /// </summary>
        private string UnescapeFromXml(string escapedString)
        {
            if (String.IsNullOrEmpty(escapedString))
                return escapedString;
            return escapedString.Replace("&lt;", "<").Replace("&gt;", ">");
        }

		/// <summary>
		/// A record that failed to load is written back exactly as it was read; otherwise the
		/// fields are serialized again.
		/// </summary>
		public String GetSaveString()
        {
            if (LoadFailure)
            {
                // Adding CRLF keeps this record separate from the next one in the file.
                if (!string.IsNullOrEmpty(m_strBase64RecordRaw))
                {
                    //must end with newline, or it wouldn't be properly parsed on save.
                    if (!m_strBase64RecordRaw.EndsWith("\r\n"))
                        return m_strBase64RecordRaw + "\r\n";
                }

                return m_strBase64RecordRaw;
            }

            try
            {
                StringBuilder recordXml = new StringBuilder();
                           

                AppendToXml(ref recordXml, XML_KEY_DOCUMENT_INPUT, Uri.EscapeDataString(Util.StringOrEmpty(DocumentInput)));
                // Written only when known, in UTC with seven fractional digits, so the value keeps
                // full tick precision for GetDateTimeFromXml.
                if (SigningTime.CompareTo(DateTime.MinValue) > 0)
                {
                    string uTcTime = XML_KEY_SIGNING_TIME;
                    var universalTime = SigningTime.ToUniversalTime();
                    AppendToXml(ref recordXml, uTcTime, universalTime.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
                }
                // For a standalone timestamp, the subject and serial of the timestamp certificate
                // replace those of the signing certificate, so after reloading they appear in
                // SigningCertSubjectCN and SigningCertSerial.
                AppendToXml(ref recordXml, XML_KEY_SIGNING_CERT_SUBJECT, Uri.EscapeDataString(Util.StringOrEmpty(TimeStampStandalone ? TimeStampCertSubjectCN : SigningCertSubjectCN)));
                AppendToXml(ref recordXml, XML_KEY_SIGNING_CERT_SERIAL, Uri.EscapeDataString(Util.StringOrEmpty(TimeStampStandalone ? TimeStampCertSerial : SigningCertSerial)));
                AppendToXml(ref recordXml, XML_KEY_SIGNING_CERT_ID, Util.StringOrEmpty(SigningCertID));
                AppendToXml(ref recordXml, XML_KEY_SIGNING_CERT_STORAGE, SigningCertStorageType.ToString());
                // Passing null when no timestamp was used makes AppendToXml drop the standalone
                // attribute.
                AppendToXml(ref recordXml, XML_KEY_TIMESTAMP_USED, TimeStampUsed.ToString(), XML_KEY_TIMESTAMP_STANDALONE, TimeStampUsed ? TimeStampStandalone.ToString() : null);
                AppendToXml(ref recordXml, XML_KEY_VISUALIZED, Visualized.ToString());
                AppendToXml(ref recordXml, XML_KEY_SIGNATURE_TYPE, SigType.ToString());
                AppendToXml(ref recordXml, XML_KEY_REASON, Uri.EscapeDataString(Util.StringOrEmpty(Reason)));
                AppendToXml(ref recordXml, XML_KEY_LOCATION, Uri.EscapeDataString(Util.StringOrEmpty(Location)));
                AppendToXml(ref recordXml, XML_KEY_IDENTITY, Uri.EscapeDataString(Util.StringOrEmpty(Identity)));

                if (recordXml.Length > 0)
                {
                    // Wraps the elements in a SIGN_RECORD element, passes the text through
                    // Util.Protect with the current-user scope and ends it with CRLF.
                    return Util.Protect(string.Format("\t<{0}>{1}</{0}>\r\n", "SIGN_RECORD", recordXml.ToString()), string.Empty, DataProtectionScope.CurrentUser) + "\r\n";
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error while generating a signature record:\r\n" + ex.ToString(),
                    Logger.Verbosity.DEFAULT);
            }

            return null;
        }

        /// <summary>
        /// The record is returned whether or not it was saved. Returns null when sigProps is null
        /// or when building the record throws.
        /// </summary>
        public static SignRecord SaveSignRecord(List<String> files, SBX509.TElX509Certificate cert, SignatureProperties sigProps)
        {
            Util.CheckInitialized();

            if (sigProps == null)
            {
                Logger.Log("Failed to save sign record: Invalid arguments.",
                    Logger.Verbosity.DEFAULT);
                return null;
            }

            try
            {
                SignRecord record = new SignRecord();

                if (sigProps.AddTimestamp)
                {
                    // With a timestamp, the time comes from the last timestamp response of
                    // Common.Signer; a missing response, or one whose time is MinValue, falls back
                    // to the current time.
                    DateTime signTime = (Common.Signer?.LastTSResponseAttributes == null) ? DateTime.Now : Common.Signer.LastTSResponseAttributes.LocalTime;
                    record.SigningTime = (signTime == DateTime.MinValue) ? DateTime.Now : signTime;
                }
                else if (sigProps.SignatureTime.CompareTo(DateTime.MinValue) == 1)
                {
                    // Without a timestamp, the time from the signature properties is used when it
                    // is later than MinValue; otherwise the current time is used.
                    record.SigningTime = sigProps.SignatureTime;
                }
                else
                {
                    record.SigningTime = DateTime.Now;
                }
                // Several files are joined with CRLF, which GetSaveString escapes as %0D%0A so the
                // line breaks do not reach the stored text; no files means the dynamic-document
                // token.
                record.DocumentInput = (files != null && files.Count > 0) ? String.Join("\r\n", files) : SignRecord.PLACEHOLDER_DYNAMIC_DOCUMENT;
                record.SigType = sigProps.SigType;
                record.Reason = sigProps.Reason;
                record.Location = sigProps.Locality;

                if (cert != null)
                {
                    // BitConverter gives hyphen-separated hex pairs, e.g. the bytes 01 AB become
                    // 01-AB.
                    record.SigningCertSerial = BitConverter.ToString(cert.SerialNumber);
                    record.SigningCertSubjectCN = cert.SubjectName.CommonName;
                    record.SigningCertID = cert.CreateCertificateID();
                    // Unless the registry setting skips the check, the first matching test decides
                    // the storage: HSM or eToken, then qualified on a QSCD, then any hardware;
                    // otherwise the storage stays Windows. A null certificate leaves every
                    // certificate field null.
                    var skipOriginCheck = RegistrySettings.GetSkipCertOriginCheck(out bool found);
                    if (!skipOriginCheck)
                    {
                        if (cert.IsFromNativeHSM() || cert.IsFromEToken())
                            record.SigningCertStorageType = KeyStorageType.HSM;
                        else if (cert.IsQualifiedOnQSCD())
                            record.SigningCertStorageType = KeyStorageType.QSCD;
                        else if (cert.IsOnHardware(out bool originFound))
                            record.SigningCertStorageType = KeyStorageType.NonQualifiedHWToken;
                    }
                    else
                        Logger.Log("Certificate origin check skipped.", Logger.Verbosity.DEFAULT);
                }

                record.TimeStampUsed = sigProps.AddTimestamp;
                // Timestamp certificate details are copied only when a response is available.
                if (sigProps.AddTimestamp && Common.Signer?.LastTSResponseAttributes != null)
                {
                    record.TimeStampCertSubjectCN = Common.Signer.LastTSResponseAttributes.SubjectCN;
                    record.TimeStampCertSerial = Common.Signer.LastTSResponseAttributes.CertSerial;
                }

                // The signature counts as visualized whenever a visualization rectangle was set.
                record.Visualized = (sigProps.VisSignRect != null);

                if (Common.RegSettings.LogSignaturesHistory)
                        record.Save();

                return record;
            }
            catch (Exception ex)
            {
                Logger.Log("Error while generating a signature record:\r\n" + ex.ToString(), Logger.Verbosity.DEFAULT);
            }

            return null;
        }

        /// <summary>
        /// A null input becomes a one-element list holding null, so String.Join yields an empty
        /// DocumentInput instead of the placeholder.
        /// </summary>
        public static SignRecord SaveSignRecord(String input, SBX509.TElX509Certificate cert, SignatureProperties sigProps)
        {
            return SaveSignRecord(new List<string> { (String)input }, cert, sigProps);
        }

        /// <summary>
        /// Records a timestamp applied on its own: storage is TSA and both timestamp flags are set.
        /// Files are joined with a comma and a space here, unlike the CRLF used by SaveSignRecord.
        /// </summary>
        public static SignRecord SaveSignRecord_StandaloneTimeStamp(List<String> files, String reason = null)
        {
            Util.CheckInitialized();

            try
            {
                SignRecord record = new SignRecord();
                record.SigningCertStorageType = KeyStorageType.TSA;
                record.DocumentInput = (files != null && files.Count > 0) ? String.Join(", ", files) : SignRecord.PLACEHOLDER_DYNAMIC_DOCUMENT;
                record.TimeStampUsed = true;
                record.TimeStampStandalone = true;

                // Without a last timestamp response, SigningTime stays MinValue, so the time is
                // omitted on save and shown as unknown.
                if (Common.Signer?.LastTSResponseAttributes != null)
                {
                    record.SigningTime = Common.Signer.LastTSResponseAttributes.LocalTime;
                    record.TimeStampCertSubjectCN = Common.Signer.LastTSResponseAttributes.SubjectCN;
                    record.TimeStampCertSerial = Common.Signer.LastTSResponseAttributes.CertSerial;
                }

                if (Common.RegSettings.LogSignaturesHistory)
                        record.Save();

                return record;
            }
            catch (Exception ex)
            {
                Logger.Log("Error while generating a signature record:\r\n" + ex.ToString(), Logger.Verbosity.DEFAULT);
            }

            return null;
        }

        public static SignRecord SaveSignRecord_StandaloneTimeStamp(String file, String reason = null)
        {
            return SaveSignRecord_StandaloneTimeStamp(new List<String> { file }, reason);
        }
        /// <summary>
        /// Builds a row of nine columns in the same order as ToCSVRow: time, input, certificate,
        /// timestamp, type, visualization, reason, location and identity.
        /// </summary>
        public ListViewItem ToListViewItem()
        {
            // The certificate column reads like Name (01-AB), with the unknown label when no
            // subject is known.
            string certificateDescription = string.IsNullOrEmpty(SigningCertSubjectCN) ? Resources.Unknown_Masculinum : SigningCertSubjectCN;
            if (!string.IsNullOrWhiteSpace(SigningCertSerial))
            {
                certificateDescription += $" ({SigningCertSerial})";
            }
            var evaluatedInput = EvaluateInputPlaceholder();
            var item = new ListViewItem(new String[] { SigningTime.Equals(DateTime.MinValue) ? Resources.Unknown_Masculinum : SigningTime.ToString(Resources.Format_DateTime_HM),
                                                       (String.IsNullOrEmpty(evaluatedInput))? Resources.Unknown_Masculinum : evaluatedInput,
                                                       certificateDescription,
                                                       TimeStampUsed ? (TimeStampStandalone ? Resources.SignRecord_StandaloneTimeStamp : Resources.CheckMark) : "",
                                                       SignatureTypeToLocalizedString(SigType),
                                                       Visualized ? Resources.CheckMark : "",
                                                       Util.StringOrEmpty(Reason),
                                                       Util.StringOrEmpty(Location),
                                                       Util.StringOrEmpty(Identity)});

            // Colours the row by storage type; TSA, zero and combined flag values match no case
            // and keep the default colour.
            switch (SigningCertStorageType)
            {
                case KeyStorageType.QSCD:
                    {
                        item.ForeColor = Colors.LVI_QSCD;
                        break;
                    }
                case KeyStorageType.NonQualifiedHWToken:
                    {
                        item.ForeColor = Colors.LVI_NONQSCD;
                        break;
                    }
                case KeyStorageType.HSM:
                    {
                        item.ForeColor = Colors.LVI_HSM;
                        break;
                    }
                case KeyStorageType.SBT:
                    {
                        item.ForeColor = Colors.LVI_BLUETOOTH;
                        break;
                    }
                case KeyStorageType.Windows:
                    {
                        item.Tag = SigningCertSerial;
                        break;
                    }
            }
            // Tag holds the record itself so that a selected row can be mapped back to it.
            item.Tag = this;
            return item;
        }

        /// <summary>
        /// A DocumentInput holding several files joined with CRLF gets quoted by CsvField.
        /// </summary>
        public string ToCSVRow()
        {
            string certificateDescription = string.IsNullOrEmpty(SigningCertSubjectCN) ? Resources.Unknown_Masculinum : SigningCertSubjectCN;
            if (!string.IsNullOrWhiteSpace(SigningCertSerial))
            {
                certificateDescription += $" ({SigningCertSerial})";
            }
            var evaluatedInput = EvaluateInputPlaceholder();
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(CsvField(SigningTime.Equals(DateTime.MinValue) ? Resources.Unknown_Masculinum : SigningTime.ToString(Resources.Format_DateTime_HM)) + ";");
            stringBuilder.Append(CsvField((String.IsNullOrEmpty(evaluatedInput)) ? Resources.Unknown_Masculinum : evaluatedInput) + ";");
            stringBuilder.Append(CsvField(certificateDescription) + ";");
            stringBuilder.Append(CsvField(TimeStampUsed ? (TimeStampStandalone ? Resources.SignRecord_StandaloneTimeStamp : Resources.CheckMark) : "") + ";");
            stringBuilder.Append(CsvField(SignatureTypeToLocalizedString(SigType)) + ";");
            stringBuilder.Append(CsvField(Visualized ? Resources.CheckMark : string.Empty) + ";");
            stringBuilder.Append(CsvField(Util.StringOrEmpty(Reason)) + ";");
            stringBuilder.Append(CsvField(Util.StringOrEmpty(Location)) + ";");
            // The last column has no trailing semicolon. Values holding a semicolon, a quote or a
            // line break are quoted.
            stringBuilder.Append(CsvField(Util.StringOrEmpty(Identity) ?? ""));
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Null becomes empty; a value holding a separator, quote or line break is quoted, with
        /// inner quotes doubled, e.g. He said "no" becomes "He said ""no""".
        /// </summary>
        private static string CsvField(string value)
        {
            if (value == null)
                return string.Empty;
            if (value.IndexOfAny(new[] { ';', '"', '\r', '\n' }) < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Compares case-sensitively; any other input, including a file list, is returned as
        /// stored, and null stays null.
        /// </summary>
        public string EvaluateInputPlaceholder()
        {
            if (DocumentInput == null)
            {
                return null;
            }

            if (SignRecord.PLACEHOLDER_DYNAMIC_DOCUMENT.Equals(DocumentInput))
            {
                return Resources.SignRecord_DynamicDocument;
            }
            if (SignRecord.PLACEHOLDER_FORM_DATA.Equals(DocumentInput))
            {
                return Resources.SignRecord_FormData;
            }
            if (SignRecord.PLACEHOLDER_VERIFICATION_CLAUSE.Equals(DocumentInput))
            {
                return Resources.SignRecord_DynamicDocument_VerClause;
            }

            return DocumentInput;
        }

        /// <summary>
        /// Any type other than the nine listed gets the default label.
        /// </summary>
        public static String SignatureTypeToLocalizedString(SignatureType type)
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
        /// Compares ignoring case, whereas EvaluateInputPlaceholder compares exactly.
        /// </summary>
        public bool HasInputPlaceholder()
        {
            if (DocumentInput == null)
            {
                return false;
            }
            return DocumentInput.EqualsIgnoreCase(SignRecord.PLACEHOLDER_DYNAMIC_DOCUMENT) ||
                   DocumentInput.EqualsIgnoreCase(SignRecord.PLACEHOLDER_FORM_DATA) || 
                   DocumentInput.EqualsIgnoreCase(SignRecord.PLACEHOLDER_VERIFICATION_CLAUSE);
        }
    }
}
