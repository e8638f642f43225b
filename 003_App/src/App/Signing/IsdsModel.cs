// The data box (ISDS) model the data box screens and client use: the enumerations of the ISDS
// interface and the data classes built from its replies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using App.Signing;

namespace QuameLor.ISDS
{
    /// <summary>
    /// Data box types (ISDS dbType), parsed from the reply's text ignoring case.
    /// </summary>
    public enum ISDSDataBoxType
    {
        FO,
        PFO,
        PFO_ADVOK,
        PFO_DANPOR,
        PFO_INSSPR,
        PFO_AUDITOR,
        PO,
        PO_ZAK,
        PO_REQ,
        OVM,
        OVM_NOTAR,
        OVM_EXEKUT,
        OVM_REQ,
        OVM_FO,
        OVM_PFO,
        OVM_PO
    }

    /// <summary>
    /// Kinds of the files of a data message (ISDS dmFileMetaType), parsed ignoring case.
    /// </summary>
    public enum ISDSFileMetaType
    {
        main,
        enclosure,
        signature,
        meta
    }

    /// <summary>
    /// What a data box search matches (ISDS searchType).
    /// </summary>
    public enum ISDSSearchType
    {
        GENERAL,
        ADDRESS,
        ICO,
        DBID
    }

    /// <summary>
    /// Send status of a data box message (ISDS dmSendStatus), parsed ignoring case; NONE when the
    /// reply holds none.
    /// </summary>
    public enum ISDSSendOptions
    {
        NONE,
        SENT,
        DELIVERED,
        ACCEPTED
    }

    /// <summary>
    /// Status of an ISDS operation: its dmStatusCode ("0000" is success) and message.
    /// </summary>
    public class DmStatus
    {
        public string StatusCode;
        public string StatusMessage;

        public override string ToString()
        {
            return StatusCode + " " + StatusMessage;
        }
    }
}

namespace QuameLor.ISDS.Model
{
    /// <summary>
    /// Kind of a data message as the screens handle it.
    /// </summary>
    public enum DataMessageType
    {
        RECEIVED,
        SENT,
        ARCHIVED,
        DELIVERY,
        ISDS_TS,
        NotTS
    }

    /// <summary>
    /// Type of a data box user (ISDS userType), parsed case-sensitively from the reply.
    /// </summary>
    public enum UserType
    {
        PRIMARY_USER,
        ENTRUSTED_USER,
        ADMINISTRATOR,
        OFFICIAL,
        VIRTUAL,
        LIQUIDATOR,
        RECEIVER,
        GUARDIAN
    }

    /// <summary>
    /// Sender type of a data message (its numeric dmSenderType). The range checks in
    /// SenderTypeExtensions depend on this order: system, public authorities, legal persons,
    /// natural persons in business, natural persons.
    /// </summary>
    public enum SenderType
    {
        SYS = 0,
        OVM_ORG_UNDERLAW = 10,
        OVM_NONPERSON_ISSUED_BYCERT = 19,
        PO = 20,
        PO_SEP = 29,
        PFO = 30,
        ORG_EXEKUT_REQ = 38,
        PFO_REQ = 39,
        FO = 40
    }

    /// <summary>
    /// The list a data box screen shows; AUTO means the one on the selected tab.
    /// </summary>
    public enum DataBoxList
    {
        AUTO,
        RECEIVED,
        SENT,
        ARCHIVE
    }

    /// <summary>
    /// Where a message list came from: the service or the local cache, received or sent.
    /// </summary>
    public enum DataMessageListType
    {
        LIST_RECEIVED,
        LIST_SENT,
        RECEIVED_FROM_CACHE,
        SENT_FROM_CACHE
    }

    /// <summary>
    /// The last event of a data message, from its ISDS message status (dmMessageStatus 1 to 10).
    /// </summary>
    public enum MessageEventType
    {
        UnknownEvent = 0,
        Submitted = 1,
        Stamped = 2,
        InfectedRejected = 3,
        Delivered = 4,
        AcceptedByFiction = 5,
        Accepted = 6,
        Read = 7,
        Undeliverable = 8,
        Deleted = 9,
        InVault = 10
    }

    /// <summary>
    /// The status of a list or download that is being filled locally (not yet from the service).
    /// </summary>
    public class ActiveDownload : QuameLor.ISDS.DmStatus
    {
    }

    /// <summary>
    /// One row of a received or sent message list: the message's record and the kind of list.
    /// </summary>
    public class MessageListItem
    {
        /// <summary>
        /// The record parsed from the dmRecord element.
        /// </summary>
        public MessageRecord Envelope;

        public DataMessageType Type;

        /// <summary>
        /// Delivered since the list was last shown; its row is shown in bold.
        /// </summary>
        public bool IsNew;

        public MessageListItem(XmlElement element, DataMessageType type)
        {
            Envelope = new MessageRecord(element);
            Type = type;
        }

        /// <summary>
        /// The same record as Envelope.
        /// </summary>
        public MessageRecord Message => Envelope;

        /// <summary>
        /// The same record as Envelope, read for its delivery time.
        /// </summary>
        public MessageRecord DmInfo => Envelope;

        [Obsolete]
        public XmlElement ToXmlElement(XmlDocument document)
        {
            return Envelope?.ToXmlElement(document, 0);
        }

        /// <summary>
        /// The list row: id, the other party (sender of a received message, recipient of a sent
        /// one), subject and delivery time; Tag holds the item. Null without a record.
        /// </summary>
        public ListViewItem ToListViewItem()
        {
            if (Envelope == null)
                return null;
            string party = Type == DataMessageType.SENT ? Envelope.DmRecipient : Envelope.DmSender;
            string delivered = Envelope.dmDeliveryTime == DateTime.MinValue ? string.Empty : Envelope.dmDeliveryTime.ToString("g", LocaleSettings.Culture);
            ListViewItem item = new ListViewItem(new string[] { Envelope.DmID, party, Envelope.DmAnnotation, delivered }) { Tag = this };
            if (IsNew)
                item.Font = new System.Drawing.Font(item.Font, System.Drawing.FontStyle.Bold);
            return item;
        }

        public void SetNewStatus()
        {
            IsNew = true;
        }

        public ListViewItem CreateListViewItem()
        {
            return ToListViewItem();
        }
    }
}

namespace App.Signing
{
    using QuameLor.ISDS.Model;

    /// <summary>
    /// Base of the data box message records: the message's envelope fields as ISDS names them,
    /// and the cultures the records format and parse with.
    /// </summary>
    public class LocaleSettings
    {
        /// <summary>
        /// The culture dates of the service are read in.
        /// </summary>
        public static readonly CultureInfo Culture = CultureInfo.CurrentCulture;

        public static readonly CultureInfo INVARIANT_CULTURE = CultureInfo.InvariantCulture;

        public string dmCaseState;
        public string DmID;
        public string dmType;
        public string DmSender;
        public string dmRecipient;
        public SenderType DmSenderType;
        public string dmSenderIdent;
        public string dmSenderRefNumber;
        public string dmRecipientIdent;
        public string dmRecipientRefNumber;
        public string dmSenderAddress;
        public string dmRecipientAddress;
        public string dmAmbiguousRecipient;
        public string dmSenderOrgUnit;
        public string DmAnnotation;
        public string dmSenderOrgUnitNum;
        public string dmRecipientOrgUnit;
        public string dmRecipientOrgUnitNum;
        public string dmToHands;
        public string dmLegalTitleSect;
        public string dmLegalTitlePoint;
        public string dmPersonalDelivery;
        public string dmSenderIdentAttr;
        public string dmRecipientIdentAttr;
        public bool dmPublished;
        public bool dmAllowSubstDelivery;
        public int dmLegalTitleYear;
        public DateTime dmDeliveryTime;
        public DateTime dmAcceptanceTime;
        public bool dmHasDeliveredFile;
        public int dmUief;
        public bool dmIsRead;

        /// <summary>
        /// The message status code of a message read from a message reply.
        /// </summary>
        public int MessageStatus;

        /// <summary>
        /// Delivery receipts of a message read from a message reply; null when it has none.
        /// </summary>
        public List<ReceiptInfo> Receipts;

        /// <summary>
        /// Who wrote the message, once looked up.
        /// </summary>
        public SenderIdentity Author;

        public string DmRecipient => dmRecipient;

        public ref DateTime DeliveryTime => ref dmDeliveryTime;

        public ref DateTime DmDeliveryTime => ref dmDeliveryTime;

        public ref DateTime AcceptanceTime => ref dmAcceptanceTime;

        /// <summary>
        /// Called with the record once it has been handled.
        /// </summary>
        public delegate void CompletionHandler(LocaleSettings record);

        /// <summary>
        /// True for a record read from a signed message file (ZFO), whose content no longer
        /// changes on the service.
        /// </summary>
        public bool IsFixed;

        public void IsFixPDFPage(bool isFixed)
        {
            IsFixed = isFixed;
        }

        /// <summary>
        /// The state of the message: the text of its last delivery event when it has one, else the
        /// time it was accepted (a delivery record) or delivered, else its last event.
        /// </summary>
        public string GetStatusText(DataMessageType type)
        {
            if (Receipts != null && Receipts.Count > 0 && !string.IsNullOrEmpty(Receipts[Receipts.Count - 1].Description))
                return Receipts[Receipts.Count - 1].Description;
            DateTime time = type == DataMessageType.DELIVERY && dmAcceptanceTime != DateTime.MinValue ? dmAcceptanceTime : dmDeliveryTime;
            return time != DateTime.MinValue ? time.ToString("g", Culture) : LastEventType.ToString();
        }

        public void InvokeHandler(CompletionHandler callback)
        {
            callback(this);
        }

        /// <summary>
        /// The last event, from the ISDS message status held in dmCaseState (or MessageStatus);
        /// UnknownEvent when neither is a known status.
        /// </summary>
        public MessageEventType LastEventType
        {
            get
            {
                int status;
                if (!int.TryParse(dmCaseState, out status))
                    status = MessageStatus;
                return Enum.IsDefined(typeof(MessageEventType), status) ? (MessageEventType)status : MessageEventType.UnknownEvent;
            }
        }
    }
}
