/*
 * Translates between file extensions and MIME type strings in both directions, using two
 * hard-coded switch tables in static methods that share no state. GetMimeType lowercases the
 * extension, adds a leading dot when it is missing, and looks it up. GetExtension lowercases the
 * MIME type, looks it up, and can put a dot in front of the result. Both return null for null,
 * empty or unlisted input instead of throwing. The two tables are not inverses: many extensions
 * share one type and the reverse table picks only one of them, so a round trip can change the
 * extension, as '.jpg' coming back as '.jpe'.
 */
namespace QuameLor.Core
{
    /// <summary>
    /// Class mapping MIME types to extensions
    /// </summary>
    public class MimeTypeMap
    {
        #region Public methods
        /// <summary>
        /// Get MIME type associated with passed AnsiString extension (i.e. returns 'image/gif' for '.gif' and 'gif').
        /// </summary>
        public static string GetMimeType(string extension, Mode mode = Mode.General)
        {
            // string.IsNullOrEmpty covers both null and "", so ToLower below is never called on
            // null. Whitespace does not count as empty: " " passes this check, becomes ". " and
            // falls to the default case, which returns null.
            if (string.IsNullOrEmpty(extension))
            {
                // Missing input gets null rather than an exception or a fallback type. The default
                // case gives the same null for an unknown extension, so callers cannot tell the
                // two apart.
                return null;
            }

            // Lowercasing lets 'GIF', 'Gif' and 'gif' reach the same label. For the same reason
            // every case label below must be lowercase, because an uppercase label could never
            // match.
            var extentionInLower = extension.ToLower();

            // Brings the input to the dotted form the labels use, testing only the first
            // character. 'gif' gains a dot and '.gif' is kept. '..gif' is kept unchanged and
            // matches nothing. A whole file name such as 'photo.gif' does not start with a dot, so
            // it becomes '.photo.gif' and returns null; callers must pass the extension alone.
            if (!extentionInLower.StartsWith((".")))
            {
                // Worked example: 'PNG' is lowercased to 'png', gains the dot here to become
                // '.png', and the switch returns 'image/png'.
                extentionInLower = (".") + extentionInLower;
            }

            // Every label is a dot followed by lowercase text, matching the normalised input. The
            // compiler rejects duplicate case labels, so each extension maps to exactly one type,
            // although many extensions share a type. A new entry must follow the same
            // dot-and-lowercase form. If GetExtension should resolve the new type, it also needs a
            // label there.
            switch (extentionInLower)
            {
                case ".323": return "text/h323";
                case ".3g2": return "video/3gpp2";
                // '.3gp' and '.3gpp' return the same type, which GetExtension maps back only to
                // '3gp'. A '.3gpp' round trip therefore ends as '.3gp'.
                case ".3gp": return "video/3gpp";
                case ".3gpp": return "video/3gpp";
                case ".7z": return "application/x-7z-compressed";
                case ".aa": return "audio/audible";
                case ".aax": return "audio/vnd.audible.aax";
                case ".ac3": return "audio/ac3";
                // '.acc' and '.adts' share audio/x-aac, which GetExtension turns back into 'acc'.
                case ".acc": return "audio/x-aac";
                case ".acp": return "audio/x-mei-aac";
                case ".adts": return "audio/x-aac";
                // '.aif', '.aifc' and '.aiff' share one type, and the reverse table gives 'aif'
                // for it.
                case ".aif": return "audio/x-aiff";
                case ".aifc": return "audio/x-aiff";
                case ".aiff": return "audio/x-aiff";
                case ".apk": return "application/vnd.android.package-archive";
                case ".appcache": return "text/cache-manifest";
                // text/plain is also returned for '.bat', '.java', '.text', '.txt' and '.xaml'.
                // GetExtension resolves text/plain to 'asc', so passing back the type obtained for
                // '.txt' yields '.asc', not '.txt'.
                case ".asc": return "text/plain";
                case ".asf": return "video/x-ms-asf";
                case ".asx": return "video/x-ms-asf";
                case ".aud": return "audio/vnd.audible.aax";
                case ".aup": return "audio/x-coolpro";
                case ".au": return "audio/basic";
                case ".avi": return "video/x-msvideo";
                // application/octet-stream is the shared answer for many unrelated extensions
                // here, including '.bin', '.cs', '.h' and '.sql'. The reverse table maps it only
                // to 'bak', so GetExtension(GetMimeType("bin"), true) is '.bak'.
                case ".bak": return "application/octet-stream";
                case ".bat": return "text/plain";
                case ".bin": return "application/octet-stream";
                case ".bmp": return "image/x-ms-bmp";
                case ".cab": return "application/vnd.ms-cab-compressed";
                // '.catpart' and '.step' return a type with uppercase letters. GetExtension
                // lowercases its input and has no label for the lowercased form, so it returns
                // null for that type. The same holds for the mixed-case types of '.qcp', '.skc'
                // and '.skt', and for the macro-enabled types of '.pptm', '.sldm', '.xlam' and
                // '.xlsb'.
                case ".catpart": return "application/STEP";
                case ".cci": return "application/x-cci";
                case ".cda": return "application/x-cda";
                case ".cdf": return "application/x-netcdf";
                case ".cdr": return "application/x-coreldraw";
                case ".cer": return "application/x-x509-ca-cert";
                case ".cfg": return "application/x-cfg";
                case ".cgm": return "application/x-cgm";
                case ".chk": return "application/x-chk";
                case ".class": return "application/java-vm";
                case ".cmx": return "image/x-cmx";
                // '.com', '.dll' and '.exe' share one type, which GetExtension maps back to 'com'.
                case ".com": return "application/x-msdownload";
                case ".cpp": return "application/octet-stream";
                case ".cpio": return "application/octet-stream";
                case ".csh": return "application/x-csh";
                case ".cs": return "application/octet-stream";
                case ".csr": return "application/x-csr";
                case ".cti": return "application/x-mscti";
                // '.crl' returns the same type as '.p7s', and GetExtension resolves that type to
                // 'crl'. A '.p7s' round trip therefore ends as '.crl'.
                case ".crl": return "application/pkcs7-signature";
                case ".css": return "text/css";
                // '.dcr', '.dir' and '.dxr' share a type that maps back to 'dcr'.
                case ".dcr": return "application/x-director";
                case ".dcm": return "application/dicom";
                case ".dic": return "text/x-c";
                // '.dif' and '.dv' share video/x-dv, whose reverse is 'dif'.
                case ".dif": return "video/x-dv";
                case ".dir": return "application/x-director";
                case ".djv": return "image/vnd.djvu";
                case ".dll": return "application/x-msdownload";
                case ".dms": return "application/octet-stream";
                // '.doc', '.dot' and '.w6w' share one type, which GetExtension maps back to 'doc'.
                case ".doc": return "application/msword";
                // GetExtension has no label for the open-XML types returned for '.docx', '.pptx'
                // and '.xlsx', so it returns null for each of them.
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case ".dot": return "application/msword";
                case ".dra": return "audio/vnd.dra";
                case ".dsp": return "audio/vnd.dsp";
                case ".dtb": return "application/x-dtbook+xml";
                case ".dtd": return "application/xml-dtd";
                case ".dts": return "audio/vnd.dts";
                case ".dtshd": return "audio/vnd.dts.hd";
                case ".dv": return "video/x-dv";
                case ".dvi": return "application/x-dvi";
                case ".dwg": return "image/vnd.dwg";
                case ".dxf": return "image/vnd.dxf";
                case ".dxr": return "application/x-director";
                // '.eml', '.mhtml' and '.nws' share message/rfc822, which maps back to 'eml'.
                case ".eml": return "message/rfc822";
                case ".emz": return "application/x-msmediaview";
                case ".eol": return "audio/vnd.digital-winds";
                case ".eot": return "application/vnd.ms-fontobject";
                case ".eps": return "application/postscript";
                case ".epub": return "application/epub+zip";
                case ".etx": return "text/x-setext";
                case ".evy": return "application/x-envoy";
                case ".exe": return "application/x-msdownload";
                case ".f4v": return "video/x-f4v";
                // '.f5' and '.f5l' share a type whose reverse is 'f5'.
                case ".f5": return "application/x-makeself";
                case ".f5l": return "application/x-makeself";
                case ".fli": return "video/x-fli";
                case ".flv": return "video/x-flv";
                case ".flac": return "audio/x-flac";
                case ".fls": return "application/octet-stream";
                case ".ft": return "audio/vnd.dts";
                case ".gdl": return "model/vnd.gdl";
                case ".gif": return "image/gif";
                case ".gsm": return "audio/x-gsm";
                case ".gss": return "application/gss";
                case ".gz": return "multipart/x-gzip";
                // Hyphenated extensions such as '.gz-e' and '.gzip-e' need no special handling,
                // because the switch compares whole strings. GetExtension maps each of their types
                // back to the same hyphenated text.
                case ".gz-e": return "application/gzip-encrypted";
                case ".gzip-e": return "application/x-gzip-encrypted";
                case ".h261": return "video/h261";
                case ".h263": return "video/h263";
                case ".h264": return "video/h264";
                case ".h": return "application/octet-stream";
                case ".htc": return "text/x-component";
                case ".htm": return "text/html";
                case ".htt": return "text/webviewhtml";
                case ".hdf": return "application/x-hdf";
                case ".hdd": return "application/x-hdd";
                case ".hlp": return "application/winhlp";
                case ".hpp": return "application/octet-stream";
                case ".hqx": return "application/mac-binhex40";
                case ".hta": return "application/hta";
                case ".ico": return "image/x-icon";
                case ".ief": return "image/ief";
                // '.iges' and '.igs' share model/iges, which maps back to 'iges'.
                case ".iges": return "model/iges";
                case ".igs": return "model/iges";
                case ".iii": return "application/x-iphone";
                case ".ims": return "application/vnd.ms-ims";
                case ".is3": return "application/x-is3";
                case ".ise": return "application/x-ise";
                case ".iso": return "application/x-iso9660-image";
                case ".jar": return "application/java-archive";
                case ".java": return "text/plain";
                // '.jpe', '.jpeg' and '.jpg' all give image/jpeg. GetExtension answers 'jpe' for
                // that type, so GetExtension(GetMimeType("jpg"), true) is '.jpe'.
                case ".jpe": return "image/jpeg";
                case ".jpeg": return "image/jpeg";
                case ".jpg": return "image/jpeg";
                case ".jpgv": return "video/jpeg";
                case ".js": return "application/javascript";
                case ".json": return "application/json";
                // '.la' and '.lvp' share a type whose reverse is 'la'.
                case ".la": return "audio/vnd.lucent.voice";
                case ".lam": return "audio/x-liveaudio";
                case ".lcad": return "application/x-labcad";
                case ".lha": return "application/x-lha";
                case ".live": return "video/vnd.nokia.live-video";
                case ".lit": return "application/x-ms-reader";
                case ".lmp": return "application/x-gtarcd.lmp";
                case ".lrm": return "application/x-olpc-launcher";
                // '.lsf' and '.lsx' share video/x-la-asf, which maps back to 'lsf'.
                case ".lsf": return "video/x-la-asf";
                case ".lsx": return "video/x-la-asf";
                case ".lvp": return "audio/vnd.lucent.voice";
                case ".lzh": return "application/octet-stream";
                case ".lzx": return "application/x-lzx";
                // video/mpeg is returned for '.m1v', '.m2v', '.mpeg', '.mpe' and '.mpg'. The
                // reverse table maps it to 'm1v', so all five come back as '.m1v'.
                case ".m1v": return "video/mpeg";
                case ".m2a": return "audio/mpeg";
                case ".m2v": return "video/mpeg";
                case ".mcd": return "application/vnd.mcd";
                case ".mct": return "application/mathcad";
                case ".mka": return "audio/x-matroska";
                // '.mks' and '.mk3d' share one video type, which GetExtension maps to 'mks'.
                // '.mka' has a separate audio type and maps back to itself.
                case ".mks": return "video/x-matroska";
                case ".mk3d": return "video/x-matroska";
                case ".mmf": return "application/x-smaf";
                case ".mng": return "video/x-mng";
                case ".mhtml": return "message/rfc822";
                case ".mid": return "audio/midi";
                case ".mv": return "application/x-macromedia-versions";
                // '.m4a' returns audio/mp4, which GetExtension maps back to 'm4a', so this entry
                // round-trips unchanged.
                case ".m4a": return "audio/mp4";
                case ".mp": return "application/x-ms-mp4-protected";
                case ".m4p": return "application/x-m4p";
                // video/mp4 comes from '.mp4', '.mp4v' and '.mpg4', and the reverse is 'mp4'.
                // '.mp4' round-trips unchanged, while the other two come back as '.mp4'.
                case ".mp4": return "video/mp4";
                case ".mp2": return "audio/mpeg";
                case ".mp2a": return "audio/mpeg";
                // audio/mpeg comes from '.m2a', '.mp2', '.mp2a' and '.mp3'. GetExtension maps it
                // to 'm2a', so an '.mp3' round trip ends as '.m2a'.
                case ".mp3": return "audio/mpeg";
                case ".mp4v": return "video/mp4";
                case ".mp5": return "autio/x-mpeg";
                // '.m4v' returns video/m4v, which GetExtension maps to 'm4e'. GetExtension gives
                // 'm4v' only for the label video/x-m4v, a type this table never returns.
                case ".m4v": return "video/m4v";
                case ".m4e": return "video/mpeg4";
                case ".mpeg": return "video/mpeg";
                case ".mpe": return "video/mpeg";
                case ".mpg": return "video/mpeg";
                case ".mpa": return "audio/x-mpeg";
                case ".mps": return "video/x-mpeg";
                case ".movie": return "video/x-sgi-movie";
                // '.mov' and '.qt' share one type, which GetExtension maps to 'qt'.
                case ".mov": return "video/quicktime";
                case ".mpg4": return "video/mp4";
                // '.msg' and '.pst' share a type whose reverse is 'msg'.
                case ".msg": return "application/vnd.ms-outlook";
                case ".mseq": return "application/vnd.mseq";
                case ".mscml": return "application/mediaservercontrol+xml";
                case ".msts": return "application/octet-stream";
                case ".mst": return "application/x-msdara";
                case ".msp": return "application/x-msp";
                case ".mty": return "application/x-mty";
                // '.emz' and '.mvb' share a type, which GetExtension maps back to 'emz'.
                case ".mvb": return "application/x-msmediaview";
                case ".mw": return "application/x-mw";
                // '.mxml' and '.xhvml' share application/xv+xml, whose reverse is 'mxml'.
                case ".mxml": return "application/xv+xml";
                // '.cdf' and '.nc' share application/x-netcdf, which maps back to 'cdf'.
                case ".nc": return "application/x-netcdf";
                case ".nuv": return "video/vnd.nokia.interleaved-multimedia";
                case ".nws": return "message/rfc822";
                case ".o": return "application/x-object";
                case ".oda": return "application/oda";
                case ".oga": return "audio/ogg";
                // '.oga', '.ogg' and '.spx' return audio/ogg, which maps back to 'oga'.
                // GetExtension gives 'ogg' only for application/ogg and application/x-ogg. '.ogx'
                // returns application/ogg here, so '.ogx' round-trips to '.ogg'.
                case ".ogg": return "audio/ogg";
                case ".ogv": return "video/ogg";
                case ".ogx": return "application/ogg";
                case ".omc": return "application/x-omc";
                case ".omcd": return "application/x-omcdatamaker";
                case ".omcr": return "application/x-omcregerator";
                // '.one' and '.onea' share application/onenote, whose reverse is 'one'.
                case ".one": return "application/onenote";
                case ".onea": return "application/onenote";
                case ".oxps": return "application/oxps";
                case ".otf": return "application/font-otf";
                case ".p7b": return "application/x-pkcs7-certificates";
                case ".p10": return "application/pkcs10";
                // '.p12' and '.pfx' return two distinct strings, application/pkcs12 and
                // application/x-pkcs12. GetExtension has a separate label for each, so both
                // round-trip to their own extension.
                case ".p12": return "application/pkcs12";
                case ".pfx": return "application/x-pkcs12";
                case ".pki": return "application/pkixcmp";
                case ".pko": return "application/x-passkey";
                case ".pm": return "application/x-perl";
                case ".pae": return "application/x-portable-executable";
                case ".pbm": return "image/x-portable-bitmap";
                case ".pc": return "application/x-pem-file";
                case ".pgm": return "image/x-portable-graymap";
                case ".pict": return "image/x-pict";
                case ".pkg": return "application/octet-stream";
                case ".pl": return "text/x-perl";
                case ".pnm": return "image/x-portable-anymap";
                case ".png": return "image/png";
                // '.pot', '.pps', '.ppt' and '.ppz' each return a different type string, and
                // GetExtension has a label for each. All four map back to themselves.
                case ".pot": return "application/vnd.mspowerpoint";
                case ".ppm": return "image/x-portable-pixmap";
                case ".pps": return "application/vnd.ms-powerpoint";
                case ".prf": return "application/pics-rules";
                case ".properties": return "text/x-properties";
                case ".ppt": return "application/x-mspowerpoint";
                case ".pptx": return "application/vnd.openxmlformats-officedocument.presentationml.presentation";
                case ".ppz": return "application/mspowerpoint";
                case ".pptm": return "application/vnd.ms-powerpoint.presentation.macroEnabled.12";
                case ".prg": return "text/x-prg";
                case ".ps": return "application/ps";
                case ".pst": return "application/vnd.ms-outlook";
                case ".pub": return "application/x-mspublisher";
                // '.p7c' returns application/x-pkcs7-mime and '.p7m' returns
                // application/pkcs7-mime, and GetExtension maps both to 'p7c'. '.p7a' and '.spc'
                // share application/x-pkcs7-signature, which maps back to 'p7a'.
                case ".p7c": return "application/x-pkcs7-mime";
                case ".p7a": return "application/x-pkcs7-signature";
                case ".p7m": return "application/pkcs7-mime";
                case ".p7s": return "application/pkcs7-signature";
                case ".pyc": return "application/x-mspyc";
                case ".qt": return "video/quicktime";
                case ".qcp": return "audio/QCELP";
                case ".r3t": return "text/vnd.radisys.msml-basic-layout";
                // '.ra', '.ram', '.rmm' and '.rmp' share audio/x-pn-realaudio, which maps back to
                // 'ra'.
                case ".ra": return "audio/x-pn-realaudio";
                case ".raa": return "audio/x-raam";
                case ".ram": return "audio/x-pn-realaudio";
                case ".rar": return "application/x-rar-compressed";
                case ".ras": return "image/x-cmu-raster";
                case ".rat": return "application/rat-file";
                case ".rdf": return "application/rdf+xml";
                case ".rgb": return "image/x-rgb";
                case ".rm": return "application/vnd.rn-realmedia";
                case ".rmm": return "audio/x-pn-realaudio";
                case ".rmp": return "audio/x-pn-realaudio";
                case ".rmvb": return "application/vnd.rn-realmedia-vbr";
                case ".rms": return "application/vnd.jcp.javame.midlet-rms";
                // '.roff', '.t' and '.tr' share application/x-troff, whose reverse is 'roff'.
                case ".roff": return "application/x-troff";
                case ".rpm": return "application/x-rpm";
                case ".rsxml": return "text/x-rsxml";
                case ".rtf": return "application/rtf";
                case ".rtx": return "text/richtext";
                case ".saf": return "application/x-saf";
                case ".scd": return "application/x-mschart";
                case ".sis": return "application/vnd.symbian.install";
                case ".sit": return "application/x-stuffit";
                case ".sitx": return "application/x-stuffitx";
                case ".sfv": return "text/x-sfv";
                case ".sh": return "application/x-sh";
                case ".shar": return "application/x-shar";
                case ".sik": return "application/x-trash";
                case ".sil": return "audio/silk";
                case ".skc": return "application/x-HMC21001";
                case ".skm": return "application/x-Mobipocket-Private-Key";
                case ".skp": return "application/x-skp";
                case ".skt": return "application/x-HMC21005";
                case ".sldm": return "application/vnd.ms-powerpoint.slide.macroEnabled.12";
                case ".sldx": return "application/vnd.openxmlformats-officedocument.presentationml.slide";
                case ".smv": return "video/x-smv";
                case ".smil": return "application/smil";
                // '.smi' and '.smil' share application/smil, which GetExtension maps to 'smil'.
                case ".smi": return "application/smil";
                // '.au' and '.snd' share audio/basic, whose reverse is 'au'.
                case ".snd": return "audio/basic";
                case ".sfd": return "application/vnd.font-fontforge-sfd";
                case ".spc": return "application/x-pkcs7-signature";
                case ".spl": return "application/futuresplash";
                case ".spp": return "text/vnd.in3d.spot";
                case ".spx": return "audio/ogg";
                case ".sql": return "application/octet-stream";
                case ".src": return "application/x-wais-source";
                case ".srt": return "text/x-subviewer";
                case ".stk": return "application/hyperstudio";
                case ".stl": return "application/vnd.ms-pki.stl";
                case ".step": return "application/STEP";
                case ".sv4cpio": return "application/x-sv4cpio";
                case ".sv4crc": return "application/x-sv4crc";
                // '.dwg' and '.svf' share image/vnd.dwg, which maps back to 'dwg'.
                case ".svf": return "image/vnd.dwg";
                case ".svg": return "image/svg+xml";
                case ".svr": return "application/x-world";
                // GetExtension maps the type returned for '.swf' to 'spl', the same result it
                // gives for the type of '.spl'. A '.swf' round trip therefore ends as '.spl'.
                case ".swf": return "application/x-shockwave-flash";
                case ".t": return "application/x-troff";
                case ".tar": return "application/x-tar";
                case ".tcl": return "application/x-tcl";
                case ".tex": return "application/x-tex";
                // '.texi' and '.texinfo' share application/x-texinfo, whose reverse is 'texinfo'.
                case ".texinfo": return "application/x-texinfo";
                case ".texi": return "application/x-texinfo";
                case ".text": return "text/plain";
                case ".thmx": return "application/vnd.ms-officetheme";
                // '.tif' and '.tiff' share image/tiff, which maps back to 'tif'.
                case ".tif": return "image/tiff";
                case ".tiff": return "image/tiff";
                case ".tr": return "application/x-troff";
                // '.ts' returns application/x-linguist, and GetExtension maps it back to 'ts'.
                // GetExtension also yields 'ts' for a video type that this table never returns.
                case ".ts": return "application/x-linguist";
                case ".ttf": return "application/x-font-ttf";
                case ".torrent": return "application/x-bittorrent";
                case ".txt": return "text/plain";
                case ".udeb": return "application/x-debian-package";
                case ".uls": return "text/iuls";
                case ".vcd": return "application/x-cdlink";
                case ".vcf": return "text/x-vcard";
                case ".vcs": return "text/x-vcalendar";
                case ".vcx": return "application/vnd.vcx";
                case ".vis": return "application/vnd.visionary";
                case ".viv": return "video/vnd.vivo";
                case ".vob": return "video/x-ms-vob";
                case ".vor": return "application/vnd.stardivision.writer";
                case ".vox": return "application/x-authorware-bin";
                case ".vrml": return "model/vrml";
                // '.vsd', '.vss', '.vst' and '.vsw' share application/vnd.visio, which maps back
                // to 'vsd'.
                case ".vsd": return "application/vnd.visio";
                case ".vsf": return "application/vnd.vsf";
                case ".vss": return "application/vnd.visio";
                case ".vst": return "application/vnd.visio";
                case ".vsw": return "application/vnd.visio";
                case ".vtt": return "text/vtt";
                case ".vtu": return "model/vnd.vtu";
                case ".vxml": return "application/voicexml+xml";
                case ".w60": return "application/wordperfect6.0";
                case ".w61": return "application/wordperfect6.1";
                case ".w6w": return "application/msword";
                case ".wad": return "application/x-doom";
                case ".wav": return "audio/wav";
                case ".wax": return "audio/x-ms-wax";
                case ".wbmp": return "image/vnd.wap.wbmp";
                case ".wmv": return "video/x-ms-wmv";
                case ".wmf": return "application/x-msmetafile";
                case ".wml": return "text/vnd.wap.wml";
                case ".wpl": return "application/vnd.ms-wpl";
                case ".woff": return "application/font-woff";
                case ".woff2": return "application/font-woff2";
                case ".wv": return "application/wavpack";
                case ".wvx": return "video/x-ms-wvx";
                case ".wm": return "video/x-ms-wm";
                case ".wma": return "audio/x-ms-wma";
                case ".webm": return "video/webm";
                case ".wmx": return "video/x-ms-wmx";
                case ".wmz": return "application/x-ms-wmz";
                case ".wsh": return "application/x-mswish";
                case ".x3d": return "model/x3d+xml";
                case ".xaml": return "text/plain";
                case ".xbm": return "image/x-xbitmap";
                case ".xdr": return "video/x-amt-demorun";
                case ".xgz": return "xgl/drawing";
                // '.xht' and '.xsd' share text/xml, whose reverse is 'xht'.
                case ".xht": return "text/xml";
                case ".xhtml": return "application/xhtml+xml";
                case ".xhvml": return "application/xv+xml";
                case ".xif": return "image/vnd.xiff";
                // '.xla', '.xlt' and '.xlw' share application/vnd.ms-excel, which maps back to
                // 'xla'. '.xls' returns a separate type and round-trips to itself.
                case ".xla": return "application/vnd.ms-excel";
                case ".xlam": return "application/vnd.ms-excel.addin.macroEnabled.12";
                case ".xls": return "application/x-msexcel";
                case ".xlsb": return "application/vnd.ms-excel.sheet.binary.macroEnabled.12";
                case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case ".xltm": return "application/x-ms-workbook-template-macroenabled-12";
                case ".xltx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.template";
                case ".xlt": return "application/vnd.ms-excel";
                case ".xlw": return "application/vnd.ms-excel";
                // '.xml' and '.xsl' share application/xml, whose reverse is 'xml'.
                case ".xml": return "application/xml";
                case ".xop": return "application/xop+xml";
                case ".xpi": return "application/x-xpinstall";
                case ".xpm": return "image/x-xpixmap";
                case ".xps": return "application/x-xps";
                case ".xpw": return "application/vnd.intergeo";
                case ".xsl": return "application/xml";
                case ".xsd": return "text/xml";
                case ".xspf": return "application/xspf+xml";
                case ".xwd": return "image/x-xwindowdump";
                // '.z' gives application/x-compress, which maps back to lowercase 'z'.
                // GetExtension's uppercase 'Z' comes instead from application/x-compressed, a type
                // this table never returns.
                case ".z": return "application/x-compress";
                case ".zip": return "application/zip";
                case ".zip-e": return "application/zip-encrypted";
                // Any extension not listed above ends here with null; no fallback type is
                // substituted.
                default: return null;
            }
        }

        /// <summary>
        /// Selects a lookup mode; GetMimeType takes it as an optional parameter that defaults to
        /// General.
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// General is 0, so default(Mode) and an unset field both equal General, and ISDS gets
            /// 1 by implicit numbering. Adding a member between them would renumber ISDS, which
            /// matters wherever the value is stored or cast as an integer.
            /// </summary>
            General = 0,
            ISDS
        }

        /// <summary>
        /// Get extension matching to passed mime type. Bool values specifies, how result will be returned (i.e. with or without dot prefix).
        /// </summary>
        public static string GetExtension(string mimeType, bool bIncludeDot)
        {
            // Holds the matched extension without a dot. It stays null when no case below matches,
            // because this switch has no default branch.
            var strExt = (string)null;

            // Null or empty input returns at once, before ToLower could be called on null.
            if (string.IsNullOrEmpty(mimeType))
            {
                // strExt has not been assigned yet, so this returns null.
                return strExt;
            }

            // Lowercasing makes 'Image/PNG' match 'image/png'. Parameters after a semicolon are
            // not removed, so 'text/plain; charset=utf-8' matches no label and yields null.
            var mimeTypeLowerCase = mimeType.ToLower();

            // The cases only assign and break, so the dot is added in one place after the switch.
            // Duplicate labels are rejected by the compiler, so each type yields at most one
            // extension. Several types may still assign the same extension, as the 'ogg', 'pki',
            // 'p7c', 'spl' and 'ts' entries do.
            switch (mimeTypeLowerCase)
            {
                case "text/h323": strExt = "323"; break;
                case "video/3gpp2": strExt = "3g2"; break;
                case "video/3gpp": strExt = "3gp"; break;
                case "application/x-7z-compressed": strExt = "7z"; break;
                case "audio/audible": strExt = "aa"; break;
                // Returns uppercase 'AAC', so the caller gets 'AAC' or '.AAC' exactly as written.
                // If that is passed to GetMimeType, it lowercases it to '.aac', which has no label
                // in that table, so the result is null.
                case "audio/aac": strExt = "AAC"; break;
                case "audio/vnd.audible.aax": strExt = "aax"; break;
                case "audio/ac3": strExt = "ac3"; break;
                case "audio/x-aac": strExt = "acc"; break;
                case "audio/x-mei-aac": strExt = "acp"; break;
                case "audio/x-aiff": strExt = "aif"; break;
                case "application/vnd.android.package-archive": strExt = "apk"; break;
                case "text/cache-manifest": strExt = "appcache"; break;
                // Every extension that GetMimeType maps to text/plain, '.txt' among them, comes
                // back here as 'asc'.
                case "text/plain": strExt = "asc"; break;
                case "video/x-ms-asf": strExt = "asf"; break;
                case "audio/x-coolpro": strExt = "aup"; break;
                case "audio/basic": strExt = "au"; break;
                case "video/x-msvideo": strExt = "avi"; break;
                // Any content typed as a generic byte stream gets 'bak', whatever extension
                // produced that type.
                case "application/octet-stream": strExt = "bak"; break;
                case "image/x-ms-bmp": strExt = "bmp"; break;
                case "application/vnd.ms-cab-compressed": strExt = "cab"; break;
                case "application/x-cci": strExt = "cci"; break;
                case "application/x-cda": strExt = "cda"; break;
                case "application/x-netcdf": strExt = "cdf"; break;
                case "application/x-coreldraw": strExt = "cdr"; break;
                case "application/x-x509-ca-cert": strExt = "cer"; break;
                case "application/x-cfg": strExt = "cfg"; break;
                case "application/x-cgm": strExt = "cgm"; break;
                case "application/x-chk": strExt = "chk"; break;
                case "application/java-vm": strExt = "class"; break;
                case "image/x-cmx": strExt = "cmx"; break;
                case "application/x-msdownload": strExt = "com"; break;
                case "application/x-csh": strExt = "csh"; break;
                case "application/x-csr": strExt = "csr"; break;
                case "application/x-mscti": strExt = "cti"; break;
                // application/pkcs7-signature resolves to 'crl', so the '.p7s' and '.crl' entries
                // of GetMimeType both end here.
                case "application/pkcs7-signature": strExt = "crl"; break;
                case "text/css": strExt = "css"; break;
                case "application/x-director": strExt = "dcr"; break;
                case "application/dicom": strExt = "dcm"; break;
                case "text/x-c": strExt = "dic"; break;
                case "video/x-dv": strExt = "dif"; break;
                case "image/vnd.djvu": strExt = "djv"; break;
                case "application/msword": strExt = "doc"; break;
                case "audio/vnd.dra": strExt = "dra"; break;
                case "audio/vnd.dsp": strExt = "dsp"; break;
                case "application/x-dtbook+xml": strExt = "dtb"; break;
                case "application/xml-dtd": strExt = "dtd"; break;
                case "audio/vnd.dts": strExt = "dts"; break;
                case "audio/vnd.dts.hd": strExt = "dtshd"; break;
                case "application/x-dvi": strExt = "dvi"; break;
                case "image/vnd.dwg": strExt = "dwg"; break;
                case "image/vnd.dxf": strExt = "dxf"; break;
                case "message/rfc822": strExt = "eml"; break;
                case "application/x-msmediaview": strExt = "emz"; break;
                case "audio/vnd.digital-winds": strExt = "eol"; break;
                case "application/vnd.ms-fontobject": strExt = "eot"; break;
                case "application/postscript": strExt = "eps"; break;
                case "application/epub+zip": strExt = "epub"; break;
                case "text/x-setext": strExt = "etx"; break;
                case "application/x-envoy": strExt = "evy"; break;
                case "video/x-f4v": strExt = "f4v"; break;
                case "application/x-makeself": strExt = "f5"; break;
                case "video/x-fli": strExt = "fli"; break;
                case "video/x-flv": strExt = "flv"; break;
                case "audio/x-flac": strExt = "flac"; break;
                case "model/vnd.gdl": strExt = "gdl"; break;
                case "image/gif": strExt = "gif"; break;
                case "audio/x-gsm": strExt = "gsm"; break;
                case "application/gss": strExt = "gss"; break;
                case "multipart/x-gzip": strExt = "gz"; break;
                case "application/gzip-encrypted": strExt = "gz-e"; break;
                case "application/x-gzip-encrypted": strExt = "gzip-e"; break;
                case "video/h261": strExt = "h261"; break;
                case "video/h263": strExt = "h263"; break;
                case "video/h264": strExt = "h264"; break;
                case "text/x-component": strExt = "htc"; break;
                case "text/html": strExt = "htm"; break;
                case "text/webviewhtml": strExt = "htt"; break;
                case "application/x-hdf": strExt = "hdf"; break;
                case "application/x-hdd": strExt = "hdd"; break;
                case "application/winhlp": strExt = "hlp"; break;
                case "application/mac-binhex40": strExt = "hqx"; break;
                case "application/hta": strExt = "hta"; break;
                case "image/x-icon": strExt = "ico"; break;
                case "image/ief": strExt = "ief"; break;
                case "model/iges": strExt = "iges"; break;
                case "application/x-iphone": strExt = "iii"; break;
                case "application/vnd.ms-ims": strExt = "ims"; break;
                case "application/x-is3": strExt = "is3"; break;
                case "application/x-ise": strExt = "ise"; break;
                case "application/x-iso9660-image": strExt = "iso"; break;
                case "application/java-archive": strExt = "jar"; break;
                // image/jpeg resolves to 'jpe'. With bIncludeDot true the result is '.jpe', not
                // '.jpg' or '.jpeg'.
                case "image/jpeg": strExt = "jpe"; break;
                case "video/jpeg": strExt = "jpgv"; break;
                case "application/javascript": strExt = "js"; break;
                case "application/json": strExt = "json"; break;
                case "audio/vnd.lucent.voice": strExt = "la"; break;
                case "audio/x-liveaudio": strExt = "lam"; break;
                case "application/x-labcad": strExt = "lcad"; break;
                case "application/x-lha": strExt = "lha"; break;
                case "video/vnd.nokia.live-video": strExt = "live"; break;
                case "application/x-ms-reader": strExt = "lit"; break;
                case "application/x-gtarcd.lmp": strExt = "lmp"; break;
                case "application/x-olpc-launcher": strExt = "lrm"; break;
                case "video/x-la-asf": strExt = "lsf"; break;
                case "application/x-lzx": strExt = "lzx"; break;
                // All five extensions that share video/mpeg come back as 'm1v'.
                case "video/mpeg": strExt = "m1v"; break;
                // audio/mpeg resolves to 'm2a', so an '.mp3' file typed through GetMimeType gets
                // '.m2a' here.
                case "audio/mpeg": strExt = "m2a"; break;
                case "application/vnd.mcd": strExt = "mcd"; break;
                case "application/mathcad": strExt = "mct"; break;
                case "audio/x-matroska": strExt = "mka"; break;
                case "video/x-matroska": strExt = "mks"; break;
                case "application/x-smaf": strExt = "mmf"; break;
                case "video/x-mng": strExt = "mng"; break;
                case "audio/midi": strExt = "mid"; break;
                case "application/x-macromedia-versions": strExt = "mv"; break;
                case "audio/mp4": strExt = "m4a"; break;
                case "application/x-ms-mp4-protected": strExt = "mp"; break;
                case "application/x-m4p": strExt = "m4p"; break;
                case "video/mp4": strExt = "mp4"; break;
                case "application/x-codeberg.binary-music": strExt = "mp3"; break;
                case "application/x-codeberg.video": strExt = "mp4"; break;
                case "autio.x-mpeg": strExt = "mp5"; break;
                case "video/x-m4v": strExt = "m4v"; break;
                // video/m4v, the type GetMimeType gives for '.m4v', maps to 'm4e'. The label just
                // above covers the separate video/x-m4v.
                case "video/m4v": strExt = "m4e"; break;
                case "audio/x-mpeg": strExt = "mpa"; break;
                case "video/x-mpeg": strExt = "mps"; break;
                case "video/x-sgi-movie": strExt = "movie"; break;
                case "video/quicktime": strExt = "qt"; break;
                case "application/vnd.ms-outlook": strExt = "msg"; break;
                case "application/vnd.mseq": strExt = "mseq"; break;
                case "application/mediaservercontrol+xml": strExt = "mscml"; break;
                case "application/x-msdara": strExt = "mst"; break;
                case "application/x-msp": strExt = "msp"; break;
                case "application/x-mty": strExt = "mty"; break;
                case "application/x-mw": strExt = "mw"; break;
                case "application/xv+xml": strExt = "mxml"; break;
                case "video/vnd.nokia.interleaved-multimedia": strExt = "nuv"; break;
                case "application/x-object": strExt = "o"; break;
                case "application/oda": strExt = "oda"; break;
                // audio/ogg resolves to 'oga', while the two labels below give 'ogg' for the
                // application types.
                case "audio/ogg": strExt = "oga"; break;
                case "video/ogg": strExt = "ogv"; break;
                case "application/ogg": strExt = "ogg"; break;
                case "application/x-ogg": strExt = "ogg"; break;
                case "application/x-omc": strExt = "omc"; break;
                case "application/x-omcdatamaker": strExt = "omcd"; break;
                case "application/x-omcregerator": strExt = "omcr"; break;
                case "application/onenote": strExt = "one"; break;
                case "application/oxps": strExt = "oxps"; break;
                case "application/font-otf": strExt = "otf"; break;
                case "application/x-pkcs7-certificates": strExt = "p7b"; break;
                case "application/pkcs10": strExt = "p10"; break;
                case "application/pkcs12": strExt = "p12"; break;
                case "application/x-pkcs12": strExt = "pfx"; break;
                case "application/pkixcmp": strExt = "pki"; break;
                // Two distinct types share the result 'pki'. The compiler allows this because only
                // the labels must be unique.
                case "application/x-pki-message": strExt = "pki"; break;
                case "application/x-passkey": strExt = "pko"; break;
                case "application/x-perl": strExt = "pm"; break;
                case "application/x-portable-executable": strExt = "pae"; break;
                case "image/x-portable-bitmap": strExt = "pbm"; break;
                case "application/x-pem-file": strExt = "pc"; break;
                case "image/x-portable-graymap": strExt = "pgm"; break;
                case "image/x-pict": strExt = "pict"; break;
                case "application/ynd.ms-pkipko": strExt = "pko"; break;
                case "text/x-perl": strExt = "pl"; break;
                case "image/x-portable-anymap": strExt = "pnm"; break;
                case "image/png": strExt = "png"; break;
                case "application/vnd.mspowerpoint": strExt = "pot"; break;
                case "image/x-portable-pixmap": strExt = "ppm"; break;
                case "application/vnd.ms-powerpoint": strExt = "pps"; break;
                case "application/pics-rules": strExt = "prf"; break;
                case "text/x-properties": strExt = "properties"; break;
                case "application/x-mspowerpoint": strExt = "ppt"; break;
                case "application/mspowerpoint": strExt = "ppz"; break;
                case "text/x-prg": strExt = "prg"; break;
                case "application/ps": strExt = "ps"; break;
                case "application/x-mspublisher": strExt = "pub"; break;
                // application/pkcs7-mime and application/x-pkcs7-mime both resolve to 'p7c'.
                case "application/pkcs7-mime": strExt = "p7c"; break;
                case "application/x-pkcs7-mime": strExt = "p7c"; break;
                case "application/x-pkcs7-signature": strExt = "p7a"; break;
                case "application/x-mspyc": strExt = "pyc"; break;
                case "text/vnd.radisys.msml-basic-layout": strExt = "r3t"; break;
                case "audio/x-pn-realaudio": strExt = "ra"; break;
                case "audio/x-raam": strExt = "raa"; break;
                case "application/x-rar-compressed": strExt = "rar"; break;
                case "image/x-cmu-raster": strExt = "ras"; break;
                case "application/rat-file": strExt = "rat"; break;
                case "application/rdf+xml": strExt = "rdf"; break;
                case "image/x-rgb": strExt = "rgb"; break;
                case "application/vnd.rn-realmedia": strExt = "rm"; break;
                case "application/vnd.rn-realmedia-vbr": strExt = "rmvb"; break;
                case "application/vnd.jcp.javame.midlet-rms": strExt = "rms"; break;
                case "application/x-troff": strExt = "roff"; break;
                case "application/x-rpm": strExt = "rpm"; break;
                case "text/x-rsxml": strExt = "rsxml"; break;
                case "application/rtf": strExt = "rtf"; break;
                case "text/richtext": strExt = "rtx"; break;
                case "application/x-saf": strExt = "saf"; break;
                case "application/x-mschart": strExt = "scd"; break;
                case "application/vnd.symbian.install": strExt = "sis"; break;
                case "application/x-stuffit": strExt = "sit"; break;
                case "application/x-stuffitx": strExt = "sitx"; break;
                case "text/x-sfv": strExt = "sfv"; break;
                case "application/x-sh": strExt = "sh"; break;
                case "application/x-shar": strExt = "shar"; break;
                case "application/x-trash": strExt = "sik"; break;
                case "audio/silk": strExt = "sil"; break;
                case "application/x-skp": strExt = "skp"; break;
                case "application/vnd.openxmlformats-officedocument.presentationml.slide": strExt = "sldx"; break;
                case "video/x-smv": strExt = "smv"; break;
                case "application/smil": strExt = "smil"; break;
                case "application/vnd.font-fontforge-sfd": strExt = "sfd"; break;
                case "application/futuresplash": strExt = "spl"; break;
                // This type resolves to 'spl', the same extension as the label above it.
                case "application/x-shockwave-flash": strExt = "spl"; break;
                case "text/vnd.in3d.spot": strExt = "spp"; break;
                case "application/x-wais-source": strExt = "src"; break;
                case "text/x-subviewer": strExt = "srt"; break;
                case "application/hyperstudio": strExt = "stk"; break;
                case "application/vnd.ms-pki.stl": strExt = "stl"; break;
                case "application/x-sv4cpio": strExt = "sv4cpio"; break;
                case "application/x-sv4crc": strExt = "sv4crc"; break;
                case "image/svg+xml": strExt = "svg"; break;
                case "application/x-world": strExt = "svr"; break;
                case "application/x-tar": strExt = "tar"; break;
                case "application/x-tcl": strExt = "tcl"; break;
                case "application/x-tex": strExt = "tex"; break;
                case "application/x-texinfo": strExt = "texinfo"; break;
                case "application/vnd.ms-officetheme": strExt = "thmx"; break;
                // image/tiff resolves to the three-letter 'tif'.
                case "image/tiff": strExt = "tif"; break;
                case "application/x-linguist": strExt = "ts"; break;
                // A second type that also resolves to 'ts'; the previous label handles the type
                // GetMimeType returns for '.ts'.
                case "video/vnd.dlna.mpeg-tts": strExt = "ts"; break;
                case "application/x-font-ttf": strExt = "ttf"; break;
                case "application/x-bittorrent": strExt = "torrent"; break;
                case "application/x-debian-package": strExt = "udeb"; break;
                case "text/iuls": strExt = "uls"; break;
                case "application/x-cdlink": strExt = "vcd"; break;
                case "text/x-vcard": strExt = "vcf"; break;
                case "text/x-vcalendar": strExt = "vcs"; break;
                case "application/vnd.vcx": strExt = "vcx"; break;
                case "application/vnd.visionary": strExt = "vis"; break;
                case "video/vnd.vivo": strExt = "viv"; break;
                case "video/x-ms-vob": strExt = "vob"; break;
                case "application/vnd.stardivision.writer": strExt = "vor"; break;
                case "application/x-authorware-bin": strExt = "vox"; break;
                case "model/vrml": strExt = "vrml"; break;
                case "application/vnd.visio": strExt = "vsd"; break;
                case "application/vnd.vsf": strExt = "vsf"; break;
                case "text/vtt": strExt = "vtt"; break;
                case "model/vnd.vtu": strExt = "vtu"; break;
                case "application/voicexml+xml": strExt = "vxml"; break;
                case "application/wordperfect6.0": strExt = "w60"; break;
                case "application/wordperfect6.1": strExt = "w61"; break;
                case "application/x-doom": strExt = "wad"; break;
                case "audio/wav": strExt = "wav"; break;
                case "audio/x-ms-wax": strExt = "wax"; break;
                case "image/vnd.wap.wbmp": strExt = "wbmp"; break;
                case "video/x-ms-wmv": strExt = "wmv"; break;
                case "application/x-msmetafile": strExt = "wmf"; break;
                case "text/vnd.wap.wml": strExt = "wml"; break;
                case "application/vnd.ms-wpl": strExt = "wpl"; break;
                case "application/font-woff": strExt = "woff"; break;
                case "application/font-woff2": strExt = "woff2"; break;
                case "application/wordperfect": strExt = "wml"; break;
                case "application/wavpack": strExt = "wv"; break;
                case "video/x-ms-wvx": strExt = "wvx"; break;
                case "video/x-ms-wm": strExt = "wm"; break;
                case "audio/x-ms-wma": strExt = "wma"; break;
                case "video/webm": strExt = "webm"; break;
                case "video/x-ms-wmx": strExt = "wmx"; break;
                case "application/x-ms-wmz": strExt = "wmz"; break;
                case "application/x-mswish": strExt = "wsh"; break;
                case "model/x3d+xml": strExt = "x3d"; break;
                case "image/x-xbitmap": strExt = "xbm"; break;
                case "video/x-amt-demorun": strExt = "xdr"; break;
                case "xgl/drawing": strExt = "xgz"; break;
                // text/xml resolves to 'xht', so the '.xsd' entry of GetMimeType also comes back
                // as '.xht'.
                case "text/xml": strExt = "xht"; break;
                case "application/xhtml+xml": strExt = "xhtml"; break;
                case "image/vnd.xiff": strExt = "xif"; break;
                // The three extensions sharing application/vnd.ms-excel all come back as 'xla'.
                case "application/vnd.ms-excel": strExt = "xla"; break;
                case "application/x-msexcel": strExt = "xls"; break;
                case "application/x-ms-workbook-template-macroenabled-12": strExt = "xltm"; break;
                case "application/vnd.openxmlformats-officedocument.spreadsheetml.template": strExt = "xltx"; break;
                case "application/xml": strExt = "xml"; break;
                case "application/xop+xml": strExt = "xop"; break;
                case "application/x-xpinstall": strExt = "xpi"; break;
                case "image/x-xpixmap": strExt = "xpm"; break;
                case "application/x-xps": strExt = "xps"; break;
                case "application/vnd.intergeo": strExt = "xpw"; break;
                case "application/xspf+xml": strExt = "xspf"; break;
                case "image/x-xwindowdump": strExt = "xwd"; break;
                case "application/x-compress": strExt = "z"; break;
                // One of the two results here kept in uppercase. Passed to GetMimeType, 'Z' is
                // lowercased to '.z' and gives application/x-compress, not the type this label
                // matched.
                case "application/x-compressed": strExt = "Z"; break;
                case "application/zip": strExt = "zip"; break;
                case "application/zip-encrypted": strExt = "zip-e"; break;
            }

            // strExt is either null, when no label matched, or a non-empty literal, so this test
            // is in effect a no-match check. Null is returned whatever bIncludeDot says.
            if (string.IsNullOrEmpty(strExt))
            {
                return null;
            }
            // Example: ("IMAGE/PNG", true) is lowercased, matches, sets strExt to 'png' and
            // returns '.png'; with false, an empty string is prefixed and 'png' is returned. The
            // parentheses are needed because + binds tighter than ?:. Without them a true flag
            // would return just '.'.
            return (bIncludeDot ? "." : "") + strExt;
        }
        #endregion
    }
}
