/*
 * Parses a natural-person identifier string of the form TTTCC-number into an object and maps its
 * type to a localized display name. TTT is a three-letter type, CC a two-character country code,
 * and everything after the single hyphen is the number. Parse is the only code shown that fills
 * the properties, since every setter is private, and it returns null rather than throwing on
 * malformed input. The IdentifierTypeRaw setter also derives IdentifierType, and GetLocalizedType
 * reads that derived value to pick a resource string.
 */
using System;
using System.Linq;

namespace QuameLor.Core
{
    public class NaturalPersonSemanticsIdentifier
    {
        /// <summary>
        /// Parse matches these names with Enum.TryParse and Enum.IsDefined, which compare
        /// case-sensitively here, so member names must equal the codes exactly; Unknown is the
        /// fallback when nothing matches.
        /// </summary>
        public enum IdentityType
        {
            //https://ec.europa.eu/cefdigital/wiki/pages/viewpage.action?pageId=46992987#eSignature-Semanticsidentifierfornaturalpersons-Semanticsidentifieridentifyingthenaturalpersonthathastheauthoritytoact
            Unknown = 0,
            /// <summary>
            /// Values after Unknown are implicit, so inserting or reordering members changes the
            /// integer of every later member.
            /// </summary>
            IDC,
            PAS,
            PNO,
            [Obsolete("TIN should be used")]
            TAX,
            TIN,
            EID,
            OP,
            IR,
            VS,
            PS,
            CA,
            IX,
            IE,
        }

        private string _identifierTypeRaw;
        private string _country;
        private bool _nationalIdentifier;
        private string _number;

        public NaturalPersonSemanticsIdentifier()
        {
        }

        public string IdentifierTypeRaw
        {
            get
            {
                return _identifierTypeRaw;
            }
            // Assigning the raw code re-derives IdentifierType from it, falling back to Unknown
            // when the code is not a member name, and overwrites whatever IdentifierType held
            // before.
            private set
            {
                _identifierTypeRaw = value;
                IdentityType identifierType;
                IdentifierType = Enum.TryParse(_identifierTypeRaw, out identifierType) ? identifierType : IdentityType.Unknown;
            }
        }
        public IdentityType IdentifierType { get; private set; }
        public string Country 
        {
            get
            {
                return _country;
            }
            private set
            {
                _country = value;
            }
        }
        
        public bool NationalIdentifier
        {
            get
            {
                return _nationalIdentifier;
            }
            private set
            {
                _nationalIdentifier = value;
            }
        }
        public string Number
        {
            get
            {
                return _number;
            }
            private set
            {
                _number = value;
            }
        }

        /// <summary>
        /// Example: "PNOCZ-123" splits into "PNOCZ" and "123"; "PNO" does not end in N, so it is
        /// not national; "CZ" must pass the country check; the result has IdentifierType PNO,
        /// Country "CZ" and Number "123".
        /// </summary>
        public static NaturalPersonSemanticsIdentifier Parse(string str, bool allowNonStandardThreeLetterIdentifier = false)
        {
            if (string.IsNullOrWhiteSpace(str))
                return null;

            //first split into two parts: Type + country code, then the number
            var splitForFirstSplit = str.Split('-');
            // Exactly one hyphen is allowed, so a number that itself contains a hyphen makes the
            // whole string fail.
            if (splitForFirstSplit.Count() != 2)
                return null;
            var type_and_country = splitForFirstSplit[0];

            //then split the first part into type and country code - country code is two capital letters
            if (type_and_country.Length != 5) // there are 3-letter types, hence the index is set accordingly in next lines - out if more than 5 (XXX-YY) are there
                return null;

            // Only reached when the first part is exactly five characters, so indices 0 to 2 are
            // the type and 3 to 4 the country.
            var typeString = type_and_country.Substring(0, 3);
            // A type ending in N that is not a member name counts as national: "ABN" is national,
            // while "TIN" ends in N but is defined, so it is not.
            var nationalIdentifier = typeString.EndsWith("N") && !Enum.IsDefined(typeof(IdentityType), typeString); //national identifier

            //for "non type-specific" natural person identifier - the country code is not specified -> set to empty, to pass the identifier parse
            //e.g. http://uri.etsi.org/Identifier/2019/70-v1.0.pdf
            var countryCodeString = type_and_country.Substring(3, 2);
            // The placeholder country constant, matched ignoring case, stands for an unspecified
            // country and is stored as the empty-string constant; any other code must pass
            // Util.CheckISO3661Alpha2Code or Parse returns null.
            if (QuameLor.Core.ClassExtensions.StringExtension.EqualsIgnoreCase(QuameLor.Core.CoreConstants.PARSE_SEMANTIC_IDENTIFIER_COUNTRYCODE_EMPTY_STR, countryCodeString))
                countryCodeString = QuameLor.Core.CoreConstants.EMPTY_STR;
            else if (!Util.CheckISO3661Alpha2Code(countryCodeString, true))
                return null;

            // A national type keeps only its first two letters as the raw code, e.g. "ABN" becomes
            // "AB".
            var typeString2 = nationalIdentifier ? typeString.Substring(0, 2) : typeString;
            IdentityType identityType = IdentityType.Unknown;
            // National identifiers are accepted without an enum match; otherwise the three letters
            // must name a member exactly.
            if (nationalIdentifier || Enum.TryParse(typeString2, out identityType))
            {
                // Initializer assignments run in order, so IdentifierTypeRaw is set after
                // IdentifierType and its setter replaces IdentifierType by parsing typeString2;
                // for "ABNCZ-1" that gives Unknown, while a national prefix equal to a two-letter
                // member name yields that member.
                return new NaturalPersonSemanticsIdentifier() { Country = countryCodeString, IdentifierType = identityType, IdentifierTypeRaw = typeString2, NationalIdentifier = nationalIdentifier, Number = splitForFirstSplit[1] };
            }

            return null;
        }

        /// <summary>
        /// Every named member except Unknown has its own case; Unknown, and any integer that is not
        /// a defined member, falls through to the generic Other text.
        /// </summary>
        public string GetLocalizedType()
        {
            switch (this.IdentifierType)
            {
                case IdentityType.CA:
                    return Properties.Resources.NaturalPersonIdentifier_CA;
                case IdentityType.EID:
                    return Properties.Resources.NaturalPersonIdentifier_EID;
                case IdentityType.IDC:
                    return Properties.Resources.NaturalPersonIdentifier_IDC;
                case IdentityType.IE:
                    return Properties.Resources.NaturalPersonIdentifier_IE;
                case IdentityType.IR:
                    return Properties.Resources.NaturalPersonIdentifier_IR;
                case IdentityType.IX:
                    return Properties.Resources.NaturalPersonIdentifier_IX;
                case IdentityType.OP:
                    return Properties.Resources.NaturalPersonIdentifier_OP;
                case IdentityType.PAS:
                    return Properties.Resources.NaturalPersonIdentifier_PAS;
                case IdentityType.PNO:
                    return Properties.Resources.NaturalPersonIdentifier_PNO;
                case IdentityType.PS:
                    return Properties.Resources.NaturalPersonIdentifier_PS;
                case IdentityType.TAX:
                    return Properties.Resources.NaturalPersonIdentifier_TAX;
                case IdentityType.TIN:
                    return Properties.Resources.NaturalPersonIdentifier_TIN;
                case IdentityType.VS:
                    return Properties.Resources.NaturalPersonIdentifier_VS;
                default:
                    return Properties.Resources.NaturalPersonIdentifier_Other;
            }
        }
    }

}
