using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Logging;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    /// <summary>
    /// Carries the file and naming choices into PrepareCMS/SignCMS. WAPI is null outside the WAPI
    /// flow, so callers must check it before using it.
    /// </summary>
    public class PrepareCMSInput
    {
        public string ProposedSaveName;
        public string InputFile;
        public bool UsingCurrentPDF;
        public WebAPIData WAPI; //Only set for WAPI-flow

        public bool Detached;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrepareCMSInput"/> class.
        /// </summary>
        public PrepareCMSInput()
        {
        }

        /// <summary>
        /// This constructor is for PrepareCMS/SignCMS used when data is from WAPI.
        /// </summary>
        /// <param name="wapiSignData"></param>
        public PrepareCMSInput(WebAPISignData wapiSignData)
        {
            WAPI = wapiSignData;
            if (wapiSignData != null)
            {
                // The WAPI sign data must already have its PreparedLocalDocument set, because it
                // is read here without a check.
                InputFile = wapiSignData.PreparedLocalDocument.Path;

                // ProposedSaveName stays null when the WAPI input is null or empty.
                if (!string.IsNullOrEmpty(wapiSignData.Input))
                {                    
                    ProposedSaveName = Util.ExtractFileName(wapiSignData.Input, true);
                }
            }
        }      
    }
}
