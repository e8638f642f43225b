// Placeholder stand-in for the hidden strings: the PELDERIA forms read their texts from a hidden
// string set by named number. None is decoded here; the names are numbered in order and each
// number gives the stable placeholder "S" + number.
using System.Globalization;

namespace QuameLor.Core.PELDERIA
{
    internal static class StringCrypt
    {
        internal const int AUTH_TOKEN = 1;
        internal const int BEHAVIOR = 2;
        internal const int CAMERA = 3;
        internal const int COLON = 4;
        internal const int DOCUMENT_ID = 5;
        internal const int DPI = 6;
        internal const int EMPTY_STRING = 7;
        internal const int FILETYPE = 8;
        internal const int FILTER = 9;
        internal const int FORM_URL = 10;
        internal const int GET = 11;
        internal const int IMAGE = 12;
        internal const int LOCATION = 13;
        internal const int MAX_HEIGHT = 14;
        internal const int MAX_WIDTH = 15;
        internal const int PREVIEW = 16;
        internal const int PREVIEW_DATA = 17;
        internal const int PREVIEW_DATA_LEN = 18;
        internal const int PREVIEW_DOWNLOAD_EXC = 19;
        internal const int REASON = 20;
        internal const int RESP_DATA = 21;
        internal const int RESP_URL = 22;
        internal const int SCAN = 23;
        internal const int SIGN_DATA = 24;
        internal const int SLASHES = 25;
        internal const int TRACEPARENT = 26;
        internal const int TRUE = 27;
        internal const int TYPE = 28;
        internal const int URI = 29;

        /// <summary>
        /// The placeholder of the string numbered id, e.g. 3 gives "S3".
        /// </summary>
        internal static string GetString(int id)
        {
            return "S" + id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
