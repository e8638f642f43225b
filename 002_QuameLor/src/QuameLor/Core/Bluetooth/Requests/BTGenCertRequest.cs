/*
 * Builds the certificate generation request XML and holds the mappings between this protocol's
 * certificate request types and the PS pending-request types. getXML fills the start template with
 * the root node name, ticket and type, then appends one element for each optional value that is
 * set, in a fixed order. It finishes with a footer that carries the root node name again. The
 * static converters are also used by the SolraLix download request and the pending-request list
 * response.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PS;
using System;
using System.Security;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTGenCertRequest : BTRequest
    {
        /// <summary>
        /// These values are written to the wire by their enum names, e.g. "SIGNMASTER". UNKNOWN is
        /// what PSRequestCertTypeToBTRequestCertType returns when no mapping exists.
        /// </summary>
        public enum CertRequestType
        {
            UNKNOWN,
            SSRU,
            SIGNMASTER,
            PSQP,
            PSQS,
            PSVP,
            BatchImportAPI
        }

        //MUST HAVE
        private CertRequestType mType = CertRequestType.SSRU;

        //NON MANDATORY
        private string mCN;
        private string mEmail;

        private string mLogin;

        private string mPassword;

        private string mEnv;
        private string mSaveAlias;
        private string mSavePass;

        /// <summary>
        /// Only the type is always written. Each string argument that is null or empty is left out
        /// of the XML, except env, which is left out only when null.
        /// </summary>
        public BTGenCertRequest(CertRequestType type, string name, string email, string login, string password, string env, string saveWithAlias, string saveWithPass)
            : base("BTGenCertRequest", true)
        {
            mType = type;
            mCN = name;
            mEmail = email;
            mLogin = login;
            mPassword = password;
            mEnv = env;
            mSaveAlias = saveWithAlias;
            mSavePass = saveWithPass;
        }

        /// <summary>
        /// Maps PSQP to "QCAP", PSQS to "QCAS" and PSVP to "VCAP". Every other type, including
        /// SSRU, SIGNMASTER and BatchImportAPI, yields an empty string.
        /// </summary>
        public static String CertRequestTypeToPSRequestType(CertRequestType crType)
        {
            if (crType == CertRequestType.PSQP)
                return "QCAP";
            if (crType == CertRequestType.PSQS)
                return "QCAS";
            if (crType == CertRequestType.PSVP)
                return "VCAP";
            return "";
        }

        /// <summary>
        /// This is the reverse mapping: QCAP gives PSQP, QCAS gives PSQS and VCAP gives PSVP. Any
        /// other PS type gives UNKNOWN.
        /// </summary>
        public static CertRequestType PSRequestCertTypeToBTRequestCertType(PSPendingRequest.CertificateType psType)
        {
            if (psType == PSPendingRequest.CertificateType.QCAP)
                return CertRequestType.PSQP;
            if (psType == PSPendingRequest.CertificateType.QCAS)
                return CertRequestType.PSQS;
            if (psType == PSPendingRequest.CertificateType.VCAP)
                return CertRequestType.PSVP;
            return CertRequestType.UNKNOWN;
        }

        override public string getXML()
        {
            // The start template gets the root name, ticket and type name. The footer appended at
            // the end repeats the root node name, so the optional elements land between the two.
            string xml = string.Format(BTRequests.getGenCertTemplateStart(),
                rootNodeName,
                getTicketAsBase64(),
                mType
                );

            // Each optional element is added only when its value is non-empty, and its value is
            // XML-escaped. The order of these checks is the order of the elements on the wire.
            if (!string.IsNullOrEmpty(mCN))
                xml = string.Concat(
                    xml,
                    string.Format(BTRequests.getGenCertTemplateCN(), SecurityElement.Escape(mCN))
                );

            if (!string.IsNullOrEmpty(mEmail))
                xml = string.Concat(
                    xml,
                    string.Format(BTRequests.getGenCertTemplateEMAIL(), SecurityElement.Escape(mEmail))
                );

            if (!string.IsNullOrEmpty(mLogin))
                xml = string.Concat(
                    xml,
                    string.Format(BTRequests.getGenCertTemplateLOGIN(), SecurityElement.Escape(mLogin))
                );

            if (!string.IsNullOrEmpty(mPassword))
                xml = string.Concat(
                    xml,
                    string.Format(BTRequests.getGenCertTemplatePASS(), SecurityElement.Escape(mPassword))
                );

            // Unlike the other fields, env is checked only for null, so an empty env still
            // produces an environment element with no text.
            if (mEnv != null)
                xml = string.Concat(
                    xml,
                    string.Format(BTRequests.getGenCertTemplateENV(), SecurityElement.Escape(mEnv))
                );

            if (!string.IsNullOrEmpty(mSaveAlias))
                xml = string.Concat(
                    xml,
                    string.Format(BTRequests.getGenCertTemplateSET_KEY_STORE_ALIAS(), SecurityElement.Escape(mSaveAlias))
                );
            if (!string.IsNullOrEmpty(mSavePass))
                xml = string.Concat(
                    xml,
                    string.Format(BTRequests.getGenCertTemplateSET_KEY_STORE_PASS(), SecurityElement.Escape(mSavePass))
                );

            xml = string.Concat(
                xml,
                string.Format(BTRequests.getTemplateAPDUFooter(),
                rootNodeName
                )
            );
            // The header is prepended last, once the whole body has been built.
            return string.Concat(XML_HEADER, xml);
        }
    }
}
