/*
 * Holds the tag and length-info byte values used across the ASN.1 code. It decides whether a tag
 * is recognized by collecting every public static int constant whose name starts with OBJ_.
 */
using QuameLor.Core.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuameLor.Core.ASN1
{
	public abstract class ASN1Tag
	{
		public const int OBJ_BOOLEAN = 0x1;
		public const int OBJ_INTEGER = 0x2;
		public const int OBJ_BITSTRING = 0x3;
		public const int OBJ_OCTETSTRING = 0x4;
		public const int OBJ_NULL = 0x5;
		public const int OBJ_IDENTIFIER = 0x6;
		public const int OBJ_UTF8STRING = 0xC;
		public const int OBJ_PRINTABLESTRING = 0x13;
        public const int OBJ_IA5STRING = 0x16;
        public const int OBJ_UTCTIME = 0x17;
		public const int OBJ_GENERALIZEDTIME = 0x18;
		public const int OBJ_VISIBLESTRING = 0x1A;
		public const int OBJ_RELATIVE_OID_IRI = 0x24;
		/// <summary>
		/// 0x30 and 0x31 are the universal SEQUENCE and SET tags with the constructed bit 0x20 set.
		/// </summary>
		public const int OBJ_SEQUENCE = 0x30;
		public const int OBJ_SET = 0x31;

		/// <summary>
		/// Context-specific tags: 0xA0 to 0xA4 are constructed [0] to [4], and 0x86 is primitive
		/// [6].
		/// </summary>
		public const int OBJ_IA5STRING_CHOICE = 0x86;
		public const int OBJ_A0ATTR = 0xA0;
		public const int OBJ_A1ATTR = 0xA1;
		public const int OBJ_A2ATTR = 0xA2;
		public const int OBJ_A3ATTR = 0xA3;
		public const int OBJ_A4ATTR = 0xA4;

		public const int INFO_UNIVZERO = 0x0;
		/// <summary>
		/// Long-form length markers: 0x81 means one length byte follows, and 0x82 means two follow.
		/// </summary>
		public const int INFO_LENGTH_ONEBYTE = 0x81;
		public const int INFO_LENGTH_TWOBYTE = 0x82;

		private static IEnumerable<int> objectTags;

		/// <summary>
		/// Provide all fields with names starting with "OBJ_" to a collection and checks if input Tag can be processed
		/// </summary>
		/// <param name="num">Tag</param>
		/// <returns>True if Tag is supported by this tool</returns>
		public static bool IsObjectTag(int num)
		{
			if (objectTags == null)
			{
				// Built on the first call; the name filter excludes the INFO_ constants, and the
				// Where/Select query is re-evaluated on each Contains.
				objectTags = typeof (ASN1Tag).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
														.Where(fieldInfo => (fieldInfo.FieldType == typeof(Int32)) && (fieldInfo.Name.StartsWith("OBJ_"))).
														  Select(info => (int)info.GetValue(info));
			}
			return objectTags.Contains(num);
		}
	}
}
