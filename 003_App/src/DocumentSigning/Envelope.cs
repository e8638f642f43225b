/*
 * Turns sender data from a data message's XML into typed properties and an HTML summary.
 * SenderBase reads the sender type and firm name from named child elements, while SenderDetails
 * scans a flat list of item elements, each with a dbType attribute that selects a property and a
 * value attribute that supplies it. Setters are private, so values come from the constructors, and
 * ToDisplayText renders whatever was captured.
 */
using System;
using System.Text;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Properties;
using QuameLor.ISDS.Model;
using QuameLor.Core;
using QuameLor.ISDS;

namespace DocumentSigning
{
  /// <summary>
  /// Reads FO, parsed into Type, and pnFirmName, stored as Name, from the DZ namespace; a null
  /// element leaves Type at its enum default and Name null.
  /// </summary>
  [Obsolete]
  public class SenderBase
  {
    private string _name;
    public SenderBase(XmlElement dataElement)
    {
      if (dataElement == null)
        return;
      string typeString = IsdsService.GetElementText(dataElement, "FO", XmlNamespaces.DZ);
      bool success = this.TrySetType(typeString);
      
      this.Name = IsdsService.GetElementText(dataElement, "pnFirmName", XmlNamespaces.DZ);
    }

    public UserType Type { get; private set; }
    public virtual string Name
    {
      get { return _name; }
      private set { _name = value; }
    }

    /// <summary>
    /// Enum.TryParse accepts a member name or a numeric string; on failure Type keeps its current
    /// value and false is returned, so a later bad FO value cannot clear an earlier good one.
    /// </summary>
    protected bool TrySetType(string typeString)
    {
      UserType type;
      if (Enum.TryParse(typeString, out type))
      {
        Type = type;
        return true;
      }
      return false;
    }
  }

  public class SenderDetails : SenderBase
  {
    private string _givenNames;
    private string _lastName;
    private string _birthDateStr;
    private string _birthCity;
    private string _birthCounty;
    private string _addressCode;
    private string _fullAddress;
    private bool? _rOBIdentity;
    /// <summary>
    /// Becomes true once given names, last name, birth date or adTotoAdresat has a non-empty value;
    /// the other items never affect it.
    /// </summary>
    private bool hasDetails;

    /// <summary>
    /// Passing null makes the base constructor return at once, so Type and Name come only from this
    /// loop. Items are all descendants named item in the DZ namespace, in document order; a
    /// repeated dbType overwrites the earlier value, except that an FO or idDS_ROB value that fails
    /// to parse keeps the earlier one.
    /// </summary>
    public SenderDetails(XmlElement dataElement)
      : base(null)
    {
      if (dataElement == null)
        return;
      XmlNodeList senderRecords = dataElement.GetElementsByTagName("item", XmlNamespaces.DZ);
      if (senderRecords != null)
      {
        string attr = null;
        string val = null;
        foreach (XmlElement item in senderRecords)
        {
          attr = item.GetAttribute("dbType");
          val = item.GetAttribute("value");

          if ("FO".EqualsIgnoreCase(attr))
          {
            bool b = this.TrySetType(val);
          }
          else if ("jmVypravce".EqualsIgnoreCase(attr))
          {
            this.GivenNames = val;
            // The |= keeps the flag true once set, so a later empty value cannot reset it.
            HasDetails |= (!string.IsNullOrEmpty(val));
          }
          else if ("prijVypravce".EqualsIgnoreCase(attr))
          {
            this.LastName = val;
            HasDetails |= (!string.IsNullOrEmpty(val));
          }
          else if ("datNar".EqualsIgnoreCase(attr))
          {
            this.BirthDateStr = val;
            HasDetails |= (!string.IsNullOrEmpty(val));
          }
          else if ("adDorucovaci".EqualsIgnoreCase(attr))
          {
            this.BirthCity = val;
          }
          else if ("adStatDorucovaci".EqualsIgnoreCase(attr))
          {
            this.BirthCounty = val;
          }
          else if ("adKod".EqualsIgnoreCase(attr))
          {
            this.AddressCode = val;
          }
          else if ("adTotoAdresat".EqualsIgnoreCase(attr))
          {
            this.FullAddress = val;
            HasDetails |= (!string.IsNullOrEmpty(val));
          }
          else if ("idDS_ROB".EqualsIgnoreCase(attr))
          {
            bool isROB;
            // Boolean.TryParse accepts only true or false in any letter case, so a value such as 1
            // leaves ROBIdentity null and no ROB line is displayed.
            if (Boolean.TryParse(val, out isROB))
              this.ROBIdentity = isROB;
          }
        }
      }
    }

    public string GivenNames
    {
      get { return _givenNames; }
      private set { _givenNames = value; }
    }
    public string LastName
    {
      get { return _lastName; }
      private set { _lastName = value; }
    }
    /// <summary>
    /// Returns null only when both parts are null or empty; otherwise joins them with a space, so
    /// GivenNames Jan with LastName null gives "Jan " with a trailing space.
    /// </summary>
    public override string Name
    {
      get
      {
        if (string.IsNullOrEmpty(this.GivenNames))
        {
          if (string.IsNullOrEmpty(this.LastName))
          {
            return null;
          }
        }
        return string.Join(" ", GivenNames, LastName);
      }
    }

    public string BirthDateStr
    {
      get { return _birthDateStr; }
      private set { _birthDateStr = value; }
    }
    public string BirthCity
    {
      get { return _birthCity; }
      private set { _birthCity = value; }
    }
    public string BirthCounty
    {
      get { return _birthCounty; }
      private set { _birthCounty = value; }
    }
    public string AddressCode
    {
      get { return _addressCode; }
      private set { _addressCode = value; }
    }
    public string FullAddress
    {
      get { return _fullAddress; }
      private set { _fullAddress = value; }
    }
    public bool? ROBIdentity
    {
      get { return _rOBIdentity; }
      private set { _rOBIdentity = value; }
    }
    public bool HasDetails
    {
        get { return hasDetails; }
        private set { hasDetails = value; }
    }

        /// <summary>
        /// Builds an HTML fragment: a centred bold heading, one line per populated field made by
        /// the same format resource from a label and a value, and a closing break. Free text is
        /// HTML-encoded and empty or whitespace fields are skipped.
        /// </summary>
        public string ToDisplayText()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("<center><strong>" + Resources.Detail_Sender_Details + "</strong></center>");

            // Without a name the line still appears, showing only the type under the role label.
            if (!string.IsNullOrWhiteSpace(Name))
            {
                builder.AppendLine(string.Format(Resources.Format_Detail_Sender_NameAndRole, ErrorMessages.Detail_Sender_NameAndRole, string.Format(
                    System.Web.HttpUtility.HtmlEncode(Name) + " <i>(" + Type.GetValue(false) + ")</i>")));
            }
            else
            {
                builder.AppendLine(string.Format(Resources.Format_Detail_Sender_NameAndRole, ErrorMessages.Detail_Sender_Role, string.Format(
                    Type.GetValue(false) ?? "")));
            }

            // Dates
            DateTime birthDt;
            // The stored string is parsed here with the current culture; text that does not parse
            // yields no birth date line instead of an error.
            if (DateTime.TryParse(this.BirthDateStr, out birthDt))
            {
                builder.AppendLine(string.Format(Resources.Format_Detail_Sender_NameAndRole, ErrorMessages.Detail_Sender_BirthDate, birthDt.ToString(Resources.Format_Date_Short)));
            }

            // birth place + address
            if (!string.IsNullOrWhiteSpace(BirthCity))
            {
                builder.AppendLine(string.Format(Resources.Format_Detail_Sender_NameAndRole, ErrorMessages.Detail_Sender_BirthCity, System.Web.HttpUtility.HtmlEncode(BirthCity)));
            }
            if (!string.IsNullOrWhiteSpace(BirthCounty))
            {
                builder.AppendLine(string.Format(Resources.Format_Detail_Sender_NameAndRole, ErrorMessages.Detail_Sender_BirthCounty, System.Web.HttpUtility.HtmlEncode(BirthCounty)));
            }
            if (!string.IsNullOrWhiteSpace(AddressCode))
            {
                builder.AppendLine(string.Format(Resources.Format_Detail_Sender_NameAndRole, ErrorMessages.Detail_Sender_AddressCode, System.Web.HttpUtility.HtmlEncode(AddressCode)));
            }
            if (!string.IsNullOrWhiteSpace(FullAddress))
            {
                builder.AppendLine(string.Format(Resources.Format_Detail_Sender_NameAndRole, ErrorMessages.Detail_Sender_Address, System.Web.HttpUtility.HtmlEncode(FullAddress)));
            }

            // ROB
            if (ROBIdentity.HasValue)
            {
                builder.AppendLine(string.Format(Resources.Format_Detail_Sender_NameAndRole, ErrorMessages.Detail_Sender_ROBIdentity, ROBIdentity.Value ? Resources.Yes : Resources.No));
            }

            builder.AppendLine("<br />");

            return builder.ToString();
        }
  }
}
