// Stand-in for the timestamp authority the code asks (RFC 3161 over HTTP): a POST of an
// application/timestamp-query body is answered with an application/timestamp-reply TimeStampResp,
// made by BouncyCastle's TimeStampResponseGenerator and signed with a TSA certificate made at start
// (self-signed, RSA 2048, critical extended key usage id-kp-timeStamping). Its path name is the one
// the program derives from its LTD service address (Util.TranslateWSToTSA: .../ltd.asmx ->
// .../pdf.asmx); any URL ending in it reaches it (e.g. the registry value TSA). At start it prints
// "TSA certificate: " and the certificate in Base64, so that a client can check the tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace StubServers
{
    internal sealed class TsaService : IStubService
    {
        internal const string PathName = "pdf.asmx";

        /// <summary>
        /// The policy the stand-in's tokens are issued under (an OID of the private arc of the
        /// example enterprise number 32473, RFC 5612).
        /// </summary>
        private const string Policy = "1.3.6.1.4.1.32473.1.3161";

        private readonly AsymmetricKeyParameter key;
        private readonly X509Certificate certificate;
        private long lastSerial = DateTime.UtcNow.Ticks;

        public TsaService()
        {
            var random = new SecureRandom();
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            key = pair.Private;

            var name = new X509Name("CN=Timestamp authority stand-in, O=StubServers");
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            generator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            certificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", key, random));
            Console.WriteLine("TSA certificate: " + Convert.ToBase64String(certificate.GetEncoded()));
        }

        public void Handle(HttpListenerContext context)
        {
            if (!"POST".Equals(context.Request.HttpMethod, StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 405;
                return;
            }
            string contentType = context.Request.ContentType ?? string.Empty;
            if (!contentType.StartsWith("application/timestamp-query", StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 415;
                return;
            }
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }

            var tokens = new TimeStampTokenGenerator(key, certificate, TspAlgorithms.Sha256, Policy);
            tokens.SetCertificates(CollectionUtilities.CreateStore(new List<X509Certificate> { certificate }));
            var responses = new TimeStampResponseGenerator(tokens, TspAlgorithms.Allowed);
            TimeStampRequest request = null;
            string parseError = null;
            try
            {
                request = new TimeStampRequest(body);
            }
            catch (Exception ex)
            {
                parseError = ex.Message;
            }
            // Not a TimeStampReq: rejected within the protocol; otherwise the generator checks the
            // request (digest algorithm, hash length, policy) and stamps it or rejects it.
            TimeStampResponse response = request == null
                ? responses.GenerateFailResponse(PkiStatus.Rejection, PkiFailureInfo.BadDataFormat, parseError)
                : responses.Generate(request, BigInteger.ValueOf(Interlocked.Increment(ref lastSerial)), DateTime.UtcNow);

            byte[] reply = response.GetEncoded();
            context.Response.StatusCode = 200;
            context.Response.ContentType = "application/timestamp-reply";
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
        }
    }
}
