using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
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
        /// A worker file that cannot be started (a plain file, not a program) is reported to the
        /// caller of the pool instead of being waited for without end.
        /// </summary>
        [Fact]
        public void AppPoolReportsWorkerThatCannotStart()
        {
            string exe = Path.GetTempFileName();
            try
            {
                var pool = new AppPool(exe, "", "", 1);
                Task<WorkerProcessInfo> get = Task.Run(() => pool.GetProcess());
                Assert.True(Task.WaitAny(new Task[] { get }, 10000) == 0, "GetProcess still waiting");
                Assert.IsType<InvalidOperationException>(get.Exception.InnerException);
            }
            finally { File.Delete(exe); }
        }
    }
}
