// Stand-in for SecureBlackbox unit SBASiCContainer (not served): ASiC containers (ETSI EN 319 162):
// a ZIP (SBArcZip) with a "mimetype" entry first and the signatures in META-INF. ASiC-S (simple)
// signs its one data object; ASiC-E (extended) signs ASiCManifest files that list the data objects
// with their digests. CAdES signatures are detached CMS (SBCMS/SBCAdES), XAdES signatures are made
// by the XML signer (SBXMLSig/SBXMLAdESIntf) inside asic:XAdESSignatures, timestamps are RFC 3161
// tokens from a timestamp client. Signatures are produced when the container is compressed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using SBArcZip;
using SBCMS;
using SBCustomCertStorage;
using SBStandIn;
using SBX509;
using SBXMLAdESIntf;
using SBXMLSig;

/// <summary>Names and values fixed by the ASiC standard.</summary>
public static class SBASiCContainerConstants
{
    public const string FN_MIMETYPE = "mimetype";
    internal const string FN_META_INF = "META-INF";
    public const string FN_EXTENSION_ASIC_S = ".asics";
    public const string FN_EXTENSION_ASIC_E = ".asice";
    internal const string MIME_ASIC_S = "application/vnd.etsi.asic-s+zip";
    internal const string MIME_ASIC_E = "application/vnd.etsi.asic-e+zip";
    internal const string NS_ASIC = "http://uri.etsi.org/02918/v1.2.1#";
    internal const string NS_DSIG = "http://www.w3.org/2000/09/xmldsig#";
}

namespace SBASiCContainer
{
    /// <summary>ASiC-S (one data object) or ASiC-E (several, signed through manifests); each form has two names.</summary>
    public enum TSBASiCSignatureForm
    {
        sfSimple = 0,
        sfExtended = 1,
        ffFlat = sfSimple,
        ffSimple = sfExtended,
    }

    /// <summary>Raised for each CAdES signature entry when it is to be signed; the handler signs Signature (e.g. with TElCAdESSignatureProcessor).</summary>
    public delegate void TSBASiCCAdESExternalSignEvent(object Sender, TElCMSSignature Signature, TElX509Certificate Certificate, TElCustomCertStorage CertStorage);

    /// <summary>Raised for each XAdES signature entry before it is signed, with the XML signer and its XAdES processor.</summary>
    public delegate void TSBASiCXAdESPrepareSignatureEvent(object Sender, TElXMLSigner Signer, TElXAdESSigner XAdESSigner);

    /// <summary>A signature file of the container (CAdES, XAdES or timestamp).</summary>
    public abstract class TElASiCCustomSignature
    {
        internal TElASiCCustomSignature(TElASiCContainer container, string fileName)
        {
            Container = container;
            FileName = fileName;
        }

        internal TElASiCContainer Container { get; }

        /// <summary>Path of the signature file in the container, e.g. META-INF/signature.p7s.</summary>
        public string FileName { get; set; }

        internal bool Produced { get; set; }

        internal abstract string MimeType { get; }

        /// <summary>Makes the signature file's content; Covered is the data it signs (a manifest or the data object).</summary>
        internal abstract byte[] Produce(byte[] covered, List<TElZipArchiveDirectoryEntry> dataObjects);
    }

    public class TElASiCCAdESSignatureEntry
    {
        internal TElASiCCAdESSignatureEntry(TElCMSSignature signature, TElX509Certificate certificate, TElCustomCertStorage storage)
        {
            Signature = signature;
            Certificate = certificate;
            CertStorage = storage;
        }

        /// <summary>The CMS signature; its digest algorithm and signing time can be set before the container is compressed.</summary>
        public TElCMSSignature Signature { get; }

        internal TElX509Certificate Certificate { get; }

        internal TElCustomCertStorage CertStorage { get; }
    }

    /// <summary>A CAdES signature file: one detached CMS message with one signature per entry.</summary>
    public class TElASiCCAdESSignature : TElASiCCustomSignature
    {
        readonly List<TElASiCCAdESSignatureEntry> entries = new List<TElASiCCAdESSignatureEntry>();
        readonly TElSignedCMSMessage message = new TElSignedCMSMessage();

        internal TElASiCCAdESSignature(TElASiCContainer container, string fileName) : base(container, fileName)
        {
            message.CreateNew(new byte[0], 0, 0);
            message.Detached = true;
        }

        internal override string MimeType => "application/pkcs7-signature";

        public TElASiCCAdESSignatureEntry get_SignatureEntries(int Index) => entries[Index];

        /// <summary>Adds a signature by the certificate (CertStorage: further certificates to include); returns its index.</summary>
        public int AddSignatureEntry(TElX509Certificate Certificate, TElCustomCertStorage CertStorage)
        {
            if (Certificate == null) throw new ArgumentNullException(nameof(Certificate));
            var signature = message.Signatures[message.AddSignature()];
            entries.Add(new TElASiCCAdESSignatureEntry(signature, Certificate, CertStorage));
            return entries.Count - 1;
        }

        internal override byte[] Produce(byte[] covered, List<TElZipArchiveDirectoryEntry> dataObjects)
        {
            message.SetContent(covered);
            foreach (var entry in entries)
            {
                if (entry.Signature.Info == null)
                    Container.SignCAdES(entry.Signature, entry.Certificate, entry.CertStorage);
                // A handler that signed without the given storage leaves the chain out; it is added here.
                message.AddCertificates(entry.Certificate, entry.CertStorage);
            }
            return message.Encode();
        }
    }

    /// <summary>A reference of a XAdES signature entry to a file of the container.</summary>
    public class TElASiCXAdESReference
    {
        internal TElASiCXAdESReference(TElZipArchiveDirectoryEntry entry) { Entry = entry; }

        internal TElZipArchiveDirectoryEntry Entry { get; }

        /// <summary>Digest algorithm of the reference (SB_ALGORITHM_DGST_*).</summary>
        public int HashAlgorithm { get; set; } = Algorithms.Sha256;
    }

    public class TElASiCXAdESSignatureEntry
    {
        readonly List<TElASiCXAdESReference> references = new List<TElASiCXAdESReference>();

        internal TElASiCXAdESSignatureEntry(TElX509Certificate certificate, TElCustomCertStorage storage)
        {
            Certificate = certificate;
            CertStorage = storage;
        }

        internal TElX509Certificate Certificate { get; }

        internal TElCustomCertStorage CertStorage { get; }

        /// <summary>Signature method code of the XML signer (as TElXMLSigner.SignatureMethod).</summary>
        public int SignatureMethod { get; set; } = 3;

        public int ReferenceCount => references.Count;

        public TElASiCXAdESReference get_References(int Index) => references[Index];

        public IList<TElASiCXAdESReference> References => references.AsReadOnly();

        /// <summary>Adds a reference to a file entry of the container; returns its index.</summary>
        public int AddReference(TElZipArchiveDirectoryEntry Entry)
        {
            if (Entry == null) throw new ArgumentNullException(nameof(Entry));
            references.Add(new TElASiCXAdESReference(Entry));
            return references.Count - 1;
        }
    }

    /// <summary>A XAdES signature file (asic:XAdESSignatures) with one ds:Signature per entry.</summary>
    public class TElASiCXAdESSignature : TElASiCCustomSignature
    {
        readonly List<TElASiCXAdESSignatureEntry> entries = new List<TElASiCXAdESSignatureEntry>();

        internal TElASiCXAdESSignature(TElASiCContainer container, string fileName) : base(container, fileName)
        {
        }

        internal override string MimeType => "text/xml";

        public int SignatureEntryCount => entries.Count;

        public TElASiCXAdESSignatureEntry get_SignatureEntries(int Index) => entries[Index];

        public IList<TElASiCXAdESSignatureEntry> SignatureEntries => entries.AsReadOnly();

        internal int AddSignatureEntry(TElX509Certificate certificate, TElCustomCertStorage storage)
        {
            entries.Add(new TElASiCXAdESSignatureEntry(certificate, storage));
            return entries.Count - 1;
        }

        internal override byte[] Produce(byte[] covered, List<TElZipArchiveDirectoryEntry> dataObjects)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            document.AppendChild(document.CreateXmlDeclaration("1.0", "UTF-8", null));
            document.AppendChild(document.CreateElement("asic", "XAdESSignatures", SBASiCContainerConstants.NS_ASIC));
            var output = new MemoryStream();
            using (var xml = new SBXMLCore.TElXMLDOMDocument())
            {
                xml.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(document.OuterXml)), "UTF-8", true);
                foreach (var entry in entries)
                    Container.SignXAdES(xml, entry, covered, FileNameCoveredBy(), dataObjects);
                xml.SaveToStream(output);
            }
            return output.ToArray();
        }

        // The manifest this signature is bound to, when there is one.
        string FileNameCoveredBy() => Container.ManifestOf(this)?.FileName;
    }

    /// <summary>A timestamp token file over the data object (ASiC-S) or over a manifest (ASiC-E).</summary>
    public class TElASiCTimestamp : TElASiCCustomSignature
    {
        internal TElASiCTimestamp(TElASiCContainer container, string fileName, SBTSPClient.TElCustomTSPClient client) : base(container, fileName)
        {
            Client = client;
        }

        internal SBTSPClient.TElCustomTSPClient Client { get; }

        internal override string MimeType => "application/vnd.etsi.timestamp-token";

        internal override byte[] Produce(byte[] covered, List<TElZipArchiveDirectoryEntry> dataObjects) => Client.TimestampData(covered);
    }

    /// <summary>An ASiCManifest: the data objects one signature covers, with their digests.</summary>
    public class TElASiCManifest
    {
        internal readonly List<KeyValuePair<TElZipArchiveDirectoryEntry, string>> References = new List<KeyValuePair<TElZipArchiveDirectoryEntry, string>>();

        internal TElASiCManifest(string fileName) { FileName = fileName; }

        /// <summary>Digest algorithm of the references (SB_ALGORITHM_DGST_*).</summary>
        public int HashAlgorithm { get; set; } = Algorithms.Sha256;

        /// <summary>The signature (CAdES, XAdES or timestamp) that signs this manifest.</summary>
        public TElASiCCustomSignature Signature { get; set; }

        /// <summary>Path of the manifest file in the container.</summary>
        public string FileName { get; set; }

        public int AddReference(TElZipArchiveDirectoryEntry Entry) => AddReference(Entry, "");

        /// <summary>Lists a file entry with its MIME type; returns the reference's index.</summary>
        public int AddReference(TElZipArchiveDirectoryEntry Entry, string MimeType)
        {
            if (Entry == null) throw new ArgumentNullException(nameof(Entry));
            References.Add(new KeyValuePair<TElZipArchiveDirectoryEntry, string>(Entry, MimeType ?? ""));
            return References.Count - 1;
        }

        internal byte[] Build(TElASiCContainer container)
        {
            var document = new XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration("1.0", "UTF-8", "no"));
            var root = document.CreateElement("asic", "ASiCManifest", SBASiCContainerConstants.NS_ASIC);
            root.SetAttribute("xmlns:ds", SBASiCContainerConstants.NS_DSIG);
            document.AppendChild(root);
            if (Signature != null)
            {
                var sigReference = document.CreateElement("asic", "SigReference", SBASiCContainerConstants.NS_ASIC);
                sigReference.SetAttribute("URI", Signature.FileName);
                sigReference.SetAttribute("MimeType", Signature.MimeType);
                root.AppendChild(sigReference);
            }
            foreach (var reference in References)
            {
                var element = document.CreateElement("asic", "DataObjectReference", SBASiCContainerConstants.NS_ASIC);
                element.SetAttribute("URI", reference.Key.FullPath);
                if (reference.Value.Length > 0) element.SetAttribute("MimeType", reference.Value);
                var method = document.CreateElement("ds", "DigestMethod", SBASiCContainerConstants.NS_DSIG);
                method.SetAttribute("Algorithm", TElASiCContainer.DigestUri(HashAlgorithm));
                element.AppendChild(method);
                var value = document.CreateElement("ds", "DigestValue", SBASiCContainerConstants.NS_DSIG);
                value.InnerText = Convert.ToBase64String(Algorithms.Hash(HashAlgorithm, container.ReadEntry(reference.Key)));
                element.AppendChild(value);
                root.AppendChild(element);
            }
            var output = new MemoryStream();
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                document.Save(writer);
            return output.ToArray();
        }
    }

    public class TElASiCContainer : TElZipWriter
    {
        readonly List<TElASiCCustomSignature> signatures = new List<TElASiCCustomSignature>();
        readonly List<TElASiCManifest> manifests = new List<TElASiCManifest>();

        public TElASiCContainer()
        {
        }

        public TSBASiCSignatureForm SignatureForm { get; set; } = TSBASiCSignatureForm.sfSimple;

        public object Tag { get; set; }

        public event TSBASiCCAdESExternalSignEvent OnExternalCAdESSign;

        public event TSBASiCXAdESPrepareSignatureEvent OnPrepareXAdESSignature;

        public int XAdESSignatureCount
        {
            get
            {
                int count = 0;
                foreach (var s in signatures) if (s is TElASiCXAdESSignature x) count += x.SignatureEntryCount;
                return count;
            }
        }

        /// <summary>Starts a new, empty container.</summary>
        public void CreateContainer()
        {
            CreateArchive();
            signatures.Clear();
            manifests.Clear();
        }

        internal override void OnOpened()
        {
            base.OnOpened();
            signatures.Clear();
            manifests.Clear();
            var mimetype = Directory.EntryWithName(SBASiCContainerConstants.FN_MIMETYPE);
            string type = mimetype == null || mimetype.IsDirectory ? "" : Encoding.ASCII.GetString(ReadEntry(mimetype)).Trim();
            SignatureForm = type == SBASiCContainerConstants.MIME_ASIC_S ? TSBASiCSignatureForm.sfSimple : TSBASiCSignatureForm.sfExtended;
        }

        /// <summary>Adds a CAdES signature file; its entries are added with AddSignatureEntry.</summary>
        public TElASiCCAdESSignature AddCAdESSignature()
        {
            var signature = new TElASiCCAdESSignature(this, FreeName("META-INF/signature", ".p7s"));
            signatures.Add(signature);
            return signature;
        }

        /// <summary>Adds a XAdES signature file with one signature entry by the certificate.</summary>
        public TElASiCXAdESSignature AddXAdESSignature(TElX509Certificate Certificate, TElCustomCertStorage CertStorage)
        {
            if (Certificate == null) throw new ArgumentNullException(nameof(Certificate));
            var signature = new TElASiCXAdESSignature(this, FreeName("META-INF/signatures", ".xml"));
            signature.AddSignatureEntry(Certificate, CertStorage);
            signatures.Add(signature);
            return signature;
        }

        /// <summary>Adds a timestamp token file got from the client.</summary>
        public TElASiCTimestamp AddTimestamp(SBTSPClient.TElCustomTSPClient Client)
        {
            if (Client == null) throw new ArgumentNullException(nameof(Client));
            var timestamp = new TElASiCTimestamp(this, FreeName("META-INF/timestamp", ".tst"), Client);
            signatures.Add(timestamp);
            return timestamp;
        }

        /// <summary>Adds an ASiCManifest file; its references and signature are set on it.</summary>
        public TElASiCManifest AddManifest()
        {
            var manifest = new TElASiCManifest(FreeName("META-INF/ASiCManifest", ".xml"));
            manifests.Add(manifest);
            return manifest;
        }

        /// <summary>The data object of a simple (ASiC-S) container: its first file outside META-INF.</summary>
        public TElZipArchiveDirectoryEntry ASiCSSignedEntry()
        {
            var data = DataObjects();
            return data.Count > 0 ? data[0] : null;
        }

        internal TElASiCManifest ManifestOf(TElASiCCustomSignature signature)
        {
            foreach (var m in manifests) if (m.Signature == signature) return m;
            return null;
        }

        // The files signed: everything but the mimetype entry and what is in META-INF.
        internal List<TElZipArchiveDirectoryEntry> DataObjects()
        {
            var result = new List<TElZipArchiveDirectoryEntry>();
            foreach (var entry in Directory.Children)
            {
                if (entry.FileName.Equals(SBASiCContainerConstants.FN_MIMETYPE, StringComparison.OrdinalIgnoreCase)) continue;
                if (entry.IsDirectory)
                {
                    if (entry.FileName.Equals(SBASiCContainerConstants.FN_META_INF, StringComparison.OrdinalIgnoreCase)) continue;
                    foreach (var sub in entry.Descendants()) if (!sub.IsDirectory) result.Add(sub);
                }
                else result.Add(entry);
            }
            return result;
        }

        // A file name not yet used by the container or by its pending signatures and manifests.
        string FreeName(string stem, string extension)
        {
            for (int n = 0; ; n++)
            {
                string candidate = n == 0 ? stem + extension : stem + n.ToString("000") + extension;
                if (!Taken(candidate)) return candidate;
            }
        }

        bool Taken(string name)
        {
            if (Opened && Directory.EntryWithName(name) != null) return true;
            foreach (var s in signatures) if (string.Equals(s.FileName, name, StringComparison.OrdinalIgnoreCase)) return true;
            foreach (var m in manifests) if (string.Equals(m.FileName, name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        internal override void PrepareEntries()
        {
            EnsureMimetype();
            var dataObjects = DataObjects();
            var pending = signatures.FindAll(s => !s.Produced);
            if (pending.Count == 0) return;

            // Two files of the same name cannot stand in the archive: a later one gets a number.
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var m in manifests) m.FileName = Unique(m.FileName, used);
            foreach (var s in pending) s.FileName = Unique(s.FileName, used);

            // CAdES signatures and timestamps of an extended container sign a manifest; one is
            // made for those that have none.
            if (SignatureForm == TSBASiCSignatureForm.sfExtended)
                foreach (var s in pending)
                {
                    if (s is TElASiCXAdESSignature || ManifestOf(s) != null) continue;
                    var manifest = new TElASiCManifest(Unique(FreeName("META-INF/ASiCManifest", ".xml"), used)) { Signature = s };
                    foreach (var data in dataObjects) manifest.AddReference(data);
                    manifests.Add(manifest);
                }

            var manifestData = new Dictionary<TElASiCManifest, byte[]>();
            foreach (var manifest in manifests)
            {
                if (manifest.Signature != null && manifest.Signature.Produced) continue;
                byte[] content = manifest.Build(this);
                manifestData[manifest] = content;
                AddData(Root, manifest.FileName, content, DateTime.Now);
            }

            foreach (var signature in pending)
            {
                var manifest = ManifestOf(signature);
                byte[] covered;
                if (manifest != null && manifestData.TryGetValue(manifest, out byte[] m)) covered = m;
                else if (signature is TElASiCXAdESSignature) covered = null;
                else
                {
                    var single = ASiCSSignedEntry() ?? throw new EElCMSError("The container holds no data to sign", CmsCore.ERROR_NO_CONTENT);
                    covered = ReadEntry(single);
                }
                byte[] file = signature.Produce(covered, dataObjects);
                AddData(Root, signature.FileName, file, DateTime.Now);
                signature.Produced = true;
            }
        }

        static string Unique(string name, HashSet<string> used)
        {
            string stem = Path.ChangeExtension(name, null), extension = Path.GetExtension(name);
            string candidate = name;
            for (int n = 2; !used.Add(candidate); n++) candidate = stem + n.ToString("000") + extension;
            return candidate;
        }

        void EnsureMimetype()
        {
            var existing = Directory.EntryWithName(SBASiCContainerConstants.FN_MIMETYPE);
            if (existing != null) return;
            string type = SignatureForm == TSBASiCSignatureForm.sfSimple ? SBASiCContainerConstants.MIME_ASIC_S : SBASiCContainerConstants.MIME_ASIC_E;
            var entry = AddData(Root, SBASiCContainerConstants.FN_MIMETYPE, Encoding.ASCII.GetBytes(type), DateTime.Now);
            entry.ForceStored = true;
            // The mimetype entry must be the first of the archive.
            Root.Children.Remove(entry);
            Root.Children.Insert(0, entry);
        }

        internal void SignCAdES(TElCMSSignature signature, TElX509Certificate certificate, TElCustomCertStorage storage)
        {
            OnExternalCAdESSign?.Invoke(this, signature, certificate, storage);
            if (signature.Info == null)
            {
                var processor = new SBCAdES.TElCAdESSignatureProcessor(signature) { CertStorage = storage };
                processor.CreateBES(certificate);
            }
        }

        internal void SignXAdES(SBXMLCore.TElXMLDOMDocument document, TElASiCXAdESSignatureEntry entry, byte[] manifest, string manifestName,
            List<TElZipArchiveDirectoryEntry> dataObjects)
        {
            using (var signer = new TElXMLSigner())
            using (var xades = new TElXAdESSigner())
            {
                signer.SignatureType = 1; // detached: the references point at files of the container
                signer.SignatureMethodType = 0;
                signer.SignatureMethod = (short)entry.SignatureMethod;
                signer.IncludeKey = true;
                signer.KeyData = new SBXMLSec.TElXMLKeyInfoX509Data(false) { Certificate = entry.Certificate, IncludeKeyValue = false };

                var references = new SBXMLSec.TElXMLReferenceList();
                var toReference = new List<TElASiCXAdESReference>(entry.References);
                if (toReference.Count == 0)
                {
                    if (SignatureForm == TSBASiCSignatureForm.sfSimple)
                    {
                        var single = ASiCSSignedEntry() ?? throw new EElCMSError("The container holds no data to sign", CmsCore.ERROR_NO_CONTENT);
                        toReference.Add(new TElASiCXAdESReference(single));
                    }
                    else
                        foreach (var data in dataObjects) toReference.Add(new TElASiCXAdESReference(data));
                }
                foreach (var reference in toReference)
                    references.Add(new SBXMLSec.TElXMLReference
                    {
                        URI = reference.Entry.FullPath,
                        DigestMethod = XmlDigestMethod(reference.HashAlgorithm),
                        URIStream = new MemoryStream(ReadEntry(reference.Entry)),
                    });
                if (manifest != null)
                    references.Add(new SBXMLSec.TElXMLReference
                    {
                        URI = manifestName,
                        DigestMethod = XmlDigestMethod(Algorithms.Sha256),
                        URIStream = new MemoryStream(manifest),
                    });
                signer.References = references;

                xades.XAdESVersion = 3;
                xades.XAdESForm = 2;
                xades.SigningCertificates = new TElMemoryCertStorage();
                xades.SigningCertificates.Add(entry.Certificate, false);
                if (entry.CertStorage != null)
                    for (int i = 0; i < entry.CertStorage.Count; i++)
                        if (!xades.SigningCertificates.Contains(entry.CertStorage.get_Certificates(i)))
                            xades.SigningCertificates.Add(entry.CertStorage.get_Certificates(i), false);
                xades.SigningTime = DateTime.UtcNow;
                signer.XAdESProcessor = xades;

                OnPrepareXAdESSignature?.Invoke(this, signer, xades);
                if (xades.QualifyingProperties == null) xades.Generate();

                signer.UpdateReferencesDigest();
                signer.GenerateSignature();
                SBXMLCore.TElXMLDOMNode node = document.DocumentElement;
                signer.Save(ref node);
            }
        }

        // Digest method codes of the XML signer.
        static short XmlDigestMethod(int algorithm)
        {
            switch (algorithm)
            {
                case Algorithms.Sha1: return 0;
                case Algorithms.Md5: return 1;
                case Algorithms.Sha224: return 2;
                case Algorithms.Sha384: return 4;
                case Algorithms.Sha512: return 5;
                case Algorithms.Ripemd160: return 6;
                default: return 3;
            }
        }

        internal static string DigestUri(int algorithm)
        {
            switch (algorithm)
            {
                case Algorithms.Sha1: return "http://www.w3.org/2000/09/xmldsig#sha1";
                case Algorithms.Sha224: return "http://www.w3.org/2001/04/xmldsig-more#sha224";
                case Algorithms.Sha384: return "http://www.w3.org/2001/04/xmldsig-more#sha384";
                case Algorithms.Sha512: return "http://www.w3.org/2001/04/xmlenc#sha512";
                default: return "http://www.w3.org/2001/04/xmlenc#sha256";
            }
        }
    }
}
