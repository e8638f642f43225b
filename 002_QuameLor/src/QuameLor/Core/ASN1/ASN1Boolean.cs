/*
 * Models an ASN.1 BOOLEAN from its single content byte, and encodes a value as tag, length and one
 * value byte.
 */
using System.Collections.Generic;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1Boolean : ASN1Object
	{
		// 0x01 // tag boolean
		// 0x01 // lenght;
		// 0x00 or 0x01 // value
		public bool Value { get; private set; }

		public ASN1Boolean(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
			if (!bIsOK)
				return;
			// Any nonzero content byte reads as true, not only 0x01.
			Value = bytes[DataGlobalOffset] != 0;
		}

		public static byte[] CreateRawFromBool(bool value)
		{
			var bytes = new List<byte> {0x01, 0x01};
			// Encoding always writes 0x01 for true and 0x00 for false.
			bytes.Add(value ? (byte)0x01 : (byte)0x00);
			return bytes.ToArray();
		}

		protected override string GetPrintName()
		{
			return "ASN1Boolean";
		}
	}
}
