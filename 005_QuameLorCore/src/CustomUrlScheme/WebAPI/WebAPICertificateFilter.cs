using System;
using System.Linq;
using System.Text;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Properties;
using SBConstants;
using SBRDN;
using SBX509;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
	/// <summary>
	/// Represents a filter for certificates specified in the incoming data
	/// </summary>
	public class WebAPICertificateFilter
	{
        #region Inner Entity Assistance Classes

        /// <summary>
        /// Base class for IssuerTag and SubjectTag
        /// </summary>
        public abstract class RequiredEntity
        {
            #region Constructor

            /// <summary>
            /// Initializes a new entity for the specified <paramref name="entity"/>
            /// </summary>
            /// <param name="entity">Issuer or subject</param>
            public RequiredEntity(XmlElement entity)
            {
                // A null element leaves every field null, which the evaluation treats the same as
                // empty, so the entity then requires nothing.
                if (entity == null)
                {
                    return;
                }
                C = entity.GetAttribute(Consts.Common.ATTRIBUTE_COUNTRY);
                CN = entity.GetAttribute(Consts.Common.ATTRIBUTE_CN);
                GN = entity.GetAttribute(Consts.Common.ATTRIBUTE_GIVENNAME);
                // Either of the two given-name attributes is accepted; the first one wins when
                // both are present and non-empty.
                if (string.IsNullOrEmpty(GN))
                {
                    GN = entity.GetAttribute(Consts.Common.ATTRIBUTE_GN);
                }
                L = entity.GetAttribute(Consts.Common.ATTRIBUTE_LOCALITY);
                O = entity.GetAttribute(Consts.Common.ATTRIBUTE_ORGANIZATION);
                OU = entity.GetAttribute(Consts.Common.ATTRIBUTE_ORGANIZATION_UNIT);
                SN = entity.GetAttribute(Consts.Common.ATTRIBUTE_SURNAME);
            }

            #endregion Constructor

            #region Public instance properties

            /// <summary>
            /// Value of the Country field in the issuer/subject. If the string is empty, the parameter is not required
            /// </summary>
            public string C{ get; private set; }

			/// <summary>
			/// Value of the Common Name field in the issuer/subject. If the string is empty, the parameter is not required
			/// </summary>
            public string CN { get; private set; }

			/// <summary>
			/// Value of the Given Name field in the issuer/subject. If the string is empty, the parameter is not required
			/// </summary>
            public string GN { get; private set; }

			/// <summary>
			/// Value of the Locality field in the issuer/subject. If the string is empty, the parameter is not required
			/// </summary>
            public string L { get; private set; }

			/// <summary>
			/// Value of the Organization field in the issuer/subject. If the string is empty, the parameter is not required
			/// </summary>
            public string O { get; private set; }

			/// <summary>
			/// Value of the Organization Unit field in the issuer/subject. If the string is empty, the parameter is not required
			/// </summary>
            public string OU { get; private set; }

			/// <summary>
			/// Value of the Surname field in the issuer/subject. If the string is empty, the parameter is not required
			/// </summary>
            public string SN { get; private set; }

            #endregion Public instance properties

            #region Public instance methods

            /// <summary>
            /// Evaluates whether the certificate passes this filter or not
            /// </summary>
            /// <param name="cert">Certificate</param>
            /// <returns>True if the certificate passes, false otherwise</returns>
            public abstract bool EvaluateCertificate(TElX509Certificate cert);

            /// <summary>
            /// Helper method, performs all the evaluation checks in order to figure out whether this instance
            /// allows the certificate <paramref name="cert"/> declared by the user to be used
            /// </summary>
            /// <param name="cert">Certificate declared by the user</param>
            /// <param name="evalSubject">True if want to evaluate Subject of the certificate, otherwise evaluates the Issuer</param>
            /// <returns>True if the certificate is allowed for use, false otherwise</returns>
            protected bool EvaluateCertificate(TElX509Certificate cert, bool evalSubject)
            {
                // A missing certificate never passes, even when no field is required.
                if (cert == null)
                {
                    return false;
                }
                // Country, common name, locality, organization and unit come from the parsed name,
                // while given name and surname are read from the RDN by OID because the name
                // structure has no fields for them.
                Nullable<TName> name = evalSubject ? cert.SubjectName : cert.IssuerName;
                TElRelativeDistinguishedName rdn = evalSubject ? cert.SubjectRDN : cert.IssuerRDN;
                string evalTypeName = evalSubject ? Consts.CustomURL.ATTRIBUTE_SUBJECT : Consts.CustomURL.ATTRIBUTE_ISSUER;
                // Country must match exactly, ignoring case; every other field below is a
                // case-insensitive substring test, so a required CN of "ann" passes a certificate
                // named "Joanna Smith".
                if (!string.IsNullOrEmpty(C))
                {
                    string currentValue = name != null ? name.Value.Country : null;
                    // A required field that is absent from the certificate fails the check instead
                    // of being skipped.
                    if (currentValue == null || !currentValue.EqualsIgnoreCase(C))
                    {
                        // Checks stop at the first mismatch, so only one rejection reason is
                        // logged per certificate.
                        Logger.Log(string.Format(Resources.WebAPICertFilter_InvalidValue_Country, evalTypeName, name != null ? name.Value.CommonName : null, currentValue, C), Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(CN))
                {
                    string currentValue = name != null ? name.Value.CommonName : null;
                    // ToLower uses the current culture, so the substring match can differ between
                    // machines with different UI cultures.
                    if (currentValue == null || !currentValue.ToLower().Contains(CN.ToLower()))
                    {
                        Logger.Log(string.Format(Resources.WebAPICertFilter_InvalidValue_CommonName, evalTypeName, currentValue, CN), Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(GN))
                {
                    string currentValue = rdn != null ? rdn.GetFirstStringValueByOID(__Global.SB_CERT_OID_GIVEN_NAME) : null;
                    if (currentValue == null || !currentValue.ToLower().Contains(GN.ToLower()))
                    {
                        Logger.Log(string.Format(Resources.WebAPICertFilter_InvalidValue_GivenName, evalTypeName, name != null ? name.Value.CommonName : null, currentValue, GN), Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(L))
                {
                    string currentValue = name != null ? name.Value.Locality : null;
                    if (currentValue == null || !currentValue.ToLower().Contains(L.ToLower()))
                    {
                        Logger.Log(string.Format(Resources.WebAPICertFilter_InvalidValue_Locality, evalTypeName, name != null ? name.Value.CommonName : null, currentValue, L), Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(O))
                {
                    string currentValue = name != null ? name.Value.Organization : null;
                    if (currentValue == null || !currentValue.ToLower().Contains(O.ToLower()))
                    {
                        Logger.Log(string.Format(Resources.WebAPICertFilter_InvalidValue_Organization, evalTypeName, name != null ? name.Value.CommonName : null, currentValue, O), Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(OU))
                {
                    string currentValue = name != null ? name.Value.OrganizationUnit : null;
                    if (currentValue == null || !currentValue.ToLower().Contains(OU.ToLower()))
                    {
                        Logger.Log(string.Format(Resources.WebAPICertFilter_InvalidValue_OrganizationUnit, evalTypeName, name != null ? name.Value.CommonName : null, currentValue, OU), Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if(!string.IsNullOrEmpty(SN))
                {
                    string currentValue = rdn != null ? rdn.GetFirstStringValueByOID(__Global.SB_CERT_OID_SURNAME) : null;
                    if (currentValue == null || !currentValue.ToLower().Contains(SN.ToLower()))
                    {
                        Logger.Log(string.Format(Resources.WebAPICertFilter_InvalidValue_Surname, evalTypeName, name != null ? name.Value.CommonName : null, currentValue, SN), Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                // Reached only when every non-empty required field matched.
                return true;
            }

            /// <summary>
            /// Returns the entity as a string, having the same fields and formatting as in the detailed view of the filtering
            /// </summary>
            /// <returns>String answer</returns>
            public string GetAsDetailedString()
            {
                StringBuilder sb = new StringBuilder();
                // Whitespace-only values are left out of the text here, while evaluation still
                // treats them as required, because it only skips null or empty.
                if (!string.IsNullOrWhiteSpace(C))
                {
                    sb.AppendFormat(Resources.WebAPICertFilter_Detail_C, C).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(CN))
                {
                    sb.AppendFormat(Resources.WebAPICertFilter_Detail_CN, CN).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(GN))
                {
                    sb.AppendFormat(Resources.WebAPICertFilter_Detail_GN, GN).AppendLine();
                }
                // Surname is listed right after given name, which differs from the order in which
                // fields are evaluated.
                if (!string.IsNullOrWhiteSpace(SN))
                {
                    sb.AppendFormat(Resources.WebAPICertFilter_Detail_SN, SN).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(L))
                {
                    sb.AppendFormat(Resources.WebAPICertFilter_Detail_L, L).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(O))
                {
                    sb.AppendFormat(Resources.WebAPICertFilter_Detail_O, O).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(OU))
                {
                    sb.AppendFormat(Resources.WebAPICertFilter_Detail_OU, OU).AppendLine();
                }
                return sb.ToString();
            }
            #endregion Public instance methods
        }

        /// <summary>
        /// Represents a collection of filters holding the values to test the declared subject of the certificate declared by the user against
        /// </summary>
        public class RequiredSubject : RequiredEntity
        {
            #region Constructor

            /// <summary>
            /// Initializes a new subject with the contained filters
            /// </summary>
            /// <param name="subject"></param>
            public RequiredSubject(XmlElement subject) : base(subject)
            { }
            #endregion Constructor

            #region Public instance methods

            /// <summary>
            /// Evaluates whether the certificate passes this filter or not
            /// </summary>
            /// <param name="cert">Certificate</param>
            /// <returns>True if the certificate passes, false otherwise</returns>
            public override bool EvaluateCertificate(TElX509Certificate cert)
            {
                return EvaluateCertificate(cert, true);
            }

            #endregion Public instance methods
        }

        /// <summary>
        /// Represents a collection of filters holding the values to test the declared issuer of the certificate declared by the user against
        /// </summary>
        public class RequiredIssuer : RequiredEntity
        {
            #region Constructor

            /// <summary>
            /// Initializes a new issuer with the contained filters
            /// </summary>
            /// <param name="issuer"></param>
            public RequiredIssuer(XmlElement issuer) : base(issuer)
            { }
            #endregion Constructor

            #region Public instance methods

            /// <summary>
            /// Evaluates whether the certificate passes this filter or not
            /// </summary>
            /// <param name="cert">Certificate</param>
            /// <returns>True if the certificate passes, false otherwise</returns>
            public override bool EvaluateCertificate(TElX509Certificate cert)
            {
                return EvaluateCertificate(cert, false);
            }

            #endregion Public instance methods
        }
		#endregion Inner Entity Assistance Classes

		#region Constructor

		/// <summary>
		/// Initializes a new CertificateFilter according to the declaration in the batch
		/// </summary>
		/// <param name="node">Element from the batch file</param>
		public WebAPICertificateFilter(XmlElement node)
		{
			// A null node leaves the defaults: no subject, issuer or serial rule, HSM allowed, and
			// the type at the enum default.
			if (node == null)
			{
				return;
			}
			string signatureType = node.GetAttribute(Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE);
			// GetAttribute returns an empty string rather than null for a missing attribute, so
			// this test is always true; an empty or unknown value matches no branch and leaves the
			// type at its default.
			if (signatureType != null)
            {
                // Each type accepts a full and a short spelling, compared case-sensitively.
                if (signatureType.Equals(Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE_PUB_FULL) || signatureType.Equals(Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE_PUB_SHORT))
                {
                    CertificateType = CertDlg.CertDlgOptions.CertificateType.Public;
                }
                else if (signatureType.Equals(Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE_SIGN_FULL) || signatureType.Equals(Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE_SIGN_SHORT))
                {
                    CertificateType = CertDlg.CertDlgOptions.CertificateType.QualifiedSigning;
                }
                else if (signatureType.Equals(Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE_SEAL_FULL) || signatureType.Equals(Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE_SEAL_SHORT))
                {
                    CertificateType = CertDlg.CertDlgOptions.CertificateType.QualifiedSeal;
                }
			}
			// The variable is reused for the HSM flag; a value that does not parse as a boolean
			// keeps the default of true.
			signatureType = node.GetAttribute(Consts.CustomURL.ATTRIBUTE_HSMALLOWED);
			if (signatureType != null)
			{
				bool hsmAlowed;
				if (bool.TryParse(signatureType, out hsmAlowed))
				{
					HSMAllowed = hsmAlowed;
				}
			}
			// GetElementsByTagName searches all descendants, not just direct children, and only
			// the first match is used.
			XmlNodeList elements = node.GetElementsByTagName(Consts.Common.ELEMENT_SUBJECT);
			if (elements != null)
			{
				if (elements.Count > 0)
				{
					Subject = new RequiredSubject(elements[0] as XmlElement);
				}
			}
			elements = node.GetElementsByTagName(Consts.Common.ELEMENT_ISSUER);
			if (elements != null)
			{
				if (elements.Count > 0)
				{
					Issuer = new RequiredIssuer(elements[0] as XmlElement);
				}
			}
			elements = node.GetElementsByTagName(Consts.Common.ELEMENT_SERIALNUMBER);
			if (elements != null)
			{
				if (elements.Count > 0)
				{
					// If the first match is not an XmlElement, the cast yields null and this line
					// throws.
					RequiredSerial = (elements[0] as XmlElement).InnerText;
				}
			}
		}
		#endregion Constructor

		#region Internal Fields

		private CertDlg.CertDlgOptions.CertificateType _CertificateType;
		private string _RequiredSerial;
		/// <summary>
		/// HSM use stays allowed unless the request explicitly says false.
		/// </summary>
		private bool _HSMAllowed = true;
        #endregion Internal Fields

        #region Public fields

        /// <summary>
        /// Required issuer of the certificate, null if not required
        /// </summary>
        public RequiredIssuer Issuer;

        /// <summary>
        /// Required subject of the certificate, null if not required
        /// </summary>
        public RequiredSubject Subject;

        #endregion Public fields

        #region Public instance properties

        /// <summary>
        /// Requested certificate type; when the attribute is absent or unrecognized it holds the
        /// enum default, which the evaluation switch then applies.
        /// </summary>
        public CertDlg.CertDlgOptions.CertificateType CertificateType
		{
			get
			{
				return _CertificateType;
			}
			private set
			{
				_CertificateType = value;
			}
		}

		/// <summary>
		/// Expected serial as uppercase hex with no separators, compared exactly; null or empty
		/// means any serial.
		/// </summary>
		public string RequiredSerial
		{
			get
			{
				return _RequiredSerial;
			}
			private set
			{
				_RequiredSerial = value;
			}
		}

		/// <summary>
		/// HSM Allowance.
		/// </summary>
		public bool HSMAllowed
		{
			get
			{
				return _HSMAllowed;
			}
			private set
			{
				_HSMAllowed = value;
			}
		}
        #endregion Public instance properties

        #region Public instance methods

        /// <summary>
        /// Evaluates whether the certificate passes this filter or not
        /// </summary>
        /// <param name="cert">Certificate</param>
        /// <returns>True if the certificate passes, false otherwise</returns>
        public bool EvaluateCertificate(TElX509Certificate cert)
		{
            if (cert == null)
            {
                return false;
            }

            // Type is checked first, then subject, issuer and serial; the first failing rule
            // returns and is the only one logged.
            switch (CertificateType)
            {
                case CertDlg.CertDlgOptions.CertificateType.Public:
                    if (!cert.IsPublic())
                    {
                        Logger.Log(Resources.WebAPICertFilter_InvalidValue_CertificateType + cert.SubjectName.CommonName + " " + Util.BytesToHex(cert.SerialNumber, true, false) + " (" + Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE_PUB_FULL + ")", Logger.Verbosity.DEFAULT);
                        return false;
                    }
                    break;
                case CertDlg.CertDlgOptions.CertificateType.QualifiedSigning:
                    if (!cert.IsQcSign())
                    {
                        Logger.Log(Resources.WebAPICertFilter_InvalidValue_CertificateType + cert.SubjectName.CommonName + " " + Util.BytesToHex(cert.SerialNumber, true, false) + " (" + Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE_SIGN_FULL + ")" + " [qcStatements - id-etsi-qcs - id - qcs - QcSign]", Logger.Verbosity.DEFAULT);
                        return false;
                    }
                    break;
                case CertDlg.CertDlgOptions.CertificateType.QualifiedSeal:
                    if (!cert.IsQcSeal())
                    {
                        Logger.Log(Resources.WebAPICertFilter_InvalidValue_CertificateType + cert.SubjectName.CommonName + " " + Util.BytesToHex(cert.SerialNumber, true, false) + " (" + Consts.CustomURL.ATTRIBUTE_CERTIFICATETYPE_SEAL_FULL + ")"+ " [qcStatements - id-etsi-qcs - id - RetentionPeriod, id - QcsPkixQCSyntax-v2 - id - QcsPkixQCSyntax]", Logger.Verbosity.DEFAULT);
                        return false;
                    }
                    break;
            }

            if (Subject != null)
			{
				if (!Subject.EvaluateCertificate(cert))
				{
					return false;
				}
			}
			if (Issuer != null)
			{
				if (!Issuer.EvaluateCertificate(cert))
				{
					return false;
				}
			}
			if (!string.IsNullOrEmpty(RequiredSerial))
			{
				// BitConverter writes uppercase hex pairs joined by dashes, e.g. bytes 0x0A 0xFF
				// give "0A-FF" and then "0AFF"; a lowercase required serial therefore never
				// matches.
				string requiredSN = BitConverter.ToString(cert.SerialNumber).Replace("-", "");
				if (!RequiredSerial.Equals(requiredSN))
				{
					Logger.Log(Resources.WebAPICertFilter_Invald_SerialNumber + cert.SubjectName.CommonName + " " + requiredSN + " " + Resources.WebAPICertFilter_RequiredValue_SerialNumber + " " + RequiredSerial, Logger.Verbosity.DEFAULT);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the filter as a string, having the same formatting as in the application consent filtering info
		/// </summary>
		/// <returns>String answer</returns>
		public string GetAsDetailedText()
		{
			StringBuilder sb = new StringBuilder();
			// A subject or issuer with no non-blank fields adds no heading at all.
			string subjectString = Subject?.GetAsDetailedString();
			if (!string.IsNullOrWhiteSpace(subjectString))
			{
				sb.AppendLine(Resources.WebAPICertFilter_Detail_Subject).AppendLine(subjectString);
			}
			string issuerString = Issuer?.GetAsDetailedString();
			if (!string.IsNullOrWhiteSpace(issuerString))
			{
				sb.AppendLine(Resources.WebAPICertFilter_Detail_Issuer).AppendLine(issuerString);
			}
			if (!string.IsNullOrWhiteSpace(RequiredSerial))
			{
				sb.AppendLine(string.Format(Resources.WebAPICertFilter_Detail_SerialNumber, RequiredSerial));
			}
			return sb.ToString();
		}
		#endregion Public instance methods
	}
}
