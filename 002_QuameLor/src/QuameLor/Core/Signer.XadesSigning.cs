/*
 * Signs an XML file on disk with a XAdES signature and writes the signed XML to a temporary file;
 * it can also decrypt CMS data with one certificate. SignXAdES picks a detached, enveloping or
 * enveloped form from the input type. It then builds a single reference whose target and transform
 * chain differ between CSUIS input and other input, and attaches a XAdES processor with an
 * optional timestamp client. Finally it generates the signature and saves it either into a new
 * document or into the loaded one. The result reaches the caller in two ways: the returned output
 * path, and the SigType written into aSignatureProperties. OnXmlFormatText is hooked to the
 * signer's text-formatting event.
 */
using Newtonsoft.Json;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme;
using QuameLor.Core.Logging;
using SBASN1;
using SBASN1Tree;
using SBCertValidation;
using SBConstants;
using SBCustomCertStorage;
using SBHTTPSClient;
using SBHTTPTSPClient;
using SBMessages;
using SBPKCS7;
using SBRandom;
using SBUtils;
using SBXMLAdES;
using SBXMLAdESIntf;
using SBXMLCore;
using SBXMLSec;
using SBXMLSig;
using SBXMLTransform;
using SBXMLUtils;
using Dalvavia.Generators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public partial class Signer
    {
        /// <summary>
        /// Numeric codes passed to the XML signer, reference, key-info and XAdES properties. Later
        /// branches compare Signer.SignatureType against the three signature-type codes, so those
        /// three must stay distinct.
        /// </summary>
        private const short FormatTextOpenSectionTag = 1;
        private const short XmlSignatureTypeDetached = 1;
        private const short XmlSignatureTypeEnveloping = 2;
        private const short XmlSignatureTypeEnveloped = 4;
        private const short XmlSignatureMethodTypeSignature = 0;
        private const short XmlSignatureMethodCsuis = 2;
        private const short XmlSignatureMethodDefault = 3;
        private const short XmlCanonicalizationCsuis = 4;
        private const short XmlCanonicalizationDefault = 1;
        private const short XmlKeyInfoIncludeCertificate = 8;
        private const short XmlDigestMethod = 3;
        private const short XAdESVersion = 3;

        /// <summary>
        /// Decrypts CMS data from one stream into another, using only the single certificate passed
        /// in, and returns whatever int the library's Decrypt call reports.
        /// </summary>
        public static int DecryptCMS(System.IO.Stream encryptedDataStream, System.IO.Stream decryptedDataStream,
            SBX509.TElX509Certificate certificate)
        {
            // Any library call is preceded by the same initialization check that SignXAdES
            // performs.
            Util.CheckInitialized();
            // A throwaway in-memory storage holding just this certificate is the only source the
            // decryptor is given for recipient keys.
            var certStorage = new SBCustomCertStorage.TElMemoryCertStorage();
            certStorage.Add(certificate, true);
            int decrypted = new SBMessages.TElMessageDecryptor()
            {
                CertStorage = certStorage
            }.Decrypt(encryptedDataStream, decryptedDataStream, 0);
            return decrypted;
        }


        /// <summary>
        /// Handler for the signer's OnFormatText event; it can rewrite Text in place through the
        /// ref parameter.
        /// </summary>
        private static void OnXmlFormatText(object Sender, ref string Text, short SectionType, int Level, string SectionName)
        {
            // Only open-section events are touched; every other section type leaves Text
            // unchanged, as does any text of 64 characters or fewer.
            if (SectionType == FormatTextOpenSectionTag)
            {
                if (Text.Length > 64)
                {
                    string S = "";

                    // Consumes Text 64 characters per pass into S. For example, 150 characters
                    // pass through as chunks of 64, 64 and 22, and the loop ends when Text becomes
                    // empty.
                    while (Text.Length > 0)
                    {
                        if (Text.Length > 64)
                        {
                            S = S + Text.Substring(0, 64) + "";
                            Text = Text.Remove(0, 64);
                        }
                        else
                        {
                            S = S + Text + "";
                            Text = "";
                        }
                    }

                    // The rebuilt text gets Level - 2 tab characters appended; with Level 4 that
                    // is two tabs.
                    Text = S + new string('\t', Level - 2);
                }
            }
        }



        /// <summary>
        /// Returns the path of the written signed XML file, or null when the input path is blank or
        /// no signing certificate is set. Exceptions from loading, the enveloped-support check or
        /// signing propagate to the caller after the finally block has cleaned up.
        /// </summary>
        private static string SignXAdES(XAdESSigning aXAdESDataInput,
            SignatureProperties aSignatureProperties)
        {
            Logger.Log(string.Format("XAdES subprocess Starting, Input type = {0}", aXAdESDataInput.InputXAdESType),
                Logger.Verbosity.DEFAULT);
            // Paired with the Unindent in the finally block, so the log nesting is restored even
            // when signing throws.
            Logger.Indent(1);
            // Holds the one reference this method builds; it is later assigned to
            // Signer.References.
            TElXMLReferenceList SignedParts = new TElXMLReferenceList();
            TElXMLDOMNode DataNodeToSign = null;
            TElXMLDOMNode SignaturePlaceholder = null;
            TElHTTPTSPClient TSPClient = null;
            TElXMLSigner Signer = null;
            TElXAdESSigner XAdESProcessor = null;
            string OutputXMLFileName = null;
            // Counts SignedInfo children of the first existing Signature in a CSUIS enveloped
            // document. Zero selects the plain enveloped-signature transform; anything else
            // selects the XPath filter.
            int descendantNodeCount = 0;
            // Default namespace prefix. CSUIS documents may replace it with the prefix they
            // actually declare for the signature namespace, and every later XPath and FindNode
            // lookup uses this value.
            string ds = "ds";

            try
            {
                Util.CheckInitialized();
                // Both guard clauses return null before any document is loaded, so callers must
                // treat null as failure.
                if (String.IsNullOrWhiteSpace(aXAdESDataInput.InputFile))
                {
                    Logger.Log("INPUT FILE PATH EMPTY!", Logger.Verbosity.DEFAULT);
                    return OutputXMLFileName;
                }

                if (aXAdESDataInput.SigningCertificate == null)
                {
                    Logger.Log("ERROR: Signing Certificate is null.", Logger.Verbosity.DEFAULT);
                    return OutputXMLFileName;
                }

                using (var XMLDOMDocument = new TElXMLDOMDocument())
                {
                    Logger.Log("XML doc to be loaded from = " + Util.StringValueOrNullStr(aXAdESDataInput.InputFile),
                        Logger.Verbosity.DEFAULT);
                    XMLDOMDocument.LoadFromFile(aXAdESDataInput.InputFile, "", true);
                    using (Signer = new TElXMLSigner())
                    {
                        // The input type decides the signer mode and also records the matching
                        // SigType on aSignatureProperties. Any type other than Enveloped or
                        // Enveloping falls back to detached.
                        if (aXAdESDataInput.InputXAdESType ==
                            QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.e_XAdESType.Enveloped)
                        {
                            Signer.SignatureType = XmlSignatureTypeEnveloped;
                            aSignatureProperties.SigType = SignLog.SignatureType.XAdES_enveloped;
                        }
                        else if (aXAdESDataInput.InputXAdESType ==
                                 QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.e_XAdESType.Enveloping)
                        {
                            Signer.SignatureType = XmlSignatureTypeEnveloping;
                            aSignatureProperties.SigType = SignLog.SignatureType.XAdES_enveloping;
                        }
                        else
                        {
                            Signer.SignatureType = XmlSignatureTypeDetached;
                            aSignatureProperties.SigType = SignLog.SignatureType.XAdES_detached;
                        }

                        Signer.SignatureMethodType = XmlSignatureMethodTypeSignature;
                        // CSUIS input switches both the signature method and the canonicalization
                        // method to the CSUIS codes; all other input uses the default pair.
                        if (aXAdESDataInput.CSUIS)
                        {
                            Signer.SignatureMethod = XmlSignatureMethodCsuis;
                            Signer.CanonicalizationMethod = XmlCanonicalizationCsuis;
                        }
                        else
                        {
                            Signer.SignatureMethod = XmlSignatureMethodDefault;
                            Signer.CanonicalizationMethod = XmlCanonicalizationDefault;
                        }

                        Signer.IncludeKey = true;
                        Signer.OnFormatText += OnXmlFormatText;
                        // The signing certificate is embedded in KeyInfo as X509 data, without a
                        // separate key value element.
                        Signer.KeyData = new TElXMLKeyInfoX509Data(false)
                        {
                            Certificate = aXAdESDataInput.SigningCertificate, IncludeKeyValue = false
                        };
                        // Only CSUIS input overrides which X509 data parameters KeyInfo carries.
                        if (aXAdESDataInput.CSUIS)
                        {
                            (Signer.KeyData as TElXMLKeyInfoX509Data).IncludeDataParams =
                                XmlKeyInfoIncludeCertificate;
                        }

                        using (var Ref = new TElXMLReference())
                        {
                            Ref.DigestMethod = XmlDigestMethod;

                            // Detached mode points the reference at the input file by name and
                            // digests its bytes through a stream; no node of the loaded document
                            // is referenced.
                            if (Signer.SignatureType == XmlSignatureTypeDetached)
                            {
                                Ref.URI = Util.ExtractFileName(aXAdESDataInput.InputFile, true, "");
                                // Opened read-only, then disposed after the signature has been
                                // saved.
                                Ref.URIStream = new System.IO.FileStream(aXAdESDataInput.InputFile, System.IO.FileMode.Open,
                                    System.IO.FileAccess.Read);
                            }
                            else
                            {
                                var signingType = Signer.SignatureType;
                                if (signingType == XmlSignatureTypeEnveloped)
                                {
                                    if (!aXAdESDataInput.CSUIS)
                                    {
                                        // Non-CSUIS enveloped signing requires the document to
                                        // pass IsEnvelopedSupportedForXmlDocument; otherwise a
                                        // NotSupportedException aborts signing.
                                        if (!IsEnvelopedSupportedForXmlDocument(XMLDOMDocument))
                                            throw new NotSupportedException("Enveloped XAdES is not supported for XML documents of non-236 format");
                                    }
                                    else
                                    {
                                        Logger.Log("XML doc is CSUIS", Logger.Verbosity.DEFAULT);
                                        // The prefix is looked up only on the first child's
                                        // attributes. An attribute whose value matches the
                                        // signature namespace gives its local name as the prefix,
                                        // so a declaration xmlns:sig would set ds to "sig". If
                                        // none matches, "ds" stays.
                                        var node = XMLDOMDocument.FirstChild;
                                        TElXMLDOMNamedNodeMap attributes = default;
                                        if (node != null)
                                        {
                                            attributes = node.Attributes;
                                        }

                                        if (attributes != null)
                                            for (var i = 0; i < attributes.Count; i++)
                                            {
                                                var attribute = attributes[i];
                                                if (("http://uis.302.gov.by/213").EqualsIgnoreCase(attribute.NodeValue))
                                                {
                                                    ds = attribute.LocalName;
                                                    Logger.Log("Namespace prefix = " + Util.StringValueOrNullStr(ds), Logger.Verbosity.DEFAULT);
                                                    break;
                                                }
                                            }

                                        Logger.Log("Namespace prefix = " + Util.StringValueOrNullStr(ds), Logger.Verbosity.DEFAULT);
                                        // Binds the chosen prefix to the namespace so that the
                                        // XPath "//prefix:Signature" resolves against the
                                        // document.
                                        TElXMLNamespaceMap _DSigNS = new TElXMLNamespaceMap();
                                        _DSigNS.AddNamespace(ds, "http://uis.302.gov.by/213");
                                        using (var siglist = XMLDOMDocument.SelectNodes("//" + ds + ":Signature", _DSigNS))
                                            if (siglist != null)
                                            {
                                                if (siglist.Count > 0)
                                                {
                                                    // Only the first Signature found is inspected, and
                                                    // only its direct children named SignedInfo are
                                                    // counted.
                                                    for (int i = 0; i < siglist[0].ChildNodes.Length; i++)
                                                    {
                                                        if ("SignedInfo".Equals(siglist[0].ChildNodes[i].LocalName))
                                                            descendantNodeCount++;
                                                    }
                                                }
                                            }
                                    }
                                }

                                // CSUIS documents sign the first prefix:Object element when one
                                // exists. For all other input DataNodeToSign is still null here,
                                // so the code below falls back to the document element.
                                if (aXAdESDataInput.CSUIS)
                                {
                                    DataNodeToSign = XMLDOMDocument.FindNode(ds + ":Object", true);
                                }

                                // The whole document is then the signed data, marked by an empty
                                // reference URI.
                                if (DataNodeToSign == null)
                                {
                                    Logger.Log(
                                        "Neither Attribute with xAdES element, nor particular element found. Using Document Element.",
                                        Logger.Verbosity.DEFAULT);
                                    DataNodeToSign = XMLDOMDocument.DocumentElement;
                                    Ref.URI = "";
                                }
                                else if (aXAdESDataInput.CSUIS)
                                {
                                    // Builds the URI from the root's prefix:Id attribute and the
                                    // node name. For a root Id of "doc1" and a node named
                                    // "ds:Object", the URI becomes "#doc1_ds:Object_".
                                    Ref.URI = string.Concat(new[]
                                    {
                                        "#",
                                        (XMLDOMDocument.DocumentElement).GetAttribute(ds + ":Id"),
                                        "_", DataNodeToSign.NodeName, "_"
                                    });
                                }
                                else
                                {
                                    var tempID = QuameLor.Core.Generators.ID.GenerateHex(8, false, true);
                                    SBXMLUtils.__Global.SetElementId((TElXMLDOMElement) DataNodeToSign, tempID);
                                    Ref.URI = "#" + tempID;
                                    Logger.Log("Attribute with xAdES element was NOT found - created new, = " + Ref.URI,
                                        Logger.Verbosity.DEFAULT);
                                }

                                Ref.URINode = DataNodeToSign;
                                // Enveloping signatures mark the reference type as an XMLDSig
                                // Object reference.
                                if (Signer.SignatureType == XmlSignatureTypeEnveloping)
                                {
                                    Ref.RefType = "http://www.w3.org/2000/09/xmldsig#Object";
                                }

                                // CSUIS transform chain: an enveloped step comes first when
                                // signing enveloped, then canonicalization with the CSUIS code.
                                if (aXAdESDataInput.CSUIS)
                                {
                                    if (Signer.SignatureType == XmlSignatureTypeEnveloped)
                                    {
                                        // With no prior SignedInfo, the standard
                                        // enveloped-signature transform suffices. With existing
                                        // signatures, an XPath filter over every prefix:Signature
                                        // element is used instead.
                                        if (descendantNodeCount == 0)
                                        {
                                            int index = Ref.TransformChain.Add(new TElXMLEnvelopedSignatureTransform());
                                        }
                                        else
                                        {
                                            Logger.Log("Adding XPath chain for enveloped xAdES", Logger.Verbosity.DEFAULT);
                                            TElXMLXPathFilter2Transform xPathFilter = new TElXMLXPathFilter2Transform();
                                            TElXMLXPathFilterItem item = new TElXMLXPathFilterItem()
                                            {
                                                Filter = 2, XPath = "//" + ds + ":Signature"
                                            };
                                            int next = xPathFilter.Add(item);

                                            int index = Ref.TransformChain.Add(xPathFilter);
                                        }
                                    }

                                    int i = Ref.TransformChain.Add(new TElXMLC14NTransform(XmlCanonicalizationCsuis));
                                }
                                else
                                {
                                    // A fresh ID per run, which the data object format below
                                    // points at via "#" + Ref.ID.
                                    Ref.ID = "SDScontainer_" + Guid.NewGuid().ToString();
                                    // Non-CSUIS enveloped signing filters ds:Signature nodes with
                                    // an XPath filter, whatever count was found. Default
                                    // canonicalization follows in both modes.
                                    if (Signer.SignatureType == XmlSignatureTypeEnveloped)
                                    {
                                        TElXMLXPathFilter2Transform xPathFilter = new TElXMLXPathFilter2Transform();
                                        TElXMLXPathFilterItem item = new TElXMLXPathFilterItem()
                                        {
                                            Filter = 2, XPath = ".//ds:Signature"
                                        };
                                        int next = xPathFilter.Add(item);
                                        int index = Ref.TransformChain.Add(xPathFilter);
                                    }

                                    int M = Ref.TransformChain.Add(new TElXMLC14NTransform());
                                }

                                // In enveloping mode with an empty URI and an element target, a
                                // random ID is given to the enveloping object and the reference
                                // points at it. A generated 12345 yields "EnvelopingID_12345" and
                                // the URI "#EnvelopingID_12345".
                                if (Signer.SignatureType == XmlSignatureTypeEnveloping && Ref != null)
                                {
                                    if (Ref.URI.Equals(string.Empty))
                                    {
                                        if (Ref.URINode is TElXMLDOMElement)
                                        {
                                            Signer.EnvelopingObjectID =
                                                "EnvelopingID_" + SBStrUtils.__Global.IntToStr(
                                                     SBRandom.__Global.SBRndGenerate(uint.MaxValue));
                                            Ref.URI = "#" + Signer.EnvelopingObjectID;
                                        }
                                    }
                                }
                            }

                            int num = SignedParts.Add(Ref);
                            Logger.Log("Reference added:", Logger.Verbosity.DEFAULT);
                            Signer.References = SignedParts;

                            XAdESProcessor = new TElXAdESSigner();
                            // A timestamp client is attached only when properties are given and
                            // request a timestamp. Failures to obtain a timestamp are not ignored.
                            if (aSignatureProperties != null && aSignatureProperties.AddTimestamp)
                            {
                                TSPClient = CreateTspClient(aSignatureProperties);
                                XAdESProcessor.TSPClient = TSPClient;
                                XAdESProcessor.IgnoreTimestampFailure = false;
                            }

                            // The signing certificate is registered with the XAdES processor
                            // separately from the KeyInfo data set earlier, and is digested with
                            // the same digest code.
                            XAdESProcessor.SigningCertificates = new TElMemoryCertStorage();
                            XAdESProcessor.SigningCertificates.Add(aXAdESDataInput.SigningCertificate, true);
                            XAdESProcessor.SigningCertificatesDigestMethod = XmlDigestMethod;
                            // Signing time is recorded in UTC.
                            XAdESProcessor.SigningTime = DateTime.Now.ToUniversalTime();
                            XAdESProcessor.XAdESVersion = XAdESVersion;

                            // Qualifying properties are built and adjusted only for non-CSUIS
                            // input. CSUIS signatures get only the certificate, time, version and
                            // optional timestamp settings.
                            if (!aXAdESDataInput.CSUIS)
                            {
                                Logger.Log("Generating XAdES qualifying properties",
                                    Logger.Verbosity.DEFAULT);
                                // Properties are generated first; the prefix, digest method and
                                // data object format are then set on the generated structure.
                                XAdESProcessor.Generate();
                                XAdESProcessor.QualifyingProperties.XAdESPrefix = "xades141";
                                XAdESProcessor.SignedPropertiesReferenceDigestMethod = XmlDigestMethod;
                                // Declares the referenced data as application/pdf and ties this
                                // format to the reference through its ID.
                                var format = new TElXMLDataObjectFormat(XAdESProcessor.XAdESVersion)
                                {
                                    MimeType = "application/pdf", ObjectReference = "#" + Ref.ID
                                };
                                Logger.Log("Data object format created",
                                    Logger.Verbosity.DEFAULT);
                                var i = XAdESProcessor.QualifyingProperties.SignedProperties.SignedDataObjectProperties
                                    .DataObjectFormats.Add(format);
                            }

                            // The processor must be assigned before digests are updated and the
                            // signature is generated.
                            Signer.XAdESProcessor = XAdESProcessor;
                            Logger.Log("XAdES processor assigned",
                                Logger.Verbosity.DEFAULT);
                            // Reference digests are computed from the configured reference and
                            // transforms before GenerateSignature uses them.
                            Signer.UpdateReferencesDigest();
                            Logger.Log("Starting GenerateSignature, signature type = " + aXAdESDataInput.InputXAdESType,
                                Logger.Verbosity.DEFAULT);
                            Signer.GenerateSignature();
                            // CSUIS signatures get a fixed ID and the "ds" prefix, set after
                            // generation and before saving.
                            if (aXAdESDataInput.CSUIS)
                            {
                                Signer.Signature.ID = "signature";
                                Signer.Signature.SignaturePrefix = "ds";
                            }

                            // In detached mode DataNodeToSign is null, so the placeholder starts
                            // out null here.
                            SignaturePlaceholder = DataNodeToSign;

                            OutputXMLFileName = Util.GetTempFile_Signed(true, ".xml");
                            // Detached: Save fills the null placeholder with a new node, and that
                            // node's owner document is written out rather than the loaded input.
                            if (Signer.SignatureType == XmlSignatureTypeDetached)
                            {
                                Logger.Log("Saving signature to new document", Logger.Verbosity.DEFAULT);
                                Signer.Save(ref SignaturePlaceholder);
                                Logger.Log("Saving to file = " + Util.StringValueOrNullStr(OutputXMLFileName),
                                    Logger.Verbosity.DEFAULT);
                                SignaturePlaceholder.OwnerDocument.SaveToFile(OutputXMLFileName);
                            }
                            else
                            {
                                // CSUIS: an existing prefix:Signature element, if found, becomes
                                // the save target; otherwise the signature goes into
                                // DataNodeToSign.
                                if (aXAdESDataInput.CSUIS)
                                {
                                    var existingSignature = XMLDOMDocument.FindNode(ds + ":Signature", true);
                                    if (existingSignature != null)
                                    {
                                        SignaturePlaceholder = existingSignature;
                                    }
                                }
                                else
                                {
                                    // A document target is replaced by its root element before
                                    // saving.
                                    TElXMLDOMDocument xmldoc;
                                    if ((xmldoc = SignaturePlaceholder as TElXMLDOMDocument) != null)
                                        SignaturePlaceholder = xmldoc.DocumentElement;
                                }

                                Logger.Log("Saving signature to existing document element", Logger.Verbosity.DEFAULT);
                                Signer.Save(ref SignaturePlaceholder);
                                Logger.Log("Saving to file = " + Util.StringValueOrNullStr(OutputXMLFileName),
                                    Logger.Verbosity.DEFAULT);
                                // The whole loaded document, now containing the new signature, is
                                // written to the output path.
                                XMLDOMDocument.SaveToFile(OutputXMLFileName);
                            }

                            // Releases the detached input stream when one was opened; errors
                            // during disposal are ignored so a finished output path is still
                            // returned.
                            try
                            {
                                Ref.URIStream?.Dispose();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            finally
            {
                // Disposes the timestamp client and XAdES processor created above. The signer and
                // document are disposed by their using blocks.
                TSPClient?.Dispose();
                XAdESProcessor?.Dispose();
                Logger.Unindent();
                Logger.Log("XAdES subprocess FINISHED", Logger.Verbosity.DEFAULT);
            }

            return OutputXMLFileName;
        }
    }
}
