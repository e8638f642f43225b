/*
 * Reads one attribute, chosen by OID, from a certificate's issuer or subject name. The OID is set
 * through SetOid, from either a string or a filter element. GetValue returns the first matching
 * value, or null when no value applies.
 */
using CertificateFilters;
using QuameLor.Core.ASN1;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
using SBStrUtils;
using SBX509;

namespace CertificateFilters
{
    internal class RdnAttribute : CertificateValueElement
    {

        public enum RDNType
        {
            ISSUER,
            SUBJECT
        }

        /// <summary>
        /// Starts as StringHolder.Text. SetOid may store null, and after that both GetValue
        /// overloads return null.
        /// </summary>
        protected string Oid;
        protected RDNType mType;

        public RdnAttribute(RDNType type)
        {
            Oid = StringHolder.Text;
            mType = type;
        }

        public void SetOid(string oid)
        {
            // A string that does not contain the table entry 23126 text goes through
            // OID.AliasToOID, while a string that contains it, or null, is stored unchanged.
            if (oid != null &&
                !oid.Contains(StringTable.Get(23126)))
            {
                Oid = OID.AliasToOID(oid);
            }
            else
            {
                Oid = oid;
            }
        }

        public void SetOid(FilterElement element)
        {
            // An element that fails the cast leaves the current OID as it was.
            if (LocalCastTargetCast.ToLocalCastTarget(element) != null)
            {
                SetOid(LocalCastTargetCast
                    .ToLocalCastTarget(element).GetValue());
            }
        }

        public override string GetValue(ref TElX509Certificate certificate)
        {
            if (certificate == null || Oid == null)
            {
                return null;
            }

            if (mType == RDNType.ISSUER)
            {
                // The stored text is converted with StrToOID on every call, and only the first
                // value for that OID is returned.
                return certificate.IssuerRDN.GetFirstStringValueByOID(
                    __Global.StrToOID(Oid));
            }
            else
            {
                return certificate.SubjectRDN.GetFirstStringValueByOID(
                    __Global.StrToOID(Oid));
            }
        }

        public override string GetValue(BTCertificateInfo certificateInfo)
        {
            if (certificateInfo == null || Oid == null)
            {
                return null;
            }

            // Only an OID equal to table entry 144154 is answered, from IssuerCN or SubjectCN, and
            // any other OID gives null.
            if (Oid.Equals(StringTable.Get(144154)))
            {
                if (mType == RDNType.ISSUER)
                {
                    return certificateInfo.IssuerCN;
                }
                else
                {
                    return certificateInfo.SubjectCN;
                }
            }

            return null;
        }

        public override void Print()
        {
            Indent();
            switch (mType)
            {
                case RDNType.ISSUER:
                case RDNType.SUBJECT:
                    break;
            }

            Unindent();
        }
    }
}
