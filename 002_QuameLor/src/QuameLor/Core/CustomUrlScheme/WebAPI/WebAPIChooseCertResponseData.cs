/*
 * Serializes the reply to a certificate-choice request as a ChooseCertResponse XML element, with a
 * Result attribute and, if a certificate was given, its Base64 binary and ID.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using QuameLor.Core.ClassExtensions;
using SBX509;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    [XmlRoot("ChooseCertResponse", Namespace ="", IsNullable = false)]
    public class WebAPIChooseCertResponseData
    {
        [XmlAttribute]
        public string Result;

        [XmlElement(IsNullable = false)]
        public string Certificate;

        [XmlElement(IsNullable = false)]
        public string CertID;

        public WebAPIChooseCertResponseData()
        {
        }

        public void Set(DialogResult dialogResult, TElX509Certificate certificate)
        {
            // Stores the enum member name, such as "OK" or "Cancel".
            Result = dialogResult.ToString();
            // With no certificate, Certificate and CertID keep their earlier values, which are
            // null on a new instance.
            if (certificate != null)
            {
                Certificate = Convert.ToBase64String(certificate.CertificateBinary);
                CertID = certificate.CreateCertificateID();
            }
        }
    }
}
