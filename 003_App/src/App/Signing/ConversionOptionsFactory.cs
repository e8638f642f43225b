using System;
using System.IO;
using QuameLor.LTDService;

namespace App.Signing
{
    /// <summary>
    /// The conversion service's options and input types as the program sends them.
    /// </summary>
    internal static class ConversionOptionsFactory
    {
        /// <summary>
        /// Options of a conversion to the program's default PDF/A version; callers change what
        /// their conversion needs.
        /// </summary>
        internal static ConvertOptions GetConverterOptions()
        {
            return new ConvertOptions { PdfFormat = AppSettings.DefaultPDFAVersion };
        }

        /// <summary>
        /// The service's input type of a file: PDF by its content, the others by extension;
        /// UNKNOWN for any other file.
        /// </summary>
        internal static DocType GetDocType_Detailed(string filePath)
        {
            if (AppSettings.IsPdfFile(filePath))
                return DocType.PDF;
            switch ((Path.GetExtension(filePath) ?? string.Empty).ToLowerInvariant())
            {
                case ".pdf": return DocType.PDF;
                case ".xml": return DocType.XML;
                case ".doc":
                case ".docx":
                case ".rtf": return DocType.MS_WORD;
                case ".xls":
                case ".xlsx": return DocType.MS_EXCEL;
                case ".ppt":
                case ".pptx": return DocType.MS_PWR_PNT;
                case ".odt":
                case ".ods":
                case ".odp": return DocType.ODF;
                case ".eml": return DocType.EML;
                case ".msg": return DocType.MSG;
                case ".p7s":
                case ".p7m": return DocType.CMSPKCS7;
                case ".cer":
                case ".crt": return DocType.CERTIFICATE;
                default: return DocType.UNKNOWN;
            }
        }
    }
}
