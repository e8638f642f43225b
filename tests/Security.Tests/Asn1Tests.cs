using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using Dalvavia;
using Xunit;

namespace Security.Tests
{
    public class Asn1Tests
    {
        /// <summary>
        /// A SEQUENCE holding one OID, encoded by the framework, is recognised and its OID read
        /// back by the library, the way a caller walks DER data.
        /// </summary>
        [Fact]
        public void ReadsOidFromSequence()
        {
            const string oid = "1.3.6.1.4.1.311.60.2.1.3";   // multi-byte arcs
            byte[] encodedOid = CryptoConfig.EncodeOID(oid);   // 06 len arcs...
            byte[] sequence = new byte[encodedOid.Length + 2];
            sequence[0] = ASN1.SEQUENCE;
            sequence[1] = (byte)encodedOid.Length;
            encodedOid.CopyTo(sequence, 2);

            Assert.True(ASN1.IsASN1Sequence(sequence));

            int index = 1;
            int length = ASN1.ReadLength(sequence, ref index);
            Assert.Equal(encodedOid.Length, length);
            Assert.Equal(ASN1.OID, sequence[index++]);
            Assert.Equal(oid, ASN1.ReadOID(sequence, ref index));
            Assert.Equal(sequence.Length, index);
        }

        /// <summary>
        /// An upload whose server cannot be reached fails, and the caller's file stays in place.
        /// </summary>
        [Fact]
        public void FailedUploadKeepsSourceFile()
        {
            string path = Path.GetTempFileName();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();   // nothing listens there now
            try
            {
                Assert.ThrowsAny<Exception>(() =>
                    IOFile.UploadFile(path, "http://127.0.0.1:" + port + "/", false, out _, out _));
                Assert.True(File.Exists(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
