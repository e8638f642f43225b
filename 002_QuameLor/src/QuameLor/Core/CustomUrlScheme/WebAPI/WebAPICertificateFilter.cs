/*
 * Parses an XML filter element that says which certificates a certificate-selection task accepts,
 * then tests certificates against it and describes it as text. The constructor reads the type list
 * and HSM flag from attributes and the first Subject, Issuer and SerialNumber descendants.
 * EvaluateCertificate runs the type, subject, issuer and serial checks in that order, logging and
 * returning false at the first failure. GetAsDetailedText builds a user-facing description and
 * ToString builds a one-line log summary, both from the same state. The nested RequiredEntity
 * holds the name attributes shared by the subject and issuer checks, and its two subclasses choose
 * which certificate name to compare.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using CoreResources = QuameLor.Core.Properties.Resources;
using System.Text;
using static QuameLor.Core.Util;
using System.Xml;
using SBConstants;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Instances are built once from XML and then only read. A missing Subject, Issuer or
    /// SerialNumber element leaves that check off.
    /// </summary>
    public class WebAPICertificateFilter
    {
        // Only certificates that match will be displayed or mean successful SelectCertificate task processing.
        public WebAPICertificateFilter.RequiredIssuer Issuer = null;
        // Only certificates that match will be displayed or mean successful SelectCertificate task processing.
        public WebAPICertificateFilter.RequiredSubject Subject = null;
        // Allows us to limit the certificates to only software (Not HSM) certificates.
        public bool HSMAllowed { get; private set; } = true;

        public WebAPICertificateFilter(XmlElement node)
        {
            // A null node leaves every property at its default: HSMAllowed stays true and there is
            // no subject, issuer or serial requirement.
            if (node == null) return;
            // XmlElement.GetAttribute returns an empty string, not null, for a missing attribute,
            // so this branch still runs and its single empty value matches no type.
            string attr = node.GetAttribute("type");
            if (attr != null)
            {
                // Values are split on commas only and compared exactly and case-sensitively, so
                // "public, qualifiedSign" sets only Public, because the second value keeps its
                // leading space; unknown values are skipped.
                string[] values = attr.Split(new char[]{','});
                for (int i=0;i<values.Length;i++) {
                    string value = values[i];
                    // Each type has two accepted spellings, and matches are OR-ed into the flags:
                    // "public,qualifiedStamp" yields Public | QualifiedSeal, and repeating a value
                    // changes nothing.
                    if (value.Equals("public") || value.Equals("eIDASPublic"))
                    {
                        CertificateType |= CertDlg.CertDlgOptions.CertificateType.Public;
                        continue;
                    }
                    if (value.Equals("qualifiedSign") || value.Equals("eIDASQualifiedSigning"))
                    {
                        CertificateType |= CertDlg.CertDlgOptions.CertificateType.QualifiedSigning;
                        continue;
                    }
                    if (value.Equals("qualifiedStamp") || value.Equals("eIDASQualifiedStamping"))
                    {
                        CertificateType |= CertDlg.CertDlgOptions.CertificateType.QualifiedSeal;
                        continue;
                    }
                }
                // If we have some type but not all
                if (CertificateType != CertDlg.CertDlgOptions.CertificateType.All)
                {
                    // We cannot have all set, because the IDs do not support that
                    if (CertificateType.HasAllFlagsSet())
                    {
                        // Every method below reads All as "no type restriction", so asking for
                        // every type accepts any certificate.
                        CertificateType = CertDlg.CertDlgOptions.CertificateType.All;
                    }
                }
            }

            // Only a value that bool.TryParse accepts ("true" or "false", in any case) changes
            // HSMAllowed; a missing or malformed attribute keeps the default true.
            attr = node.GetAttribute("HSM");
            if (attr != null)
            {
                bool hsmAllowed;
                if (bool.TryParse(attr, out hsmAllowed))
                {
                    HSMAllowed = hsmAllowed;
                }
            }
            



            // GetElementsByTagName searches all descendants, not just direct children, and returns
            // an empty list when nothing matches. Only the first match in document order is used,
            // so further Subject elements are ignored; the same holds for Issuer and SerialNumber
            // below.
            XmlNodeList temp = node.GetElementsByTagName("Subject");
            if (temp != null)
            {
                if (temp.Count > 0)
                {
                    Subject = new RequiredSubject((XmlElement)temp[0]);
                }
            }
            temp = node.GetElementsByTagName("Issuer");
            if (temp != null)
            {
                if (temp.Count > 0)
                {
                    Issuer = new RequiredIssuer((XmlElement)temp[0]);
                }
            }
            temp = node.GetElementsByTagName("SerialNumber");
            if (temp != null)
            {
                if (temp.Count > 0)
                {
                    // InnerText is stored as is, without trimming. EvaluateCertificate compares it
                    // with uppercase hex that has no separators, so the XML must use that exact
                    // form.
                    RequiredSerial = ((XmlElement)temp[0]).InnerText;
                }
            }
        }

        /// <summary>
        /// Set only by the constructor; when the type attribute lists no known value, this keeps
        /// the enum's default value.
        /// </summary>
        public CertDlg.CertDlgOptions.CertificateType CertificateType { get; private set; }
        /// <summary>
        /// A null or empty value turns the serial check off; otherwise the certificate's serial
        /// must equal it exactly.
        /// </summary>
        public string RequiredSerial { get; private set; }

        /// <summary>
        /// The checks run in a fixed order (type, subject, issuer, serial), and the first one that
        /// fails logs why and returns false, so later checks and their log lines are skipped.
        /// </summary>
        public bool EvaluateCertificate(SBX509.TElX509Certificate cert)
        {
            if (cert == null) return false;
             if (CertificateType != CertDlg.CertDlgOptions.CertificateType.All)
            {
                // The type flags are OR-ed: a certificate passes if it has any one requested type,
                // and the !isOkType guards skip the later tests once one matches. Example: with
                // Public | QualifiedSeal, a certificate for which IsQcSeal is true but IsPublic is
                // false passes on the third test.
                bool isOkType = false;
                if ((CertificateType & CertDlg.CertDlgOptions.CertificateType.Public) != 0)
                {
                    if (cert.IsPublic())
                    {
                        isOkType = true;
                    }
                }
                if (!isOkType && (CertificateType & CertDlg.CertDlgOptions.CertificateType.QualifiedSigning) != 0)
                {
                    if (cert.IsQcSign())
                    {
                        isOkType = true;
                    }
                }
                if (!isOkType && (CertificateType & CertDlg.CertDlgOptions.CertificateType.QualifiedSeal) != 0)
                {
                    if (cert.IsQcSeal())
                    {
                        isOkType = true;
                    }
                }
                if (!isOkType)
                {
                    Logger.Log(string.Format(CoreResources.FilteredOutOnType, cert.SubjectName.CommonName, Util.BytesToHex(cert.SerialNumber, true, false), CertificateType),
                        Logger.Verbosity.DEFAULT);
                    return false;
                }
                    
            }

            // A null Subject or Issuer means no name requirement; when a nested filter rejects a
            // certificate, it logs its own reason.
            if (Subject != null)
            {
                if (!Subject.EvaluateCertificate(cert))
                {
                    return false;
                }
            }
            if (Issuer!= null)
            {
                if (!Issuer.EvaluateCertificate(cert))
                {
                    return false;
                }
            }
            if (!string.IsNullOrEmpty(RequiredSerial))
            {
                // BitConverter.ToString gives uppercase hex pairs joined by dashes, and the dashes
                // are stripped here: serial bytes 0x0A 0x1B become "0A1B", so a required "0a1b" or
                // "0A-1B" does not match.
                string currSerial = BitConverter.ToString(cert.SerialNumber).Replace("-", "");
                if (!RequiredSerial.Equals(currSerial))
                {
                    Logger.Log("WebAPI filtered out certificate " + cert.SubjectName.CommonName + " with serial " + currSerial + ", required serial: " + RequiredSerial,
                        Logger.Verbosity.DEFAULT);
                    return false;
                }
            }
            return true;
        }

       

        /// <summary>
        /// Builds a multi-line description from resource strings. The type lines carry &lt;i&gt;
        /// markup that the caller must render or accept. The result is empty when the type is All,
        /// HSM is allowed and no subject, issuer or serial is set.
        /// </summary>
        public string GetAsDetailedText()
        {
            StringBuilder result = new StringBuilder();

            // The intro line is written once when either the type or the HSM setting restricts
            // what is offered.
            if (CertificateType != CertDlg.CertDlgOptions.CertificateType.All || HSMAllowed == false) 
                result.AppendLine(CoreResources.WebAPICertFilter_OfferOnly);
            if (CertificateType != CertDlg.CertDlgOptions.CertificateType.All)
            {
                // One line is written per requested type. When HSM is not allowed, each line adds
                // the not-in-HSM note inside the <i> tags; otherwise the tags enclose an empty
                // string.
                if (CertificateType.HasFlag(CertDlg.CertDlgOptions.CertificateType.Public))
                {
                    result.AppendLine(string.Format("{0} {1} <i>{2}</i>",
                        CoreResources.WebAPICertFilter_ShowTheseCertificates, CoreResources.WebAPICertFilter_PublicCertificates,
                        HSMAllowed ? string.Empty : CoreResources.WebAPICertFilter_NotInHSM));
                }
                if (CertificateType.HasFlag(CertDlg.CertDlgOptions.CertificateType.QualifiedSigning))
                {
                    result.AppendLine(string.Format("{0} {1} <i>{2}</i>",
                        CoreResources.WebAPICertFilter_ShowTheseCertificates, CoreResources.WebAPICertFilter_QualifiedSigningCertificates, 
                        HSMAllowed ? string.Empty : CoreResources.WebAPICertFilter_NotInHSM));
                }
                if (CertificateType.HasFlag(CertDlg.CertDlgOptions.CertificateType.QualifiedSeal))
                {
                    result.AppendLine(string.Format("{0} {1} <i>{2}</i>",
                        CoreResources.WebAPICertFilter_ShowTheseCertificates, CoreResources.WebAPICertFilter_QualifiedSealingCertificates,
                        HSMAllowed ? string.Empty : CoreResources.WebAPICertFilter_NotInHSM));
                }
                result.AppendLine();
            }  else if (HSMAllowed == false)
            {
                // With no type restriction, excluding HSM certificates gets its own single line.
                result.AppendLine(string.Format("{0} {1}",
                    CoreResources.WebAPICertFilter_ShowTheseCertificates,CoreResources.WebAPICertFilter_CertificatesNotInHSM));
                result.AppendLine();
            }
            // The null-conditional call gives null when no Subject was parsed, and a Subject whose
            // attributes are all blank gives an empty string; in either case the heading is left
            // out. The issuer section below works the same way.
            string subjectDetail = Subject?.GetAsDetailedString();
            if (!string.IsNullOrWhiteSpace(subjectDetail))
            {
                result.AppendLine(CoreResources.WebAPICertFilter_Detail_Subject).AppendLine(subjectDetail);
            }
            string issuerDetail = Issuer?.GetAsDetailedString();
            if (!string.IsNullOrWhiteSpace(issuerDetail))
            {
                result.AppendLine(CoreResources.WebAPICertFilter_Detail_Issuer).AppendLine(issuerDetail);
            }

            if (!string.IsNullOrWhiteSpace(RequiredSerial))
            {
                result.AppendLine(string.Format(CoreResources.WebAPICertFilter_Detail_SerialNumber, RequiredSerial));
            }

            return result.ToString();
        }

        /// <summary>
        /// Lists only the parts that restrict something, joined by spaces, and always ends with the
        /// HSM flag. For example, a filter with type All and only a subject country gives "Subject
        /// ( Country=CZ ) HSM Allowed True".
        /// </summary>
        public override string ToString()
        {
            List<string> filterList = new List<string>();
            if (CertificateType != CertDlg.CertDlgOptions.CertificateType.All)
            {
                filterList.Add(string.Format("Type: {0}", CertificateType));
            }

            string subject = Subject?.ToString() ?? string.Empty;
            if (!string.IsNullOrEmpty(subject))
            {
                filterList.Add($"Subject ( {subject} )");
            }

            string issuer = Issuer?.ToString() ?? string.Empty;
            if (!string.IsNullOrEmpty(issuer))
            {
                filterList.Add($"Issuer ( {issuer} )");
            }
            if (!string.IsNullOrEmpty(RequiredSerial))
            {
                filterList.Add($"SerialNumber {RequiredSerial}");
            }
            
            
            filterList.Add($"HSM Allowed {HSMAllowed}");
            return string.Join(" ", filterList);
        }


        /// <summary>
        /// Holds the requested name attributes shared by the subject and issuer filters. Each
        /// property is set only in the constructor, and an empty value means that attribute is not
        /// checked.
        /// </summary>
        public abstract class RequiredEntity {
            public RequiredEntity(XmlElement entity)
            {
                // With a null element all properties stay null, which the checks and both text
                // methods treat like empty.
                if (entity == null) return;
                Country = entity.GetAttribute("C");
                CommonName = entity.GetAttribute("CN");
                // GN is preferred; givenName is read only when GN is missing or empty.
                GivenName = entity.GetAttribute("GN");
                if (string.IsNullOrEmpty(GivenName))
                {
                    GivenName = entity.GetAttribute("givenName");
                }

                Locality = entity.GetAttribute("L");
                Organization = entity.GetAttribute("O");
                OrganizationUnit = entity.GetAttribute("OU");
                Surname = entity.GetAttribute("SN");
            }
            public string Country { get; private set; }
            public string CommonName { get; private set; }
            public string GivenName { get; private set; }
            public string Locality { get; private set; }
            public string Organization { get; private set; }
            public string OrganizationUnit { get; private set; }
            public string Surname { get; private set; }
            public abstract bool EvaluateCertificate(SBX509.TElX509Certificate cert);
            /// <summary>
            /// Compares the requested attributes with either the subject or the issuer of the
            /// certificate, in the order C, CN, GN, L, O, OU, SN. Country is compared whole with
            /// EqualsIgnoreCase, and every other attribute by a lower-cased substring search. A
            /// required attribute that is missing on the certificate fails the check.
            /// </summary>
            protected bool EvaluateCertificate(SBX509.TElX509Certificate cert, bool evalSubject)
            {
                if (cert == null) return false;
                // TName is a nullable struct, hence the ?. accesses on it below.
                SBX509.TName? eval = evalSubject ? cert.SubjectName : cert.IssuerName;

                // Given name and surname are read from the RDN by OID rather than from TName, and
                // only the first value with that OID is compared.
                SBRDN.TElRelativeDistinguishedName rdn = (evalSubject ? cert.SubjectRDN : cert.IssuerRDN);
                // Used only to label log messages.
                string type = evalSubject ? "Subject" : "Issuer";

                if (!string.IsNullOrEmpty(Country))
                {
                    string curr = eval?.Country;
                    if (curr == null || !curr.EqualsIgnoreCase(Country))
                    {
                        Logger.Log(string.Format(CoreResources.FilteredOutRequiredFrom, 
                            type, eval?.CommonName, curr, Country), Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(CommonName))
                {
                    string curr = eval?.CommonName;
                    // Lower-casing both sides makes the substring test case-insensitive, so a
                    // required "demo" matches a CN of "Demo Signing CA".
                    if (curr == null || !curr.ToLower().Contains(CommonName.ToLower()))
                    {
                        Logger.Log(string.Format(CoreResources.FilteredOutRequiredFromCN, type, curr, CommonName),
                            Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(GivenName))
                {
                    string curr = rdn?.GetFirstStringValueByOID(SBConstants.__Global.SB_CERT_OID_GIVEN_NAME);
                    if (curr == null || !curr.ToLower().Contains(GivenName.ToLower()))
                    {
                        Logger.Log(string.Format(CoreResources.FilteredOutRequiredFromGN, type, eval?.CommonName, curr, GivenName),
                            Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(Locality))
                {
                    string curr = eval?.Locality;
                    if (curr == null || !curr.ToLower().Contains(Locality.ToLower()))
                    {
                        Logger.Log(string.Format(CoreResources.FilteredOutRequiredFromL, type, eval?.CommonName, curr, Locality),
                            Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(Organization))
                {
                    string curr = eval?.Organization;
                    if (curr == null || !curr.ToLower().Contains(Organization.ToLower()))
                    {
                        Logger.Log(string.Format(CoreResources.FilteredOutRequiredFromO, type,  eval?.CommonName, curr, Organization),
                            Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(OrganizationUnit))
                {
                    string curr = eval?.OrganizationUnit;
                    if (curr == null || !curr.ToLower().Contains(OrganizationUnit.ToLower()))
                    {
                        Logger.Log(string.Format(CoreResources.FilteredOutRequiredFromOU, type, eval?.CommonName, curr, OrganizationUnit),
                            Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(Surname))
                {
                    string curr = rdn?.GetFirstStringValueByOID(SBConstants.__Global.SB_CERT_OID_SURNAME);
                    if (curr == null || !curr.ToLower().Contains(Surname.ToLower()))
                    {
                        Logger.Log(string.Format(CoreResources.FilteredOutRequiredSN, type, eval?.CommonName,curr, Surname),
                            Logger.Verbosity.DEFAULT);
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Writes one line per non-blank attribute in the order C, CN, GN, SN, L, O, OU, which
            /// differs from the check order, where SN comes last. Returns an empty string when all
            /// attributes are blank.
            /// </summary>
            public string GetAsDetailedString()
            {
                StringBuilder result = new StringBuilder();

                if (!string.IsNullOrWhiteSpace(Country))
                {
                    result.AppendFormat(CoreResources.WebAPICertFilter_Detail_C, Country).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(CommonName))
                {
                    result.AppendFormat(CoreResources.WebAPICertFilter_Detail_CN, CommonName).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(GivenName))
                {
                    result.AppendFormat(CoreResources.WebAPICertFilter_Detail_GN, GivenName).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(Surname))
                {
                    result.AppendFormat(CoreResources.WebAPICertFilter_Detail_SN, Surname).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(Locality))
                {
                    result.AppendFormat(CoreResources.WebAPICertFilter_Detail_L, Locality).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(Organization))
                {
                    result.AppendFormat(CoreResources.WebAPICertFilter_Detail_O, Organization).AppendLine();
                }
                if (!string.IsNullOrWhiteSpace(OrganizationUnit))
                {
                    result.AppendFormat(CoreResources.WebAPICertFilter_Detail_OU, OrganizationUnit).AppendLine();
                }
                return result.ToString();
            }

            /// <summary>
            /// Uses reflection over the public properties of the runtime type and keeps the
            /// string-typed, non-empty ones as Name=value pairs, e.g. "Country=CZ CommonName=Demo".
            /// The order is whatever GetProperties returns.
            /// </summary>
            public override string ToString()
            {
                var props = GetType().GetProperties();
                var filteredProps = props.Where(p => p.PropertyType == typeof(string) && !string.IsNullOrEmpty((string)p.GetValue(this)));
                return string.Join(" ", filteredProps.Select(f => $"{f.Name}={(string)f.GetValue(this)}"));
            }
        }

        /// <summary>
        /// Compares against the certificate's subject name.
        /// </summary>
        public class RequiredSubject : RequiredEntity
        {
            public RequiredSubject(XmlElement subject) : base(subject) { }

            public override bool EvaluateCertificate(SBX509.TElX509Certificate cert)
            {
                return EvaluateCertificate(cert, true);
            }
        }
        /// <summary>
        /// Compares against the certificate's issuer name.
        /// </summary>
        public class RequiredIssuer : RequiredEntity
        {
            public RequiredIssuer(XmlElement issuer) : base(issuer) { }

            public override bool EvaluateCertificate(SBX509.TElX509Certificate cert)
            {
                return EvaluateCertificate(cert, false);
            }
        }
    } 
}
