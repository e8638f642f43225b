using System;
using System.Linq;
using System.Drawing;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    /// <summary>
    /// Properties for digital signatures as created by the library
    /// </summary>
    public class SignatureProperties
    {
        #region public members
        /// <summary>
        /// Signer location - if omitted the CN of the signer certificate's subjectDN will be used
        /// </summary>
        public string Locality;
        /// <summary>
        /// Reason for signing
        /// </summary>
        public string Reason;
        /// <summary>
        /// Contact information for signer
        /// </summary>
        public string Contact;
        /// <summary>
        /// Text provided if Text options is enavled
        /// </summary>
        public string Text;
        /// <summary>
        /// A location where to put the signature as a visual part in the document. Useful only as the "Rect" property of a SetVisibleSignature() call. If null no visible signature will be created. Also only one (0.) visible signature per document can be created.
        /// </summary>
        public Rectangle? VisSignRect;
        /// <summary>
        /// The (reference) page where the visual signature will be created.
        /// </summary>
        public int VisSignPage;
        /// <summary>
        /// Timestamp to be added for final signature?
        /// </summary>
        public bool AddTimestamp;
        /// <summary>
        /// Timestamp server URL
        /// </summary>
        public string TSAURL;
        /// <summary>
        /// Timestamp access user
        /// </summary>
        public string TSAUsername;
        /// <summary>
        /// Timestamp access password
        /// </summary>
        public string TSAPassword;
        /// <summary>
        /// True when TSAURL is set to a server other than the default TSA, i.e. it came from a
        /// signing profile, whose user and password then stay with it.
        /// </summary>
        public bool HasOwnTSA => !string.IsNullOrEmpty(TSAURL) && !string.Equals(TSAURL, Common.DefaultTSA?.Url, StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Path to .bmp/.jpg image to be placed inside the visible signature. Not used if empty. Not used if ImageOrigin==File
        /// </summary>
        public string ImagePath;
        /// <summary>
        /// Origin of image used in visible signature - file is the default (to satisfy backward-compatibility) and image-origin will more likely be 'scribble' for visible instances
        /// </summary>
        public VisualSignatureImageOrigin ImageOrigin;
        /// <summary>
        /// Background image for visible signature
        /// </summary>
        public string BGLogoPath;
        /// <summary>
        /// Create a visible signature?
        /// </summary>
        public bool UseImage;
        /// <summary>
        /// Set transparency flag in visible signature background image?
        /// </summary>
        public bool UseTransparency;
        /// <summary>
        /// A custom memory cert storage
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public SBCustomCertStorage.TElMemoryCertStorage CertStorage;
        public bool DisableMessages;
        /// <summary>
        /// Draw text in visual
        /// </summary>
        public bool UseText;
        /// <summary>
        /// Use header in visual
        /// </summary>
        public bool UseHeaderText;
        public string HeaderText;
        public bool SigningEmptyField;
        public string EmptySignatureFieldName;
        public bool TimeStampAdded;
        public SignLog.SignatureType SigType;
        /// <summary>
        /// Information about certificate loaded from BluetoothController
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Bluetooth.Model.BTCertificateInfo BluetoothCertInfo;
        /// <summary>
        /// Option to select remeber bluetooth pass for true batch signing
        /// </summary>
        public bool BluetoothRememberBatchSigningCertPass;
        /// <summary>
        /// Hash algoritm to use 
        /// </summary>
        public string HashAlgorithm;
        /// <summary>
        /// THis memebr is for internal use
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Windows.Forms.Control UIContext;
        /// <summary>
        /// Only set inside PDF lib wrapper
        /// </summary>
        public DateTime SignatureTime;

        /// <summary>
        /// JobID
        /// </summary>
        public string JobID;

        /// <summary>
        /// Dispose PDF document after finishing signing
        /// </summary>
        public bool DisposeDocument;

        /// <summary>
        /// Digest used by signature
        /// </summary>
        public int DigestAlgoritm;

        /// <summary>
        /// This may be provided to override the default assumption that the document's active page is rotated upright.
        /// </summary>
        public pdftron.PDF.Page.Rotate DisplayRotation;

        /// <summary>
        /// Use this to reserve additional empty space for digest (in-bytes)
        /// </summary>
        public uint ReservedSpace;

        /// <summary>
        /// Legal regime the signature (or the empty signature field prepared for it) must meet.
        /// None leaves the regime to the signing engine's defaults.
        /// </summary>
        public RegimeType Regime;

        public enum RegimeType
        {
            None,
            eIDAS,
            eIDAS_11,
            DigiGov
        }

        #endregion // public members

        /// <summary>
        /// Json.NET deserialization also runs this constructor, so the JsonIgnore members
        /// (CertStorage, BluetoothCertInfo, UIContext) come back as Reset leaves them, null.
        /// </summary>
        public SignatureProperties()
        {
            this.Reset();
        }

        /// <summary>
        /// Reset this instance to the factory default values
        /// </summary>
        public void Reset()
        {
            this.Locality = this.Reason = this.Contact = null;
            // Text and HeaderText reset to empty strings, while Locality, Reason and Contact reset
            // to null.
            this.Text = this.HeaderText = "";
            this.VisSignPage = 0;
            // Although UseImage defaults to true, nothing visible is placed while this stays null.
            this.VisSignRect = null; //no visible signature
            this.AddTimestamp = false;
            this.UseImage = true;
            this.UseTransparency = true;
            // These become empty strings, not null, when Common.DefaultTSA is null. They are
            // copied at reset time, so a later change to DefaultTSA applies only after the next
            // Reset.
            this.TSAURL = Common.DefaultTSA == null ? "" : Common.DefaultTSA.Url;
            this.TSAUsername = Common.DefaultTSA == null ? "" : Common.DefaultTSA.User;
            this.TSAPassword = Common.DefaultTSA == null ? "" : Common.DefaultTSA.Password;
            this.ImagePath = "";
            this.SigType = SignLog.SignatureType.Default;
            this.BluetoothCertInfo = null;
            // Clear acts on the storage object itself, so any other holder of the same instance
            // sees it emptied.
            if (this.CertStorage != null)
                this.CertStorage.Clear();
            this.CertStorage = null;
            this.DisableMessages = false;
            this.TimeStampAdded = false;
            this.BluetoothRememberBatchSigningCertPass = false;
            HashAlgorithm = "";
            this.UseText = true;
            this.UseHeaderText = true;
            this.UIContext = null;
            // DateTime.MinValue marks a time not yet set.
            this.SignatureTime = DateTime.MinValue;
            this.JobID = "";
            // By default the document is disposed after signing. A caller that still needs it must
            // clear this flag.
            this.DisposeDocument = true;
            this.DigestAlgoritm = 28932;
            this.DisplayRotation = pdftron.PDF.Page.Rotate.e_0;
            // Read from RegistrySettings on every Reset, so a changed setting reaches the next
            // reset instance.
            this.ReservedSpace = (uint)RegistrySettings.SignatureReservedSpace;
            this.Regime = RegimeType.None;
        }
    }
}
