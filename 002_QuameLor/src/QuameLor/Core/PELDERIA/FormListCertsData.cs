using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Newtonsoft.Json.Linq;

using QuameLor.Core.ClassExtensions;

using SBX509;

namespace QuameLor.Core.PELDERIA
{

    /// <summary>
    /// Evidence class for requesting certificate options (list)
    /// </summary>
    public class FormListCertsData : FormData
    {
        private string m_certFilterStr;
        private string m_certType;
        private string m_format;

        /// <summary>
        /// List of available certificates
        /// </summary>
        public List<TElX509Certificate> Certificates;

        /// <summary>
        /// Initialize and fill desired fields from query
        /// </summary>
        /// <param name="commonData">Common form data</param>
        /// <param name="uri">Original URL query string</param>
        /// <param name="root">Root signature element</param>
        public FormListCertsData(FormData commonData, Uri uri, XmlElement root) : base(commonData, uri)
        {
            // The list is created before any early return, so Certificates is never null after
            // construction, even without root or FORM_CERT.
            Certificates = new List<TElX509Certificate>();

            if (root == null) return;

            XmlNodeList ftList = root.GetElementsByTagName(TagNames.FORM_CERT);
            // Only the first FORM_CERT element is read and any further ones are ignored. When
            // there is none, the filter, type and format stay null.
            if (ftList == null || ftList.Count == 0 || ftList[0] == null) return;

            XmlElement formCert = (XmlElement)ftList[0];
            // GetAttribute returns an empty string for a missing attribute, so these properties
            // are null only when FORM_CERT itself is absent.
            CertFilterStr = formCert.GetAttribute(AttributeNames.FILTER);
            CertType = formCert.GetAttribute(AttributeNames.TYPE);
            Format = formCert.GetAttribute(AttributeNames.FORMAT);
        }

        /// <summary>
        /// Filter string for certificates, as provided by FORM_CERT/filter
        /// </summary>
        public string CertFilterStr { get => m_certFilterStr; private set => m_certFilterStr = value; }

        /// <summary>
        /// Type of desired certificate, as provided by FORM_CERT/type
        /// </summary>
        public string CertType { get => m_certType; private set => m_certType = value; }

        /// <summary>
        /// Requested format of certificates
        /// </summary>
        public string Format { get => m_format; private set => m_format = value; }

        /// <summary>
        /// Information about certificates in current UrlScheme.json format
        /// </summary>
        public string GetJSONString()
        {
            // Builds one JSON object per certificate in list order, and an empty list gives "[]".
            // The serial number is uppercase hex without separators, so bytes 0x01 0xAB become
            // "01AB". Validity dates are converted to UTC and written with a literal Z suffix, as
            // in "2020-01-31T12:00:00Z".
            return new JArray(
                from c in Certificates
                select new JObject(
                    new JProperty("id", c.CreateCertificateID()),
                    new JProperty("binary", Convert.ToBase64String(c.CertificateBinary, Base64FormattingOptions.None)),
                    new JProperty("subject", new JObject(
                            new JProperty("commonName", c.SubjectName.CommonName),
                            new JProperty("organization", c.SubjectName.Organization),
                            new JProperty("locality", c.SubjectName.Locality),
                            new JProperty("state", c.SubjectName.StateOrProvince),
                            new JProperty("country", c.SubjectName.Country)
                        )),
                    new JProperty("issuer", new JObject(
                            new JProperty("commonName", c.IssuerName.CommonName),
                            new JProperty("organization", c.IssuerName.Organization),
                            new JProperty("locality", c.IssuerName.Locality),
                            new JProperty("state", c.IssuerName.StateOrProvince),
                            new JProperty("country", c.IssuerName.Country)
                        )),
                    new JProperty("serialNumber", BitConverter.ToString(c.SerialNumber).Replace("-", "")),
                    new JProperty("validFrom", c.ValidFrom.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ")),
                    new JProperty("validTo", c.ValidTo.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"))
                ))
            .ToString();
        }

        /// <summary>
        /// Reset common form data and also FORM_CERT evidence data (all)
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            // Clear empties the existing list in place, so the same list instance stays in use
            // after a reset.
            CertFilterStr = CertType = Format = null;
            Certificates?.Clear();
        }
    }

}
