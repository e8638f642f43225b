/*
 * Holds one anonymize form request. The base constructor runs Reset and copies the shared request
 * fields, then this constructor Base64-decodes the text of the first response-data element into
 * PDFData. Result and Output keep their Reset values until other code fills them.
 */
using QuameLor.Core.CustomUrlScheme;
using System;
using System.Text;
using System.Xml;

namespace QuameLor.Core.PELDERIA
{
    public class FormAnonymizeData : FormData
    {
        public FormAnonymizeData(FormData commonData, Uri uri, XmlElement root)
            : base(commonData, uri)
        {
            if (root == null)
            {
                return;
            }

            XmlNodeList l = root.GetElementsByTagName(StringCrypt.GetString(StringCrypt.RESP_DATA));
            if (l != null)
            {
                if (l.Count > 0)
                {
                    if (l[0] != null)
                    {
                        XmlElement e = l[0] as XmlElement;

                        // Convert.FromBase64String throws FormatException on malformed text, and
                        // that exception leaves this constructor.
                        PDFData = Convert.FromBase64String(e.InnerText);
                    }
                }
            }
        }

        private byte[] PDFDataField;

        public byte[] PDFData
        {
            get
            {
                return PDFDataField;
            }
            private set
            {
                PDFDataField = value;
            }
        }

        public CUSResult Result;
        public byte[] Output;

        /// <summary>
        /// Called from the FormData constructor before this constructor's body runs, so every
        /// instance starts with Result set to ERROR.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            PDFData = null;
            Output = null;
            Result = CUSResult.ERROR;
        }
    }
}
