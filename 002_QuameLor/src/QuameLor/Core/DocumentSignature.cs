/*
 * Describes one signature found in a PDF: signer and issuer names, reason, location, signing time
 * and its source, signature and certificate types, eIDAS classification, extra key/value data and
 * the raw certificate bytes. Values are filled in through Set* methods; the public properties have
 * private setters marked JsonProperty so that Newtonsoft.Json can write them when deserializing. A
 * validity Status is derived either from a ValidationResult supplied by a resolver or from the
 * prefix of a status string, and that Status picks the colour and image shown for the signature.
 * Static helpers map certificate and eIDAS types to localized resource strings.
 */
using QuameLor.Core.SignatureValidityResolvers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;

namespace QuameLor.Core
{
    public class DocumentSignature
    {
        #region SigDictData
        public enum PDFSigType { Unknown, Signature, SigTS, TimeStamp, Seal, SealWithTS };

        /// <summary>
        /// Keys for SetOtherData and TryGetOtherData; SERIALNUMBER is a compile-time constant,
        /// while the other two are static readonly fields.
        /// </summary>
        public static class OtherDataKeys
        {
            public const string SERIALNUMBER = "SERIALNUMBER";
            public static readonly string MPSV_IK = "MPSV_IK";
            public static readonly string NATURAL_PERSON_SEMANTICS = "NATURAL_PERSON_SEMANTICS";
        }
        #endregion

        /// <summary>
        /// NotSet (-1) is the constructor's default and is separate from UNKNOWN (0);
        /// GetLocalizedCertType returns null for NotSet but a text for UNKNOWN.
        /// </summary>
        public enum eCertType
        {
            NotSet = -1,
            UNKNOWN = 0,
            QUALIFIED = 1,
            COMMERCIAL = 2,
            OST = 3,
            INTERNAL = 4,
            LOTL = 5,
            OJEU = 6,
            INTERNAL_STORAGE = 7,
            TRUSTED = 8,
            SYSTEM = 9,
            TEST = 10
        }

        /// <summary>
        /// NotSet is the default, and GetLocalizedEIDASType returns null for it; IsSeal counts four
        /// of these members as seals.
        /// </summary>
        public enum eEIDASType
        {
            NotSet = 0,
            ADVANCED_SIGNATURE,
            ACREDITED_SIGNATURE,
            QUALIFIED_SIGNATURE,
            ADVANCED_SEAL,
            TRUSTED_SEAL,
            ACREDITED_SEAL,
            QUALIFIED_SEAL,
            TIMESTAMP,
            QUALIFIED_TIMESTAMP,

            SYSTEM_SIGNATURE
        }

        public enum eTimeSource { Unknown, ComputerTime, TimeStamp }

        /// <summary>
        /// Certificate parsed from X509. The X509Certificate getter builds it on first use, and
        /// SetX509 clears it.
        /// </summary>
        private X509Certificate2 _x509Certificate2;
        /// <summary>
        /// Backing field, so that the property setter can copy the result's status into Status.
        /// </summary>
        private ValidationResult _validationResult;

        [Newtonsoft.Json.JsonProperty]
        public string SignerCN { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public string IssuerCN { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public string Organization { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public string OrgUnit { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public string SerialNo { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public string Reason { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public string Location { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public DateTime DateTimeUTC { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public eTimeSource TimeSource { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public TimeSpan Offset { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public PDFSigType SigType { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public bool IsQSCCompliant { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public bool IsOnQSCDevice { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public bool IsMDP { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public bool IsVisualized { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public eCertType CertType { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public eEIDASType eIDASType { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public Dictionary<string, string> OtherData { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public bool HasFurtherChanges { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public byte[] X509 { get; private set; }

        /// <summary>
        /// Parses X509 on first access and caches the result. If the bytes are null or fail to
        /// parse, null is returned and the cache stays empty, so the next access tries to parse
        /// again.
        /// </summary>
        public X509Certificate2 X509Certificate
        {
            get
            {
                if (_x509Certificate2 == null)
                {
                    if (X509 != null)
                    {
                        try
                        {
                            _x509Certificate2 = new X509Certificate2(X509);
                        }
                        catch (Exception) { }
                    }
                }

                return _x509Certificate2;
            }
        }

        /// <summary>
        /// Written only through SetStatus, which is called directly, from the ValidationResult
        /// setter, or from SetValidityStatusString.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ValidationResult.eStatus Status { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public string ValidityStatusString { get; private set; }

        /// <summary>
        /// Assigning a non-null result also overwrites Status with the result's status; assigning
        /// null leaves Status as it was.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ValidationResult ValidationResult
        {
            get
            {
                return _validationResult;
            }

            private set
            {
                _validationResult = value;
                if (_validationResult != null)
                    SetStatus(_validationResult.Status);
            }
        }

        /// <summary>
        /// Has no JsonProperty attribute, unlike the properties above, and it can only go from
        /// false to true.
        /// </summary>
        public bool HasNaturalPersonSemanticsIdentifier { get; private set; }

        public string DNSValuesDelimiter { get; private set; }
        
        /// <summary>
        /// Sets placeholders. Passing null makes the signer, issuer and serial number take the
        /// data-error resource text, while organization, unit, reason and location stay null.
        /// Status becomes Indeterminate, and the certificate and eIDAS types become NotSet.
        /// OtherData is created first so that the dictionary always exists.
        /// </summary>
        public DocumentSignature()
        {
            OtherData = new Dictionary<string, string>();
            SetSigner(null);
            SetIssuer(null);
            SetSerialNo(null);
            SetSignerOrganization(null);
            SetSignerOrganizationUnit(null);
            SetReason(null);
            SetLocation(null);
            SetStatus(ValidationResult.eStatus.Indeterminate);
            SetValidityStatusString(null);
            // DateTimeUTC gets a fixed placeholder value and Offset zero; TimeSource keeps its
            // default, Unknown, until SetUTCDateTime is called.
            DateTimeUTC = new DateTime(1899, 12, 30, 0, 0, 0);
            Offset = new TimeSpan(0, 0, 0);
            SetSigType(PDFSigType.Unknown);
            SetQSCD(false, false);
            SetVisualized(false);
            SetCertType(eCertType.NotSet);
            SeteIDASType(eEIDASType.NotSet);
        }

        public void SetSigner(string _signer)
        {
            // A null signer is replaced by the localized data-error text, so SignerCN is never
            // null after this call; SetSerialNo and SetIssuer do the same.
            _signer = _signer ?? QuameLor.Core.Properties.Resources.Signature_DataError;
            SignerCN = _signer;
        }

        public void SetSerialNo(string sn)
        {
            SerialNo = sn ?? QuameLor.Core.Properties.Resources.Signature_DataError;
        }

        public void SetSignerOrganization(string _organization)
        {
            // Unlike SetSigner, a null value is stored as it is; the same holds for the org unit,
            // reason and location setters.
            Organization = _organization;
        }

        public void SetSignerOrganizationUnit(string _orgUnit)
        {
            OrgUnit = _orgUnit;
        }

        public void SetStatus(ValidationResult.eStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Offset is the local zone's UTC offset at that instant: the local time is wrapped in a
        /// DateTimeOffset, which takes the offset of the local zone. E.g. a UTC-kind summer time in
        /// a UTC+1 zone with daylight saving gives +02:00.
        /// </summary>
        public void SetUTCDateTime(DateTime utc, eTimeSource timeSource)
        {
            DateTimeUTC = utc;
            TimeSource = timeSource;
            Offset = new DateTimeOffset(utc.ToLocalTime()).Offset;
        }

        /// <summary>
        /// MDP defaults to false, so a call that leaves it out clears IsMDP.
        /// </summary>
        public void SetSigType(PDFSigType st, bool MDP = false)
        {
            SigType = st;
            IsMDP = MDP;
        }

        public void SetIssuer(string _issuer)
        {
            _issuer = _issuer ?? QuameLor.Core.Properties.Resources.Signature_DataError;
            IssuerCN = _issuer;
        }

        public void SetReason(string reason)
        {
            Reason = reason;
        }

        public void SetLocation(string location)
        {
            Location = location;
        }

        public void SetQSCD(bool compliant, bool onDevice)
        {
            IsQSCCompliant = compliant;
            IsOnQSCDevice = onDevice;
        }

        public void SetVisualized(bool visualized)
        {
            IsVisualized = visualized;
        }

        /// <summary>
        /// Stores the raw string, then derives Status from it. Null gives Indeterminate. If a
        /// resolver exists for the current document, it builds the ValidationResult from the string
        /// and the current SigType, so the result depends on SigType having been set before this
        /// call. Without a resolver, the prefix of the string decides.
        /// </summary>
        public void SetValidityStatusString(string status)
        {
            ValidityStatusString = status;
            if (status == null)
            {
                SetStatus(ValidationResult.eStatus.Indeterminate);
                return;
            }

            _SigInfoValidityResolver sigInfoVR = Common.GetCurrentDocInfoSignatureValidityResolver();
            if (sigInfoVR != null)
            {
                // Assigning through the property sets Status from the result; if the resolver
                // returns null, Status keeps its previous value.
                ValidationResult = sigInfoVR.GetValidationResultForStatus(status, SigType);
                return;
            }

            // Case-insensitive prefix match: the valid constant gives Valid, the invalid or
            // guaranteed constants give Invalid, and anything else gives Indeterminate.
            if (status.StartsWith(Constants.SIGNATURE_VALIDITY_VALID, StringComparison.OrdinalIgnoreCase))
                SetStatus(ValidationResult.eStatus.Valid);
            else if (status.StartsWith(Constants.SIGNATURE_VALIDITY_INVALID, StringComparison.OrdinalIgnoreCase) ||
                    status.StartsWith(Constants.SIGNATURE_VALIDITY_GUARANTEED, StringComparison.OrdinalIgnoreCase))
                SetStatus(ValidationResult.eStatus.Invalid);
            else // neznamy resp. nezname
                SetStatus(ValidationResult.eStatus.Indeterminate);
        }

        public Color GetValidityColor()
        {
            return GetColorForSignatureStatus(Status);
        }

        public Image GetValidityImage(bool small)
        {
            return GetImageForSignatureStatus(Status, small);
        }

        /// <summary>
        /// Valid and Invalid have their own colours; every other status, including Indeterminate,
        /// gets the indeterminate colour.
        /// </summary>
        public static Color GetColorForSignatureStatus(ValidationResult.eStatus status)
        {
            if (status == ValidationResult.eStatus.Valid) return Constants.Colors.SIGNATURE_VALID;
            if (status == ValidationResult.eStatus.Invalid) return Constants.Colors.SIGNATURE_INVALID;

            return Constants.Colors.SIGNATURE_INDETERMINATE;
        }

        /// <summary>
        /// Unlike the colour mapping, a status other than Valid, Invalid or Indeterminate gives
        /// null; small picks the _16 resource, otherwise the _48 one.
        /// </summary>
        public static Image GetImageForSignatureStatus(ValidationResult.eStatus status, bool small)
        {
            if (status == ValidationResult.eStatus.Valid) return (small) ? Properties.Resources.signature_valid_16 : Properties.Resources.signature_valid_48;
            if (status == ValidationResult.eStatus.Invalid) return (small) ? Properties.Resources.signature_invalid_16 : Properties.Resources.signature_invalid_48;
            if (status == ValidationResult.eStatus.Indeterminate) return (small) ? Properties.Resources.signature_indeterminate_16 : Properties.Resources.signature_indeterminate_48;

            return null;
        }

        /// <summary>
        /// Returns the stored UTC time converted to local time and passed through
        /// Signer.GetAdobeLikeTime; the out parameter reports TimeSource.
        /// </summary>
        public DateTimeOffset GetTimeToDisplayAndSource(out eTimeSource timeSource)
        {
            timeSource = TimeSource;
            return Signer.GetAdobeLikeTime(DateTimeUTC.ToLocalTime());
        }

        public void SeteIDASType(eEIDASType type)
        {
            eIDASType = type;
        }

        /// <summary>
        /// Only the four seal kinds count; timestamp and signature kinds return false.
        /// </summary>
        public bool IsSeal()
        {
            return eIDASType == eEIDASType.ACREDITED_SEAL
                || eIDASType == eEIDASType.ADVANCED_SEAL
                || eIDASType == eEIDASType.QUALIFIED_SEAL
                || eIDASType == eEIDASType.TRUSTED_SEAL;
        }

        public void SetCertType(eCertType certType)
        {
            CertType = certType;
        }

        /// <summary>
        /// QUALIFIED is the only type whose text depends on the flags: isSeal picks the seal
        /// wording and isOnQCSD the device variant, e.g. QUALIFIED with isSeal=true and
        /// isOnQCSD=false gives Signature_CertType_Qualified_Seal. NotSet and any value outside the
        /// enum return null.
        /// </summary>
        public static string GetLocalizedCertType(eCertType certType, bool isSeal, bool isOnQCSD)
        {
            switch (certType)
            {
                case eCertType.UNKNOWN:
                    return Properties.Resources.Signature_CertType_Unknown;
                case eCertType.QUALIFIED:
                    if (isSeal) return (isOnQCSD ? Properties.Resources.Signature_CertType_Qualified_Seal_QCSD : Properties.Resources.Signature_CertType_Qualified_Seal);
                    return (isOnQCSD ? Properties.Resources.Signature_CertType_Qualified_QCSD : Properties.Resources.Signature_CertType_Qualified);
                case eCertType.COMMERCIAL:
                    return Properties.Resources.Signature_CertType_Commercial;
                case eCertType.OST:
                    return Properties.Resources.Signature_CertType_OST;
                case eCertType.INTERNAL:
                    return Properties.Resources.Signature_CertType_Internal;
                case eCertType.LOTL:
                    return Properties.Resources.Signature_CertType_LOTL;
                case eCertType.OJEU:
                    return Properties.Resources.Signature_CertType_OJEU;
                case eCertType.INTERNAL_STORAGE:
                    return Properties.Resources.Signature_CertType_InternalStorage;
                case eCertType.TRUSTED:
                    return Properties.Resources.Signature_CertType_Trusted;
                case eCertType.SYSTEM:
                    return Properties.Resources.Signature_CertType_System;
                case eCertType.TEST:
                    return Properties.Resources.Signature_CertType_Test;
            }

            return null;
        }

        /// <summary>
        /// NotSet and any value outside the enum return null.
        /// </summary>
        public static string GetLocalizedEIDASType(eEIDASType eidasType)
        {
            switch (eidasType)
            {
                case eEIDASType.ADVANCED_SIGNATURE:
                    return Properties.Resources.Signature_eIDASType_AdvancedSignature;
                case eEIDASType.ACREDITED_SIGNATURE:
                    return Properties.Resources.Signature_eIDASType_AcreditedSignature;
                case eEIDASType.QUALIFIED_SIGNATURE:
                    return Properties.Resources.Signature_eIDASType_QualifiedSignature;
                case eEIDASType.ADVANCED_SEAL:
                    return Properties.Resources.Signature_eIDASType_AdvancedSeal;
                case eEIDASType.TRUSTED_SEAL:
                    return Properties.Resources.Signature_eIDASType_TrustedSeal;
                case eEIDASType.ACREDITED_SEAL:
                    return Properties.Resources.Signature_eIDASType_AcreditedSeal;
                case eEIDASType.QUALIFIED_SEAL:
                    return Properties.Resources.Signature_eIDASType_QualifiedSeal;
                case eEIDASType.TIMESTAMP:
                    return Properties.Resources.Signature_eIDASType_TimeStamp;
                case eEIDASType.QUALIFIED_TIMESTAMP:
                    return Properties.Resources.Signature_eIDASType_QualifiedTimeStamp;
                case eEIDASType.SYSTEM_SIGNATURE:
                    return Properties.Resources.Signature_eIDASType_SystemSignature;
            }

            return null;
        }

        /// <summary>
        /// The indexer adds a new key or overwrites an existing one, so a repeated key keeps the
        /// last value; a null key makes the Dictionary throw.
        /// </summary>
        public void SetOtherData(String key, String otherData)
        {
            OtherData[key] = otherData;
        }

        public bool TryGetOtherData(String key, out String otherData)
        {
            return OtherData.TryGetValue(key, out otherData);
        }

        public void SetHasFurtherChanges(bool furtherChanges)
        {
            HasFurtherChanges = furtherChanges;
        }

        /// <summary>
        /// Clears the cached certificate, so the next X509Certificate read parses the new bytes.
        /// </summary>
        public void SetX509(byte[] x509)
        {
            X509 = x509;
            _x509Certificate2 = null;
        }

        public void SetDNSValuesDelimiter(string delimiter)
        {
            DNSValuesDelimiter = delimiter;
        }

        /// <summary>
        /// Takes no argument: this turns the flag on, and no method turns it off.
        /// </summary>
        public void SetHasNaturalPersonSemanticsIdentifier()
        {
            HasNaturalPersonSemanticsIdentifier = true;
        }
    }
}
