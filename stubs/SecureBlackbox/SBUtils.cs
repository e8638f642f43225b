// Stand-in for SecureBlackbox unit SBUtils (not served): byte helpers, events and errors the callers use.
using System;
using System.Text;

namespace SBUtils
{
    public delegate void TSBDataEvent(object Sender, byte[] Buffer);

    public class ESecureBlackboxError : Exception
    {
        public ESecureBlackboxError() : base() { }
        public ESecureBlackboxError(string message) : base(message) { }
        public ESecureBlackboxError(string message, int errorCode) : base(message) { ErrorCode = errorCode; }
        public ESecureBlackboxError(string message, Exception inner) : base(message, inner) { }
        public int ErrorCode { get; }
    }

    public class EElSocketError : ESecureBlackboxError
    {
        public EElSocketError(string message) : base(message) { }
        public EElSocketError(string message, int errorCode) : base(message, errorCode) { }
    }

    public static class __Global
    {
        public const int SB_ERROR_UNSUPPORTED_ALGORITHM = 0x1001;

        public static bool CompareContent(byte[] Content1, byte[] Content2)
        {
            if (Content1 == null || Content2 == null) return (Content1?.Length ?? 0) == (Content2?.Length ?? 0);
            if (Content1.Length != Content2.Length) return false;
            for (int i = 0; i < Content1.Length; i++)
                if (Content1[i] != Content2[i]) return false;
            return true;
        }

        public static byte[] BytesOfString(string S) => S == null ? new byte[0] : Encoding.UTF8.GetBytes(S);
    }
}
