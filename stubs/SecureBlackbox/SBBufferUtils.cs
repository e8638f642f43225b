// Stand-in for SecureBlackbox unit SBBufferUtils (not served): byte comparison and digest text.
using System;
using System.Text;

namespace SBBufferUtils
{
    public static class __Global
    {
        public static bool CompareContent(byte[] Content1, byte[] Content2) => SBUtils.__Global.CompareContent(Content1, Content2);

        // A digest as hex text; the flag asks for lower case.
        public static string DigestToStr160(byte[] Digest, bool LowerCase)
        {
            if (Digest == null) return "";
            var sb = new StringBuilder(Digest.Length * 2);
            foreach (byte b in Digest) sb.Append(b.ToString(LowerCase ? "x2" : "X2"));
            return sb.ToString();
        }
    }
}
