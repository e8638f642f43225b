using System;
using SBX509;

namespace QuameLor.Core
{
    /// <summary>
    /// Outcome of one PDF signing run of the SignPDF engine (visible signatures, empty signature
    /// fields), handed to <see cref="Signer.SignPDF602FinishedDelegate"/>. ResultCode 0 means
    /// signed; other values are the engine's error codes (e.g. 15 cancelled, 16 no certificate).
    /// </summary>
    public class SignResultData
    {
        public int ResultCode { get; set; }

        /// <summary>Path of the signed file; null when nothing was written.</summary>
        public string OutputFile { get; set; }

        public TElX509Certificate SigningCertificate { get; set; }

        public DocumentSigningParams InParams { get; set; }

        /// <summary>The exception that stopped the signing, if any.</summary>
        public Exception SigningException { get; set; }

        /// <summary>
        /// True when the user may correct the input and try again (e.g. a signature field that
        /// cannot be placed on a rotated page), so the caller keeps the signing settings open.
        /// </summary>
        public bool RecoverableError { get; set; }
    }
}
