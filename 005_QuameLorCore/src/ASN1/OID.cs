/*
 * Converts object identifiers between DER content bytes, dotted-decimal strings and short
 * attribute names used in distinguished names. BytesToString and StringToBytes translate between
 * the byte and dotted forms. Is uses BytesToString to test encoded bytes against one of the dotted
 * constants declared here. OIDsToAliases rewrites every listed attribute OID in a
 * distinguished-name string into its alias by plain text replacement, and AliasToOID maps a single
 * alias back. GetFieldNameByOID gives a separate set of upper-case names by comparing raw bytes
 * against SBConstants values.
 */
using System;
using System.Collections.Generic;

namespace QuameLor.Core.ASN1
{
    public class OID
    {
        /// <summary>
        /// Dotted-decimal OID strings; compare them with encoded bytes through Is, which first
        /// decodes the bytes with BytesToString.
        /// </summary>
        public const string UserId = "0.9.2342.19200300.100.1.1";

        public const string DomainComponent = "0.9.2342.19200300.100.1.25";

        public const string Email = "1.2.840.113549.1.9.1";

        public const string UnstructuredName = "1.2.840.113549.1.9.2";

        public const string UnstructuredAddress = "1.2.840.113549.1.9.8";

        public const string SignedData = "1.2.840.113549.1.7.2";

        public const string TSTInfo = "1.2.840.113549.1.9.16.1.4";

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

        public const string RSASSA_PSS = "1.2.840.113549.1.1.10";

        public const string RSAES_OAEP = "1.2.840.113549.1.1.7";

        public const string MGF1 = "1.2.840.113549.1.1.8";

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

        public const string PELVITEC_IDENTIFIER = "1.3.6.1.4.1.11801.2.1";

        public OID()
        {
        }

        /// <summary>
        /// Maps seven attribute OIDs, given as raw encoded bytes, to upper-case short names by byte
        /// comparison with SBConstants values; any other OID gives null. These names differ from
        /// the OIDsToAliases aliases, for example CN against cn and E against E-mail.
        /// </summary>
        public static string GetFieldNameByOID(byte[] OID)
        {
            if (SBUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_COMMON_NAME))
            {
                return "CN";
            }
            else if (SBUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_COUNTRY))
            {
                return "C";
            }
            else if (SBUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_LOCALITY))
            {
                return "L";
            }
            else if (SBUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_STATE_OR_PROVINCE))
            {
                return "ST";
            }
            else if (SBUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_ORGANIZATION))
            {
                return "O";
            }
            else if (SBUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_ORGANIZATION_UNIT))
            {
                return "OU";
            }
            else if (SBUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_CERT_OID_EMAIL))
            {
                return "E";
            }

            return null;
        }

        /// <summary>
        /// Decodes DER OID content bytes into dotted form. The first byte carries two arcs as 40 *
        /// first + second, so 0x2A (42) gives 1.2. A null array gives null; an empty array throws
        /// IndexOutOfRangeException at bytes[0].
        /// </summary>
        public static string BytesToString(byte[] bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            List<int> list = new List<int>();
            int num = Convert.ToInt32(bytes[0]);
            list.Add(num / 40);
            list.Add(num % 40);
            try
            {
                for (int i = 1; i < bytes.Length; i++)
                {
                    int num2 = Convert.ToInt32(bytes[i]);
                    // A byte below 128 is a complete one-byte arc.
                    if (num2 <= 127)
                    {
                        list.Add(num2);
                        continue;
                    }

                    // A byte with the high bit set starts a base-128 arc. Each step shifts seven
                    // bits and adds the next byte's low seven bits, stopping at a byte below 128.
                    // For 0x86 0x48 this gives 6, then 6 << 7 | 72 = 840.
                    int num3 = num2 & 0x7F;
                    byte b;
                    do
                    {
                        num3 <<= 7;
                        // Advancing i here makes the outer loop resume after the arc's last byte.
                        // If the bytes end inside an arc, bytes[i] throws
                        // IndexOutOfRangeException, which the catch below passes on unchanged.
                        i++;
                        b = bytes[i];
                        num3 |= b & 0x7F;
                    }
                    while (b >= 128);

                    list.Add(num3);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return string.Join(".", list);
        }
        /// <summary>
        /// Encodes a dotted OID into DER content bytes, without tag or length. Spaces and dots are
        /// trimmed from both ends, and a null oid throws from Trim. Each arc is parsed with
        /// int.Parse, so a non-numeric arc throws FormatException. The first two arcs become one
        /// value, so 1.2.840.113549 gives 42, 134 72, 134 247 13. A single-arc string yields an
        /// empty array.
        /// </summary>
        public static byte[] StringToBytes(string oid)
        {
            string[] array = oid.Trim(' ', '.').Split('.');
            List<int> list = new List<int>();
            int first = 0;
            for (int i = 0; i < array.Length; i++)
            {
                if (i == 0)
                {
                    first = int.Parse(array[0]);
                }
                else if (i == 1)
                {
                    list.Add(40 * first + int.Parse(array[1]));
                }
                else
                {
                    int num2 = int.Parse(array[i]);
                    // Arcs below 128 take one byte. Larger arcs take base-128 digits, high first,
                    // with the high bit set on all but the last. For 840 this gives 134 and 72.
                    if (num2 < 128)
                    {
                        list.Add(num2);
                    }
                    else
                    {
                        // pos marks where this arc starts. The lowest seven bits go in first
                        // without the high bit, then each higher digit is inserted at pos ahead of
                        // the ones already there, so 113549 ends as 134, 247, 13.
                        int pos = list.Count;
                        list.Add(num2 & 0x7F);
                        num2 >>= 7;
                        while (num2 > 0)
                        {
                            list.Insert(pos, 0x80 | (num2 & 0x7F));
                            num2 >>= 7;
                        }
                    }
                }
            }
            byte[] result = new byte[list.Count];
            for (int j = 0; j < list.Count; j++)
            {
                result[j] = (byte)list[j];
            }
            return result;
        }

        public static string OIDsToAliases(string rdn)
        {
            if (rdn == null)
            {
                return null;
            }
            rdn = rdn.Replace("2.5.4.65", "pseudo");
            rdn = rdn.Replace("2.5.4.6", "c");
            rdn = rdn.Replace("2.5.4.43", "dmd");
            rdn = rdn.Replace("1.2.840.113549.1.9.1", "E-mail");
            rdn = rdn.Replace("2.5.4.7", "l");
            rdn = rdn.Replace("2.5.4.10", "o");
            rdn = rdn.Replace("2.5.4.11", "ou");
            rdn = rdn.Replace("2.5.4.9", "street");
            rdn = rdn.Replace("2.5.4.8", "st");
            rdn = rdn.Replace("2.5.4.45", "generationQualifier");
            rdn = rdn.Replace("2.5.4.12", "t");
            rdn = rdn.Replace("2.5.4.3", "cn");
            rdn = rdn.Replace("2.5.4.42", "g");
            rdn = rdn.Replace("2.5.4.4", "sn");
            rdn = rdn.Replace("0.4.0.473.1.18.1", "placeOfBirth");
            rdn = rdn.Replace("0.4.0.127.0.7.3.3", "gendmd");
            if (rdn.StartsWith("/"))
            {
                rdn = rdn.Substring(1);
            }
            return rdn;
        }

        /// <summary>
        /// Inverse lookup of one alias, case-insensitive. Each alias that OIDsToAliases writes is
        /// accepted, so its output names map back; dn, uid, userid, DC and serialnumber are
        /// accepted as well though OIDsToAliases never writes them. Null, blank or unknown input
        /// gives null.
        /// </summary>
        public static string AliasToOID(string alias)
        {
            if (!string.IsNullOrWhiteSpace(alias))
            {
                if (alias.Equals("c", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.6";
                }
                else if (alias.Equals("dmd", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.43";
                }
                else if (alias.Equals("E-mail", StringComparison.OrdinalIgnoreCase))
                {
                    return "1.2.840.113549.1.9.1";
                }
                else if (alias.Equals("l", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.7";
                }
                else if (alias.Equals("street", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.9";
                }
                else if (alias.Equals("st", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.8";
                }
                else if (alias.Equals("sn", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.4";
                }
                else if (alias.Equals("o", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.10";
                }
                else if (alias.Equals("ou", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.11";
                }
                else if (alias.Equals("dn", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.49";
                }
                else if (alias.Equals("uid", StringComparison.OrdinalIgnoreCase) || alias.Equals("userid", StringComparison.OrdinalIgnoreCase))
                {
                    return "0.9.2342.19200300.100.1.1";
                }
                else if (alias.Equals("DC", StringComparison.OrdinalIgnoreCase))
                {
                    return "0.9.2342.19200300.100.1.25";
                }
                else if (alias.Equals("generationQualifier", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.45";
                }
                else if (alias.Equals("gendmd", StringComparison.OrdinalIgnoreCase))
                {
                    return "0.4.0.127.0.7.3.3";
                }
                else if (alias.Equals("g", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.42";
                }
                else if (alias.Equals("placeOfBirth", StringComparison.OrdinalIgnoreCase))
                {
                    return "0.4.0.473.1.18.1";
                }
                else if (alias.Equals("pseudo", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.65";
                }
                else if (alias.Equals("cn", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.3";
                }
                else if (alias.Equals("t", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.12";
                }
                else if (alias.Equals("serialnumber", StringComparison.OrdinalIgnoreCase))
                {
                    return "2.5.4.5";
                }
            }
            return null;
        }
        /// <summary>
        /// True only when the encoded bytes decode to exactly oid_str, compared ordinally. A null
        /// oid_str gives false, and null bytes decode to null and also give false. Malformed bytes
        /// throw from BytesToString. Bytes 2A 86 48 86 F7 0D 01 07 02 match SignedData.
        /// </summary>
        public static bool Is(byte[] oid_bytes, string oid_str)
        {
            return oid_str == null ? false : oid_str.Equals(BytesToString(oid_bytes));
        }
    }
}
