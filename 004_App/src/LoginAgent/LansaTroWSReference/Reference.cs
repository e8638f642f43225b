namespace LoginAgent.LansaTroWSReference {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class Psd2Data {
        
        private RegistryRecord recordField;
        
        private Psd2 psd2Field;
        
        public RegistryRecord record {
            get {
                return this.recordField;
            }
            set {
                this.recordField = value;
            }
        }
        
        public Psd2 psd2 {
            get {
                return this.psd2Field;
            }
            set {
                this.psd2Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class Certificate {
        
        private string uidField;
        
        private string issuerUidField;
        
        private string revocationUidField;
        
        private byte[] dataField;
        
        private bool isEndCertificateField;
        
        private bool isTrustedAnchorField;
        
        private System.DateTime notBeforeField;
        
        private System.DateTime notAfterField;
        
        private string subjectField;
        
        private string issuerField;
        
        private string serialNumberField;
        
        private OidWithName[] qcStatementsField;
        
        private OidWithName[] qcTypesField;
        
        private string serviceStatusUriField;
        
        private string serviceTypeUriField;
        
        private string certTypeField;
        
        private string qualifiedCertTypeField;
        
        private int ordinalNumberField;
        
        private bool isSelfSignedField;
        
        private string sourceField;
        
        private Psd2Data psd2DataField;
        
        public string uid {
            get {
                return this.uidField;
            }
            set {
                this.uidField = value;
            }
        }
        
        public string issuerUid {
            get {
                return this.issuerUidField;
            }
            set {
                this.issuerUidField = value;
            }
        }
        
        public string revocationUid {
            get {
                return this.revocationUidField;
            }
            set {
                this.revocationUidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public bool isEndCertificate {
            get {
                return this.isEndCertificateField;
            }
            set {
                this.isEndCertificateField = value;
            }
        }
        
        public bool isTrustedAnchor {
            get {
                return this.isTrustedAnchorField;
            }
            set {
                this.isTrustedAnchorField = value;
            }
        }
        
        public System.DateTime notBefore {
            get {
                return this.notBeforeField;
            }
            set {
                this.notBeforeField = value;
            }
        }
        
        public System.DateTime notAfter {
            get {
                return this.notAfterField;
            }
            set {
                this.notAfterField = value;
            }
        }
        
        public string subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public string issuer {
            get {
                return this.issuerField;
            }
            set {
                this.issuerField = value;
            }
        }
        
        public string serialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("qcStatement")]
        public OidWithName[] qcStatements {
            get {
                return this.qcStatementsField;
            }
            set {
                this.qcStatementsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("qcType")]
        public OidWithName[] qcTypes {
            get {
                return this.qcTypesField;
            }
            set {
                this.qcTypesField = value;
            }
        }
        
        public string serviceStatusUri {
            get {
                return this.serviceStatusUriField;
            }
            set {
                this.serviceStatusUriField = value;
            }
        }
        
        public string serviceTypeUri {
            get {
                return this.serviceTypeUriField;
            }
            set {
                this.serviceTypeUriField = value;
            }
        }
        
        public string certType {
            get {
                return this.certTypeField;
            }
            set {
                this.certTypeField = value;
            }
        }
        
        public string qualifiedCertType {
            get {
                return this.qualifiedCertTypeField;
            }
            set {
                this.qualifiedCertTypeField = value;
            }
        }
        
        public int ordinalNumber {
            get {
                return this.ordinalNumberField;
            }
            set {
                this.ordinalNumberField = value;
            }
        }
        
        public bool isSelfSigned {
            get {
                return this.isSelfSignedField;
            }
            set {
                this.isSelfSignedField = value;
            }
        }
        
        public string source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        public Psd2Data psd2Data {
            get {
                return this.psd2DataField;
            }
            set {
                this.psd2DataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class ValidationMaterial {
        
        private System.Nullable<System.DateTime> validationDateField;
        
        private Certificate[] certificatePathField;
        
        private Revocation[] revocationsField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> validationDate {
            get {
                return this.validationDateField;
            }
            set {
                this.validationDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("certificate")]
        public Certificate[] certificatePath {
            get {
                return this.certificatePathField;
            }
            set {
                this.certificatePathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("revocation")]
        public Revocation[] revocations {
            get {
                return this.revocationsField;
            }
            set {
                this.revocationsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class Psd2Verification {
        
        private bool validityCheckField;
        
        private string validityCheckMessageField;
        
        private bool qualifiedCheckField;
        
        private string qualifiedCheckMessageField;
        
        private bool qualifiedCertTypeCheckField;
        
        private string qualifiedCertTypeCheckMessageField;
        
        private bool psd2QcStatementCheckField;
        
        private string psd2QcStatementCheckMessageField;
        
        private bool organizationIdentifierCheckField;
        
        private string organizationIdentifierCheckMessageField;
        
        private bool registryCheckField;
        
        private string registryCheckMessageField;
        
        private string psd2StatusField;
        
        public bool validityCheck {
            get {
                return this.validityCheckField;
            }
            set {
                this.validityCheckField = value;
            }
        }
        
        public string validityCheckMessage {
            get {
                return this.validityCheckMessageField;
            }
            set {
                this.validityCheckMessageField = value;
            }
        }
        
        public bool qualifiedCheck {
            get {
                return this.qualifiedCheckField;
            }
            set {
                this.qualifiedCheckField = value;
            }
        }
        
        public string qualifiedCheckMessage {
            get {
                return this.qualifiedCheckMessageField;
            }
            set {
                this.qualifiedCheckMessageField = value;
            }
        }
        
        public bool qualifiedCertTypeCheck {
            get {
                return this.qualifiedCertTypeCheckField;
            }
            set {
                this.qualifiedCertTypeCheckField = value;
            }
        }
        
        public string qualifiedCertTypeCheckMessage {
            get {
                return this.qualifiedCertTypeCheckMessageField;
            }
            set {
                this.qualifiedCertTypeCheckMessageField = value;
            }
        }
        
        public bool psd2QcStatementCheck {
            get {
                return this.psd2QcStatementCheckField;
            }
            set {
                this.psd2QcStatementCheckField = value;
            }
        }
        
        public string psd2QcStatementCheckMessage {
            get {
                return this.psd2QcStatementCheckMessageField;
            }
            set {
                this.psd2QcStatementCheckMessageField = value;
            }
        }
        
        public bool organizationIdentifierCheck {
            get {
                return this.organizationIdentifierCheckField;
            }
            set {
                this.organizationIdentifierCheckField = value;
            }
        }
        
        public string organizationIdentifierCheckMessage {
            get {
                return this.organizationIdentifierCheckMessageField;
            }
            set {
                this.organizationIdentifierCheckMessageField = value;
            }
        }
        
        public bool registryCheck {
            get {
                return this.registryCheckField;
            }
            set {
                this.registryCheckField = value;
            }
        }
        
        public string registryCheckMessage {
            get {
                return this.registryCheckMessageField;
            }
            set {
                this.registryCheckMessageField = value;
            }
        }
        
        public string psd2Status {
            get {
                return this.psd2StatusField;
            }
            set {
                this.psd2StatusField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class CertificateValidationReport {
        
        private Psd2Verification psd2VerificationField;
        
        private string guidField;
        
        private byte[] endCertificateBytesField;
        
        private string filenameField;
        
        private string versionField;
        
        private string statusIndicationField;
        
        private string statusSubindicationField;
        
        private string statusMessageField;
        
        private string certTypeField;
        
        private string qualifiedCertTypeField;
        
        private ValidationMaterial validationMaterialField;
        
        public Psd2Verification psd2Verification {
            get {
                return this.psd2VerificationField;
            }
            set {
                this.psd2VerificationField = value;
            }
        }
        
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] EndCertificateBytes {
            get {
                return this.endCertificateBytesField;
            }
            set {
                this.endCertificateBytesField = value;
            }
        }
        
        public string filename {
            get {
                return this.filenameField;
            }
            set {
                this.filenameField = value;
            }
        }
        
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        public string statusIndication {
            get {
                return this.statusIndicationField;
            }
            set {
                this.statusIndicationField = value;
            }
        }
        
        public string statusSubindication {
            get {
                return this.statusSubindicationField;
            }
            set {
                this.statusSubindicationField = value;
            }
        }
        
        public string statusMessage {
            get {
                return this.statusMessageField;
            }
            set {
                this.statusMessageField = value;
            }
        }
        
        public string certType {
            get {
                return this.certTypeField;
            }
            set {
                this.certTypeField = value;
            }
        }
        
        public string qualifiedCertType {
            get {
                return this.qualifiedCertTypeField;
            }
            set {
                this.qualifiedCertTypeField = value;
            }
        }
        
        public ValidationMaterial validationMaterial {
            get {
                return this.validationMaterialField;
            }
            set {
                this.validationMaterialField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class XmlSignedReference {
        
        private string idField;
        
        private string uriField;
        
        private string digAlgField;
        
        private byte[] digestField;
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string uri {
            get {
                return this.uriField;
            }
            set {
                this.uriField = value;
            }
        }
        
        public string digAlg {
            get {
                return this.digAlgField;
            }
            set {
                this.digAlgField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] digest {
            get {
                return this.digestField;
            }
            set {
                this.digestField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class RevocationData {
        
        private string typeField;
        
        private string issuerField;
        
        private string serialField;
        
        private System.DateTime thisUpdateField;
        
        private bool thisUpdateFieldSpecified;
        
        private System.DateTime nextUpdateField;
        
        private bool nextUpdateFieldSpecified;
        
        private string hashField;
        
        private byte[] dataField;
        
        private string sourceField;
        
        private bool distributionPointCheckedField;
        
        private bool distributionPointCheckedFieldSpecified;
        
        private string distributionPointField;
        
        private System.Nullable<System.DateTime> distributionPointCheckDateField;
        
        private bool distributionPointCheckDateFieldSpecified;
        
        private System.Nullable<System.DateTime> distributionPointThisUpdateField;
        
        private bool distributionPointThisUpdateFieldSpecified;
        
        private string distributionPointHashField;
        
        private string uidField;
        
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string Issuer {
            get {
                return this.issuerField;
            }
            set {
                this.issuerField = value;
            }
        }
        
        public string Serial {
            get {
                return this.serialField;
            }
            set {
                this.serialField = value;
            }
        }
        
        public System.DateTime ThisUpdate {
            get {
                return this.thisUpdateField;
            }
            set {
                this.thisUpdateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ThisUpdateSpecified {
            get {
                return this.thisUpdateFieldSpecified;
            }
            set {
                this.thisUpdateFieldSpecified = value;
            }
        }
        
        public System.DateTime NextUpdate {
            get {
                return this.nextUpdateField;
            }
            set {
                this.nextUpdateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NextUpdateSpecified {
            get {
                return this.nextUpdateFieldSpecified;
            }
            set {
                this.nextUpdateFieldSpecified = value;
            }
        }
        
        public string Hash {
            get {
                return this.hashField;
            }
            set {
                this.hashField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public string Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        public bool DistributionPointChecked {
            get {
                return this.distributionPointCheckedField;
            }
            set {
                this.distributionPointCheckedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributionPointCheckedSpecified {
            get {
                return this.distributionPointCheckedFieldSpecified;
            }
            set {
                this.distributionPointCheckedFieldSpecified = value;
            }
        }
        
        public string DistributionPoint {
            get {
                return this.distributionPointField;
            }
            set {
                this.distributionPointField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DistributionPointCheckDate {
            get {
                return this.distributionPointCheckDateField;
            }
            set {
                this.distributionPointCheckDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributionPointCheckDateSpecified {
            get {
                return this.distributionPointCheckDateFieldSpecified;
            }
            set {
                this.distributionPointCheckDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DistributionPointThisUpdate {
            get {
                return this.distributionPointThisUpdateField;
            }
            set {
                this.distributionPointThisUpdateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributionPointThisUpdateSpecified {
            get {
                return this.distributionPointThisUpdateFieldSpecified;
            }
            set {
                this.distributionPointThisUpdateFieldSpecified = value;
            }
        }
        
        public string DistributionPointHash {
            get {
                return this.distributionPointHashField;
            }
            set {
                this.distributionPointHashField = value;
            }
        }
        
        public string Uid {
            get {
                return this.uidField;
            }
            set {
                this.uidField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class CertInfo {
        
        private string nameField;
        
        private string subjectField;
        
        private string issuerNameField;
        
        private string issuerField;
        
        private string serialField;
        
        private System.DateTime notBeforeField;
        
        private System.DateTime notAfterField;
        
        private string hashField;
        
        private string serviceStatusUriField;
        
        private string serviceTypeUriField;
        
        private bool isTrustAnchorField;
        
        private bool isTrustAnchorFieldSpecified;
        
        private byte[] dataField;
        
        private string uidField;
        
        private string revocationUidField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public string IssuerName {
            get {
                return this.issuerNameField;
            }
            set {
                this.issuerNameField = value;
            }
        }
        
        public string Issuer {
            get {
                return this.issuerField;
            }
            set {
                this.issuerField = value;
            }
        }
        
        public string Serial {
            get {
                return this.serialField;
            }
            set {
                this.serialField = value;
            }
        }
        
        public System.DateTime NotBefore {
            get {
                return this.notBeforeField;
            }
            set {
                this.notBeforeField = value;
            }
        }
        
        public System.DateTime NotAfter {
            get {
                return this.notAfterField;
            }
            set {
                this.notAfterField = value;
            }
        }
        
        public string Hash {
            get {
                return this.hashField;
            }
            set {
                this.hashField = value;
            }
        }
        
        public string ServiceStatusUri {
            get {
                return this.serviceStatusUriField;
            }
            set {
                this.serviceStatusUriField = value;
            }
        }
        
        public string ServiceTypeUri {
            get {
                return this.serviceTypeUriField;
            }
            set {
                this.serviceTypeUriField = value;
            }
        }
        
        public bool IsTrustAnchor {
            get {
                return this.isTrustAnchorField;
            }
            set {
                this.isTrustAnchorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsTrustAnchorSpecified {
            get {
                return this.isTrustAnchorFieldSpecified;
            }
            set {
                this.isTrustAnchorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public string Uid {
            get {
                return this.uidField;
            }
            set {
                this.uidField = value;
            }
        }
        
        public string RevocationUid {
            get {
                return this.revocationUidField;
            }
            set {
                this.revocationUidField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SigInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class CmsInfo {
        
        private string statusField;
        
        private string statusENField;
        
        private string messageField;
        
        private string warningField;
        
        private int warningCodeField;
        
        private string certTypeField;
        
        private string adesTypeField;
        
        private string eidasTypeField;
        
        private string baselineTypeField;
        
        private CertInfo signCertField;
        
        private string[] qcStatementsField;
        
        private string qcTypeField;
        
        private bool signCertIsPseudonymeField;
        
        private System.DateTime timeField;
        
        private System.DateTime timeFromComputerClockField;
        
        private System.DateTime validToField;
        
        private CertInfo[] certPathField;
        
        private RevocationData[] crlPathField;
        
        private string lastHashAlgOidField;
        
        private string digestAlgorithmField;
        
        private string signatureAlgorithmField;
        
        private int keySizeField;
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string statusEN {
            get {
                return this.statusENField;
            }
            set {
                this.statusENField = value;
            }
        }
        
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        public string warning {
            get {
                return this.warningField;
            }
            set {
                this.warningField = value;
            }
        }
        
        public int warningCode {
            get {
                return this.warningCodeField;
            }
            set {
                this.warningCodeField = value;
            }
        }
        
        public string certType {
            get {
                return this.certTypeField;
            }
            set {
                this.certTypeField = value;
            }
        }
        
        public string adesType {
            get {
                return this.adesTypeField;
            }
            set {
                this.adesTypeField = value;
            }
        }
        
        public string eidasType {
            get {
                return this.eidasTypeField;
            }
            set {
                this.eidasTypeField = value;
            }
        }
        
        public string baselineType {
            get {
                return this.baselineTypeField;
            }
            set {
                this.baselineTypeField = value;
            }
        }
        
        public CertInfo signCert {
            get {
                return this.signCertField;
            }
            set {
                this.signCertField = value;
            }
        }
        
        public string[] qcStatements {
            get {
                return this.qcStatementsField;
            }
            set {
                this.qcStatementsField = value;
            }
        }
        
        public string qcType {
            get {
                return this.qcTypeField;
            }
            set {
                this.qcTypeField = value;
            }
        }
        
        public bool signCertIsPseudonyme {
            get {
                return this.signCertIsPseudonymeField;
            }
            set {
                this.signCertIsPseudonymeField = value;
            }
        }
        
        public System.DateTime time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        public System.DateTime timeFromComputerClock {
            get {
                return this.timeFromComputerClockField;
            }
            set {
                this.timeFromComputerClockField = value;
            }
        }
        
        public System.DateTime validTo {
            get {
                return this.validToField;
            }
            set {
                this.validToField = value;
            }
        }
        
        public CertInfo[] certPath {
            get {
                return this.certPathField;
            }
            set {
                this.certPathField = value;
            }
        }
        
        public RevocationData[] crlPath {
            get {
                return this.crlPathField;
            }
            set {
                this.crlPathField = value;
            }
        }
        
        public string lastHashAlgOid {
            get {
                return this.lastHashAlgOidField;
            }
            set {
                this.lastHashAlgOidField = value;
            }
        }
        
        public string digestAlgorithm {
            get {
                return this.digestAlgorithmField;
            }
            set {
                this.digestAlgorithmField = value;
            }
        }
        
        public string signatureAlgorithm {
            get {
                return this.signatureAlgorithmField;
            }
            set {
                this.signatureAlgorithmField = value;
            }
        }
        
        public int keySize {
            get {
                return this.keySizeField;
            }
            set {
                this.keySizeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class SigInfo : CmsInfo {
        
        private uint idField;
        
        private string sidField;
        
        private string counterSignsSignatureSidField;
        
        private System.DateTime decisiveMomentField;
        
        private string decisiveMomentSourceField;
        
        private CmsInfo[] sigTimestampsField;
        
        private string sigTypeField;
        
        private XmlSignedReference[] xmlSignedReferencesField;
        
        private long[] pdfByteRangeField;
        
        private System.Nullable<bool> hasFurtherChangesField;
        
        private string reasonField;
        
        private string locationField;
        
        private string contactField;
        
        public uint id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string sid {
            get {
                return this.sidField;
            }
            set {
                this.sidField = value;
            }
        }
        
        public string counterSignsSignatureSid {
            get {
                return this.counterSignsSignatureSidField;
            }
            set {
                this.counterSignsSignatureSidField = value;
            }
        }
        
        public System.DateTime DecisiveMoment {
            get {
                return this.decisiveMomentField;
            }
            set {
                this.decisiveMomentField = value;
            }
        }
        
        public string DecisiveMomentSource {
            get {
                return this.decisiveMomentSourceField;
            }
            set {
                this.decisiveMomentSourceField = value;
            }
        }
        
        public CmsInfo[] sigTimestamps {
            get {
                return this.sigTimestampsField;
            }
            set {
                this.sigTimestampsField = value;
            }
        }
        
        public string sigType {
            get {
                return this.sigTypeField;
            }
            set {
                this.sigTypeField = value;
            }
        }
        
        public XmlSignedReference[] xmlSignedReferences {
            get {
                return this.xmlSignedReferencesField;
            }
            set {
                this.xmlSignedReferencesField = value;
            }
        }
        
        public long[] pdfByteRange {
            get {
                return this.pdfByteRangeField;
            }
            set {
                this.pdfByteRangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> hasFurtherChanges {
            get {
                return this.hasFurtherChangesField;
            }
            set {
                this.hasFurtherChangesField = value;
            }
        }
        
        public string Reason {
            get {
                return this.reasonField;
            }
            set {
                this.reasonField = value;
            }
        }
        
        public string Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }
        
        public string Contact {
            get {
                return this.contactField;
            }
            set {
                this.contactField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class SigValidationProps {
        
        private System.DateTime validationTimeField;
        
        private bool customValidationTimeField;
        
        private bool ignoreNoPOEField;
        
        private bool useClaimedTimeIfNoTSField;
        
        private bool dontUseGracePeriodForQCertsField;
        
        public System.DateTime ValidationTime {
            get {
                return this.validationTimeField;
            }
            set {
                this.validationTimeField = value;
            }
        }
        
        public bool CustomValidationTime {
            get {
                return this.customValidationTimeField;
            }
            set {
                this.customValidationTimeField = value;
            }
        }
        
        public bool IgnoreNoPOE {
            get {
                return this.ignoreNoPOEField;
            }
            set {
                this.ignoreNoPOEField = value;
            }
        }
        
        public bool UseClaimedTimeIfNoTS {
            get {
                return this.useClaimedTimeIfNoTSField;
            }
            set {
                this.useClaimedTimeIfNoTSField = value;
            }
        }
        
        public bool DontUseGracePeriodForQCerts {
            get {
                return this.dontUseGracePeriodForQCertsField;
            }
            set {
                this.dontUseGracePeriodForQCertsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class DocInfo {
        
        private System.DateTime creationDateTimeField;
        
        private string fileNameField;
        
        private long fileSizeField;
        
        private string extSigFileNameField;
        
        private long extSigFileSizeField;
        
        private string pDFVersionField;
        
        private int pDFNumOfPagesField;
        
        private string docTypeField;
        
        private System.DateTime expirationField;
        
        private byte[] docDataHashField;
        
        private string docDataHashAlgField;
        
        private string currSignHashAlgField;
        
        private string reportIdField;
        
        private string globalStatusField;
        
        private SigValidationProps validationPropertiesField;
        
        private SigInfo[] sigInfosField;
        
        public System.DateTime CreationDateTime {
            get {
                return this.creationDateTimeField;
            }
            set {
                this.creationDateTimeField = value;
            }
        }
        
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        public long FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
            }
        }
        
        public string ExtSigFileName {
            get {
                return this.extSigFileNameField;
            }
            set {
                this.extSigFileNameField = value;
            }
        }
        
        public long ExtSigFileSize {
            get {
                return this.extSigFileSizeField;
            }
            set {
                this.extSigFileSizeField = value;
            }
        }
        
        public string PDFVersion {
            get {
                return this.pDFVersionField;
            }
            set {
                this.pDFVersionField = value;
            }
        }
        
        public int PDFNumOfPages {
            get {
                return this.pDFNumOfPagesField;
            }
            set {
                this.pDFNumOfPagesField = value;
            }
        }
        
        public string docType {
            get {
                return this.docTypeField;
            }
            set {
                this.docTypeField = value;
            }
        }
        
        public System.DateTime expiration {
            get {
                return this.expirationField;
            }
            set {
                this.expirationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] docDataHash {
            get {
                return this.docDataHashField;
            }
            set {
                this.docDataHashField = value;
            }
        }
        
        public string docDataHashAlg {
            get {
                return this.docDataHashAlgField;
            }
            set {
                this.docDataHashAlgField = value;
            }
        }
        
        public string currSignHashAlg {
            get {
                return this.currSignHashAlgField;
            }
            set {
                this.currSignHashAlgField = value;
            }
        }
        
        public string ReportId {
            get {
                return this.reportIdField;
            }
            set {
                this.reportIdField = value;
            }
        }
        
        public string globalStatus {
            get {
                return this.globalStatusField;
            }
            set {
                this.globalStatusField = value;
            }
        }
        
        public SigValidationProps validationProperties {
            get {
                return this.validationPropertiesField;
            }
            set {
                this.validationPropertiesField = value;
            }
        }
        
        public SigInfo[] sigInfos {
            get {
                return this.sigInfosField;
            }
            set {
                this.sigInfosField = value;
            }
        }
    }
}
