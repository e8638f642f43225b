// Stand-in for SecureBlackbox unit SBxadessd (not served): the XAdES schema namespaces of the
// versions the XAdES signer writes.
using SBXMLDefs;

namespace SBxadessd
{
    internal static class XAdESNamespaces
    {
        internal const string V111 = "http://uri.etsi.org/01903/v1.1.1#";
        internal const string V122 = "http://uri.etsi.org/01903/v1.2.2#";
        internal const string V132 = "http://uri.etsi.org/01903/v1.3.2#";
        internal const string V141 = "http://uri.etsi.org/01903/v1.4.1#";
        internal const string SignedPropertiesType = "http://uri.etsi.org/01903#SignedProperties";

        /// <summary>The namespace of QualifyingProperties for a version code: 1 = 1.1.1, 2 = 1.2.2, 3 = 1.3.2, 4 = 1.4.1 (whose properties stay in 1.3.2).</summary>
        internal static string ForVersion(int version)
        {
            switch (version)
            {
                case 1: return V111;
                case 2: return V122;
                case 3:
                case 4: return V132;
                default: throw new EElXMLSecurityError("Unsupported XAdES version " + version, XmlAlgorithms.ErrorUnsupportedAlgorithm, 0);
            }
        }
    }
}
