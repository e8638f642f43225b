/*
 * Represents an ASN.1 SEQUENCE, either parsed from a byte buffer or a stream, or built from
 * scratch. When parsed, its nested children are read through the base class's ProcessChildren.
 * Each static factory builds a two-element sequence: an object identifier followed by one typed
 * value, both appended as raw encoded bytes through InsertRawData. CreateRawFromBytes is a
 * lower-level helper that wraps content that is already encoded in a SEQUENCE header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1Sequence : ASN1Object
	{
		public string OIDStr { get; private set; }

		/// <summary>
		/// Used only by the factories; it sets the tag itself because no bytes are parsed to supply
		/// it.
		/// </summary>
		private ASN1Sequence()
		{
			Tag = ASN1Tag.OBJ_SEQUENCE;
		}

		public ASN1Sequence(ref byte[] bytes, int offset = 0, int level = 0, string oid = null)
         : base(ref bytes, offset, level, oid)
		{
			// Children are parsed only when the base parse succeeded and reported a nonzero data
			// offset; otherwise the sequence has no children.
			if (bIsOK && DataGlobalOffset != 0)
				ProcessChildren(ref bytes, DataGlobalOffset, level);
		}

		public ASN1Sequence(Stream stream, ASN1Object parent)
         : base(stream, parent)
		{
			Tag = ASN1Tag.OBJ_SEQUENCE;
			ProcessChildren(stream);
		}

		/// <summary>
		/// Prepends the SEQUENCE tag and the encoded content length to bytes, which must already be
		/// the concatenated encoded children; the ref array is only read, never changed.
		/// </summary>
		public static new byte[] CreateRawFromBytes(ref byte[] bytes)
		{
			List<byte> bytelist = new List<byte> { ASN1Tag.OBJ_SEQUENCE };

			bytelist.AddRange(GetLengthBytes(bytes.Length));
			bytelist.AddRange(bytes);

			return bytelist.ToArray();
		}

		protected override string GetPrintName()
		{
			return "SEQUENCE";
		}

		public void Clear()
		{
			mBytes?.Clear();
		}

		public static ASN1Sequence CreateFromRawPrintableStringObject(string oid, string prStr)
		{
			ASN1Sequence seq = new ASN1Sequence();

			seq.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			seq.InsertRawData(ASN1PrintableString.CreateRawFromString(prStr));

			return seq;
		}

		public static ASN1Sequence CreateFromRawIntegerObject(string oid, int value)
		{
			ASN1Sequence seq = new ASN1Sequence();

			seq.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			seq.InsertRawData(ASN1Integer.CreateRawFromInt(value));

			return seq;
		}

		public static ASN1Sequence CreateFromRawBoolObject(string oid, bool value)
		{
			ASN1Sequence seq = new ASN1Sequence();

			seq.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			seq.InsertRawData(ASN1Boolean.CreateRawFromBool(value));

			return seq;
		}

		public static ASN1Sequence CreateFromRawUTF8StringObject(string oid, string utf8)
		{
			ASN1Sequence seq = new ASN1Sequence();

			seq.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			seq.InsertRawData(ASN1UTF8String.CreateRawFromUTF8String(utf8));

			return seq;
		}

		public static ASN1Sequence CreateFromRawUTFCTimeObject(string oid, DateTime utcTime)
		{
			ASN1Sequence seq = new ASN1Sequence();

			seq.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			seq.InsertRawData(ASN1UTCTime.CreateRawFromDateTime(utcTime));

			return seq;
		}

		public static ASN1Sequence CreateFromRawOctetObject(string oid, byte[] octet)
		{
			ASN1Sequence seq = new ASN1Sequence();

			seq.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			seq.InsertRawData(ASN1OctetString.CreateRawFromBytes(octet));

			return seq;
		}

		public void SetAssociatedOID(string oid)
		{
			OIDStr = oid;
		}
	}
}
