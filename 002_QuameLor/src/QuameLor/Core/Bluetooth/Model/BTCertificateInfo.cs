/*
 * Holds one certificate's display data and converts it between an XML element, a list view row and
 * back. The XML constructor reads alias, subject, issuer and validity from attributes and the
 * Base64 public part from the inner text. ToListViewItem writes six columns and tags the row with
 * the instance itself, so the ListViewItem constructor can read a row it built back into an
 * object. A date that fails to parse stays at DateTime.MinValue, which ToListViewItem shows as
 * unknown.
 */
using QuameLor.Core.Bluetooth.Resources;
using static QuameLor.Core.Constants;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;

namespace QuameLor.Core.Bluetooth.Model
{
	public class BTCertificateInfo
	{
		/// <summary>
		/// No constructor sets Password, so it stays null unless assigned; the other strings start
		/// empty.
		/// </summary>
		public string Alias = "", SubjectCN = "", IssuerCN = "", Base64Public = "", Password;
		public DateTime ValidFrom = DateTime.MinValue, ValidTo = DateTime.MinValue;
		public string DeviceName = "";

		public BTCertificateInfo()
		{
		}

		public BTCertificateInfo(XmlElement e)
		{
			if (e == null)
				return;

			try
			{
				this.Alias = e.GetAttribute(Bluetooth.BTXMLProperties.PKCS12_SAVE_ALIAS);
				this.SubjectCN = e.GetAttribute(Com.CN);
				this.IssuerCN = e.GetAttribute(Bluetooth.BTXMLProperties.CERT_ISSUER_CN);
				// On failure TryParse writes MinValue into the field, so a missing or malformed
				// attribute keeps the unknown marker; the bool results are not used.
				bool parseFrom = DateTime.TryParse(e.GetAttribute(Bluetooth.BTXMLProperties.CERT_VALID_FROM), out this.ValidFrom);
				bool parseTo = DateTime.TryParse(e.GetAttribute(Bluetooth.BTXMLProperties.CERT_VALID_TO), out this.ValidTo);
				this.Base64Public = e.InnerText;
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Subject, issuer and validity come from the first four sub items, the alias from Tag,
		/// which holds a string or a BTCertificateInfo. Any exception is swallowed and leaves the defaults.
		/// </summary>
		public BTCertificateInfo(ListViewItem item)
		{
			if (item == null || item.SubItems == null)
				return;

			try
			{
				BTCertificateInfo tagged = item.Tag as BTCertificateInfo;
				// If Tag is neither this type nor a string, the cast throws before any sub item is
				// read, so every field keeps its default.
				this.Alias = tagged != null ? tagged.Alias : (string)item.Tag;
				this.SubjectCN = item.SubItems[0].Text;
				this.IssuerCN = item.SubItems[1].Text;
				bool parseFrom = DateTime.TryParse(item.SubItems[2].Text, out this.ValidFrom);
				bool parseTo = DateTime.TryParse(item.SubItems[3].Text, out this.ValidTo);
			}
			catch (Exception) { }
		}

		public ListViewItem ToListViewItem()
		{
			// The columns are subject, issuer, from, to, alias and device, and the ListViewItem
			// constructor reads the first four by position. A blank device name shows as
			// "BlueTooth".
			string[] subItems = new string[] {
				this.SubjectCN == null ? BTResources.Unknown : this.SubjectCN,
				this.IssuerCN == null ? BTResources.Unknown : this.IssuerCN,
				this.ValidFrom.Equals(DateTime.MinValue) ? Properties.Resources.Unknown_Neutrum : this.ValidFrom.ToString(Properties.Resources.Format_DateTime_HM),
				this.ValidTo.Equals(DateTime.MinValue) ? Properties.Resources.Unknown_Neutrum : this.ValidTo.ToString(Properties.Resources.Format_DateTime_HM),
				this.Alias == null ? "" : this.Alias,
				string.IsNullOrWhiteSpace(this.DeviceName) ? "BlueTooth" : this.DeviceName
			};
			// Tag = this lets the row be mapped back to this object.
			return new ListViewItem(subItems)
			{
				Tag = this,
				ForeColor = Colors.LVI_BLUETOOTH
			};
		}

	}
}
