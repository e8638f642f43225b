/*
 * Holds signing settings as public fields: profile identity, certificate filtering, timestamp and
 * visualization switches, three signature references, reason and location. Only SignatureReference
 * has logic; it reads its value and use flag from an XML element.
 */
namespace DocumentSigning
{
    using QuameLor.Core;
    using QuameLor.Core.SigningProfiles;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    public class SigningOptions
    {
        public string ProfileName;
        public string ProfileAlias;
        public SigningOptions.CertificateFilter2 CertificateFilter;
        public QuameLor.Core.TSAParams TsaParams;
        public bool AddTimeStamp;
        public bool Visualize;
        public SigningOptions.SignatureReference PrimaryReference;
        public SigningOptions.SignatureReference SecondaryReference;
        public SigningOptions.SignatureReference TertiaryReference;
        public string Reason;
        public string Location;
        public bool Enabled;
        public QuameLor.Core.SigningProfiles.SigningProfile.SigningProfileType Type;
        public bool IsTrusted;

        public class CertificateFilter2
        {
            public bool IsEnabled = true;
            public eStorage Storage;
            /// <summary>
            /// Store values are bit flags. ALL is 7, the sum of MY 1, CA 2 and ROOT 4, and it is
            /// the default.
            /// </summary>
            public eStore Store = eStore.ALL;
            public c34124fc0cdae75c1720b9e6cecf750a1 Provider;
            public List<string> AllowedIssuers, DeniedIssuers;
            public bool SkipExpired, RequirePrivateKey;

            public enum eStorage
            {
                Any,
                Local,
                HW,
                HSM
            }
            public enum eStore
            {
                MY = 1,
                CA = 2,
                ROOT = 4,
                ALL = 7
            }
        }

        public class SignatureReference
        {
            public const string UseAttributeName = "use";
            public string Value;
            /// <summary>
            /// Defaults to true and stays true when the element is null or its use attribute is
            /// missing or not a boolean.
            /// </summary>
            public bool AllowUse = true;

            public SignatureReference(XmlElement element)
            {
                if (element != null)
                {
                    bool flag;
                    // bool.TryParse accepts true or false in any letter case, so use="FALSE" sets
                    // AllowUse to false while use="no" leaves it true.
                    if (bool.TryParse(element.GetAttribute("use"), out flag))
                    {
                        this.AllowUse = flag;
                    }
                    // Value takes the element's whole inner text; with a null element it stays
                    // null.
                    this.Value = element.InnerText;
                }
            }
        }

        public class SignatureNote
        {
            public string Text;
        }
    }
}
