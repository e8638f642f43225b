/*
 * Holds summary data for a data box message. It is filled either from an XML element through the
 * public constructor or from a MessageRecord through CreateFrom. Fields the source does not supply
 * keep their defaults.
 */
#region NAMESPACES

using System;
using System.Xml.XPath;
using System.Xml;
using QuameLor.Core;
using QuameLor.ISDS;
using System.Xml.Serialization;
using System.Globalization;

#endregion /NAMESPACES

namespace DocumentSigning {
	public class DataBoxInfo2
	{
		#region CONSTANTS

		/// <summary>
		/// Format of delivery date TAG
		/// </summary>
		private const string DeliveryDateFormat = "yyyy-MM-dd";

		#endregion /CONSTANTS

		#region PROPERTIES

		public string DataBoxId;
		public ISDSDataBoxType DbType;
		public string SenderName;
		public string SenderAddress;
		public DateTime CreatedOn = DateTime.MinValue;
		public string Subject;
		public bool IsPublic;
		public ISDSSendOptions DbSendOptions = ISDSSendOptions.NONE;
		/// <summary>
		/// Culture built from the current culture's LCID; used only as the format provider when
		/// parsing the acceptance time.
		/// </summary>
		private CultureInfo culture = new CultureInfo( CultureInfo.CurrentCulture.LCID );

		#endregion /PROPERTIES

		#region FUNCTIONS

		private DataBoxInfo2() { }
		
		/// <summary>
		/// A null element leaves every field at its default. Enum fields whose text is missing or
		/// unknown keep their prior value: the default for DbType and NONE for DbSendOptions.
		/// </summary>
		public DataBoxInfo2( XmlElement element ) {
			if (element != null)
			{
				DataBoxId = IsdsService.GetElementText( element, "dmDeliveryDescr", "" );
				try {
					// Parse DataBox type
					DbType = ( ISDSDataBoxType )Enum.Parse( typeof( ISDSDataBoxType ), IsdsService.GetElementText( element, "dmDBType", "" ), true );
				} catch ( Exception ) {}
				SenderName = IsdsService.GetElementText( element, "dbIDRecipient", "" );
				SenderAddress = IsdsService.GetElementText( element, "dmMessageSender", "" );
				// On a parse failure TryParseExact writes DateTime.MinValue. So a missing value,
				// or one that does not match yyyy-MM-dd exactly (for example with a time part),
				// leaves CreatedOn at MinValue.
				System.DateTime.TryParseExact( IsdsService.GetElementText( element, "dmAcceptanceTime", "" ), "yyyy-MM-dd", culture, DateTimeStyles.AssumeLocal, out CreatedOn );
				Subject = IsdsService.GetElementText( element, "dmAnnotation", "" );
				// Any text other than true or false (case-insensitive) leaves IsPublic false.
				Boolean.TryParse( IsdsService.GetElementText( element, "isEncrypted", "" ), out IsPublic);
				try {
					// Parse send options
					DbSendOptions = ( ISDSSendOptions )Enum.Parse( typeof( ISDSSendOptions ), IsdsService.GetElementText( element, "sendOptions", "" ), true );
				} catch ( Exception ) { }
			}
		}
		
		public override string ToString() {
			return SenderName + " " + SenderAddress + " <" + DataBoxId + ">";
		}

		/// <summary>
		/// Copies only the id and the two sender fields. A null record gives null.
		/// </summary>
		public static DataBoxInfo2 CreateFrom( MessageRecord record ) {
			if (record == null)
			{
				return null;
			}
			return new DataBoxInfo2() {
				DataBoxId = record.DataBoxId,
				SenderName = record.DmSender,
				SenderAddress = record.SenderAddress
			};
		}

		#endregion /FUNCTIONS
	}
}
