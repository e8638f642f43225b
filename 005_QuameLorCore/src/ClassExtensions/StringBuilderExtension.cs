using System.Collections.Generic;
using System.Text;

namespace QuameLor.Core.ClassExtensions
{
    public static class StringBuilderExtension
    {
        /// <summary>
        /// Provides Substring as there is no such method implemented in StringBuilder class
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string Substring(this StringBuilder builder, int offset, int length)
        {
            char[] tmp = new char[length];
            builder.CopyTo(offset, tmp, 0, length);
            return new string(tmp);
        }
    }
}
