/*
 * Holds the settings and results for a certificate request form; mode chooses between creating a
 * request and making a PFX.
 */
using QuameLor.Core.CustomUrlScheme;
using System.Collections.Generic;

namespace QuameLor.Core.PELDERIA
{
    public class FormCertRequestData : FormData
    {
        public int privKeyLen;

        public Dictionary<string, string> attrDict;

        public enum RequestMode
        {
            CreateRequest,
            MakePFX
        }

        public string sResult;

        public string sReq64;
        public string sPub64;
        public string sPrivKeyPass;

        public RequestMode mode;

        public FormCertRequestData() : base()
        {
        }

        public FormCertRequestData(FormData commonData,System.Uri uri) : base(commonData, uri)
        {

        }

        /// <summary>
        /// Runs from the FormData constructor before this class's constructor bodies, so each
        /// instance starts with a 2048 key length, its own empty attribute dictionary and null
        /// result strings.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();

            this.privKeyLen = 2048;
            this.attrDict = new Dictionary<string, string>();
            this.sResult = this.sReq64 = this.sPub64 = this.sPrivKeyPass = null;
        }
    }
}
