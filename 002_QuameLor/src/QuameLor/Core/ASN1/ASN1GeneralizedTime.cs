/*
 * Parses ASCII content of the form YYYYMMDDhhmmss, optionally with a fraction and a Z or signed
 * hhmm suffix, into a DateTimeOffset. Time stays DateTimeOffset.MinValue when the element is
 * invalid or any parse step throws.
 */
using System;
using System.Globalization;
using System.Text;
using QuameLor.Core.ASN1.Model;
using QuameLor.Core.Logging;

namespace QuameLor.Core.ASN1
{
	using Encoding = System.Text.Encoding;
	public class ASN1GeneralizedTime : ASN1Object
	{
		public DateTimeOffset Time { get; } = DateTimeOffset.MinValue;

		public ASN1GeneralizedTime(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
			if (!bIsOK)
				return;
			var s = Encoding.ASCII.GetString(bytes, DataGlobalOffset, (int)InnerLength);
			string ms = ".0";
			int hour = 0;
			int minutes = 0;
			try
			{
				// A trailing Z keeps the offset at zero hours and zero minutes.
				if (s.EndsWith("Z"))
				{
					s = s.Substring(0, s.Length - 1);
				}
				else
				{
					// A signed offset is exactly five characters, sign plus hhmm, so its sign sits
					// five characters from the end.
					int index_pm = s.Length - 5;
					char pm = s[index_pm];
					if (pm == '-' || pm == '+')
					{
						var timeZone = s.Substring(index_pm);
						if (timeZone?.Length > 3)
						{
							try
							{
								// The sign applies to hours and minutes, so "+0530" gives hour 5 and
								// minutes 30, and "-0330" hour -3 and minutes -30.
								hour = int.Parse(timeZone.Substring(0, 3));
								minutes = int.Parse(timeZone[0] + timeZone.Substring(3));
							}
							catch (Exception e)
							{
								Logger.DebugLog(TAG + GetPrintName() + ": " + e.ToString());
							}
						}
						// The suffix is removed even if its digits failed to parse; any offset
						// part not parsed stays zero.
						s = s.Substring(0, index_pm);
					}
				}

				// A dot at position zero is ignored because idx must be greater than zero.
				int idx = s.IndexOf('.');
				if (idx > 0)
				{
					ms = s.Substring(idx + 1);
					s = s.Substring(0, idx);
				}

				Logger.Log($"ASN1GeneralizedTime: {Util.StringValueOrNullStr(s)}");

				//YYYYMMDDhhmmss
				var dateTime = DateTime.ParseExact(s, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);

				if (ms != null)
				{
					// Only up to three fraction digits count, scaled to milliseconds: "5" gives
					// 500, "25" gives 250, "1234" gives 123; the default ".0" fails int parsing,
					// so min stays 0.
					int.TryParse(ms.Length > 3 ? ms.Substring(0, 3) : ms, out var min);
					if (ms.Length == 1)
						min *= 100;
					else if (ms.Length == 2)
						min *= 10;
					dateTime = dateTime.AddMilliseconds(min);
				}

				// An offset beyond ±14 hours makes this constructor throw, and the outer catch
				// leaves Time at MinValue.
				Time = new DateTimeOffset(dateTime, new TimeSpan(hour, minutes, 0));
			}
			catch (Exception e)
			{
				Logger.DebugLog(TAG + GetPrintName() + ": " + e.ToString());
			}
		}

		protected override string GetPrintName()
		{
			return "ASN1UTCTime";
		}
	}
}
