/*
 * Converts between file extensions and MIME type strings in both directions, using two static
 * lookups built from hard-coded switch tables. GetMimeType takes a dotted extension and
 * GetExtension takes a MIME type. Both lower-case their input first, so matching ignores case, and
 * both return null for null, empty or unrecognised input. Each calls Util.CheckInitialized before
 * doing anything else. The two tables are not inverses: several extensions share one MIME type and
 * the reverse lookup picks a single extension for it, so a round trip can change the extension or
 * lose it.
 */
using System;



namespace QuameLor.Core
{
    /// <summary>
    /// Holds no state; both members are static, so callers use them through the class name without
    /// creating an instance.
    /// </summary>
    public class MimeTypeMap
    {

        /// <summary>
        /// Expects the extension with its leading dot, as in ".pdf"; a bare "pdf" matches no case
        /// and yields null.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            // Runs before the empty check, so it is called on every request, including null input.
            Util.CheckInitialized();

            if (string.IsNullOrEmpty(extension))
            {
                return null;
            }

            // Lower-casing lets ".JPG" become ".jpg" and return "image/jpeg"; upper-case case
            // labels would never match.
            string strExt = extension.ToLower();

            switch (strExt)
            {
                case ".crt":
                case ".cer":
                    return "application/x-x509-ca-cert";

                case ".doc":
                    return "application/msword";

                case ".docx":
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";

                case ".jav":
                case ".jar":
                    // These extensions get the generic binary type, which GetExtension has no case
                    // for, so reversing the result gives null.
                    return "application/octet-stream";

                case ".wmv":
                    return "video/x-ms-wmv";

                case ".prc":
                    return "application/x-pilot";

                case ".ma":
                    return "application/mathematica";

                case ".zip":
                    return "application/zip";

                case ".gif":
                    return "image/gif";

                // ".dar" shares the zip type, so passing the result back through GetExtension
                // gives "zip", not "dar".
                case ".dar":
                    return "application/zip";

                case ".mj2":
                case ".mjp2":
                    return "video/mj2";

                // The reverse lookup for this type yields "mov", an extension this method has no
                // case for.
                case ".moov":
                    return "video/quicktime";

                case ".pcx":
                    return "image/x-pcx";

                case ".jpg":
                case ".jpeg":
                case ".jpe":
                    return "image/jpeg";

                case ".mpeg":
                case ".mpe":
                case ".mpg":
                case ".m1v":
                    return "video/mpeg";

                case ".tif":
                case ".tiff":
                    return "image/tiff";

                case ".odp":
                    return "application/vnd.oasis.opendocument.presentation";

                case ".ods":
                    return "application/vnd.oasis.opendocument.spreadsheet";

                case ".odt":
                    return "application/vnd.oasis.opendocument.text";

                case ".pdf":
                    return "application/pdf";

                case ".png":
                    return "image/png";

                case ".swf":
                    return "application/x-shockwave-flash";

                case ".pptx":
                    return "application/vnd.openxmlformats-officedocument.presentationml.presentation";

                case ".chm":
                    return "application/octet-stream";

                case ".sxw":
                    return "application/vnd.sun.xml.writer";

                case ".ai":
                case ".eps":
                case ".ps":
                    return "application/postscript";

                case ".exe":
                case ".dll":
                    return "application/x-msdos-program";

                // ".dot" shares its type with ".doc", so reversing it gives "doc".
                case ".dot":
                    return "application/msword";

                case ".99d":
                case ".p12":
                case ".a3d":
                case ".cpi":
                case ".cpx":
                    return "application/octet-stream";

                case ".txt":
                case ".conf":
                    return "text/plain";

                case ".ace":
                case ".ac2":
                    return "application/x-ace-compressed";

                case ".xmf":
                    return "audio/midi";

                case ".mod":
                    return "audio/mod";

                case ".ico":
                    return "image/vnd.microsoft.icon";

                case ".xlsx":
                    return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

                case ".epl":
                case ".epp":
                    return "application/zip";

                case ".odm":
                    return "application/vnd.oasis.opendocument.text-master";

                // An unknown extension gets the same null result as empty input, so callers cannot
                // tell the two apart.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the extension without a dot unless bIncludeDot is true; the result is null
        /// whenever the type is not listed.
        /// </summary>
        public static string GetExtension(string mimeType, bool bIncludeDot)
        {
            Util.CheckInitialized();

            // Starts null and stays null when no case matches, which the check after the switch
            // relies on.
            string extension = null;

            if (string.IsNullOrEmpty(mimeType))
            {
                return extension;
            }

            var mimeTypeLower = mimeType.ToLower();

            // The switch has no default, so an unlisted type leaves extension null and falls
            // through to the check below.
            switch (mimeTypeLower)
            {
                case "application/x-x509-ca-cert":
                    extension = "crt";
                    break;
                case "application/msword":
                    extension = "doc";
                    break;
                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                    extension = "docx";
                    break;
                case "video/x-ms-wmv":
                    extension = "wmv";
                    break;
                case "application/x-pilot":
                    extension = "prc";
                    break;
                case "application/mathematica":
                    extension = "ma";
                    break;
                case "image/gif":
                    extension = "gif";
                    break;
                case "video/mj2":
                    extension = "mj2";
                    break;
                case "video/quicktime":
                    extension = "mov";
                    break;
                case "image/x-pcx":
                    extension = "pcx";
                    break;
                case "image/jpeg":
                    // One extension is chosen per type: ".jpg", ".jpe" and ".jpeg" all map to this
                    // type, but the reverse gives "jpeg".
                    extension = "jpeg";
                    break;
                case "video/mpeg":
                    extension = "mpeg";
                    break;
                case "image/tiff":
                    extension = "tiff";
                    break;
                case "application/vnd.oasis.opendocument.presentation":
                    extension = "odp";
                    break;
                case "application/vnd.oasis.opendocument.spreadsheet":
                    extension = "ods";
                    break;
                case "application/vnd.oasis.opendocument.text":
                    extension = "odt";
                    break;
                case "application/pdf":
                    extension = "pdf";
                    break;
                case "image/png":
                    extension = "png";
                    break;
                case "application/x-shockwave-flash":
                    extension = "swf";
                    break;
                // This type and the Open XML presentation type below both produce "pptx".
                case "application/vnd.ms-powerpoint":
                    extension = "pptx";
                    break;
                case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                    extension = "pptx";
                    break;
                case "application/vnd.sun.xml.writer":
                    extension = "sxw";
                    break;
                case "application/postscript":
                    // ".ai", ".eps" and ".ps" all map to this type in GetMimeType; only "ai" comes
                    // back.
                    extension = "ai";
                    break;
                case "application/x-msdos-program":
                    // ".exe" and ".dll" share this type, so both reverse to "exe".
                    extension = "exe";
                    break;
                case "text/plain":
                    extension = "txt";
                    break;
                case "application/x-ace-compressed":
                    extension = "ace";
                    break;
                case "audio/midi":
                    // ".xmf" is the only extension GetMimeType maps to this type, so this pair
                    // round-trips unchanged.
                    extension = "xmf";
                    break;
                case "audio/mod":
                    extension = "mod";
                    break;
                case "image/vnd.microsoft.icon":
                    extension = "ico";
                    break;
                // This is the legacy spreadsheet type, so it returns "xls".
                case "application/vnd.ms-excel":
                    // No extension in GetMimeType produces this type, so "xls" can be reached only
                    // from a caller-supplied MIME type.
                    extension = "xls";
                    break;
                case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                    extension = "xlsx";
                    break;
                case "application/zip":
                    // ".zip", ".dar", ".epl" and ".epp" all map to this type, and all reverse to
                    // "zip".
                    extension = "zip";
                    break;
                case "application/vnd.oasis.opendocument.text-master":
                    extension = "odm";
                    break;
            }

            // Returns null when nothing matched, so a caller asking for the dot gets null rather
            // than a lone ".".
            if (string.IsNullOrEmpty(extension))
            {
                return null;
            }

            // Example: "Application/PDF" lowers to "application/pdf", sets "pdf", and returns
            // ".pdf" when bIncludeDot is true or "pdf" when false.
            return (bIncludeDot ? "." : "") + extension;

        }
    }
}
