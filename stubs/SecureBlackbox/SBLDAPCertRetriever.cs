// Stand-in for SecureBlackbox unit SBLDAPCertRetriever (not served): registration of issuer
// certificate download from LDAP locations of the Authority Information Access extension.
using System;

namespace SBLDAPCertRetriever
{
    public static class __Global
    {
        internal static bool Registered;

        public static void RegisterLDAPCertificateRetrieverFactory() => Registered = true;
    }
}
