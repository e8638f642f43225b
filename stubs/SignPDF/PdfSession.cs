// Stand-in for the native SignPDF.dll (see Exports.cs): one open PDF document and the work the
// callers do on it - opening (file or memory, with its password), preparing a signature or a document
// time-stamp as an incremental update (signature field and widget, visible with its appearance when
// asked, /Contents placeholder and /ByteRange), building the CMS (PKCS#7 detached, CAdES signed
// attributes) around the signature the caller made over the hash handed out, embedding the RFC 3161
// time-stamp token, adding embedded files, and saving. CMS and TSP work is handed on to BouncyCastle;
// PDFsharp checks passwords and reads files whose structure the raw reader cannot follow.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using PdfSharp.Pdf.IO;
using ContentInfo = Org.BouncyCastle.Asn1.Cms.ContentInfo;
using IssuerAndSerialNumber = Org.BouncyCastle.Asn1.Cms.IssuerAndSerialNumber;
using SignedData = Org.BouncyCastle.Asn1.Cms.SignedData;
using SignerInfo = Org.BouncyCastle.Asn1.Cms.SignerInfo;

namespace SignPDFStandIn
{
    internal sealed class PdfSession
    {
        // Result codes, as Dalvavia.SignPDF knows them.
        public const int ERR_OK = 0;
        public const int ERR_FAILED = 1;
        public const int ERR_VERIFY_USER_PASS = 3;
        public const int ERR_UNSUPP_ENCRYPT = 4;
        public const int ERR_SIG_NOT_PREPARED = 5;
        public const int ERR_SAVING_FAILED = 6;
        public const int ERR_ADDING_TIMESTAMP = 7;
        public const int ERR_LOAD = 9;
        public const int ERR_ZERO_LENGTH = 10;
        public const int ERR_BUILD_SIGNATURE = 13;
        public const int ERR_MISSING_TIMESTAMP = 14;
        public const int ERR_SIGN_NO_CERT = 16;
        public const int ERR_SIGN_NO_PKEY = 18;
        public const int ERR_PDF_PROCESS = 19;
        public const int ERR_PLACE_SIGNATURE = 21;
        public const int ERR_INVALID_PARAMETER = 23;

        // PDF_SIGNATURE_INFO.dwFlags, as Dalvavia.SignPDF sets them.
        public const uint PDF_SIGN_SHOW_IMAGE = 0x00000001;
        public const uint PDF_SIGN_SHOW_TEXT = 0x00000002;
        public const uint PDF_SIGN_ADD_TIMESTAMP = 0x00000004;
        public const uint PDF_SIGN_DOCTIMESTAMP = 0x00000080;
        public const uint PDF_SIGN_ON_SERVER = 0x00000400;
        public const uint PDF_SIGN_EMPTY = 0x00010000;
        public const uint PDF_TSA_FORCE_SHA1 = 0x00200000;
        public const uint PDF_SIGN_HEADER_WITH_TEXT = 0x00800000;
        public const uint PDF_SIGN_LINE_ATTRIBUTES = 0x04000000;
        public const uint PDF_SIGN_TSA_HASH_ONLY = 0x40000000;

        /// <summary>
        /// The program names the attachment command and the separator of its list through its hidden
        /// string table; the stand-in knows them by the placeholders the program passes (the program
        /// runs with placeholder texts and switches).
        /// </summary>
        private const string AttachCommand = "S90584";
        private const string AttachSeparator = "S12225";

        private const string ByteRangePlaceholder = "[0 ********** ********** **********]";

        private enum Mode { Sign, DocTimeStamp, Empty }

        /// <summary>A signature between PdfPrepareSignature and PdfFinalizeSignature.</summary>
        private sealed class Pending
        {
            public Mode Mode;
            public uint Flags;
            public byte[] Bytes;
            public int ContentsAt;
            public int Reserve;
            public string DigestName;
            public DerObjectIdentifier DigestOid;
            public byte[] DocumentDigest;
            public X509Certificate Certificate;
            public Asn1Set SignedAttributes;
            public byte[] SignatureValue;
            public AlgorithmIdentifier SignatureAlgorithm;
            public byte[] TimeStampDigest;
        }

        private byte[] _data;
        private PdfFile _file;
        private readonly PdfCrypt _crypt;
        private Pending _pending;

        public int LastError;
        public string LastErrorMessage = "";

        private PdfSession(byte[] data, PdfFile file, PdfCrypt crypt)
        {
            _data = data;
            _file = file;
            _crypt = crypt;
        }

        #region Open and save

        public static PdfSession Open(byte[] data, string password)
        {
            if (data == null || data.Length == 0) throw new StandInException(ERR_ZERO_LENGTH, "The PDF data is empty");
            int header = PdfParser.IndexOf(data, "%PDF-", 0);
            if (header < 0 || header > 1024) throw new StandInException(ERR_LOAD, "The data is not a PDF document");
            PdfFile file = null;
            try
            {
                file = new PdfFile(data);
            }
            catch (Exception)
            {
                // A damaged structure: PDFsharp reads it below and the file is written anew.
            }
            if (file != null && !file.Encrypted)
                return new PdfSession(data, file, null);

            try
            {
                if (file != null)
                {
                    PdfCrypt crypt = PdfCrypt.Open(data, password);
                    return new PdfSession(data, new PdfFile(data, crypt), crypt);
                }
                using (var document = PdfReader.Open(new MemoryStream(data), password ?? "", PdfDocumentOpenMode.Modify))
                {
                    if (document.SecuritySettings.IsEncrypted)
                        throw new StandInException(ERR_UNSUPP_ENCRYPT, "The structure of the encrypted document cannot be followed");
                    var rewritten = new MemoryStream();
                    document.Save(rewritten, false);
                    data = rewritten.ToArray();
                }
                return new PdfSession(data, new PdfFile(data), null);
            }
            catch (Exception e) when (!(e is StandInException))
            {
                if (file != null)
                    throw new StandInException(ERR_VERIFY_USER_PASS, "The password does not open the document: " + e.Message);
                throw new StandInException(ERR_LOAD, "The PDF document cannot be read: " + e.Message);
            }
        }

        public byte[] Save()
        {
            if (_pending != null) throw new StandInException(ERR_SIG_NOT_PREPARED, "The prepared signature has not been finalized");
            return _data;
        }

        /// <summary>The document for a change (an encrypted one with the encryption it was opened with).</summary>
        private PdfFile Modifiable()
        {
            if (_file == null) _file = new PdfFile(_data, _crypt);
            if (_file.Encrypted && _crypt == null) throw new StandInException(ERR_UNSUPP_ENCRYPT, "The encryption of the document is not supported");
            return _file;
        }

        private void Commit(byte[] bytes)
        {
            _data = bytes;
            _file = null;
            _pending = null;
        }

        #endregion

        #region Signing

        /// <summary>
        /// Appends the signature (or document time-stamp, or empty field) with its placeholders and
        /// gives back what the caller works on next: the hash of the signed attributes to sign, the
        /// time-stamp request of a document time-stamp, or nothing for an empty field.
        /// </summary>
        public byte[] Prepare(SignatureInfo info)
        {
            _pending = null;
            PdfFile file = Modifiable();
            var p = new Pending
            {
                Mode = (info.Flags & PDF_SIGN_EMPTY) != 0 ? Mode.Empty : (info.Flags & PDF_SIGN_DOCTIMESTAMP) != 0 ? Mode.DocTimeStamp : Mode.Sign,
                Flags = info.Flags,
            };
            SetDigest(p, (info.Flags & PDF_TSA_FORCE_SHA1) != 0 && p.Mode == Mode.DocTimeStamp ? "SHA1" : info.HashAlgorithm);
            if (p.Mode == Mode.Sign)
            {
                p.Certificate = CertificateOf(info.CertificateID);
                if ((info.Flags & PDF_SIGN_ON_SERVER) == 0)
                    throw new StandInException(ERR_SIGN_NO_PKEY, "Only signatures made by the caller (PDF_SIGN_ON_SERVER) are supported");
            }
            DateTime time = SigningTime(info.ForceTime);

            var update = new PdfUpdate(file);
            PdfRef sigRef = null;
            if (p.Mode != Mode.Empty)
            {
                p.Reserve = (int)(info.ReservedSpace > 0 ? info.ReservedSpace : 12000);
                var sig = new PdfDict();
                sig["Type"] = new PdfName(p.Mode == Mode.DocTimeStamp ? "DocTimeStamp" : "Sig");
                sig["Filter"] = new PdfName(string.IsNullOrEmpty(info.SignatureFilter) ? "Adobe.PPKLite" : info.SignatureFilter);
                sig["SubFilter"] = new PdfName(!string.IsNullOrEmpty(info.SignatureSubFilter) ? info.SignatureSubFilter
                    : p.Mode == Mode.DocTimeStamp ? "ETSI.RFC3161" : "ETSI.CAdES.detached");
                sig["ByteRange"] = new PdfLiteral(ByteRangePlaceholder);
                sig["Contents"] = new PdfLiteral("<" + new string('0', p.Reserve * 2) + ">");
                if (p.Mode == Mode.Sign)
                {
                    sig["M"] = PdfString.Text(PdfDate(time));
                    sig["Name"] = Text(CommonName(p.Certificate));
                    sig["Reason"] = Text(info.Reason);
                    sig["Location"] = Text(info.Location);
                    sig["ContactInfo"] = Text(info.Contact);
                    if (!string.IsNullOrEmpty(info.AppName))
                    {
                        var app = new PdfDict();
                        app["Name"] = new PdfName(info.AppName);
                        app["REx"] = Text(info.AppVersion);
                        var build = new PdfDict();
                        build["App"] = app;
                        sig["Prop_Build"] = build;
                    }
                }
                sigRef = update.Add(sig);
            }
            PlaceField(file, update, info, sigRef, p.Certificate, time);
            p.Bytes = update.Build();

            if (p.Mode == Mode.Empty)
            {
                info.SetPlacement(0, 0, new int[4]);
                _pending = p;
                return null;
            }

            int rangeAt = PdfParser.IndexOf(p.Bytes, ByteRangePlaceholder, file.Data.Length);
            int contentsAt = PdfParser.IndexOf(p.Bytes, "/Contents <", rangeAt) + "/Contents ".Length;
            int contentsEnd = contentsAt + p.Reserve * 2 + 2;
            int[] ranges = { 0, contentsAt, contentsEnd, p.Bytes.Length - contentsEnd };
            string rangeText = string.Format(CultureInfo.InvariantCulture, "[{0} {1} {2} {3}]", ranges[0], ranges[1], ranges[2], ranges[3]);
            if (rangeText.Length > ByteRangePlaceholder.Length) throw new StandInException(ERR_FAILED, "The document is too large for the signature range");
            rangeText = rangeText.PadRight(ByteRangePlaceholder.Length);
            for (int i = 0; i < rangeText.Length; i++) p.Bytes[rangeAt + i] = (byte)rangeText[i];
            p.ContentsAt = contentsAt;
            info.SetPlacement(contentsAt, contentsEnd - contentsAt, ranges);

            var digest = DigestUtilities.GetDigest(p.DigestName);
            digest.BlockUpdate(p.Bytes, 0, contentsAt);
            digest.BlockUpdate(p.Bytes, contentsEnd, p.Bytes.Length - contentsEnd);
            p.DocumentDigest = DigestUtilities.DoFinal(digest);
            _pending = p;

            if (p.Mode == Mode.DocTimeStamp)
                return TimeStampRequest(p.DocumentDigest, p.DigestOid, info.Flags);

            // CAdES signed attributes: content type, message digest and the signing certificate.
            X509Certificate cert = p.Certificate;
            var essCert = new EssCertIDv2(new AlgorithmIdentifier(p.DigestOid), DigestUtilities.CalculateDigest(p.DigestName, cert.GetEncoded()),
                new IssuerSerial(new GeneralNames(new GeneralName(cert.IssuerDN)), new DerInteger(cert.SerialNumber)));
            p.SignedAttributes = new DerSet(new Asn1EncodableVector(
                new Org.BouncyCastle.Asn1.Cms.Attribute(CmsAttributes.ContentType, new DerSet(CmsObjectIdentifiers.Data)),
                new Org.BouncyCastle.Asn1.Cms.Attribute(CmsAttributes.MessageDigest, new DerSet(new DerOctetString(p.DocumentDigest))),
                new Org.BouncyCastle.Asn1.Cms.Attribute(PkcsObjectIdentifiers.IdAASigningCertificateV2, new DerSet(new SigningCertificateV2(new[] { essCert })))));
            return DigestUtilities.CalculateDigest(p.DigestName, p.SignedAttributes.GetEncoded(Asn1Encodable.Der));
        }

        /// <summary>
        /// Takes the signature the caller made over the prepared hash and the signing certificate;
        /// gives back the time-stamp request over the signature value when a time-stamp is asked for.
        /// </summary>
        public byte[] Build(SignatureInfo info, string algorithm, byte[] signature, byte[] certificate)
        {
            Pending p = _pending;
            if (p == null || p.Mode != Mode.Sign || p.SignedAttributes == null)
                throw new StandInException(ERR_SIG_NOT_PREPARED, "No signature has been prepared");
            if (signature == null || signature.Length == 0)
                throw new StandInException(ERR_BUILD_SIGNATURE, "No signature value was given");
            if (certificate != null && certificate.Length > 0 && !certificate.SequenceEqual(p.Certificate.GetEncoded()))
                throw new StandInException(ERR_BUILD_SIGNATURE, "The certificate differs from the one the signature was prepared for");

            AsymmetricKeyParameter key = p.Certificate.GetPublicKey();
            string digestName = p.DigestName.Replace("-", "");
            string verifier;
            if (key is ECPublicKeyParameters)
            {
                signature = DerEcdsaSignature(signature);
                p.SignatureAlgorithm = new AlgorithmIdentifier(digestName == "SHA384" ? X9ObjectIdentifiers.ECDsaWithSha384
                    : digestName == "SHA512" ? X9ObjectIdentifiers.ECDsaWithSha512 : digestName == "SHA1" ? X9ObjectIdentifiers.ECDsaWithSha1 : X9ObjectIdentifiers.ECDsaWithSha256);
                verifier = digestName + "withECDSA";
            }
            else
            {
                p.SignatureAlgorithm = new AlgorithmIdentifier(PkcsObjectIdentifiers.RsaEncryption, DerNull.Instance);
                verifier = digestName + "withRSA";
            }

            // The signature must be one over the prepared attributes with the certificate's key.
            var check = SignerUtilities.GetSigner(verifier);
            check.Init(false, key);
            byte[] signed = p.SignedAttributes.GetEncoded(Asn1Encodable.Der);
            check.BlockUpdate(signed, 0, signed.Length);
            if (!check.VerifySignature(signature))
                throw new StandInException(ERR_BUILD_SIGNATURE, "The signature does not match the prepared hash and the certificate");

            p.SignatureValue = signature;
            p.Flags = info.Flags;
            if ((info.Flags & PDF_SIGN_ADD_TIMESTAMP) == 0)
                return null;
            var ts = new Pending();
            SetDigest(ts, (info.Flags & PDF_TSA_FORCE_SHA1) != 0 ? "SHA1" : p.DigestName);
            p.TimeStampDigest = DigestUtilities.CalculateDigest(ts.DigestName, signature);
            return TimeStampRequest(p.TimeStampDigest, ts.DigestOid, info.Flags);
        }

        /// <summary>
        /// Completes the prepared signature: the CMS (with the time-stamp token as unsigned attribute
        /// when one is given) or the document time-stamp token goes into /Contents.
        /// </summary>
        public int Finalize(byte[] timeStamp)
        {
            Pending p = _pending;
            if (p == null) throw new StandInException(ERR_SIG_NOT_PREPARED, "No signature has been prepared");
            if (p.Mode == Mode.Empty)
            {
                Commit(p.Bytes);
                return ERR_OK;
            }

            byte[] contents;
            bool hasTimeStamp = timeStamp != null && timeStamp.Length > 0;
            if (p.Mode == Mode.DocTimeStamp)
            {
                if (!hasTimeStamp) throw new StandInException(ERR_MISSING_TIMESTAMP, "No time-stamp was given for the document time-stamp");
                contents = TimeStampToken(timeStamp, p.DocumentDigest).GetEncoded();
            }
            else
            {
                if (p.SignatureValue == null) throw new StandInException(ERR_SIG_NOT_PREPARED, "The signature has not been built");
                Asn1Set unsigned = null;
                if (hasTimeStamp)
                {
                    TimeStampToken token = TimeStampToken(timeStamp, p.TimeStampDigest ?? DigestUtilities.CalculateDigest(p.DigestName, p.SignatureValue));
                    unsigned = new DerSet(new Org.BouncyCastle.Asn1.Cms.Attribute(PkcsObjectIdentifiers.IdAASignatureTimeStampToken,
                        new DerSet(Asn1Object.FromByteArray(token.GetEncoded()))));
                }
                else if ((p.Flags & PDF_SIGN_ADD_TIMESTAMP) != 0)
                    throw new StandInException(ERR_MISSING_TIMESTAMP, "No time-stamp was given for the signature");

                X509Certificate cert = p.Certificate;
                var digestAlgorithm = new AlgorithmIdentifier(p.DigestOid, DerNull.Instance);
                var signerInfo = new SignerInfo(new SignerIdentifier(new IssuerAndSerialNumber(cert.IssuerDN, cert.SerialNumber)),
                    digestAlgorithm, p.SignedAttributes, p.SignatureAlgorithm, new DerOctetString(p.SignatureValue), unsigned);
                var signedData = new SignedData(new DerSet(digestAlgorithm), new ContentInfo(CmsObjectIdentifiers.Data, null),
                    new DerSet(cert.CertificateStructure), null, new DerSet(signerInfo));
                contents = new ContentInfo(CmsObjectIdentifiers.SignedData, signedData).GetEncoded(Asn1Encodable.Der);
            }

            if (contents.Length > p.Reserve)
                throw new StandInException(ERR_BUILD_SIGNATURE, string.Format(CultureInfo.InvariantCulture,
                    "The signature needs {0} bytes, {1} are reserved", contents.Length, p.Reserve));
            string hex = BitConverter.ToString(contents).Replace("-", "");
            for (int i = 0; i < hex.Length; i++) p.Bytes[p.ContentsAt + 1 + i] = (byte)hex[i];
            Commit(p.Bytes);
            return ERR_OK;
        }

        private static void SetDigest(Pending p, string name)
        {
            switch ((name ?? "").Replace("-", "").ToUpperInvariant())
            {
                case "SHA1": p.DigestName = "SHA-1"; p.DigestOid = OiwObjectIdentifiers.IdSha1; break;
                case "SHA384": p.DigestName = "SHA-384"; p.DigestOid = NistObjectIdentifiers.IdSha384; break;
                case "SHA512": p.DigestName = "SHA-512"; p.DigestOid = NistObjectIdentifiers.IdSha512; break;
                default: p.DigestName = "SHA-256"; p.DigestOid = NistObjectIdentifiers.IdSha256; break;
            }
        }

        /// <summary>An RFC 3161 request for the digest, or the digest alone with PDF_SIGN_TSA_HASH_ONLY.</summary>
        private static byte[] TimeStampRequest(byte[] digest, DerObjectIdentifier digestOid, uint flags)
        {
            if ((flags & PDF_SIGN_TSA_HASH_ONLY) != 0) return digest;
            var generator = new TimeStampRequestGenerator();
            generator.SetCertReq(true);
            return generator.Generate(digestOid, digest, new BigInteger(64, new SecureRandom())).GetEncoded();
        }

        /// <summary>The token of a time-stamp response (or a bare token) that stamps the expected digest.</summary>
        private static TimeStampToken TimeStampToken(byte[] data, byte[] expectedDigest)
        {
            TimeStampToken token;
            try
            {
                var response = new TimeStampResponse(data);
                token = response.TimeStampToken;
                if (token == null)
                    throw new StandInException(ERR_ADDING_TIMESTAMP, "The time-stamp authority refused the request: " + response.GetStatusString());
            }
            catch (Exception e) when (e is TspException || e is IOException || e is ArgumentException || e is InvalidCastException)
            {
                try
                {
                    token = new TimeStampToken(new CmsSignedData(data));
                }
                catch (Exception)
                {
                    throw new StandInException(ERR_ADDING_TIMESTAMP, "The time-stamp is neither a response nor a token: " + e.Message);
                }
            }
            if (!token.TimeStampInfo.GetMessageImprintDigest().SequenceEqual(expectedDigest))
                throw new StandInException(ERR_ADDING_TIMESTAMP, "The time-stamp does not stamp the requested digest");
            return token;
        }

        /// <summary>An ECDSA signature in DER; a plain r||s value is encoded.</summary>
        private static byte[] DerEcdsaSignature(byte[] signature)
        {
            try
            {
                if (signature[0] == 0x30 && Asn1Sequence.GetInstance(signature).Count == 2) return signature;
            }
            catch (Exception)
            {
                // Not DER: r||s below.
            }
            int half = signature.Length / 2;
            return new DerSequence(new DerInteger(new BigInteger(1, signature, 0, half)), new DerInteger(new BigInteger(1, signature, half, half))).GetEncoded();
        }

        private static X509Certificate CertificateOf(string certificateId)
        {
            const string prefix = "X509:";
            if (string.IsNullOrEmpty(certificateId) || !certificateId.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new StandInException(ERR_SIGN_NO_CERT, "No signing certificate (X509:...) was given");
            try
            {
                return new X509CertificateParser().ReadCertificate(Convert.FromBase64String(certificateId.Substring(prefix.Length)))
                    ?? throw new StandInException(ERR_SIGN_NO_CERT, "The signing certificate is empty");
            }
            catch (FormatException e)
            {
                throw new StandInException(ERR_SIGN_NO_CERT, "The signing certificate cannot be read: " + e.Message);
            }
        }

        private static string CommonName(X509Certificate cert)
        {
            var names = cert.SubjectDN.GetValueList(X509Name.CN);
            return names.Count > 0 ? names[0] : cert.SubjectDN.ToString();
        }

        private static DateTime SigningTime(string forced)
        {
            if (!string.IsNullOrEmpty(forced) && DateTime.TryParse(forced, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime time))
                return time;
            return DateTime.Now;
        }

        internal static string PdfDate(DateTime time)
        {
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(time);
            return "D:" + time.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + (offset < TimeSpan.Zero ? "-" : "+")
                + Math.Abs(offset.Hours).ToString("00") + "'" + Math.Abs(offset.Minutes).ToString("00") + "'";
        }

        private static PdfString Text(string text) => string.IsNullOrEmpty(text) ? null : PdfString.Text(text);

        #endregion

        #region Signature field

        /// <summary>
        /// Puts the signature into the named empty field when the document has it; otherwise adds a new
        /// field whose widget lies on the asked page (invisible, or at PosX/PosY of SizeX by SizeY points).
        /// </summary>
        private static void PlaceField(PdfFile file, PdfUpdate update, SignatureInfo info, PdfRef sigRef, X509Certificate cert, DateTime time)
        {
            List<PdfRef> pages = file.GetPages();
            if (pages.Count == 0) throw new StandInException(ERR_PDF_PROCESS, "The document has no pages");
            bool visible = (info.Flags & (PDF_SIGN_SHOW_TEXT | PDF_SIGN_SHOW_IMAGE)) != 0;
            int rotation = DisplayRotation(info.AdditionalOptions);
            string signer = cert != null ? CommonName(cert) : null;

            var fields = new List<KeyValuePair<string, PdfRef>>();
            CollectFields(file, file.Resolve(file.Resolve(file.Catalog["AcroForm"]) is PdfDict af ? af["Fields"] : null), "", fields, new HashSet<int>());
            PdfRef existing = string.IsNullOrEmpty(info.SigFieldName) ? null
                : fields.FirstOrDefault(f => f.Key == info.SigFieldName).Value;
            if (existing != null)
            {
                var field = ((PdfDict)file.Resolve(existing)).Clone();
                if (sigRef == null || field["V"] != null)
                    throw new StandInException(ERR_PLACE_SIGNATURE, "The field " + info.SigFieldName + " already exists" + (field["V"] != null ? " and is signed" : ""));
                if ((file.Resolve(field["FT"]) as PdfName)?.Value != "Sig")
                    throw new StandInException(ERR_PLACE_SIGNATURE, "The field " + info.SigFieldName + " is not a signature field");
                field["V"] = sigRef;
                PdfRef widgetRef = existing;
                PdfDict widget = field;
                if (field["Rect"] == null && file.Resolve(field["Kids"]) is List<object> kids && kids.Count > 0 && kids[0] is PdfRef kid)
                {
                    widgetRef = kid;
                    widget = ((PdfDict)file.Resolve(kid)).Clone();
                }
                if (visible && file.Resolve(widget["Rect"]) is List<object> rect && rect.Count == 4)
                {
                    double[] r = rect.Select(v => (file.Resolve(v) as PdfNumber)?.Value ?? 0).ToArray();
                    widget["AP"] = Appearance.Create(update, Math.Abs(r[2] - r[0]), Math.Abs(r[3] - r[1]), info, signer, time, rotation);
                }
                update.Set(existing, field);
                if (widgetRef != existing) update.Set(widgetRef, widget);
                AddToAcroForm(file, update, null, true);
                return;
            }

            int pageIndex = info.Page <= 0 ? 0 : Math.Min(info.Page, pages.Count) - 1;
            PdfRef pageRef = pages[pageIndex];
            var names = new HashSet<string>(fields.Select(f => f.Key));
            string name = info.SigFieldName;
            if (string.IsNullOrEmpty(name))
                for (int n = 1; names.Contains(name = "Signature" + n); n++) { }

            var w = new PdfDict();
            w["Type"] = new PdfName("Annot");
            w["Subtype"] = new PdfName("Widget");
            w["FT"] = new PdfName("Sig");
            w["T"] = PdfString.Text(name);
            w["F"] = new PdfNumber(132);
            w["P"] = pageRef;
            if (sigRef != null) w["V"] = sigRef;
            if (info.SizeX > 0 && info.SizeY > 0)
            {
                w["Rect"] = new List<object> { new PdfNumber(info.PosX), new PdfNumber(info.PosY), new PdfNumber(info.PosX + info.SizeX), new PdfNumber(info.PosY + info.SizeY) };
                if (visible)
                    w["AP"] = Appearance.Create(update, info.SizeX, info.SizeY, info, signer, time, rotation);
            }
            else
                w["Rect"] = new List<object> { new PdfNumber(0), new PdfNumber(0), new PdfNumber(0), new PdfNumber(0) };
            PdfRef newWidget = update.Add(w);
            AddToPage(file, update, pageRef, newWidget);
            AddToAcroForm(file, update, newWidget, sigRef != null);
        }

        /// <summary>The page rotation the caller shows the page with ("DisplayRotation=90" in the options).</summary>
        private static int DisplayRotation(string options)
        {
            foreach (string option in (options ?? "").Split(';'))
            {
                string[] kv = option.Split('=');
                if (kv.Length == 2 && kv[0].Trim().Equals("DisplayRotation", StringComparison.OrdinalIgnoreCase) && int.TryParse(kv[1].Trim(), out int angle))
                    return ((angle % 360) + 360) % 360;
            }
            return 0;
        }

        private static void CollectFields(PdfFile file, object fieldsObj, string parent, List<KeyValuePair<string, PdfRef>> found, HashSet<int> seen)
        {
            if (!(file.Resolve(fieldsObj) is List<object> list)) return;
            foreach (object item in list)
            {
                if (!(item is PdfRef r) || !seen.Add(r.Number) || !(file.Resolve(r) is PdfDict field)) continue;
                string name = file.Resolve(field["T"]) is PdfString t ? (parent.Length > 0 ? parent + "." : "") + t : parent;
                if (name.Length > 0) found.Add(new KeyValuePair<string, PdfRef>(name, r));
                CollectFields(file, field["Kids"], name, found, seen);
            }
        }

        private static void AddToPage(PdfFile file, PdfUpdate update, PdfRef pageRef, PdfRef annotation)
        {
            var page = ((PdfDict)file.Resolve(pageRef)).Clone();
            if (page["Annots"] is PdfRef annotsRef && file.Resolve(annotsRef) is List<object> shared)
            {
                update.Set(annotsRef, new List<object>(shared) { annotation });
                return;
            }
            page["Annots"] = new List<object>(file.Resolve(page["Annots"]) as List<object> ?? new List<object>()) { annotation };
            update.Set(pageRef, page);
        }

        /// <summary>Adds the field to the form (made when missing); signed documents get SigFlags 3.</summary>
        private static void AddToAcroForm(PdfFile file, PdfUpdate update, PdfRef field, bool signed)
        {
            var rootRef = (PdfRef)file.Trailer["Root"];
            PdfDict catalog = file.Catalog;
            object acroObj = catalog["AcroForm"];
            PdfDict acro = (file.Resolve(acroObj) as PdfDict)?.Clone() ?? new PdfDict();
            if (field != null)
            {
                if (acro["Fields"] is PdfRef fieldsRef && file.Resolve(fieldsRef) is List<object> shared)
                    update.Set(fieldsRef, new List<object>(shared) { field });
                else
                    acro["Fields"] = new List<object>(file.Resolve(acro["Fields"]) as List<object> ?? new List<object>()) { field };
            }
            if (signed) acro["SigFlags"] = new PdfNumber(3);
            if (acroObj is PdfRef acroRef)
                update.Set(acroRef, acro);
            else
            {
                PdfDict newCatalog = catalog.Clone();
                newCatalog["AcroForm"] = update.Add(acro);
                update.Set(rootRef, newCatalog);
            }
        }

        #endregion

        #region Commands

        /// <summary>A command on the open document; the attachment command embeds files.</summary>
        public string Process(string command, string param1, string param2)
        {
            if (command != AttachCommand)
                throw new StandInException(ERR_INVALID_PARAMETER, "Unsupported command " + command);
            int added = Attach((param1 ?? "").Split(new[] { AttachSeparator }, StringSplitOptions.RemoveEmptyEntries));
            return added.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Embeds the files (items "{type}{name}{base64 content" or file paths) as associated files of the
        /// document (/EmbeddedFiles name tree and catalog /AF) in one incremental update.
        /// </summary>
        private int Attach(string[] items)
        {
            if (items.Length == 0) return 0;
            if (_pending != null) throw new StandInException(ERR_PDF_PROCESS, "A prepared signature has not been finalized");
            PdfFile file = Modifiable();
            var update = new PdfUpdate(file);
            var rootRef = (PdfRef)file.Trailer["Root"];
            PdfDict catalog = file.Catalog.Clone();

            object namesObj = catalog["Names"];
            PdfDict names = (file.Resolve(namesObj) as PdfDict)?.Clone() ?? new PdfDict();
            var tree = new SortedDictionary<string, object>(StringComparer.Ordinal);
            CollectNameTree(file, names["EmbeddedFiles"], tree, new HashSet<int>());
            var associated = new List<object>(file.Resolve(catalog["AF"]) as List<object> ?? new List<object>());

            foreach (string item in items)
            {
                string type = "Unspecified", name;
                byte[] content;
                if (item.StartsWith("{"))
                {
                    int typeEnd = item.IndexOf("}{", StringComparison.Ordinal);
                    int nameEnd = typeEnd < 0 ? -1 : item.IndexOf("}{", typeEnd + 2, StringComparison.Ordinal);
                    if (nameEnd < 0) throw new StandInException(ERR_INVALID_PARAMETER, "Invalid attachment item");
                    type = item.Substring(1, typeEnd - 1);
                    name = item.Substring(typeEnd + 2, nameEnd - typeEnd - 2);
                    try { content = Convert.FromBase64String(item.Substring(nameEnd + 2)); }
                    catch (FormatException e) { throw new StandInException(ERR_INVALID_PARAMETER, "Invalid attachment content of " + name + ": " + e.Message); }
                }
                else
                {
                    try { content = File.ReadAllBytes(item); }
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
                    { throw new StandInException(ERR_PDF_PROCESS, "The attachment " + item + " cannot be read: " + e.Message); }
                    name = Path.GetFileName(item);
                }

                string relationship = new[] { "Source", "Data", "Alternative", "Supplement" }.FirstOrDefault(r => r.Equals(type, StringComparison.OrdinalIgnoreCase)) ?? "Unspecified";
                var parameters = new PdfDict();
                parameters["Size"] = new PdfNumber(content.Length);
                parameters["ModDate"] = PdfString.Text(PdfDate(DateTime.Now));
                parameters["CheckSum"] = new PdfString(System.Security.Cryptography.MD5.Create().ComputeHash(content), true);
                var embedded = new PdfDict();
                embedded["Type"] = new PdfName("EmbeddedFile");
                embedded["Subtype"] = new PdfName(MimeType(name));
                embedded["Params"] = parameters;
                PdfRef embeddedRef = update.Add(PdfStream.Deflated(embedded, content));

                var ef = new PdfDict();
                ef["F"] = embeddedRef;
                ef["UF"] = embeddedRef;
                var spec = new PdfDict();
                spec["Type"] = new PdfName("Filespec");
                spec["F"] = PdfString.Text(name);
                spec["UF"] = PdfString.Text(name);
                spec["Desc"] = PdfString.Text(name);
                spec["AFRelationship"] = new PdfName(relationship);
                spec["EF"] = ef;
                PdfRef specRef = update.Add(spec);

                string key = name;
                for (int n = 2; tree.ContainsKey(key); n++) key = name + " (" + n + ")";
                tree[key] = specRef;
                associated.Add(specRef);
            }

            var flat = new List<object>();
            foreach (var kv in tree) { flat.Add(PdfString.Text(kv.Key)); flat.Add(kv.Value); }
            var embeddedFiles = new PdfDict();
            embeddedFiles["Names"] = flat;
            names["EmbeddedFiles"] = update.Add(embeddedFiles);
            if (namesObj is PdfRef namesRef) update.Set(namesRef, names);
            else catalog["Names"] = names;
            if (catalog["AF"] is PdfRef afRef) update.Set(afRef, associated);
            else catalog["AF"] = associated;
            update.Set(rootRef, catalog);
            Commit(update.Build());
            return items.Length;
        }

        private static void CollectNameTree(PdfFile file, object node, SortedDictionary<string, object> tree, HashSet<int> seen)
        {
            if (node is PdfRef r && !seen.Add(r.Number)) return;
            if (!(file.Resolve(node) is PdfDict dict)) return;
            if (file.Resolve(dict["Names"]) is List<object> pairs)
                for (int i = 0; i + 1 < pairs.Count; i += 2)
                    if (file.Resolve(pairs[i]) is PdfString key) tree[key.ToString()] = pairs[i + 1];
            if (file.Resolve(dict["Kids"]) is List<object> kids)
                foreach (object kid in kids) CollectNameTree(file, kid, tree, seen);
        }

        private static string MimeType(string name)
        {
            switch (Path.GetExtension(name ?? "").ToLowerInvariant())
            {
                case ".pdf": return "application/pdf";
                case ".xml": return "text/xml";
                case ".txt": return "text/plain";
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                default: return "application/octet-stream";
            }
        }

        #endregion
    }
}
