namespace QuameLor.Core.ASN1.Classes
{
    /// <summary>
    /// OIDs that UnsignedAttributes looks up: the signature timestamp token attribute, the CMS
    /// signed data inside it and the ETSI archive timestamp v2 attribute.
    /// </summary>
    public static class ADBE1_TSTInfo
    {
        public const string id_aa_signatureTimeStampToken = "1.2.840.113549.1.9.16.2.14";
        public const string id_signedData = "1.2.840.113549.1.7.2";
        public const string id_aa_cms_ets_archiveTimestampV2 = "1.2.840.113549.1.9.16.2.48";
    }
}
