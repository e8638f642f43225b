/*
 * Static helpers that turn an XML node's InnerXml into a typed value, returning the caller's
 * default when the node is null.
 */
using System;

namespace Dalvavia
{
	public class XmlUtils
	{
		public static object GetEnumValue(System.Xml.XmlNode value, System.Type type, object defValue)
		{
			try
			{
				if(value!=null)
					return Enum.Parse(type, value.InnerXml);
				
				Utils.Log(Utils.LogLevels.Warning, "GetEnumValue - value of {0} not defined", type.ToString());
				return defValue;
			}
			catch
			{
				// Reached only when Enum.Parse rejects the text of a non-null node, such as a name
				// that matches no member.
				Utils.Log(Utils.LogLevels.Error, "GetEnumValue - Unknown {0} value: '{1}'", type.ToString(), value.InnerXml);
				return defValue;
			}
		}
		public static string GetStringValue(System.Xml.XmlNode value, string defValue)
		{
			return (value==null ? defValue : value.InnerXml);
		}
		public static bool GetBoolValue(System.Xml.XmlNode value, bool defValue)
		{
			// Only "true" in any letter case gives true; any other text, including "1", gives
			// false.
			return (value==null ? defValue : (value.InnerXml.ToLower()=="true"));
		}
		public static int GetIntValue(System.Xml.XmlNode value, int defValue)
		{
			// Non-numeric text throws FormatException to the caller; only a null node falls back
			// to the default.
			return (value==null ? defValue : Convert.ToInt32(value.InnerXml));
		}

		public static DateTime GetDateTime(System.Xml.XmlNode value, DateTime defValue)
		{
			try
			{
				// An empty node also yields the default; Convert.ToDateTime parses using the
				// current culture.
				return (value!=null && value.InnerXml!=null && value.InnerXml!="" ? System.Convert.ToDateTime(value.InnerXml) : defValue);
			}
			catch
			{
				Utils.Log(Utils.LogLevels.Error, "GetDateTime - invalid date/time format: {0}", value.InnerXml);
				return defValue;
			}
		}
		public static DateTime? GetDateTime2(System.Xml.XmlNode value, DateTime? defValue)
		{
			try
			{
				return (value!=null && value.InnerXml!=null && value.InnerXml!="" ? System.Convert.ToDateTime(value.InnerXml) : defValue);
			}
			catch
			{
				Utils.Log(Utils.LogLevels.Error, "GetDateTime - invalid date/time format: {0}", value.InnerXml);
				return defValue;
			}
		}
		public static byte[] GetByteArray(System.Xml.XmlNode value, byte[] defValue)
		{
			// Text that is not valid Base64 throws FormatException to the caller.
			return (value==null ? defValue : System.Convert.FromBase64String(value.InnerXml));
		}
	}
}
