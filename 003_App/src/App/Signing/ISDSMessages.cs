using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.ISDS;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace App.Signing
{
    /// <summary>
    /// DM Info class
    /// DM ISDS server send this structure during login process. It also get after Down/Upload if there is some error
    /// </summary>
    public class DataBoxInfo
    {
        #region Constants private

        /// <summary>
        /// Exact date-only pattern used for dmDeliveryTime.
        /// </summary>
        private const String DateFormat = "yyyy-MM-dd";

        #endregion

        #region Public members

        /// <summary>
        /// Value of element Dmid from response XML file
        /// </summary>
        public String DbId;
        /// <summary>
        /// Value of element dbType from response XML file
        /// </summary>
        public ISDSDataBoxType DbType;
        /// <summary>
        /// Value of element dmSender from response XML file
        /// </summary>
        public String Sender;
        /// <summary>
        /// Value of element dmRecipient from response XML file
        /// </summary>
        public String Subject;
        /// <summary>
        /// Value of element dmAmbiguousRecipient from response XML file
        /// </summary>
        public String Reference;
        /// <summary>
        /// Value of element dmToHands from response XML file
        /// </summary>
        public Boolean IsSigned;
        /// <summary>
        /// Value of element dmDeliveryTime from response XML file
        /// </summary>
        public DateTime CreatedAt = DateTime.MinValue;
        /// <summary>
        /// Value of element dmSendStatus from response XML file
        /// </summary>
        public ISDSSendOptions DbSendOptions = ISDSSendOptions.NONE;

        #endregion

        #region Private members

        private CultureInfo culture = new CultureInfo(CultureInfo.CurrentCulture.LCID);

        #endregion

        #region Constructors

        /// <summary>
        /// This is used only by FromMessage, which fills the fields itself.
        /// </summary>
        private DataBoxInfo() { }

        /// <summary>
        /// Constructor - parse XML element
        /// </summary>
        /// <param name="dmInfoOutput">XML - input data</param>
        public DataBoxInfo(XmlElement dmInfoOutput)
        {
            // A null element leaves every field at its default.
            if (dmInfoOutput == null)
                return;

            // The "*" namespace matches the element in any namespace.
            DbId = IsdsClient.GetElementText(dmInfoOutput, "dmID", "*");
            try
            {
                // Parsing is case-insensitive. A missing or unknown value throws, and DbType keeps
                // its default zero value.
                DbType = (ISDSDataBoxType)Enum.Parse(typeof(ISDSDataBoxType), IsdsClient.GetElementText(dmInfoOutput, "dbType", "*"), true);
            }
            catch (Exception) { }
            Sender = IsdsClient.GetElementText(dmInfoOutput, "dmSender", "*");
            Subject = IsdsClient.GetElementText(dmInfoOutput, "dmRecipient", "*");
            // A bare date matches this format. A value with a time part is read by the general
            // parser, and if both fail CreatedAt becomes DateTime.MinValue.
            String deliveryTime = IsdsClient.GetElementText(dmInfoOutput, "dmDeliveryTime", "*");
            if (!DateTime.TryParseExact(
                deliveryTime,
                DateFormat,
                culture,
                DateTimeStyles.AssumeLocal,
                out CreatedAt))
                DateTime.TryParse(deliveryTime, culture, DateTimeStyles.AssumeLocal, out CreatedAt);
            Reference = IsdsClient.GetElementText(dmInfoOutput, "dmAmbiguousRecipient", "*");
            // This accepts "true" or "false" in any case. Anything else leaves IsSigned false.
            Boolean.TryParse(IsdsClient.GetElementText(dmInfoOutput, "dmToHands", "*"), out IsSigned);
            try
            {
                // A missing or unknown value leaves DbSendOptions at NONE.
                DbSendOptions = (ISDSSendOptions)Enum.Parse(typeof(ISDSSendOptions), IsdsClient.GetElementText(dmInfoOutput, "dmSendStatus", "*"), true);
            }
            catch (Exception) { }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Override ToString
        /// </summary>
        /// <returns>String representation of this instance</returns>
        public override String ToString()
        {
            // Null fields appear as empty text, for example " (, )" when none is set.
            return Sender + " (" + Subject + ", " + DbId + ")";
        }

        #endregion

        /// <summary>
        /// Convert ISDS.DmInfo (from XML response) to LTD.ISDS.DmInfo structure
        /// </summary>
        /// <param name="message">ISDS.DmInfo (from XML response) structure</param>
        /// <returns>LTD.ISDS.DmInfo or null if conversion fails</returns>
        public static DataBoxInfo FromMessage(MessageRecord message)
        {
            if (message == null)
                return null;

            // Only these three fields are copied. The others keep their defaults.
            return new DataBoxInfo()
            {
                DbId = message.DmID,
                Sender = message.DmSender,
                Subject = message.DmRecipient,
            };
        }
    }

    /// <summary>
    /// Repons for ISDS operations
    /// Every response received both from login/logout operation and/or from primary module operations 
    /// is parsed to instances of this class
    /// NOTE: Subclasses of ISDSResponse is an another API for consuming expert for operations of ISDS module. If you want to use
    /// any other API - e.g. a low level one (calling just login, logout and perfom) then objects of this type will not be returned, because
    /// you have to do all the parsing within your implementation
    /// </summary>
    public abstract partial class DataBoxResponseBase
    {
        #region Constants private

        private const String StatusElement = "dmStatus";
        private const String StatusCodeElement = "dmStatusCode";
        private const String StatusMessageElement = "dmStatusMessage";

        #endregion

        #region Private members

        private Boolean statusParsed;
        private Boolean multipart;

        #endregion

        #region Public members

        /// <summary>
        /// Original HttpResponse instance returned from ISDS server
        /// </summary>
        public HttpWebResponse Response;

        /// <summary>
        /// Parsed status object from ISDS response
        /// </summary>
        public DmStatus Status;

        /// <summary>
        /// Stream of data from HttpResponse and hence for whole SOAP response.
        /// </summary>
        protected XmlDictionaryReader reader;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public DataBoxResponseBase()
        {
        }

        /// <summary>
        /// Constructor
        /// Creates instance according to original HTTP response
        /// </summary>
        /// <param name="response">Instance of original HTTP response returned from ISDS server</param>
        public DataBoxResponseBase(HttpWebResponse response)
        {
            Response = response;

            if (HasValidResponse())
            {
                // Status gets only the session-expired message here. StatusCode stays unset.
                Status = new DmStatus();
                Status.StatusMessage = ErrorMessages.Error_SessionExpired;
            }
        }

        /// <summary>
        /// Constructor
        /// Creates instance according to the original ISDSStatus structure
        /// </summary>
        /// <param name="status">Instance of ISDSStatus class</param>
        public DataBoxResponseBase(DmStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Overloaded constructor - Create instance from XML instance
        /// </summary>
        /// <param name="input">XML instance</param>
        public DataBoxResponseBase(XmlElement input)
        {
            if (input == null)
                return;

            // This is set even when neither dmStatus nor Code is found, so IsErrorStatus still
            // consults Status, which may be null.
            statusParsed = true;
            //parse dm status if exists
            XmlNodeList nodes = input.GetElementsByTagName("dmStatus", "*");
            if (!Util.IsNullOrEmpty(nodes))
            {
                XmlElement dmStatus = (XmlElement)nodes[0];
                Status = new DmStatus()
                {
                    StatusCode = IsdsClient.GetElementText(dmStatus, "dmStatusCode", "*"),
                    StatusMessage = IsdsClient.GetElementText(dmStatus, "dmStatusMessage", "*")
                };
                // dmStatus takes precedence, and only the first match is used. The Code element is
                // the fallback only when no dmStatus exists.
                return;
            }
            //or write code message
            nodes = input.GetElementsByTagName("Code", "*");
            if (!Util.IsNullOrEmpty(nodes))
            {
                XmlElement code = (XmlElement)nodes[0];
                Status = new DmStatus()
                {
                    StatusCode = IsdsClient.GetElementText(code, "Value", "*"),
                    StatusMessage = IsdsClient.GetElementText(code, "Reason", "*")
                };
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Flag indicated multipart response or not
        /// </summary>
        public Boolean Multipart
        {
            get
            {
                return multipart;
            }
            private set
            {
                multipart = value;
            }
        }

        #endregion

        protected void MarkFailed()
        {
            statusParsed = true;
            Response = null;
            // The code "0000" together with a null Response is exactly what IsErrorStatus reports
            // as an error.
            Status = new DmStatus()
            {
                StatusCode = "0000",
                StatusMessage = "No communication"
            };
        }

        /// <summary>
        /// This method verifies the returned result of an operation. 
        /// It can, for example, check whether the data message code (dmStatusCode) is equal to 0000
        /// </summary>
        /// <returns></returns>
        public virtual Boolean IsErrorStatus()
        {
            // This gives false until a constructor has parsed XML, MarkFailed has run, or a
            // multipart read has started.
            if (statusParsed || Multipart)
            {
                // This is true only when there is no HTTP response and the code is "0000", which
                // is the state MarkFailed sets. Any live Response gives false.
                return Response == null ? "0000".Equals(Status?.StatusCode) : false;
            }
            return false;
        }

        /// <summary>
        /// Verify whether session (cookie) has expired
        /// </summary>
        /// <returns>True if expired (and therefore need to relogin)</returns>
        public Boolean HasValidResponse()
        {
            //Error occured which may indicates expired cookie - response code 302
            return Response != null && !IsdsClient.IsNotSoapFault(Response);
        }

        /// <summary>
        /// Gets error message from response (exception if any, check ISDSStatus or in multipart fault message)
        /// </summary>
        /// <param name="exportableMessage">Indicates this message is to be exported into resulting data
        /// and therefore should be more verbose</param>
        /// <returns>Error message</returns>
        public String GetErrorMessage(Boolean exportableMessage = false)
        {
            if (Response != null)
            {
                String s = Response.Headers.Get("WWW-Authenticate");
                if (!String.IsNullOrEmpty(s))
                {
                    // For a value shaped like "=?UTF-8?B?<base64>?=", cutting after the third '?'
                    // and before the last '?' leaves only "<base64>". Text that is not valid
                    // Base64 makes Convert.FromBase64String throw FormatException, and then the
                    // text is used as it is.
                    int pos = Util.FindNthOccurence(s, '?', 3);
                    if (pos > 0)
                        s = s.Substring(pos + 1);
                    pos = s.LastIndexOf('?');
                    if (pos > 0)
                        s = s.Substring(0, pos);
                    String text = s;
                    try
                    {
                        text = Encoding.UTF8.GetString(Convert.FromBase64String(s));
                    }
                    catch (FormatException) { }
                    return String.Format(exportableMessage ? ErrorMessages.Error_ServerCommunicationFailure : ErrorMessages.Error_ServerErrorMessage, text);
                }
                if (Response.StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    //get message from response stream
                    try
                    {
                        XmlDocument resDoc = new XmlDocument();
                        // The load then does not fetch external DTDs or entities.
                        resDoc.XmlResolver = null;
                        // Loading reads the response stream to its end.
                        resDoc.Load(Response.GetResponseStream());
                        XmlNodeList nodes = resDoc.GetElementsByTagName("Faults", IsdsSchemas.FaultsSchema);
                        if (nodes != null)
                        {
                            if (nodes.Count > 0)
                            {
                                String faultCode = null;
                                String faultString = null;
                                XmlElement faults = (XmlElement)nodes[0];
                                nodes = faults.GetElementsByTagName("Code");
                                if (nodes != null)
                                {
                                    if (nodes.Count > 0)
                                    {
                                        XmlElement element = (XmlElement)nodes[0];
                                        if (element != null)
                                            faultCode = element.InnerText;
                                    }
                                }
                                nodes = faults.GetElementsByTagName("Reason");
                                if (nodes != null)
                                {
                                    if (nodes.Count > 0)
                                    {
                                        XmlElement element = (XmlElement)nodes[0];
                                        if (element != null)
                                            faultString = element.InnerText;
                                    }
                                }

                                Logger.Log(String.Format("Soap operation not succeeded with reason {0} - {1}", faultCode, faultString), Logger.Verbosity.VERBOSITY_LOW);

                                // Code "Server" and reason "Busy" give "Server, Busy". If both are
                                // empty, control falls through to the generic message below.
                                String s0 = "";
                                if (!String.IsNullOrEmpty(faultCode))
                                    s0 = faultCode;
                                if (!String.IsNullOrEmpty(faultString))
                                {
                                    if (!String.IsNullOrEmpty(s0))
                                        s0 += ", ";
                                    s0 += faultString;
                                }
                                if (!String.IsNullOrEmpty(s0))
                                    return s0;
                            }
                        }
                    }
                    catch (Exception) { }
                }

                // This is reached for any status other than 503, or for a 503 whose body has no
                // fault text or fails to parse.
                return String.Format(exportableMessage ? ErrorMessages.Error_ServerCommunicationFailure : ErrorMessages.Error_OperationFailed, Response.StatusCode);
            }

            // There is no HTTP response and nothing was parsed.
            if (Status == null)
                return ErrorMessages.Error_FailedToGetResponse;
            return String.Format(exportableMessage ? ErrorMessages.Error_ServerCommunicationFailure : ErrorMessages.Error_OperationFailed, Status.StatusMessage);
        }

        /// <summary>
        /// Rad response as multipart message
        /// </summary>
        /// <param name="response">original HttpWebResponse</param>
        /// <param name="filter">handler for elements other than the status ones</param>
        protected void ReadMultipart(HttpWebResponse response, ElementFilter filter)
        {
            using (HttpResponseStream inst = new HttpResponseStream(response))
            {
                //METHOD "CreateMtomReader" ASSIGNS TO XmlDictionaryReader WHOLE STREAM
                //(BASED ON MULTIPART–RELATED MIME TYPE)
                reader = XmlDictionaryReader.CreateMtomReader(inst, Encoding.UTF8, XmlDictionaryReaderQuotas.Max);

                // Setting this lets IsErrorStatus evaluate the status even though statusParsed
                // stays false on this path.
                Multipart = true;
                // One Read exception is tolerated and the loop tries again. A second exception in
                // a row ends the loop, and a successful Read resets the flag.
                Boolean alreadyDidEndOfFile = false;
                while (true)
                {
                    try
                    {
                        if (!reader.Read())
                            break;
                        alreadyDidEndOfFile = false;
                    }
                    catch (Exception ex)
                    {
                        //everything throw after reach to the end of data
                        Logger.Log("XmlDictionaryReader.Read throw exception: " + ex.ToString(), Logger.Verbosity.VERBOSITY_LOW);
                        if (alreadyDidEndOfFile)
                        {
                            Logger.Log("Looks like ending of stream - exit infinite loop", Logger.Verbosity.VERBOSITY_LOW);
                            break;
                        }
                        alreadyDidEndOfFile = true;
                    }

                    // ReadElementContentAsString moves the reader past the element, so the loop
                    // carries on while the next node is also an element. If the filter returns
                    // true, the same test runs again, so the filter must have moved the reader on.
                    while (reader.NodeType == XmlNodeType.Element)
                    {
                        try
                        {
                            Logger.Log(Util.StringValueOrNullStr(reader.LocalName) + " (" + reader.NodeType + ")", Logger.Verbosity.VERBOSITY_HIGH);

                            if ("dmStatus".Equals(reader.LocalName, StringComparison.OrdinalIgnoreCase))
                            {
                                if (Status == null)
                                    Status = new DmStatus();
                                // Leaving the inner loop lets the outer Read step into the
                                // dmStatus children.
                                break;
                            }
                            if ("dmStatusCode".Equals(reader.LocalName, StringComparison.OrdinalIgnoreCase))
                            {
                                // Status must already exist here. The dmStatus branch creates it,
                                // or a constructor set it earlier.
                                Status.StatusCode = reader.ReadElementContentAsString();
                            }
                            else if ("dmStatusMessage".Equals(reader.LocalName, StringComparison.OrdinalIgnoreCase))
                            {
                                Status.StatusMessage = reader.ReadElementContentAsString();
                            }
                            else if (filter == null || !filter.Invoke())
                            {
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            //!!! I know it's bad code, but XmlDictionaryReader has so bad implementation, that there is not possible to create something reasonable ...
                            Logger.Log("Processing1: " + ex, Logger.Verbosity.VERBOSITY_LOW);
                            break;
                        }
                    }
                }
                Logger.Log("Processing of parts done", Logger.Verbosity.VERBOSITY_LOW);
            }
        }

        /// <summary>
        /// Called for each element other than the status ones. Returning false hands control back
        /// to the outer Read.
        /// </summary>
        public delegate Boolean ElementFilter();
    }
}
