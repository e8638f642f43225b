/*
 * Reads the certificate selection settings from the first Certificates element of a request XML
 * and holds a list of certificates to be returned. GetJSONString turns that list into a JSON array
 * for the response. The constructor sets only the settings; the list starts empty and is filled by
 * other code before serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Newtonsoft.Json.Linq;
using QuameLor.Core.ClassExtensions;
using SBX509;

namespace QuameLor.Core.PELDERIA {
	public class FormListCertsData : FormData {
		/// <summary>
		/// Public and filled by callers; GetJSONString serializes whatever it holds at call time.
		/// </summary>
		public List<TElX509Certificate> Certificates;

		public FormListCertsData(FormData commonData, Uri uri, XmlElement root) : base(commonData, uri) {
			// Created before the null checks, so the list is non-null after every constructor
			// path, even with no XML.
			Certificates = new List<TElX509Certificate>();

			if (root == null) {
				return;
			}

			// GetElementsByTagName searches all descendants, and only the first match is read.
			var certs = root.GetElementsByTagName("Certificates");
			if (certs == null || certs.Count == 0 || certs[0] == null) {
				return;
			}

			var certsTalon = (XmlElement)certs[0];
			// An attribute that is missing gives an empty string rather than null.
			CertFilterStr = certsTalon.GetAttribute("FilterStr");
			CertType = certsTalon.GetAttribute("Type");
			Format = certsTalon.GetAttribute("Format");
		}

		public string CertFilterStr { get; private set; }
		public string CertType { get; private set; }
		public string Format { get; private set; }

		protected override void Reset() {
			base.Reset();

			// The list is cleared in place rather than replaced, so references held elsewhere see
			// it emptied.
			CertFilterStr = CertType = Format = null;
			if (Certificates != null) {
				Certificates.Clear();
			}
		}

		/// <summary>
		/// Each certificate becomes one object holding its ID, the Base64 of its binary form, and
		/// the subject and issuer name parts. It also holds the serial number as hex and the
		/// validity bounds in UTC. For example, serial bytes 0x01 0xAB give "01-AB" from
		/// BitConverter and "01AB" after the dashes are removed. The "o" format writes ISO 8601
		/// with a Z suffix, because ToUniversalTime marks the value as UTC. An empty list yields
		/// "[]".
		/// </summary>
		public string GetJSONString() {
            var JSONArr = new JArray(from c in Certificates
                                     select new JObject(
                                            new JProperty("certificateId", c.CreateCertificateID()),
                                            new JProperty("CertificateB64", Convert.ToBase64String(c.CertificateBinary, Base64FormattingOptions.None)),
                                            new JProperty("Subject",
                                                    new JObject(
                                                        new JProperty("CommonName", c.SubjectName.CommonName),
                                                        new JProperty("Organization", c.SubjectName.Organization),
                                                        new JProperty("Locality", c.SubjectName.Locality),
                                                        new JProperty("StateOrProvince", c.SubjectName.StateOrProvince),
                                                        new JProperty("Country", c.SubjectName.Country)
                                                    )
                                                ),
                                            new JProperty("Issuer",
                                                    new JObject(
                                                        new JProperty("CommonName", c.IssuerName.CommonName),
                                                        new JProperty("Organization", c.IssuerName.Organization),
                                                        new JProperty("Locality", c.IssuerName.Locality),
                                                        new JProperty("StateOrProvince", c.IssuerName.StateOrProvince),
                                                        new JProperty("Country", c.IssuerName.Country)
                                                    )
                                                ),
                                            new JProperty("SerialNumber", BitConverter.ToString(c.SerialNumber).Replace("-", "")), // Serial number comes out separated by dashes
                                            new JProperty("ValidFrom", c.ValidFrom.ToUniversalTime().ToString("o")),
                                            new JProperty("ValidTo", c.ValidTo.ToUniversalTime().ToString("o"))
                                        )
                                    );
            // JToken.ToString uses indented formatting by default.
            return JSONArr.ToString();
		}
	}
}
