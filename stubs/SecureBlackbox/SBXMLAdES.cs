// Stand-in for SecureBlackbox unit SBXMLAdES (not served): the XAdES qualifying properties a signer
// fills in (prefix, target, signed properties with their data object formats); they are written into
// the signature by TElXAdESSigner (SBXMLAdESIntf).
using System;
using System.Collections.Generic;

namespace SBXMLAdES
{
    /// <summary>xades:DataObjectFormat - the MIME type of the data a reference points at.</summary>
    public class TElXMLDataObjectFormat
    {
        public TElXMLDataObjectFormat(int XAdESVersion)
        {
            this.XAdESVersion = XAdESVersion;
        }

        internal int XAdESVersion { get; }

        public string MimeType { get; set; } = "";

        /// <summary>"#" and the Id of the reference the format describes.</summary>
        public string ObjectReference { get; set; } = "";
    }

    public class TElXMLDataObjectFormatList
    {
        internal readonly List<TElXMLDataObjectFormat> Items = new List<TElXMLDataObjectFormat>();

        public int Add(TElXMLDataObjectFormat Format)
        {
            Items.Add(Format ?? throw new ArgumentNullException(nameof(Format)));
            return Items.Count - 1;
        }
    }

    public class TElXAdESSignedDataObjectProperties
    {
        public TElXMLDataObjectFormatList DataObjectFormats { get; } = new TElXMLDataObjectFormatList();
    }

    public class TElXAdESSignedProperties
    {
        internal string ID { get; set; }

        public TElXAdESSignedDataObjectProperties SignedDataObjectProperties { get; } = new TElXAdESSignedDataObjectProperties();
    }

    public class TElXAdESQualifyingProperties
    {
        /// <summary>Prefix of the XAdES elements.</summary>
        public string XAdESPrefix { get; set; } = "xades";

        /// <summary>"#" and the Id of the signature the properties belong to.</summary>
        public string Target { get; set; } = "";

        public TElXAdESSignedProperties SignedProperties { get; } = new TElXAdESSignedProperties();
    }
}
