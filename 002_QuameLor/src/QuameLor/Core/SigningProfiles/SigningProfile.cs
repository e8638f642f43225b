/*
 * Holds one signing profile (certificate reference, signature appearance, reason, location and
 * time-stamp authority settings) and converts it to and from an XML element. The XML constructor
 * reads attributes and child elements, accepts several legacy layouts, and flags those through
 * NeedsResaving so that a later ToXml call writes the current layout. It can also resolve the
 * certificate at once. ResolveCertificate turns CertificateHash into a loaded certificate by
 * choosing, from the hash prefix, a native HSM service, a Bluetooth token reached through
 * callbacks, or the local certificate store, and caches the result in the certificate field. Other
 * members answer user and scope visibility, certificate validity and expiry, and the signature
 * image kind. DownloadSignatureImageAsync copies an online image into a per-profile folder under
 * the user's home folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core;
using QuameLor.Core.Bluetooth;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.HSM;
using QuameLor.Core.Logging;
using QuameLor.Core.Bluetooth.Responses;
using SBCustomCertStorage;
using SBX509;

namespace QuameLor.Core.SigningProfiles
{
    using Encoding = System.Text.Encoding; // QuameLor.Core.Encoding is a namespace
    public partial class SigningProfile
    {
        #region SigningProfile attributes
        /// <summary>
        /// Marker value of User that makes a profile visible to every user; ForAll compares User
        /// against it with string.Equals, which is ordinal and case-sensitive.
        /// </summary>
        public const string FOR_ALL_USERS = "*";

        /// <summary>
        /// Root element name that ToXml creates; the XML constructor never checks the name of the
        /// element it is handed, so any element with the right children loads.
        /// </summary>
        public const string NODE_SIGNINGPROFILE = "SigningProfile";
        /// <summary>
        /// Default and ReadOnly are pure flag elements: ToXml writes them empty, and on load their
        /// presence anywhere below the profile element sets IsDefault or ReadOnly.
        /// </summary>
        private const string NODE_DEFAULT = "Default";
        /// <summary>
        /// Signature carries the certificate hash, visualization, reason, location and time stamp;
        /// a profile without it can instead carry StandaloneTimeStamp, which holds only TSA
        /// settings.
        /// </summary>
        private const string NODE_SIGNATURE = "Signature";
        private const string NODE_VISUALIZATION = "Visualization";
        private const string NODE_IMAGE = "Image";
        private const string NODE_HEADER = "Header";
        private const string NODE_TEXT = "Text";        
        private const string NODE_TIMESTAMP = "TimeStamp";
        private const string NODE_URL = "URL";
        private const string NODE_USER = "User";
        private const string NODE_PASSWORD = "Password";
        private const string NODE_REASON = "Reason";
        private const string NODE_LOCATION = "Location";
        private const string NODE_STANDALONE_TIMESTAMP = "StandaloneTimeStamp";
        private const string NODE_READONLY = "ReadOnly";

        private const string ATTRIBUTE_ALIAS = "alias";
        private const string ATTRIBUTE_ID = "id";
        private const string ATTRIBUTE_USER = "user";
        private const string ATTRIBUTE_CREATED = "created";
        private const string ATTRIBUTE_LAST_UPDATED_BY = "lastUpdatedBy";
        private const string ATTRIBUTE_COPIED_FROM = "copiedFrom";
        private const string ATTRIBUTE_HASH = "hash";
        [Obsolete("Pouziva se jako samostatny element")]
        private const string ATTRIBUTE_TIMESTAMP = "timestamp";
        /// <summary>
        /// Legacy time-stamp switch on the Signature element. When present it sets AddTimeStamp and
        /// flags the profile for resaving, but a TimeStamp element read later overrides that value.
        /// </summary>
        private const string ATTRIBUTE_PADES = "pades";
        private const string ATTRIBUTE_IMAGE = "image";
        private const string ATTRIBUTE_USE = "use";
        /// <summary>
        /// The image source path is read under both attribute spellings. The hyphenated one wins
        /// when not blank and marks the profile for resaving, while ToXml writes only originalPath.
        /// </summary>
        private const string ATTRIBUTE_IMG_ORIGINAL_PATH_OBSOLETE = "original-path";
        private const string ATTRIBUTE_IMG_ORIGINAL_PATH = "originalPath";
        private const string ATTRIBUTE_UPDATED = "updated";
        #endregion

        #region SigningProfile members

        /// <summary>
        /// Number of days before ValidTo within which IsCertificateExpiring reports true, measured
        /// against local DateTime.Now.
        /// </summary>
        public const int CERT_EXPIRATION_DAYS_WARNING_THRESHOLD = 3; //dny dopredu

        public string Alias;
        /// <summary>
        /// Profile identifier stored as the id attribute; it also names the profile's data folder
        /// under the home folder, with invalid path characters replaced by underscores.
        /// </summary>
        public string ID;
        /// <summary>
        /// Owner user name, the FOR_ALL_USERS marker, or empty for profiles tied to no logged-in
        /// user; AvailableToCurrentUser and FitsInScope compare it with Common.UserData.UserName.
        /// </summary>
        public string User;
        public bool IsDefault;
        /// <summary>
        /// For Signature profiles this is stored as the use attribute of the TimeStamp element;
        /// loading a StandaloneTimeStamp profile forces it to true.
        /// </summary>
        public bool AddTimeStamp;
        public string Reason;
        public string Location;
        public bool Visualize;
        /// <summary>
        /// The three Use flags start true, so a missing Image, Header or Text element, or a use
        /// value other than off or false, keeps that part switched on.
        /// </summary>
        public bool UseImage = true;
        public bool UseHeader = true;
        public bool UseText = true;

        /// <summary>
        /// Location the signature image was chosen from; when it has an http or https scheme,
        /// DownloadSignatureImageAsync fetches it into the profile's data folder.
        /// </summary>
        public string OriginalSignatureImagePath;
        /// <summary>
        /// Image reference as stored: a local path, one of ImagePathResolver's default or settings
        /// marker paths, or a tilde-wrapped value that ImageIsTemplate treats as a template.
        /// </summary>
        public string SignatureImageFile;

        /// <summary>
        /// Defaults to Signature (0); only a StandaloneTimeStamp element found without any
        /// Signature element switches it on load.
        /// </summary>
        public SigningProfileType Type;

        public string Header;
        public string Text;

        /// <summary>
        /// Stays null unless a time-stamp element with a URL child was read or a caller assigns it;
        /// AppendTSAInformation writes nothing while it is null.
        /// </summary>
        public TSAParams TSA;

        public bool ReadOnly;
        /// <summary>
        /// ID of the profile this one was copied from; the copy constructor fills it and ToXml
        /// writes it only when not blank.
        /// </summary>
        public string CopiedFrom;

        /// <summary>
        /// Last signing profile updated method.
        /// </summary>
        public eLastUpdatedBy LastUpdatedBy = eLastUpdatedBy.User;

        /// <summary>
        /// Parsed from the lastUpdatedBy attribute with a case-sensitive Enum.TryParse, so a
        /// missing or unknown value keeps the field's default of User.
        /// </summary>
        public enum eLastUpdatedBy
        {
            Wizard,
            User
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty profile for the given user. A null user becomes empty, CreatedUTC gets
        /// the current UTC time and a new GUID string becomes the ID; UpdatedUTC stays null.
        /// </summary>
        public SigningProfile(string forUser)
        {
            Util.CheckInitialized();

            this.User = Util.StringOrEmpty(forUser);
            this.CreatedUTC = DateTime.UtcNow;

            this.ID = Util.CreateGUIDString(true);
        }

        /// <summary>
        /// Loads from XML with error dialogs suppressed and no parent window for them.
        /// </summary>
        public SigningProfile(XmlElement el, bool resolveCert) : this(el, resolveCert, false, null) { }

        /// <summary>
        /// Signing profile initialization from XMlElement.
        /// </summary>
        /// <param name="el">Xml element from which the profile will be initialized.</param>
        /// <param name="resolveCert">Flag if also resolve certificate based on hash.</param>
        /// <param name="showError">Flag if also show messagebox if signing certificate is not available.</param>
        /// <param name="errorParent">Messagebox parent.</param>
        public SigningProfile(XmlElement el, bool resolveCert, bool showError, IWin32Window errorParent)
        {
            #region Log
            Logger.Log($"{nameof(SigningProfile)}.ctor(resolveCert: {resolveCert})");
            Logger.Indent();
            #endregion
            // The try/finally keeps the logger's indent balanced on every exit, including the
            // early return for a null element and exceptions rethrown by certificate resolution.
            try
            {
                bool addedDateReasonNode = false;
                bool addedLocationNode = false;

                Util.CheckInitialized();

                // A null element leaves the profile nearly empty: ID, Alias and User null,
                // CreatedUTC unset and Type at its default of Signature.
                if (el == null)
                {
                    #region Log
                    Logger.Log($"Parameter {nameof(el)} is null");
                    #endregion

                    return;
                }

                // GetAttribute returns an empty string for a missing attribute, so ID, Alias and
                // CopiedFrom are never null after these reads.
                this.ID = el.GetAttribute(ATTRIBUTE_ID);
                this.Alias = el.GetAttribute(ATTRIBUTE_ALIAS);
                this.User = Util.StringOrEmpty(el.GetAttribute(ATTRIBUTE_USER));
                this.CopiedFrom = el.GetAttribute(ATTRIBUTE_COPIED_FROM);

                #region Log
                Logger.Log(
                    $"{nameof(el)}=<{NODE_SIGNATURE} " +
                                        $"{ATTRIBUTE_ALIAS}=\"{Util.StringValueOrNullStr(this.Alias)}\" " +
                                        $"{ATTRIBUTE_ID}=\"{this.ID}\"...");
                #endregion

                #region Created attribute

                // The created attribute holds a raw tick count. An unusable value falls back to a
                // default date and forces resaving, while a missing attribute leaves CreatedUTC
                // null and writes nothing back.
                bool defaultCreatedDate = false;

                string createdStr = el.GetAttribute(ATTRIBUTE_CREATED);
                DateTime created;

                // A string can parse as long yet lie outside the DateTime range, for example -1,
                // which makes the DateTime constructor throw; the catch below treats that like any
                // other unusable value.
                if (Int64.TryParse(createdStr, out long dtTicks))
                {
                    try
                    {
                        created = new DateTime(dtTicks);

                        // Dates in the future are rejected. For example, ticks for tomorrow fall
                        // back to the default date. The comparison looks at ticks only, because
                        // the parsed value has unspecified kind.
                        if (created > DateTime.UtcNow)
                        {
                            #region Log
                            Logger.Log(
                                $"Created date \"{created.ToString(Properties.Resources.Format_DateTime_HMS)}\" is used as default");
                            #endregion

                            defaultCreatedDate = true;
                        }
                        else
                        {
                            this.CreatedUTC = created;
                        }
                    }
                    catch (Exception e)
                    {
                        #region Log
                        Logger.Log(
                            $"Error loading created date tick value \"{createdStr}\": {e.Message}. Default date is used.");
                        #endregion
                        defaultCreatedDate = true;
                    }
                }
                else if (!string.IsNullOrEmpty(createdStr))
                {
                    #region Log
                    Logger.Log($"Invalid created date in file \"{Util.StringValueOrNullStr(createdStr)}\"");
                    #endregion

                    defaultCreatedDate = true;
                }

                if (defaultCreatedDate)
                {
                    #region Log
                    Logger.Log($"Setting default created date.");
                    #endregion

                    // The fallback stamps the current local time, and NeedsResaving lets the
                    // caller see that the stored value should be written again.
                    this.CreatedUTC = DateTime.Now;

                    this.NeedsResaving = true;
                }

                #endregion

                #region Updated attribute

                // Updated ticks are checked like created ones, but a future, out-of-range or
                // malformed value simply leaves UpdatedUTC null and does not mark the profile for
                // resaving.
                string updatedStr = el.GetAttribute(ATTRIBUTE_UPDATED);
                DateTime updated;

                if (Int64.TryParse(updatedStr, out dtTicks))
                {
                    try
                    {
                        updated = new DateTime(dtTicks);

                        if (updated > DateTime.UtcNow)
                        {
                            #region Log
                            Logger.Log($"Updated date \"{updated.ToString(Properties.Resources.Format_DateTime_HMS)}\" is used as default");
                            #endregion
                        }
                        else
                        {
                            this.UpdatedUTC = updated;
                        }
                    }
                    catch (Exception e)
                    {
                        #region Log
                        Logger.Log(
                            $"Error loading updated date tick value \"{updatedStr}\": {e.Message}. Default date is used.");
                        #endregion
                    }
                }
                else if (!string.IsNullOrEmpty(updatedStr))
                {
                    #region Log
                    Logger.Log($"Invalid updated date in file \"{Util.StringValueOrNullStr(updatedStr)}\"");
                    #endregion
                }

                #endregion

                #region LastUpdatedBy attribute
                if (Enum.TryParse(el.GetAttribute(ATTRIBUTE_LAST_UPDATED_BY), out eLastUpdatedBy profilewasUpdatedBy))
                {
                    LastUpdatedBy = profilewasUpdatedBy;
                }
                #endregion


                // GetElementsByTagName searches all descendants, not only direct children, so a
                // Default or ReadOnly element at any depth sets the flag.
                XmlNodeList nodes = el.GetElementsByTagName(NODE_DEFAULT);
                this.IsDefault = (nodes != null && nodes.Count > 0);

                nodes = el.GetElementsByTagName(NODE_READONLY);
                this.ReadOnly = (nodes != null && nodes.Count > 0);


                // A Reason or Location placed directly under the profile element is taken and
                // NeedsResaving set, because ToXml writes them only inside Signature. The added
                // flags keep the lookups further down from overwriting these values.
                foreach (XmlElement node in el.ChildNodes)
                {
                    if (NODE_REASON.Equals(node.Name))
                    {
                        this.Reason = node.InnerText;
                        addedDateReasonNode = true;
                        this.NeedsResaving = true;
                    }
                    else if (NODE_LOCATION.Equals(node.Name))
                    {
                        this.Location = node.InnerText;
                        addedLocationNode = true;
                        this.NeedsResaving = true;
                    }
                }

                // Only the first Signature element counts. When there is none, the
                // StandaloneTimeStamp branch at the end decides the type.
                bool signatureFound = false;
                nodes = el.GetElementsByTagName(NODE_SIGNATURE);
                if (nodes != null)
                {
                    if (nodes.Count > 0)
                    {
                        XmlElement el_signature;
                        if ((el_signature = nodes.Item(0) as XmlElement) != null)
                        {
                            signatureFound = true;
                            this.Type = SigningProfileType.Signature;

                            // A missing hash attribute leaves CertificateHash empty, which
                            // ResolveCertificate reports as certificate not set.
                            this.CertificateHash = el_signature.GetAttribute(ATTRIBUTE_HASH);

                            // Resolution runs only on request and only for profiles visible to the
                            // current user. The lambda answers every error kind with showError, so
                            // false suppresses all dialogs and makes the exception cases rethrow
                            // out of this constructor.
                            if (resolveCert)
                            {
                                if (AvailableToCurrentUser)
                                {
                                    TElX509Certificate resolvedCertificate = ResolveCertificate((e, o) => showError, errorParent);

                                    // The returned value is not used; the cached field tells
                                    // whether resolution succeeded.
                                    if (this.certificate == null)
                                    {
                                        #region Log
                                        Logger.Log($"Certificate for profile with attribute hash: {this.CertificateHash} and alias: {this.Alias} is (cert. used for sign.) NOT FOUND!");
                                        #endregion
                                    }
                                }
                            }

                            // Any pades value other than true, ignoring case, turns time-stamping
                            // off; a TimeStamp element read further down still takes precedence.
                            if (el_signature.HasAttribute(ATTRIBUTE_PADES))
                            {
                                #region Log
                                Logger.Log($"Obsolete TimeStampNode attribute used - setting AddTimestamp to true");
                                #endregion
                                this.NeedsResaving = true;
                                string padesAttribute = el_signature.GetAttribute(ATTRIBUTE_PADES);
                                AddTimeStamp = padesAttribute != null && padesAttribute.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase);
                            }

                            nodes = el_signature.GetElementsByTagName(NODE_VISUALIZATION);
                            if (nodes != null)
                            {
                                if (nodes.Count > 0)
                                {
                                    XmlElement el_visualization;
                                    if ((el_visualization = nodes.Item(0) as XmlElement) != null)
                                    {
                                        // Visualization is on only for true in any case or exactly
                                        // on, so a missing attribute turns it off. The Image,
                                        // Header and Text flags below work the other way round:
                                        // only off or false turns them off.
                                        var use = el_visualization.GetAttribute(ATTRIBUTE_USE);

                                        if (use != null &&
                                            (use.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase) ||
                                             use.Equals("on")))
                                        {
                                            this.Visualize = true;
                                        }

                                        //Read Image
                                        nodes = el_visualization.GetElementsByTagName(NODE_IMAGE);
                                        if (nodes != null)
                                        {
                                            if (nodes.Count > 0)
                                            {
                                                XmlElement el_image;
                                                if ((el_image = nodes[0] as XmlElement) != null)
                                                {
                                                    use = el_image.GetAttribute(ATTRIBUTE_USE);

                                                    if ("off".Equals(use) || bool.FalseString.Equals(use, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        UseImage = false;
                                                    }

                                                    // When the image is switched off, neither its source
                                                    // path nor the file reference is read, so both stay
                                                    // null on the loaded profile.
                                                    if (UseImage)
                                                    {
                                                        // A non-blank legacy attribute is kept and flags
                                                        // resaving so that ToXml rewrites it as
                                                        // originalPath; otherwise the current attribute name
                                                        // is read.
                                                        this.OriginalSignatureImagePath = el_image.GetAttribute(ATTRIBUTE_IMG_ORIGINAL_PATH_OBSOLETE);

                                                        if (!string.IsNullOrWhiteSpace(OriginalSignatureImagePath))
                                                        {
                                                            this.NeedsResaving |= true;
                                                        }
                                                        else
                                                        {
                                                            this.OriginalSignatureImagePath = el_image.GetAttribute(ATTRIBUTE_IMG_ORIGINAL_PATH);
                                                        }

                                                        this.SignatureImageFile = el_image.InnerText;
                                                    }
                                                }
                                            }
                                        }

                                        //Read Header
                                        nodes = el_visualization.GetElementsByTagName(NODE_HEADER);
                                        if (nodes != null)
                                        {
                                            if (nodes.Count > 0)
                                            {
                                                XmlElement el_header;
                                                if ((el_header = nodes[0] as XmlElement) != null)
                                                {
                                                    use = el_header.GetAttribute(ATTRIBUTE_USE);

                                                    if ("off".Equals(use) || bool.FalseString.Equals(use, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        UseHeader = false;
                                                    }

                                                    // Header and Text are read only while their part is
                                                    // on, so a part switched off loads with null
                                                    // content.
                                                    if (UseHeader)
                                                    {
                                                        this.Header = el_header.InnerText;
                                                    }
                                                }
                                            }
                                        }

                                        //Read Text
                                        nodes = el_visualization.GetElementsByTagName(NODE_TEXT);
                                        if (nodes != null)
                                        {
                                            if (nodes.Count > 0)
                                            {
                                                XmlElement el_text;
                                                if ((el_text = nodes[0] as XmlElement) != null)
                                                {
                                                    use = el_text.GetAttribute(ATTRIBUTE_USE);

                                                    if ("off".Equals(use) || bool.FalseString.Equals(use, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        UseText = false;
                                                    }

                                                    if (UseText)
                                                    {
                                                        this.Text = el_text.InnerText;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The TimeStamp element's use attribute turns time-stamping on for
                            // exactly on, or true in any case; its URL, user and password children
                            // fill TSA.
                            nodes = el_signature.GetElementsByTagName(NODE_TIMESTAMP);
                            if (nodes != null)
                            {
                                if (nodes.Count > 0)
                                {
                                    XmlElement el_timestamp;
                                    if ((el_timestamp = nodes.Item(0) as XmlElement) != null)
                                    {
                                        string timestamp = el_timestamp.GetAttribute(ATTRIBUTE_USE);

                                        AddTimeStamp = timestamp != null && (timestamp.Equals("on") || bool.TrueString.Equals(timestamp, StringComparison.OrdinalIgnoreCase));
                                        ReadTSAInformation(el_timestamp);
                                    }
                                }
                            }

                            // These lookups inside Signature are fallbacks, skipped when a direct
                            // child of the profile element already supplied the value.
                            if (!addedDateReasonNode)
                            {
                                nodes = el_signature.GetElementsByTagName(NODE_REASON);
                                if (nodes != null)
                                {
                                    if (nodes.Count > 0)
                                    {
                                        XmlElement el_reason;
                                        if ((el_reason = nodes.Item(0) as XmlElement) != null)
                                        {
                                            this.Reason = el_reason.InnerText;
                                        }
                                    }
                                }
                            }
                            if (!addedLocationNode)
                            {
                                // This search starts at the profile element, so it finds a
                                // Location at any depth, including the one inside Signature.
                                nodes = el.GetElementsByTagName(NODE_LOCATION);
                                XmlElement el_location;
                                if (nodes != null && nodes.Count > 0 && (el_location = nodes.Item(0) as XmlElement) != null)
                                {
                                    this.Location = el_location.InnerText;
                                }
                            }
                        }
                    }
                }

                // Without a Signature element, a StandaloneTimeStamp element makes this a
                // time-stamp-only profile with AddTimeStamp forced on. With neither element, Type
                // stays Signature and no certificate hash is set.
                if (!signatureFound)
                {
                    nodes = el.GetElementsByTagName(NODE_STANDALONE_TIMESTAMP);
                    if (nodes != null)
                    {
                        if (nodes.Count > 0)
                        {
                            XmlElement el_timestamp;
                            if ((el_timestamp = nodes.Item(0) as XmlElement) != null)
                            {
                                this.Type = SigningProfileType.StandaloneTimeStamp;
                                this.AddTimeStamp = true;

                                ReadTSAInformation(el_timestamp);
                            }
                        }
                    }
                }

                #region Log
                Logger.Log($@"<{NODE_SIGNATURE} {ATTRIBUTE_ALIAS}=""{Alias}"">...loaded.");
                #endregion
            }
            finally
            {
                #region Log
                Logger.Unindent();
                Logger.Log($"{nameof(SigningProfile)}.ctor...exit.");
                #endregion
            }
        }

        /// <summary>
        /// Builds a copy of another profile. CreatedUTC gets the current local time, CopiedFrom
        /// records the source ID, IsDefault is cleared and LastUpdatedBy becomes User. The ID is
        /// taken over as well, so source and copy share an ID until the caller assigns another.
        /// NeedsResaving and CertificateError start fresh.
        /// </summary>
        public SigningProfile(SigningProfile from)
        {
            this.AddTimeStamp = from.AddTimeStamp;
            this.Alias = from.Alias;
            // Assigning through the property recomputes CertificateHash from the certificate, so
            // copying a source whose certificate is not resolved gives the copy an empty hash.
            this.Certificate = from.Certificate;
            this.CreatedUTC = DateTime.Now;
            this.CopiedFrom = from.ID;
            this.Header = from.Header;
            this.ID = from.ID;
            this.IsDefault = false;
            this.LastUpdatedBy = eLastUpdatedBy.User;
            this.Location = from.Location;
            this.OriginalSignatureImagePath = from.OriginalSignatureImagePath;
            this.ReadOnly = from.ReadOnly;
            this.Reason = from.Reason;
            this.SignatureImageFile = from.SignatureImageFile;
            this.Text = from.Text;
            this.TSA = from.TSA;
            this.Type = from.Type;
            this.UseHeader = from.UseHeader;
            this.UseImage = from.UseImage;
            this.User = from.User;
            this.UseText = from.UseText;
            this.Visualize = from.Visualize;
            this.UpdatedUTC = from.UpdatedUTC;
        }

        #endregion

        #region SigningProfile properties

        private string certificateHash;
        /// <summary>
        /// The setter is private, so the hash changes only through the XML constructor or the
        /// Certificate setter.
        /// </summary>
        public string CertificateHash
        {
            get { return certificateHash; }
            private set { certificateHash = value; }
        }

        /// <summary>
        /// Cache filled by ResolveCertificate. That method writes this field directly rather than
        /// through the property, so a stored hash with an HSM or Bluetooth prefix is kept
        /// unchanged.
        /// </summary>
        private SBX509.TElX509Certificate certificate;
        public SBX509.TElX509Certificate Certificate
        {
            get { return certificate; }
            set
            {
                certificate = value;
                // Null clears the hash to empty. Otherwise the hash becomes the certificate's
                // CreateCertificateID value, the same kind of ID that ResolveCertificate later
                // passes to FindLocalCertificateById.
                CertificateHash = (value == null) ? "" : value.CreateCertificateID();
            }
        }

        /// <summary>
        /// Worked example: ValidTo 2.5 days ahead gives TotalDays 2.5, inside 0 to 3, so true.
        /// Exactly 3 days still counts, while 3.1 days or an already expired certificate (negative
        /// days) gives false.
        /// </summary>
        public bool IsCertificateExpiring
        {
            get
            {
                if (certificate == null)
                {
                    return false; //no cert -> not expiring
                }

                var timeToExpiry = certificate.ValidTo.Subtract(System.DateTime.Now);
                if (timeToExpiry.TotalDays >= 0 && timeToExpiry.TotalDays <= CERT_EXPIRATION_DAYS_WARNING_THRESHOLD)
                {
                    return true; //expiring soon
                }

                return false;
            }
        }

        /// <summary>
        /// Set when legacy XML forms or an unusable created date are met while loading; nothing in
        /// this class clears it again.
        /// </summary>
        private bool needsResaving;
        public bool NeedsResaving
        {
            get { return needsResaving; }
            private set { needsResaving = value; }
        }

        /// <summary>
        /// A profile is visible when it is for all users, when both the current user name and User
        /// are null or empty, or when a non-blank current user name equals User exactly. Without
        /// UserData nothing is visible, not even FOR_ALL_USERS profiles.
        /// </summary>
        public bool AvailableToCurrentUser
        {
            get
            {
                if (Common.UserData == null)
                    return false;

                if (ForAll)
                    return true;

                // Trace: UserName "" with User "" matches the first test. UserName " " with User
                // "" matches neither, since the first test needs an empty name and the second a
                // non-blank one.
                bool matchesWhenCurrentUserNotLoggedIn = string.IsNullOrEmpty(Common.UserData.UserName) && string.IsNullOrEmpty(this.User);
                bool matchesUserNames = !string.IsNullOrWhiteSpace(Common.UserData.UserName) && Common.UserData.UserName.Equals(this.User);

                return matchesWhenCurrentUserNotLoggedIn || matchesUserNames;
            }
        }

        private DateTime? createdUTC;
        public DateTime? CreatedUTC { get { return createdUTC; } private set { createdUTC = value; } }
        /// <summary>
        /// A null User is not treated as for all users.
        /// </summary>
        public bool ForAll { get { return this.User != null ? this.User.Equals(SigningProfile.FOR_ALL_USERS) : false; } }
        /// <summary>
        /// True only when ID parses in one of the GUID formats that Guid.TryParse accepts; a null
        /// ID gives false.
        /// </summary>
        public bool IdIsGuid { get { return this.ID != null ? Guid.TryParse(this.ID, out Guid _) : false; } }

        /// <summary>
        /// Describes the most recent failure met by ResolveCertificate; each failure path assigns a
        /// new Error before any dialog is shown.
        /// </summary>
        private Error certificateError;
        public Error CertificateError
        {
            get { return certificateError; }
            private set { certificateError = value; }
        }

        /// <summary>
        /// Loaded from the updated tick attribute and written back by ToXml only when it has a
        /// value.
        /// </summary>
        public DateTime? UpdatedUTC;

        #endregion

        #region SigningProfile methods

        /// <summary>
        /// Scope is a flag set, tested flag by flag, and the first match returns true. AllProfiles
        /// admits everything, and ForAll admits FOR_ALL_USERS profiles even without UserData.
        /// WithoutUserName and ForCurrentUser reuse the two user tests of AvailableToCurrentUser.
        /// ForOtherUsers returns true for any profile that reaches it, without comparing names.
        /// Example: ForCurrentUser alone with a User of "*" and current user "x" gives false.
        /// </summary>
        public bool FitsInScope(SigningProfilesScope scope)
        {
            if (scope.HasFlag(SigningProfilesScope.AllProfiles))
            {
                return true;
            }

            if (this.ForAll)
            {
                if (scope.HasFlag(SigningProfilesScope.ForAll))
                    return true;
            }

            if (Common.UserData == null)
                return false;

            bool matchesWhenCurrentUserNotLoggedIn = string.IsNullOrEmpty(Common.UserData.UserName) && string.IsNullOrEmpty(this.User);
            bool matchesUserNames = !string.IsNullOrWhiteSpace(Common.UserData.UserName) && Common.UserData.UserName.Equals(this.User);

            if (scope.HasFlag(SigningProfilesScope.WithoutUserName) && matchesWhenCurrentUserNotLoggedIn)
                return true;

            if (scope.HasFlag(SigningProfilesScope.ForCurrentUser) && matchesUserNames)
                return true;

            if (scope.HasFlag(SigningProfilesScope.ForOtherUsers))
                return true;

            return false;
        }

        /// <summary>
        /// Replaces TSA only when the element has a URL descendant; otherwise TSA keeps its earlier
        /// value, which is null during construction. User and password come from the first matching
        /// descendants and otherwise stay as a new TSAParams leaves them.
        /// </summary>
        private void ReadTSAInformation(XmlElement timestampNode)
        {
            if (timestampNode == null)
                return;

            // TSA
            XmlNodeList node_list_url = timestampNode.GetElementsByTagName(NODE_URL);
            if (node_list_url != null)
            {
                if (node_list_url.Count > 0)
                {
                    XmlElement el_url;
                    if ((el_url = node_list_url.Item(0) as XmlElement) != null)
                    {
                        this.TSA = new TSAParams();

                        TSA.Url = el_url.InnerText;

                        node_list_url = timestampNode.GetElementsByTagName(NODE_USER);
                        if (node_list_url != null)
                        {
                            if (node_list_url.Count > 0)
                            {
                                XmlElement el_user;
                                if ((el_user = node_list_url.Item(0) as XmlElement) != null)
                                {
                                    TSA.User = el_user != null ? el_user.InnerText : "";
                                }
                            }
                        }

                        node_list_url = timestampNode.GetElementsByTagName(NODE_PASSWORD);
                        if (node_list_url != null)
                        {
                            if (node_list_url.Count > 0)
                            {
                                XmlElement el_password;
                                if ((el_password = node_list_url.Item(0) as XmlElement) != null)
                                {
                                    TSA.Password = el_password != null ? el_password.InnerText : "";
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the children that ReadTSAInformation reads back. User is written only together
        /// with a URL, and Password only together with a User. A password without a user, or
        /// credentials without a URL, is therefore not written.
        /// </summary>
        private void AppendTSAInformation(XmlDocument doc, XmlElement root)
        {
            if (TSA == null)
                return;

            if (doc == null)
                return;

            if (root == null)
                return;

            // TSA
            if (!string.IsNullOrEmpty(TSA.Url))
            {
                XmlElement el_url = doc.CreateElement(NODE_URL);
                el_url.AppendChild(doc.CreateTextNode(TSA.Url));
                root.AppendChild(el_url);

                if (!string.IsNullOrEmpty(TSA.User))
                {
                    XmlElement el_user = doc.CreateElement(NODE_USER);
                    el_user.AppendChild(doc.CreateTextNode(TSA.User));
                    root.AppendChild(el_user);

                    if (!string.IsNullOrEmpty(TSA.Password))
                    {
                        XmlElement el_password = doc.CreateElement(NODE_PASSWORD);
                        el_password.AppendChild(doc.CreateTextNode(TSA.Password));
                        root.AppendChild(el_password);
                    }
                }
            }
        }

        /// <summary>
        /// Compares local now with the certificate's validity window converted to local time, and
        /// the boundary instants count as valid. The certificate must already be resolved, because
        /// the field is used without a null check.
        /// </summary>
        public CertValidity GetCertificateValidity()
        {
            var now = DateTime.Now;
            if (certificate.ValidFrom.ToLocalTime().CompareTo(now) > 0)
            {
                return CertValidity.NotYetValid;
            }
            else if (certificate.ValidTo.ToLocalTime().CompareTo(now) < 0)
            {
                return CertValidity.Expired;
            }

            return CertValidity.Valid;
        }

        public enum CertValidity
        {
            NotYetValid = 0,
            Valid = 1,
            Expired = 2
        }

        /// <summary>
        /// Result of GetImageType; Custom means a reference that is neither one of the two marker
        /// paths nor blank.
        /// </summary>
        public enum ImageType
        {
            Default = 0,
            FromSettings = 1,
            Custom = 2
        }

        /// <summary>
        /// ToXml writes this as the choice between a Signature and a StandaloneTimeStamp element,
        /// not as a number.
        /// </summary>
        public enum SigningProfileType
        {
            Signature = 0,
            StandaloneTimeStamp = 1
        }

        /// <summary>
        /// Shows one warning dialog and returns true when the certificate is not yet valid or has
        /// expired; returns false without a dialog when it is valid. cvResult is set in every case
        /// that returns. canChooseOtherProfile picks between two message texts, each formatted with
        /// the certificate's common name, the alias and the relevant local date.
        /// </summary>
        public bool DisplayWarningIfCertificateNotValid(IWin32Window parent, bool canChooseOtherProfile, out CertValidity cvResult)
        {
            #region Log
            Logger.Log($"{nameof(DisplayWarningIfCertificateNotValid)}(...)");
            Logger.Indent();
            #endregion
            try
            {
                cvResult = GetCertificateValidity();

                if (cvResult != CertValidity.Valid)
                {
                    string msg;
                    string validityDate;

                    if (cvResult == CertValidity.NotYetValid)
                    {
                        // The not-yet-valid message shows the start of validity, and the expired
                        // branch below shows the end.
                        validityDate = Certificate.ValidFrom.ToLocalTime().ToString(Properties.Resources.Format_DateTime_atHM);

                        #region Log
                        Logger.Log(
                            $@"{nameof(DisplayWarningIfCertificateNotValid)}: {nameof(CertValidity.NotYetValid)}. {nameof(Certificate)}: ""{Util.StringValueOrNullStr(Certificate.SubjectName.CommonName)}"" {nameof(Alias)}: ""{Util.StringValueOrNullStr(Alias)}"". Displaying message window. Valid from: {validityDate}");
                        #endregion
                        msg = string.Format(
                            canChooseOtherProfile
                                ? QuameLor.Core.Properties.Resources.Warning_SigningProfile_CertificateNotYetValid_OtherProfile
                                : QuameLor.Core.Properties.Resources.Warning_SigningProfile_CertificateNotYetValid_OtherCert,
                            Certificate.SubjectName.CommonName, Alias, validityDate);
                    }
                    else
                    {
                        validityDate = Certificate.ValidTo.ToLocalTime().ToString(Properties.Resources.Format_DateTime_atHM);

                        #region Log
                        Logger.Log(
                            $@"{nameof(DisplayWarningIfCertificateNotValid)}: {nameof(CertValidity.Expired)}. {nameof(Certificate)}: ""{Util.StringValueOrNullStr(Certificate.SubjectName.CommonName)}"" {nameof(Alias)}: ""{Util.StringValueOrNullStr(Alias)}"". Displaying message window.");
                        #endregion

                        msg = string.Format(canChooseOtherProfile
                                ? QuameLor.Core.Properties.Resources.Warning_SigningProfile_CertificateExpired_OtherProfile
                                : QuameLor.Core.Properties.Resources.Warning_SigningProfile_CertificateExpired_OtherCert,
                            Certificate.SubjectName.CommonName, Alias, validityDate);
                    }

                    // The dialog result is not used; returning true only tells the caller that a
                    // warning was shown.
                    DialogResult dr = Util.ShowMessage(parent, msg,
                                                        Properties.Resources.Warning, MessageBoxButtons.OK,
                                                        MessageBoxIcon.Warning, false);

                    return true;
                }
            }
            finally
            {
                #region Log
                Logger.Unindent();
                #endregion
            }
            return false;
        }

        /// <summary>
        /// Builds a detached element owned by the given document, which the caller must append
        /// somewhere. Returns null for a null document, and also when any step throws, because the
        /// exception is swallowed.
        /// </summary>
        public XmlElement ToXml(XmlDocument document)
        {
            if (document == null)
                return null;

            try
            {
                // id is omitted when blank, while alias, user and lastUpdatedBy are always
                // written.
                XmlElement el = document.CreateElement(NODE_SIGNINGPROFILE);

                // atributes

                if (!string.IsNullOrWhiteSpace(ID))
                {
                    el.SetAttribute(ATTRIBUTE_ID, ID);
                }

                el.SetAttribute(ATTRIBUTE_ALIAS, Alias);
                el.SetAttribute(ATTRIBUTE_USER, User);
                // Dates are stored as raw tick counts, which the XML constructor parses back with
                // Int64.TryParse.
                if (this.CreatedUTC != null)
                {
                    el.SetAttribute(ATTRIBUTE_CREATED, this.CreatedUTC.Value.Ticks.ToString());
                }

                if (this.UpdatedUTC != null)
                {
                    el.SetAttribute(ATTRIBUTE_UPDATED, this.UpdatedUTC.Value.Ticks.ToString());
                }

                el.SetAttribute(ATTRIBUTE_LAST_UPDATED_BY, LastUpdatedBy.ToString());

                if (!string.IsNullOrWhiteSpace(CopiedFrom))
                {
                    el.SetAttribute(ATTRIBUTE_COPIED_FROM, CopiedFrom);
                }

                if (IsDefault)
                {
                    XmlNode node_default = el.AppendChild(document.CreateElement(NODE_DEFAULT));
                }

                if (ReadOnly)
                {
                    XmlNode node_readonly = el.AppendChild(document.CreateElement(NODE_READONLY));
                }

                // Signature layout: hash attribute, then Visualization holding Image (only when an
                // image file is set), Text and Header, then Reason, Location and TimeStamp.
                // Loading looks these up by name, so their order does not matter to it.
                if (Type == SigningProfileType.Signature)
                {
                    XmlElement el_signature = document.CreateElement(NODE_SIGNATURE);
                    el_signature.SetAttribute(ATTRIBUTE_HASH, this.CertificateHash);

                    XmlElement el_visualization = document.CreateElement(NODE_VISUALIZATION);
                    // Booleans are written as True and False; the reader accepts these in any
                    // case, and also on and off for most flags.
                    el_visualization.SetAttribute(ATTRIBUTE_USE, (Visualize ? bool.TrueString : bool.FalseString));

                    if (!string.IsNullOrEmpty(SignatureImageFile))
                    {
                        XmlElement el_image = document.CreateElement(NODE_IMAGE);
                        el_image.SetAttribute(ATTRIBUTE_USE, (UseImage ? bool.TrueString : bool.FalseString));
                        if (!string.IsNullOrWhiteSpace(this.OriginalSignatureImagePath))
                        {
                            el_image.SetAttribute(ATTRIBUTE_IMG_ORIGINAL_PATH, OriginalSignatureImagePath);
                        }

                        XmlNode node_image_value = el_image.AppendChild(document.CreateTextNode(SignatureImageFile));
                        XmlNode node_image = el_visualization.AppendChild(el_image);
                    }

                    // Text and Header are always written with their use flag, even when they have
                    // no content.
                    XmlElement el_text = document.CreateElement(NODE_TEXT);
                    el_text.SetAttribute(ATTRIBUTE_USE, (UseText ? bool.TrueString : bool.FalseString));

                    if (!string.IsNullOrEmpty(Text))
                    {
                        XmlNode node_text_value = el_text.AppendChild(document.CreateTextNode(Text));
                    }

                    XmlNode node_text = el_visualization.AppendChild(el_text);

                    XmlElement el_header = document.CreateElement(NODE_HEADER);
                    el_header.SetAttribute(ATTRIBUTE_USE, (UseHeader ? bool.TrueString : bool.FalseString));

                    if (!string.IsNullOrEmpty(Header))
                    {
                        XmlNode node_header_value = el_header.AppendChild(document.CreateTextNode(Header));
                    }

                    XmlNode node_header = el_visualization.AppendChild(el_header);

                    XmlNode node_visualization = el_signature.AppendChild(el_visualization);

                    // Reason and Location are written only inside Signature, so copies found
                    // directly under the profile on load are gone after the next save.
                    if (!string.IsNullOrWhiteSpace(Reason))
                    {
                        XmlElement el_reason = document.CreateElement(NODE_REASON);
                        el_reason.InnerText = Reason;
                        XmlNode node_reason = el_signature.AppendChild(el_reason);
                    }

                    if (!string.IsNullOrWhiteSpace(Location))
                    {
                        XmlElement el_location = document.CreateElement(NODE_LOCATION);
                        el_location.InnerText = Location;
                        XmlNode node_location = el_signature.AppendChild(el_location);
                    }

                    XmlElement el_timestamp = document.CreateElement(NODE_TIMESTAMP);
                    el_timestamp.SetAttribute(ATTRIBUTE_USE, (AddTimeStamp ? bool.TrueString : bool.FalseString));

                    // TSA details go inside the TimeStamp element, where ReadTSAInformation looks
                    // for them on load.
                    AppendTSAInformation(document, el_timestamp);

                    XmlNode node_timestamp = el_signature.AppendChild(el_timestamp);

                    XmlNode node_signature = el.AppendChild(el_signature);
                }
                else if (Type == SigningProfileType.StandaloneTimeStamp)
                {
                    // Standalone profiles carry no hash, visualization, reason or location, and
                    // loading one sets AddTimeStamp to true.
                    XmlElement el_timestamp = document.CreateElement(NODE_STANDALONE_TIMESTAMP);

                    AppendTSAInformation(document, el_timestamp);

                    XmlNode node_timestamp = el.AppendChild(el_timestamp);
                }

                return el;
            }
            catch (Exception)
            { }
            return null;
        }

        public override string ToString()
        {
            // Returns the alias, or empty when it is null, so anything that calls ToString on a
            // profile shows its alias.
            return Util.StringOrEmpty(this.Alias);
        }

        public bool SignatureImageFileExists()
        {
            // Maps the stored reference to a file path through ImagePathResolver before checking
            // that the file exists.
            return Util.FileExistsSafe(ImagePathResolver.ResolveSignatureImagePath(this.SignatureImageFile, false));
        }

        /// <summary>
        /// Determins if the used signature image is a custom image selected from the directory
        /// </summary>
        /// <returns>True if the image is custom, False if the image is System or Settings based one</returns>
        public bool UsesCustomSignatureImage()
        {
            // Blank references return false before GetImageType is consulted, so a blank reference
            // is never reported as custom.
            if (string.IsNullOrWhiteSpace(SignatureImageFile))
            {
                return false;
            }
            else
            {
                return GetImageType() == ImageType.Custom;
            }
        }

        /// <summary>
        /// Determine signature image type in the given context
        /// </summary>
        public ImageType GetImageType()
        {
            // The marker paths are compared ignoring case and tested before the blank case. For
            // example, SETTINGS_SIG_IMG_PATH in different letter case still gives FromSettings. A
            // blank reference counts as FromSettings only when the current user's SigImagePath
            // names an existing file.
            if (SignatureImageFile.EqualsIgnoreCase(ImagePathResolver.DEFAULT_SIG_IMG_PATH))
            {
                return ImageType.Default;
            }
            else if (SignatureImageFile.EqualsIgnoreCase(ImagePathResolver.SETTINGS_SIG_IMG_PATH))
            {
                return ImageType.FromSettings;
            }
            else if (string.IsNullOrWhiteSpace(SignatureImageFile))
            {
                // Fallback for default selected in settings
                // if the path si valid -> it's from settings
                return Util.FileExistsSafe(Common.UserData?.SigImagePath) ?
                    ImageType.FromSettings :
                    ImageType.Default;
            }
            else
            {
                return ImageType.Custom;
            }
        }

        /// <summary>
        /// Determines if the Signature image uses template
        /// </summary>
        /// <returns>True if the image uses Placeholders</returns>
        public bool ImageIsTemplate()
        {
            if (string.IsNullOrWhiteSpace(this.SignatureImageFile))
            {
                return false;
            }

            // Template references start and end with a tilde, for example ~name~; a lone ~ also
            // passes both tests.
            if (this.SignatureImageFile.StartsWith("~"))
            {
                return this.SignatureImageFile.EndsWith("~");
            }

            return false;
        }

        /// <summary>
        /// Signing certificate resolver.
        /// </summary>
        /// <param name="errorParentWindow">Messagebox parent window.</param>
        /// <returns>Loads signing certificate based on value of the <see cref="CertificateHash"/></returns>
        public TElX509Certificate ResolveCertificate(Func<SigningProfileCheckError, object, bool> showErrorPredicate, IWin32Window errorParentWindow)
        {
            #region Log
            Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}()");
            Logger.Indent();
            #endregion
            try
            {
                // A standalone time-stamp profile never needs a certificate, so null here means
                // success: no CertificateError is set and no dialog is shown.
                if (Type == SigningProfileType.StandaloneTimeStamp)
                {
                    #region Log
                    Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): not needed for standalone timestamp");
                    #endregion
                    // dont need cert to do standalone timestamp => is ok
                    return null;
                }

                // A null predicate is allowed, and every error check below treats it as permission
                // to show the dialog.
                if (showErrorPredicate == null)
                {
                    #region Log
                    Logger.Log($"Argument {nameof(showErrorPredicate)} is null");
                    #endregion
                }

                #region Log
                Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}({nameof(SigningProfile.Alias)}: \"{Alias}\")...");
                #endregion

                // An already resolved certificate is returned as it is, without checking it
                // against the hash again.
                if (this.certificate == null)
                {
                    string hsmresp = "";
                    // With a blank hash nothing is looked up: the error is recorded, a warning may
                    // be shown and null is returned.
                    if (string.IsNullOrWhiteSpace(this.CertificateHash))
                    {
                        #region Log
                        Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): Certificate hash value in profile is N/A.");
                        #endregion

                        this.CertificateError = new Error(Properties.Resources.SigningProfile_CertificateError_NotSet, string.Empty);
                        if ((showErrorPredicate == null) || (showErrorPredicate(SigningProfileCheckError.CertificateNotSet, null)))
                        {
                            DialogResult dr = Util.InvokeMessageBox(
                                    errorParentWindow,
                                    $@"{string.Format(Properties.Resources.Error_Sign_ProfileCertificateNotSet, this.Alias)}",
                                    Properties.Resources.Warning,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        #region Log
                        Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): Certificate hash: \"{this.CertificateHash}\".");
                        #endregion

                        // The source is chosen by hash prefix: the native HSM prefix first, then
                        // the Bluetooth token prefix, and otherwise the local certificate store
                        // searched by the whole hash.
                        if (UsesCertFromNativeHSM())
                        {
                            #region Log
                            Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): Using NEW HSM token.");
                            #endregion
                            try
                            {
                                #region Log
                                Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): Setting {nameof(Common.UserData)} in {nameof(HSMWebServiceEx)}");
                                #endregion

                                // The HSM service is created once with the current UserData and
                                // kept in Common, so later calls reuse it.
                                Common.HSMService = Common.HSMService ?? new HSMWebServiceEx(Common.UserData);

                                // The HSM is queried with the prefix stripped from the hash, while
                                // PKCS11Label afterwards receives the full, prefixed hash.
                                this.certificate = Common.HSMService.GetCertWithAlias(
                                    this.CertificateHash.Replace(HSMWebServiceEx.USBHSM_CERTIFICATE_PREFIX, string.Empty),
                                    out hsmresp);
                                if (this.certificate != null)
                                {
                                    this.certificate.PKCS11Label = this.CertificateHash;

                                    #region Log
                                    Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): NEW HSM Token: certificate resolved");
                                    #endregion
                                }
                                else
                                {
                                    // A null answer is not an exception. The HSM response text
                                    // goes to the predicate and into the dialog details, and null
                                    // is returned at the end.
                                    this.CertificateError = new Error(Properties.Resources.SigningProfile_CertificateError_LoadingFromHSM, string.Empty);
                                    if ((showErrorPredicate == null) || (showErrorPredicate(SigningProfileCheckError.HSMCertificateResolvingError, hsmresp)))
                                    {
                                        DialogResult dr = Util.InvokeDetailedMessage(
                                            errorParentWindow,
                                            string.Format(Properties.Resources.Error_SigningProfile_ResolveCert_HSM, this.Alias),
                                           Properties.Resources.Error, hsmresp, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                #region Log
                                Logger.Log($"{nameof(SigningProfile)}.GetSigningCertificate(): NEW HSM Token: Exception {e}");
                                #endregion
                                this.CertificateError = new Error(e.Message, string.Empty);

                                // On an exception the predicate decides: true shows details and
                                // returns null, false rethrows to the caller, and a null predicate
                                // shows the dialog.
                                if ((showErrorPredicate == null) || (showErrorPredicate(SigningProfileCheckError.HSMCertificateResolvingException, e)))
                                {
                                    DialogResult dr = Util.InvokeDetailedMessage(
                                        errorParentWindow,
                                        string.Format(Properties.Resources.Error_SigningProfile_ResolveCert_HSM, this.Alias),
                                        Properties.Resources.Error, e.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                                    return null;
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                        else if (UsesCertFromSBT())
                        {
                            #region Log
                            Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): Using BT Token.");
                            #endregion

                            try
                            {
                                // Bluetooth access goes only through callbacks. An unset
                                // OnBTGetConnected, or one that returns anything but true, is
                                // handled as not connected.
                                if (Callbacks.OnBTGetConnected?.Invoke() == true)
                                {
                                    #region Log
                                    Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): Connected to BT token...");
                                    #endregion

                                    // The chain request uses the hash without its Bluetooth
                                    // prefix; an unset callback or a response of another type
                                    // yields null.
                                    var response =
                                         Callbacks.OnBTGetCertChain?.Invoke(this.CertificateHash.Replace(
                                                HSMWebServiceEx.SIGNATURE_CERTIFICATE_PREFIX_SBT, string.Empty)) as
                                        BTGetCertificateChainResponse;

                                    // Only the first certificate of the returned chain is loaded.
                                    // An empty or missing list leaves the certificate null, with
                                    // no CertificateError set and no dialog shown.
                                    if (response != null &&
                                        response.certList != null &&
                                        response.certList.Count > 0)
                                    {
                                        TElX509Certificate newCert = new TElX509Certificate();
                                        // Malformed Base64 throws FormatException, which the catch
                                        // below handles like any other token failure.
                                        newCert.LoadFromBuffer(Convert.FromBase64String(response.certList.ElementAt(0).Base64Public));
                                        this.certificate = newCert;

                                        this.certificate.PKCS11Label = this.CertificateHash;

                                        #region Log
                                        Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): NEW HSM Token: certificate resolved");
                                        #endregion
                                    }
                                }
                                else
                                {
                                    #region Log
                                    Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): BT token is not connected!");
                                    #endregion

                                    this.CertificateError = new Error(Properties.Resources.SigningProfile_CertificateError_SBTNotConnected, string.Empty);
                                    if ((showErrorPredicate == null) || (showErrorPredicate(SigningProfileCheckError.BluetoothTokenNotConnected, null)))
                                    {
                                        DialogResult dr = Util.InvokeMessageBox(
                                            errorParentWindow,
                                            $@"{string.Format(Properties.Resources.Error_SigningProfile_ResolveCert_SBT_NotConnected, this.Alias)}",
                                            Properties.Resources.Warning,
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                }
                            }
                            catch (Exception e)
                            {

                                #region Log
                                Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): NEW HSM Token: Exception {e}");
                                #endregion
                                this.CertificateError = new Error(e.Message, string.Empty);

                                if ((showErrorPredicate == null) || (showErrorPredicate(SigningProfileCheckError.BluetoothTokenFailedToGetCertificate, e)))
                                {
                                    DialogResult dr = Util.InvokeDetailedMessage(
                                        errorParentWindow,
                                        string.Format(Properties.Resources.Error_SigningProfile_ResolveCert_SBT, this.Alias),
                                        Properties.Resources.Error, e.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                                    return null;
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                        else
                        {
                            #region Log
                            if (UsesCertFromEToken())
                            {
                                Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): Using E-Token.");
                            }

                            #endregion

                            // When the parent window is a Form, it shows a wait cursor during the
                            // store search. Invoke moves the cursor change onto the UI thread when
                            // this runs on another thread.
                            TElMemoryCertStorage storage = null;
                            Form errorForm = errorParentWindow as Form;

                            if (errorForm != null)
                            {
                                if (errorForm.InvokeRequired)
                                    errorForm.Invoke(new MethodInvoker(delegate () { errorForm.Cursor = Cursors.WaitCursor; }));
                                else
                                    errorForm.Cursor = Cursors.WaitCursor;
                            }

                            storage =
                                CertDlg.FindLocalCertificateById(this.CertificateHash, false);

                            if (storage != null)
                            {
                                if (storage.Count > 0)
                                {
                                    // Only the first certificate in the returned storage is used,
                                    // even when the storage holds several.
                                    this.certificate = storage.get_Certificates(0);
                                }
                            }

                            if (errorForm != null)
                            {
                                if (errorForm.InvokeRequired)
                                    errorForm.Invoke(new MethodInvoker(delegate () { errorForm.Cursor = Cursors.Default; }));
                                else
                                    errorForm.Cursor = Cursors.Default;
                            }

                            if (this.Certificate != null)
                            {
                                #region Log
                                Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}(): Certificate serial number: {Util.BytesToHex(this.Certificate.SerialNumber, false, false)}");
                                #endregion
                            }
                            else
                            {
                                // Not found in the local store: the error is recorded, a warning
                                // may be shown and null is returned.
                                this.CertificateError = new Error(Properties.Resources.SigningProfile_CertificateError_NotFoundOrExpired, string.Empty);
                                if ((showErrorPredicate == null) || (showErrorPredicate(SigningProfileCheckError.CertificateNotFoundOrExpired, null)))
                                {
                                    DialogResult dr = Util.InvokeMessageBox(
                                            errorParentWindow,
                                            $@"{string.Format(Properties.Resources.Error_Sign_CertificateMissingInProfile, this.Alias)}",
                                            Properties.Resources.Warning,
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                        }
                    }
                }

                // Returns the cached field, which is null on every failure path that did not
                // rethrow.
                return certificate;
            }
            finally
            {
                #region Log
                Logger.Unindent();
                Logger.Log($"{nameof(SigningProfile)}.{nameof(ResolveCertificate)}...exit.");
                #endregion
            }
        }

        /// <summary>
        /// Cert loaded from the new HSM token: need to call the API and resolve such cert type into memory.
        /// </summary>
        /// <returns></returns>
        public bool UsesCertFromNativeHSM()
        {
            // A null hash is treated as not an HSM certificate. StartsWith without a comparison
            // argument uses culture-sensitive matching.
            return this.CertificateHash != null ? this.CertificateHash.StartsWith(HSMWebServiceEx.USBHSM_CERTIFICATE_PREFIX) : false;
        }

        public bool UsesCertFromSBT()
        {
            return this.CertificateHash != null ? this.CertificateHash.StartsWith(HSMWebServiceEx.SIGNATURE_CERTIFICATE_PREFIX_SBT) : false;
        }

        public bool UsesCertFromEToken()
        {
            // Depends on the certificate being resolved already and returns false while it is not.
            return Certificate != null ? Certificate.IsFromEToken() : false;
        }

        #region Profile data files in the user's home folder

        /// <summary>
        /// Obtain signing profile related path
        /// </summary>
        /// <param name="createIfNotExist">Flag if a new profile-related directory may be created</param>
        /// <param name="rethrowIfError">Flag if exception should be rethrown</param>
        /// <returns>directory where the profile-based information are stored. 
        /// Null is returned when an exception occurs when 'rethrowIfError' is set to false.</returns>
        private DirectoryInfo GetDataDirectory(bool createIfNotExist, bool rethrowIfError = false)
        {
            #region Log
            DirectoryInfo directory = null;
            Logger.Log(
                $"{nameof(SigningProfile)}.{nameof(GetDataDirectory)}(createIfNotExist: {createIfNotExist}, rethrowIfError: {rethrowIfError}) called for {this.GetIdAndAlias()}.");
            Logger.Indent();
            #endregion
            try
            {
                // A null ID throws here; the catch below turns that into a null result or a
                // rethrow, as rethrowIfError says.
                if (this.ID == null)
                    throw new SigningProfileDataException(Properties.Resources.Error_SigningProfile_DataDirectory_IdNotSet);

                string id_RDN = Util.ReplaceInvalidPathCharacters(this.ID, '_');

                // The folder is the application directory under Util.GetHomeFolder plus the
                // sanitised ID, for example <home>\<APP_DIR>\<id>.
                var existingDirectory = new DirectoryInfo(Path.Combine(Util.GetHomeFolder(null),$@"{Strings.s_APP_DIR}\{id_RDN}"));

                #region Log
                Logger.Log($"{nameof(SigningProfile)}.{nameof(GetDataDirectory)}(): path resolved: \"{existingDirectory.FullName}\"");
                #endregion

                // Without createIfNotExist the DirectoryInfo is returned even when the folder is
                // missing, so callers must check Exists themselves.
                if (!existingDirectory.Exists && createIfNotExist)
                {
                    #region Log
                    Logger.Log($"{nameof(SigningProfile)}.{nameof(GetDataDirectory)}(): path does not exist - creating new directory...");
                    #endregion

                    existingDirectory.Create();
                    directory = existingDirectory;
                }
                else
                    directory = existingDirectory;

                return directory;
            }
            catch (Exception e)
            {
                // The error is logged with the profile's ID and alias. When not rethrowing,
                // directory is still null if the failure happened before it was assigned, and that
                // null is returned.
                LogExceptionToFile(e.ToString());
                if (rethrowIfError)
                {
                    throw;
                }
                else
                {
                    return directory;
                }
            }
            finally
            {
                #region Log
                Logger.Unindent();
                Logger.Log(
                    $"{nameof(SigningProfile)}.{nameof(GetDataDirectory)}() returning: \"{Util.StringValueOrNullStr(directory?.FullName)}\".");
                #endregion
            }
        }

        /// <summary>
        /// Deletes the profile's data folder and all of its contents. A missing folder counts as
        /// success, and failures return false or rethrow depending on the flag. GetDataDirectory is
        /// told to rethrow, so its errors reach this catch and are handled the same way.
        /// </summary>
        public bool DeleteHomeFolderDataDirectory(bool rethrow)
        {
            #region Log
            Logger.Log($"{nameof(SigningProfile)}.{nameof(DeleteHomeFolderDataDirectory)}(rethrow: {rethrow}) for {this.GetIdAndAlias()}");
            Logger.Indent();
            #endregion
            try
            {
                DirectoryInfo dataDirectory = GetDataDirectory(false, true);

                if (dataDirectory == null)
                {
                    return true;
                }

                if (dataDirectory.Exists == false)
                {
                    #region Log
                    Logger.Log($"{nameof(SigningProfile)}.{nameof(DeleteHomeFolderDataDirectory)}(): \"{dataDirectory.FullName}\" does not exist");
                    #endregion
                    return true;
                }

                dataDirectory.Delete(true);

                #region Log
                Logger.Log($"{nameof(SigningProfile)}.{nameof(DeleteHomeFolderDataDirectory)}(): successfully deleted \"{dataDirectory.FullName}\"");
                #endregion

                return true;
            }
            catch (Exception e)
            {
                #region Log
                Logger.Log($"{nameof(SigningProfile)}.{nameof(DeleteHomeFolderDataDirectory)}(): Error occured: {e}");
                #endregion

                if (rethrow)
                {
                    throw;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                #region Log
                Logger.Unindent();
                Logger.Log($"{nameof(SigningProfile)}.{nameof(DeleteHomeFolderDataDirectory)}...exit");
                #endregion
            }
        }

        /// <summary>
        /// Gets the hash filename based from the full path eh: MD5(full path).\w{3,4}
        /// </summary>
        /// <param name="fullname"></param>
        /// <returns></returns>
        private static string GetHashFileFullname(string fullname)
        {
            // A blank path gives an empty name; the download never passes one, because a blank
            // path is not online.
            if (string.IsNullOrWhiteSpace(fullname))
            {
                return string.Empty;
            }

            using (MD5 md5Hash = MD5.Create())
            {
                // Convert the input string to a byte array and compute the hash. 
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(fullname));

                // The same path always produces the same name, so downloading the same URL again
                // reuses and overwrites one file; the extension is taken from the path by
                // ExtractExtension.
                return $"{Util.BytesToHex(data, false, true)}{Util.ExtractExtension(fullname, true)}";
            }
        }

        #endregion Profile data files in the user's home folder

        public bool SignatureImageFileIsOnline()
        {
            if (this.OriginalSignatureImagePath != null)
            {
                // True only for a non-null source path whose scheme the HasHttpScheme or
                // HasHttpsScheme extension recognises.
                return this.OriginalSignatureImagePath.HasHttpScheme() || OriginalSignatureImagePath.HasHttpsScheme();
            }

            return false;
        }

        /// <summary>
        /// Downloads Image to the directory
        /// </summary>
        public async Task DownloadSignatureImageAsync(IWin32Window parentForm, Action<MessageType, string, object> msgHandler)
        {
            #region Log
            Logger.Log($"{nameof(SigningProfile)}.{nameof(DownloadSignatureImageAsync)}() called for {this.GetIdAndAlias()}.");
            Logger.Indent();
            #endregion
            try
            {
                // A path that is not online returns at once, without touching the folder or
                // SignatureImageFile.
                if (!this.SignatureImageFileIsOnline())
                {
                    #region Log
                    Logger.Log($"{Util.StringValueOrNullStr(this.OriginalSignatureImagePath)} is not an online resource -> skipping downloading");
                    #endregion
                    return;
                }

                    DirectoryInfo dirData = null;
                // Folder errors are reported through msgHandler rather than thrown. A
                // SigningProfileDataException, such as a null ID, gets the download-failure text
                // and anything else the storage-error text. dirData then stays null and the
                // download is skipped; a null msgHandler just drops the report.
                try
                {
                    dirData = this.GetDataDirectory(true, true);
                }
                catch (Exception e)
                {
                    this.LogExceptionToFile(e.ToString());

                    if (e is SigningProfileDataException dataException)
                    {
                        msgHandler?.Invoke(MessageType.Error,
                            Properties.Resources.Error_SigningProfile_DownloadingImageFailure, dataException);
                    }
                    else
                    {
                        msgHandler?.Invoke(MessageType.Error,
                            Properties.Resources.Error_SigningProfile_DownloadedImage_StorageError, e);
                    }
                }
                if (dirData != null)
                {
                    try {
                        #region Log
                        Logger.Log($"{nameof(SigningProfile)}.{nameof(DownloadSignatureImageAsync)}() downloading image from \"{OriginalSignatureImagePath}\"");
                        #endregion

                        // When the parent is a FormWithWait, it shows a wait indicator during the
                        // download, and the finally below ends it after failures too.
                        FormWithWait waitingForm = parentForm as FormWithWait;
                        if (waitingForm != null)
                        {
                            waitingForm.BeginWaiting(Properties.Resources.Message_Wait_SigningProfile_DownloadingImage,
                                false, null);
                        }

                        // The target is the hashed file name of the online path, placed inside
                        // this profile's data folder.
                        var fileName = Path.Combine(dirData.FullName, GetHashFileFullname(OriginalSignatureImagePath));

                        #region Log
                        Logger.Log(
                            $"{nameof(SigningProfile)}.{nameof(DownloadSignatureImageAsync)}(): creating file with path \"{fileName}\"");
                        #endregion
                        // FileMode.Create overwrites an earlier download of the same URL, and both
                        // streams are disposed before the file is inspected.
                        using (var stream = await Util.GetUrlStreamAsync(this.OriginalSignatureImagePath))
                        using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                        {
                            await stream.CopyToAsync(fileStream);
                        }

                        var fileinfo = new FileInfo(fileName);
                        if (fileinfo.Exists)
                        {
                            // A zero-length download leaves SignatureImageFile unchanged, and the
                            // empty file stays on disk.
                            if (fileinfo.Length > 0)
                            {
                                #region Log
                                Logger.Log($"{nameof(SigningProfile)}.{nameof(DownloadSignatureImageAsync)}(): downloaded image has {fileinfo.Length} bytes len.");
                                #endregion

                                // The previous image is deleted only when it exists, differs from
                                // the new file ignoring case, and its path begins with this
                                // profile's data folder. Default, settings and other local images
                                // are therefore kept.
                                if (this.SignatureImageFileExists())
                                {
                                    //if the file is shared with previous image, don't delete it; dont delete other online images outside data dir
                                    if (!this.SignatureImageFile.EqualsIgnoreCase(fileName))
                                    {
                                        if (this.SignatureImageFile.StartsWith(dirData.FullName))
                                        //dont delete other online images outside data dir
                                        {
                                            this.LogToFile(
                                                $"{nameof(SigningProfile)}.{nameof(DownloadSignatureImageAsync)}(): deleting previous local file: {this.SignatureImageFile}");
                                            bool result =
                                                Util.Delete(this.SignatureImageFile, false, true);
                                        }
                                    }
                                }
                                // The new reference lives only in memory until the profile is
                                // written again with ToXml.
                                this.SignatureImageFile = fileName;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Download and file errors are logged and passed to msgHandler, so
                        // awaiting this method does not surface them as exceptions.
                        this.LogExceptionToFile(e.ToString());
                        msgHandler?.Invoke(MessageType.Error,
                            Properties.Resources.Error_SigningProfile_DownloadingImageFailure, e);
                    }
                    finally
                    {
                        FormWithWait waitingForm = parentForm as FormWithWait;
                        if (waitingForm != null)
                        {
                            waitingForm.EndWaiting();
                        }
                    }
                }
            }
            finally
            {
                #region Log
                Logger.Unindent();
                Logger.Log($"{nameof(SigningProfile)}.{nameof(DownloadSignatureImageAsync)}...exit");
                #endregion
            }
        }

        /// <summary>
        /// Helper for better logging verbosity: returns the profile ID and alias.
        /// </summary>
        /// <returns></returns>
        public string GetIdAndAlias()
        {
            // Builds the ID and alias text that the logging helpers in this class prepend to their
            // messages.
            return $"{nameof(ID)}: \"{Util.StringValueOrNullStr(this.ID)}\", {nameof(Alias)}: \"{Util.StringValueOrNullStr(this.Alias)}\"";
        }

        /// <summary>
        /// Private output for logging a message together with the profile ID and alias.
        /// </summary>
        private void LogToFile(string s)
        {
            Logger.Log($"Signing profile {nameof(ID)}: \"{Util.StringOrNullStr(this.ID)}\", {nameof(Alias)}: \"{Util.StringValueOrNullStr(this.Alias)}\": {s}");
        }

        /// <summary>
        /// Private output for logging an exception together with the profile ID and alias.
        /// </summary>
        private void LogExceptionToFile(string exception)
        {
            Logger.Log($"Signing profile exception, {nameof(ID)}: \"{Util.StringOrNullStr(this.ID)}\", {nameof(Alias)}: \"{Util.StringValueOrNullStr(this.Alias)}\": {exception}");
        }

        #endregion
    }
}
