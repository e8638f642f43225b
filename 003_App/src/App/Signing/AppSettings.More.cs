using System;
using QuameLor.Core;

namespace App.Signing
{
    public partial class AppSettings
    {
        private const string CompressLevelValue = "CompressLevel";

        /// <summary>
        /// The level the PDF compression service is asked for: the registry value (a
        /// PDFCompressLevel number), else MEDIUM.
        /// </summary>
        public PDFCompressLevel CompressLevel
        {
            get
            {
                int value = ReadInt(CompressLevelValue, (int)PDFCompressLevel.MEDIUM);
                return Enum.IsDefined(typeof(PDFCompressLevel), value) ? (PDFCompressLevel)value : PDFCompressLevel.MEDIUM;
            }
        }

        /// <summary>
        /// Puts back the program's own timestamp authority after a request that brought its own:
        /// the one configured in the registry with its stored login, else the default TSA.
        /// </summary>
        public void RestoreDefaultTsa()
        {
            string url = RegistrySettings.DocumentSignatures.TSA.URL;
            if (string.IsNullOrEmpty(url))
                Common.DefaultTSA = new TSAParams(Util.GetDefaultTSAURL(), null, null);
            else
                Common.DefaultTSA = new TSAParams(url, RegistrySettings.DocumentSignatures.TSA.User_Direct, RegistrySettings.DocumentSignatures.TSA.Password_Direct);
        }
    }
}
