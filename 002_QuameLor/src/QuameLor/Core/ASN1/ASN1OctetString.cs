/*
 * Models an OCTET STRING whose content is either kept as raw bytes or parsed into nested ASN.1
 * children. Which path runs depends on a length of -1, on the OID in context matching a listed
 * attribute, or, for streams, on the parent element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuameLor.Core.ASN1.Model;
using QuameLor.Core.Logging;

namespace QuameLor.Core.ASN1
{
	public class ASN1OctetString : ASN1Object
	{
		public byte[] Octet { get; private set; }

		public ASN1OctetString(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
		{
			if (!bIsOK)
				return;
			try
			{
				// A length of -1 or a listed OID both send the content to child parsing instead of
				// a raw copy.
				if (InnerLength == -1 || requireProcessing(oid))
				{
					this.ProcessChildren(ref bytes, DataGlobalOffset, level);
				}
				else
				{
					// Copies at most the bytes left in the buffer.
					var l = Math.Min(bytes.Length - DataGlobalOffset, InnerLength);
					Octet = new byte[l];
					Array.Copy(bytes, DataGlobalOffset, Octet, 0, l);
				}
			}
			catch (Exception e)
			{
				// Failures are only logged, so the object may be left partly filled.
				Logger.Log(string.Format("Error processing {0} oid {1}", offset, e), Logger.Verbosity.DEFAULT);
			}
		}

		public ASN1OctetString(byte[] bytes) : base(ASN1OBJECT_TAG_OCTETSTRING, bytes)
		{
		}

		public ASN1OctetString(Stream stream, ASN1Object parent) : base(stream, parent)
		{
			var processChildren = false;
			// From a stream, children are parsed only under a sequence whose OID matches the list
			// or directly under an 0xA0 element; otherwise the content is skipped and Octet stays
			// null.
			if (parent is ASN1Sequence parentSeq)
				processChildren = requireProcessing(parentSeq.OIDStr);
			else if (parent is ASN1A0Attribute parentA0)
				processChildren = true;
			if (processChildren)
				this.ProcessChildren(stream, 0);
			else
				this.SkipInStream(stream, InnerLength);
		}

		private static List<string> processedAttributeOIDs = new List<string>
		{
			OID.ASN1LIB_ATTRIBUTE_MESSAGE_DIGEST,
			OID.ASN1LIB_ATTRIBUTE_CONTENT_INFO,
			OID.ASN1LIB_ATTRIBUTE_SIGNING_CERTIFICATE_V2
		};

		public static byte[] CreateRawFromBytes(byte[] bytes)
		{
			var ret = new List<byte> { ASN1OBJECT_TAG_OCTETSTRING };
			ret.AddRange(GetLengthBytes(bytes.Length));
			ret.AddRange(bytes);
			return ret.ToArray();
		}

		private static bool requireProcessing(string oid)
		{
			// Matching is by prefix, so an OID that extends a listed one also qualifies; null or
			// empty never does.
			return !string.IsNullOrEmpty(oid) && processedAttributeOIDs.Where(x => oid.StartsWith(x)).Any();
		}

		/// <summary>
		/// Parses the stored raw Octet bytes as children one level deeper, for content first kept
		/// as raw bytes.
		/// </summary>
		public void ProcessChildren()
		{
			var childrenBytes = Octet;
			this.ProcessChildren(ref childrenBytes, 0, Level + 1);
		}

		protected override string GetPrintName()
		{
			return "ASN1OctetString";
		}
	}
}
