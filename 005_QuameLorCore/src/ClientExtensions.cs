/*
 * Wraps either an X509Certificate2 or an SB TElX509Certificate in one CertificateProxy, so callers
 * can read subject, issuer, validity, storage, qualification and HSM details without knowing which
 * kind is held. Each property checks the X509Certificate2 field first, then the SB field. It falls
 * back to an empty or default value when neither is set. The same file holds three more types.
 * CertRevocationCheckResult turns the flags of an SBBCertificateValidatorEx, or three booleans,
 * into one summary. PinCacheSettings reads the PIN cache switch and lifetime from the registry and
 * clamps the lifetime. RevocationCheckSettingsOverride reads revocation switches from an XML
 * element.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using SBX509;
using SBX509Ext;
using Dalvavia.Win32;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    // Proxy pro X509Certificate2 a TElX509Certificate. Vzhledem k tomu, ze zadny z techto objektu nestoji na jednotnem interface,
    // pouziva se proxy objektu pro zefektivneni prace s certifikaty.
    public class CertificateProxy
    {
        /// <summary>
        /// Each constructor sets at most one of the two certificate fields and leaves the other
        /// null. Every property branches on which field is non-null.
        /// </summary>
        private X509Certificate2 m_x509Certificate;
        private TElX509Certificate m_sbCertificate;
        private readonly object m_OptionalDataObject;

        // Konstruktor, pouzity na CertStore certifikaty
        public CertificateProxy(X509Certificate2 cert, bool fromCertStore)
        {
            m_x509Certificate = cert;
            m_sbCertificate = null;
            InCertStore = fromCertStore;
            // An HSM certificate is recognised by its runtime type. Any other certificate keeps
            // the default Storage value, Windows.
            if (cert is Core.HSM.HSMCertificate)
                Storage = eStorage.HSM;
        }

        // Konstruktor, pouzity pro TElX509Certificate
        public CertificateProxy(TElX509Certificate cert, eStorage? forceStorage = null, object optionalData = null)
        {
            m_sbCertificate = cert;
            m_x509Certificate = null;
            // Every SB certificate is marked as in the certificate store, whatever its origin. The
            // other constructor takes this flag from the caller.
            InCertStore = true;
            m_OptionalDataObject = optionalData;
            // With a null certificate nothing is detected, Storage stays Windows, and the
            // properties return their fallback values.
            if (cert != null)
            {
                // If the storage is forced, skip the old auto detect method
                if (forceStorage.HasValue)
                {
                    Storage = forceStorage.Value;
                }
                // Determine new token based on CSP name;
                else if (!cert.IsFromEToken())
                {
                    bool onHW;
                    if (cert.IsOnHardware(out onHW))
                        Storage = eStorage.Token;
                }
            }
        }

        /// <summary>
        /// Windows is the first member, so it is the value Storage holds until a constructor sets
        /// something else.
        /// </summary>
        public enum eStorage
        {
            Windows,
            Token,
            HSM
        }

        public eStorage Storage { get; private set; }

        public string LocalizedStorageString
        {
            get
            {
                // HSM is tested before Token. Every other value, Windows included, maps to the
                // Windows text.
                if (Storage == eStorage.HSM)
                    return Properties.Resources.CertProperties_Storage_HSM;
                if (Storage == eStorage.Token)
                    return Properties.Resources.CertProperties_Storage_Token;
                else
                    return Properties.Resources.CertProperties_Storage_Windows;
            }
        }

        public string Subject
        {
            get
            {
                // For an SB certificate the name comes from a fresh ToX509Certificate2 conversion
                // on each read. The null-conditionals cover a null conversion result or a missing
                // name.
                string subj = null;
                if (m_x509Certificate != null)
                    subj = m_x509Certificate.SubjectName?.Name;
                else if (m_sbCertificate != null)
                    subj = m_sbCertificate.ToX509Certificate2(false)?.SubjectName?.Name;
                return Util.StringOrEmpty(subj);
            }
        }
        public string SubjectCN
        {
            get
            {
                string commonName = null;
                if (m_x509Certificate != null)
                    commonName = m_x509Certificate.GetSubjectCommonName();
                else if (m_sbCertificate != null)
                {
                    // Unlike Subject, the SB branch here reads the parsed SubjectName directly,
                    // without converting the certificate.
                    var name = m_sbCertificate.SubjectName;
                    commonName = name.CommonName;
                }
                return Util.StringOrEmpty(commonName);
            }
        }

        public string SubjectO
        {
            get
            {
                string commonName = null;
                if (m_x509Certificate != null)
                    commonName = m_x509Certificate.GetSubjectOrganization();
                else if (m_sbCertificate != null)
                    commonName = m_sbCertificate.SubjectName.Organization;
                return Util.StringOrEmpty(commonName);
            }
        }

        public string SubjectOU
        {
            get
            {
                string commonName = null;
                if (m_x509Certificate != null)
                    commonName = m_x509Certificate.GetSubjectOrganizationUnit();
                else if (m_sbCertificate != null)
                    commonName = m_sbCertificate.SubjectName.OrganizationUnit;
                return Util.StringOrEmpty(commonName);
            }
        }

        public string SubjectAlternativeName
        {
            get
            {
                // The two sources give different kinds of name. The X509Certificate2 branch asks
                // for the UPN, while the SB branch returns the first RFC822 (e-mail) entry of the
                // subject alternative name extension.
                string subject = null;
                if (m_x509Certificate != null)
                    subject = m_x509Certificate.GetNameInfo(X509NameType.UpnName, false);
                else if (m_sbCertificate != null)
                {
                    // The null-conditional chain skips the search when there are no extensions or
                    // no SAN content. Null entries and entries of another type are passed over,
                    // and the loop stops at the first RFC822 match.
                    if (m_sbCertificate.Extensions?.SubjectAlternativeName?.Content != null)
                    {
                        TElGeneralName SANName = null;
                        for (int i = 0; i < m_sbCertificate.Extensions.SubjectAlternativeName.Content.Count; i++)
                        {
                            SANName = m_sbCertificate.Extensions.SubjectAlternativeName.Content.Names[i];
                            if (SANName != null && SANName.NameType == TSBGeneralName.gnRFC822Name)
                            {
                                subject = SANName.RFC822Name;
                                break;
                            }
                        }
                    }
                }
                return Util.StringOrEmpty(subject);
            }
        }

        public string IssuerCN
        {
            get
            {
                string commonName = null;
                if (m_x509Certificate != null)
                    commonName = m_x509Certificate.GetIssuerCommonName();
                else if (m_sbCertificate != null)
                    commonName = m_sbCertificate.IssuerName.CommonName;
                return Util.StringOrEmpty(commonName);
            }
        }

        public string IssuerO
        {
            get
            {
                string commonName = null;
                if (m_x509Certificate != null)
                    commonName = m_x509Certificate.GetIssuerOrganization();
                else if (m_sbCertificate != null)
                {
                    var name = m_sbCertificate.IssuerName;
                    commonName = name.Organization;
                }
                return Util.StringOrEmpty(commonName);
            }
        }

        public string IssuerOU
        {
            get
            {
                string commonName = null;
                if (m_x509Certificate != null)
                    commonName = m_x509Certificate.GetIssuerOrganizationUnit();
                else if (m_sbCertificate != null)
                {
                    var name = m_sbCertificate.IssuerName;
                    commonName = name.OrganizationUnit;
                }
                return Util.StringOrEmpty(commonName);
            }
        }

        public string SerialHEX
        {
            get
            {
                // For an SB certificate the serial bytes are turned into hex by BitConverter. For
                // example, bytes 0x0A, 0x1B give "0A-1B", and removing the dashes leaves "0A1B".
                string serial = null;
                if (m_x509Certificate != null)
                    serial = m_x509Certificate.SerialNumber;
                else if (m_sbCertificate != null)
                    serial = BitConverter.ToString(m_sbCertificate.SerialNumber).Replace("-", "");
                return Util.StringOrEmpty(serial);
            }
        }

        public DateTime NotBefore
        {
            get
            {
                // Both branches report local time: X509Certificate2.NotBefore is already local,
                // and the SB ValidFrom is converted with ToLocalTime. With no certificate the
                // result is DateTime.MinValue.
                if (m_x509Certificate != null)
                    return m_x509Certificate.NotBefore;
                else if (m_sbCertificate != null)
                    return m_sbCertificate.ValidFrom.ToLocalTime();
                else
                    return DateTime.MinValue;
            }
        }

        public DateTime NotAfter
        {
            get
            {
                // The same rule as NotBefore applies: local time from either source, and
                // DateTime.MinValue when no certificate is held.
                if (m_x509Certificate != null)
                    return m_x509Certificate.NotAfter;
                else if (m_sbCertificate != null)
                {
                    return m_sbCertificate.ValidTo.ToLocalTime();
                }
                else
                    return DateTime.MinValue;
            }
        }

        // Váže se k NotBefore a NotAfter
        public bool IsValid
        {
            get
            {
                // Valid means NotBefore <= now < NotAfter, all in local time. A proxy without a
                // certificate has NotAfter equal to DateTime.MinValue, so it is never valid.
                var now = DateTime.Now;
                return (NotBefore.CompareTo(now) <= 0
                    && NotAfter.CompareTo(now) > 0);
            }
        }

        public Core.HSM.HSMCertificate.CertStatus Status
        {
            get
            {
                // Non-HSM certificates report ENABLED, so every ordinary certificate counts as
                // enabled.
                if (m_x509Certificate is Core.HSM.HSMCertificate)
                    return ((Core.HSM.HSMCertificate)m_x509Certificate).Status;
                return Core.HSM.HSMCertificate.CertStatus.ENABLED;
            }
        }

        public string StatusString
        {
            get
            {
                // Only HSM certificates carry a status text; all others give an empty string.
                if (m_x509Certificate is Core.HSM.HSMCertificate)
                    return ((Core.HSM.HSMCertificate)m_x509Certificate).LocalizedStatus;
                return string.Empty;
            }
        }

        public string HSMID
        {
            get
            {
                if (m_x509Certificate is Core.HSM.HSMCertificate)
                {
                    // An HSM certificate with a null or empty alias also yields the empty string.
                    if (!string.IsNullOrEmpty(((Core.HSM.HSMCertificate)m_x509Certificate).Alias))
                        return ((Core.HSM.HSMCertificate)m_x509Certificate).Alias;
                }
                return string.Empty;
            }
        }

        public Core.HSM.HSMCertificate.EAuthMode AuthMode
        {
            get
            {
                // Non-HSM certificates report PIN here.
                if (m_x509Certificate is Core.HSM.HSMCertificate)
                {
                    return ((Core.HSM.HSMCertificate)m_x509Certificate).AuthMode;
                }
                return Core.HSM.HSMCertificate.EAuthMode.PIN;
            }
        }

        public string AuthModeString
        {
            get
            {
                // Unlike AuthMode, which reports PIN for a non-HSM certificate, this returns the
                // unknown text for it. It also returns that text for any HSM mode other than
                // KEY602 and PIN.
                if (m_x509Certificate is Core.HSM.HSMCertificate)
                {
                    var cert = (Core.HSM.HSMCertificate)m_x509Certificate;
                    if (cert.AuthMode == Core.HSM.HSMCertificate.EAuthMode.KEY602)
                        return Properties.Resources.HSM_AuthMode_602Key;
                    else if (cert.AuthMode == Core.HSM.HSMCertificate.EAuthMode.PIN)
                        return Properties.Resources.HSM_AuthMode_PIN;
                }
                return Properties.Resources.Unknown_Masculinum;
            }
        }
        public QualifiedCertificateType? QCType
        {
            get
            {
                // A null result means the certificate is not qualified (see QCTypeString). With no
                // certificate held the value is Unknown, not null.
                if (m_x509Certificate != null)
                    return m_x509Certificate.GetQCType();
                if (m_sbCertificate != null)
                    return m_sbCertificate.GetQualifiedCertificateType();
                return QualifiedCertificateType.Unknown;
            }
        }

        public string QCTypeString
        {
            get
            {
                var qcType = QCType;
                if (!qcType.HasValue)
                    return Properties.Resources.NotAQualifiedCertificate;

                // Equals(object, object) boxes the nullable, and a boxed nullable with a value
                // boxes its underlying enum, so these are enum comparisons. Unknown and any other
                // type fall through to the unknown text.
                if (Equals(QualifiedCertificateType.ESIGN, qcType))
                    return Properties.Resources.QualifiedCertType_Sign;
                else if (Equals(QualifiedCertificateType.ESEAL, qcType))
                    return Properties.Resources.QualifiedCertType_Seal;
                else if (Equals(QualifiedCertificateType.WEB, qcType))
                    return Properties.Resources.QualifiedCertType_Web;
                return Properties.Resources.Unknown_Masculinum;
            }
        }

        public bool IsQualified
        {
            get
            {
                if (m_x509Certificate != null)
                    return m_x509Certificate.IsQualified();
                if (m_sbCertificate != null)
                    return m_sbCertificate.IsQualified();
                return false;
            }
        }

        public bool IsQcSign
        {
            get
            {
                if (m_x509Certificate != null)
                    return m_x509Certificate.IsQcSign();
                // The && stops before IsQcSign is called on a null SB certificate, so a proxy with
                // no certificate gives false.
                return (m_sbCertificate != null && m_sbCertificate.IsQcSign());
            }
        }

        public bool IsQcSeal
        {
            get
            {
                if (m_x509Certificate != null)
                    return m_x509Certificate.IsQcSeal();
                return (m_sbCertificate != null && m_sbCertificate.IsQcSeal());
            }
        }

        /// <summary>
        /// Flag whether is this certificate physically contained in Windows certificate store. Same certtificate present somewhere else on disk (eg. as file) returns false.
        /// </summary>
        public bool InCertStore { get; private set; }

        public string ProviderName
        {
            get
            {
                if (m_x509Certificate != null)
                {
                    // The HSM test must come first, because an HSMCertificate is also an
                    // X509Certificate2 and would otherwise get the generic provider lookup.
                    if (m_x509Certificate is Core.HSM.HSMCertificate)
                        return ((Core.HSM.HSMCertificate)m_x509Certificate).ProviderName;
                    return m_x509Certificate.GetProviderName();
                }
                if (m_sbCertificate != null)
                {
                    return m_sbCertificate.GetCryptoProviderName();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns whatever object was passed to the SB constructor, as given. It is null for
        /// proxies built by the X509Certificate2 constructor.
        /// </summary>
        public object OptionalData
        {
            get
            {
                return m_OptionalDataObject;
            }
        }

        public string Thumbprint
        {
            get
            {
                // X509Certificate2.GetCertHashString returns the SHA-1 hash as hex text; the SB
                // branch uses its own SHA-1 hex helper. With no certificate the result is null.
                if (m_x509Certificate != null)
                {
                    return m_x509Certificate.GetCertHashString();
                }
                if (m_sbCertificate != null)
                {
                    return m_sbCertificate.GetSHA1AsHexString();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the held certificate typed as object, so callers must test for X509Certificate2
        /// or TElX509Certificate before use. Returns null when none is held.
        /// </summary>
        public object GetCertificate()
        {
            if (m_x509Certificate != null)
                return m_x509Certificate;
            if (m_sbCertificate != null)
                return m_sbCertificate;
            return null;
        }

        /// <summary>
        /// Returns the encoded certificate as held by either library, or null when no certificate
        /// is held.
        /// </summary>
        public byte[] GetCertificateBytes()
        {
            if (m_x509Certificate != null)
            {
                return m_x509Certificate.RawData;
            }
            if (m_sbCertificate != null)
            {
                return m_sbCertificate.CertificateBinary;
            }
            return null;
        }

        /// <summary>
        /// Serial number and Issuer matches 
        /// </summary>
        public bool CompareCertificates(CertificateProxy other)
        {
            // Two proxies count as the same certificate when the serial hex and the issuer common
            // name match under EqualsIgnoreCase. Subject, thumbprint and the wrapped type are not
            // compared.
            if (other == null)
                return false;
            string serial = this.SerialHEX;
            string issuer = this.IssuerCN;
            // A null serial or issuer on this side gives false rather than a match.
            if (serial == null || issuer == null)
                return false;
            return serial.EqualsIgnoreCase(other.SerialHEX) && issuer.EqualsIgnoreCase(other.IssuerCN);
        }
    }

    public class CertRevocationCheckResult
    {
        public CertRevocationCheckResult(bool revoked, bool crlCheckError, bool ocspCheckError)
        {
            Revoked = revoked;
            CRLError = crlCheckError;
            OCSPError = ocspCheckError;
            // Here the check counts as successful unless both CRL and OCSP failed. For example,
            // crlCheckError true with ocspCheckError false still gives true.
            CheckSuccessful = !(crlCheckError & ocspCheckError);
            Logger.Log(string.Format("CertificateRevocationCheckEx finished. Execution successful={0}, CRLError={1}, OCSPError={2}, Revoked={3}", CheckSuccessful, CRLError, OCSPError, Revoked), Logger.Verbosity.DEFAULT);
        }

        public CertRevocationCheckResult(SBBCertificateValidatorEx validator)
        {
            // A null validator leaves every flag false, CheckSuccessful included, and nothing is
            // logged.
            if (validator == null)
                return;
            Revoked = validator.Revoked;
            // An error counts only for a method that was used. For example, CRLUsed false with
            // CRLError true gives CRLError false.
            CRLError = validator.CRLUsed && validator.CRLError;
            OCSPError = validator.OCSPUsed && validator.OCSPError;
            // This is stricter than the boolean constructor: any error from a used method makes
            // the check unsuccessful. For example, CRL used and failed, with OCSP used and fine,
            // gives false.
            CheckSuccessful = !((validator.CRLUsed && validator.CRLError) || (validator.OCSPUsed && validator.OCSPError));
            Logger.Log(string.Format("SBB CertificateRevocationCheckEx finished. Execution successful={0}, CRLUsed={1}, CRLError={2}, OCSPUsed={3}, OCSPError={4}, Revoked={5}", CheckSuccessful, validator.CRLUsed, CRLError, validator.OCSPUsed, OCSPError, Revoked), Logger.Verbosity.DEFAULT);
        }

        public bool Revoked { get; private set; }

        public bool CheckSuccessful { get; private set; }

        public bool CRLError { get; private set; }

        public bool OCSPError { get; private set; }
    }

    /// <summary>
    /// Nastaveni ukladani PINu do cache. 
    ///   Pokud "Active" je False, pak se cache nepouziva a SB knihovny su spravovaji samy.
    ///   Pokud "Enabled" je True, cache se pouziva jak jen to je mozne. Pokud "Enabled" je False, pak se cache nepouziva.
    ///   "LifeTime" je vzdy v minutach. Obligatorni omezeni  je 5 minut. Maximalni delka je 60 minut, pokud neni nastaveno "ExtraLifeTime"
    ///        v nastaveni zabezpeceni. Pokud tam je nastaven hodnota vetsi nez 0, pak se povoli zmenit "LifeTime" na alespon 24 hodin (Magic Number v
    ///        Golemu Sveta = 1440 minut = 24 hodin).
    /// </summary>
    public class PinCacheSettings
    {
        private PinCacheSettings()
        {
            // Default lifetime is 5 minutes
            int lifeTime = 5;
            // value holds the cache switch. -1 marks it as absent, 0 keeps the cache active but
            // disabled, and any positive number enables it, as Active and Enabled below show.
            int value;

            // Try get value from HK LOCAL MACHINE
            value = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, Constants.Registry.Values.PinCache_Value_Name, -1);
            // When the machine hive holds the switch, its lifetime and extra-lifetime switch are
            // used, and the user hive is never read.
            if (value != -1)
            {
                this.FromHKLM = true;
                // When these values are absent, the lifetime falls back to 5 minutes and the extra
                // switch to -1, which counts as off.
                lifeTime = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, Constants.Registry.Values.PinCache_ExtraLifeTime_Value_Name, 5);
                var extraLifeTime = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, Constants.Registry.Values.PinCache_ExtraLifeTime_Switch_Value_Name, -1);
                this.UsingExtraLifeTime = extraLifeTime > 0;
            }
            else
            {
                // Try get value from HK CURRENT USER
                value = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.ETOKEN, Constants.Registry.Values.PinCache_Value_Name, -1);
                // FromHKLM stays false on this path, so it shows which hive supplied the settings.
                if (value != -1)
                {
                    lifeTime = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.ETOKEN, Constants.Registry.Values.PinCache_ExtraLifeTime_Value_Name, 5);
                    var extraLifeTime = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.ETOKEN, Constants.Registry.Values.PinCache_ExtraLifeTime_Switch_Value_Name, -1);
                    this.UsingExtraLifeTime = extraLifeTime > 0;
                }
            }

            // When the switch is missing in both hives, value stays -1, so the cache is inactive
            // and disabled. Both flags depend only on the switch, not on lifeTime.
            this.Active = value >= 0;

            this.Enabled = value > 0;

            // The lifetime is clamped to the range 5 to MaximumLifeTime. Without the extra switch,
            // 120 gives min(120, 60) = 60 and 2 gives max(5, 2) = 5. With the extra switch, 3000
            // becomes 1440.
            this.MaximumLifeTime = UsingExtraLifeTime ? 1440 : 60;
            this.LifeTime = Math.Max(this.MinimumLifeTime, Math.Min(lifeTime, this.MaximumLifeTime));
        }

        public bool Active { get; private set; }

        public bool Enabled { get; private set; }

        public bool FromHKLM { get; private set; }

        public int LifeTime { get; private set; }

        public int MinimumLifeTime { get { return 5; } }

        public int MaximumLifeTime { get; private set; }

        public bool UsingExtraLifeTime { get; private set; }

        /// <summary>
        /// Each call builds a new instance and reads the registry again. The constructor is
        /// private, so this is the only way to obtain settings.
        /// </summary>
        public static PinCacheSettings Load()
        {
            return new PinCacheSettings();
        }
    }


    /// <summary>
    /// Allow/disallow certificate online revocation check.
    /// AllowFailureWarning allows/disallows prompts asking user whether to proceed the process when the certificate revocation failed and the test could not be performed.
    /// </summary>
    public class RevocationCheckSettingsOverride
    {
        public RevocationCheckSettingsOverride(bool allow, bool allowFailureWarning)
        {
            this.Allow = allow;
            this.AllowFailureWarning = allowFailureWarning;
        }

        /// <summary>
        /// Both properties start as true through their initializers, so a missing or unparsable
        /// attribute leaves true. bool.TryParse accepts only "true" or "false", case-insensitively.
        /// </summary>
        public RevocationCheckSettingsOverride(System.Xml.XmlElement el)
        {
            bool allow;
            if (bool.TryParse(el.GetAttribute("Enable"), out allow))
                this.Allow = allow;
            // AllowFailureWarning is read only when checks are allowed, so Enable="false" leaves
            // it at its default, true.
            if (this.Allow)
            {
                bool allowFailureWarning;
                if (bool.TryParse(el.GetAttribute("AllowFailureWarning"), out allowFailureWarning))
                    this.AllowFailureWarning = allowFailureWarning;
            }
        }

        public bool Allow { get; private set; } = true;

        public bool AllowFailureWarning { get; private set; } = true;
    }
}
