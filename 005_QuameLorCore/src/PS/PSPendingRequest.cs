using QuameLor.PS.Targets;
using QuameLor.Core.Properties;
using Newtonsoft.Json;
using SBX509;
using System;
using System.Windows.Forms;

namespace QuameLor.Core.PS
{
    /// <summary>
    /// A class to serialize/deserialize pending PS ident/trunc/renew requests.
    /// </summary>
    public class PSPendingRequest
    {
        #region Constructors

        /// <summary>
        /// New requests start with empty certificate info, a random legacy encryption version in
        /// the range 2 to 159 (Next excludes the upper bound 160), and a fresh GUID as the file
        /// name, so two requests never share a file by default.
        /// </summary>
        public PSPendingRequest()
        {
            this.CertInfo = new CertificateInfo(null); //default
            // The same version must be kept with the request, because GetKeyForVersion picks the
            // decryption key from it; changing it after encryption makes the stored data
            // undecryptable.
            this.EncryptionVersion = new Random().Next(2, 160); //default is legacy
            this.RequestFileName = Guid.NewGuid().ToString(); //default is new random id
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// AuthClientData.ClientTransID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// request type (ident, trunc, renewal)
        /// </summary>
        [Obsolete]
        public string Type { get; set; }

        /// <summary>
        /// creation date
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// data of a pending request targeting HSM
        /// </summary>
        public HSMTarget.HSMPendingData HSMPendingData;

        /// <summary>
        /// new request or renewal?
        /// </summary>
        public PendingRequestType PendingType { get; set; } = PendingRequestType.New;

        /// <summary>
        /// which storage it points to - eg. bluetooth device, smart card, usb token...
        /// </summary>
        [JsonProperty("Storage")]
        public TargetStorage StorageType { get; set; } = TargetStorage.Local;

        /// <summary>
        /// human readable storage type
        /// </summary>
        public string StorageName { get; set; } = null;

        /// <summary>
        /// unique storage serial
        /// </summary>
        [JsonProperty]
        public string StorageSerial { get; private set; } = null;

        /// <summary>
        /// additional data for storage type as JSON object
        /// </summary>
        public object AdditionalData { get; set; } = null;

        /// <summary>
        /// new file to which the pending request is saved
        /// GUID + .dat
        /// </summary>
        public string RequestFileName { get; set; }

        /// <summary>
        /// old file to which the pending request is saved
        /// </summary>
        public string LegacyRequestFileName { get; set; }

        /// <summary>
        /// info about certificate (only for tokens and BT, not defined for local mode)
        /// </summary>
        public CertificateInfo CertInfo { get; set; }

        /// <summary>
        /// info about certificate for renewal (only for tokens and BT, not defined for local mode)
        /// </summary>
        public CertificateInfo RenewalCertInfo { get; set; }

        /// <summary>
        /// encrypted PKCS#10
        /// </summary>
        public string EncryptedPKCS10 { get; set; }

        /// <summary>
        /// encrypted private key
        /// </summary>
        public string EncryptedPrivateKey { get; set; }

        /// <summary>
        /// specific encryption version for decryption (AES key used for encryption)
        /// LEGACY - supported versions are in range <2 ... 160> 
        /// NEW - supported value is change to "3"
        /// </summary>
        public int EncryptionVersion { get; set; }

        /// <summary>
        /// current status in AIS
        /// </summary>
        public PendingRequestStatus Status
        {
            get => this.status;
            // Every status change is logged, including setting the same value again and the
            // assignment made during JSON deserialization.
            set
            {
                Logger.Log("Status for pending request: " + value, Logger.Verbosity.DEFAULT);
                this.status = value;
            }

        }

        /// <summary>
        /// username for kebaberos in the time of request creation for verbose info
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// this can be set Transient for pending requests that were already processed
        /// or other way that prevent actions for pending request
        /// all actions for unavailable pending request are ignored to prevent exceptions
        /// </summary>
        [JsonIgnore]
        public bool IsAvailableForProcessing = true;

        #endregion Public properties

        #region Public types

        /// <summary>
        /// type of certificate - QCAP, QCAS, VCAP
        /// </summary>
        public enum CertificateType
        {
            Unknown,
            QCAP,
            QCAS,
            VCAP
        }

        /// <summary>
        /// pending request status
        /// </summary>
        public enum PendingRequestStatus
        {
            Unknown,
            Pending,
            CertIssued,
            Completed
        }

        /// <summary>
        /// possible types of pending requests
        /// </summary>
        public enum PendingRequestType
        {
            New = 1,
            Renewal
        }

        /// <summary>
        /// types of storages for the request
        /// </summary>
        public enum TargetStorage
        {
            /// <summary>
            /// PKCS#10 is inside the file the file
            /// </summary>
            Local = 1,

            /// <summary>
            /// P10 is on bluetooth device and the file is "virtual"
            /// </summary>
            [Obsolete]
            Bluetooth,

            /// <summary>
            /// storage is hardware token - non QSCD mode
            /// </summary>
            NonQSCD,

            /// <summary>
            /// storage is hardware token - QSCD mode
            /// </summary>
            QSCD,

            // HSM implementation, also it has dedicated class targeting
            HSM
        }

        /// <summary>
        /// storage info
        /// </summary>
        public class CertificateInfo
        {
            public CertificateInfo(TElX509Certificate cert)
            {
                this.SetFromCertificate(cert);
            }

            /// <summary>
            /// certificate serial number (hex, uppercase, no dash)
            /// </summary>
            public string SerialHEX { get; set; }

            /// <summary>
            /// certificate subject - cn
            /// </summary>
            public string CommonName { get; set; }

            /// <summary>
            /// CN of the certificate is encoded using b32 encoding
            /// </summary>
            [JsonIgnore]
            public bool CommonNameUsesB32Encoding { get; set; }

            /// <summary>
            /// certificate type
            /// </summary>
            public CertificateType CertType { get; set; }

            public void SetFromCertificate(TElX509Certificate cert)
            {
                if (cert == null)
                {
                    // A null certificate clears both serial and common name, so renewal rows show
                    // empty cells instead of stale values.
                    this.SerialHEX = this.CommonName = null;
                }
                else
                {
                    // BitConverter yields "0A-1B-2C"; removing dashes gives "0A1B2C", the
                    // uppercase hex form documented on SerialHEX.
                    this.SerialHEX = BitConverter.ToString(cert.SerialNumber).Replace("-", "");
                    this.CommonName = cert.SubjectName.CommonName;
                }
            }
        }

        #endregion Public types

        #region Public methods

        /// <summary>
        /// convert the object to list view item
        /// </summary>
        /// <returns></returns>
        public ListViewItem ToListViewItem()
        {
            ListViewItem lvi;

            // New requests show transaction ID and certificate type; any other type is treated as
            // renewal and shows the serial and common name of the certificate being renewed.
            if (this.PendingType == PendingRequestType.New)
            {
                lvi = new ListViewItem(new string[] {
                    Resources.SolraLix_RequestType_New, //RENEW/NEW
                    (!string.IsNullOrWhiteSpace(this.ID) ? this.ID : Resources.Unknown_Neutrum), //TransactionID
                    this.ShortTypeToFull(), //Certificate Type
                    Created.ToString(Resources.Format_DateTime), //Date
                    string.IsNullOrEmpty(this.StorageName) ? "-" : Util.StringOrEmpty(this.StorageName) //Device name
                });
            }
            else
            {
                lvi = new ListViewItem(new string[] {
                    Resources.SolraLix_RequestType_Renewal,
                    CertInfo?.SerialHEX,
                    CertInfo?.CommonName,
                    Created.ToString(Resources.Format_DateTime),
                    string.IsNullOrEmpty(this.StorageName) ? "-" : Util.StringOrEmpty(this.StorageName)
                });
            }

            //based on request storage
            if (StorageType == TargetStorage.Bluetooth)
            {
                // Only hardware and Bluetooth storages get a colour; Local and HSM keep the list
                // view's default foreground.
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

            // The row carries the request itself so selection handlers can get back to it without
            // a lookup.
            lvi.Tag = this;

            return lvi;
        }

        /// <summary>
        /// Maps the string form of a certificate type; null or any unrecognised text yields the
        /// neutral "unknown" resource.
        /// </summary>
        private string _ShortTypeToFull(string shortType)
        {
            if (shortType == null)
            {
                return Resources.Unknown_Neutrum;
            }
            if (shortType.Equals("QCAP"))
            {
                return Resources.SolraLix_Type_QCAP;
            }
            if (shortType.Equals("QCAS"))
            {
                return Resources.SolraLix_Type_QCAS;
            }
            if (shortType.Equals("VCAP"))
            {
                return Resources.SolraLix_Type_VCAP;
            }
            return Resources.Unknown_Neutrum;
        }

        /// <summary>
        /// Uses the enum on CertInfo; null CertInfo or CertificateType.Unknown both fall through to
        /// the neutral "unknown" text.
        /// </summary>
        public string ShortTypeToFull()
        {
            if (this.CertInfo != null)
            {
                if (this.CertInfo.CertType == CertificateType.QCAP)
                {
                    return Resources.SolraLix_Type_QCAP;
                }
                if (this.CertInfo.CertType == CertificateType.QCAS)
                {
                    return Resources.SolraLix_Type_QCAS;
                }
                if (this.CertInfo.CertType == CertificateType.VCAP)
                {
                    return Resources.SolraLix_Type_VCAP;
                }
            }
            return Resources.Unknown_Neutrum;
        }

        /// <summary>
        /// set the storage data
        /// </summary>
        /// <param name="storageType"></param>
        /// <param name="storageSerial">unique identificator of the storage</param>
        /// <param name="displayName"></param>
        /// <param name="additionalData">different blob for different types according to this.storageType</param>
        public void SetStorage(TargetStorage storageType, string storageSerial, string displayName, object additionalData = null)
        {
            // StorageSerial has a private setter, so this method is the only way to set it from
            // outside; all storage fields are overwritten together, including AdditionalData reset
            // to null when omitted.
            this.StorageType = storageType;
            this.StorageSerial = storageSerial;
            this.StorageName = displayName;
            this.SetAdditionalData(additionalData);
        }

        public void SetAdditionalData(object additionalData = null)
        {
            this.AdditionalData = additionalData;
        }

        [JsonIgnore]
        public bool IsLocal
        {
            get =>  this.StorageType == TargetStorage.Local;
        }

        [JsonIgnore]
        public bool IsFromBluetoothDevice
        {
            get => this.StorageType == TargetStorage.Bluetooth;
        }

        [JsonIgnore]
        public bool IsFromHWToken // both NonQSCD & QSCD
        {
            get =>  this.StorageType == TargetStorage.NonQSCD || this.StorageType == TargetStorage.QSCD;
        }

        [JsonIgnore]
        public bool IsFromQSCD
        {
            get => this.StorageType == TargetStorage.QSCD;
        }
       
        [JsonIgnore]
        public bool IsFromNonQSCD
        {
            get => this.StorageType == TargetStorage.NonQSCD;
        }

        [JsonIgnore]
        public bool IsForHSM 
        {
            get => this.StorageType == TargetStorage.HSM;
        }

        public string GetStorageDisplayName()
        {
            return this.StorageName;
        }
        public object GetAdditionalData()
        {
            return this.AdditionalData;
        }
        public TargetStorage GetStorageType()
        {
            return this.StorageType;
        }

        public byte[] GetDecryptedPKCS10()
        {
            // The AES keys are only available after Util is initialised, so this check precedes
            // the key lookup.
            Util.CheckInitialized();

            RetCodes retCode;
            // The return code from decryption is not passed on; callers see only the returned
            // bytes.
            return Util.DecryptAES(this.EncryptedPKCS10, Util.GetKeyForVersion(this.EncryptionVersion), false, out retCode);
        }

        public byte[] GetDecryptedPrivateKey()
        {
            Util.CheckInitialized();

            RetCodes retCode;
            return Util.DecryptAES(this.EncryptedPrivateKey, Util.GetKeyForVersion(this.EncryptionVersion), false, out retCode);
        }

        public string GetLocalizedStatusString() 
        {
            switch (this.Status)
            {
                case PendingRequestStatus.Pending: return Resources.PSPendingRequest_Status_Pending;
                case PendingRequestStatus.CertIssued: return Resources.PSPendingRequest_Status_CertIssued;
                case PendingRequestStatus.Completed: return Resources.PSPendingRequest_Status_Completed;
                // Unknown and any unlisted status use the masculine "unknown" text, while list
                // rows use the neuter form.
                default: return Resources.Unknown_Masculinum;
            }
        }

        #endregion Public methods

        #region Private field

        private PendingRequestStatus status;

        #endregion Private field
    }
}
