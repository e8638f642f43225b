/*
 * MessageRecord holds the envelope fields of one message and fills them from an XmlElement in its
 * constructor, reading each field as a child element's text. Text fields fall back to a
 * placeholder, typed fields are parsed with TryParse, and anything that fails to parse keeps its
 * default. ToXmlElement writes the same fields back under the same element names, with times in
 * the first format the constructor tries. GetFilePath builds a .zfo file name from the ID and the
 * subject, optionally rooted under the archive folder for the current user. The download-forbidden
 * flag and its message change only through MarkDownloadForbidden.
 */
using QuameLor.ISDS.Model;
using System;
using System.IO;
using System.Xml;
using System.Globalization;
using QuameLor.Core.Logging;

namespace App.Signing
{
    public class MessageRecord : LocaleSettings
    {
        /// <summary>
        /// _DmAttachmentSize keeps the size exactly as given to AttachmentSize, and
        /// _DmAttachmentSizeReal keeps the value derived from it; both change together in the
        /// AttachmentSize setter.
        /// </summary>
        private int _DmAttachmentSize;
        private int _DmAttachmentSizeReal;

        /// <summary>
        /// Both start as false and null, and are set only as a pair by MarkDownloadForbidden.
        /// </summary>
        private bool _MessageDownloadForbidden = false;
        private string _MessageDownloadForbiddenMessage = null;

        public MessageRecord()
        {

        }

        /// <summary>
        /// A null element, or one with no child nodes, returns at once and leaves every field at
        /// its default, the same as the parameterless constructor.
        /// </summary>
        public MessageRecord(XmlElement xmlelem)
        {
            if (xmlelem == null) return;
            if (!xmlelem.HasChildNodes) return;

            // GetAttribute returns an empty string when the attribute is absent, so the next line
            // then looks for a dmMessageStatus child element in any namespace.
            dmCaseState = xmlelem.GetAttribute("dmMessageStatus");
            if (string.IsNullOrEmpty(dmCaseState)) dmCaseState = IsdsClient.GetElementText(xmlelem, "dmMessageStatus", "*");

            
            // GetXmlInnerText never returns null: a missing element becomes
            // ErrorMessages.NoInformation, so these string fields hold that placeholder rather
            // than null.
            DmID = GetXmlInnerText(xmlelem, "dmID");
            dmType = GetXmlInnerText(xmlelem, "dmType");
            DmSender = GetXmlInnerText(xmlelem, "dmSender");
            dmRecipient = GetXmlInnerText(xmlelem, "dmRecipient");
            int senderType;
            // The sender type is set only when the text is an integer and a defined SenderType
            // value; a number outside the enum, or the non-numeric placeholder, leaves
            // DmSenderType at its default.
            if (int.TryParse(GetXmlInnerText(xmlelem, "dmSenderType"), out senderType))
            {
                if (Enum.IsDefined(typeof(SenderType), senderType))
                {
                    DmSenderType = (SenderType)senderType;
                }
            }

            dmSenderIdent = GetXmlInnerText(xmlelem, "dmSenderIdent");
            dmSenderRefNumber = GetXmlInnerText(xmlelem, "dmSenderRefNumber");
            dmRecipientIdent = GetXmlInnerText(xmlelem, "dmRecipientIdent");
            dmRecipientRefNumber = GetXmlInnerText(xmlelem, "dmRecipientRefNumber");
            dmSenderAddress = GetXmlInnerText(xmlelem, "dmSenderAddress");
            dmRecipientAddress = GetXmlInnerText(xmlelem, "dmRecipientAddress");
            dmAmbiguousRecipient = GetXmlInnerText(xmlelem, "dmAmbiguousRecipient");
            dmSenderOrgUnit = GetXmlInnerText(xmlelem, "dmSenderOrgUnit");

            this.DmAnnotation = GetXmlInnerText(xmlelem, "dmAnnotation");
            // Null is already replaced by GetXmlInnerText, so this check changes the subject only
            // when the element's text is empty.
            if (string.IsNullOrEmpty(DmAnnotation))
            {
                DmAnnotation = ErrorMessages.MessageList_NoSubject;
            }

            dmSenderOrgUnitNum = GetXmlInnerText(xmlelem, "dmSenderOrgUnitNum");
            dmRecipientOrgUnit = GetXmlInnerText(xmlelem, "dmRecipientOrgUnit");
            dmRecipientOrgUnitNum = GetXmlInnerText(xmlelem, "dmRecipientOrgUnitNum");
            dmToHands = GetXmlInnerText(xmlelem, "dmToHands");
            this.dmLegalTitleSect = GetXmlInnerText(xmlelem, "dmLegalTitleSect");
            this.dmLegalTitlePoint = GetXmlInnerText(xmlelem, "dmLegalTitlePoint");
            dmPersonalDelivery = GetXmlInnerText(xmlelem, "dmPersonalDelivery");
            dmSenderIdentAttr = GetXmlInnerText(xmlelem, "dmSenderIdentAttr");
            dmRecipientIdentAttr = GetXmlInnerText(xmlelem, "dmRecipientIdentAttr");

            // TryParse sets the out field to false or 0 on failure, so a missing element, whose
            // placeholder cannot parse, resets these fields rather than leaving earlier values.
            bool.TryParse(GetXmlInnerText(xmlelem, "dmPublished"), out dmPublished);
            bool.TryParse(GetXmlInnerText(xmlelem, "dmAllowSubstDelivery"), out dmAllowSubstDelivery);
            int.TryParse(GetXmlInnerText(xmlelem, "dmLegalTitleYear"), out dmLegalTitleYear);
            int amount;
            // The size goes through the AttachmentSize property and not the field, so
            // DmAttachmentSizeReal is computed as well; unparsable text leaves both at 0.
            if (int.TryParse(GetXmlInnerText(xmlelem, "dmAttachmentSize"), out amount))
            {
                this.AttachmentSize = amount;
            }

            // On failure TryParseExact sets the out value to DateTime.MinValue, and the MinValue
            // checks below use that to run a second, general parse.
            DateTime.TryParseExact(GetXmlInnerText(xmlelem, "dmDeliveryTime"), "dd.MM.yyyy HH:mm:ss", LocaleSettings.INVARIANT_CULTURE, DateTimeStyles.AssumeLocal, out dmDeliveryTime);
            DateTime.TryParseExact(GetXmlInnerText(xmlelem, "dmAcceptanceTime"), "dd.MM.yyyy HH:mm:ss", LocaleSettings.INVARIANT_CULTURE, DateTimeStyles.AssumeLocal, out dmAcceptanceTime);
            // Times of a service reply come as xs:dateTime.
            if (dmDeliveryTime == DateTime.MinValue) DateTime.TryParse(GetXmlInnerText(xmlelem, "dmDeliveryTime"), LocaleSettings.INVARIANT_CULTURE, DateTimeStyles.None, out dmDeliveryTime);
            if (dmAcceptanceTime == DateTime.MinValue) DateTime.TryParse(GetXmlInnerText(xmlelem, "dmAcceptanceTime"), LocaleSettings.INVARIANT_CULTURE, DateTimeStyles.None, out dmAcceptanceTime);
            // These three are read from attributes of the element itself, not from child elements;
            // an absent attribute gives an empty string, which parses to false or 0.
            bool.TryParse(xmlelem.GetAttribute("dmHasDeliveredFile"), out dmHasDeliveredFile);
            int.TryParse(xmlelem.GetAttribute("dmUief"), out dmUief);
            bool.TryParse(xmlelem.GetAttribute("dmIsRead"), out dmIsRead);
        }

        /// <summary>
        /// The setter stores the value and recomputes DmAttachmentSizeReal as the ceiling of 0.75
        /// times the value, e.g. 1000 gives 750 and 1001 gives 750.75, rounded up to 751.
        /// </summary>
        public int AttachmentSize
        {
            get => _DmAttachmentSize;
            set
            {
                _DmAttachmentSize = value;
                DmAttachmentSizeReal = (int)Math.Ceiling((value) * (0.75));
            }
        }

        /// <summary>
        /// Its private setter means the value can only come from the AttachmentSize setter, which
        /// keeps the two sizes in step.
        /// </summary>
        public int DmAttachmentSizeReal
        {
            get => _DmAttachmentSizeReal;
            private set => _DmAttachmentSizeReal = value;
        }

        /// <summary>
        /// Builds a "message" wrapper that carries corespondIndex first and then the fields under
        /// the names the constructor reads. Booleans are written as lowercase "true" or "false".
        /// Unset times are written as MinValue in the dd.MM.yyyy HH:mm:ss format. Any exception is
        /// swallowed, so the result may be null, or an element holding only the children appended
        /// before the failure.
        /// </summary>
        [Obsolete]
        public XmlElement ToXmlElement(XmlDocument xmlDocumentForCreateElement, int corespondIndex)
        {
            XmlElement xmlNewElement = null;
            try
            {
                xmlNewElement = IsdsClient.CreateWrapperElement(xmlDocumentForCreateElement, "message");
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "corespondIndex", corespondIndex.ToString()));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmMessageStatus", dmCaseState));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmID", DmID));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmType", dmType));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmSender", DmSender));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmRecipient", dmRecipient));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmSenderType", string.Format("{0}", (int)DmSenderType)));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmSenderIdent", dmSenderIdent));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmSenderRefNumber", dmSenderRefNumber));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmRecipientIdent", dmRecipientIdent));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmRecipientRefNumber", dmRecipientRefNumber));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmSenderAddress", dmSenderAddress));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmRecipientAddress", dmRecipientAddress));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmAmbiguousRecipient", dmAmbiguousRecipient));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmSenderOrgUnit", dmSenderOrgUnit));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmAnnotation", DmAnnotation));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmSenderOrgUnitNum", dmSenderOrgUnitNum));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmRecipientOrgUnit", dmRecipientOrgUnit));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmRecipientOrgUnitNum", dmRecipientOrgUnitNum));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmToHands", dmToHands));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmLegalTitleSect", dmLegalTitleSect));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmLegalTitlePoint", dmLegalTitlePoint));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmPersonalDelivery", dmPersonalDelivery));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmSenderIdentAttr", dmSenderIdentAttr));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmRecipientIdentAttr", dmRecipientIdentAttr));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmPublished", dmPublished.ToString().ToLower()));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmAllowSubstDelivery", dmAllowSubstDelivery.ToString().ToLower()));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmLegalTitleYear", dmLegalTitleYear.ToString()));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmAttachmentSize", AttachmentSize.ToString()));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmDeliveryTime", dmDeliveryTime.ToString("dd.MM.yyyy HH:mm:ss")));
                xmlNewElement.AppendChild(IsdsClient.CreateElementWithValue(xmlDocumentForCreateElement, "dmAcceptanceTime", dmAcceptanceTime.ToString("dd.MM.yyyy HH:mm:ss")));
            }
            catch (Exception) { }

            return xmlNewElement;
        }

        /// <summary>
        /// Builds "&lt;DmID&gt;-@-&lt;annotation&gt;.zfo". Any '@' in the subject becomes '_', so
        /// the separator is the only '@' in the name, and characters invalid in file names are
        /// removed. For example, ID "123" with subject "Re: a/b" gives "123-@-Re ab.zfo" on
        /// Windows.
        /// </summary>
        public string GetFilePath(bool fullFilePath)
        {
            try
            {
                String annotation = DmAnnotation.Replace('@', '_');
                annotation = String.Join("", annotation.Split(System.IO.Path.GetInvalidFileNameChars()));

                string finalName = String.Format("{0}-{1}-{2}.zfo", this.DmID, '@', annotation);
                // With a full path, the name goes in a subfolder named after the service user
                // under the archive root, and that folder is created if missing. An empty root
                // logs an error and returns an empty string, while an exception returns null, so
                // callers can tell the two cases apart.
                if (fullFilePath == true)
                {
                    string dir = MessageListForm.GetArchiveRootPath();
                    if (string.IsNullOrEmpty(dir))
                    {
                        Logger.Log("dir is NULL Cannot save on information is missing", Logger.Verbosity.ERROR);
                        return string.Empty;
                    }
                    // With no DataBoxService, Path.Combine with an empty second part yields the
                    // root itself, so the file lands directly in the archive root.
                    string accountDir = Path.Combine(dir, MessageListForm.DataBoxService == null ? string.Empty : MessageListForm.DataBoxService.GetUserName());
                    if (!Directory.Exists(accountDir))
                    {
                        var newDir = Directory.CreateDirectory(accountDir);
                    }

                    finalName = Path.Combine(accountDir, finalName);
                }

                return finalName;
            }
            catch (Exception exc)
            {
                Logger.Log("CurrentFileName error:" + exc.ToString(), Logger.Verbosity.ERROR);
                return null;
            }
        }

        /// <summary>
        /// The flag and the message are set together; no member shown clears them afterwards.
        /// </summary>
        public void MarkDownloadForbidden(string error_message)
        {
            MessageDownloadForbidden = true;
            MessageDownloadForbiddenMessage = error_message;
        }

        public bool MessageDownloadForbidden { get => _MessageDownloadForbidden; private set => _MessageDownloadForbidden = value; }
        public string MessageDownloadForbiddenMessage { get => _MessageDownloadForbiddenMessage; private set => _MessageDownloadForbiddenMessage = value; }

        /// <summary>
        /// The "*" namespace argument matches the element in any namespace, and a null result is
        /// replaced with ErrorMessages.NoInformation.
        /// </summary>
        private string GetXmlInnerText(XmlElement xmlelem, string name, string valueDefault = null)
        {
            return IsdsClient.GetElementText(xmlelem, name, "*") ?? ErrorMessages.NoInformation;
        }
    }
}
