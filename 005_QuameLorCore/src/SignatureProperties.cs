using System;
using System.Windows.Forms;
using QuameLor.Core.SignLog;

namespace QuameLor.Core
{
    /// <summary>
    /// Structure that contains all application-specified signature parameters
    /// (such as location, reason, etc.), which are accessed by both
    /// ISignatureProperties via WPF binding, and ISigner.Sign.
    /// </summary>
    public class SignatureProperties
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SignatureProperties()
        {
            // Every new instance starts from the same defaults as an explicit Reset call.
            Reset();
        }

        /// <summary>
        /// Public fields that contain signature properties.
        /// </summary>
        public string Locality, Reason, Contact, Text;
        public object VisSignRect;
        public int VisSignPage;
        public bool AddTimestamp;
        public string TSAURL, TSAUsername, TSAPassword;
        public string ImagePath;
        public VisualSignatureImageOrigin ImageOrigin;
        public string BGLogoPath;
        public bool UseImage, UseTransparency;
        public bool DisableMessages;
        public bool UseText, UseHeaderText;
        public string HeaderText;
        public bool SigningEmptyField;
        public string EmptySignatureFieldName;
        public bool TimeStampAdded;

        /// <summary>
        /// G&D SignME specific - preferred logging of this signature
        /// </summary>
        public SignatureType SigType;

        /// <summary>
        /// SignME multisignature only, to keep certificate password in process
        /// memory if user requests this convenience feature
        /// </summary>
        public bool BluetoothRememberBatchSigningCertPass;

        /// <summary>
        /// Name of hash algorithm to be used during signing process
        /// e.g. given by smart card
        /// </summary>
        public string HashAlgorithm;

        /// <summary>
        /// Relates to the Windows Form on which this signature is created.
        /// If specified, the signing process will be limited exclusively to
        /// that form. Applies to the Windows Explorer context menu, and the
        /// Signer manual selectino dialog.
        /// </summary>
        public Control UIContext;

        /// <summary>
        /// Guaranteed to match the [timestamp] of the instant of signing.
        /// Note that the [Sign] port method can be called with a previously
        /// set instance of SignatureProperties that already includes a
        /// signature timestamp (e.g. after calling [SetTime]). This might be
        /// needed by the Windows Explorer context menu, when attaching a post-
        /// signature hook to the shell signing process.In such a case,
        /// signing time must match the instant the shell signisng started, not
        /// the instant of calling [Sign] (which might be later, e.g. after
        /// user interaction during passphrase entry).
        /// </summary>
        public DateTime SignatureTime;

        /// <summary>
        /// The ID used for tracking this multifile signing operation in logs.
        /// </summary>
        public string JobID;

        /// <summary>
        /// When set to false, the [Sign] method will NOT dispose the document
        /// object passed as first argument. This feature is needed either when
        /// it is impractical for the application to recreate this document
        /// (e.g. because the actual disk file of the document is deleted), or
        /// when the application simply intends to reuse the document instance
        /// for display after signing culminates. In both cases the caller
        /// assumes responsibility for ultimately calling [CryptoUtils.DisposeXXX].   
        /// To be precise, this property affects what IDocumentHandler.Sign does with 
        /// its first argument (when double box options are used, that effect applies to 
        /// all documents sent for signing). This property is expected to be set constantly 
        /// before calling IDocumentHandler.Sign(), so we do not bother adding logic to 
        /// restore it to the default (true) afterwards, because that would be outside 
        /// the context of any particular document, and does not constitute 
        /// possible better practice.
        /// </summary>
        public bool DisposeDocument;

        /// <summary>
        /// Selects the digest algorithm to be used by the Sign event. Different header types 
        /// allow only a few options for this setting, for most types it is set to
        /// SHA-256.
        /// </summary>
        public int DigestAlgoritm;

        /// <summary>
        /// Space to pre-allocate for the signature field content, in bytes.
        /// </summary>
        public uint ReservedSpace;

        /// <summary>
        /// Resets all signature properties to their default values.
        /// </summary>
        public void Reset()
        {
            Locality = Reason = Contact = null;
            Text = null;
            HeaderText = null;
            VisSignPage = 0;
            VisSignRect = null;
            AddTimestamp = false;
            UseImage = true;
            UseTransparency = true;
            // The timestamp server settings come from the default TSA when one exists; with no
            // default TSA all three stay null.
            TSAURL = Common.DefaultTSA?.Url;
            TSAUsername = Common.DefaultTSA?.User;
            TSAPassword = Common.DefaultTSA?.Password;
            ImagePath = null;
            SigType = SignatureType.Default;
            DisableMessages = false;
            TimeStampAdded = false;
            BluetoothRememberBatchSigningCertPass = false;
            // An empty name, not null, means no hash algorithm has been chosen yet.
            HashAlgorithm = "";
            UseText = true;
            UseHeaderText = true;
            UIContext = null;
            // DateTime.MinValue marks that no signing instant has been fixed yet, so callers that
            // preset a time can be told apart from fresh instances.
            SignatureTime = DateTime.MinValue;
            JobID = null;
            // The default hands ownership of the document to Sign; callers that reuse the document
            // must clear this after every Reset.
            DisposeDocument = true;
            // This numeric default is the digest identifier handed to the signing code and should
            // only be changed together with the header types that accept it.
            DigestAlgoritm = 28932;
            // The reserved space is read from the registry on every Reset, so a changed setting
            // applies to the next reset instance; the cast assumes the stored value is not
            // negative.
            ReservedSpace = (uint) RegistrySettings.GetSignatureReservedSpace();
        }
    }
}
