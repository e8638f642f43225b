/*
 * A custom validation result that keeps the raw data string in its base and also reads it as JSON.
 * Recipients, subject and message are pulled from that JSON into read-only properties. A parse
 * failure is logged and does not throw.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace QuameLor.Core.SignatureValidityResolvers.Results.Custom.KB {
    public class KBAnalyzeValidationResult : CustomValidationResult {
        public const string ID = "{KB_ANALYZE}";
        public KBAnalyzeValidationResult(string name, int priority, string data, string buttonText) : base(ID, name, priority, data, buttonText) {

        }

        public override string Data {
            get {
                return base.Data;
            }
            set {
                base.Data = value;
                // Null or empty data skips parsing, so To, Cc, Subject and Message keep whatever
                // values they already had.
                if (!string.IsNullOrEmpty(value)) {
                    try {
                        JObject dataObj = JObject.Parse(value);

                        string toVal = Convert.ToString(dataObj["to"]);
                        if (!string.IsNullOrEmpty(toVal)) {
                            // Commas and semicolons both split, and empty entries are dropped:
                            // "a@x; b@x," becomes ["a@x", "b@x"].
                            To = toVal.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToArray();
                        }

                        // A missing or empty "cc" leaves Cc unchanged rather than clearing it.
                        toVal = Convert.ToString(dataObj["cc"]);
                        if (!string.IsNullOrEmpty(toVal)) {
                            Cc = toVal.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToArray();
                        }

                        // A missing key gives a null token, which Convert.ToString turns into an
                        // empty string, not null.
                        Subject = Convert.ToString(dataObj["subject"]);
                        Message = Convert.ToString(dataObj["message"]);

                    } catch (Exception) {
                        Core.Logging.Logger.Log("Invalid data for result {KB_ANALYZE} " + value + " exc: ", Core.Logging.Logger.Verbosity.DEFAULT);

                    }
                }
                
            }
        }

        public string[] To { get; private set; }
        public string[] Cc { get; private set; }
        public string Subject { get; private set; }
        public string Message { get; private set; }
    }
}
