// Stand-in for SecureBlackbox unit SBXMLCert (not served): the certificate side of XML signatures;
// the X.509 key info the callers use is TElXMLKeyInfoX509Data in SBXMLSec.
namespace SBXMLCert
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class XMLCertUnit
    {
    }
}
