using System;
using QuameLor.Core.HSM;
using CoreHsm = QuameLor.Core.HSMService;
using Qws = QuameLor.LTDQWS;

namespace App.Signing
{
    /// <summary>
    /// The services the signing commands reach once the access checks passed: the sealing
    /// service of the logged-in user (the HSM service AppSettings holds), called with the QWS web
    /// reference's types that the program's sealing documents carry.
    /// </summary>
    internal static class AccessChecker
    {
        public static QwsSealService Seal
        {
            get { return new QwsSealService(AppSettings.Seal); }
        }

        /// <summary>
        /// Seals through the HSM service; the QWS reference's document and signature types are
        /// handed on as the service's types of the same name.
        /// </summary>
        internal sealed class QwsSealService
        {
            private readonly HSMWebServiceEx service;

            public QwsSealService(HSMWebServiceEx service)
            {
                this.service = service;
            }

            /// <summary>
            /// Seals Input with the certificate CertificateID; returns the service's result code,
            /// the sealed data in Output and its message in StatusMessage. Throws when no sealing
            /// service is there (no user logged in).
            /// </summary>
            public int Seal(string FileName, byte[] Input, Qws.DocType FileType, string CertificateID, string PrivateKeyPIN, Qws.SignatureType SignatureType, string Params, out byte[] Output, out string StatusMessage)
            {
                if (service == null)
                    throw new InvalidOperationException(ErrorMessages2.Error_HSM_WebServiceNotInitialized);
                CoreHsm.DocType docType = (CoreHsm.DocType)Enum.Parse(typeof(CoreHsm.DocType), FileType.ToString());
                CoreHsm.SignatureType sigType = (CoreHsm.SignatureType)Enum.Parse(typeof(CoreHsm.SignatureType), SignatureType.ToString());
                return service.Seal(FileName, Input, docType, CertificateID, PrivateKeyPIN, sigType, Params, out Output, out StatusMessage);
            }
        }
    }
}
