using System;
using QuameLor.Core.PS.Targets;
using QuameLor.Core.Logging;

namespace QuameLor.Core.PS
{
    //------------------------------------------------------------
    /// <summary>
    /// Represents the renewal data for a certificate in an HSM.
    /// </summary>
    public class PSRenewalData
    {
        /// <summary>
        /// The subject to re-request a certificate for.
        /// </summary>
        public string IssuedFor, ExpDateStr;

        /// <summary>
        /// The number of days till expiration.
        /// </summary>
        public long ExpDays, ExpTimeStamp;

        /// <summary>
        /// The issuer.
        /// </summary>
        public string IssuerCN, Email, SubjectDN, SubjectCN, IssuingCA, SerialNoHex;

        /// <summary>
        /// The serial no of the certificate.
        /// </summary>
        public int SerialNo, StatusCode;

        /// <summary>
        /// The expiring certificate.
        /// </summary>
        public SBX509.TElX509Certificate ExpiringCertificate;

        /// <summary>
        /// The voucher.
        /// </summary>
        public string Voucher;

        /// <summary>
        /// If true, the renewed certificate will be repeated.
        /// </summary>
        public bool Repeat, AlreadyRenewed;

        /// <summary>
        /// If true, the renewed certificate will be processed with a longer validity.
        /// </summary>
        public bool LongerValidity;

        /// <summary>
        /// The optional event listener.
        /// </summary>
        public Action<PSCertRequestStage> StageListener;
        
        /// <summary>
        /// The certificate request bytes.
        /// </summary>
        public byte[] CertRequestBytes;

        /// <summary>
        /// The target to renew the certificate with.
        /// </summary>
        public PSCertTarget Target;

        /// <summary>
        /// If true, data is from an HSM.
        /// <para />
        /// FT-4424.
        /// </summary>
        public bool IsFromHSM;

        /// <summary>
        /// HSM ID of this hardware token.
        /// <para />
        /// FT-4424.
        /// </summary>
        public string HSMID;

        /// <summary>
        /// Creates a new instance of PSRenewalData.
        /// </summary>
        public PSRenewalData()
        {
            // Strings start empty rather than null.
            IssuedFor = ExpDateStr = string.Empty;
            // -1 marks an expiry that is not yet known.
            ExpDays = ExpTimeStamp = -1;
            IssuerCN = Email = SubjectDN = SubjectCN = IssuingCA = SerialNoHex = string.Empty;
            // -1 marks a serial number that is not yet known.
            SerialNo = -1;
            // The status starts at -5 until a result is stored.
            StatusCode = -5;
            // The certificate, the request bytes and the target stay null until a renewal step
            // fills them.
            ExpiringCertificate = null;
            Voucher = string.Empty;
            Repeat = false;
            AlreadyRenewed = false;
            Target = null;
            CertRequestBytes = null;
            LongerValidity = false;
            IsFromHSM = false;
            // Set together with IsFromHSM. It stays empty for data not from an HSM.
            HSMID = string.Empty;
        }
    }
}
