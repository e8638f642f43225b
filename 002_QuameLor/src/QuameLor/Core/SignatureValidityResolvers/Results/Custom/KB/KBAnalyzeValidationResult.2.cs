/*
 * Holds a custom validation result whose Data is a JSON text; each time Data is set, the raw text
 * is stored in the base first and then the JSON is read into the To, Cc, Subject and Message
 * properties. A null or empty value is stored but not parsed.
 */
using QuameLor.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace QuameLor.Core.SignatureValidityResolvers.Results.Custom.KB
{
    public class KBAnalyzeValidationResult : CustomValidationResult
    {
        public const String ID = "{KB_ANALYZE}";

        public KBAnalyzeValidationResult(String name, Int32 priority, String data, String buttonText) : base(PluginNames._KB_ANALYZE, name, priority, data, buttonText)
        {
        }       

        public override string Data {
            get {
                return base.Data;
            }
            set {
                base.Data = value;
                if (String.IsNullOrEmpty(value))
                    return;

                try {
                    JObject jsonData = JObject.Parse(value);
                    String data = (String)jsonData["To"];
                    if (!String.IsNullOrEmpty(data))
                        To = data.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
                    data = (String)jsonData["Cc"];
                    if (!String.IsNullOrEmpty(data))
                        Cc = data.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
                    // A missing key sets Subject or Message to null.
                    Subject = (String)jsonData["Subject"];
                    Message = (String)jsonData["Message"];
                }
                catch (Exception) {
                    // Invalid JSON is only logged: the raw text stays in the base, and properties
                    // read before the failure keep their new values.
                    Logger.Log("\"KBAnalyzeValidationResult format parsing error: Data property"+value+"\"", Logger.Verbosity.DEFAULT);
                }
            }
        }
        public String[] To { get; private set; }
        public String[] Cc { get; private set; }
        public String Subject { get; private set; }
        public String Message { get; private set; }
    }
}
