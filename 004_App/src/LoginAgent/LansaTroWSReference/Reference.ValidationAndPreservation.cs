// WSDL data types of the LansaTro (QWS/TSP) web service that the login agent's web reference
// lacks, joined from their copies in QuameLor.Core.HSMService (002_QuameLor, 005_QuameLorCore)
// under this reference's namespace.
#pragma warning disable 1591

namespace LoginAgent.LansaTroWSReference {

    // from 002_QuameLor/src/QuameLor/Core/HSMService/ValidationProperties.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PreservationProperties))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class ValidationProperties {

        private string reportLanguageField;

        private bool getReportField;

        private bool getXMLReportField;

        private bool getHTMLReportField;

        private bool getPDFReportField;

        private System.DateTime validationTimeField;

        private bool ignoreNoPOEField;

        private bool useClaimedTimeIfNoTSField;

        private bool dontUseGracePeriodForQCertsField;

        private string psd2ScopeField;

        private string psd2CountryField;

        public ValidationProperties() {
            this.reportLanguageField = "cs-CZ";
            this.getReportField = true;
            this.getXMLReportField = true;
            this.getHTMLReportField = true;
            this.getPDFReportField = false;
            this.validationTimeField = new System.DateTime(((long)(0)));
            this.ignoreNoPOEField = false;
            this.useClaimedTimeIfNoTSField = false;
            this.dontUseGracePeriodForQCertsField = true;
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute("cs-CZ")]
        public string ReportLanguage {
            get {
                return this.reportLanguageField;
            }
            set {
                this.reportLanguageField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool GetReport {
            get {
                return this.getReportField;
            }
            set {
                this.getReportField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool GetXMLReport {
            get {
                return this.getXMLReportField;
            }
            set {
                this.getXMLReportField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool GetHTMLReport {
            get {
                return this.getHTMLReportField;
            }
            set {
                this.getHTMLReportField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool GetPDFReport {
            get {
                return this.getPDFReportField;
            }
            set {
                this.getPDFReportField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(typeof(System.DateTime), "0001-01-01T00:00:00")]
        public System.DateTime ValidationTime {
            get {
                return this.validationTimeField;
            }
            set {
                this.validationTimeField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IgnoreNoPOE {
            get {
                return this.ignoreNoPOEField;
            }
            set {
                this.ignoreNoPOEField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool UseClaimedTimeIfNoTS {
            get {
                return this.useClaimedTimeIfNoTSField;
            }
            set {
                this.useClaimedTimeIfNoTSField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DontUseGracePeriodForQCerts {
            get {
                return this.dontUseGracePeriodForQCertsField;
            }
            set {
                this.dontUseGracePeriodForQCertsField = value;
            }
        }

        /// <remarks/>
        public string Psd2Scope {
            get {
                return this.psd2ScopeField;
            }
            set {
                this.psd2ScopeField = value;
            }
        }

        /// <remarks/>
        public string Psd2Country {
            get {
                return this.psd2CountryField;
            }
            set {
                this.psd2CountryField = value;
            }
        }
    }

    // from 002_QuameLor/src/QuameLor/Core/HSMService/PreservationProperties.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class PreservationProperties : ValidationProperties {

        private bool preserveIndeterminateField;

        private bool addTimeStampIfNeededField;

        public PreservationProperties() {
            this.preserveIndeterminateField = false;
            this.addTimeStampIfNeededField = false;
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool PreserveIndeterminate {
            get {
                return this.preserveIndeterminateField;
            }
            set {
                this.preserveIndeterminateField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddTimeStampIfNeeded {
            get {
                return this.addTimeStampIfNeededField;
            }
            set {
                this.addTimeStampIfNeededField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/DocEvidence.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class DocEvidence
    {

        private System.DateTime creationDateTimeField;

        private string docIdField;

        private string fileNameField;

        private long fileSizeField;

        private string sortInfoField;

        private System.DateTime lastUpdateField;

        private System.DateTime expirationField;

        private byte[] docDataHashField;

        private string docDataHashAlgField;

        private string currSignHashAlgField;

        private SigValidityCondition sigValidityConditionField;

        private PreservationInfo[] sigsPreservationStatusField;

        private PreservationRecord[] preservationHistoryField;

        private string docTypeField;

        public System.DateTime CreationDateTime
        {
            get
            {
                return this.creationDateTimeField;
            }
            set
            {
                this.creationDateTimeField = value;
            }
        }

        public string docId
        {
            get
            {
                return this.docIdField;
            }
            set
            {
                this.docIdField = value;
            }
        }

        public string fileName
        {
            get
            {
                return this.fileNameField;
            }
            set
            {
                this.fileNameField = value;
            }
        }

        public long fileSize
        {
            get
            {
                return this.fileSizeField;
            }
            set
            {
                this.fileSizeField = value;
            }
        }

        public string sortInfo
        {
            get
            {
                return this.sortInfoField;
            }
            set
            {
                this.sortInfoField = value;
            }
        }

        public System.DateTime lastUpdate
        {
            get
            {
                return this.lastUpdateField;
            }
            set
            {
                this.lastUpdateField = value;
            }
        }

        public System.DateTime expiration
        {
            get
            {
                return this.expirationField;
            }
            set
            {
                this.expirationField = value;
            }
        }

        [System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
        public byte[] docDataHash
        {
            get
            {
                return this.docDataHashField;
            }
            set
            {
                this.docDataHashField = value;
            }
        }

        public string docDataHashAlg
        {
            get
            {
                return this.docDataHashAlgField;
            }
            set
            {
                this.docDataHashAlgField = value;
            }
        }

        public string currSignHashAlg
        {
            get
            {
                return this.currSignHashAlgField;
            }
            set
            {
                this.currSignHashAlgField = value;
            }
        }

        public SigValidityCondition sigValidityCondition
        {
            get
            {
                return this.sigValidityConditionField;
            }
            set
            {
                this.sigValidityConditionField = value;
            }
        }

        public PreservationInfo[] sigsPreservationStatus
        {
            get
            {
                return this.sigsPreservationStatusField;
            }
            set
            {
                this.sigsPreservationStatusField = value;
            }
        }

        public PreservationRecord[] preservationHistory
        {
            get
            {
                return this.preservationHistoryField;
            }
            set
            {
                this.preservationHistoryField = value;
            }
        }

        public string docType
        {
            get
            {
                return this.docTypeField;
            }
            set
            {
                this.docTypeField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/OidWithName.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class OidWithName
    {

        private string nameField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    // from 002_QuameLor/src/QuameLor/Core/HSMService/SignedFileInfo.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class SignedFileInfo {

        private string fileNameField;

        private byte[] hashField;

        private string hashAlgorithmField;

        /// <remarks/>
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Hash {
            get {
                return this.hashField;
            }
            set {
                this.hashField = value;
            }
        }

        /// <remarks/>
        public string HashAlgorithm {
            get {
                return this.hashAlgorithmField;
            }
            set {
                this.hashAlgorithmField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/Param.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class Param
    {

        private string nameField;

        private string valueField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/GetInfoProperties.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class GetInfoProperties
    {

        private string reportLanguageField;

        private bool getReportField;

        private bool getXMLReportField;

        private bool getHTMLReportField;

        private bool getPDFReportField;

        public GetInfoProperties()
        {
            this.reportLanguageField = "cs-CZ";
            this.getReportField = true;
            this.getXMLReportField = false;
            this.getHTMLReportField = false;
            this.getPDFReportField = false;
        }

        [System.ComponentModel.DefaultValueAttribute("cs-CZ")]
        public string ReportLanguage
        {
            get
            {
                return this.reportLanguageField;
            }
            set
            {
                this.reportLanguageField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool GetReport
        {
            get
            {
                return this.getReportField;
            }
            set
            {
                this.getReportField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool GetXMLReport
        {
            get
            {
                return this.getXMLReportField;
            }
            set
            {
                this.getXMLReportField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool GetHTMLReport
        {
            get
            {
                return this.getHTMLReportField;
            }
            set
            {
                this.getHTMLReportField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool GetPDFReport
        {
            get
            {
                return this.getPDFReportField;
            }
            set
            {
                this.getPDFReportField = value;
            }
        }
    }

    // from 002_QuameLor/src/QuameLor/Core/HSMService/PKCS11CertInfo2.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class PKCS11CertInfo2 : PKCS11CertInfo {

        private string authModeField;

        /// <remarks/>
        public string AuthMode {
            get {
                return this.authModeField;
            }
            set {
                this.authModeField = value;
            }
        }
    }

    // from 002_QuameLor/src/QuameLor/Core/HSMService/PKCS11CertInfo.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PKCS11CertInfo2))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class PKCS11CertInfo {

        private string aliasField;

        private byte[] x509CertDataField;

        private string statusField;

        /// <remarks/>
        public string Alias {
            get {
                return this.aliasField;
            }
            set {
                this.aliasField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] X509CertData {
            get {
                return this.x509CertDataField;
            }
            set {
                this.x509CertDataField = value;
            }
        }

        /// <remarks/>
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/Revocation.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class Revocation
    {

        private string uidField;

        private byte[] dataField;

        private string typeField;

        private System.DateTime thisUpdateField;

        private System.Nullable<System.DateTime> nextUpdateField;

        private System.Nullable<System.DateTime> producedAtField;

        private string sourceField;

        public string uid
        {
            get
            {
                return this.uidField;
            }
            set
            {
                this.uidField = value;
            }
        }

        [System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
        public byte[] data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
            }
        }

        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        public System.DateTime thisUpdate
        {
            get
            {
                return this.thisUpdateField;
            }
            set
            {
                this.thisUpdateField = value;
            }
        }

        [System.Xml.Serialization.XmlElement(IsNullable = true)]
        public System.Nullable<System.DateTime> nextUpdate
        {
            get
            {
                return this.nextUpdateField;
            }
            set
            {
                this.nextUpdateField = value;
            }
        }

        [System.Xml.Serialization.XmlElement(IsNullable = true)]
        public System.Nullable<System.DateTime> producedAt
        {
            get
            {
                return this.producedAtField;
            }
            set
            {
                this.producedAtField = value;
            }
        }

        public string source
        {
            get
            {
                return this.sourceField;
            }
            set
            {
                this.sourceField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/RegistryRecord.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class RegistryRecord
    {

        private string registryTypeField;

        private string codeField;

        private string pspIdField;

        private string nameField;

        private string addressField;

        private string cityField;

        private string countryField;

        private RegistryLicence[] licencesField;

        public string registryType
        {
            get
            {
                return this.registryTypeField;
            }
            set
            {
                this.registryTypeField = value;
            }
        }

        public string code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
            }
        }

        public string pspId
        {
            get
            {
                return this.pspIdField;
            }
            set
            {
                this.pspIdField = value;
            }
        }

        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }

        public string city
        {
            get
            {
                return this.cityField;
            }
            set
            {
                this.cityField = value;
            }
        }

        public string country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("licence")]
        public RegistryLicence[] licences
        {
            get
            {
                return this.licencesField;
            }
            set
            {
                this.licencesField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/RegistryLicence.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class RegistryLicence
    {

        private string countryField;

        private string typeField;

        private string scopeField;

        private System.DateTime validFromField;

        private System.DateTime validToField;

        public string country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }

        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        public string scope
        {
            get
            {
                return this.scopeField;
            }
            set
            {
                this.scopeField = value;
            }
        }

        public System.DateTime validFrom
        {
            get
            {
                return this.validFromField;
            }
            set
            {
                this.validFromField = value;
            }
        }

        public System.DateTime validTo
        {
            get
            {
                return this.validToField;
            }
            set
            {
                this.validToField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/Psd2.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class Psd2
    {

        private string nCANameField;

        private string nCAIdField;

        private OidWithName[] rolesOfPspField;

        private string organizationIdentifierField;

        private string pspIdentifierField;

        public string NCAName
        {
            get
            {
                return this.nCANameField;
            }
            set
            {
                this.nCANameField = value;
            }
        }

        public string NCAId
        {
            get
            {
                return this.nCAIdField;
            }
            set
            {
                this.nCAIdField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("roleOfPsp")]
        public OidWithName[] rolesOfPsp
        {
            get
            {
                return this.rolesOfPspField;
            }
            set
            {
                this.rolesOfPspField = value;
            }
        }

        public string organizationIdentifier
        {
            get
            {
                return this.organizationIdentifierField;
            }
            set
            {
                this.organizationIdentifierField = value;
            }
        }

        public string pspIdentifier
        {
            get
            {
                return this.pspIdentifierField;
            }
            set
            {
                this.pspIdentifierField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/KeyParams.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class KeyParams
    {

        private System.DateTime createdField;

        private byte[] idField;

        private byte[] modulusField;

        public System.DateTime Created
        {
            get
            {
                return this.createdField;
            }
            set
            {
                this.createdField = value;
            }
        }

        [System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
        public byte[] ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
        public byte[] Modulus
        {
            get
            {
                return this.modulusField;
            }
            set
            {
                this.modulusField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/PreservationInfo.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class PreservationInfo
    {

        private string sidField;

        private CmsStatusEN sigStatusField;

        private System.DateTime extendedValidationEndDateField;

        private string signingCertSubjectField;

        private bool bIsDocTimeStampField;

        private string procesStatusField;

        public string sid
        {
            get
            {
                return this.sidField;
            }
            set
            {
                this.sidField = value;
            }
        }

        public CmsStatusEN sigStatus
        {
            get
            {
                return this.sigStatusField;
            }
            set
            {
                this.sigStatusField = value;
            }
        }

        public System.DateTime extendedValidationEndDate
        {
            get
            {
                return this.extendedValidationEndDateField;
            }
            set
            {
                this.extendedValidationEndDateField = value;
            }
        }

        public string signingCertSubject
        {
            get
            {
                return this.signingCertSubjectField;
            }
            set
            {
                this.signingCertSubjectField = value;
            }
        }

        public bool bIsDocTimeStamp
        {
            get
            {
                return this.bIsDocTimeStampField;
            }
            set
            {
                this.bIsDocTimeStampField = value;
            }
        }

        public string procesStatus
        {
            get
            {
                return this.procesStatusField;
            }
            set
            {
                this.procesStatusField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/PreservationRecord.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class PreservationRecord
    {

        private int idField;

        private System.DateTime operationTimeField;

        private PreserveOperation operationTypeField;

        private int operationStatusField;

        private string operationStatusInfoField;

        private string fileNameField;

        private long fileSizeField;

        private string hashInField;

        private string hashOutField;

        private string userCommentField;

        public int id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public System.DateTime operationTime
        {
            get
            {
                return this.operationTimeField;
            }
            set
            {
                this.operationTimeField = value;
            }
        }

        public PreserveOperation operationType
        {
            get
            {
                return this.operationTypeField;
            }
            set
            {
                this.operationTypeField = value;
            }
        }

        public int operationStatus
        {
            get
            {
                return this.operationStatusField;
            }
            set
            {
                this.operationStatusField = value;
            }
        }

        public string operationStatusInfo
        {
            get
            {
                return this.operationStatusInfoField;
            }
            set
            {
                this.operationStatusInfoField = value;
            }
        }

        public string fileName
        {
            get
            {
                return this.fileNameField;
            }
            set
            {
                this.fileNameField = value;
            }
        }

        public long fileSize
        {
            get
            {
                return this.fileSizeField;
            }
            set
            {
                this.fileSizeField = value;
            }
        }

        public string hashIn
        {
            get
            {
                return this.hashInField;
            }
            set
            {
                this.hashInField = value;
            }
        }

        public string hashOut
        {
            get
            {
                return this.hashOutField;
            }
            set
            {
                this.hashOutField = value;
            }
        }

        public string userComment
        {
            get
            {
                return this.userCommentField;
            }
            set
            {
                this.userCommentField = value;
            }
        }
    }

    // from 005_QuameLorCore/src/HSMService/CmsStatusEN.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public class CmsStatusEN
    {

        private string indicationField;

        private string subindicationField;

        public string indication
        {
            get
            {
                return this.indicationField;
            }
            set
            {
                this.indicationField = value;
            }
        }

        public string subindication
        {
            get
            {
                return this.subindicationField;
            }
            set
            {
                this.subindicationField = value;
            }
        }
    }

}
