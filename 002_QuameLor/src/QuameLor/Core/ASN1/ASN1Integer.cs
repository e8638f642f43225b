/*
 * Decodes an ASN.1 INTEGER's big-endian two's-complement content into a BigInteger, formats it as
 * decimal, hex or int, and encodes an int back into tag, length and content bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using QuameLor.Core.ASN1.Model;
using QuameLor.Core.Logging;

namespace QuameLor.Core.ASN1
{
	public class ASN1Integer : ASN1Object
	{
		public BigInteger Value { get; private set; } = BigInteger.Zero;

		public ASN1Integer(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
			if (!bIsOK)
				return;
			// Clamps to the bytes left in the buffer, so a declared length past its end reads only
			// what remains.
			var l = Math.Min(bytes.Length - DataGlobalOffset, InnerLength);
			var data = new byte[l];
			Array.Copy(bytes, DataGlobalOffset, data, 0, l);
			// BigInteger takes little-endian bytes, hence the reversal: content 0x01 0x00 gives
			// 256, and 0xFF gives -1.
			Array.Reverse(data);
			this.Value = new BigInteger(data);
		}

		public ASN1Integer(Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = ASN1OBJECT_TAG_INTEGER;
			long length = InnerLength;
			// A non-seekable stream cannot report what remains, so there the declared length is
			// used as is.
			if (stream.CanSeek)
				length = Math.Min(length, stream.Length - stream.Position);
			var data = new byte[Math.Max(0L, length)];
			stream.Read(data, 0, data.Length);
			Array.Reverse(data);
			Value = new BigInteger(data);
		}

		public static byte[] CreateRawFromInt(int value)
		{
			var ret = new List<byte>();
			// ToByteArray gives the minimal two's-complement form, so 128 becomes 0x00 0x80 after
			// reversal and keeps its positive sign.
			byte[] tmpVal = new BigInteger(value).ToByteArray();
			Array.Reverse(tmpVal);
			ret.Add(ASN1OBJECT_TAG_INTEGER);
			ret.AddRange(GetLengthBytes(tmpVal.Length));
			ret.AddRange(tmpVal);
			return ret.ToArray();
		}

		public string getValueAsString()
		{
			return Value.ToString();
		}

		public string getValueAsHexString()
		{
			byte[] tmpVal = Value.ToByteArray();
			Array.Reverse(tmpVal);
			return Util.BytesToHex(tmpVal, true, false);
		}

		public int getValueAsInt()
		{
			// The explicit cast throws OverflowException for values outside the int range.
			return (int)Value;
		}

		protected override string GetPrintName()
		{
			return "ASN1Integer";
		}
	}
}
