// The extension form of Util.StringOrEmpty that the signing program (LoginInfo, SigningForm) and
// AppLogin call on strings.
namespace QuameLor.Core.ClassExtensions
{
    public static partial class StringExtension
    {
        /// <summary>
        /// The string itself, or the empty string for null (as Util.StringOrEmpty).
        /// </summary>
        public static string StringOrEmpty(this string str)
        {
            return Util.StringOrEmpty(str);
        }
    }
}
