// Stand-in for SecureBlackbox unit SBStrUtils (not served): string and OID conversions.
using System;
using System.Globalization;
using System.Text;
using SBStandIn;

namespace SBStrUtils
{
    public static class __Global
    {
        public static byte[] StrToUTF8(string AStr) => AStr == null ? new byte[0] : Encoding.UTF8.GetBytes(AStr);

        public static string UTF8ToStr(byte[] ASrc) => ASrc == null ? "" : Encoding.UTF8.GetString(ASrc);

        // "2.5.4.3" to the content bytes of its DER encoding, and back.
        public static byte[] StrToOID(string Str) => Oids.FromString(Str);

        public static string OIDToStr(byte[] OID) => Oids.ToString(OID);

        public static string IntToStr(int Number) => Number.ToString(CultureInfo.InvariantCulture);
        public static string IntToStr(long Number) => Number.ToString(CultureInfo.InvariantCulture);
    }
}
