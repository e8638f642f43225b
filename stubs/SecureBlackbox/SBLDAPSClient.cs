// Stand-in for SecureBlackbox unit SBLDAPSClient (not served): the connection settings of an LDAP
// client. The directory look-ups themselves (CRL download) are done with
// System.DirectoryServices.Protocols by the retriever that owns the client (SBLDAPCRL).
namespace SBLDAPSClient
{
    public class TElLDAPSClient
    {
        public TElLDAPSClient()
        {
        }

        /// <summary>Connect through a SOCKS proxy (SocksServer:SocksPort).</summary>
        public bool UseSocks { get; set; }

        public string SocksServer { get; set; }

        public int SocksPort { get; set; } = 1080;

        /// <summary>Timeout of the connection and of each answer, in milliseconds (0: the default).</summary>
        public int SocketTimeout { get; set; }
    }
}
