/*
 * An exception that carries a PDFNetException. ToString returns the wrapped exception's text, or
 * an empty string when null was passed in.
 */
using System;
using pdftron.Common;
using QuameLor.Core;

namespace DocumentSigning
{
    public class PdfNetWrapperException : Exception
    {
        private PDFNetException mPDFNetEx;

        public PdfNetWrapperException(PDFNetException ex)
        {
            this.mPDFNetEx = ex;
        }

        public override string ToString()
        {
            if (mPDFNetEx != null)
            {
                return this.mPDFNetEx.ToString();
            }
            return "";
        }
    }
}
