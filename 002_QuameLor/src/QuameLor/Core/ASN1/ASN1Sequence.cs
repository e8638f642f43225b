/*
 * Models an ASN.1 SEQUENCE. The parsing constructors read the header through the base class and
 * then descend into nested objects, while static helpers build new sequences from raw encodings.
 * Each CreateFromRaw factory starts from an empty sequence and appends two raw elements in order:
 * an object identifier, then one typed value. The result therefore encodes an OID/value pair.
 * OIDStr is set only through SetAssociatedOID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuameLor.Core.ASN1.Model;

namespace QuameLor.Core.ASN1
{
	public class ASN1Sequence : ASN1Object
	{
		private string oidStr = null;

		public string OIDStr
		{
			get { return oidStr; }
			private set { oidStr = value; }
		}

		/// <summary>
		/// Private, so empty sequences come only from the factories below; it fixes the tag because
		/// no bytes are parsed.
		/// </summary>
		ASN1Sequence() : base()
		{
			Tag = ASN1Tag.OBJ_SEQUENCE;
		}
		public ASN1Sequence(ref byte[] bytes, int offset = 0, int level = 0, string oid = null) : base(ref bytes, offset, level, oid)
		{
			// Children are parsed only when the base header parse succeeded and a nonzero data
			// offset was found; otherwise the object keeps no children.
			if (!bIsOK)
			{
				return;
			}

			if (DataGlobalOffset == 0)
			{
				return;
			}

			ProcessChildren(ref bytes, DataGlobalOffset, level);
		}

		public ASN1Sequence(System.IO.Stream stream, ASN1Object parent): base(stream, parent)
		{
			Tag = ASN1Tag.OBJ_SEQUENCE;

			ProcessChildren(stream, 0);
		}

		/// <summary>
		/// Wraps already-encoded content in a SEQUENCE header: tag 0x30, then the length bytes for
		/// bytes.Length, then the content unchanged.
		/// </summary>
		public static byte[] CreateRawFromBytes(ref byte[] bytes)
		{
			List<byte> retList = new List<byte>() { ASN1Tag.OBJ_SEQUENCE };

			retList.AddRange(ASN1Object.GetLengthBytes(bytes.Length));

			retList.AddRange(bytes);

			return retList.ToArray();

		}

		protected override string GetPrintName()
		{
			return "Sequence";
		}

		/// <summary>
		/// Clear content of mBytes
		/// </summary>
		public void Clear()
		{ 
			mBytes?.Clear();
		}

		public static ASN1Sequence CreateFromRawPrintableStringObject(string oid, string prStr)
		{
			ASN1Sequence seq = new ASN1Sequence();

			// The OID is inserted first so it precedes the value in the encoded pair.
			seq.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			seq.InsertRawData(ASN1PrintableString.CreateRawFromString(prStr));

			return seq;
		}

		public static ASN1Sequence CreateFromRawIntegerObject(string oid, int value)
		{
			ASN1Sequence result = new ASN1Sequence();

			result.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			result.InsertRawData(ASN1Integer.CreateRawFromInt(value));

			return result;
		}

		public static ASN1Sequence CreateFromRawBoolObject(string oid, bool value)
		{
			ASN1Sequence result = new ASN1Sequence();

			result.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			result.InsertRawData(ASN1Boolean.CreateRawFromBool(value));

			return result;
		}

		public static ASN1Sequence CreateFromRawUTF8StringObject(string oid, string utf8)
		{
			ASN1Sequence result = new ASN1Sequence();

			result.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			result.InsertRawData(ASN1UTF8String.CreateRawFromUTF8String(utf8));

			return result;
		}

		public static ASN1Sequence CreateFromRawUTFCTimeObject(string oid, DateTime utcTime)
		{
			ASN1Sequence result = new ASN1Sequence();

			result.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			result.InsertRawData(ASN1UTCTime.CreateRawFromDateTime(utcTime));

			return result;
		}

		public static ASN1Sequence CreateFromRawOctetObject(string oid, byte[] octet)
		{
			ASN1Sequence result = new ASN1Sequence();

			result.InsertRawData(ASN1ObjectIdentifier.CreateRawFromString(oid));
			result.InsertRawData(ASN1OctetString.CreateRawFromBytes(octet));

			return result;
		}

		public void SetAssociatedOID(string oid)
		{
			OIDStr = oid;
		}
	}
}
