// Stand-in for SecureBlackbox unit SBLDAPCRL (not served): CRL download from an LDAP directory,
// handed on to System.DirectoryServices.Protocols (timeout from the retriever's LDAPS client).
using System;
using System.DirectoryServices.Protocols;
using System.Net;
using SBCRL;

namespace SBLDAPCRL
{
    public class TElLDAPCRLRetriever : SBCRLStorage.TElCustomCRLRetriever
    {
        public SBLDAPSClient.TElLDAPSClient LDAPSClient { get; set; } = new SBLDAPSClient.TElLDAPSClient();

        // ldap://host[:port]/dn?attribute
        internal override TElCertificateRevocationList Retrieve(string Location)
        {
            var uri = new Uri(Location);
            string dn = Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/'));
            string attribute = uri.Query.TrimStart('?').Split('?')[0];
            if (attribute.Length == 0) attribute = "certificateRevocationList;binary";
            using (var connection = new LdapConnection(new LdapDirectoryIdentifier(uri.Host, uri.Port > 0 ? uri.Port : 389)))
            {
                connection.AuthType = AuthType.Anonymous;
                if (LDAPSClient.SocketTimeout > 0) connection.Timeout = TimeSpan.FromMilliseconds(LDAPSClient.SocketTimeout);
                var response = (SearchResponse)connection.SendRequest(new SearchRequest(dn, "(objectClass=*)", SearchScope.Base, attribute));
                foreach (SearchResultEntry entry in response.Entries)
                {
                    foreach (DirectoryAttribute value in entry.Attributes.Values)
                    {
                        foreach (byte[] data in value.GetValues(typeof(byte[])))
                        {
                            var crl = new TElCertificateRevocationList();
                            crl.LoadFromBuffer(data);
                            return crl;
                        }
                    }
                }
            }
            throw new SBUtils.ESecureBlackboxError("No CRL at " + Location);
        }
    }

    public static class __Global
    {
        // Lets validators fetch CRLs from ldap locations.
        public static void RegisterLDAPCRLRetrieverFactory()
        {
            lock (SBCRLStorage.__Global.Schemes) SBCRLStorage.__Global.Schemes.Add("ldap");
        }
    }
}
