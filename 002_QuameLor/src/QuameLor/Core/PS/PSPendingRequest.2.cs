using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows.Forms;

namespace QuameLor.Core.PS
{
    /// <summary>
    /// Contains data about a pending SolraLix request
    /// </summary>
    public class PSPendingRequest
    {
        // Inner types
        /// <summary>
        /// Type of pending request - create new or renewal
        /// </summary>
        public enum PendingRequestType
        {
            /// <summary>
            /// Enum values are stored as numbers when serialized to JSON, so renumbering or
            /// reordering members changes how saved requests load. There is no 0 member, which is
            /// why PendingType starts with an explicit New.
            /// </summary>
            New = 1,
            Renewal,
        }

        /// <summary>
        /// Status of pending request
        /// </summary>
        public enum PendingRequestStatus
        {
            /// <summary>
            /// Unknown = 0 is what a new instance has before Status is first assigned.
            /// GetLocalizedStatusString maps it to the generic unknown text.
            /// </summary>
            Unknown = 0,
            Pending,
            CertIssued,
            Completed,
        }

        /// <summary>
        /// Type of certificate stored in the credentials
        /// </summary>
        public enum CertificateType
        {
            /// <summary>
            /// Unknown is the default for a fresh CertificateInfo. ShortTypeToFull shows it as the
            /// generic unknown text.
            /// </summary>
            Unknown = 0,
            QCAP,
            QCAS,
            VCAP
        }

        /// <summary>
        /// Type of storage for the credentials
        /// </summary>
        public enum TargetStorage
        {
            /// <summary>
            /// Local credentials for development environment
            /// </summary>
            Local = 1,

            /// <summary>
            /// Bluetooth tokens (eTokens)
            /// </summary>
            [Obsolete] Bluetooth = 2,

            /// <summary>
            /// USB non-QSCD eg. A.E.T. SafeSign, etc.
            /// </summary>
            NonQSCD = 3,

            /// <summary>
            /// USB QSCD eg. Aladdin Store, etc.
            /// </summary>
            QSCD = 4,

            /// <summary>
            /// HSM access point
            /// </summary>
            HSM = 5,
        }

        /// <summary>
        /// Holds certified data for carrier of a credentials. Preently only carrier's serial hex is supported.
        /// </summary>
        public class CertificateInfo
        {
            /// <summary>
            /// Creates new instance with set certified data.
            /// Use <c>SetFromCertificate()</c> to use it for default.
            /// </summary>
            /// <param name="cert">The X509 certificate of the carrier</param>
            public CertificateInfo(SBX509.TElX509Certificate cert)
            {
                // Passing null is allowed and gives an instance with SerialHEX and CommonName set
                // to null. The parameterless constructor of the outer class relies on this.
                SetFromCertificate(cert);
            }

            /// <summary>
            /// Serial number of the certificate storage in upper case hex format required as Oid in the request options
            /// </summary>
            public string SerialHEX { get; set; }

            /// <summary>
            /// CommonName of the certificate storage
            /// </summary>
            public string CommonName { get; set; }

            /// <summary>
            /// Whether the cert common name uses Extended ANSI charset and needs to be encoded/decoded as such
            /// </summary>
            [JsonIgnore] public bool CommonNameUsesB32Encoding { get; set; }

            /// <summary>
            /// How the certificate is to be used to generate new credential package
            /// </summary>
            public CertificateType CertType { get; set; }

            /// <summary>
            /// Sets <c>SerialHEX</c> and <c>CommonName</c> from the certificate from the carrier
            /// </summary>
            /// <param name="cert"></param>
            public void SetFromCertificate(SBX509.TElX509Certificate cert)
            {
                // A null certificate clears only SerialHEX and CommonName. CertType and
                // CommonNameUsesB32Encoding keep their current values.
                if (cert == null)
                {
                    SerialHEX = CommonName = null;
                    return;
                }
                // BitConverter writes upper-case byte pairs joined by dashes, for example {0x62,
                // 0xD6, 0x49} gives "62-D6-49". Dropping the dashes leaves "62D649", with bytes in
                // the order SerialNumber holds them.
                SerialHEX = BitConverter.ToString(cert.SerialNumber).Replace("-", ""); // Serial number like 62D649C900133F8B4F9A4748056AF1CA
                CommonName = cert.SubjectName.CommonName;
            }
        }

        // Private props
        private string mID;
        /// <summary>
        /// Plain backing fields for the properties below. JSON goes through the public properties,
        /// not these fields.
        /// </summary>
        private string mType;
        private string mStorageName;
        private string mStorageSerial;
        private DateTime mCreated;
        private string mUsername;
        private string mRequestFileName;
        private string mLegacyRequestFileName;
        private CertificateInfo mCurrentCert;
        private CertificateInfo mCurrentRenewalCert;
        private string mEncryptedPKCS10;
        private string mEncryptedPrivateKey;
        /// <summary>
        /// Selects the key passed to Util.GetKeyForVersion when EncryptedPKCS10 and
        /// EncryptedPrivateKey are decrypted. It must stay the value that was in effect when that
        /// data was encrypted.
        /// </summary>
        private int mEncryptionVersion;
        /// <summary>
        /// Assigned only through the Status setter. That setter logs every assignment, including
        /// repeated values and assignments made while loading from JSON.
        /// </summary>
        private PendingRequestStatus mStatus;

        /// <summary>
        /// Pending data for the HSM target
        /// </summary>
        public QuameLor.PS.Targets.HSMTarget.HSMPendingData HSMPendingData;

        // Public properties
        /// <summary>
        /// Type of the pending request - new or renewal
        /// </summary>
        public PendingRequestType PendingType { get; set; } = PendingRequestType.New;

        /// <summary>
        /// The target storage for the credentials
        /// </summary>
        [JsonProperty("Storage")]
        public TargetStorage StorageType { get; set; } = TargetStorage.Local;

        // Internal properties (not serialized in JSON)

        /// <summary>
        /// Whether or not can this pending request be processed right now.
        /// </summary>
        [JsonIgnore] public bool IsAvailableForProcessing = true;

        // Construction logic
        /// <summary>
        /// Default constructor for json deserialization
        /// </summary>
        public PSPendingRequest()
        {
            // CertInfo is non-null after construction, although deserialization or a caller can
            // still set it to null. ToListViewItem and ShortTypeToFull check for that.
            CertInfo = new CertificateInfo(null);
            // Random.Next excludes its upper bound, so a new request gets a version from 2 to 159.
            // When Newtonsoft.Json deserializes, it runs this constructor first and then
            // overwrites the value with the stored one.
            EncryptionVersion = new Random().Next(2, 160);
            // Each new instance gets a fresh GUID file name. For a deserialized request, any
            // stored RequestFileName replaces it.
            RequestFileName = Guid.NewGuid().ToString();
        }

        // Properties:
        /// <summary>
        /// GUID of the PS pending request
        /// </summary>
        public string ID { get => mID; set => mID = value; }

        [Obsolete]
        public string Type { get => mType; set => mType = value; }

        /// <summary>
        /// Time at which the request was created
        /// </summary>
        public DateTime Created { get => mCreated; set => mCreated = value; }

        /// <summary>
        /// Displayable name of the carrier storage
        /// </summary>
        public string StorageName { get => mStorageName; set => mStorageName = value; }

        /// <summary>
        /// Serial number formatted HEX without ':'
        /// </summary>
        [JsonProperty]
        public string StorageSerial { get => mStorageSerial; private set => mStorageSerial = value; }

        /// <summary>
        /// Additional data stored for the storage type
        /// </summary>
        public object AdditionalData { get; set; }

        /// <summary>
        /// The filename where the CSR should be stored as binary data
        /// </summary>
        public string RequestFileName { get => mRequestFileName; set => mRequestFileName = value; }

        /// <summary>
        /// The legacy filename where the CSR was stored as plaintext
        /// </summary>
        public string LegacyRequestFileName { get => mLegacyRequestFileName; set => mLegacyRequestFileName = value; }

        /// <summary>
        /// Certificate of the carrier storage
        /// </summary>
        public CertificateInfo CertInfo { get => mCurrentCert; set => mCurrentCert = value; }

        /// <summary>
        /// Certificate of the carrier storage for renewal - may be null if not renewal
        /// </summary>
        public CertificateInfo RenewalCertInfo { get => mCurrentRenewalCert; set => mCurrentRenewalCert = value; }

        /// <summary>
        /// <see cref="Util.EncryptAES(byte[], string)"/>(PKCS#10)
        /// </summary>
        public string EncryptedPKCS10 { get => mEncryptedPKCS10; set => mEncryptedPKCS10 = value; }

        /// <summary>
        /// <see cref="Util.EncryptAES(byte[], string)"/>(Private key in DER encoding)
        /// </summary>
        public string EncryptedPrivateKey { get => mEncryptedPrivateKey; set => mEncryptedPrivateKey = value; }

        /// <summary>
        /// <see cref="Constants.EncryptionKeyV1"/>
        /// </summary>
        public int EncryptionVersion { get => mEncryptionVersion; set => mEncryptionVersion = value; }
        /// <summary>
        /// Status of the request
        /// </summary>
        public PendingRequestStatus Status { get => mStatus; set { Logger.Log("PS Pending request status changed to " + value, Logger.Verbosity.DEFAULT); mStatus = value; } }
        public string Username { get => mUsername; set => mUsername = value; }

        // Methods:
        /// <summary>
        /// Returns this <c>PSPendingRequest</c> as ListViewItem
        /// </summary>
        /// <returns></returns>
        public ListViewItem ToListViewItem()
        {
            ListViewItem lvi;
            // Only New shows ID and certificate type. Renewal, or any other value, shows the
            // carrier serial and common name in the same two columns. Both rows keep five columns
            // in the same positions.
            if (PendingType == PendingRequestType.New)
            {
                // A blank ID shows the generic unknown text, and a null or empty StorageName shows
                // "<NULL>".
                lvi = new ListViewItem(new string[] {
                        Properties.Resources.SolraLix_RequestType_New,
                        string.IsNullOrWhiteSpace(ID) ? Properties.Resources.Unknown_Neutrum : ID,
                        ShortTypeToFull(),
                        Created.ToString(Properties.Resources.Format_DateTime),
                        string.IsNullOrEmpty(this.StorageName)? "<NULL>" : Util.StringOrEmpty(this.StorageName) });
            }
            else
            {
                // CertInfo may be null here. The serial and common name columns then get null
                // entries.
                lvi = new ListViewItem(new string[] {
                        Properties.Resources.SolraLix_RequestType_Renewal,
                        CertInfo?.SerialHEX,
                        CertInfo?.CommonName,
                        Created.ToString(Properties.Resources.Format_DateTime),
                        string.IsNullOrEmpty(this.StorageName)? "<NULL>" : Util.StringOrEmpty(this.StorageName) });
            }

            // Local and HSM requests keep the default row colour.
            if (StorageType == TargetStorage.Bluetooth)
            {
                lvi.ForeColor = Constants.Colors.LVI_BLUETOOTH;
            }
            else if (StorageType == TargetStorage.NonQSCD)
            {
                lvi.ForeColor = Constants.Colors.LVI_NONQSCD;
            }
            else if (StorageType == TargetStorage.QSCD)
            {
                lvi.ForeColor = Constants.Colors.LVI_QSCD;
            }

            // The list row carries the request itself, so a selected row maps straight back to
            // this object.
            lvi.Tag = this;
            return lvi;
        }

        /// <summary>
        /// Returns the <c>SolraLix_Type_X</c> resource based on qcaType property
        /// </summary>
        /// <returns></returns>
        public string ShortTypeToFull()
        {
            // A null CertInfo, or a CertType outside the three known values, falls through to the
            // generic unknown text.
            if (CertInfo != null)
            {
                if (CertInfo.CertType == CertificateType.QCAP) { return Properties.Resources.SolraLix_Type_QCAP; }
                else if (CertInfo.CertType == CertificateType.QCAS) { return Properties.Resources.SolraLix_Type_QCAS; }
                else if (CertInfo.CertType == CertificateType.VCAP) { return Properties.Resources.SolraLix_Type_VCAP; }
            }
            return Properties.Resources.Unknown_Neutrum;
        }

        /// <summary>
        /// Sets the target storage for this pending request
        /// </summary>
        /// <param name="storageType"></param>
        /// <param name="storageSerial"></param>
        /// <param name="displayName"></param>
        /// <param name="additionalData">In case the storage type contains extra data, put then here</param>
        public void SetStorage(TargetStorage storageType, string storageSerial, string displayName, object additionalData = null)
        {
            // All four storage values are replaced together. Omitting additionalData clears any
            // previous AdditionalData instead of keeping it.
            this.StorageType = storageType;
            // StorageSerial has a private setter, so this method is the only public way to change
            // it.
            this.StorageSerial = storageSerial;
            this.StorageName = displayName;
            SetAdditionalData(additionalData);
        }

        /// <summary>
        /// Sets additional data for the storage type
        /// </summary>
        /// <param name="additionalData"></param>
        public void SetAdditionalData(object additionalData = null)
        {
            AdditionalData = additionalData;
        }

        /// <summary>
        /// Whether this pending request is for Local storage
        /// </summary>
        [JsonIgnore] public bool IsLocal { get => StorageType == TargetStorage.Local; }

        /// <summary>
        /// Whether this pending request is for Bluetooth storage
        /// </summary>
        [JsonIgnore] public bool IsFromBluetoothDevice { get => StorageType == TargetStorage.Bluetooth; }

        /// <summary>
        /// Whether this pending request is for storage bound to USB carrier (QSCD, not QSCD or both)
        /// </summary>
        [JsonIgnore] public bool IsFromHWToken { get => (StorageType == TargetStorage.NonQSCD || StorageType == TargetStorage.QSCD); }

        /// <summary>
        /// Whether this pending request is for QSCD storage
        /// </summary>
        [JsonIgnore] public bool IsFromQSCD { get => StorageType == TargetStorage.QSCD; }

        /// <summary>
        /// Whether this pending request is for NonQSCD storage
        /// </summary>
        [JsonIgnore] public bool IsFromNonQSCD { get => StorageType == TargetStorage.NonQSCD; }

        /// <summary>
        /// Whether this pending request is for HSM access point
        /// </summary>
        [JsonIgnore] public bool IsForHSM { get => StorageType == TargetStorage.HSM; }

        /// <summary>
        /// Returns the display name of the card
        /// </summary>
        /// <returns></returns>
        public string GetStorageDisplayName()
        {
            return StorageName;
        }


        /// <summary>
        /// Returns additional data for the card - depending on type
        /// </summary>
        /// <returns></returns>
        public object GetAdditionalData()
        {
            return AdditionalData;
        }

        /// <summary>
        /// Returns the type of storage for the request
        /// </summary>
        /// <returns></returns>
        public TargetStorage GetStorageType()
        {
            return StorageType;
        }

        /// <summary>
        /// Returns the decrypted PKCS#10 using global key for the currently used encryption version
        /// </summary>
        public byte[] GetDecryptedPKCS10()
        {
            // CheckInitialized runs before the key lookup. The RetCodes result of DecryptAES is
            // discarded, so the caller gets only the returned bytes and not the reason for a
            // failure. The false argument is passed to DecryptAES unchanged.
            Util.CheckInitialized();
            return Util.DecryptAES(this.EncryptedPKCS10, Util.GetKeyForVersion(this.EncryptionVersion), false, out RetCodes _);
        }

        /// <summary>
        /// Returns the decrypted private key using global key for the currently used encryption version
        /// </summary>
        /// <returns></returns>
        public byte[] GetDecryptedPrivateKey()
        {
            // Same decryption path and key version as GetDecryptedPKCS10, applied to the stored
            // private key.
            Util.CheckInitialized();
            return Util.DecryptAES(this.EncryptedPrivateKey, Util.GetKeyForVersion(this.EncryptionVersion), false, out RetCodes _);
        }

        /// <summary>
        /// Unknown, or any value outside the three known states, returns Unknown_Masculinum. This
        /// differs from the Unknown_Neutrum text used by the list row and the certificate type.
        /// </summary>
        public string GetLocalizedStatusString()
        {
            if (Status == PendingRequestStatus.Pending) return Properties.Resources.PSPendingRequest_Status_Pending;
            if (Status == PendingRequestStatus.CertIssued) return Properties.Resources.PSPendingRequest_Status_CertIssued;
            if (Status == PendingRequestStatus.Completed) return Properties.Resources.PSPendingRequest_Status_Completed;
            return Properties.Resources.Unknown_Masculinum;
        }
    };
}
