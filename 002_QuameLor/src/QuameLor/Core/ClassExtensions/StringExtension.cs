/*
 * Null-tolerant string helpers: case-insensitive comparisons, an OID shape check, a natural-order
 * compare, URL scheme tests, splitting, and small conversions.
 */
using System;
using System.Text.RegularExpressions;

namespace QuameLor.Core.ClassExtensions
{
    public static partial class StringExtension
    {
        /// <summary>
        /// Two nulls are equal; a null and a non-null string are not.
        /// </summary>
        public static bool EqualsIgnoreCase(this string str, string what)
        {
            if (str == null)
                return what == null;
            return str.Equals(what, StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsIgnoreCase(this string str, string substr)
        {
            if (str == null || substr == null)
                return false;
            // Uses culture-sensitive ToLower, unlike the ordinal comparison in EqualsIgnoreCase;
            // either null gives false.
            return str.ToLower().Contains(substr.ToLower());
        }

        public static bool HasOIDForm(this string str)
        {
            // First arc 0–2, at least one more arc, no leading zeros: "1.2.840" matches, while
            // "1", "3.1" and "1.02" do not. A null str makes IsMatch throw.
            return new Regex(@"^[0-2](\.(0|[1-9][0-9]*))+$").IsMatch(str);
        }

        /// <summary>
        /// Digit runs compare by numeric value and other characters case-insensitively. For
        /// example, "file9" sorts before "file10" because the run lengths 1 and 2 differ. The
        /// result's sign matters, not its size.
        /// </summary>
        public static int CompareNatural(this string str, string other)
        {
            int indexA = 0, indexB = 0;
            while (indexA < str.Length && indexB < other.Length)
            {
                char charA = str[indexA], charB = other[indexB];
                if (char.IsDigit(charA) && char.IsDigit(charB))
                {
                    while (indexA < str.Length && str[indexA] == '0') indexA++;
                    while (indexB < other.Length && other[indexB] == '0') indexB++;

                    // The fast indexes scan to the end of each run, after leading zeros were
                    // skipped, so "007" and "7" compare equal.
                    int fastIndexA = indexA, fastIndexB = indexB;
                    while (fastIndexA < str.Length && char.IsDigit(str[fastIndexA])) fastIndexA++;
                    while (fastIndexB < other.Length && char.IsDigit(other[fastIndexB])) fastIndexB++;

                    int numLen = fastIndexA - indexA, otherNumLen = fastIndexB - indexB;

                    // A longer run after skipping zeros is the larger number.
                    if (numLen != otherNumLen) return numLen - otherNumLen;

                    for (; indexA < fastIndexA; indexA++, indexB++)
                        if (str[indexA] != other[indexB])
                            return str[indexA] - other[indexB];
                    // The loop resumes with both indexes just past their runs.
                    continue;
                }

                int cmp = Char.ToUpperInvariant(charA).CompareTo(Char.ToUpperInvariant(charB));
                if (cmp != 0) return cmp;
                indexA++; indexB++;
            }
            // When one string is a prefix of the other, the shorter sorts first.
            return indexA == str.Length ? (indexB == other.Length ? 0 : -1) : 1;
        }

        public static bool HasHttpScheme(this string str)
        {
            return str.StartsWith("http://", StringComparison.OrdinalIgnoreCase);
        }

        public static bool HasHttpsScheme(this string str)
        {
            return str.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        public static string ToSingleLine(this string str)
        {
            // A "\r\n" pair becomes two spaces.
            return str.Replace("\n", " ").Replace("\r", " ");
        }

        public static string FirstLetterToUpper(this string str)
        {
            if (string.IsNullOrWhiteSpace(str)) return str;
            // Only the first character changes, using the current culture; blank strings come back
            // as they were.
            return $"{char.ToUpper(str[0])}{str.Substring(1)}";
        }

        public static MyKeyValuePair<string> ToMyKeyValuePair(this string str)
        {
            // "a=b" gives a pair and "a==b" gives ("a","b"). Both "a=b=c" and "=b" give null,
            // since empty parts are dropped before counting.
            var parts = str.Split('=', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2) return null;
            return new MyKeyValuePair<string>(parts[0], parts[1]);
        }

        public static string[] Split(this string str, string delimiter, StringSplitOptions sso = StringSplitOptions.None)
        {
            return str.Split(new[] { delimiter }, sso);
        }

        public static string[] Split(this string str, char delimiter, StringSplitOptions sso = StringSplitOptions.None)
        {
            return str.Split(new[] { delimiter }, sso);
        }

        public static byte[] GetUTF8Bytes(this string str)
        {
            if (str == null)
                return null;
            return System.Text.Encoding.UTF8.GetBytes(str);
        }

        public static string Revert(this string str)
        {
            if (str == null) return null;
            // Reverses UTF-16 char by char, so a surrogate pair ends up in swapped order.
            char[] charArray = str.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// string.Format with this string as the format.
        /// </summary>
        public static string Fmt(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// The string in quotes, or the literal null for a null string (as Util.StringValueOrNullStr).
        /// </summary>
        public static string StringValueOrNullStr(this string str)
        {
            return Util.StringValueOrNullStr(str);
        }
    }
}
