/*
 * Base for service responses: it keeps the HTTP response, the parsed status and whether a reply
 * was received, and turns them into an OK check and an error text. Subclasses build it from an
 * HTTP response, a ready PollResult or the reply's XML element, or stream an MTOM multipart reply
 * through ReadMultipartResponse with a per-element handler. IsOk depends on which path was taken:
 * it succeeds only when a reply was received or read as multipart, no HttpWebResponse is held, and
 * the status code is "1000". GetErrorMessage prefers details from a held HTTP response over
 * Status.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Xml;
using QuameLor.ISDS;
using QuameLor.Core;

namespace DocumentSigning {
	public abstract class IsdsResponse {
		#region CONSTANTS

		private const string StatusTag = "dmStatus";
		private const string StatusCodeTag = "dmStatusCode";
		private const string StatusMessageTag = "dmStatusMessage";

		#endregion /CONSTANTS

		#region PROPERTIES
		
		/// <summary>
		/// Set only by the XmlElement constructor (for a non-null element) and by ResetWithError;
		/// IsOk checks it.
		/// </summary>
		private bool responseReceived;
		public HttpWebResponse Response;
		public PollResult Status;
		protected XmlDictionaryReader reader;

		// Multipart response
		private bool multipart;
		public bool Multipart {
			get {
				return multipart;
			}
			private set {
				multipart = value;
			}
		}

		#endregion /PROPERTIES

		#region FUNCTIONS

		#region CONSTRUCTORS

		public IsdsResponse() { }
		
		/// <summary>
		/// A non-SOAP reply gets a Status that has only a message; otherwise Status stays null.
		/// Response stays set, so IsOk returns false for objects built here.
		/// </summary>
		public IsdsResponse( HttpWebResponse response ) {
			Response = response;
			// 1) HTML page with error page - expired session?
			if ( IsSessionExpired() ) {
				Status = new PollResult{ Message = ErrorMessages.Error_SessionExpired };
			}
		}

		public IsdsResponse( PollResult status ) {
			Status = status;
		}

		/// <summary>
		/// serviceStatus is preferred over dmStatus, and only the first match is read. With neither
		/// present, Status stays null while responseReceived is true, so IsOk returns false.
		/// </summary>
		public IsdsResponse( XmlElement element ) {
			if ( element == null ) {
				return;
			}
			// Signalize response was successful
			responseReceived = true;
			XmlNodeList statusList = element.GetElementsByTagName( "serviceStatus", "" );
			if ( !Util.IsNullOrEmpty( statusList ) ) { // expected base.status service status structure for all service responses
				XmlElement statusNode = ( XmlElement )statusList[ 0 ];
				// Parse service status
				Status = new PollResult{
					Code = IsdsService.GetElementText( statusNode, "serviceCode", "" ),
					Message = IsdsService.GetElementText( statusNode, "serviceMessage", "" )
				};
			} else { // try base.status operation service status structure instead
				statusList = element.GetElementsByTagName( "dmStatus", "" );
				if ( !Util.IsNullOrEmpty( statusList ) ) {
					XmlElement statusNode = ( XmlElement )statusList[ 0 ];
					// Parse operation service status
					Status = new PollResult{
						Code = IsdsService.GetElementText( statusNode, "dmStatusCode", "" ),
						Message = IsdsService.GetElementText( statusNode, "dmStatusMessage", "" )
					};
				}
			}
		}
		
		#endregion /CONSTRUCTORS

		#region RESPONSE status handling

		/// <summary>
		/// Clearing Response and writing code "1000" makes IsOk return true.
		/// </summary>
		protected void ResetWithError() {
			// Signalize response was successful
			responseReceived = true;
			// Hack: Pretend that service returned status 'Success, code 1000'
			Response = null;
			Status = new PollResult{ Code = "1000", Message = "OK" };
		}

		/// <summary>
		/// Test for success return code 
		/// </summary>
		/// <returns>true if successfull</returns>
		public virtual bool IsOk() {
			// Multipart lets an MTOM-read response pass this check even though responseReceived
			// was never set. A null Status or any code other than exactly "1000" then gives false.
			if ( responseReceived || Multipart ) {
				// Check for service protocol
				if ( null == Response ) {
					return "1000".Equals( Status?.Code );
				}
			}
			return false;
		}

		public bool IsSessionExpired() {
			return Response != null && !IsdsService.IsSoapResponse( Response );
		}

		/// <summary>
		/// Checks in order: a Base64 payload in the WWW-Authenticate header, then fault details of
		/// a 503 reply, then the HTTP status code. Without a Response it uses Status.Message, and
		/// without either it returns a fixed message. loginFailure swaps the format for a Login
		/// failed text.
		/// </summary>
		public string GetErrorMessage( bool loginFailure = false ) {
			if ( null != Response ) {
				// Check expected Basic Authentication at STS, including ?base64?<credential = login:expiration:code>?SignInResponse?<Password = login:expiration:code> - [ResponseStatus.okInfo]
				string header = Response.Headers.Get( "WWW-Authenticate" );
				if ( !String.IsNullOrEmpty( header ) ) {
					// Keeps the text after the third '?' and before the last '?'. That text is
					// expected to be Base64; when it is not, the messages below are used instead.
					int startIndex = Util.FindNthOccurence( header, '?', 3 );
					// With no usable index (0 or below), the front of the header is left
					// untrimmed.
					if ( startIndex > 0 ) {
						header = header.Substring( startIndex + 1 );
					}
					int endIndex = header.LastIndexOf( '?' );
					if ( endIndex > 0 ) {
						header = header.Substring( 0, endIndex );
					}
					// Expect Base64 data
					try {
						// Invalid Base64 throws FormatException, which falls through to the 503
						// check instead of returning.
						return String.Format( loginFailure ? "Login failed: {0}" : ErrorMessages.Error_ServerErrorMessage, Encoding.UTF8.GetString( Convert.FromBase64String( header ) ) );
					} catch ( FormatException ) { }
				}
				//2) 503 Service Unavailable
				if ( Response.StatusCode == HttpStatusCode.ServiceUnavailable ) {
					// Any load, lookup or cast failure here is swallowed, and the generic
					// status-code message below is used.
					try {
						XmlDocument document = new XmlDocument();
						document.Load( Response.GetResponseStream() );
						XmlNodeList detailList = document.GetElementsByTagName( "detail", "http://schemas.microsoft.com/exchange/services/2006/types" );
						if ( null != detailList ) {
							if ( detailList.Count > 0 ) {
								XmlElement detailNode = ( XmlElement )detailList[ 0 ];
								string code = null; // code
								string message = null; // message (description)
								detailList = detailNode.GetElementsByTagName( "ResponseCode" );
								if ( null != detailList ) {
									if ( detailList.Count > 0 ) {
										XmlElement subNode = ( XmlElement )detailList[ 0 ];
										if ( null != subNode ) {
											code = subNode.InnerText;
										}
									}
								}
								detailList =detailNode.GetElementsByTagName("Message");
								if (null != detailList)
								{
									if (detailList.Count > 0)
									{
										XmlElement subNode = (XmlElement)detailList[0];
										if (null != subNode)
										{
											message = subNode.InnerText;
										}
									}
								}
								Logger.Log( string.Format( "Service returned (Code, Message, Description): >>> {0} {1}", code, message ), Logger.Verbosity.NORMAL );
								// Joins the parts: code "E1" and message "busy" give "E1 : busy".
								// Only one part present gives just that part; with neither,
								// control falls through.
								String result = "";
								if ( !string.IsNullOrEmpty(code) ) {
									result = code;
								}
								if (!string.IsNullOrEmpty(message) ) {
									if ( !string.IsNullOrEmpty(result) ) {
										result += " : ";
									}
									result += message;
								}
								if ( !string.IsNullOrEmpty(result) ) {
									return result;
								}
							}
						}
					} catch ( Exception ) { }
				}
				// Unknown reason
				return String.Format( loginFailure ? "Login failed: {0}" : ErrorMessages.Error_OperationFailed, Response.StatusCode );
			} else if ( null != Status ) { // Service status
				return String.Format( loginFailure ? "Login failed: {0}" : ErrorMessages.Error_OperationFailed, Status.Message );
			}
			return ErrorMessages.Error_FailedToGetResponse;
		}
		#endregion /RESPONSE status handling

		#region MTOM HANDLING

		/// <summary>
		/// Wraps the HTTP reply in an MTOM reader and walks it node by node. The outer loop calls
		/// Read; the inner loop handles consecutive element nodes. serviceStatus creates Status if
		/// needed and returns to Read, serviceCode and serviceMessage fill Status, and any other
		/// element goes to the handler.
		/// </summary>
		protected void ReadMultipartResponse( HttpWebResponse response, ElementHandler handler ) {
			using ( HttpResponseStream stream = new HttpResponseStream( response ) ) {
				// MTOM response
				reader = XmlDictionaryReader.CreateMtomReader( stream, Encoding.UTF8, XmlDictionaryReaderQuotas.Max );
				Multipart = true;
				// begin parsing
				bool readFailed = false;
				while ( true ) {
					try {
						// A Read exception is logged and tolerated once. A second failure in a row
						// ends parsing, and a successful Read resets the flag.
						if ( !reader.Read() ) {
							break;
						}
						readFailed = false;
					} catch ( Exception readException ) {
						Logger.Log( "Mtom handler exception: " + readException.ToString(), Logger.Verbosity.NORMAL );
						// Second exception encountered in a row
						if ( readFailed ) {
							Logger.Log( "Failed to parse MTOM response (dual exception)...", Logger.Verbosity.NORMAL );
							break;
						} else {
							readFailed = true;
						}
					}

					// ReadElementContentAsString moves past the element, so the inner loop
					// continues when the next node is another element. A handler returning true is
					// expected to move the reader too, since otherwise the same node is tested
					// again.
					while ( reader.NodeType == XmlNodeType.Element ) {
						try {
							Logger.Log( Util.StringValueOrNullStr( reader.LocalName ) + " >>>", Logger.Verbosity.FULL );
							// handle service status
							if ( "serviceStatus".Equals( reader.LocalName, StringComparison.OrdinalIgnoreCase ) ) {
								if ( Status == null ) {
									Status = new PollResult();
								}
								break;
							} else if ( "serviceCode".Equals( reader.LocalName, StringComparison.OrdinalIgnoreCase ) ) {
								Status.Code = reader.ReadElementContentAsString();
							} else if ( "serviceMessage".Equals( reader.LocalName, StringComparison.OrdinalIgnoreCase ) ) {
								Status.Message = reader.ReadElementContentAsString();
								// handle service specific content type
							} else if ( null != handler ) {
								if ( !handler() ) {
									break;
								}
							}
						} catch ( Exception parseException ) {
							Logger.Log( "Error parsing MTOM response #" + parseException, Logger.Verbosity.NORMAL );
							// Any exception here ends only the inner loop; the outer loop resumes
							// with the next Read.
							break;
						}
					}
				}

				Logger.Log( "MTOM status: {" + Status?.Code + "} {" + Status?.Message + "}", Logger.Verbosity.FULL );
			}
		}

		/// <summary>
		/// Returning false hands control back to the outer Read loop.
		/// </summary>
		public delegate bool ElementHandler();

		#endregion /MTOM HANDLING
		#endregion /FUNCTIONS
	}
}
