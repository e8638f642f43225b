/*
 * Wraps one certificate that arrives either as a .NET X509Certificate2 or as a TElX509Certificate
 * and exposes both through one set of read-only properties. Each constructor fills exactly one of
 * the two certificate fields and leaves the other null, and every property checks which one is
 * present. Storage starts as Windows and is raised to HSM or Token by constructor logic. Status,
 * AuthMode, HSMID and related members read HSM details from the X509Certificate2 form only. Two
 * proxies count as equal certificates when their hex serials and issuer common names match.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.HSM;
using QuameLor.Core.Logging;
using SBX509;
using SBX509Ext;
using GeneralNameCertificateContent = SBX509Ext.TElGeneralName;

namespace QuameLor.Core
{
    public class CertificateProxy
    {
        /// <summary>
        /// Windows is the first member and therefore the default value of Storage when no
        /// constructor branch assigns it.
        /// </summary>
        public enum eStorage { Windows, Token, HSM };
        /// <summary>
        /// Only one of certificate and certificateEx is non-null after construction, and every
        /// getter relies on that to pick its source.
        /// </summary>
        private X509Certificate2 certificate;
        private TElX509Certificate certificateEx;
        private bool mInCertStore;
        private readonly object optionalData;

        /// <summary>
        /// Certificates passed in as X509Certificate2 are marked HSM when HSM information is
        /// attached and otherwise keep the default Windows storage. Token is never chosen on this
        /// path.
        /// </summary>
        public CertificateProxy(X509Certificate2 cert, bool fromCertStore)
        {
            certificate = cert;
            certificateEx = null;
            InCertStore = fromCertStore;

            if (cert.GetHSMCertificateInformation() != null)
            {
                // if the x509 object contains HSM certificate
                this.Storage = eStorage.HSM;
            }
        }

        /// <summary>
        /// InCertStore is always true here, whatever the source. When forceStorage is given it wins
        /// outright. Otherwise a certificate that is not from an eToken but is reported on hardware
        /// becomes Token, and every other case stays Windows. A null cert skips both branches and
        /// leaves Storage at Windows.
        /// </summary>
        public CertificateProxy(TElX509Certificate cert, eStorage? forceStorage = null, object optionalData = null)
        {
            certificateEx = cert;
            certificate = null;
            InCertStore = true;
            this.optionalData = optionalData;

            if (cert != null)
            {
                if(forceStorage == null)
                { 
                    if (!cert.IsFromEToken())
                    {
                        if (cert.IsOnHardware(out var isOnHW))
                        {
                            this.Storage = eStorage.Token;
                        }
                    }
                }
                else
                {
                    this.Storage = forceStorage.Value;
                }
            }
        }

        public eStorage Storage { get; private set; }

        public bool IsFromHSM => Storage == eStorage.HSM;

        public string LocalizedStorageString
        {
            get
            {
                // Maps the three storage kinds to display strings. Any value other than HSM or
                // Token falls through to the Windows text.
                if (Storage == eStorage.HSM)
                {
                    return Properties.Resources.CertProperties_Storage_HSM;
                }
                else if (Storage == eStorage.Token)
                {
                    return Properties.Resources.CertProperties_Storage_Token;
                }
                else
                {
                    return Properties.Resources.CertProperties_Storage_Windows;
                }
            }
        }

        /// <summary>
        /// Gets the subject.
        /// </summary>
        public string Subject
        {
            get
            {
                String subject = "";
                if (certificate != null)
                {
                    var name = certificate.SubjectName;
                    subject = name?.Name;
                }
                // Uses if rather than else if, but because only one field is ever set, at most one
                // branch runs. The TElX509Certificate form is converted to X509Certificate2 just
                // to read the subject name.
                if (certificateEx != null)
                {
                    subject = certificateEx.ToX509Certificate2(false)?.SubjectName?.Name;
                }

                return Util.StringOrEmpty(subject);
            }
        }

        /// <summary>
        /// Gets the subject cn.
        /// </summary>
        public string SubjectCN
        {
            get
            {
                String subjectCN = "";
                if (certificate != null)
                {
                    subjectCN = certificate.GetSubjectCommonName();
                }
                // The .NET form uses extension helpers, while this form reads the CommonName field
                // of the parsed subject name directly. SubjectO and SubjectOU follow the same
                // pattern.
                if (certificateEx != null)
                {
                    TName name = certificateEx.SubjectName;
                    subjectCN = name.CommonName;
                }
                return Util.StringOrEmpty(subjectCN);
            }
        }

        /// <summary>
        /// Gets the subject organization O.
        /// </summary>
        public string SubjectO
        {
            get
            {
                String subjectO = "";
                if (certificate != null)
                {
                    subjectO = certificate.GetSubjectOrganization();
                }
                if (certificateEx != null)
                {
                    TName name = certificateEx.SubjectName;
                    subjectO = name.Organization;
                }
                return Util.StringOrEmpty(subjectO);
            }
        }

        /// <summary>
        /// Gets the subject organizaton unit OU.
        /// </summary>
        public string SubjectOU
        {
            get
            {
                String subjectOU = "";
                if (certificate != null)
                {
                    subjectOU = certificate.GetSubjectOrganizationUnit();
                }
                if (certificateEx != null)
                {
                    TName name = certificateEx.SubjectName;
                    subjectOU = name.OrganizationUnit;
                }
                return Util.StringOrEmpty(subjectOU);
            }
        }

        public string SubjectAlternativeName
        {
            get
            {
                String subjectAltName = "";
                if (certificate != null)
                {
                    // The two sources yield different kinds of name. The .NET form returns the UPN
                    // entry, while the TElX509Certificate form returns the first RFC 822 (email)
                    // entry of the subject alternative name extension.
                    subjectAltName = certificate.GetNameInfo(X509NameType.UpnName, false);
                }
                else if (certificateEx != null)
                {
                    if (certificateEx.Extensions?.SubjectAlternativeName?.Content != null)
                    {
                        GeneralNameCertificateContent item = null;
                        // Entries are scanned in order and the loop stops at the first RFC 822
                        // name, so later email entries are ignored. If there is none, the result
                        // stays empty.
                        for (int i = 0; i < certificateEx.Extensions.SubjectAlternativeName.Content.Count; i++)
                        {
                            if ((item = certificateEx.Extensions.SubjectAlternativeName.Content.get_Names(i)) != null)
                            {
                                if (item.NameType == TSBGeneralName.gnRFC822Name)
                                {
                                    subjectAltName = item.RFC822Name;
                                    break;
                                }
                            }
                        }
                    }
                }
                return Util.StringOrEmpty(subjectAltName);
            }
        }

        public string IssuerCN
        {
            get
            {
                String issuerCN = "";
                if (certificate != null)
                {
                    issuerCN = certificate.GetIssuerCommonName();
                }
                else if (certificateEx != null)
                {
                    TName name = certificateEx.IssuerName;
                    issuerCN = name.CommonName;
                }
                return Util.StringOrEmpty(issuerCN);
            }
        }

        public string IssuerO
        {
            get
            {
                String issuerO = "";
                if (certificate != null)
                {
                    issuerO = certificate.GetIssuerOrganization();
                }
                else if (certificateEx != null)
                {
                    TName name = certificateEx.IssuerName;
                    issuerO = name.Organization;
                }
                return Util.StringOrEmpty(issuerO);
            }
        }

        public string IssuerOU
        {
            get
            {
                String issuerOU = "";
                if (certificate != null)
                {
                    issuerOU = certificate.GetIssuerOrganizationUnit();
                }
                else if (certificateEx != null)
                {
                    TName name = certificateEx.IssuerName;
                    issuerOU = name.OrganizationUnit;
                }
                return Util.StringOrEmpty(issuerOU);
            }
        }

        public string SerialHEX
        {
            get
            {
                String ser = "";
                if (certificate != null)
                {
                    ser = certificate.SerialNumber;
                }
                else if (certificateEx != null)
                {
                    // BitConverter.ToString renders the serial bytes as pairs such as "0A-1B-FF",
                    // and removing the dashes gives "0A1BFF". The bytes are written in the order
                    // they are stored in SerialNumber.
                    ser = (BitConverter.ToString(certificateEx.SerialNumber)).Replace("-", "");

                }
                return Util.StringOrEmpty(ser);
            }
        }

        public DateTime NotBefore
        {
            get
            {
                if (certificate != null)
                {
                    return certificate.NotBefore;
                }
                else if (certificateEx != null)
                {
                    // ValidFrom and ValidTo are converted to local time so that both sources can
                    // be compared with DateTime.Now in IsValid.
                    return certificateEx.ValidFrom.ToLocalTime();
                }
                // With no certificate, both NotBefore and NotAfter return DateTime.MinValue, which
                // makes IsValid false.
                return DateTime.MinValue;
            }
        }

        public DateTime NotAfter
        {
            get
            {
                if (certificate != null)
                {
                    return certificate.NotAfter;
                }
                else if (certificateEx != null)
                {
                    return certificateEx.ValidTo.ToLocalTime();
                }
                return DateTime.MinValue;
            }
        }

        public bool IsValid
        {
            get
            {
                DateTime now = DateTime.Now;
                // The validity window includes its start and excludes its end. For example, with
                // NotBefore 09:00 and NotAfter 17:00, 09:00 is valid and 17:00 is not.
                return (NotBefore.CompareTo(now) <= 0) && (NotAfter.CompareTo(now) > 0);
            }
        }

        public HSMCertificate.CertStatus Status
        {
            get
            {
                // Status comes only from HSM information attached to the .NET certificate. Without
                // it the certificate is reported as ENABLED, so IsRevoked is true only for an HSM
                // certificate whose status is REVOKED.
                HSMCertificate hsmCert = certificate.GetHSMCertificateInformation();
                if (hsmCert != null) return hsmCert.Status;

                return HSMCertificate.CertStatus.ENABLED;
            }
        }

        public bool IsRevoked
        {
            get => Status == HSMCertificate.CertStatus.REVOKED;
        }

        public string StatusString
        {
            get
            {
                HSMCertificate hsmCert = certificate.GetHSMCertificateInformation();
                if (hsmCert != null) return hsmCert.LocalizedStatus;

                return String.Empty;
            }
        }

        public string HSMID
        {
            get
            {
                HSMCertificate hsmCert = certificate.GetHSMCertificateInformation();
                // An HSM certificate with a null or empty alias yields String.Empty, the same as a
                // certificate without HSM information.
                if (hsmCert != null)
                    if (!String.IsNullOrEmpty(hsmCert.Alias))
                        return hsmCert.Alias;

                return String.Empty;
            }
        }


        public HSMCertificate.EAuthMode AuthMode
        {
            get
            {
                // Without HSM information the mode falls back to PIN, so UsesPIN is also true for
                // Windows and Token certificates.
                var hsmCertInfo = certificate.GetHSMCertificateInformation();
                if (hsmCertInfo != null) return hsmCertInfo.AuthMode;
                else return HSMCertificate.EAuthMode.PIN; // if we cannot find current mode, we suppose PIN
            }
        }

        public string AuthModeString
        {
            get
            {                
                var hsmCertInfo = certificate.GetHSMCertificateInformation();
                if (hsmCertInfo != null)
                {
                    // Only KEY602 and PIN have their own labels. Any other mode, or a certificate
                    // without HSM information, gets the generic unknown text.
                    if(hsmCertInfo.AuthMode == HSMCertificate.EAuthMode.KEY602)
                    {
                        return Properties.Resources.HSM_AuthMode_602Key;
                    }
                    else if(hsmCertInfo.AuthMode == HSMCertificate.EAuthMode.PIN)
                    {
                        return Properties.Resources.HSM_AuthMode_PIN;
                    }
                }
                return Properties.Resources.Unknown_Masculinum;
            }
        }

        public bool UsesPIN
        {
            get => AuthMode == HSMCertificate.EAuthMode.PIN;
        }

        /// <summary>
        /// Gets the type of the certificate. It can return null if the certificate is not qualified.
        /// </summary>
        public QualifiedCertificateType? QCType
        {
            get
            {
                // Per the summary above, the helper methods return null for a certificate that is
                // not qualified. Unknown is returned only when the proxy holds no certificate at
                // all.
                if (certificate != null)
                {
                    return certificate.GetQCType();
                }
                if (certificateEx != null)
                {
                    return certificateEx.GetQualifiedCertificateType();
                }
                return QualifiedCertificateType.Unknown;
            }
        }

        public string QCTypeString
        {
            get
            {
                QualifiedCertificateType? currentType = QCType;
                // Null, meaning not qualified, has its own message. Unknown, and any type other
                // than ESIGN, ESEAL or WEB, falls through to the generic unknown text.
                if (currentType == null)
                {
                    return Properties.Resources.NotAQualifiedCertificate;
                }
                else if (Equals(QualifiedCertificateType.ESIGN, currentType))
                {
                    return Properties.Resources.QualifiedCertType_Sign;
                }
                else if (Equals(QualifiedCertificateType.ESEAL, currentType))
                {
                    return Properties.Resources.QualifiedCertType_Seal;
                }
                else if(Equals(QualifiedCertificateType.WEB, currentType))
                {
                    return Properties.Resources.QualifiedCertType_Web;
                }
                else
                {
                    return Properties.Resources.Unknown_Masculinum;
                }
            }
        }

        public bool IsQualified
        {
            get
            {
                if (certificate != null)
                {
                    return certificate.IsQualified();
                }
                else if (certificateEx != null)
                {
                    return certificateEx.IsQualified();
                }
                return false;
            }
        }

        /// <summary>
        /// Is the certificate qualified for signing
        /// </summary>
        /// <value><c>true</c> if this instance is qc sign; otherwise, <c>false</c>.</value>
        public bool IsQcSign
        {
            get
            {
                if(certificate != null)
                {
                    return certificate.IsQcSign();
                }
                else if(certificateEx != null)
                {
                    return certificateEx.IsQcSign();
                }
                return false;
            }
        }

        /// <summary>
        /// Is the certificate qualified for sealing
        /// </summary>
        /// <value><c>true</c> if this instance is qc seal; otherwise, <c>false</c>.</value>
        public bool IsQcSeal
        {
            get
            {
                if(certificate != null)
                {
                    return certificate.IsQcSeal();
                }
                else if(certificateEx != null)
                {
                    return certificateEx.IsQcSeal();
                }
                return false;
            }
        }

        #region LansaTro
        public bool InCertStore { get => mInCertStore; private set => mInCertStore = value; }
        #endregion

        public string ProviderName
        {
            get
            {
                if (certificate != null)
                {
                    // For the .NET form, the provider name from HSM information takes precedence
                    // over the key provider of the certificate itself.
                    var hsmCert = certificate.GetHSMCertificateInformation();
                    if (hsmCert != null) return hsmCert.ProviderName;

                    return certificate.GetProviderName();
                }
                else if (certificateEx != null)
                {
                    return certificateEx.GetCryptoProviderName();
                }
                return null;
            }
        }
        
        /// <summary>
        /// Stored only by the TElX509Certificate constructor and returned unchanged. It is always
        /// null for proxies built from an X509Certificate2.
        /// </summary>
        public object OptionalData { get => optionalData; }

        public string Thumbprint
        {
            get {
                // The two forms compute the thumbprint through different helpers. Null is returned
                // only when no certificate is held.
                if (certificate != null)
                {
                    return certificate.GetCertHashString();
                }
                else if (certificateEx != null)
                {
                    return certificateEx.GetSHA1AsHexString();
                }
                return null;
            }
        }

        #region Certificate

        /// <summary>
        /// Gets the certificate.
        /// </summary>
        /// <returns>The certificate (X509Certificate2 or TElX509Certificate.</returns>
        public object GetCertificate()
        {
            // The return type is object, so callers must test for X509Certificate2 or
            // TElX509Certificate before using it. Null means the proxy was built with a null
            // certificate.
            if (certificate != null)
            {
                return certificate;
            }
            else if (certificateEx != null)
            {
                return certificateEx;
            }
            return null;
        }

        /// <summary>
        /// Returns the encoded certificate bytes from whichever form is held, or null when neither
        /// is present.
        /// </summary>
        public byte[] GetCertificateBytes()
        {
            if (certificate != null)
            {
                return certificate.RawData;
            }
            else if (certificateEx != null)
            {
                return certificateEx.CertificateBinary;
            }
            return null;
        }

        /// <summary>
        /// Compares the certificates (by serial and issuer CN). Returns true if they are equal.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public bool CompareCertificates(CertificateProxy other)
        {
            // A null other is never equal. Otherwise both the serial and the issuer common name
            // must match, each compared with EqualsIgnoreCase, so hex digits in different letter
            // case still match. The two proxies may hold different certificate forms.
            if(other == null)
            {
                return false;
            }
            else
            {
                String ser = this.SerialHEX;
                String isscn = this.IssuerCN;
                // When this proxy's serial or issuer CN is null, the comparison returns false
                // without looking at other.
                if (ser != null && isscn != null)
                {
                    if(ser.EqualsIgnoreCase(other.SerialHEX))
                    { 
                        if(isscn.EqualsIgnoreCase(other.IssuerCN))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
