/*
 * Reads a sender's personal details from the hodnota elements of an ISDS response and turns them
 * into an HTML summary block. The constructor walks every hodnota element, taking its vlastnost
 * attribute as the key and its vyplnenaHodnota attribute as the value, and stores recognised keys
 * in properties that only the class can set. HasDetails and ROBIdentity are worked out during that
 * pass, and Name is built from the stored given names and last name. BuildSummaryText later prints
 * only the fields that ended up set.
 */
namespace App.Signing
{
    using QuameLor.Core;
    using QuameLor.Core.ClassExtensions;
    using QuameLor.Core.Properties;
    using QuameLor.ISDS.Model;
    using System;
    using System.Text;
    using System.Web;
    using System.Xml;

    public class SenderIdentity : UserInfo
    {
        private string givenNames;

        private string lastName;

        private string birthDateStr;

        private string birthCity;

        private string birthCounty;

        private string addressCode;

        private string fullAddress;

        private bool? robIdentity;

        private bool hasDetails;

        public SenderIdentity(XmlElement element)
            :base(null)
        {
            if (element != null)
            {
                XmlNodeList detailsNodes = element.GetElementsByTagName("hodnota", "http://isds.czechpoint.cz/v20");
                if (detailsNodes != null)
                {
                    string attName = null;
                    string attVal = null;

                    // Keys are compared with EqualsIgnoreCase; unrecognised keys are ignored, and
                    // a key that repeats overwrites the earlier value.
                    foreach (XmlElement det in detailsNodes)
                    {
                        attName = det.GetAttribute("vlastnost");
                        attVal = det.GetAttribute("vyplnenaHodnota");

                        // This key also goes to TryParseUserType and sets GivenNames.
                        if ("FOJmeno".EqualsIgnoreCase(attName))
                        {
                            this.TryParseUserType(attVal);
                            this.GivenNames = attVal;
                            // HasDetails is only ever ORed, so once any of given names, last name,
                            // address or birth date is non-empty it stays true; birth city, county
                            // and address code never set it.
                            this.HasDetails |= !string.IsNullOrEmpty(attVal);
                        }
                        else if ("FOJmenaRodice".EqualsIgnoreCase(attName))
                        {
                            // Parents' names are not stored as given names.
                        }
                        else if ("FOPrijmeni".EqualsIgnoreCase(attName))
                        {
                            this.LastName = attVal;
                            this.HasDetails |= !string.IsNullOrEmpty(attVal);
                        }
                        else if ("FOBydliste".EqualsIgnoreCase(attName))
                        {
                            this.FullAddress = attVal;
                            this.HasDetails |= !string.IsNullOrEmpty(attVal);
                        }
                        else if ("FODatumNarozeni".EqualsIgnoreCase(attName))
                        {
                            this.BirthDateStr = attVal;
                            this.HasDetails |= !string.IsNullOrEmpty(attVal);
                        }
                        else if ("FOMistoNarozeni".EqualsIgnoreCase(attName))
                        {
                            this.BirthCity = attVal;
                        }
                        else if ("FOKrajNarozeni".EqualsIgnoreCase(attName))
                        {
                            this.BirthCounty = attVal;
                        }
                        else if ("OPAadresaKontaktu".EqualsIgnoreCase(attName))
                        {
                            this.AddressCode = attVal;
                        }
                        else if ("identifikovanROB".EqualsIgnoreCase(attName))
                        {
                            bool b;
                            // ROBIdentity stays null unless the value parses as a boolean;
                            // bool.TryParse accepts true or false in any letter case and ignores
                            // surrounding whitespace.
                            if (bool.TryParse(attVal, out b))
                            {
                                this.ROBIdentity = b;
                            }
                        }
                    }
                }
            }
        }

        public string GivenNames
        {
            get { return this.givenNames; }
            private set { this.givenNames = value; }
        }

        public string LastName
        {
            get { return this.lastName; }
            private set { this.lastName = value; }
        }

        /// <summary>
        /// Name &amp; last name.
        /// </summary>
        public override string Name
        {
            get
            {
                // Returns null only when both parts are empty; if just one is set, Join still
                // inserts the separator, so a last name B alone gives " B", while given names A
                // and last name B give "A B".
                if (string.IsNullOrEmpty(this.GivenNames))
                {
                    if (string.IsNullOrEmpty(this.LastName))
                        return null;
                }
                return string.Join(" ", this.GivenNames, this.LastName);
            }
        }

        public string BirthDateStr
        {
            get { return this.birthDateStr; }
            private set { this.birthDateStr = value; }
        }

        public string BirthCity
        {
            get { return this.birthCity; }
            private set { this.birthCity = value; }
        }

        public string BirthCounty
        {
            get { return this.birthCounty; }
            private set { this.birthCounty = value; }
        }

        public string AddressCode
        {
            get { return this.addressCode; }
            private set { this.addressCode = value; }
        }

        public string FullAddress
        {
            get { return this.fullAddress; }
            private set { this.fullAddress = value; }
        }

        public bool? ROBIdentity
        {
            get { return this.robIdentity; }
            private set { this.robIdentity = value; }
        }

        public bool HasDetails
        {
            get { return this.hasDetails; }
            private set { this.hasDetails = value; }
        }

        public string BuildSummaryText()
        {
            StringBuilder content = new StringBuilder();

            // Produces an HTML fragment: the title is bold, and free-text values pass through
            // HtmlEncode before insertion while resource labels do not.
            content.AppendLine("<b>" + ErrorMessages.Box_MessageDetail_Sender_Title + "</b><br />");

            // With a usable name, the line shows the encoded name followed by the role label in
            // brackets; otherwise only the role label is shown, under a different caption.
            if (!string.IsNullOrWhiteSpace(this.Name))
                content.AppendLine(string.Format(ErrorMessages.MessageDetail_Label, ErrorMessages.Detail_Sender_NameAndRole,
                        $"{HttpUtility.HtmlEncode(this.Name)} ({IsdsUser.UserTypeLabel(this.Type, false)})<br />"
                    ));
            else
                content.AppendLine(string.Format(ErrorMessages.MessageDetail_Label, ErrorMessages.Detail_Sender_Role,
                        $"{IsdsUser.UserTypeLabel(this.Type, false)}"
                    ));

            // The stored birth date text is parsed with the current culture and reprinted in the
            // short date format; text that does not parse is left out rather than shown raw.
            if (DateTime.TryParse(this.BirthDateStr, out DateTime birthDate))
                content.AppendLine(string.Format(
                        ErrorMessages.MessageDetail_Label, ErrorMessages.Detail_Sender_BirthDate,
                        birthDate.ToString(Resources.Format_Date_Short))
                    );
            // Each remaining line is written only when its value is not null, empty or whitespace.
            if (!string.IsNullOrWhiteSpace(this.BirthCity))
                content.AppendLine(string.Format(
                        ErrorMessages.MessageDetail_Label, ErrorMessages.Detail_Sender_BirthCity,
                        HttpUtility.HtmlEncode(this.BirthCity))
                    );
            if (!string.IsNullOrWhiteSpace(this.BirthCounty))
                content.AppendLine(string.Format(
                        ErrorMessages.MessageDetail_Label, ErrorMessages.Detail_Sender_BirthCounty,
                        HttpUtility.HtmlEncode(this.BirthCounty))
                    );
            if (!string.IsNullOrWhiteSpace(this.AddressCode))
                content.AppendLine(string.Format(
                        ErrorMessages.MessageDetail_Label, ErrorMessages.Detail_Sender_AddressCode,
                        HttpUtility.HtmlEncode(this.AddressCode))
                    );
            if (!string.IsNullOrWhiteSpace(this.FullAddress))
                content.AppendLine(string.Format(
                        ErrorMessages.MessageDetail_Label, ErrorMessages.Detail_Sender_Address,
                        HttpUtility.HtmlEncode(this.FullAddress))
                    );
            // Printed as a yes or no label only when the identity flag was parsed; otherwise the
            // line is omitted.
            if (this.ROBIdentity != null)
                content.AppendLine(string.Format(
                        ErrorMessages.MessageDetail_Label, ErrorMessages.Detail_Sender_ROBIdentity,
                        (this.ROBIdentity.Value ? Resources.Yes : Resources.No))
                    );

            // The block always ends with a break and a horizontal rule, even when only the role
            // line was written.
            content.AppendLine("<br /><hr />");
            return content.ToString();
        }
    }
}
