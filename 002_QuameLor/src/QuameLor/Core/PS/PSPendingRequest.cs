/*
 * Models one pending certificate request, serialized with Newtonsoft.Json attributes, and tracks
 * its type, status, target storage, certificate details and encrypted PKCS#10 request and private
 * key. The constructor gives each instance a fresh GUID file name and a random EncryptionVersion.
 * The decrypt methods use that version to choose the key, so the version has to be stored along
 * with the encrypted strings. ToListViewItem renders the request as a WinForms row whose Tag
 * points back to the request.
 */
using System;
using System.Security.Authentication;
using System.Windows.Forms;
using QuameLor.Core.HSM;
using QuameLor.Core.HSMService;
using QuameLor.Core.Logging;
using QuameLor.Core.PS.Targets;
using QuameLor.Core.Properties;
using Newtonsoft.Json;
using SBUtils;
using SBX509;

namespace QuameLor.Core.PS
{
    public class PSPendingRequest
    {
        /// <summary>
        /// There is no zero member, so the PendingType initializer supplies New rather than leaving
        /// the default value of 0.
        /// </summary>
        public enum PendingRequestType : int
        {
            New = 1, // Unknown is invalid
            Renewal = 2,
            PKCS11 = 3 // key found on a PKCS#11 token without its certificate
        }

        public enum PendingRequestStatus : int
        {
            Unknown = 0,
            Pending = 1, // Created, but no certificate generated yet
            CertIssued = 2, // Certificate found but yet unencrypted and stored to storage
            Completed = 3 // Certificate saved to storage and this request canceled
        }

        /// <summary>
        /// QCAS and VCAP take the implicit values 2 and 3, continuing from QCAP = 1.
        /// </summary>
        public enum CertificateType : int
        {
            Unknown = 0,
            /// <summary>
            /// Qualified Authentication Certificate
            /// </summary>
            QCAP = 1,
            /// <summary>
            /// Qualified Signing Certificate
            /// </summary>
            QCAS,
            /// <summary>
            /// Non-Qualified Authentication Certificate
            /// </summary>
            VCAP
        }

        /// <summary>
        /// In ToListViewItem, Local and HSM get no ForeColor. IsFromHWToken counts only NonQSCD and
        /// QSCD.
        /// </summary>
        public enum TargetStorage : int
        {
            Local = 1,
            [Obsolete]
            Bluetooth = 2, // bluetooth storage is obsolete and no longer used
            NonQSCD = 3,
            QSCD = 4,
            HSM = 5,
        }

        /// <summary>
        /// RequiredSKID has a private setter, so it is fixed once constructed.
        /// HasCertSideloadingData treats a null or empty array as having no data.
        /// </summary>
        public class CertificateSideLoadingData
        {
            /// <summary>
            /// issuer SKID required by certificate request - only if storage needs sideloading for this target
            /// </summary>
            public byte[] RequiredSKID { get; private set; }

            public CertificateSideLoadingData(byte[] skid)
            {
                RequiredSKID = skid;
            }
        }

        public class CertificateInfo
        {
            public string SerialHEX { get; set; }
            public string CommonName { get; set; }
            /// <summary>
            /// This is not serialized, so every deserialized instance reads false here.
            /// </summary>
            [JsonIgnore] public bool CommonNameUsesB32Encoding { get; set; } = false;
            public CertificateType CertType { get; set; }
            /// <summary>
            /// Indicates whether certificate was issued as a multi-year certificate or not, or at least indicates that multi-year issuance was requested
            /// Null if no info provided
            /// </summary>
            public bool? MultiYear { get; set; }

            public CertificateInfo(TElX509Certificate cert)
            {
                SetFromCertificate(cert);
            }

            public void SetFromCertificate(TElX509Certificate cert)
            {
                // A null certificate clears only the serial and common name. CertType and
                // MultiYear keep their values, which is how the default PSPendingRequest
                // constructor gets an empty info object.
                if (cert == null)
                {
                    SerialHEX = CommonName = null;
                    return;
                }

                // The bytes are hex-formatted in SerialNumber order, then the dashes are removed.
                // For example, bytes 0A 1B FF give "0A-1B-FF" and then "0A1BFF".
                SerialHEX = BitConverter.ToString(cert.SerialNumber).Replace("-", "");
                var subjName = cert.SubjectName;
                CommonName = subjName.CommonName;
            }
        }

        public PendingRequestType PendingType { get; set; } = PendingRequestType.New;
        public string ID { get; set; }
        [Obsolete] public string Type { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// The JSON name is "Storage", not the property name, so renaming the property still
        /// requires this attribute.
        /// </summary>
        [JsonProperty("Storage")] public TargetStorage StorageType { get; set; } = TargetStorage.Local;
        public string StorageName { get; set; }
        /// <summary>
        /// The private setter leaves only SetStorage and the deserializer, through JsonProperty,
        /// able to assign this.
        /// </summary>
        [JsonProperty]
        public string StorageSerial { get; private set; }
        public object AdditionalData { get; set; }
        public string RequestFileName { get; set; }
        public string LegacyRequestFileName { get; set; }
        public CertificateInfo CertInfo { get; set; }
        /// <summary>
        /// For renewals, we set the info here as that which the target should reach after the renewal FOR DISPLAY PURPOSES ONLY.
        /// Can't rely on CertInfo as it needs to be set permanently for non/HW cards, and it would state the existing renewable cert instead
        /// 
        /// So only to be set for the purpose of displaying after the renewal was completed.
        /// ENTRIES USING THIS SHOULD BE SEAMLESSLY REPLACED AND UPDATED INTO CertInfo AFTER THE RENEWAL COMPLETES!
        /// </summary>
        public CertificateInfo RenewalCertInfo { get; set; }
        /// <summary>
        /// Both encrypted strings are decrypted with the key that GetKeyForVersion returns for
        /// EncryptionVersion.
        /// </summary>
        public string EncryptedPKCS10 { get; set; }
        public string EncryptedPrivateKey { get; set; }

        /// <summary>
        /// New instances get a random value from 2 to 159. Deserialization replaces it with the
        /// stored value.
        /// </summary>
        public int EncryptionVersion { get; set; }

        private PendingRequestStatus mStatus;
        public PendingRequestStatus Status
        {
            get => mStatus;

            // Every assignment is logged, even one that does not change the value or one made by
            // the deserializer.
            set
            {
                Logger.Log("Pending request status " + value, Logger.Verbosity.DEFAULT);
                mStatus = value;
            } 
        }

        /// <summary>
        /// This is not persisted, so each new or reloaded request starts out available.
        /// </summary>
        [JsonIgnore]
        public bool IsAvailableForProcessing = true;
        

        public string Username { get; set; }
        /// <summary>
        /// This public field is serialized. Its PIN and PUK members are marked JsonIgnore, so they
        /// are never written.
        /// </summary>
        public HSMTarget.HSMPendingData HSMPendingData;

        // For serialization
        public PSPendingRequest()
        {
            // This makes sure CertInfo is non-null with CertType Unknown, so ShortTypeToFull
            // returns the unknown text until a certificate is set.
            CertInfo = new CertificateInfo(null);
            // Random.Next excludes its upper bound, so the value falls in 2..159.
            EncryptionVersion = new Random().Next(2, 160);
            // Each request gets a unique GUID string as its file name.
            RequestFileName = Guid.NewGuid().ToString();
        }

        public ListViewItem ToListViewItem()
        {
            ListViewItem lvItem;
            // Every type other than New, Renewal and PKCS11 included, falls to the renewal layout
            // below.
            if (PendingType == PendingRequestType.New)
            {
                // New
                string[] lvItems = new string[5];
                lvItems[0] = Resources.SolraLix_RequestType_New;
                lvItems[1] = string.IsNullOrWhiteSpace(ID) ? Resources.Unknown_Neutrum : ID;
                lvItems[2] = ShortTypeToFull();
                lvItems[3] = Created.ToString(Resources.Format_DateTime);
                lvItems[4] = string.IsNullOrEmpty(StorageName) ? "-" : Util.StringOrEmpty(StorageName);
                lvItem = new ListViewItem(lvItems);
            }
            else
            {
                // Renewal
                string[] lvItems = new string[5];
                lvItems[0] = Resources.SolraLix_RequestType_Renewal;
                // If CertInfo is null, these subitems are null.
                lvItems[1] = CertInfo?.SerialHEX;
                lvItems[2] = CertInfo?.CommonName;
                lvItems[3] = Created.ToString(Resources.Format_DateTime);
                lvItems[4] = string.IsNullOrEmpty(StorageName) ? "-" : Util.StringOrEmpty(StorageName);
                lvItem = new ListViewItem(lvItems);
            }

            // Requests on Local or HSM storage keep the list's default text color.
            if (StorageType == TargetStorage.Bluetooth)
            {
                lvItem.ForeColor = Constants.Colors.LVI_BLUETOOTH;
            }
            else if (StorageType == TargetStorage.NonQSCD)
            {
                lvItem.ForeColor = Constants.Colors.LVI_NONQSCD;
            }
            else if (StorageType == TargetStorage.QSCD)
            {
                lvItem.ForeColor = Constants.Colors.LVI_QSCD;
            }

            // The Tag lets code that handles the list get back from a selected row to its request.
            lvItem.Tag = this;
            return lvItem;
        }

        /// <summary>
        /// Returns the unknown text when CertInfo is null or CertType is Unknown.
        /// </summary>
        public string ShortTypeToFull()
        {
            if (CertInfo != null)
            {
                if (CertInfo.CertType == CertificateType.QCAP)
                {
                    return Resources.SolraLix_Type_QCAP;
                }
                if (CertInfo.CertType == CertificateType.QCAS)
                {
                    return Resources.SolraLix_Type_QCAS;
                }
                if (CertInfo.CertType == CertificateType.VCAP)
                {
                    return Resources.SolraLix_Type_VCAP;
                }
            }

            return Resources.Unknown_Neutrum;
        }

        /// <summary>
        /// When additionalData is omitted, this clears any earlier AdditionalData instead of
        /// keeping it.
        /// </summary>
        public void SetStorage(TargetStorage storageType, string storageSerial, string displayName, object additionalData = null)
        {
            StorageType = storageType;
            StorageSerial = storageSerial;
            StorageName = displayName;
            SetAdditionalData(additionalData);
        }

        public void SetAdditionalData(object additionalData = null)
        {
            AdditionalData = additionalData;
        }

        [JsonIgnore] public bool IsLocal => StorageType == TargetStorage.Local;
        [JsonIgnore] public bool IsFromBluetoothDevice => StorageType == TargetStorage.Bluetooth;
        /// <summary>
        /// QSCD and NonQSCD both count as hardware tokens, so either one enables sideloading.
        /// </summary>
        [JsonIgnore] public bool IsFromHWToken => StorageType == TargetStorage.NonQSCD || StorageType == TargetStorage.QSCD; // HSM considered separately

        [JsonIgnore] public bool IsFromQSCD => StorageType == TargetStorage.QSCD;

        [JsonIgnore] public bool IsFromNonQSCD => StorageType == TargetStorage.NonQSCD;

        [JsonIgnore] public bool IsForHSM => StorageType == TargetStorage.HSM;

        /// <summary>
        /// This is not serialized, so sideloading data set before a save is gone once the request
        /// is reloaded.
        /// </summary>
        [JsonIgnore]
        public CertificateSideLoadingData CertSideloadingData { get; private set; }

        public void SetCertificateSideloadingData(CertificateSideLoadingData data)
        {
            CertSideloadingData = data;
        }

        public void ClearCertificateSideloadingData()
        {
            SetCertificateSideloadingData(null);
        }

        public bool IsSideloadingSupported()
        {
            // Of the defined storage types, only Bluetooth makes this return false.
            return IsLocal || IsForHSM || IsFromHWToken;
        }

        public bool HasCertSideloadingData()
        {
            return !Util.IsNullOrEmpty(CertSideloadingData?.RequiredSKID);
        }


        ///// Storage DTE methods

        public string GetStorageDisplayName()
        {
            return StorageName;
        }

        public object GetAdditionalData()
        {
            return AdditionalData;
        }

        public TargetStorage GetStorageType()
        {
            return StorageType;
        }

        public byte[] GetDecryptedPKCS10()
        {
            // The result code from decryption is not passed back, so callers receive only the
            // returned bytes.
            Util.CheckInitialized();
            RetCodes code;
            // The key depends on EncryptionVersion, so changing the version after encryption means
            // this decrypts with a different key.
            return Util.DecryptAESCompoundString(EncryptedPKCS10, Util.GetKeyForVersion(EncryptionVersion), false, out code);
        }

        public byte[] GetDecryptedPrivateKey()
        {
            Util.CheckInitialized();
            RetCodes code;
            return Util.DecryptAESCompoundString(EncryptedPrivateKey, Util.GetKeyForVersion(EncryptionVersion), false, out code);
        }

        /// <summary>
        /// Unknown, and any value not listed here, maps to the masculine unknown text.
        /// </summary>
        public string GetLocalizedStatusString()
        {
            if (Status == PendingRequestStatus.Pending)
                return Resources.PSPendingRequest_Status_Pending;
            if (Status == PendingRequestStatus.CertIssued)
                return Resources.PSPendingRequest_Status_CertIssued;
            if (Status == PendingRequestStatus.Completed)
                return Resources.PSPendingRequest_Status_Completed;

            return Resources.Unknown_Masculinum;
        }
    }
}
