// Stand-in for SecureBlackbox unit SBX509Ext (not served): the certificate extensions the callers
// read (key usage, extended key usage, alternative names, CRL distribution points, qualified
// statements, key identifiers), decoded from the certificate by BouncyCastle.
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using SBStandIn;
using BcKeyUsage = Org.BouncyCastle.Asn1.X509.KeyUsage;
using BcAuthorityKeyIdentifier = Org.BouncyCastle.Asn1.X509.AuthorityKeyIdentifier;
using BcBasicConstraints = Org.BouncyCastle.Asn1.X509.BasicConstraints;

namespace SBX509Ext
{
    public enum TSBGeneralName { gnRFC822Name, gnDNSName, gnDirectoryName, gnEdiPartyName, gnUniformResourceIdentifier, gnIPAddress, gnRegisteredID, gnOtherName, gnUnknown, gnPermanentIdentifier }

    public class TElCustomExtension
    {
        // The extension's OID (DER content bytes), criticality and DER-encoded value.
        public byte[] OID { get; set; }
        public bool Critical { get; set; }
        public virtual byte[] Value { get; set; }

        internal void SetFrom(DerObjectIdentifier oid, X509Extension extension)
        {
            OID = Oids.FromString(oid.Id);
            Critical = extension.IsCritical;
            Value = extension.Value.GetOctets();
        }
    }

    public class TElKeyUsageExtension : TElCustomExtension
    {
        internal int Bits;

        public bool DigitalSignature => (Bits & KeyUsage.DigitalSignature) != 0;
        public bool NonRepudiation => (Bits & KeyUsage.NonRepudiation) != 0;
        public bool KeyEncipherment => (Bits & KeyUsage.KeyEncipherment) != 0;
        public bool DataEncipherment => (Bits & KeyUsage.DataEncipherment) != 0;
        public bool KeyAgreement => (Bits & KeyUsage.KeyAgreement) != 0;
        public bool KeyCertSign => (Bits & KeyUsage.KeyCertSign) != 0;
        public bool CRLSign => (Bits & KeyUsage.CrlSign) != 0;
        public bool EncipherOnly => (Bits & KeyUsage.EncipherOnly) != 0;
        public bool DecipherOnly => (Bits & KeyUsage.DecipherOnly) != 0;
    }

    public class TElExtendedKeyUsageExtension : TElCustomExtension
    {
        internal readonly List<string> Usages = new List<string>();
        readonly List<byte[]> custom = new List<byte[]>();

        internal void Set(IEnumerable<string> usages)
        {
            foreach (string oid in usages)
            {
                Usages.Add(oid);
                custom.Add(Oids.FromString(oid));
            }
        }

        public bool ServerAuthentication => Usages.Contains("1.3.6.1.5.5.7.3.1");
        public bool ClientAuthentication => Usages.Contains("1.3.6.1.5.5.7.3.2");
        public bool CodeSigning => Usages.Contains("1.3.6.1.5.5.7.3.3");
        public bool EmailProtection => Usages.Contains("1.3.6.1.5.5.7.3.4");
        public bool TimeStamping => Usages.Contains("1.3.6.1.5.5.7.3.8");
        public bool OCSPSigning => Usages.Contains("1.3.6.1.5.5.7.3.9");

        // Every usage OID of the extension (DER content bytes).
        public int CustomUsageCount => custom.Count;
        public byte[] get_CustomUsages(int Index) => custom[Index];
    }

    public class TElGeneralName
    {
        public TSBGeneralName NameType { get; set; } = TSBGeneralName.gnUnknown;
        public string RFC822Name { get; set; }
        public string DNSName { get; set; }
        public string UniformResourceIdentifier { get; set; }
        public SBRDN.TElRelativeDistinguishedName DirectoryName { get; set; }
        public byte[] IpAddress { get; set; }

        internal static TElGeneralName From(GeneralName name)
        {
            var result = new TElGeneralName();
            switch (name.TagNo)
            {
                case GeneralName.Rfc822Name:
                    result.NameType = TSBGeneralName.gnRFC822Name;
                    result.RFC822Name = DerIA5String.GetInstance(name.Name).GetString();
                    break;
                case GeneralName.DnsName:
                    result.NameType = TSBGeneralName.gnDNSName;
                    result.DNSName = DerIA5String.GetInstance(name.Name).GetString();
                    break;
                case GeneralName.UniformResourceIdentifier:
                    result.NameType = TSBGeneralName.gnUniformResourceIdentifier;
                    result.UniformResourceIdentifier = DerIA5String.GetInstance(name.Name).GetString();
                    break;
                case GeneralName.DirectoryName:
                    result.NameType = TSBGeneralName.gnDirectoryName;
                    result.DirectoryName = new SBRDN.TElRelativeDistinguishedName(X509Name.GetInstance(name.Name));
                    break;
                case GeneralName.IPAddress:
                    result.NameType = TSBGeneralName.gnIPAddress;
                    result.IpAddress = Asn1OctetString.GetInstance(name.Name).GetOctets();
                    break;
                case GeneralName.RegisteredID:
                    result.NameType = TSBGeneralName.gnRegisteredID;
                    break;
                case GeneralName.OtherName:
                    result.NameType = TSBGeneralName.gnOtherName;
                    break;
                case GeneralName.EdiPartyName:
                    result.NameType = TSBGeneralName.gnEdiPartyName;
                    break;
            }
            return result;
        }
    }

    public class TElGeneralNames
    {
        readonly List<TElGeneralName> names = new List<TElGeneralName>();

        internal TElGeneralNames() { }

        internal TElGeneralNames(GeneralNames names)
        {
            if (names == null) return;
            foreach (GeneralName name in names.GetNames()) this.names.Add(TElGeneralName.From(name));
        }

        public int Count => names.Count;
        public TElGeneralName get_Names(int Index) => names[Index];
        public IReadOnlyList<TElGeneralName> Names => names.AsReadOnly();
    }

    public class TElAlternativeNameExtension : TElCustomExtension
    {
        public TElGeneralNames Content { get; internal set; } = new TElGeneralNames();
    }

    public class TElDistributionPoint
    {
        // The full names of the point (its URLs); empty when the point names its issuer only.
        public TElGeneralNames Name { get; internal set; } = new TElGeneralNames();
    }

    public class TElCRLDistributionPointsExtension : TElCustomExtension
    {
        readonly List<TElDistributionPoint> points = new List<TElDistributionPoint>();

        internal void Set(CrlDistPoint crlDistPoint)
        {
            foreach (DistributionPoint point in crlDistPoint.GetDistributionPoints())
            {
                var result = new TElDistributionPoint();
                var name = point.DistributionPointName;
                if (name != null && name.Type == DistributionPointName.FullName)
                    result.Name = new TElGeneralNames(GeneralNames.GetInstance(name.Name));
                points.Add(result);
            }
        }

        public int Count => points.Count;
        public TElDistributionPoint get_DistributionPoints(int Index) => points[Index];
    }

    public class TElQualifiedStatement
    {
        public byte[] StatementId { get; internal set; }
        public byte[] StatementInfo { get; internal set; }
    }

    public class TElQualifiedStatementsExtension : TElCustomExtension
    {
        const string QcCompliance = "0.4.0.1862.1.1", QcSSCD = "0.4.0.1862.1.4", QcType = "0.4.0.1862.1.6";

        readonly List<TElQualifiedStatement> others = new List<TElQualifiedStatement>();

        public bool EuQcCompliance { get; private set; }
        public bool EuQcSSCD { get; private set; }
        // The QcType OIDs as dotted strings.
        public SBStringList.TElStringList EuQcCertTypes { get; } = new SBStringList.TElStringList();

        internal void Set(Asn1Sequence statements)
        {
            foreach (Asn1Encodable item in statements)
            {
                var statement = Asn1Sequence.GetInstance(item);
                string id = DerObjectIdentifier.GetInstance(statement[0]).Id;
                Asn1Encodable info = statement.Count > 1 ? statement[1] : null;
                if (id == QcCompliance) EuQcCompliance = true;
                else if (id == QcSSCD) EuQcSSCD = true;
                else if (id == QcType && info != null)
                {
                    foreach (Asn1Encodable type in Asn1Sequence.GetInstance(info))
                        EuQcCertTypes.Add(DerObjectIdentifier.GetInstance(type).Id);
                }
                else
                {
                    others.Add(new TElQualifiedStatement
                    {
                        StatementId = Oids.FromString(id),
                        StatementInfo = info?.ToAsn1Object().GetEncoded(Asn1Encodable.Der) ?? new byte[0],
                    });
                }
            }
        }

        public int OtherCount => others.Count;
        public TElQualifiedStatement get_OtherQualifiedStatements(int Index) => others[Index];
    }

    public class TElSubjectKeyIdentifierExtension : TElCustomExtension
    {
        public byte[] KeyIdentifier { get; internal set; }

        // The key identifier itself.
        public override byte[] Value { get => KeyIdentifier; set => KeyIdentifier = value; }
    }

    public class TElAuthorityKeyIdentifierExtension : TElCustomExtension
    {
        public byte[] KeyIdentifier { get; internal set; }
    }

    public class TElBasicConstraintsExtension : TElCustomExtension
    {
        public bool CA { get; internal set; }
        public int PathLenConstraint { get; internal set; } = -1;
    }

    // The extensions of a certificate (or of a request). Included is a mask of the extensions
    // present; the bits the callers test: 2 subject key identifier, 4 key usage, 2048 extended key usage.
    public class TElCertificateExtensions
    {
        public const int crAuthorityKeyIdentifier = 1, crSubjectKeyIdentifier = 2, crKeyUsage = 4, crCertificatePolicies = 16,
            crSubjectAlternativeName = 64, crIssuerAlternativeName = 128, crBasicConstraints = 256, crExtendedKeyUsage = 2048,
            crCRLDistributionPoints = 4096, crAuthorityInformationAccess = 8192, crQualifiedStatements = 0x40000;

        readonly List<TElCustomExtension> all = new List<TElCustomExtension>();

        public TElCertificateExtensions() { }

        internal TElCertificateExtensions(Org.BouncyCastle.X509.X509Certificate cert)
        {
            var extensions = cert.CertificateStructure.TbsCertificate.Extensions;
            if (extensions == null) return;
            foreach (DerObjectIdentifier oid in extensions.ExtensionOids)
            {
                X509Extension ext = extensions.GetExtension(oid);
                try { Read(oid, ext); }
                catch (Exception)
                {
                    var unknown = new TElCustomExtension();
                    unknown.SetFrom(oid, ext);
                    all.Add(unknown);
                }
            }
        }

        void Read(DerObjectIdentifier oid, X509Extension ext)
        {
            Asn1Object value = X509Extension.ConvertValueToObject(ext);
            TElCustomExtension result;
            if (oid.Equals(X509Extensions.KeyUsage))
            {
                var ku = new TElKeyUsageExtension { Bits = BcKeyUsage.GetInstance(value).IntValue };
                KeyUsage = ku; result = ku; Included |= crKeyUsage;
            }
            else if (oid.Equals(X509Extensions.ExtendedKeyUsage))
            {
                var eku = new TElExtendedKeyUsageExtension();
                var usages = new List<string>();
                foreach (DerObjectIdentifier usage in Org.BouncyCastle.Asn1.X509.ExtendedKeyUsage.GetInstance(value).GetAllUsages()) usages.Add(usage.Id);
                eku.Set(usages);
                ExtendedKeyUsage = eku; result = eku; Included |= crExtendedKeyUsage;
            }
            else if (oid.Equals(X509Extensions.SubjectAlternativeName))
            {
                var san = new TElAlternativeNameExtension { Content = new TElGeneralNames(GeneralNames.GetInstance(value)) };
                SubjectAlternativeName = san; result = san; Included |= crSubjectAlternativeName;
            }
            else if (oid.Equals(X509Extensions.IssuerAlternativeName))
            {
                var ian = new TElAlternativeNameExtension { Content = new TElGeneralNames(GeneralNames.GetInstance(value)) };
                IssuerAlternativeName = ian; result = ian; Included |= crIssuerAlternativeName;
            }
            else if (oid.Equals(X509Extensions.CrlDistributionPoints))
            {
                var dp = new TElCRLDistributionPointsExtension();
                dp.Set(CrlDistPoint.GetInstance(value));
                CRLDistributionPoints = dp; result = dp; Included |= crCRLDistributionPoints;
            }
            else if (oid.Equals(X509Extensions.QCStatements))
            {
                var qc = new TElQualifiedStatementsExtension();
                qc.Set(Asn1Sequence.GetInstance(value));
                QualifiedStatements = qc; result = qc; Included |= crQualifiedStatements;
            }
            else if (oid.Equals(X509Extensions.SubjectKeyIdentifier))
            {
                var ski = new TElSubjectKeyIdentifierExtension { KeyIdentifier = Asn1OctetString.GetInstance(value).GetOctets() };
                SubjectKeyIdentifier = ski; result = ski; Included |= crSubjectKeyIdentifier;
            }
            else if (oid.Equals(X509Extensions.AuthorityKeyIdentifier))
            {
                var aki = new TElAuthorityKeyIdentifierExtension { KeyIdentifier = BcAuthorityKeyIdentifier.GetInstance(value).GetKeyIdentifier() };
                AuthorityKeyIdentifier = aki; result = aki; Included |= crAuthorityKeyIdentifier;
            }
            else if (oid.Equals(X509Extensions.BasicConstraints))
            {
                var bcs = BcBasicConstraints.GetInstance(value);
                var bc = new TElBasicConstraintsExtension { CA = bcs.IsCA(), PathLenConstraint = bcs.PathLenConstraint?.IntValue ?? -1 };
                BasicConstraints = bc; result = bc; Included |= crBasicConstraints;
            }
            else
            {
                result = new TElCustomExtension();
                if (oid.Equals(X509Extensions.CertificatePolicies)) Included |= crCertificatePolicies;
                else if (oid.Equals(X509Extensions.AuthorityInfoAccess)) Included |= crAuthorityInformationAccess;
            }
            result.SetFrom(oid, ext);
            all.Add(result);
        }

        public int Included { get; set; }

        public TElKeyUsageExtension KeyUsage { get; private set; }
        public TElExtendedKeyUsageExtension ExtendedKeyUsage { get; private set; }
        public TElAlternativeNameExtension SubjectAlternativeName { get; private set; }
        public TElAlternativeNameExtension IssuerAlternativeName { get; private set; }
        public TElCRLDistributionPointsExtension CRLDistributionPoints { get; private set; }
        public TElQualifiedStatementsExtension QualifiedStatements { get; private set; }
        public TElSubjectKeyIdentifierExtension SubjectKeyIdentifier { get; internal set; }
        public TElAuthorityKeyIdentifierExtension AuthorityKeyIdentifier { get; private set; }
        public TElBasicConstraintsExtension BasicConstraints { get; private set; }

        // Every extension of the certificate, in its order.
        public int Count => all.Count;
        public TElCustomExtension get_Extensions(int Index) => all[Index];
        public IEnumerator<TElCustomExtension> GetEnumerator() => all.GetEnumerator();
    }
}
