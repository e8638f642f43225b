/*
 * Holds state for a certificate request form that builds a request or a PFX, plus a form type for
 * app checks that adds no fields; both pass common data and a URI to FormData.
 */
using System.Collections.Generic;

namespace QuameLor.Core.PELDERIA
{
    public class FormCertRequestData : FormData
    {
        public enum RequestMode
        {
            CreateRequest,
            MakePFX
        }

        public int privKeyLen;
        public Dictionary<string, string> attrDict;
        public string sResult;
        public string sReq64;
        public string sPub64;
        public string sPrivKeyPass;
        public RequestMode mode;

        public FormCertRequestData()
        { }

        public FormCertRequestData(FormData commonData, System.Uri uri)
            : base(commonData, uri)
        { }
        /// <summary>
        /// Runs the base reset first, then restores defaults: a 2048 key length, an empty attribute
        /// dictionary, and cleared outputs and password.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            privKeyLen = 2048;
            attrDict = new Dictionary<string, string>();
            sResult = sReq64 = sPub64  = null;
            sPrivKeyPass = null;
        }
    }

    public class FormCheckAppData : FormData
    {
        public FormCheckAppData()
        { }

        public FormCheckAppData(FormData commonData, System.Uri uri)
            : base(commonData, uri)
        { }
    }
}
