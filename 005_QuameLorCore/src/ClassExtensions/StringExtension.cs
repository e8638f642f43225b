/*
 * Extension helpers for comparing and inspecting strings: case-insensitive equality and
 * containment, a check for an OID-shaped value, a natural-order comparison, tests for an http or
 * https prefix, and line flattening. The methods share no state and do not call one another.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace QuameLor.Core.ClassExtensions
{
    public static class StringExtension
    {
        #region Comparisons
        public static bool EqualsIgnoreCase(this string str, string what)
        {
            if (str == null)
            {
                // Two nulls count as equal, and null compared with any non-null string counts as
                // unequal.
                return what == null ? true : false; // null == null according to 
            }                                       // https://ru.stackoverflow.com/questions/1078008/%D0%9F%D0%BE%D1%87%D0%B5%D0%BC%D1%83-string-thisnull-string-nullfalse

            // If what is null, string.Equals returns false, so a non-null str never equals null.
            return (str.Equals(what, StringComparison.OrdinalIgnoreCase));
        }

        public static bool ContainsIgnoreCase(this string str, string substr)
        {
            if (str == null || substr == null)
            {
                // A null on either side never counts as containing or contained.
                return false;
            }
            else
            {
                return (str.ToLower().Contains(substr.ToLower()));
            }
        }

        public static bool HasOIDForm(this string str)
        // Indicates whether the string has form of OID, that is, looks like $0.24001020304
        {
            // "$12" and "$0.24001" match, while "0.1" (no dollar sign) and "$1." (a trailing dot)
            // do not.
            var regex = new Regex(@"^\$[0-9]+(\.[0-9]+)*$");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// Runs of digits compare by numeric value and all other characters compare
        /// case-insensitively, so "file9" sorts before "file10". Only the sign of the result
        /// matters, because the magnitude can be a length or character difference.
        /// </summary>
        public static int CompareNatural(this string str, string other)
        {
            int thisMarker = 0, thisNumericChunk;
            int thatMarker = 0, thatNumericChunk;

            while ((thisMarker < str.Length) && (thatMarker < other.Length))
            {
                char thisCh = str[thisMarker];
                char thatCh = other[thatMarker];

                if (char.IsDigit(thisCh) && char.IsDigit(thatCh))
                {
                    // Leading zeros are skipped, so "a007" and "a7" compare equal.
                    while ((thisMarker < str.Length) && str[thisMarker] == '0')
                        thisMarker++;
                    while ((thatMarker < other.Length) && other[thatMarker] == '0')
                        thatMarker++;

                    var thisMarkerForNum = thisMarker;
                    var thatMarkerForNum = thatMarker;

                    while ((thisMarkerForNum < str.Length) && char.IsDigit(str[thisMarkerForNum]))
                        thisMarkerForNum++;
                    while ((thatMarkerForNum < other.Length) && char.IsDigit(other[thatMarkerForNum]))
                        thatMarkerForNum++;

                    int thisChuckLength = thisMarkerForNum - thisMarker;
                    int thatChuckLength = thatMarkerForNum - thatMarker;

                    // Once leading zeros are gone, a longer digit run is the larger number: "10"
                    // against "9" returns 2 - 1 = 1.
                    if (thisChuckLength != thatChuckLength)
                    {
                        return (thisChuckLength - thatChuckLength);
                    }

                    // Digit runs of equal length compare digit by digit, left to right, which
                    // matches comparing them by value.
                    while (thisMarker < thisMarkerForNum)
                    {
                        if (str[thisMarker] != other[thatMarker])
                        {
                            return str[thisMarker] - other[thatMarker];
                        }

                        thisMarker++;
                        thatMarker++;
                    }
                }
                else
                {
                    int result = char.ToUpperInvariant(thisCh).CompareTo(char.ToUpperInvariant(thatCh));
                    if (result != 0)
                    {
                        return result;
                    }

                    thisMarker++;
                    thatMarker++;
                }
            }

            // When one string runs out first and everything so far was equal, the string with
            // characters left over sorts after the other.
            if (thisMarker < str.Length)
            {
                return 1;
            }
            else if (thatMarker < other.Length)
            {
                return -1;
            }
            return 0;
        }

        public static bool HasHttpScheme(this string str)
        {
            return (str.StartsWith("http://", StringComparison.OrdinalIgnoreCase));
        }

        public static bool HasHttpsScheme(this string str)
        {
            return (str.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        public static string ToSingleLine(this string str)
        {
            // Replacing "\r\n" before "\n" turns each Windows line break into one space instead of
            // two; a lone "\r" is left as it is.
            return str.Replace("\r\n", " ").Replace("\n", " ");
        }
    }
}
