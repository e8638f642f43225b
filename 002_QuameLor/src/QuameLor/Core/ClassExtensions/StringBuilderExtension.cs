using System;
using System.Text;
namespace QuameLor.Core.ClassExtensions
{
	/// <summary>
	/// Static helper class for <c>StringBuilder</c>
	/// </summary>
	public static class StringBuilderExtension
	{
		/// <summary>
		/// Gets a substring of a <c>StringBuilder</c> object content.
		/// </summary>
		/// <param name="builder"><c>StringBuilder</c> from which a substring is taken</param>
		/// <param name="offset">Offset from the beginning of the <c>StringBuilder</c>object's content</param>
		/// <param name="length">Lengt of the substring</param>
		/// <returns>Specified substring from <c>StringBuilder</c>'s content as <c>string</c></returns>
		public static String Substring(this StringBuilder builder, int offset, int length)
		{
			// CopyTo throws ArgumentOutOfRangeException when offset + length runs past the
			// builder's length.
			char[] chars = new char[length];
			builder.CopyTo(offset, chars, 0, length);
			
			return new string(chars);
		}
	}
}
