// Stand-in for SecureBlackbox unit SBAlgorithmIdentifiers (not served): the public key algorithm
// identifier of a certificate, read from its SubjectPublicKeyInfo by BouncyCastle.
using System;
using Org.BouncyCastle.Asn1.X509;

namespace SBAlgorithmIdentifiers
{
    public class TElAlgorithmIdentifier
    {
        internal TElAlgorithmIdentifier(AlgorithmIdentifier id) { Identifier = id; }

        internal AlgorithmIdentifier Identifier { get; }

        public byte[] AlgorithmOID => SBStrUtils.__Global.StrToOID(Identifier.Algorithm.Id);

        internal static TElAlgorithmIdentifier Create(AlgorithmIdentifier id)
        {
            string oid = id.Algorithm.Id;
            if (oid == "1.2.840.113549.1.1.1" || oid == "1.2.840.113549.1.1.10") return new TElRSAAlgorithmIdentifier(id);
            if (oid == "1.2.840.10045.2.1") return new TElECDSAAlgorithmIdentifier(id);
            return new TElAlgorithmIdentifier(id);
        }

        public override string ToString() => Identifier.Algorithm.Id;
    }

    public class TElRSAAlgorithmIdentifier : TElAlgorithmIdentifier
    {
        internal TElRSAAlgorithmIdentifier(AlgorithmIdentifier id) : base(id) { }
    }

    public class TElECDSAAlgorithmIdentifier : TElAlgorithmIdentifier
    {
        internal TElECDSAAlgorithmIdentifier(AlgorithmIdentifier id) : base(id) { }
    }
}
