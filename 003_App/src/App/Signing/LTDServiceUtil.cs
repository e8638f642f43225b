using System.Collections.Generic;

namespace App.Signing
{
    /// <summary>
    /// File types of the conversion (LTD) service and the file dialog filter fragment of each
    /// ("|*.ext", appended to a filter description). Dropping the first two characters leaves the
    /// extension with its dot, as Util.ExtractExtension gives it.
    /// </summary>
    internal static class LTDServiceUtil
    {
        public static readonly Dictionary<string, string> FileTypeExtensions = new Dictionary<string, string>
        {
            { "CMS", "|*.p7s" },
            { "XML", "|*.xml" },
            { "602XML", "|*.fo" }
        };
    }
}
