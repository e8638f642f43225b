using QuameLor.Core.CustomUrlScheme.WebAPI;
using SBX509;

namespace QuameLor.Core
{
    /// <summary>
    /// One XAdES signing job: the XML file to sign, the signature form (detached, enveloped,
    /// enveloping) and the profile switches, with the certificate, PIN and result kept by
    /// <see cref="AdvancedSigning"/>.
    /// </summary>
    public class XAdESSigning : AdvancedSigning
    {
        /// <summary>Path of the XML document to sign.</summary>
        public string InputFile { get; private set; }

        public WebAPISignData.e_XAdESType InputXAdESType { get; private set; }

        /// <summary>
        /// The CSUIS profile: signature inside the document's own Signature/Object elements, with
        /// its namespace prefix, and no XAdES qualifying properties.
        /// </summary>
        public bool CSUIS { get; private set; }

        /// <summary>The EZAK profile: an enveloped XAdES-BES signature of the whole document.</summary>
        public bool EZAK { get; private set; }

        public XAdESSigning(string inputFile, TElX509Certificate inCert, WebAPISignData.e_XAdESType inXAdESType, bool csuis = false, bool ezak = false)
        {
            InputFile = inputFile;
            InputXAdESType = inXAdESType;
            CSUIS = csuis;
            EZAK = ezak;
            // A null certificate leaves CertStorage null, and SigningCertificate then returns null.
            SetCertificate(inCert);
        }
    }
}
