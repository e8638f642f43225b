/*
 * Holds the tag and length-marker byte values used by the ASN.1 types, and tests whether a number
 * is one of the object tags.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuameLor.Core.ASN1
{
	public abstract class ASN1Tag
	{
		public const int OBJ_BOOLEAN = 0x01;
		public const int OBJ_INTEGER = 0x02;
		public const int OBJ_BITSTRING = 0x03;
		public const int OBJ_OCTETSTRING = 0x04;
		public const int OBJ_NULL = 0x05;
		public const int OBJ_IDENTIFIER = 0x06;
		public const int OBJ_UTF8STRING = 0x0C;
		public const int OBJ_PRINTABLESTRING = 0x13;
		public const int OBJ_IA5STRING = 0x16;
		public const int OBJ_UTCTIME = 0x17;
		public const int OBJ_GENERALIZEDTIME = 0x18;
		public const int OBJ_VISIBLESTRING = 0x1A;
		public const int OBJ_RELATIVE_OID_IRI = 0x24;
		public const int OBJ_SEQUENCE = 0x30;
		public const int OBJ_SET = 0x31;
		public const int OBJ_IA5STRING_CHOICE = 0x86;
		public const int OBJ_A0ATTR = 0xA0;
		public const int OBJ_A1ATTR = 0xA1;
		public const int OBJ_A2ATTR = 0xA2;
		public const int OBJ_A3ATTR = 0xA3;
		public const int OBJ_A4ATTR = 0xA4;
		public const int INFO_UNIVZERO = 0x00;
		public const int INFO_LENGTH_ONEBYTE = 0x81;
		public const int INFO_LENGTH_TWOBYTE = 0x82;

		/// <summary>
		/// Built on first use from every public static int field whose name starts with OBJ_, so
		/// the INFO_ constants never count as object tags.
		/// </summary>
		private static IEnumerable<int> _objTagsData = null;
		/// <summary>
		/// For example, IsObjectTag(0x30) is true through OBJ_SEQUENCE, while IsObjectTag(0x81) is
		/// false because that value appears only under an INFO_ name.
		/// </summary>
		public static bool IsObjectTag(int num)
		{
			if (_objTagsData == null)
			{
				_objTagsData = typeof(ASN1Tag)
					.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
					.Where(t => t.FieldType == typeof(int) && t.Name.StartsWith("OBJ_"))
					.Select(f => f.GetValue(f)).Cast<int>();
			}

			return _objTagsData.Contains(num);
		}
	}
}
