/*
 * Reads a certificate-selection task from XML: the base constructor and ParseOutput handle the
 * shared settings, then the optional Format and RevocationCheckSettings children are read. The
 * task has no data to download, prepare or release.
 */
using System;
using System.Xml;

using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;

using SBPDFSecurity;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPIChooseCertData : WebAPIData
    {
        public RevocationCheckSettingsOverride RevocationCheckSettings { get; private set; }
        public bool OutputInJSON { get; private set; }

        public WebAPIChooseCertData(XmlElement task, bool isPartOfBatch, WebAPIBatchData parent) : base(task,isPartOfBatch,parent)
        {
            ParseOutput(true, true);

            // Only the content "JSON", in any case, sets OutputInJSON; a missing Format element or
            // any other value leaves it false.
            XmlElement encryption = task.GetFirstChildWithName("Format");
            if (encryption != null)
            {
                string data = encryption.GetAttribute("content");
                OutputInJSON = "JSON".Equals(data, StringComparison.OrdinalIgnoreCase);
            }

            XmlElement revoke = task.GetFirstChildWithName("RevocationCheckSettings");

            // Without this element, RevocationCheckSettings stays null.
            if (revoke != null)
            {
                RevocationCheckSettings = new RevocationCheckSettingsOverride(revoke);
            }
        }
        public override void Download() { }
        public override WebAPIBackgroundTaskResult PrepareForProcessing() { return null; }
        public override void ReleaseData() { }
        /// <summary>
        /// Always reports the task as not runnable without a GUI and sets the inherited flag to
        /// match.
        /// </summary>
        protected override bool CheckNoGUICompliance()
        {
            NoGUICompliant = false;
            return NoGUICompliant;
        }
    }
}
