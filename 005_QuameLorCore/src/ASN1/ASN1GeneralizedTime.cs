/*
 * Decodes the ASCII content of a GeneralizedTime element into a DateTimeOffset, but only when the
 * base parse succeeded. The text is taken apart from the end. A trailing Z is dropped; otherwise a
 * five-character sign-and-digits zone suffix is split off into hours and minutes. Then any
 * fraction after a dot is removed and turned into milliseconds, and what remains must match
 * yyyyMMddHHmmss exactly. Any exception is logged and leaves Time at DateTimeOffset.MinValue.
 */
using System;
using System.Globalization;
using QuameLor.Core.ASN1.Model;
using System.Text;

namespace QuameLor.Core.ASN1
{
    public class ASN1GeneralizedTime : ASN1Object
    {
        /// <summary>
        /// Stays MinValue when the element is not OK or when any parsing step throws, so callers
        /// can test for that value.
        /// </summary>
        private DateTimeOffset time = DateTimeOffset.MinValue;

        public ASN1GeneralizedTime(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
        {
            if (!this.bIsOK)
            {
                return;
            }
            string str = Encoding.ASCII.GetString(bytes, DataGlobalOffset, (int)InnerLength);
            string text = null;
            int num = 0;
            int num2 = 0;
            try
            {
                if (str.EndsWith("Z"))
                {
                    str = str.Substring(0, str.Length - 1);
                }
                else
                {
                    // The zone suffix is taken as the last five characters, so for a suffix of
                    // +0100 the sign sits at this index. A string shorter than five characters
                    // makes the index negative, and the indexing throws into the outer catch.
                    int startIndex = str.Length - 5;
                    char c = str[startIndex];
                    if (c == '-' || c == '+')
                    {
                        string text2 = str.Substring(startIndex);
                        if (text2 != null && text2.Length > 3)
                        {
                            try
                            {
                                // The first three characters keep the sign, so +0100 gives hours 1
                                // and minutes 0. A parse failure here is only logged: the offset
                                // stays zero, and the suffix is still cut off.
                                num = int.Parse(text2.Substring(0, 3));
                                num2 = int.Parse(text2.Substring(3));
                            }
                            catch (Exception ex)
                            {
                                Logger.DebugLog("QuameLor ASN1GeneralizedTime Exception:" + GetPrintName() + " " + ex.ToString());
                            }
                        }
                        str = str.Substring(0, startIndex);
                    }
                }
                int num3 = str.IndexOf('.');
                // A dot at index 0 is not treated as a fraction separator.
                if (num3 > 0)
                {
                    text = str.Substring(num3 + 1);
                    str = str.Substring(0, num3);
                }
                Logger.Log("GeneralizedTime milsec:" + Util.StringValueOrNullStr(str), Logger.Verbosity.DEFAULT);
                DateTime dateTime = DateTime.ParseExact(str, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                if (text != null)
                {
                    int num4 = 0;
                    int.TryParse(text.Length > 3 ? text.Substring(0, 3) : text, out num4);
                    if (num4 > 0)
                    {
                        // Fraction digits become milliseconds: ".5" gives 500, ".25" gives 250,
                        // ".123" stays 123. Leading zeros are kept, so ".05" gives 50; digits past
                        // the third are dropped.
                        if (text.Length == 1)
                        {
                            num4 *= 100;
                        }
                        else if (text.Length == 2)
                        {
                            num4 *= 10;
                        }
                    }
                    dateTime = dateTime.AddMilliseconds(num4);
                }
                this.time = new DateTimeOffset(dateTime, new TimeSpan(num, num2, 0));
            }
            catch (Exception ex2)
            {
                Logger.DebugLog("QuameLor ASN1GeneralizedTime Exception:" + GetPrintName() + " " + ex2.ToString());
            }
        }

        public DateTimeOffset Time { get { return this.time; } }

        protected override string GetPrintName()
        {
            return "GeneralizedTime";
        }
    }
}
