/*
 * Parses and builds ASN.1 UTCTime values. The parsing constructor decodes the content bytes into a
 * DateTimeOffset exposed as Time, and the static builder writes a DateTime in the two-digit-year
 * text form. Parse failures are logged and leave DateTimeOffset.MinValue.
 */
using System;
using System.Collections.Generic;
using QuameLor.Core.ASN1.Model;
using Logger = QuameLor.Core.Logging.Logger;

namespace QuameLor.Core.ASN1
{
	public class ASN1UTCTime : ASN1Object
	{
		private DateTimeOffset time = DateTimeOffset.MinValue;

		public ASN1UTCTime(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
			if (!bIsOK)
			{
				return;
			}

			time = CreateDateTimeFromRaw(bytes, DataGlobalOffset, (int)InnerLength);
		}

		public DateTimeOffset Time => time;

		public static byte[] CreateRawFromDateTime(DateTime dt)
		{
			// The value is written exactly as given, with no time zone conversion, followed by a "Z"
			// suffix.
			byte[] timeBytes = System.Text.Encoding.ASCII.GetBytes(dt.ToString("yyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "Z");
			List<byte> retData = new List<byte> { ASN1Tag.OBJ_UTCTIME };

			retData.AddRange(ASN1Object.GetLengthBytes(timeBytes.Length));
			retData.AddRange(timeBytes);

			return retData.ToArray();
		}

		protected override string GetPrintName()
		{
			return "UTCTime";
		}

		public static DateTimeOffset CreateDateTimeFromRaw(Byte[] bytes, int offset, int length)
		{
			string str = System.Text.Encoding.ASCII.GetString(bytes, offset, length);

			try
			{
				string onlyHoursMinutes = null;
				int minutes = 0, hours = 0;
				var dt = DateTime.MinValue;

				if (str.EndsWith("Z"))
				{
					str = str.Substring(0, str.Length - 1);
				}

				else
				{
					// Without a trailing Z, the last five characters are taken as a signed offset
					// such as "+0130".
					onlyHoursMinutes = str.Substring(str.Length - 5);
					str = str.Substring(0, str.Length - 5);
				}

				// Ten characters mean the time has no seconds and twelve mean it includes them;
				// any other length leaves dt at MinValue, so the method returns MinValue.
				if (str.Length == 10)
				{
					dt = DateTime.ParseExact(str, "yyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
				}

				else if (str.Length == 12)
				{
					dt = DateTime.ParseExact(str, "yyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
				}

				// valid
				if (!dt.Equals(DateTime.MinValue))
				{
					if ((onlyHoursMinutes != null) && (onlyHoursMinutes.Length > 3))
					{
						try
						{
							// For "+0130", the first three characters give hours 1 and the rest
							// give minutes 30, an offset of one hour thirty.
							hours = Int32.Parse(onlyHoursMinutes.Substring(0, 3));
							minutes = Int32.Parse(onlyHoursMinutes.Substring(3));
						}

						catch (Exception exc)
						{
							Logger.DebugLog(nameof(ASN1UTCTime) + exc.ToString());
						}
					}

					// With a trailing Z, hours and minutes both stay zero, so the result has a
					// zero offset.
					return new DateTimeOffset(dt, new TimeSpan(hours, minutes, 0));
				}
			}

			catch (Exception exc)
			{
				Logger.DebugLog(nameof(ASN1UTCTime) + exc.ToString());
			}

			return DateTimeOffset.MinValue;
		}
	}
}
