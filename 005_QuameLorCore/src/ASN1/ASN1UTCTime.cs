/*
 * Decodes an ASN.1 UTCTime value into a DateTimeOffset and encodes a DateTime back into tagged
 * bytes. Any value that cannot be parsed leaves Time at MinValue, and the error is logged rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1UTCTime : ASN1Object
	{
		private DateTimeOffset _time = DateTimeOffset.MinValue;
		public DateTimeOffset Time { get { return _time; } }

		public ASN1UTCTime(ref byte[] bytes, int offset, int level, string oid = null)
         : base(ref bytes, offset, level, oid)
		{
			if (!bIsOK)
				return;

			string ts = Encoding.ASCII.GetString(bytes, DataGlobalOffset, (int)InnerLength);

			try
			{
				string tzStr = null;
				int hours = 0, mins = 0;
				DateTime dt = DateTime.MinValue;

				// Without a trailing Z, the last five characters are taken as the offset, so text
				// shorter than five characters throws and is caught below.
				if (ts.EndsWith("Z"))
				{
					// Zulu time, i.e. UTC
					ts = ts.Substring(0, ts.Length - 1);
				}
				else
				{
					tzStr = ts.Substring(ts.Length - 5);
					ts = ts.Substring(0, ts.Length - 5);
				}

				// Only 10 or 12 remaining characters are parsed; any other length leaves dt at
				// MinValue, so Time is not set.
				if (ts.Length == 10)
				{
					dt = DateTime.ParseExact(ts, "yyMMddHHmm", CultureInfo.InvariantCulture);
				}
				else if (ts.Length == 12)
				{
					dt = DateTime.ParseExact(ts, "yyMMddHHmmss", CultureInfo.InvariantCulture);
				}

				if (!dt.Equals(DateTime.MinValue))
				{
					if (tzStr != null)
					{
						// tz was considered
						if (tzStr.Length > 3)
						{
							// For example, "+0130" gives hours 1 from "+01" and mins 30 from "30";
							// a Z suffix leaves both at zero.
							try
							{
								hours = int.Parse(tzStr.Substring(0, 3));
								mins = int.Parse(tzStr.Substring(3));
							}
							catch (Exception e)
							{
								Logger.DebugLog("UTCTime parsing " + GetPrintName() + ": " + e.ToString());
							}
						}
					}
					_time = new DateTimeOffset(dt, new TimeSpan(hours, mins, 0));
				}
			}
			catch (Exception e)
			{
				Logger.DebugLog("UTCTime parsing " + GetPrintName() + ": " + e.ToString());
			}
		}

		public static byte[] CreateRawFromDateTime(DateTime dt)
		{
			byte[] utcbytes = Encoding.ASCII.GetBytes(dt.ToString("yyMMddHHmmssZ"));
			List<byte> bytelist = new List<byte> { ASN1Tag.OBJ_UTCTIME };
			bytelist.AddRange(GetLengthBytes(utcbytes.Length));
			bytelist.AddRange(utcbytes);

			return bytelist.ToArray();
		}

		protected override string GetPrintName()
		{
			return "UTCTime";
		}
	}
}
