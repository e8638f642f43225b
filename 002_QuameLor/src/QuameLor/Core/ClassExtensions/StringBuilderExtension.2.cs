using System.Text;

namespace QuameLor.Core.ClassExtensions
{
    public static class StringBuilderExtension
    {
        public static string Substring(this StringBuilder builder, int offset, int length)
        {
            char[] chars = new char[length];
            builder.CopyTo(offset, chars, 0, length);
            return new string(chars);
        }
    }
}
