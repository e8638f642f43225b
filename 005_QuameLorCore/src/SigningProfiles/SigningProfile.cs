using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using SBCustomCertStorage;
using SBX509;

namespace QuameLor.Core.SigningProfiles
{
    /// <summary>
    /// Encapsulates a signing profile created by the user.
    /// </summary>
    public class SigningProfile
    {
        /// <summary>
        /// The User attribute of a signing profile that signifies that the profile is for any user.
        /// </summary>
        public const string FOR_ALL_USERS = "*";
        /// <summary>
        /// Name of the Node Element of the Signing Profile
        /// </summary>
        public const string NODE_SIGNINGPROFILE = "SigningProfile";

        #region Node Names
        private const string NODE_DEFAULT = "Default";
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
        private const string NODE_TIMESTAMP_STANDALONE = "StandaloneTimeStamp";
        private const string NODE_READONLY = "ReadOnly";
        #endregion

        #region Attribute Names
        private const string ATT_ALIAS = "alias";
        private const string ATT_ID = "id";
        private const string ATT_USER = "user";
        private const string ATT_CREATED = "created";
        private const string ATT_LASTUPDATEDBY = "lastUpdatedBy";
        private const string ATT_COPIEDFROM = "copiedFrom";
        private const string ATT_CERTHASH = "hash";
        private const string ATT_ADDTIMESTAMP = "timestamp";
        private const string ATT_PADES = "pades";
        private const string ATT_IMAGEUSE = "image";
        private const string ATT_USE = "use";
        private const string ATT_ORIGINALPATH_OLD1 = "original-path";
        private const string ATT_ORIGINALPATH_OLD2 = "originalPath";
        #endregion Attribute Names

        #region Variable Declaration

        /// <summary>
        /// User friendly name to use when referring to the signing profile
        /// </summary>
        public string Alias;
        /// <summary>
        /// Globally unique identifier for the signing profile
        /// </summary>
        public string ID;
        /// <summary>
        /// User with the rights to use the signing profile. Any user if null or empty. All users if <see cref="SigningProfile.FOR_ALL_USERS"/>
        /// </summary>
        public string User;
        /// <summary>
        /// Signing profile is the default for the user
        /// </summary>
        public bool IsDefault;
        /// <summary>
        /// Time stamp should be applied when signing
        /// </summary>
        public bool AddTimeStamp = false;
        /// <summary>
        /// (PAdES) Mandatory reason provided by the signer when creating a legally binding signature (i.e. under PAdES)
        /// </summary>
        public string Reason;
        /// <summary>
        /// (PAdES) Optional location provided by the signer when creating a legally binding signature (i.e. under PAdES)
        /// </summary>
        public string Location;
        /// <summary>
        /// (PAdES) Visualize a PAdES-Styled signature in the document
        /// </summary>
        public bool Visualize = false;
        /// <summary>
        /// (PAdES) Use a signature image
        /// </summary>
        public bool UseImage = true;
        /// <summary>
        /// Original (likely) URL of the signature image file. Null or empty if the signature image file is a local file. There is no checking that this is truly an URL.
        /// </summary>
        public string OriginalSignatureImagePath;
        /// <summary>
        /// Local image file name if <see cref="SigningProfile.Visualize"/> is true, null or empty otherwise. This file is not necessarily a copy of the file found at <see cref="SigningProfile.OriginalSignatureImagePath"/>.
        /// </summary>
        public string SignatureImageFilePath;
        /// <summary>
        /// (PAdES) Use a header text in the VS
        /// </summary>
        public bool UseHeader = true;
        /// <summary>
        /// (PAdES) Use a footer text in the VS
        /// </summary>
        public bool UseText = true;
        /// <summary>
        /// The type of the signing profile. Allows to instruct the signing UI how to proceed.
        /// </summary>
        public SigningProfileType Type;
        /// <summary>
        /// (PAdES) Header of the signature visualization
        /// </summary>
        public string Header;
        /// <summary>
        /// (PAdES) Text of the signature visualization
        /// </summary>
        public string Text;
        /// <summary>
        /// Time Stamp server configuration information
        /// </summary>
        public TSAParams TSA;
        /// <summary>
        /// The type of <see cref="SigningProfile.LastUpdatedBy"/>
        /// </summary>
        /// <seealso cref="SigningProfile.LastUpdatedBy"/>
        public enum eLastUpdatedBy {
            Wizard,
            User
        }
        /// <summary>
        /// Whether the profile can be edited
        /// </summary>
        public bool ReadOnly = false;
        /// <summary>
        /// Whether <see cref="SigningProfile.LastUpdatedBy"/> has been updated by the Wizard or by the User
        /// </summary>
        public eLastUpdatedBy LastUpdatedBy = eLastUpdatedBy.User;
        /// <summary>
        /// The GUID of the profile from which the current one has been copied
        /// </summary>
        public string CopiedFrom;
        /// <summary>
        /// Certificate hash.
        /// </summary>
        string _certificateHash;
        /// <summary>
        /// The code of certificate validity
        /// </summary>
        public enum CertValidity {
            NotYetValid = 0,
            Valid = 1,
            Expired = 2
        };

        /// <summary>
        /// The number of days before the certificate expires for which we shall consider that the certificate is "expiring". It is not yet expired, but close enough to expiration date for us to take some action.
        /// </summary>
        public const int CERT_EXPIRATION_DAYS_WARNING_THRESHOLD = 3;
        /// <summary>
        /// Certificate that the user chose to sign with.
        /// </summary>
        SBX509.TElX509Certificate _certificate;
        /// <summary>
        /// When we need to re-save the profile from an older version, we set this flag so as not to lose some data that we do not save anymore in recent versions of the app and would then be lost in the XML.
        /// </summary>
        bool _needsResaving = false;
        /// <summary>
        /// Date and time on which the signing is created (from its serialized version if available)
        /// </summary>
        DateTime _createdUTC = DateTime.MinValue;

        #endregion

        /// <summary>
        /// The type of signing profile, i.e. what information it represents in the UI
        /// </summary>
        public enum SigningProfileType
        {
            /// <summary>
            /// A signing profile that will be used to sign data (documents)
            /// </summary>
            Signature,
            /// <summary>
            /// A signing profile that will be used to only add a timestamp to data (documents)
            /// </summary>
            StandaloneTimeStamp
        }

        /// <summary>
        /// Certificate hash stored in signing profile.
        /// </summary>
        public string CertificateHash
        {
            get => _certificateHash;
            private set => _certificateHash = value;
        }

        /// <summary>
        /// Certificate that the user chose to sign with.
        /// This is the getter version that is used when resolving the certificate from the certificate hash.
        /// </summary>
        public SBX509.TElX509Certificate Certificate
        {
            get { return _certificate; }
            set
            {
                _certificate=value;
                // The hash is always derived from the certificate, so both stay consistent.
                // Setting null clears the hash as well.
                this.CertificateHash = value == null ? null : value.CreateCertificateID();
            }
        }

        /// <summary>
        /// Returns true if the certificate in this profile is expiring, i.e. it is valid but will expire shortly
        /// </summary>
        public bool IsCertificateExpiring
        {
            get
            {
                // An unresolved certificate is never reported as expiring.
                if (this._certificate == null) return false;
                else
                {
                    System.TimeSpan leftTime=this._certificate.ValidTo.Subtract(DateTime.Now);
                    // Only the interval from expiry to the threshold counts. For example, 2.5 days
                    // left gives true, 3.5 days left gives false, and an already expired
                    // certificate, with negative days left, gives false.
                    return (leftTime.TotalDays >= 0 && leftTime.TotalDays <= CERT_EXPIRATION_DAYS_WARNING_THRESHOLD);
                }
            }
        }

        /// <summary>
        /// Whether the signing profile needs re-saving to migrate it to a more up-to-date version (true). During the XML serialization, if serialized to XML, it will then be used to effectively re-save the signing profile to a format that does not lose any needed information.
        /// </summary>
        public bool NeedsResaving
        {
            get => _needsResaving;
            private set => _needsResaving = value;
        }

        /// <summary>
        /// Convenience method. If <see cref="Common.UserData"/> is null, this method always returns false.
        /// Testing if the current user can use the profile
        /// Return value is true if the profile is for all users or if UserData.UserName is equal to SigningProfile.User
        /// </summary>
        public bool AvailableToCurrentUser
        {
            get
            {
                // Without user data no profile is available, not even one for all users.
                if (Common.UserData==null) return false;

                if (this.ForAll) return true;

                // An empty current user name matches only a profile with an empty User. A
                // whitespace-only current user name never matches by name. Name comparison is
                // ordinal and case-sensitive.
                bool noUserName = string.IsNullOrEmpty(Common.UserData.UserName) && string.IsNullOrEmpty(this.User);
                bool userNameMatch = !string.IsNullOrWhiteSpace(Common.UserData.UserName) && Common.UserData.UserName.Equals(this.User);
                return noUserName || userNameMatch;
            }
        }

        /// <summary>
        /// Date and time in UTC GMT when this signing profile was created. If not yet serialized/de-serialized, it is today's date and time. If de-serialized, it is the serialized value if available, today's date and time otherwise. 
        /// </summary>
        public DateTime CreatedUTC
        {
            get { return _createdUTC; }
            private set { _createdUTC = value; }
        }

        /// <summary>
        /// Whether the profile is available to all users, i.e. <see cref="User"/> is <see cref="FOR_ALL_USERS"/>
        /// </summary>
        public bool ForAll
        {
            get
            {
                if (this.User != null)
                {
                    // Only the exact string "*" marks a profile for all users.
                    return this.User.Equals(FOR_ALL_USERS);
                }
                return false;
            }
        }

        /// <summary>
        /// Tests whether this profile belongs to the given scope of signing profiles
        /// </summary>
        /// <param name="scope">The scope flags to test against</param>
        /// <returns>True if the profile fits in the scope, false otherwise</returns>
        public bool FitsInScope(SigningProfilesScope scope)
        {
            // The checks run in this order. AllProfiles accepts everything, then for-all profiles
            // under the ForAll flag, then the user-name rules.
            if (scope.HasFlag(SigningProfilesScope.AllProfiles))
            {
                return true;
            }
            if (this.ForAll)
            {
                if (scope.HasFlag(SigningProfilesScope.ForAll))
                {
                    return true;
                }
            }
            // Without user data, every remaining profile is rejected, even when ForOtherUsers is
            // set.
            if (Common.UserData == null)
            {
                return false;
            }
            bool noUserName = string.IsNullOrEmpty(Common.UserData.UserName) && string.IsNullOrEmpty(this.User);
            bool userNameMatch = !string.IsNullOrWhiteSpace(Common.UserData.UserName) && Common.UserData.UserName.Equals(this.User);
            if (scope.HasFlag(SigningProfilesScope.WithoutUserName) & noUserName)
            {
                return true;
            }
            if (scope.HasFlag(SigningProfilesScope.ForCurrentUser) & userNameMatch)
            {
                return true;
            }
            // Every profile that reaches this point is accepted when ForOtherUsers is set. This
            // includes for-all profiles when the ForAll flag is absent.
            return scope.HasFlag(SigningProfilesScope.ForOtherUsers);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="user">The name of the user for which this signing profile is applicable</param>
        public SigningProfile(string user)
        {
            Util.CheckInitialized();
            // User is never null after construction. A null argument becomes an empty string.
            this.User = Util.StringOrEmpty(user);
            // The creation time is stored in UTC. It is written out as ticks by ToXml.
            this.CreatedUTC = DateTime.Now.ToUniversalTime();
            this.ID = Util.CreateGUIDString(true);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="el"></param>
        /// <param name="resolveCert"></param>
        public SigningProfile(XmlElement el, bool resolveCert) : this(el, resolveCert, false, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="el"></param>
        /// <param name="resolveCert"></param>
        public SigningProfile(XmlElement el, bool resolveCert, bool showError, IWin32Window errorParent)
        {
            // The use flags default to true, so a missing Image, Header or Text element means the
            // part is used.
            this.UseImage = true;
            this.UseHeader = true;
            this.UseText = true;
            LastUpdatedBy = eLastUpdatedBy.User;
            _createdUTC = DateTime.MinValue;

            Logger.Log($"SigningProfile from XML: resolving certificate={resolveCert}", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            bool reasonFound = false;
            bool locationFound = false;
            bool signatureFound = false;

            try
            {
                Util.CheckInitialized();
                if (el == null)
                {
                    Logger.Log("Cannot build a SigningProfile from XML. The node is null!", Logger.Verbosity.DEFAULT);
                    // With a null element, the profile keeps its defaults and a null ID. The
                    // finally block still unindents the log.
                    return;
                }
                this.ID = el.GetAttribute(ATT_ID);
                this.Alias = el.GetAttribute(ATT_ALIAS);
                // User is never null after reading, so an absent attribute behaves like an empty
                // user name.
                this.User = Util.StringOrEmpty(el.GetAttribute(ATT_USER));
                this.CopiedFrom = el.GetAttribute(ATT_COPIEDFROM);

                Logger.Log($"SigningProfile from XML: Alias={Util.StringValueOrNullStr(this.Alias)}, Id={this.ID}", Logger.Verbosity.DEFAULT);
                // Test the date and time of creation of the profile. If unparseable, set it to now and flag it as needing re-saving to add the information.
                bool createdUpdateNeeded = false;
                string createdStr = el.GetAttribute(ATT_CREATED);
                if (Int64.TryParse(createdStr, out long createdTicks))
                {
                    try
                    {
                        // Ticks outside the DateTime range make the constructor throw, and that is
                        // handled below as unparseable. A value later than now is also replaced.
                        this.CreatedUTC = new DateTime(createdTicks);
                        if (this.CreatedUTC > DateTime.Now)
                        {
                            Logger.Log($"The profile creation time is later than today's date-time. We replace it with today's date. Date/time={this.CreatedUTC.ToString(Properties.Resources.Format_DateTime_HMS)}", Logger.Verbosity.DEFAULT);
                            createdUpdateNeeded = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log($"Unable to parse creation value {createdStr} to date/time in signing profile XML. We replace it with today's date. Error={e.Message}", Logger.Verbosity.DEFAULT);
                        createdUpdateNeeded = true;
                    }
                }
                else {
                    Logger.Log($"Unable to parse creation value {Util.StringValueOrNullStr(createdStr)} to a 64-bit integer in signing profile XML. We replace it with today's date.", Logger.Verbosity.DEFAULT);
                    createdUpdateNeeded = true;
                }
                if (createdUpdateNeeded)
                {
                    Logger.Log("Overriding date/time value with today's date/time.", Logger.Verbosity.DEFAULT);
                    // Any replaced creation time flags the profile for re-saving, so the corrected
                    // value gets written.
                    this.CreatedUTC = DateTime.Now;
                    this.NeedsResaving = true;

                }
                // Parse the "last updated by" value to determine who did update the profile, the Wizard or the User
                if (Enum.TryParse<eLastUpdatedBy>(el.GetAttribute(ATT_LASTUPDATEDBY), out eLastUpdatedBy update)) {
                    this.LastUpdatedBy = update;
                }
                // Is the default signing profile
                XmlNodeList nds = el.GetElementsByTagName(NODE_DEFAULT);
                // GetElementsByTagName searches all descendants, not just direct children, so a
                // Default element anywhere under the profile marks it as default. The same applies
                // to ReadOnly below.
                this.IsDefault = (nds != null && nds.Count > 0);

                // Is a read-only profile
                nds = el.GetElementsByTagName(NODE_READONLY);
                this.ReadOnly = (nds != null && nds.Count > 0);

                // Every child node must be an element, because foreach casts each one to
                // XmlElement. A text or comment child directly under the profile throws
                // InvalidCastException here.
                foreach (XmlElement elt in el.ChildNodes)
                {
                    if (NODE_REASON.Equals(elt.Name))
                    {
                        this.Reason = elt.InnerText;
                        reasonFound = true;
                        // Reason and Location found as direct children of the profile are flagged
                        // for re-saving. ToXml writes them under Signature, so the next save moves
                        // them there.
                        NeedsResaving = true;
                    }
                    else if (NODE_LOCATION.Equals(elt.Name))
                    {
                        this.Location = elt.InnerText;
                        locationFound = true;
                        NeedsResaving = true;
                    }
                }

                // Is a usual signature profile
                nds = el.GetElementsByTagName(NODE_SIGNATURE);
                if (nds != null)
                {
                    if (nds.Count > 0)
                    {
                        XmlElement eSignature = nds.Item(0) as XmlElement;
                        if (eSignature != null)
                        {
                            signatureFound = true;
                            this.Type = SigningProfileType.Signature;

                            // Get the needed information
                            this.CertificateHash = eSignature.GetAttribute(ATT_CERTHASH);
                            // The certificate is only resolved when asked for and when the profile
                            // is available to the current user. Profiles of other users never
                            // touch the certificate stores or the HSM service.
                            if (resolveCert)
                            {
                                if (this.AvailableToCurrentUser)
                                {
                                    SBX509.TElX509Certificate cert = this.ResolveCertificate(showError, errorParent);
                                    // ResolveCertificate stores its result in _certificate, so
                                    // testing the field here is equivalent to testing the returned
                                    // value.
                                    if (this._certificate == null)
                                    {
                                        Logger.Log("SigningProfileFromXML: cannot resolve certificate " + this.CertificateHash + " in the certificate stores. Profile " + this.Alias + " might be unusable", Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }

                            // Add time stamp?
                            if (eSignature.HasAttribute(ATT_ADDTIMESTAMP))
                            {
                                NeedsResaving = true;
                                Logger.Log($"Usage of TimeStamp now determined by attribute valus {ATT_ADDTIMESTAMP}", Logger.Verbosity.DEFAULT);
                                string att = eSignature.GetAttribute(ATT_ADDTIMESTAMP);
                                // Legacy attribute form of the time-stamp flag. If a TimeStamp
                                // element is also present, its use attribute is read later and
                                // overrides this value, so the element wins over the attribute.
                                this.AddTimeStamp = att != null && att.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase);
                            }

                            // Visualization
                            nds = eSignature.GetElementsByTagName(NODE_VISUALIZATION);
                            if (nds != null)
                            {
                                if (nds.Count > 0)
                                {
                                    XmlElement eVis = nds.Item(0) as XmlElement;
                                    if (eVis != null)
                                    {
                                        string isUsed = eVis.GetAttribute(ATT_USE);
                                        if (isUsed != null)
                                        {
                                            if (isUsed.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase) || isUsed.Equals("1"))
                                            {
                                                this.Visualize = true;
                                            }
                                        }

                                        // Image
                                        nds = eVis.GetElementsByTagName(NODE_IMAGE);
                                        if (nds != null && nds.Count > 0)
                                        {
                                            XmlElement eImage = nds[0] as XmlElement;
                                            if (eImage != null)
                                            {
                                                // Is the image used?
                                                isUsed = eImage.GetAttribute(ATT_USE);
                                                // The image is disabled only by an explicit "0" or
                                                // "False" in any case. A missing or unrecognized
                                                // value keeps the default of true. The path is then
                                                // read only when the image stays in use.
                                                if ("0".Equals(isUsed) || bool.FalseString.Equals(isUsed, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    this.UseImage = false;
                                                }
                                                if (this.UseImage)
                                                {
                                                    // In earlier code, ATT_ORIGINALPATH_OLD1 was used as the atribute name instead of ATT_ORIGINALPATH_OLD2. The intent is to ensure backwards compatibility in case the previously stored XML contained atrbute ATT_ORIGINALPATH_OLD1 instead of ATT_ORIGINALPATH_OLD2.
                                                    this.OriginalSignatureImagePath = eImage.GetAttribute(ATT_ORIGINALPATH_OLD2);
                                                    // When the attribute named by ATT_ORIGINALPATH_OLD2
                                                    // is present, the profile is flagged for re-saving.
                                                    // Otherwise the attribute named by
                                                    // ATT_ORIGINALPATH_OLD1 is tried. ToXml only ever
                                                    // writes the ATT_ORIGINALPATH_OLD2 name.
                                                    if (!string.IsNullOrWhiteSpace(this.OriginalSignatureImagePath))
                                                    {
                                                        NeedsResaving = true;
                                                    }
                                                    else {
                                                        this.OriginalSignatureImagePath = eImage.GetAttribute(ATT_ORIGINALPATH_OLD1);
                                                    }
                                                    this.SignatureImageFilePath = eImage.InnerText;
                                                }
                                            }
                                        }

                                        // Header
                                        nds = eVis.GetElementsByTagName(NODE_HEADER);
                                        if (nds != null)
                                        {
                                            if (nds.Count > 0)
                                            {
                                                XmlElement eHeader = nds[0] as XmlElement;
                                                if (eHeader != null)
                                                {
                                                    // Is the header used
                                                    isUsed = eHeader.GetAttribute(ATT_USE);
                                                    if ("0".Equals(isUsed) || bool.FalseString.Equals(isUsed, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        this.UseHeader = false;
                                                    }
                                                    if (this.UseHeader)
                                                    {
                                                        this.Header = eHeader.InnerText;
                                                    }
                                                }
                                            }
                                        }

                                        // Text
                                        nds = eVis.GetElementsByTagName(NODE_TEXT);
                                        if (nds != null)
                                        {
                                            if (nds.Count > 0)
                                            {
                                                XmlElement eText = nds[0] as XmlElement;
                                                if (eText != null)
                                                {
                                                    isUsed = eText.GetAttribute(ATT_USE);
                                                    if ("0".Equals(isUsed) || bool.FalseString.Equals(isUsed, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        this.UseText = false;
                                                    }
                                                    if (this.UseText)
                                                    {
                                                        this.Text = eText.InnerText;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            //
                            // TimeStamp
                            //
                            nds = eSignature.GetElementsByTagName(NODE_TIMESTAMP);
                            if (nds != null)
                            {
                                if (nds.Count > 0)
                                {
                                    XmlElement e = nds.Item(0) as XmlElement;
                                    if (e != null)
                                    {
                                        var tempAttribute = e.GetAttribute(ATT_USE);
                                        // A missing or unrecognized use attribute turns
                                        // time-stamping off. Only "1" or "True" in any case turns
                                        // it on.
                                        this.AddTimeStamp = "1".Equals(tempAttribute) || bool.TrueString.Equals(tempAttribute, StringComparison.OrdinalIgnoreCase);

                                        this.LoadTimeStampInfoFromSigningProfile(el: e); // de-serialize
                                    }
                                }
                            }

                            // Only used when no direct-child Reason element was seen. The Reason
                            // element is then taken from inside Signature, which is also where
                            // ToXml writes it.
                            if (!reasonFound)
                            {
                                // Before version 2.0.11.4 of the app, the reason information was saved within <Signature></Signature>
                                nds = eSignature.GetElementsByTagName(NODE_REASON);
                                if (nds != null && nds.Count > 0)
                                {
                                    if (nds[0] is XmlElement reasonElt)
                                    {
                                        this.Reason = reasonElt.InnerText;
                                    }
                                }
                            }
                            if (!locationFound) // if not already de-serialized from the direct children of the profile element
                            {
                                // Searches the whole profile subtree rather than only the
                                // Signature element, so a Location element is found wherever it
                                // sits under the profile. The first match in document order wins.
                                nds = el.GetElementsByTagName(NODE_LOCATION);  // de-serialize
                                if (nds != null && nds.Count > 0)
                                {
                                    if (nds[0] is XmlElement locationElt)
                                    {
                                        this.Location = locationElt.InnerText;
                                    }
                                }
                            }
                        }
                    }
                }
                // Is a standalone timestamp profile  // de-serialize
                if (!signatureFound && (nds = el.GetElementsByTagName(NODE_TIMESTAMP_STANDALONE)) != null)
                {
                    if (nds.Count > 0)
                    {
                        if (nds[0] is XmlElement e)
                        {
                            this.Type = SigningProfileType.StandaloneTimeStamp;
                            // A standalone time-stamp profile always time-stamps. ToXml writes no
                            // use attribute for this type.
                            this.AddTimeStamp = true;

                            this.LoadTimeStampInfoFromSigningProfile(el: e); // de-serialize
                        }
                    }
                }
                Logger.Log($"SigningProfile {Alias} loaded from XML", Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("SigningProfile from XML: unindent including finally block", Logger.Verbosity.DEFAULT);
            }
        }

        private void LoadTimeStampInfoFromSigningProfile(XmlElement el)
        {
            if (el == null)
            {
                return;
            }
            XmlNodeList urlNodes = el.GetElementsByTagName(NODE_URL);
            if (urlNodes != null && urlNodes.Count > 0)
            {
                if (urlNodes[0] is XmlElement urlElt)
                {
                    // TSA is only created when a URL element exists. Otherwise it keeps its
                    // current value, null for a profile just read. User and password are optional
                    // and read independently.
                    this.TSA = new TSAParams
                    {
                        Url = urlElt.InnerText
                    };

                    var users = el.GetElementsByTagName(NODE_USER);
                    if (users != null)
                    {
                        if (users.Count > 0)
                        {
                            if (users[0] is XmlElement userElt)
                            {
                                this.TSA.User = userElt?.InnerText;
                            }
                        }
                    }

                    var passwords = el.GetElementsByTagName(NODE_PASSWORD);
                    if (passwords != null && passwords.Count > 0)
                    {
                        if (passwords[0] is XmlElement pwdElt)
                        {
                            this.TSA.Password = pwdElt?.InnerText;
                        }
                    }
                }
            }
        }


        private void WriteTimeStampInformationToXml(XmlDocument doc, XmlElement parentNode)
        {
            if (this.TSA == null || doc == null || parentNode == null)
            {
                return;
            }
            // Output is nested. User is written only with a URL, and Password only with a User, so
            // a password without a user is not persisted.
            if (!string.IsNullOrEmpty(this.TSA.Url))
            {
                var tstampUrlElement = doc.CreateElement(NODE_URL);
                var urlTextNode = tstampUrlElement.AppendChild(doc.CreateTextNode(this.TSA.Url));
                var x1 = parentNode.AppendChild(tstampUrlElement);
                if (!string.IsNullOrEmpty(this.TSA.User))
                {
                    var tstampUserElement = doc.CreateElement(NODE_USER);
                    var userTextNode = tstampUserElement.AppendChild(doc.CreateTextNode(this.TSA.User));
                    var x2 = parentNode.AppendChild(tstampUserElement);
                    if (!string.IsNullOrEmpty(this.TSA.Password))
                    {
                        var tstampPasswordElement = doc.CreateElement(NODE_PASSWORD);
                        var tstampPasswordTextNode = tstampPasswordElement.AppendChild(doc.CreateTextNode(this.TSA.Password));

                        parentNode.AppendChild(tstampPasswordElement);
                    }
                }
            }
        }


        /// <summary>
        /// Determines whether the certificate of this profile is not yet valid, valid or already expired, compared to the current local date and time
        /// </summary>
        /// <returns>The validity code of the certificate</returns>
        public CertValidity GetCertificateValidity()
        {
            DateTime now = DateTime.Now;
            // Requires a resolved certificate, since a null _certificate throws here. Both bounds
            // are compared in local time against the local clock.
            if (this._certificate.ValidFrom.ToLocalTime().CompareTo(now) > 0)
            {
                return CertValidity.NotYetValid;
            }
            else if (this._certificate.ValidTo.ToLocalTime().CompareTo(now) < 0)
            {
                return CertValidity.Expired;
            }
            return CertValidity.Valid;
        }

        /// <summary>
        /// Will warn the user if the certificate is not yet valid or already expired, in which case the signature created could be invalid or result in an invalid signature (the signature would be marked as invalid when validated)
        /// </summary>
        /// <param name="parent">Parent window. Can be null</param>
        /// <returns>True if the certificate is not valid (expired or not yet valid), false otherwise (valid)</returns>
        public bool DisplayWarningIfCertificateNotValid(IWin32Window parent)
        {
            try
            {
                Logger.Log("Checking if certificate is valid", Logger.Verbosity.DEFAULT);
                Logger.Indent(1);
                CertValidity validity = this.GetCertificateValidity();
                // For a valid certificate nothing is shown and false is returned. Otherwise true
                // is returned after the user dismisses the dialog.
                if (validity != CertValidity.Valid)
                {
                    string sMsg;
                    string rValue_utc;
                    if (validity == CertValidity.NotYetValid)
                    {
                        rValue_utc = this.Certificate.ValidFrom.ToLocalTime().ToString(Properties.Resources.Format_DateTime_atHM);
                        Logger.Log("Certificate '" + this.Certificate.SubjectName.CommonName + "' for signing profile '" + this.Alias + "' is not yet valid on " + rValue_utc, Logger.Verbosity.DEFAULT);
                        sMsg = string.Format(Properties.Resources.Warning_SigningProfile_CertificateNotYetValid, this.Certificate.SubjectName.CommonName, this.Alias, rValue_utc);
                    }
                    else
                    {
                        rValue_utc = this.Certificate.ValidTo.ToLocalTime().ToString(Properties.Resources.Format_DateTime_atHM);
                        Logger.Log("Certificate '" + this.Certificate.SubjectName.CommonName + "' for signing profile '" + this.Alias + "' is expired. We inform the signer", Logger.Verbosity.DEFAULT);
                        sMsg = string.Format(Properties.Resources.Warning_SigningProfile_CertificateExpired, this.Certificate.SubjectName.CommonName, this.Alias, rValue_utc);
                    }
                    DialogResult r = Util.ShowMessage(parent, sMsg, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);
                    return true;
                }
            }
            finally
            {
                Logger.Unindent(1);
            }
            return false;
        }

        /// <summary>
        /// Writes information regarding this signing profile to XML
        /// </summary>
        /// <param name="document">The XML document instance to use to create the needed XML elements</param>
        /// <returns>The Xml element with the information to write for this signing profile</returns>
        public XmlElement ToXml(XmlDocument document)
        {
            if (document == null) return null;

            try
            {
                XmlElement eSigningProfile = document.CreateElement(NODE_SIGNINGPROFILE);

                if (!string.IsNullOrWhiteSpace(this.ID))
                {
                    eSigningProfile.SetAttribute(ATT_ID, this.ID);
                }
                eSigningProfile.SetAttribute(ATT_ALIAS, this.Alias);
                eSigningProfile.SetAttribute(ATT_USER, this.User);
                // Creation time is stored as raw ticks, which the XML constructor reads back with
                // new DateTime(ticks).
                eSigningProfile.SetAttribute(ATT_CREATED, this.CreatedUTC.Ticks.ToString());
                eSigningProfile.SetAttribute(ATT_LASTUPDATEDBY, this.LastUpdatedBy.ToString());

                if (!string.IsNullOrWhiteSpace(this.CopiedFrom))
                {
                    eSigningProfile.SetAttribute(ATT_COPIEDFROM, this.CopiedFrom);
                }
                if (this.IsDefault) eSigningProfile.AppendChild(document.CreateElement(NODE_DEFAULT));

                if (this.ReadOnly) eSigningProfile.AppendChild(document.CreateElement(NODE_READONLY));

                if (this.Type == SigningProfileType.Signature)
                {
                    // Add the signature information
                    XmlElement eSignature = document.CreateElement(NODE_SIGNATURE);

                    eSignature.SetAttribute(ATT_CERTHASH, this.CertificateHash);

                    XmlElement eVis = document.CreateElement(NODE_VISUALIZATION);
                    eVis.SetAttribute(ATT_USE, this.Visualize ? bool.TrueString : bool.FalseString);
                    // The Image element is only written when a local file path exists. Without a
                    // path, a false UseImage is not persisted and reads back as true, the reader's
                    // default.
                    if (!string.IsNullOrEmpty(this.SignatureImageFilePath))
                    {
                        XmlElement eImage = document.CreateElement(NODE_IMAGE);
                        eImage.SetAttribute(ATT_USE, this.UseImage ? bool.TrueString : bool.FalseString);
                        if (!string.IsNullOrWhiteSpace(this.OriginalSignatureImagePath))
                        {
                            eImage.SetAttribute(ATT_ORIGINALPATH_OLD2, this.OriginalSignatureImagePath);
                        }
                        var textNode = eImage.AppendChild(document.CreateTextNode(this.SignatureImageFilePath));
                        eVis.AppendChild(eImage);
                    }
                    // Text and Header are always written with their use flag, even when the text
                    // is empty, so the flags survive a round trip.
                    XmlElement eText = document.CreateElement(NODE_TEXT);
                    eText.SetAttribute(ATT_USE, this.UseText ? bool.TrueString : bool.FalseString);
                    if (!string.IsNullOrEmpty(this.Text))
                    {
                        var textNode = eText.AppendChild(document.CreateTextNode(this.Text));
                    }
                    eVis.AppendChild(eText);
                    XmlElement eHeader = document.CreateElement(NODE_HEADER);
                    eHeader.SetAttribute(ATT_USE, this.UseHeader ? bool.TrueString : bool.FalseString);
                    if (!string.IsNullOrEmpty(this.Header))
                    {
                        var textNode = eHeader.AppendChild(document.CreateTextNode(this.Header));
                    }
                    eVis.AppendChild(eHeader);
                    eSignature.AppendChild(eVis);
                    // Reason and Location are written inside Signature, not as direct children of
                    // the profile. The reader accepts both placements.
                    if (!string.IsNullOrWhiteSpace(this.Reason))
                    {
                        XmlElement eReason = document.CreateElement(NODE_REASON);
                        eReason.InnerText = this.Reason;
                        eSignature.AppendChild(eReason);
                    }
                    if (!string.IsNullOrWhiteSpace(this.Location))
                    {
                        XmlElement eLocation = document.CreateElement(NODE_LOCATION);
                        eLocation.InnerText = this.Location;
                        // Re-use same parent element as for Reason to be backwards compatible with XML files created prior to version 2.1.0 of the app
                        var textNode = eSignature.AppendChild(eLocation);
                    }
                    XmlElement eTimeStamp = document.CreateElement(NODE_TIMESTAMP);
                    eTimeStamp.SetAttribute(ATT_USE, this.AddTimeStamp ? bool.TrueString : bool.FalseString);
                    // The time-server settings are written as children of the TimeStamp element.
                    // This matches where LoadTimeStampInfoFromSigningProfile reads them.
                    this.WriteTimeStampInformationToXml(doc: document, parentNode: eTimeStamp);

                    var x = eSignature.AppendChild(eTimeStamp);
                    eSigningProfile.AppendChild(eSignature);
                }
                else if (this.Type == SigningProfileType.StandaloneTimeStamp)
                {
                    XmlElement eTimeStamp = document.CreateElement(NODE_TIMESTAMP_STANDALONE);
                    this.WriteTimeStampInformationToXml(doc: document, parentNode: eTimeStamp);
                    var x = eSigningProfile.AppendChild(eTimeStamp);
                }

                return eSigningProfile;
            }
            catch (Exception)
            {
            }
            return null;
        }


        /// <summary>
        /// Returns the <see cref="Alias"/> value
        /// </summary>
        /// <returns>Alias value or empty if null (never null)</returns>
        public override string ToString()
        {
            // Never returns null.
            return Util.StringOrEmpty(this.Alias);
        }

        /// <summary>
        /// Check if the signature image file, provided by the user, exists locally (file rather than URL)
        /// </summary>
        /// <returns>True if <see cref="SigningProfile.SignatureImageFilePath"/> is not null or empty and exists locally, false otherwise</returns>
        public bool SignatureImageFileExists()
        {
            // An empty path gives false because File.Exists returns false for it.
            return (this.SignatureImageFilePath != null && File.Exists(this.SignatureImageFilePath));
        }

        /// <summary>
        /// This method searches for the certificate corresponding to the Cert Hash stored in the signing profile and that can be found as a private key in the Windows certificate store
        /// </summary>
        /// <returns>The certificate or null if not found.</returns>
        public SBX509.TElX509Certificate ResolveCertificate(bool showError, IWin32Window errorParentWindow)
        {
            Logger.Log($"Resolving certificate from the hash. ShowError={showError}", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                if (this.Type == SigningProfileType.StandaloneTimeStamp)
                {
                    Logger.Log("Standalone time stamping, no certificate needed", Logger.Verbosity.DEFAULT);
                    return null;
                }
                // A certificate already held is returned without any lookup. Resolution therefore
                // happens at most once, until Certificate is set to null.
                if (this._certificate == null)
                {
                    string optionalErrorMessage = null;
                    Logger.Log($"Resolving certificate from hash for alias {Alias}, hash={CertificateHash}.", Logger.Verbosity.DEFAULT);
                    if (string.IsNullOrWhiteSpace(this.CertificateHash))
                    {
                        Logger.Log("Not certificate hash found in profile", Logger.Verbosity.DEFAULT);
                    }
                    else // Certificate is present
                    {
                        Logger.Log($"Certificate hash present in profile: {CertificateHash}", Logger.Verbosity.DEFAULT);
                        if (this.UsesCertFromNativeHSM())
                        {
                            Logger.Log("It is in an HSM. Resolve it from HSM service", Logger.Verbosity.DEFAULT);
                            // Certificate is in HSM
                            try
                            {
                                Logger.Log($"Calling {nameof(Common)}.{nameof(Common.HSMService)}.{nameof(Common.HSMService.GetCertWithAlias)}", Logger.Verbosity.DEFAULT);
                                if (Common.HSMService == null)
                                {
                                    Common.HSMService = new HSM.HSMWebServiceEx(userData: Common.UserData);
                                }
                                // The HSM prefix is stripped to obtain the alias passed to the
                                // service. The full prefixed hash is then stored as the PKCS#11
                                // label on the returned certificate.
                                this._certificate = Common.HSMService.GetCertWithAlias(this.CertificateHash.Replace(Constants.HSMPrefix, string.Empty), out optionalErrorMessage);
                                if (this._certificate != null)
                                {
                                    this._certificate.PKCS11Label = this.CertificateHash; // not thread-safe. HSMservice.GetCertificateFromAlias() favors the certificate label over the certificate alias (CertificateHash)
                                    Logger.Log($"SigningProfile: certificate is in a Native HSM and retrieved fine.", Logger.Verbosity.DEFAULT);
                                }
                                else if (showError)
                                {
                                    DialogResult r = Util.InvokeDetailedMessage(errorParentWindow, string.Format(Properties.Resources.Error_SigningProfile_ResolveCert_HSM, (Object)this.Alias), Properties.Resources.Error, optionalErrorMessage, DetailedMessage.DMButtons.OK, MessageBoxIcon.Error, false);
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Log($"Exception while invoking HSMWebService.GetCertWithAlias. ex={e}", Logger.Verbosity.DEFAULT);
                                if (showError)
                                {
                                    DialogResult r = Util.InvokeDetailedMessage(errorParentWindow, string.Format(Properties.Resources.Error_SigningProfile_ResolveCert_HSM, (Object)this.Alias), Properties.Resources.Error, e.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error, false);
                                }
                                else
                                {
                                    // Without showError the exception propagates to the caller.
                                    // With showError it is shown in a dialog and null is returned.
                                    throw;
                                }
                            }
                        }
                        else if (!this.UsesCertFromSBT())
                        {
                            // Find the certificate
                            if (this.UsesCertFromEToken())
                            {
                                // This is only logged. The local store lookup below still runs for
                                // such certificates.
                                Logger.Log("CertHash indicates ETOKEN device. Not resolving automatically since the device might not be plugged", Logger.Verbosity.DEFAULT);
                            }
                            Form parentForm = null;
                            if (errorParentWindow is Form)
                            {
                                parentForm = errorParentWindow as Form;
                            }
                            if (parentForm != null)
                            {
                                // The cursor of a form must be set on its UI thread, so
                                // cross-thread calls are marshalled through Invoke. The reset
                                // after the lookup follows the same rule.
                                if (parentForm.InvokeRequired)
                                {
                                    parentForm.Invoke(new MethodInvoker(delegate { parentForm.Cursor = Cursors.WaitCursor; }));
                                }
                                else
                                {
                                    parentForm.Cursor = Cursors.WaitCursor;
                                }
                            }
                            TElMemoryCertStorage certStore = CertDlg.FindLocalCertificateById(this.CertificateHash, false);
                            if (certStore != null)
                            {
                                if (certStore.Count > 0)
                                {
                                    // When several certificates match the hash, the first one in
                                    // the store is used.
                                    this._certificate = certStore.get_Certificates(0);
                                }
                            }
                            if (parentForm != null)
                            {
                                if (parentForm.InvokeRequired)
                                {
                                    parentForm.Invoke(new MethodInvoker(delegate { parentForm.Cursor = Cursors.Default; }));
                                }
                                else
                                {
                                    parentForm.Cursor = Cursors.Default;
                                }
                            }

                            if (this._certificate == null)
                            {
                                if (showError)
                                {
                                    DialogResult r = Util.InvokeMessageBox(errorParentWindow, String.Format(Properties.Resources.Error_Sign_CertificateMissingInProfile, this.Alias), Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                            else
                            {
                                Logger.Log("Resolved certificate, serial number=" + Util.BytesToHex(this._certificate.SerialNumber, false, false), Logger.Verbosity.DEFAULT);
                            }
                        }
                    }
                }
                return this._certificate;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("DoResolveCertificate : unindent in finally block", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Test the prefix of <see cref="CertificateHash"/> to detect if the signature certificate comes from a HSM. Only works for signature certificates.
        /// </summary>
        /// <returns>Whether <see cref="CertificateHash"/> indicates that the certificate is a native HSM certificate</returns>
        public bool UsesCertFromNativeHSM()
        {
            // The certificate source is encoded as a prefix of CertificateHash. A null hash means
            // neither HSM source.
            return this.CertificateHash != null && this.CertificateHash.StartsWith(Constants.HSMPrefix);
        }

        /// <summary>
        /// Test the prefix of <see cref="CertificateHash"/> to detect if the signature certificate comes from an SBT HSM. Only works for signature certificates.
        /// </summary>
        /// <returns>Whether <see cref="CertificateHash"/> indicates that the certificate is an SBT HSM certificate</returns>
        public bool UsesCertFromSBT()
        {
            return this.CertificateHash != null && this.CertificateHash.StartsWith(Constants.SignSBTPrefix);
        }

        /// <summary>
        /// Test the certificate store location value to detect if the signature certificate comes from a eToken. Only works for signature certificates.
        /// </summary>
        /// <returns>Whether the resolved certificate comes from an eToken device</returns>
        public bool UsesCertFromEToken()
        {
            // This can only answer for a resolved certificate. Without one it returns false.
            if (this._certificate != null)
            {
                return this._certificate.IsFromEToken();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a DirectoryInfo for the folder where we can serialized objects for recall the next time the app launches to propose to re-use them
        /// </summary>
        /// <param name="createIfNotExists">Whether to create the folder if it does not exist</param>
        /// <returns>The DirectoryInfo of the folder if it exists or it was created. Null if it does not exist and it could not be created or the profile has no ID</returns>
        public DirectoryInfo GetHomeFolderDataDirectory(bool createIfNotExists, bool rethrow=false)
        {
            DirectoryInfo dir = null;
            try {
                Logger.Log($"{nameof(GetHomeFolderDataDirectory)}: Looking up folder. createIfNotExists={createIfNotExists}, rethrow={rethrow}. {GetIdAndAlias()}", Logger.Verbosity.DEFAULT);
                Logger.Indent(1);

                if (this.ID == null) {
                    Logger.Log("The ID attribute of the signing profile is null. Cannot retrieve folder information.", Logger.Verbosity.DEFAULT);
                    return dir; // return null; do not throw ArgumentNullException, the caller does not expect it
                }
                // Characters that are invalid in paths are replaced with '_' so that any ID string
                // can name a folder.
                var fileNameFriendlyID = Util.ReplaceInvalidPathCharacters(this.ID, '_');
                // The prefix and the ID are concatenated into one path segment under the home
                // folder. Each profile ID therefore maps to its own folder.
                DirectoryInfo signingProfilesDir = new DirectoryInfo(Path.Combine(Util.GetHomeFolder(), Constants.HOME_SUBFOLDER_PARENT_SIGNINGPROFILE + fileNameFriendlyID)); // home\<signingProfileId>
                Logger.Log(@"signingProfilesDir=" + signingProfilesDir.FullName + ". Subsequent code checks if it exists", Logger.Verbosity.DEFAULT);
                // When the folder does not exist and creation is not requested, the DirectoryInfo
                // is still returned, so callers must check Exists themselves. Null comes back only
                // for a null ID or a swallowed exception.
                if (!signingProfilesDir.Exists & createIfNotExists)
                {
                    Logger.Log("Creating the folder", Logger.Verbosity.DEFAULT);
                    signingProfilesDir.Create();
                    dir = signingProfilesDir;
                }
                else
                {
                    dir = signingProfilesDir;
                }
                return dir;
            }
            catch (Exception ex)
            {
                Log_Error(ex.ToString());
                if (rethrow) {
                    throw;
                }
                return dir;
            }
            finally {
                Logger.Unindent(1);
                Logger.Log($"{nameof(GetHomeFolderDataDirectory)}: Done looking up folder. Folder={Util.StringValueOrNullStr(dir?.FullName)}", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Deletes a folder and its content. The folder must be <see cref="GetHomeFolderDataDirectory"/>.
        /// </summary>
        /// <param name="rethrow"></param>
        /// <returns>True if the folder was properly deleted or if the folder did not exist in the first place. False otherwise, in which case error would have been thrown if rethrow==true.</returns>
        /// <exception cref="Exception"></exception>
        public bool DeleteHomeFolderDataDirectory(bool rethrow) {

            Logger.Log($"{nameof(DeleteHomeFolderDataDirectory)}: Deleting folder. rethrow={rethrow}. {GetIdAndAlias()}", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                // rethrow is forced to true so that lookup errors reach this method's catch block.
                // That catch then applies the caller's own rethrow choice.
                DirectoryInfo dir = this.GetHomeFolderDataDirectory(createIfNotExists: false, rethrow: true);

                // A null folder, which here only happens with a null ID, counts as nothing to
                // delete and reports success.
                if (dir == null)
                {
                    return true;
                }
                else if (!dir.Exists)
                {
                    Logger.Log(Util.StringValueOrNullStr(dir?.FullName) + " does not exist and cannot be deleted since it does not exist in the first place.", Logger.Verbosity.DEFAULT);
                    return true;
                }
                else {
                    dir.Delete(recursive: true);
                    Logger.Log(Util.StringValueOrNullStr(dir?.FullName) + " was successfully deleted", Logger.Verbosity.DEFAULT);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Folder deletion not successful. ex={ex}", Logger.Verbosity.DEFAULT);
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
                Logger.Unindent(1);
                Logger.Log($"{nameof(DeleteHomeFolderDataDirectory)}: Folder deletion ended.", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Re-usable static method to create a file name to save an image file locally. It derives the name from the URL of the file itself.
        /// </summary>
        /// <param name="url">URL to the image file</param>
        /// <returns>A file name combining a hash of the URL, to prevent issues with dashes <code>-</code> and slashes <code>/</code>, and the actual file name with extension of the original URL.</returns>
        public static string CreateImageNameFromUrl(string url)
        {
            // No URL gives an empty name, not an exception.
            if (string.IsNullOrWhiteSpace(url))
            {
                return string.Empty;
            }
            else 
            {
                // The hash only derives a stable, path-safe file name, so the same URL always maps
                // to the same file and a re-download overwrites it. MD5 yields 16 bytes, which
                // become 32 hex characters, followed by "_" and the URL's extension.
                using (var md5 = MD5.Create())
                {
                    var hashName = md5.ComputeHash(Encoding.UTF8.GetBytes(url));
                    return Constants.SignatureImageFileNamePrefix + Util.BytesToHex(hashName, labels: false, removeSpace: true) + "_" + Util.ExtractExtension(url, false);
                }
            }
        }

        public bool SignatureImageFileIsOnline()
        {
            // Only an http or https scheme counts as online. Anything else is treated as a local
            // path.
            return this.OriginalSignatureImagePath != null && (OriginalSignatureImagePath.HasHttpScheme() || OriginalSignatureImagePath.HasHttpsScheme());
        }

        /// <summary>
        /// Downloads (copies) the signature image file from its URL to the local disk and makes the profile use the local copy. Errors are reported through the message handler.
        /// </summary>
        /// <param name="parentForm">Parent window, used to show a wait indicator. Can be null</param>
        /// <param name="msgHandler">Handler receiving error messages. Can be null</param>
        public async Task DownloadSignatureImageAsync(System.Windows.Forms.IWin32Window parentForm, Action<MessageType, string, object> msgHandler)
        {
            Logger.Log(@"Downloading image for signing profile " + GetIdAndAlias(), Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            try {
                // Check if the image is remote and not local (by simple comparision of URLs)
                if (!this.SignatureImageFileIsOnline()) // anything that does not start with either http:// or https://
                {
                    Logger.Log(@"SigningProfile is using an image that is accessible locally: " + Util.StringValueOrNullStr(this.OriginalSignatureImagePath) + @". Done", Logger.Verbosity.DEFAULT);
                    // A local image needs no download and the profile is left unchanged.
                    return; 
                }

                // DirectoryInfo for the destination folder
                DirectoryInfo dir = null;
                try
                {
                    // The folder is created if missing. Failures are reported through msgHandler
                    // and end the download without throwing.
                    dir = this.GetHomeFolderDataDirectory(createIfNotExists: true, rethrow: true);
                }
                catch (Exception ex)
                {
                    Log_Error(ex.ToString());
                    msgHandler?.Invoke(arg1: MessageType.Error, arg2: Properties.Resources.Error_SigningProfile_DownloadedImage_StorageError, arg3: ex);
                }
                if (dir == null)
                {
                    return;
                }
                //
                //
                // Online image processing
                //
                //
                FormWithWait frm;
                try {
                    try
                    {
                        Logger.Log("Start copy from " + this.OriginalSignatureImagePath + ". Calling GetUrlStreamAsync()", Logger.Verbosity.DEFAULT);
                        // Show a wait cursor
                        if ((frm = parentForm as FormWithWait) != null) {
                            frm.BeginWaiting(Properties.Resources.Message_Wait_SigningProfile_DownloadingImage, false, null);
                        }

                        // File name of the destination image
                        string destFile = Path.Combine(dir.FullName, CreateImageNameFromUrl(this.OriginalSignatureImagePath));

                        Logger.Log(@"destFile=" + destFile + ". Downloading/Copying image file from url...", Logger.Verbosity.DEFAULT);

                        Stream urlStream = await Util.GetUrlStreamAsync(url: this.OriginalSignatureImagePath);

                        using (urlStream)
                        {
                            // Copy the image from URL to local storage
                            using (FileStream destStream = new FileStream(destFile, FileMode.Create, FileAccess.Write))
                            {
                                await urlStream.CopyToAsync(destStream);
                            } // using destStream : Close the destination file stream, its time to flush as soon as possible.
                        } // using urlStream : Close the connection, it is no longer needed

                        FileInfo fi = new FileInfo(destFile);
                        if (fi.Exists)
                        {
                            // A missing or empty download leaves SignatureImageFilePath unchanged.
                            if (fi.Length > 0)
                            {
                                Logger.Log("Image file downloaded successfully. Size=" + fi.Length + " bytes. Setting signing profile to use the URL image", Logger.Verbosity.DEFAULT);

                                if (this.SignatureImageFileExists()) // check if current SignatureImageFile is not something else... no matter a local image file or a previously cached one, we want to remove it before moving on.
                                {
                                    // The previous file is deleted only when it differs from the
                                    // new destination and lies under this profile's own data
                                    // folder. A user's local image outside that folder is never
                                    // deleted here.
                                    if (!this.SignatureImageFilePath.EqualsIgnoreCase(destFile))
                                    {
                                        // delete the previous cache image since it is no longer used when the user gave a URL or uses a recently downloaded cached image.
                                        if (this.SignatureImageFilePath.StartsWith(dir.FullName)) {
                                            Log_Warning("Deleting a previously used cached image under " + SignatureImageFilePath);
                                            bool rst = Util.Delete(SignatureImageFilePath, quiet: false, bypassReadonly: true);
                                        }
                                    }

                                }

                                this.SignatureImageFilePath = destFile;
                            }
                        }
                    }
                    catch (Exception ex2)
                    {
                        Log_Error(ex2.ToString());
                        // This is more of a warning than an error, we can inform the user without terminating the operation (remember, parent operation is downloading of a signature image for a signing profile
                        msgHandler?.Invoke(arg1: MessageType.Error, arg2: Properties.Resources.Error_SigningProfile_DownloadingImageFailure, arg3: ex2);
                    }
                }
                finally {
                    // The wait indicator is ended even when the download fails.
                    if ((frm = parentForm as FormWithWait) != null)
                    {
                        frm.EndWaiting();
                    }
                }
            }
            finally {
                Logger.Unindent(1);
                Logger.Log("End of image download for signing profile " + GetIdAndAlias() + ". Done", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Identifier of this profile in the logs
        /// </summary>
        /// <returns>Id=..., Alias=...</returns>
        public string GetIdAndAlias() {
            return $"Id=" + Util.StringValueOrNullStr(ID) + @", Alias=" + Util.StringValueOrNullStr(Alias) + @"";
        }


        /// <summary>
        /// Centralize debug message displaying. This method will adjust message printing to display per the specific instance of the object. 
        /// </summary>
        /// <param name="msg">The debug message to display</param>
        void Log_Info(string msg)
        {
            Logger.Log(@"SigningProfile-" + Util.StringOrNullStr(ID) + @"-" + Util.StringValueOrNullStr(Alias) + @": " + msg, Logger.Verbosity.DEFAULT);
        }
        void Log_Warning(string msg)
        {
            Logger.Log(@"Warning: SigningProfile-" + Util.StringOrNullStr(ID) + @"-" + Util.StringValueOrNullStr(Alias) + @": " + msg, Logger.Verbosity.DEFAULT);
        }

        void Log_Error(string msg)
        {
            Logger.Log(@"Error: SigningProfile-" + Util.StringOrNullStr(ID) + @"-" + Util.StringValueOrNullStr(Alias) + @": " + msg, Logger.Verbosity.DEFAULT);
        }

    }
}
