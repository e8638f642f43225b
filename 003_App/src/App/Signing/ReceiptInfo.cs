/*
 * Reads an event element's action timestamp and description text into two public fields, passing
 * the signature type to each element lookup.
 */
using System;
using System.Xml;

namespace App.Signing
{
    public class ReceiptInfo
    {
        #region Properties

        public string Description;

        /// <summary>
        /// Datum a čas akce
        /// </summary>
        public DateTime Timestamp = DateTime.MinValue;

        #endregion Properties

        #region Construction and Destruction

        public ReceiptInfo(XmlElement his_event, string signatureType)
        {
            // A null event leaves Timestamp at DateTime.MinValue and Description null.
            if (his_event is null)
            {
                return;
            }

            var elementDate = IsdsClient.FindFirstElement(his_event, StringTable.GetString2(351357), signatureType);
            if (elementDate != null)
            {
                // The TryParse result is ignored. Unparsable text sets Timestamp to
                // DateTime.MinValue, so a bad date looks the same as a missing one.
                DateTime.TryParse(elementDate.InnerText, out Timestamp);
            }

            var elementInfo = IsdsClient.FindFirstElement(his_event, StringTable.GetString2(351380), signatureType);
            if(elementInfo != null)
            {
                this.Description = elementInfo.InnerText;
            }
        }

        #endregion Construction and Destruction
    }
}
