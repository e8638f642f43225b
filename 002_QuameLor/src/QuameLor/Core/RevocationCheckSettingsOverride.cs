/*
 * Holds two revocation-check flags, Allow and AllowFailureWarning, which both default to true. The
 * flags are set either directly or from attributes of an XML element.
 */
using SBX509;
using System.Xml;

namespace QuameLor.Core
{
    public class RevocationCheckSettingsOverride
    {
        private bool _allow = true;
        private bool _allowFailureWarning = true;

        public RevocationCheckSettingsOverride(bool allow, bool allowFailureWarning)
        {
            this.Allow = allow;
            this.AllowFailureWarning = allowFailureWarning;
        }
        public RevocationCheckSettingsOverride(System.Xml.XmlElement el)
        {
            bool tmpBool = false;

            // A missing or non-boolean attribute keeps the field default. For example, Allow="yes"
            // leaves Allow true.
            if (bool.TryParse(el.GetAttribute("Allow"), out tmpBool))
            {
                Allow = tmpBool;
            }
            // With Allow="false", the AllowFailureWarning attribute is never read and stays true.
            if (Allow) //meaningless to parse AllowFailureWarning if the revocation check itself is off
            {
                if (bool.TryParse(el.GetAttribute("AllowFailureWarning"), out tmpBool))//default value applies if unset or invalid input is given
                {
                    AllowFailureWarning = tmpBool;
                }
            }
        }

        public bool Allow { get { return _allow; } private set { _allow = value; } }
        public bool AllowFailureWarning { get { return _allowFailureWarning; } private set { _allowFailureWarning = value; } }
    }

}
