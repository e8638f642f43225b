/*
 * Reads fields of an X509Certificate2 for display and classification. Subject and issuer
 * attributes are pulled by scanning the formatted distinguished-name strings. The named getters
 * fall back from the short attribute name to its numeric OID spelling when the first lookup yields
 * nothing. The qualified-certificate checks locate the QCStatements extension, parse its raw bytes
 * with ASN1Parser and map the QcType OID to QualifiedCertificateType. IsQcSign, IsQcSeal and
 * IsPublic each rerun that parse. Parse and key-access exceptions are logged through Logger and
 * returned as Unknown or null.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using QuameLor.Core;
using QuameLor.Core.ASN1;
using QuameLor.Core.Logging;

namespace QuameLor.Core.ClassExtensions
{
    public static partial class X509Certificate2Extension
    {
        /// <summary>
        /// Uses the framework's SimpleName lookup rather than the string scanner below; forIssuer
        /// switches from the subject name to the issuer name.
        /// </summary>
        public static string GetCN(this X509Certificate2 cert, bool forIssuer = false)
        {
            return cert.GetNameInfo(X509NameType.SimpleName, forIssuer);
        }

        public static string GetSubjectAttr(this X509Certificate2 cert, string attr)
        {
            if (attr == null)
            {
                return null;
            }

            StringBuilder builder = new StringBuilder();
            // Both sides are lowercased, so the match ignores case; it finds the first occurrence
            // of "attr=" anywhere in the subject string, and index is then moved onto the value.
            // Example: Subject "CN=Test, O=Lab" with attr "CN" finds index 0, which advances to 3
            // and yields "Test".
            int index = cert.Subject.ToLower().IndexOf(attr.ToLower() + "=");
            if (index >= 0)
            {
                bool isQuoted = false;
                index += attr.Length + 1;
                // A value that opens with a double quote is read up to the closing quote, keeping
                // any commas inside it; an unquoted value stops at the next comma.
                if (cert.Subject[index] == '"')
                {
                    isQuoted = true;
                    index++;
                }
                while (index < cert.Subject.Length)
                {
                    if (!isQuoted && cert.Subject[index] == ',') break;
                    if (isQuoted && cert.Subject[index] == '"') break;
                    builder.Append(cert.Subject[index]);
                    index++;
                }
            }

            // A missing attribute gives an empty string, not null; null comes only from a null
            // attr.
            return builder.ToString();
        }

        /// <summary>
        /// Extrahuješ CommonName (zvykne byť uvedené len v Subject-e)
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static string GetSubjectCommonName(this X509Certificate2 cert)
        {
            // If the "CN=" form is absent or empty, the same attribute is retried under its OID
            // spelling, so a name that writes the attribute by OID still yields a value.
            var value = GetSubjectAttr(cert, "CN");
            if (string.IsNullOrEmpty(value)) value = GetSubjectAttr(cert, "2.5.4.3");
            return value;
        }

        /// <summary>
        /// Extrahuješ Organization (zvykne byť uvedené len v Subject-e)
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static string GetSubjectOrganization(this X509Certificate2 cert)
        {
            // Same two-step lookup as the common name, for the organization attribute and its OID
            // form.
            var value = GetSubjectAttr(cert, "O");
            if (string.IsNullOrEmpty(value)) value = GetSubjectAttr(cert, "2.5.4.10");
            return value;
        }

        /// <summary>
        /// Extrahuješ Organization Unit (zvykne byť uvedené len v Subject-e)
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static string GetSubjectOrganizationUnit(this X509Certificate2 cert)
        {
            var value = GetSubjectAttr(cert, "OU");
            if (string.IsNullOrEmpty(value)) value = GetSubjectAttr(cert, "2.5.4.11");
            return value;
        }
        
        public static string GetIssuerAttr(this X509Certificate2 cert, string attr)
        {
            if (attr == null)
            {
                return null;
            }

            StringBuilder builder = new StringBuilder();
            // Mirrors GetSubjectAttr on the Issuer string: case-insensitive search, optional
            // quoted value, stop at a comma or the closing quote, and an empty string when not
            // found.
            int index = cert.Issuer.ToLower().IndexOf(attr.ToLower() + "=");
            if (index >= 0)
            {
                bool isQuoted = false;
                index += attr.Length + 1;
                if (cert.Issuer[index] == '"')
                {
                    isQuoted = true;
                    index++;
                }
                while (index < cert.Issuer.Length)
                {
                    if (!isQuoted && cert.Issuer[index] == ',') break;
                    if (isQuoted && cert.Issuer[index] == '"') break;
                    builder.Append(cert.Issuer[index]);
                    index++;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Extrahuje Issuer CN (~ názov CA, ktorá vydala certifikát)
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static string GetIssuerCommonName(this X509Certificate2 cert)
        {
            // Tries CN first, then the OID spelling, as the subject getters do.
            string certvalue = GetIssuerAttr(cert, "CN");
            if (string.IsNullOrEmpty(certvalue)) certvalue = GetIssuerAttr(cert, "2.5.4.3");
            return certvalue;
        }
        
        /// <summary>
        /// Extrahuje Issuer Organization (~ názov CA, ktorá vydala certifikát)
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static string GetIssuerOrganization(this X509Certificate2 cert)
        {
            var certvalue = GetIssuerAttr(cert, "O");
            if (string.IsNullOrEmpty(certvalue)) certvalue = GetIssuerAttr(cert, "2.5.4.10");
            return certvalue;
        }
        
        /// <summary>
        /// Extrahuje Issuer Organization Unit (~ názov CA, ktorá vydala certifikát)
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static string GetIssuerOrganizationUnit(this X509Certificate2 cert)
        {
            string certvalue = GetIssuerAttr(cert, "OU");
            if (string.IsNullOrEmpty(certvalue)) certvalue = GetIssuerAttr(cert, "2.5.4.11");
            return certvalue;
        }

        /// <summary>
        /// Walks the extension list and returns the enumerator itself, positioned on the
        /// QCStatements extension so callers read it through Current. The result is null when the
        /// certificate or its extension collection is null, or when no extension has that OID. Only
        /// the first match is reached.
        /// </summary>
        public static X509ExtensionEnumerator FindQCStatements(this X509Certificate2 cert)
        {
            var enumerator = cert?.Extensions?.GetEnumerator();
            while (enumerator != null && enumerator.MoveNext())
            {
                if ("1.3.6.1.5.5.7.1.3" == enumerator.Current?.Oid?.Value)
                {
                    return enumerator;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns qualified certificate type based on the QcType statement of QCStatements extension.
        /// 0.4.0.1862.1.6.1 - esign
        /// 0.4.0.1862.1.6.2 - eseal
        /// 0.4.0.1862.1.6.3 - web
        /// If there is no QCStatements extension, null is returned.
        /// </summary>
        /// <param name="cert"></param>
        /// <returns>ESIGN, ESEAL, WEB, Unknown or null</returns>
        public static QualifiedCertificateType? GetQCType(this X509Certificate2 cert)
        {
            // The type pattern null-checks and names the enumerator. A certificate without the
            // extension falls through to null, while one that has it always gets a non-null type,
            // at worst Unknown.
            if (FindQCStatements(cert) is X509ExtensionEnumerator enumerator)
            {
                try
                {
                    // RawData holds the encoded bytes of the QCStatements extension value, which
                    // the parser walks below.
                    var data = enumerator.Current?.RawData;
                    // Takes the object right after the 0.4.0.1862.1.6 (QcType) identifier and accepts it
                    // only if it is an object identifier.
                    var o = ASN1Parser.GetObject(ref data)?.FindInnerObjectByOID("0.4.0.1862.1.6")?.GetNextInnerObject() as ASN1ObjectIdentifier;
                    if (o != null)
                    {
                        switch (o.OIDStr)
                        {
                            case "0.4.0.1862.1.6.1": // QCStatement-1 (6) qct-esign (1)
                                return QualifiedCertificateType.ESIGN;
                            case "0.4.0.1862.1.6.2": // QCStatement-1 (6) qct-eseal (2)
                                return QualifiedCertificateType.ESEAL;
                            case "0.4.0.1862.1.6.3": // QCStatement-1 (6) qct-web (3)
                                return QualifiedCertificateType.WEB;
                        }
                    }
                    // Reached when the QcType statement is missing, is not an OID, or holds an OID
                    // outside the three cases; all of these end as Unknown.
                    Logger.Log("Could not get qualified cert statement from QCStatement OID", Logger.Verbosity.DEFAULT);
                }
                catch (System.Exception e)
                {
                    // Any parse failure is logged with the certificate's simple name and also ends
                    // as Unknown.
                    Logger.Log("Exception ocurred while getting QCStatements OID from certificate "+ cert.GetNameInfo(X509NameType.SimpleName, false) + ": " + e, Logger.Verbosity.DEFAULT);
                }
                return QualifiedCertificateType.Unknown;
            }
            return null;
        }

        /// <summary>
        /// Each call parses the extension again; IsPublic can trigger two parses.
        /// </summary>
        public static bool IsQcSign(this X509Certificate2 cert)
        {
            return cert.GetQCType() == QualifiedCertificateType.ESIGN;
        }

        public static bool IsQcSeal(this X509Certificate2 cert)
        {
            return cert.GetQCType() == QualifiedCertificateType.ESEAL;
        }

        /// <summary>
        /// True for a certificate with no QCStatements, an Unknown type or the WEB type, that is,
        /// anything that is not esign or eseal.
        /// </summary>
        public static bool IsPublic(this X509Certificate2 cert)
        {
            return !cert.IsQcSign() && !cert.IsQcSeal(); ;
        }

        /// <summary>
        /// Try to get the provider name of the certificate's private key
        /// </summary>
        /// <param name="cert"></param>
        /// <returns>Provider name or null</returns>
        public static string GetProviderName(this X509Certificate2 cert)
        {
            // Only CSP-backed RSA and DSA private keys yield a provider name; other key types fall
            // through to null, and exceptions raised while reading the key are logged and also
            // give null.
            try
            {
                if (cert.HasPrivateKey)
                {
                    switch (cert.PrivateKey)
                    {
                        case RSACryptoServiceProvider rsa:
                            return rsa.CspKeyContainerInfo?.ProviderName;
                        case DSACryptoServiceProvider dsa:
                            return dsa.CspKeyContainerInfo?.ProviderName;
                    }
                }
            }
            catch (System.Exception e)
            {
                Logger.Log("Exception ocurred while getting provider name from certificate " + cert.GetNameInfo(X509NameType.SimpleName, false) + ": " + e, Logger.Verbosity.DEFAULT);
            }
            return null;
        }

        /// <summary>
        /// Compares the current local time with NotBefore and NotAfter, which X509Certificate2
        /// reports in local time. comparison is -1 before the validity period, 1 at or after
        /// NotAfter, and 0 inside it. The NotBefore instant counts as valid and the NotAfter
        /// instant as expired.
        /// </summary>
        public static bool IsValid(this X509Certificate2 cert, out int comparison)
        {
            var now = System.DateTime.Now;

            if (now.CompareTo(cert.NotBefore) < 0)
            {
                comparison = -1;
                return false;
            }
            if (now.CompareTo(cert.NotAfter) >= 0)
            {
                comparison = 1;
                return false;
            }
            comparison = 0;
            return true;
        }
    }
}
