/*
 * Adds string helpers for case-insensitive equality and containment, a dotted-number pattern test,
 * URL scheme checks, line flattening, and a natural comparison that orders embedded numbers by
 * value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace QuameLor.Core.ClassExtensions
{
    public static class StringExtension
    {
        public static bool EqualsIgnoreCase(this string str, string what)
        {
            // Two nulls count as equal; null against any string gives false.
            if (str == null)
            {
                return what == null;
            }

            return str.Equals(what, StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsIgnoreCase(this string str, string substr)
        {
            // A null on either side gives false instead of throwing. Both sides are lowered with
            // the current culture before the search.
            if (str == null || substr == null)
            {
                return false;
            }
            
            return str.ToLower().Contains(substr.ToLower());
        }

        public static bool HasOIDForm(this string str)
        {
            // The pattern is not anchored, so any digits-dot-digits run inside the text matches:
            // "1.3.6" and "v2.0 beta" return true, "abc" returns false.
            Regex regex = new Regex(@"(\d+\.)+(\d+)+");
            return regex.IsMatch(str);
        }

        public static int CompareNatural(this string str, string other)
        {
            // Walks both strings together. Only the sign of the result matters, not its size, and
            // a string that runs out first sorts before the other.
            for (int thisIndex = 0, otherIndex = 0; ; ) //compare 2 string characters one by one
            {
                if (thisIndex == str.Length)
                {
                    return otherIndex == other.Length ? 0 : -1;
                }
                if (otherIndex == other.Length)
                {
                    return 1;
                }

                var thisChar = str[thisIndex];
                var otherChar = other[otherIndex];

                if (char.IsDigit(thisChar) && char.IsDigit(otherChar))
                {
                    while (thisIndex < str.Length && str[thisIndex] == '0')
                        thisIndex++;

                    while (otherIndex < other.Length && other[otherIndex] == '0')
                        otherIndex++;

                    var thisSequenceEnd = thisIndex;
                    var otherSequenceEnd = otherIndex;

                    while (thisSequenceEnd < str.Length && char.IsDigit(str[thisSequenceEnd]))
                        thisSequenceEnd++;

                    while (otherSequenceEnd < other.Length && char.IsDigit(other[otherSequenceEnd]))
                        otherSequenceEnd++;

                    // Digit runs are compared by value. Leading zeros are skipped, the longer
                    // remaining run is larger, and runs of equal length are compared digit by
                    // digit. For "file9" against "file10" the runs are 9 and 10, lengthDiff is -1,
                    // so "file9" sorts first; "007" and "7" compare equal here.
                    var lengthDiff = (thisSequenceEnd - thisIndex) - (otherSequenceEnd - otherIndex);

                    if (lengthDiff != 0) return lengthDiff;

                    while (thisIndex < thisSequenceEnd)
                    {
                        if (str[thisIndex] != other[otherIndex])
                        {
                            return str[thisIndex] - other[otherIndex];
                        }
                        thisIndex++;
                        otherIndex++;
                    }
                    continue;
                }

                // Other characters are compared after upper-casing with the invariant culture, so
                // letter case does not change the order.
                var compare = char.ToUpperInvariant(thisChar).CompareTo(char.ToUpperInvariant(otherChar));
                if (compare != 0) //if the 2 string compared characters doesn't match.
                {
                    return compare;
                }
                thisIndex++;
                otherIndex++;
            }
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
            // Only the exact "<br/>" tag and line feeds are replaced; carriage returns stay in the
            // text.
            return str.Replace("<br/>", " ").Replace("\n", " ");
        }
    }
}
