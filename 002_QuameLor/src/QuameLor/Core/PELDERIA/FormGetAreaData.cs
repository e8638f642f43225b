/*
 * Holds a get-area request. The text of the first response-data element is Base64-decoded into
 * PDFData. Public fields for a page number, X and Y coordinate pairs, a field id and a result are
 * left for other code to set.
 */
using QuameLor.Core.CustomUrlScheme;
using System;
using System.Text;
using System.Xml;

namespace QuameLor.Core.PELDERIA
{
    public class FormGetAreaData : FormData
    {
        /// <summary>
        /// The implicit base() call still runs FormData's parameterless constructor, and that
        /// constructor calls Reset.
        /// </summary>
        public FormGetAreaData()
        {

        }

        public FormGetAreaData(FormData commonData, Uri uri, XmlElement root)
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

                        PDFData = Convert.FromBase64String(e.InnerText);
                    }
                }
            }
        }

        public byte[] PDFData;
        public string WebAPI_Path;

        public int Page;
        public double X1, X2, Y1, Y2;

        public string EmptySignatureFieldId;
        public string SignedFile;

        /// <summary>
        /// Field initializers run before the base constructor, so Result is ERROR from the moment
        /// the object is created.
        /// </summary>
        public CUSResult Result = CUSResult.ERROR;
    } // class FormGetAreaData
}
