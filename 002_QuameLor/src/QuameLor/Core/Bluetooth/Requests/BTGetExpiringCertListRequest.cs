/*
 * Builds a request listing certificates close to expiry. It is filtered by a substring matched
 * against either the subject or the issuer, and by a threshold in days.
 */
using QuameLor.Core.Bluetooth.Model;
using System.Security;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTGetExpiringCertListRequest : BTRequest
    {
        /// <summary>
        /// The chosen field is sent by name, as "Subject" or "Issuer".
        /// </summary>
        public enum SubstringField
        {
            Subject,
            Issuer
        }

        private string mSubSttring;
        private SubstringField mField;
        private int mDaysExpTreshold;

        public BTGetExpiringCertListRequest(string substr, SubstringField field, int days)
            : base("BTGetExpiringCertListRequest", true)
        {
            mSubSttring = substr;
            mField = field;
            mDaysExpTreshold = days;
        }

        override public string getXML()
        {
            // The placeholders are filled in this order: the escaped substring (through
            // Util.StringOrEmpty first), the field name, and the day count as decimal text, so 30
            // is sent as "30".
            return string.Concat(
                XML_HEADER,
                string.Format(BTRequests.getGetExpiringCertListTemplate(),
                    rootNodeName,
                    getTicketAsBase64(),
                    SecurityElement.Escape(Util.StringOrEmpty(mSubSttring)),
                    mField.ToString(),
                    mDaysExpTreshold.ToString()
                )
            );
        }
    }
}
