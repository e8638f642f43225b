using QuameLor.Core.ASN1;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.HSMService;
using SBX509;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace QuameLor.Core.HSM
{
    /// <summary>
    /// HSM certifikát.
    /// </summary>
    public class HSMCertificate : X509Certificate2
    {
        /// <summary>
        /// Stav certifikátu.
        /// </summary>
        public enum CertStatus
        {
            /// <summary>
            /// Certifikát je povolen
            /// </summary>
            ENABLED = 0,

            /// <summary>
            /// Certifikát je zakázán
            /// </summary>
            DISABLED,

            /// <summary>
            /// Certifikát je zneplatněn
            /// </summary>
            REVOKED,

            /// <summary>
            /// Certifikát není na seznamu
            /// </summary>
            NOTONLIST
        };

        /// <summary>
        /// PIN is 0, so it is the value AuthMode keeps unless a constructor sets it.
        /// </summary>
        public enum EAuthMode
        {
            PIN = 0,
            KEY602 = 1
        }


        /// <summary>
        /// Matched without regard to case against the auth mode text of PKCS11CertInfo2.
        /// </summary>
        public const string HSM_STR_AUTHMODE_PIN = "PIN";
        public const string HSM_STR_AUTHMODE_602KEY = "602KEY";

        /// <summary>
        /// Certifikát je uložen v úložišti
        /// </summary>
        bool mInCertStore;

        /// <summary>
        /// Pokud je certifikát uložen v l.storeru, uchovává zde svůj index
        /// </summary>
        int mCertStoreIndex;

        /// <summary>
        /// Alias.
        /// </summary>
        string mAlias = string.Empty;

        /// <summary>
        /// Stav certifikátu
        /// </summary>
        private readonly CertStatus mStatus;

        private string mProviderName;

        /// <summary>
        /// Název kryptografického providera.
        /// </summary>
        public string ProviderName
        {
            get
            {
                return mProviderName;
            }
        }

        /// <summary>
        /// Používá HSM CSP Provider (MS CAPI)
        /// </summary>
        public bool UsesCSP => Util.IsCSPProvider(mProviderName);

        /// <summary>
        /// Používá HSM KSP Provider (MS Crypto API: Next Generation)
        /// </summary>
        public bool UsesKSP => Util.IsKSPProvider(mProviderName);

        /// <summary>
        /// Inicializuje novou instanci třídy HSMCertificate.
        /// </summary>
        /// <param name="certInfo">HSM informace o certifikátu.</param>
        /// <param name="inCertStorage">Příznak, zda je certifikát v úložišti.</param>
        /// <param name="provName">Název kryptografického providera.</param>
        public HSMCertificate(PKCS11CertInfo certInfo, bool inCertStorage, string provName)
            : base(certInfo.X509CertData)
		{
			mAlias = certInfo.Alias;
            mInCertStore = inCertStorage;
            // The result of TryParse is ignored. On failure mStatus is default(CertStatus), which
            // is ENABLED. A numeric string parses even when it names no member.
            Enum.TryParse<CertStatus>(certInfo.Status, out mStatus);
            mProviderName = provName;
            // Only PKCS11CertInfo2 carries an auth mode. Any other text, or the base info type,
            // leaves AuthMode at PIN.
            if (certInfo is PKCS11CertInfo2)
            {
                if (StringExtension.EqualsIgnoreCase(HSM_STR_AUTHMODE_602KEY, (certInfo as PKCS11CertInfo2).AuthMode))
                {
                    this.AuthMode = EAuthMode.KEY602;
                }
            }


        }

        /// <summary>
        /// Inicializuje novou instanci třídy HSMCertificate.
        /// </summary>
        /// <param name="cert">Certifikát.</param>
        /// <param name="status">Stav certifikátu.</param>
        public HSMCertificate(TElX509Certificate cert, CertStatus status)
            : base(cert.CertificateBinary)
        {
            // The alias is the subject common name, not an alias reported by the module.
            mAlias = cert.SubjectName.CommonName;
            mInCertStore = true;
            mStatus = status;
            mProviderName = cert.GetCryptoProviderName();
        }

        /// <summary>
        /// Nastavuje příznak certifikátu v úložišti a index do úložiště certifikátů.
        /// </summary>
        /// <param name="inCertStore">Pokud je certifikát v úložišti</param>
        /// <param name="index">Index do úložiště.</param>
        public void SetInCertStore(bool inCertStore, int index)
        {
            mInCertStore = inCertStore;
            // The index is forced to -1 whenever the certificate is not in the store, whatever the
            // caller passed.
            if (!inCertStore)
                index = -1;

            mCertStoreIndex = index;
        }

        /// <summary>
        /// Aktualizuje ProviderName, například při změně úložiště klíče uživatelem.
        /// </summary>
        /// <param name="newName">Nový název providera.</param>
        public void UpdateProviderName(string newName)
        {
            // Only mProviderName changes, so UsesCSP and UsesKSP follow the new name.
            mProviderName = newName;
        }

        /// <summary>
        /// Porovná SHA-1 otisk certifikátu s otiskem certifikátu z úložiště.
        /// </summary>
        /// <param name="cert">Certifikát z úložiště; null nebo certifikát bez dat se nerovná.</param>
        public bool CompareSHA1(TElX509Certificate cert)
        {
            byte[] data = cert?.CertificateBinary;
            if (data == null || data.Length == 0)
                return false;

            byte[] otherHash;
            using (var sha1 = System.Security.Cryptography.SHA1.Create())
            {
                otherHash = sha1.ComputeHash(data);
            }
            // GetCertHash is the SHA-1 hash of this certificate's DER data.
            byte[] myHash = GetCertHash();
            if (myHash.Length != otherHash.Length)
                return false;
            for (int i = 0; i < myHash.Length; i++)
            {
                if (myHash[i] != otherHash[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Je certifikát v certifikátovém úložišti.
        /// </summary>
        public bool InCertStore
        {
            get
            {
                return mInCertStore;
            }
        }

        /// <summary>
        /// Index certifikátu v certifikátovém úložišti. Hodnota -1 znamená, že index nemá smysl.
        /// </summary>
        public int CertStoreIndex
        {
            get
            {
                return mCertStoreIndex;
            }
        }

        /// <summary>
        ///  Alias certifikátu.
        /// </summary>
        public string Alias
        {
            get
            {
                return mAlias;
            }
        }

        /// <summary>
        /// Stav certifikátu
        /// </summary>
        public CertStatus Status
        {
            get
            {
                return mStatus;
            }
        }

        /// <summary>
        /// Textová reprezentace stavu certifikátu, určená k zobrazení do UI (lokalizováno)
        /// </summary>
        public string LocalizedStatus
        {
            get
            {
                if (mStatus == CertStatus.ENABLED)
                    return Properties.Resources.HSM_CertStatus_Enabled;

                if (mStatus == CertStatus.DISABLED)
                    return Properties.Resources.HSM_CertStatus_Disabled;

                if (mStatus == CertStatus.REVOKED)
                    return Properties.Resources.HSM_CertStatus_Revoked;

                if (mStatus == CertStatus.NOTONLIST)
                    return Properties.Resources.HSM_CertStatus_NotOnList;


                // Reached for a status outside the four members, such as a numeric string that
                // TryParse accepted.
                return Properties.Resources.Unknown_Masculinum;
            }
        }

        /// <summary>
        ///  Je certifikát platný (v aktuálním čase).
        /// </summary>
        public bool IsValid
        {
            get
            {
                // NotBefore and NotAfter are in local time, so the comparison uses DateTime.Now.
                // The certificate is valid when NotBefore <= now < NotAfter. The NotAfter instant
                // itself already counts as expired.
                DateTime now = DateTime.Now;
                if (this.NotBefore.CompareTo(now) > 0)
                    return false;
                if (this.NotAfter.CompareTo(now) <= 0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Je certifikát určen k autentizaci.
        /// </summary>
        public bool IsForAuthentication
        {
            get
            {
                if (this.Extensions == null)
                    return false;

                // True on the first extension whose OID equals OID.AUTHENTICATION. Extensions
                // without an OID are skipped.
                for (int i = 0; i < this.Extensions.Count; ++i)
                {
                    if (this.Extensions[i].Oid == null)
                        continue;
                    if (this.Extensions[i].Oid.Value.Equals(OID.AUTHENTICATION))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Je certifikát určen k šifrování.
        /// </summary>
        public bool IsForCiphering
        {
            get
            {
                if (this.Extensions == null)
                    return false;

                // Same scan as IsForAuthentication, but matching OID.CIPHERING.
                for (int i = 0; i < this.Extensions.Count; ++i)
                {
                    if (this.Extensions[i].Oid == null)
                        continue;
                    if (this.Extensions[i].Oid.Value.Equals(OID.CIPHERING))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Get AuthMode for generated / retrieved certificate
        /// </summary>
        public EAuthMode AuthMode { get; }

        /// <summary>
        /// Gets AuthMode as string for GUI
        /// </summary>
        public string AuthModeString
        {
            get
            {
                // Returns an empty string for any value outside the two members.
                if (AuthMode == EAuthMode.KEY602)
                    return Core.Properties.Resources.HSM_AuthMode_602Key;
                else if (AuthMode == EAuthMode.PIN)
                    return Core.Properties.Resources.HSM_AuthMode_PIN;

                return String.Empty;
            }
        }

        /// <summary>
        /// Vrátí textovou reprezentaci pro zobrazení v seznamech či tabulkách.
        /// </summary>
        /// <returns>Textová reprezentace</returns>
        public string GetSubjectStringForListing()
        {
            //hledáme CN, pokud existuje, tak se musíme postarat o doplnění OU a O
            Dictionary<string, string> dict = QuameLor.Core.Util.ParseDNStringAttributes(
                OID.OIDsToAliases(this.SubjectName.Name), true
                );
            // OIDs are turned into aliases before parsing, so the keys can be looked up by DN_CN,
            // DN_O and DN_OU.
            string cn;
            // An empty CN counts as missing, and the whole subject DN is returned unchanged.
            if (!dict.TryGetValue(OID.Aliases.CN, out cn) || string.IsNullOrEmpty(cn))
            {
                //neexistuje CN, tak vrátíme celé DN
                return this.SubjectName.Name;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(cn);

            string o;
            dict.TryGetValue(OID.Aliases.O, out o);
            string ou;
            // For example, CN=A, OU=B, O=C gives "A (B, C)". CN=A, O=C gives "A (C)". CN=A alone
            // gives "A". An empty OU is treated like a missing one.
            if (dict.TryGetValue(OID.Aliases.OU, out ou) && !string.IsNullOrEmpty(ou))
            {
                sb.Append(" (" + ou);
                if (!string.IsNullOrEmpty(o))
                    sb.Append(", " + o);
                sb.Append(")");
            }
            else if (!string.IsNullOrEmpty(o))
            {
                sb.Append(" (" + o + ")");
            }

            return sb.ToString();
        }
    }
}
