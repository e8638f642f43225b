/*
 * Parses an XML reply from the certificate service into a numeric error code and message. When no
 * error is reported, it also builds a list of entries, one per TOKEN element.
 * ResponseBase.ParseResponse must run first because it fills the shared document field that the
 * derived constructor then reads. The entries can afterwards be reordered by their TIME text.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using System.Collections.Generic;
using System.Xml;

namespace App.Signing
{
    internal abstract class ResponseBase {
        public int RequestErrorCode { get; private set; } = 0;
        public string RequestErrorMessage { get; private set; }

        protected XmlDocument document;

        protected ResponseBase() { }

        /// <summary>
        /// Loads the reply with external resolution disabled and looks for an error child; a
        /// missing or empty one leaves RequestErrorCode at 0. For "&lt;error&gt;17&lt;/error&gt;"
        /// the code becomes 17, and for non-numeric text such as "abc" it becomes -1. In both cases
        /// the error is logged and the message is read from the faultstring element, or is null
        /// when that element is absent.
        /// </summary>
        protected void ParseResponse(string responseXml)
        {
            document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(responseXml);
            // check for errors
            var error = document.GetFirstChildWithName("error")?.InnerText;
            if (!string.IsNullOrEmpty(error))
            {
                if (int.TryParse(error, out var errorCode))
                {
                    RequestErrorCode = errorCode;
                }
                else
                {
                    Logger.Log("[ParseResponse] Blad API certyfikatu", Logger.Verbosity.Error);
                    RequestErrorMessage = error;
                    RequestErrorCode = -1;
                }
                RequestErrorMessage = document.GetFirstChildWithName("faultstring")?.InnerText;
                Logger.Log($"[ParseResponse] Blad API certyfikatu: {RequestErrorCode} - {RequestErrorMessage}", Logger.Verbosity.Error);
            }
        }
    }

    internal class ErrorListResponse : ResponseBase {
        /// <summary>
        /// Stays null unless the reply carries no error and holds at least one TOKEN element, so
        /// callers must check for null before use.
        /// </summary>
        internal List<ErrorListResponse.ErrorEntry> errors;
        internal class ErrorEntry {
            public string ID { get; private set; }
            public string ErrorSource { get; private set; }
            public string ErrorTime { get; private set; }
            public string SKID { get; private set; }
            public string SKIDPrevious { get; private set; }
            public string SerialPrevious { get; private set; }
            public string RequestNumber { get; private set; }
            public string RejectReason { get; private set; }

            /// <summary>
            /// Each property is null when its matching child element is missing.
            /// </summary>
            internal ErrorEntry(XmlElement elem) {
                ID = elem.GetFirstChildWithName("ID")?.InnerText;
                ErrorSource = elem.GetFirstChildWithName("SOURCE")?.InnerText;
                ErrorTime = elem.GetFirstChildWithName("TIME")?.InnerText;
                SKID = elem.GetFirstChildWithName("SKID")?.InnerText;
                SKIDPrevious = elem.GetFirstChildWithName("SKID_PREVIOUS")?.InnerText;
                SerialPrevious = elem.GetFirstChildWithName("SERIAL_PREVIOUS")?.InnerText;
                RequestNumber = elem.GetFirstChildWithName("REQUEST_NUMBER")?.InnerText;
                RejectReason = elem.GetFirstChildWithName("REASON")?.InnerText;
            }
        }

        public ErrorListResponse(string responseXml) {
            ParseResponse(responseXml);
            // parse possible error descriptions
            if (RequestErrorCode == 0)
            {
                // GetElementsByTagName searches all descendants, so TOKEN elements at any depth
                // are collected.
                var errorsList = document.GetElementsByTagName("TOKEN");
                if (errorsList != null)
                {
                    if (errorsList.Count > 0)
                    {
                        errors = new List<ErrorListResponse.ErrorEntry>();
                        foreach (XmlElement elem in errorsList)
                        {
                            errors.Add(new ErrorEntry(elem));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Compares TIME values as culture-sensitive strings, not as parsed dates. Entries without
        /// a time sort first when ascending and last when descending, so null, "a", "b" becomes
        /// "b", "a", null.
        /// </summary>
        public void SortByErrorTime(bool descending = false) {
            if (errors == null) return;
            if (errors.Count < 2) return;
            errors.Sort((x, y) => {
                int r = 0;
                if (x.ErrorTime == null && y.ErrorTime == null) {
                    return r;
                }
                if (x.ErrorTime != null && y.ErrorTime != null) {
                    r = x.ErrorTime.CompareTo(y.ErrorTime);
                } else {
                    r = x.ErrorTime == null ? -1 : 1;
                }
                return r * (descending ? -1 : 1);
            });
        }
    }
}
