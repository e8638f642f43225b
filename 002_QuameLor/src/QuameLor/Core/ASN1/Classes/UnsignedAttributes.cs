/*
 * Wraps an unsigned-attributes ASN.1 node and, once at construction, looks up by OID the signature
 * time-stamp token, the signed data inside that token, and the archive time-stamps.
 */
using QuameLor.Core.ASN1.Model;
using System.Collections.Generic;
using static QuameLor.Core.ASN1.Classes.ADBE1_TSTInfo;

namespace QuameLor.Core.ASN1.Classes
{
    public class UnsignedAttributes
    {
        private ASN1Object _ASN1;

        private ASN1Object _TimeStampToken;
        private ASN1Object _TSTSignedData;
        private List<ASN1Object> _ArchiveTimeStamps;

        public UnsignedAttributes(ASN1A1Attribute obj)
        {
            _ASN1 = obj;

            _TimeStampToken = obj?.FindInnerObjectByOID(id_aa_signatureTimeStampToken, false);
            // Must run after the token lookup; with no token found this stays null.
            _TSTSignedData = TimeStampToken?.FindInnerObjectByOID(id_signedData, false);
            // A null obj leaves this list null rather than empty.
            _ArchiveTimeStamps = obj?.FindInnerObjectsByOID(id_aa_cms_ets_archiveTimestampV2, false);
        }

        public ASN1Object ASN1 { get => _ASN1; private set => _ASN1 = value; }
        public ASN1Object TimeStampToken { get => _TimeStampToken; private set => _TimeStampToken = value; }
        public ASN1Object TSTSignedData { get => _TSTSignedData; private set => _TSTSignedData = value; }
        public List<ASN1Object> ArchiveTimeStamps { get => _ArchiveTimeStamps; private set => _ArchiveTimeStamps = value; }
    }
}
