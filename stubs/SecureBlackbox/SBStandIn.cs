// Stand-in support for the SecureBlackbox units (not served): shared helpers of the stand-in
// classes (algorithm ids, OID encoding, PEM and key reading), all handed on to BouncyCastle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

namespace SBStandIn
{
    internal static class Algorithms
    {
        // SecureBlackbox digest ids as the callers use them (see Signer.SBB_GetHashAlgName).
        internal const int Unknown = 28928, Sha1 = 28929, Md5 = 28930, Md2 = 28931, Sha256 = 28932,
            Sha384 = 28933, Sha512 = 28934, Sha224 = 28935, Md4 = 28936, Ripemd160 = 28937, Crc32 = 28938, Whirlpool = 28941;

        static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            { Sha1, "SHA-1" }, { Md5, "MD5" }, { Md2, "MD2" }, { Sha256, "SHA-256" }, { Sha384, "SHA-384" },
            { Sha512, "SHA-512" }, { Sha224, "SHA-224" }, { Md4, "MD4" }, { Ripemd160, "RIPEMD160" }, { Whirlpool, "WHIRLPOOL" },
        };

        static readonly Dictionary<int, string> oids = new Dictionary<int, string>
        {
            { Sha1, "1.3.14.3.2.26" }, { Md5, "1.2.840.113549.2.5" }, { Md2, "1.2.840.113549.2.2" },
            { Sha256, "2.16.840.1.101.3.4.2.1" }, { Sha384, "2.16.840.1.101.3.4.2.2" }, { Sha512, "2.16.840.1.101.3.4.2.3" },
            { Sha224, "2.16.840.1.101.3.4.2.4" }, { Md4, "1.2.840.113549.2.4" }, { Ripemd160, "1.3.36.3.2.1" },
            { Whirlpool, "1.0.10118.3.0.55" },
        };

        internal static string DigestName(int algorithm)
        {
            if (names.TryGetValue(algorithm, out string name)) return name;
            throw new SBUtils.ESecureBlackboxError("Unsupported hash algorithm " + algorithm, SBUtils.__Global.SB_ERROR_UNSUPPORTED_ALGORITHM);
        }

        internal static string DigestOid(int algorithm) => oids.TryGetValue(algorithm, out string oid) ? oid : null;

        internal static int DigestByOid(string oid)
        {
            foreach (var pair in oids)
                if (pair.Value == oid) return pair.Key;
            return Unknown;
        }

        internal static IDigest Digest(int algorithm) => DigestUtilities.GetDigest(DigestName(algorithm));

        internal static byte[] Hash(int algorithm, byte[] data, int offset, int count)
        {
            IDigest digest = Digest(algorithm);
            digest.BlockUpdate(data, offset, count);
            byte[] result = new byte[digest.GetDigestSize()];
            digest.DoFinal(result, 0);
            return result;
        }

        internal static byte[] Hash(int algorithm, byte[] data) => Hash(algorithm, data, 0, data.Length);
    }

    internal static class Oids
    {
        // SecureBlackbox keeps OIDs as the content bytes of their DER encoding.
        internal static byte[] FromString(string oid)
        {
            byte[] der = new DerObjectIdentifier(oid).GetEncoded();
            return ContentOf(der);
        }

        internal static string ToString(byte[] content)
        {
            if (content == null || content.Length == 0) return "";
            byte[] der = new byte[content.Length + 2];
            der[0] = 0x06; der[1] = (byte)content.Length;
            Buffer.BlockCopy(content, 0, der, 2, content.Length);
            return DerObjectIdentifier.GetInstance(Asn1Object.FromByteArray(der)).Id;
        }

        internal static DerObjectIdentifier ToIdentifier(byte[] content) => new DerObjectIdentifier(ToString(content));

        static byte[] ContentOf(byte[] der)
        {
            int pos = 1, len = der[pos++];
            if ((len & 0x80) != 0)
            {
                int n = len & 0x7f; len = 0;
                for (int i = 0; i < n; i++) len = (len << 8) | der[pos++];
            }
            byte[] content = new byte[len];
            Buffer.BlockCopy(der, pos, content, 0, len);
            return content;
        }
    }

    internal static class Pem
    {
        internal static bool LooksLikePem(byte[] data)
        {
            if (data == null) return false;
            string head = Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 4096));
            return head.Contains("-----BEGIN ");
        }

        sealed class Password : IPasswordFinder
        {
            readonly string password;
            internal Password(string password) { this.password = password; }
            public char[] GetPassword() => (password ?? "").ToCharArray();
        }

        // Reads every PEM object of the text (certificates, keys, requests).
        internal static List<object> ReadAll(byte[] data, string password)
        {
            var result = new List<object>();
            using (var reader = new StringReader(Encoding.ASCII.GetString(data)))
            {
                var pem = new PemReader(reader, new Password(password));
                object o;
                while ((o = pem.ReadObject()) != null) result.Add(o);
            }
            return result;
        }

        internal static string Write(object o)
        {
            var writer = new StringWriter();
            var pem = new PemWriter(writer);
            pem.WriteObject(o);
            pem.Writer.Flush();
            return writer.ToString();
        }

        internal static string WriteEncryptedKey(AsymmetricKeyParameter key, string password)
        {
            if (string.IsNullOrEmpty(password)) return Write(new Pkcs8Generator(key));
            var writer = new StringWriter();
            var pem = new PemWriter(writer);
            pem.WriteObject(key, "DES-EDE3-CBC", password.ToCharArray(), new SecureRandom());
            pem.Writer.Flush();
            return writer.ToString();
        }

        // A private key given as PEM, as Base64 text of DER, or as DER (PKCS#8 or PKCS#1 RSA), or
        // encrypted PKCS#8 with the password.
        internal static AsymmetricKeyParameter ReadPrivateKey(byte[] data, string password)
        {
            if (data == null || data.Length == 0) return null;
            if (LooksLikePem(data))
            {
                foreach (object o in ReadAll(data, password))
                {
                    if (o is AsymmetricCipherKeyPair pair) return pair.Private;
                    if (o is AsymmetricKeyParameter key && key.IsPrivate) return key;
                }
                return null;
            }
            byte[] der = data;
            string text = Encoding.ASCII.GetString(data).Trim().TrimEnd('\0');
            if (text.Length > 0 && IsBase64(text)) der = Convert.FromBase64String(text);
            else der = TrimZeros(data);
            try { return PrivateKeyFactory.CreateKey(der); }
            catch (Exception) { }
            try
            {
                var rsa = Org.BouncyCastle.Asn1.Pkcs.RsaPrivateKeyStructure.GetInstance(Asn1Object.FromByteArray(der));
                return new Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters(rsa.Modulus, rsa.PublicExponent, rsa.PrivateExponent,
                    rsa.Prime1, rsa.Prime2, rsa.Exponent1, rsa.Exponent2, rsa.Coefficient);
            }
            catch (Exception) { }
            if (password != null)
            {
                try { return PrivateKeyFactory.DecryptKey(password.ToCharArray(), der); }
                catch (Exception) { }
            }
            return null;
        }

        internal static bool IsBase64(string text)
        {
            foreach (char c in text)
                if (!(char.IsLetterOrDigit(c) || c == '+' || c == '/' || c == '=' || char.IsWhiteSpace(c))) return false;
            try { Convert.FromBase64String(text); return true; }
            catch (FormatException) { return false; }
        }

        // Buffers handed over with a fixed size carry trailing zeros after the DER object.
        internal static byte[] TrimZeros(byte[] data)
        {
            try
            {
                using (var input = new Asn1InputStream(data))
                {
                    Asn1Object o = input.ReadObject();
                    return o == null ? data : o.GetEncoded();
                }
            }
            catch (Exception) { return data; }
        }
    }

    internal static class Streams
    {
        internal static byte[] Read(Stream stream, int count)
        {
            if (count <= 0)
            {
                var ms = new MemoryStream();
                stream.CopyTo(ms);
                return ms.ToArray();
            }
            byte[] buffer = new byte[count];
            int read = 0, n;
            while (read < count && (n = stream.Read(buffer, read, count - read)) > 0) read += n;
            if (read < count) Array.Resize(ref buffer, read);
            return buffer;
        }

        internal static byte[] Slice(byte[] buffer, int start, int count)
        {
            if (buffer == null) return new byte[0];
            if (start == 0 && count == buffer.Length) return buffer;
            count = Math.Max(0, Math.Min(count, buffer.Length - start));
            byte[] result = new byte[count];
            Buffer.BlockCopy(buffer, start, result, 0, count);
            return result;
        }
    }
}
