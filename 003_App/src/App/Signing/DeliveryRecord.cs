/*
 * Wraps a message response built from an event element, tags it as sent or delivery from its
 * signature type, and forwards status text and completion callbacks to the message's record when
 * one exists.
 */
using System;
using System.Xml;

namespace App.Signing
{
    public class DeliveryRecord : MessageResponse
    {
        #region Properties

        /// <summary>
        /// Keeps the enum's default value when signatureType is null or matches neither of the two
        /// table strings.
        /// </summary>
        public QuameLor.ISDS.Model.DataMessageType Type;

        #endregion Properties

        #region KonstruktoryAMetody

        public DeliveryRecord(XmlElement his_event, string envelopeContent, string signatureType) :
            base(his_event, envelopeContent, signatureType)
        {
            if (signatureType != null)
            {
                // string.Equals is ordinal and case-sensitive, and the delivery string is only
                // tried when the sent string does not match.
                if (signatureType.Equals(StringTable.GetString2(311177)))
                {
                    Type = QuameLor.ISDS.Model.DataMessageType.SENT;
                }
                else if (signatureType.Equals(StringTable.GetString2(311260)))
                {
                    Type = QuameLor.ISDS.Model.DataMessageType.DELIVERY;
                }
            }

            // Does nothing if Message or its Record is null.
            Message?.Record?.IsFixPDFPage(true);
        }

        public string GetStatusText()
        {
            // Type is passed through to the record's own status lookup. Without a record the
            // result is an empty string, never null.
            if (Message?.Record != null)
                return Message.Record.GetStatusText(Type);

            return string.Empty;
        }

        public void InvokeHandler(LocaleSettings.CompletionHandler callback)
        {
            // A null callback is dropped silently. Otherwise, when there is no record, the
            // callback still runs with null as its argument.
            if (callback == null)
                return;

            if (Message?.Record != null)
                Message.Record.InvokeHandler(callback);
            else
                callback(null);
        }

        #endregion KonstruktoryAMetody
    }
}
