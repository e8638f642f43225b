/*
 * A WebAPIData variant that needs no download, release or preparation: those overrides do nothing
 * or return null, and the constructor parses output immediately.
 */
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPIGetVersionData : WebAPIData
    {
        public WebAPIGetVersionData(XmlElement task) : base(task, false, null)
        {
            ParseOutput(true);
        }

        public override void ReleaseData()
        {
        }

        public override void Download()
        {
        }

        public override WebAPIBackgroundTaskResult PrepareForProcessing()
        {
            return null;
        }

        /// <summary>
        /// Sets the flag to true and returns it, with no condition checked.
        /// </summary>
        protected override bool CheckNoGUICompliance()
        {
            NoGUICompliant = true;
            return NoGUICompliant;
        }
    }
}
