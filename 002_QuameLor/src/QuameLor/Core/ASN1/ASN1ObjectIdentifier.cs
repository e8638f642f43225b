/*
 * Holds an OBJECT IDENTIFIER's raw content bytes and dotted-string form, read from a byte array or
 * a stream, and encodes a dotted string into tag, length and content bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuameLor.Core.ASN1.Model;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core.ASN1
{
	public class ASN1ObjectIdentifier : ASN1Object
	{
		public byte[] Bytes { get; private set; }

		public string OIDStr { get; private set; }

		public ASN1ObjectIdentifier(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
			if (!bIsOK)
				return;
			// Clamped to the bytes left in the buffer and to zero, so a truncated buffer gives a
			// short array and a negative length an empty one.
			var l = Math.Max(0L, Math.Min(bytes.Length - DataGlobalOffset, InnerLength));
			this.Bytes = new byte[l];
			Array.Copy(bytes, DataGlobalOffset, this.Bytes, 0, this.Bytes.Length);
			this.OIDStr = OID.BytesToString(this.Bytes);
		}

		public ASN1ObjectIdentifier(byte[] bytes) : base(ASN1OBJECT_TAG_OBJECTIDENTIFIER, bytes)
		{
		}

		public ASN1ObjectIdentifier(Stream stream, ASN1Object parent) : base(stream, parent)
		{
			Tag = 6;
			long length = InnerLength;
			if (stream.CanSeek)
				length = Math.Min(length, stream.Length - stream.Position);
			this.Bytes = new byte[Math.Max(0L, length)];
			stream.Read(this.Bytes, 0, this.Bytes.Length);
			this.OIDStr = OID.BytesToString(this.Bytes);
		}

		public static byte[] CreateRawFromString(string oid)
		{
			var result = new List<byte>();
			var oidParts = oid.Split('.');
			// At least two arcs are needed; fewer, or any arc that is not an int, throws.
			if (oidParts.Length > 1)
			{
				if (!int.TryParse(oidParts[0], out var val1) || !int.TryParse(oidParts[1], out var val2))
				{
					throw new Exception();
				}

				// The first two arcs share one byte, 40 times the first plus the second: "1.2.840"
				// starts with 42 (0x2A).
				result.Add((byte)(val1 * 40 + val2));
				var tmpList = new List<byte>();
				for (int i = 2; i < oidParts.Length; i++)
				{
					tmpList.Clear();
					if (!int.TryParse(oidParts[i], out var val))
					{
						throw new Exception();
					}

					// Each later arc is split into 7-bit groups, high group first, with bit 0x80
					// set on every group but the last: 840 becomes 0x86 0x48.
					bool continueByte = false;
					do
					{
						int data = val & 0x7F;
						if (continueByte)
							data += 128;
						tmpList.Insert(0, (byte)data);
						val >>= 7;
						continueByte = true;
					} while (val > 0);

					result.AddRange(tmpList);
				}

				// The one-byte content count is inserted first and the tag second, so the tag ends
				// up in front.
				result.Insert(0, (byte)result.Count);
				result.Insert(0, ASN1OBJECT_TAG_OBJECTIDENTIFIER);
				return result.ToArray();
			}

			throw new Exception("Invalid OID");
		}

		protected override string GetPrintName()
		{
			return "ASN1ObjectIdentifier";
		}
	}
}
