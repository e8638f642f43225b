/*
 * Carries barcode form data and result strings, which the FormData constructor resets before any
 * caller sets them.
 */
using System;
using System.Text;

namespace QuameLor.Core.PELDERIA
{
    public class FormBarcodeData : FormData
    {
        public string data;
        public string sType;

        public string sResult;

        public FormBarcodeData() : base()
        {

        }

        public FormBarcodeData(FormData commonData, Uri uri)
            : base(commonData, uri)
        {

        }

        /// <summary>
        /// Runs from each FormData constructor, so every instance starts with these values.
        /// </summary>
        protected override void Reset()
        {
            data = StringCrypt.GetString(StringCrypt.EMPTY_STRING);
            sType = sResult = "";
        }


    }
}
