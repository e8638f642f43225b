/*
 * Reads certificate details for display and classification. Subject and issuer attributes are cut
 * out of the name strings by text search, with a dotted-OID fallback when the short attribute name
 * finds nothing. Qualified-certificate checks find the extension with OID 1.3.6.1.5.5.7.1.3
 * through GetExtensionEnumerator, parse its raw bytes with ASN1Parser and look for statement OIDs
 * inside. IsQcSign, IsQcSeal and IsPublic build on GetQCType, so each call parses the extension
 * again. Parse errors are logged and turned into Unknown, false or null rather than thrown.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using QuameLor.Core.ASN1;

namespace QuameLor.Core.ClassExtensions
{
    public static class X509Certificate2Extension
    {
        #region Standard X509
        
        /// <summary>
        /// Uses the framework's SimpleName lookup on the subject, or on the issuer when forIssuer
        /// is true.
        /// </summary>
        public static string GetCN(this X509Certificate2 cert, bool forIssuer = false) =>
            cert.GetNameInfo(X509NameType.SimpleName, forIssuer);
        
        public static string GetSubjectAttr(this X509Certificate2 cert, string attr)
        {
            if (attr == null) return null;
            StringBuilder sb = new StringBuilder();
            // The search ignores case and takes the first occurrence of the attribute name
            // followed by '=', so "cn" matches "CN="; a missing attribute gives an empty string,
            // and a null attr gives null.
            int pos = cert.Subject.ToLower().IndexOf(attr.ToLower()+"=");
            if (pos >= 0)
            {
                var needEndBracket = false;
                pos = pos + attr.Length + 1;
                // A value opening with a double quote is read up to the closing quote, so commas
                // inside it are kept; an unquoted value ends at the next comma or the end of the
                // string. Example: Subject "CN=Test, O=Org" with attr "cn" yields "Test", and
                // O="A, B" yields A, B.
                if (cert.Subject[pos] == '"')
                {
                    needEndBracket = true;
                    pos += 1;
                }
                while (pos < cert.Subject.Length && (needEndBracket && cert.Subject[pos] != '"' || 
                                                     cert.Subject[pos] != ',') )
                {
                    // For a quoted value the loop condition stays true at the closing quote, so
                    // this break is what ends the value there.
                    if((cert.Subject[pos] == '"' && needEndBracket) ||
                       (cert.Subject[pos] == ',' && !needEndBracket))
                        break;
                        
                    sb.Append(cert.Subject[pos]);
                    pos++;
                }
            }

            return sb.ToString();
        }
        
        public static string GetSubjectCommonName(this X509Certificate2 cert)
        {
            // Falls back to the dotted OID form when the short name is absent; if neither is
            // present the result is an empty string, not null.
            var cn = cert.GetSubjectAttr("cn");
            if(string.IsNullOrEmpty(cn))
                cn = cert.GetSubjectAttr("2.5.4.3");
            return cn;
        }
        
        public static string GetSubjectOrganization(this X509Certificate2 cert)
        {
            var o = cert.GetSubjectAttr("o");
            if(string.IsNullOrEmpty(o))
                o = cert.GetSubjectAttr("2.5.4.10");
            return o;
        }
        
        public static string GetSubjectOrganizationUnit(this X509Certificate2 cert)
        {
            var ou = cert.GetSubjectAttr("ou");
            if(string.IsNullOrEmpty(ou))
                ou = cert.GetSubjectAttr("2.5.4.11");
            return ou;
        }

        /// <summary>
        /// Mirrors GetSubjectAttr step for step but reads cert.Issuer.
        /// </summary>
        public static string GetIssuerAttr(this X509Certificate2 cert, string attr)
        {
            if (attr == null) return null;
            StringBuilder sb = new StringBuilder();
            int pos = cert.Issuer.ToLower().IndexOf(attr.ToLower() + "=");
            if (pos >= 0)
            {
                var needEndBracket = false;
                pos = pos + attr.Length + 1;
                if (cert.Issuer[pos] == '"')
                {
                    needEndBracket = true;
                    pos += 1;
                }
                while (pos < cert.Issuer.Length && (needEndBracket && cert.Issuer[pos] != '"' || cert.Issuer[pos] != ','))
                {
                    if((cert.Issuer[pos] == '"' && needEndBracket) ||
                       (cert.Issuer[pos] == ',' && !needEndBracket))
                        break;
                    sb.Append(cert.Issuer[pos]);
                    pos++;
                }
            }

            return sb.ToString();
        }
        
        public static string GetIssuerCommonName(this X509Certificate2 cert)
        {
            // Same short-name then OID lookup as the subject helpers, applied to the Issuer
            // string.
            var cn = cert.GetIssuerAttr("cn");
            if(string.IsNullOrEmpty(cn))
                cn = cert.GetIssuerAttr("2.5.4.3");
            return cn;
        }
        
        public static string GetIssuerOrganization(this X509Certificate2 cert)
        {
            var o = cert.GetIssuerAttr("o");
            if(string.IsNullOrEmpty(o))
                o = cert.GetIssuerAttr("2.5.4.10");
            return o;
        }
        
        public static string GetIssuerOrganizationUnit(this X509Certificate2 cert)
        {
            var ou = cert.GetIssuerAttr("ou");
            if(string.IsNullOrEmpty(ou))
                ou = cert.GetIssuerAttr("2.5.4.11");
            return ou;
        }
        #endregion

        /// <summary>
        /// Returns the enumerator positioned on the first extension whose OID is 1.3.6.1.5.5.7.1.3,
        /// so callers read it through Current; a null certificate, no extensions or no match give
        /// null.
        /// </summary>
        private static X509ExtensionEnumerator GetExtensionEnumerator(X509Certificate2 cert)
        {
            var extEnum = cert?.Extensions?.GetEnumerator();
            if (extEnum != null)
            {
                while (extEnum.MoveNext())
                {
                    if ("1.3.6.1.5.5.7.1.3".Equals(extEnum.Current?.Oid?.Value))
                        return extEnum;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Returns null when that extension is absent, ESIGN, ESEAL or WEB when the OID after the
        /// QcType statement matches, and Unknown for other content, missing raw data or a parse
        /// error.
        /// </summary>
        public static QualifiedCertificateType? GetQCType(this X509Certificate2 cert)
        {
            var extEnum = GetExtensionEnumerator(cert);
            if (extEnum == null)
                return null;
              
            try
            {
                var certBytes = extEnum.Current?.RawData;
                if (certBytes != null)
                {
                    // Takes the first object that follows the QcType statement OID and compares it
                    // with the three QcType OIDs.
                    if (ASN1Parser.GetObject(ref certBytes, 0)
                        ?.FindInnerObjectByOID("0.4.0.1862.1.6", true)?.GetNextInnerObject()//QcType
                        is ASN1ObjectIdentifier obj)
                    {
                        if ("0.4.0.1862.1.6.1".Equals(obj.OIDStr))
                            return QualifiedCertificateType.ESIGN;
                        if ("0.4.0.1862.1.6.2".Equals(obj.OIDStr))
                            return QualifiedCertificateType.ESEAL;
                        if ("0.4.0.1862.1.6.3".Equals(obj.OIDStr))
                            return QualifiedCertificateType.WEB;
                    }
                }
                else
                {
                    Logger.Log("There is no data raw");
                }
            }
            catch (Exception e)
            {
                // cert is non-null here because a null certificate already returned null through
                // GetExtensionEnumerator.
                Logger.Log("Error determine cert type of " + cert.GetNameInfo(X509NameType.SimpleName, false) + ": " + e);
            }

            return QualifiedCertificateType.Unknown;
        }
        
        /// <summary>
        /// Reports true only when the parsed extension contains the QcCompliance OID; no extension,
        /// no raw data or a parse error give false.
        /// </summary>
        public static bool IsQualified(this X509Certificate2 cert)
        {
            var extEnum = GetExtensionEnumerator(cert);
            if (extEnum != null)
            {
                try
                {
                    var certBytes = extEnum.Current?.RawData;
                    if (certBytes != null)
                    {
                        var qcStatement = ASN1Parser.GetObject(ref certBytes);
                        // The second argument of FindInnerObjectByOID matches the one used in
                        // GetQCType.
                        var qcCompliance = qcStatement.FindInnerObjectByOID("0.4.0.1862.1.1", true);//QcCompliance
                        return qcCompliance != null;
                    }
                    else
                    {
                        Logger.Log("There is no data raw");
                    }
                }
                catch (Exception e)
                {
                    Logger.Log("Error determine qualification of " + cert.GetNameInfo(X509NameType.SimpleName, false) +": " + e);
                }
            }

            return false;
        }
        
        
        /// <summary>Checks if certificate is a qualified certificate for electronic signatures</summary>
        public static bool IsQcSign(this X509Certificate2 cert) =>
            cert.GetQCType() == QualifiedCertificateType.ESIGN;

        /// <summary>Checks if certificate is a qualified certificate for electronic seals</summary>
        public static bool IsQcSeal(this X509Certificate2 cert) =>
            cert.GetQCType() == QualifiedCertificateType.ESEAL;
        
        /// <summary>
        /// True whenever the type is neither ESIGN nor ESEAL, which includes WEB, Unknown and
        /// certificates without the extension.
        /// </summary>
        public static bool IsPublic(this X509Certificate2 cert) =>
            !IsQcSign(cert) && !IsQcSeal(cert);

        /// <summary>
        /// Only keys exposed as RSA or DSA CryptoServiceProvider objects yield a provider name;
        /// other key types, no private key, or an exception while reading PrivateKey give null.
        /// </summary>
        public static string GetProviderName(this X509Certificate2 cert)
        {
            try
            {
                if (cert.HasPrivateKey)
                {
                    switch (cert.PrivateKey)
                    {
                        case System.Security.Cryptography.RSACryptoServiceProvider rsaProvider:
                            return rsaProvider.CspKeyContainerInfo?.ProviderName;
                        case System.Security.Cryptography.DSACryptoServiceProvider dsaProvider:
                            return dsaProvider.CspKeyContainerInfo?.ProviderName;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Error determine cert provider of " + cert.GetNameInfo(X509NameType.SimpleName, false) + ": " + e);
            }

            return null;
        }
    }
}
