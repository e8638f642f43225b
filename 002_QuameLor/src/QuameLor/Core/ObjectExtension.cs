using System;
using System.Globalization;

namespace QuameLor.Core
{
    /// <summary>
    /// Conversions of the untyped values read from the registry (Util.Registry_GetValue_Safe):
    /// DWORD/QWORD values come as numbers, string values as text, missing values as null.
    /// </summary>
    public static class ObjectExtension
    {
        /// <summary>
        /// The value as an int: numbers are converted (a QWORD keeps its low 32 bits, as a DWORD
        /// read of it would), text is parsed as a decimal or "0x" hexadecimal number. Null, and
        /// text that is no number, give 0.
        /// </summary>
        public static int ToInt(this object value)
        {
            switch (value)
            {
                case null:
                    return 0;
                case int i:
                    return i;
                case long l:
                    return unchecked((int)l);
                case uint u:
                    return unchecked((int)u);
                case ulong ul:
                    return unchecked((int)ul);
                case bool b:
                    return b ? 1 : 0;
                case string s:
                    s = s.Trim();
                    if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                        && int.TryParse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int hex))
                    {
                        return hex;
                    }
                    return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed) ? parsed : 0;
                case IConvertible convertible:
                    try
                    {
                        return convertible.ToInt32(CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        return 0;
                    }
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The value as text, or null when there is no value. A multi-string value is joined with
        /// line breaks.
        /// </summary>
        public static string ToNullableString(this object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string[] lines)
            {
                return string.Join(Environment.NewLine, lines);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
