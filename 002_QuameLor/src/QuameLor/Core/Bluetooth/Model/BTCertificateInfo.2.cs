/*
 * Holds one certificate's display details and converts them to and from XML elements and ListView
 * rows. ToListViewItem writes the columns subject, issuer, valid-from, valid-to, alias and device,
 * and the ListViewItem constructor reads the first four back, taking the alias from the row's Tag.
 * An unset date is DateTime.MinValue throughout: a failed parse produces it, and it renders as the
 * unknown text.
 */
using QuameLor.Core.Bluetooth.Resources;
using System;
using System.Windows.Forms;
using System.Xml;

namespace QuameLor.Core.Bluetooth.Model {
    public partial class BTCertificateInfo {

        public string Alias = "";
        public string SubjectCN = "";
        public string IssuerCN = "";
        public DateTime ValidFrom = DateTime.MinValue;
        public DateTime ValidTo = DateTime.MinValue;
        public string Base64Public = "";
        public string DeviceName = "";
        public string Password;

        public BTCertificateInfo() { }

        /// <summary>
        /// Missing attributes come back from GetAttribute as empty strings, and an unparsable date
        /// leaves its field at DateTime.MinValue, which is later shown as unknown.
        /// </summary>
        public BTCertificateInfo(XmlElement e) {
            if (e == null) {
                return;
            }
            try {
                Alias = e.GetAttribute(XML_CERTINFO_ALIAS);
                SubjectCN = e.GetAttribute(XML_CERTINFO_CN);
                IssuerCN = e.GetAttribute(XML_CERTINFO_ISSUER);
                DateTime.TryParse(e.GetAttribute(XML_CERTINFO_FROM), out ValidFrom);
                DateTime.TryParse(e.GetAttribute(XML_CERTINFO_TO), out ValidTo);
                Base64Public = e.InnerText;
            } catch (Exception) { }
        }

        public BTCertificateInfo(ListViewItem item) {
            if (item == null || item.SubItems == null) {
                return;
            }
            try {
                // Rows built by ToListViewItem carry this object in Tag; a non-null Tag that is
                // neither this class nor a string throws here, and the catch leaves the remaining
                // fields at their defaults.
                Alias = item.Tag is BTCertificateInfo ? ((BTCertificateInfo)item.Tag).Alias : (string)item.Tag;
                SubjectCN = item.SubItems[0].Text;
                IssuerCN = item.SubItems[1].Text;
                DateTime.TryParse(item.SubItems[2].Text, out ValidFrom);
                DateTime.TryParse(item.SubItems[3].Text, out ValidTo);
            } catch (Exception) { }
        }

        public ListViewItem ToListViewItem() {
            // The first string becomes the item text, which WinForms exposes as SubItems[0], so
            // the subject lands where the reading constructor expects it.
            return new ListViewItem(new string[] { SubjectCN != null ? SubjectCN : BTResources.Unknown,
                IssuerCN != null ? IssuerCN : BTResources.Unknown,
                ValidFrom.Equals(DateTime.MinValue) ? Properties.Resources.Unknown_Neutrum : ValidFrom.ToString(Properties.Resources.Format_DateTime_HM),
                ValidTo.Equals(DateTime.MinValue) ? Properties.Resources.Unknown_Neutrum : ValidTo.ToString(Properties.Resources.Format_DateTime_HM),
                Alias != null? Alias : "",
                string.IsNullOrWhiteSpace(DeviceName) ? XML_CERTINFO_DEVICE : DeviceName
                }) {
                Tag = this,
                ForeColor = Constants.Colors.LVI_BLUETOOTH
            };
            
        }
    }
}
