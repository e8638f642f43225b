/*
 * Collects dotted OBJECT IDENTIFIER texts for name attributes, CMS and timestamp structures,
 * digest and RSA algorithms and qualified-certificate statements, plus short RDN alias names, and
 * static helpers that convert between these forms. StringToBytes and BytesToString convert between
 * dotted text and the base-128 content bytes of an encoded OID. Is compares encoded bytes with
 * dotted text by decoding the bytes first. GetFieldNameByOID, OIDsToAliases and AliasToOID map
 * OIDs, RDN text and aliases through fixed StringTable entries. No state is kept between calls.
 */
using CertificateFilters;
using QuameLor.Core.ClassExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QuameLor.Core.ASN1
{
    public class OID
    {
        #region OID values
        /// <summary>
        /// Some names share values: UID with UserId, ASN1LIB_ATTRIBUTE_MESSAGE_DIGEST with
        /// MessageDigest, and ASN1LIB_ATTRIBUTE_CONTENT_INFO with SignedData. A comparison by value
        /// cannot tell those names apart.
        /// </summary>
        public const string UserId = "0.9.2342.19200300.100.1.1";
        public const string DomainComponent = "0.9.2342.19200300.100.1.25";
        public const string Email = "1.2.840.113549.1.9.1";
        public const string UnstructuredName = "1.2.840.113549.1.9.2";
        public const string UnstructuredAddress = "1.2.840.113549.1.9.8";
        public const string SignedData = "1.2.840.113549.1.7.2";
        public const string UnsignedAttrsTSToken = "1.2.840.113549.1.9.16.2.14";
        public const string TSTInfo = "1.2.840.113549.1.9.16.1.4";
        public const string ArchiveTimeStampV3 = "0.4.0.1733.2.4";
        public const string CommonName = "2.5.4.3";
        public const string Surname = "2.5.4.4";
        public const string SerialNumber = "2.5.4.5";
        public const string Country = "2.5.4.6";
        public const string Locality = "2.5.4.7";
        public const string StateOrProvince = "2.5.4.8";
        public const string StreetAddress = "2.5.4.9";
        public const string Organization = "2.5.4.10";
        public const string OrganizationUnit = "2.5.4.11";
        public const string Title = "2.5.4.12";
        public const string GivenName = "2.5.4.42";
        public const string Initials = "2.5.4.43";
        /// <summary>
        /// Qualified-certificate OIDs: the statements extension itself, then statements under
        /// 0.4.0.1862.1, with QCTYPE_ESIGN, QCTYPE_ESEAL and QCTYPE_WEB as arcs 1 to 3 under
        /// QCTYPE.
        /// </summary>
        public const string QC_STATEMENTS = "1.3.6.1.5.5.7.1.3";
        public const string QC_COMPLIANCE = "0.4.0.1862.1.1";
        public const string QCSD = "0.4.0.1862.1.4";
        public const string QCTYPE = "0.4.0.1862.1.6";
        public const string QCTYPE_ESIGN = "0.4.0.1862.1.6.1";
        public const string QCTYPE_ESEAL = "0.4.0.1862.1.6.2";
        public const string QCTYPE_WEB = "0.4.0.1862.1.6.3";
        public const string MessageDigest = "1.2.840.113549.1.9.4";
        public const string PKCS7Data = "1.2.840.113549.1.7.1";
        public const string CMSAlgorithmProtection = "1.2.840.113549.1.9.52";
        public const string RSA = "1.2.840.113549.1.1.1";
        public const string RSASSA_PSS = "1.2.840.113549.1.1.10";
        public const string RSAES_OAEP = "1.2.840.113549.1.1.7";
        public const string MGF1 = "1.2.840.113549.1.1.8";

        /// <summary>
        /// Digest algorithm OIDs, followed by RSA signature algorithms that each pair RSA with a
        /// digest.
        /// </summary>
        public const string DGST_SHA1 = "1.3.14.3.2.26";
        public const string DGST_SHA224 = "2.16.840.1.101.3.4.2.4";
        public const string DGST_SHA256 = "2.16.840.1.101.3.4.2.1";
        public const string DGST_SHA3_256 = "2.16.840.1.101.3.4.2.8";
        public const string DGST_SHA3_384 = "2.16.840.1.101.3.4.2.9";
        public const string DGST_SHA3_512 = "2.16.840.1.101.3.4.2.10";
        public const string DGST_SHA384 = "2.16.840.1.101.3.4.2.2";
        public const string DGST_SHA512 = "2.16.840.1.101.3.4.2.3";
        public const string SHA1WithRSA = "1.2.840.113549.1.1.5";
        public const string SHA256WithRSA = "1.2.840.113549.1.1.11";
        public const string SHA384WithRSA = "1.2.840.113549.1.1.12";
        public const string SHA512WithRSA = "1.2.840.113549.1.1.13";
        public const string SHA224WithRSA = "1.2.840.113549.1.1.14";

        public const string MPSV_IDENTIFIER = "1.3.6.1.4.1.11801.2.1";
        public const string QC_PKIXQCSYNTAX_V2 = "1.3.6.1.5.5.7.11.2";
        public const string QC_ETSI_NATURAL_PERSON_SEMANTICS = "0.4.0.194121.1.1";

        public const string UID = "0.9.2342.19200300.100.1.1";
        public const string DocumentSigning = "1.3.6.1.4.1.311.10.3.12";
        // key purposes (extended key usage, RFC 5280): id-kp-clientAuth and id-kp-emailProtection,
        // the purposes TElX509CertificateExtension.IsForClientAuthentication/IsForCiphering test
        public const string AUTHENTICATION = "1.3.6.1.5.5.7.3.2";
        public const string CIPHERING = "1.3.6.1.5.5.7.3.4";

        /// <summary>
        /// Attributes whose OCTET STRING content is itself parsed as ASN.1 (message digest, signing
        /// certificate v2, signed data).
        /// </summary>
        public const string ASN1LIB_ATTRIBUTE_MESSAGE_DIGEST = "1.2.840.113549.1.9.4";
        public const string ASN1LIB_ATTRIBUTE_SIGNING_CERTIFICATE_V2 = "1.2.840.113549.1.9.16.2.47";
        public const string ASN1LIB_ATTRIBUTE_CONTENT_INFO = "1.2.840.113549.1.7.2";

        #endregion


        #region Aliases
        /// <summary>
        /// Short RDN attribute names; each value is simply the name itself, and no OID is attached
        /// to it here.
        /// </summary>
        public static class Aliases
        {
            public const string C = "C";
            public const string CN = "CN";
            public const string DC = "DC";
            public const string E = "E";
            public const string G = "G";
            public const string I = "I";
            public const string L = "L";
            public const string O = "O";
            public const string OU = "OU";
            public const string S = "S";
            public const string SERIALNUMBER = "SERIALNUMBER";
            public const string SN = "SN";
            public const string STREET = "STREET";
            public const string STREETADDRESS = "STREETADDRESS";
            public const string T = "T";
            public const string UNSTRUCTUREDADDRESS = "UNSTRUCTUREDADDRESS";
            public const string UNSTRUCTUREDNAME = "UNSTRUCTUREDNAME";
            public const string UID = "UID";
        }
        #endregion

        /// <summary>
        /// Takes encoded OID bytes, not dotted text. It checks them against the library's
        /// certificate OID constants in this order: common name, country, locality, state or
        /// province, organization, organizational unit and email. It returns the StringTable entry
        /// paired with the first match; any other OID, such as Surname, gives null.
        /// </summary>
        public static string GetFieldNameByOID(byte[] OID)
        {
            if (SBBufferUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_COMMON_NAME))
                return StringTable.Get(284045);
            if (SBBufferUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_COUNTRY))
                return StringTable.Get(284066);
            if (SBBufferUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_LOCALITY))
                return StringTable.Get(284081);
            if (SBBufferUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_STATE_OR_PROVINCE))
                return StringTable.Get(284098);
            if (SBBufferUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_ORGANIZATION))
                return StringTable.Get(284129);
            if (SBBufferUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_ORGANIZATION_UNIT))
                return StringTable.Get(284154);
            if (SBBufferUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_EMAIL))
                return StringTable.Get(284187);
            return null;
        }

        /// <summary>
        /// Decodes the content bytes of an OBJECT IDENTIFIER (without tag or length) into its arcs
        /// and joins them with the separator stored in StringTable. Null gives null; an empty array
        /// throws IndexOutOfRangeException at bytes[0].
        /// </summary>
        public static string BytesToString(byte[] bytes)
        {
            if (bytes == null)
                return null;
            List<int> parts = new List<int>();
            // The first byte packs two arcs as 40 * first + second; for example, 0x2A (42) splits
            // into 1 and 2.
            int firstByte = Convert.ToInt32(bytes[0]);
            parts.Add(firstByte / 40);
            parts.Add(firstByte % 40);
            int i = 1;
            try
            {
                while (i < bytes.Length)
                {
                    int byteValue = Convert.ToInt32(bytes[i]);
                    // A byte below 0x80 is a whole arc. Otherwise the arc is base-128, and a set
                    // high bit means another byte follows.
                    if (byteValue <= 0x7F)
                    {
                        parts.Add(byteValue);
                    }
                    else
                    {
                        // Traced for 0x86 0xF7 0x0D: the arc starts at 6, shifting and adding 0x77
                        // gives 887, and shifting and adding 0x0D gives 113549. The loop then
                        // stops because 0x0D has no high bit. An arc cut off at the end of the
                        // array throws IndexOutOfRangeException.
                        int arc = byteValue & 0x7F;
                        byte b;
                        do
                        {
                            arc <<= 7;
                            i++;
                            b = bytes[i];
                            arc |= b & 0x7F;
                        } while (b >= 0x80);
                        parts.Add(arc);
                    }
                    // Steps past the last byte of the arc just read; the inner loop has already
                    // advanced i over the continuation bytes.
                    i++;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return string.Join(StringTable.Get(23126), parts);
        }

        /// <summary>
        /// Encodes dotted text into OID content bytes, the form BytesToString reads back, after
        /// trimming spaces and dots from both ends. A null string throws at Trim, and a non-numeric
        /// arc throws FormatException. A single arc such as "1" yields an empty array, because the
        /// combined first byte is only added at the second arc.
        /// </summary>
        public static byte[] StringToBytes(string oid)
        {
            string[] parts = oid.Trim(new char[] { ' ', '.' }).Split('.');
            byte[] result = null;
            ArrayList bytes = new ArrayList();
            int firstArc = 0;
            int arc = 0;
            int i = 0;
            for (i = 0; i < parts.Length; i++)
            {
                if (i == 0)
                    firstArc = int.Parse(parts[0]);
                else if (i == 1)
                    bytes.Add(40 * firstArc + int.Parse(parts[1]));
                else
                {
                    arc = int.Parse(parts[i]);
                    if (arc < 128)
                        bytes.Add(arc);
                    else
                    {
                        // An arc of 128 or more is written base-128: the lowest 7-bit group is
                        // added first, and each higher group is inserted before it with the high
                        // bit set. For 840, 72 is added, then 6 is inserted as 134, giving 0x86
                        // 0x48.
                        int start = bytes.Count;
                        bytes.Add(arc % 128);
                        arc /= 128;
                        while (arc > 0)
                        {
                            bytes.Insert(start, 128 + (arc % 128));
                            arc /= 128;
                        }
                    }
                }
            }
            // The ArrayList holds boxed ints, which Convert.ToByte turns into the result bytes.
            result = new byte[bytes.Count];
            for (i = 0; i < bytes.Count; i++)
                result[i] = Convert.ToByte(bytes[i]);
            return result;
        }

        /// <summary>
        /// Runs a fixed list of StringTable search-and-replace pairs over the whole RDN text, in
        /// order, so each replacement sees the result of the earlier ones. Reordering the list can
        /// change the output. Null returns null.
        /// </summary>
        public static string OIDsToAliases(string rdn)
        {
            if (rdn == null)
                return null;
            rdn = rdn.Replace(StringTable.Get(284198), StringTable.Get(284241));
            rdn = rdn.Replace(StringTable.Get(284246), StringTable.Get(284263));
            rdn = rdn.Replace(StringTable.Get(284270), StringTable.Get(284287));
            rdn = rdn.Replace(StringTable.Get(284294), StringTable.Get(284311));
            rdn = rdn.Replace(StringTable.Get(284338), StringTable.Get(284355));
            rdn = rdn.Replace(StringTable.Get(284360), StringTable.Get(284377));
            rdn = rdn.Replace(StringTable.Get(284382), StringTable.Get(284399));
            rdn = rdn.Replace(StringTable.Get(284404), StringTable.Get(284421));
            rdn = rdn.Replace(StringTable.Get(284436), StringTable.Get(284455));
            rdn = rdn.Replace(StringTable.Get(284460), StringTable.Get(284479));
            rdn = rdn.Replace(StringTable.Get(284486), StringTable.Get(284505));
            rdn = rdn.Replace(StringTable.Get(284510), StringTable.Get(284529));
            rdn = rdn.Replace(StringTable.Get(284534), StringTable.Get(284553));
            rdn = rdn.Replace(StringTable.Get(284558), StringTable.Get(284611));
            rdn = rdn.Replace(StringTable.Get(284620), StringTable.Get(284675));
            rdn = rdn.Replace(StringTable.Get(284682), StringTable.Get(284725));
            rdn = rdn.Replace(StringTable.Get(284760), StringTable.Get(284803));
            // When the rewritten text starts with that StringTable value, its first character is
            // removed.
            if (rdn.StartsWith(StringTable.Get(37969)))
                rdn = rdn.Substring(1);
            return rdn;
        }

        /// <summary>
        /// Maps an alias to OID text through StringTable pairs, checked in order with
        /// EqualsIgnoreCase; the first match wins. Null, empty or whitespace input, and an alias
        /// that matches none of the pairs, all return null.
        /// </summary>
        public static string AliasToOID(string alias)
        {
            if (!string.IsNullOrWhiteSpace(alias))
            {
                if (alias.EqualsIgnoreCase(StringTable.Get(284844)))
                    return StringTable.Get(284851);
                if (alias.EqualsIgnoreCase(StringTable.Get(284902)))
                    return StringTable.Get(284907);
                if (alias.EqualsIgnoreCase(StringTable.Get(284960)))
                    return StringTable.Get(284963);
                if (alias.EqualsIgnoreCase(StringTable.Get(285004)))
                    return StringTable.Get(285037);
                if (alias.EqualsIgnoreCase(StringTable.Get(285078)))
                    return StringTable.Get(285117);
                if (alias.EqualsIgnoreCase(StringTable.Get(144154)))
                    return StringTable.Get(273894);
                if (alias.EqualsIgnoreCase(StringTable.Get(285158)))
                    return StringTable.Get(285163);
                if (alias.EqualsIgnoreCase(StringTable.Get(285178)))
                    return StringTable.Get(285203);
                if (alias.EqualsIgnoreCase(StringTable.Get(285218)))
                    return StringTable.Get(284015);
                if (alias.EqualsIgnoreCase(StringTable.Get(285221)))
                    return StringTable.Get(284030);
                if (alias.EqualsIgnoreCase(StringTable.Get(285224)))
                    return StringTable.Get(285227);
                // Two different aliases map to the same OID here.
                if (alias.EqualsIgnoreCase(StringTable.Get(285242)) || alias.EqualsIgnoreCase(StringTable.Get(285255)))
                    return StringTable.Get(285282);
                if (alias.EqualsIgnoreCase(StringTable.Get(41085)))
                    return StringTable.Get(273909);
                if (alias.EqualsIgnoreCase(StringTable.Get(144159)))
                    return StringTable.Get(273926);
                if (alias.EqualsIgnoreCase(StringTable.Get(42779)))
                    return StringTable.Get(285297);
                if (alias.EqualsIgnoreCase(StringTable.Get(2665)))
                    return StringTable.Get(285314);
                if (alias.EqualsIgnoreCase(StringTable.Get(285331)))
                    return StringTable.Get(285334);
            }
            return null;
        }

        /// <summary>
        /// Decodes oid_bytes with BytesToString and compares the result to oid_str with the
        /// ordinal, case-sensitive string.Equals, so separators must match exactly. A null oid_str
        /// returns false before any decoding. Null bytes decode to null and also compare false,
        /// while an empty array throws.
        /// </summary>
        public static bool Is(byte[] oid_bytes, string oid_str)
        {
            if (oid_str != null)
            {
                return oid_str.Equals(OID.BytesToString(oid_bytes));
            }
            return false;
        }
    }
}
