/*
 * Represents an OCTET STRING that either keeps its content as raw bytes in Octet or parses that
 * content as child elements. It parses children when its oid or its parent marks it as wrapping
 * further ASN.1. The buffer constructor decides by an inner length of -1 or a matching oid. The
 * stream constructor decides by the parent and otherwise skips the content without storing it, so
 * Octet stays null on that path.
 */
using QuameLor.Core.ASN1.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QuameLor.Core.ASN1
{
    public class ASN1OctetString : ASN1Object
    {
        private byte[] octet;

        public ASN1OctetString(ref byte[] bytes, int offset, int level, string oid = null) : base(ref bytes, offset, level, oid)
        {
            if (!this.bIsOK)
            {
                return;
            }
            try
            {
                // When children are parsed, Octet is left null; only the else branch fills it,
                // clamped to the bytes left in the buffer.
                if (InnerLength == -1L || IsContent(oid))
                {
                    base.ProcessChildren(ref bytes, base.DataGlobalOffset, level);
                }
                else
                {
                    long num = Math.Min((long)(bytes.Length - base.DataGlobalOffset), base.InnerLength);
                    this.Octet = new byte[num];
                    Array.Copy(bytes, base.DataGlobalOffset, this.Octet, 0L, num);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format("ASN1OctetString({0}) Exception:{1}.", offset, ex), Logger.Verbosity.DEFAULT);
            }
        }
        public ASN1OctetString(byte[] bytes) : base(4, bytes) { }

        public ASN1OctetString(Stream stream, ASN1Object parent) : base(stream, parent)
        {
            bool flag = false;
            ASN1Sequence asn1Sequence;
            if ((asn1Sequence = (parent as ASN1Sequence)) != null)
            {
                flag = IsContent(asn1Sequence.OIDStr);
            }
            else if (parent is ASN1A0Attribute)
            {
                flag = true;
            }
            if (flag)
            {
                base.ProcessChildren(stream, 0);
                return;
            }
            SkipInStream(stream, InnerLength);
        }

        /// <summary>
        /// IsContent matches these as string prefixes, so an oid that extends one of them, such as
        /// 1.2.840.113549.1.7.2.1, is also treated as content.
        /// </summary>
        private static List<string> contentOids = new List<string>
        {
            "1.2.840.113549.1.9.4",
            "1.2.840.113549.1.9.16.2.47",
            "1.2.840.113549.1.7.2"
        };
        public byte[] Octet
        {
            get { return this.octet; }

            private set { this.octet = value; }
        }

        public static byte[] CreateRawFromBytes(byte[] bytes)
        {
            List<byte> list = new List<byte>() { 4 };
            list.AddRange(GetLengthBytes(bytes.Length));
            list.AddRange(bytes);
            return list.ToArray();
        }

        private static bool IsContent(string oid)
        {
            if (!string.IsNullOrEmpty(oid))
            {
                return ASN1OctetString.contentOids.Where(prefix => oid.StartsWith(prefix)).Any();
            }
            return false;
        }

        /// <summary>
        /// Reparses the stored Octet bytes from offset 0 as children one level deeper than this
        /// element.
        /// </summary>
        public void ProcessChildren()
        {
            byte[] bytes = this.Octet;
            base.ProcessChildren(ref bytes, 0, Level + 1);
        }

        protected override string GetPrintName()
        {
            return "OctetString";
        }
    }

}
