using System;
using System.Linq;

using QuameLor.Core.ASN1;
using QuameLor.Core.Const;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;

namespace QuameLor.Core.PELDERIA.CertificateFilter.Filters
{
    /// <summary>
    /// Represents filter line that is checking certificate issuer and subject.
    /// If not pass check, certificate is macheted as rejected.
    /// </summary>
    internal class RDNMatchFilter : Model.StringFilterElement
    {
        /// <summary>
        /// mType field currently represent equal operator and data operand
        /// or CERT_OP_VALUE
        /// </summary>
        protected RDNType mType;


        /// <summary>
        /// OID is storing here
        /// </summary>
        protected string mOID;

        public enum RDNType
        {
            ISSUER,
            SUBJECT
        }

        /// <summary>
        /// Constructor for rdn match filter
        /// Only two params
        /// </summary>
        /// <param name="type">issuer or subject</param>
        public RDNMatchFilter(RDNType type)
        {
            mOID = null;
            mType = type;
        }

        /// <summary>
        /// Sets OID value
        /// </summary>
        /// <param name="oid">oid could be string like 'commonName' if length is less of 100% equal
        /// or numeric representation of this oid</param>
        public void SetOID(string oid)
        {
            // A null OID clears the field, so Run returns null until a new OID is set.
            if (oid != null)
            {
                // Text without a dot is treated as an alias such as commonName and converted;
                // dotted text is kept as given.
                if (!oid.Contains("."))
                    mOID = OID.AliasToOID(oid);
                else
                    mOID = oid;
            }
            else
                mOID = oid;
        }


        /// <summary>
        /// This method used for comparing values only inside CounterValFilter
        /// It allows to delegate calling RDN method to the element contained in
        /// CounterValFilter
        /// </summary>
        /// <param name="input">CounterValFilter left or right value element</param>
        public void SetOID(FilterElement input)
        {
            // Only literal text sets the OID; any other element leaves the current OID unchanged.
            if (input is GeneralTextFilter)
                SetOID((input as GeneralTextFilter).Get());
        }

        /// <summary>
        /// <see cref="IFilterElement.Run(SBX509.TElX509Certificate)"/>
        /// </summary>
        public override string Run(ref SBX509.TElX509Certificate inputCertificate)
        {
            // A null result here makes an enclosing CounterValFilter fail to parse, so the rule
            // evaluates false.
            if (inputCertificate == null || mOID == null)
                return null;

            switch (mType)
            {
                case RDNType.ISSUER:
                    // Only the first value is returned when the name holds the attribute more than
                    // once.
                    return inputCertificate.IssuerRDN.GetFirstStringValueByOID(SBStrUtils.__Global.StrToOID(mOID));
                case RDNType.SUBJECT:
                    return inputCertificate.SubjectRDN.GetFirstStringValueByOID(SBStrUtils.__Global.StrToOID(mOID));
            }
            return null;
        }

        public override string Run(BTCertificateInfo inputCertificate)
        {
            if (inputCertificate == null || mOID == null)
                return null;

            // The phone summary carries only the common names, so any other OID gives null. The
            // stored OID must equal this constant exactly, which holds once an alias has been
            // converted by SetOID.
            if (mOID.Equals(LTDConstants.CERT_OP_CN_OID))
            {
                switch (mType)
                {
                    case RDNType.ISSUER:
                        return inputCertificate.IssuerCN;
                    case RDNType.SUBJECT:
                        return inputCertificate.SubjectCN;
                }                
            }

            return null;
        }

        /// <summary>
        /// For debugging purpose. Shows all filter items in memory.
        /// </summary>
        public override void Print()
        {
            Indent();

            switch (mType)
            {
                case RDNType.ISSUER:
                    break;
                case RDNType.SUBJECT:
                    break;
            }

            Unindent();
        }
    }
}
