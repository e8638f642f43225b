/*
 * Reads a user type and a display name from an event element. Both lookups pass the same second
 * table string, and the type text is kept only if it parses as a UserType.
 */
using System;
using System.Xml;

namespace App.Signing
{
    [Obsolete]
    public class UserInfo
    {
        #region Member variables

        /// <summary>
        /// Backing field for Name. The property is virtual, so a subclass may override the getter,
        /// but only this class can set it.
        /// </summary>
        private string name;

        #endregion Member variables

        #region Properties

        /// <summary>
        /// Zdroj zprávy
        /// </summary>
        public QuameLor.ISDS.Model.UserType Type { get; private set; }

        /// <summary>
        /// Jméno pro výpis
        /// </summary>
        public virtual string Name
        {
            get
            {
                return name;
            }

            private set
            {
                name = value;
            }
        }

        #endregion Properties

        #region Construction and Destruction

        public UserInfo(XmlElement his_event)
        {
            if (his_event is null)
            {
                // A null event leaves Type at the enum default and Name null.
                return;
            }

            var typeStr = IsdsClient.GetElementText(his_event, StringTable.GetString2(351168), StringTable.GetString2(313522));

            // The returned flag is ignored, so text that fails to parse leaves Type at its default
            // rather than throwing.
            this.TryParseUserType(typeStr);

            this.Name = IsdsClient.GetElementText(his_event, StringTable.GetString2(351336), StringTable.GetString2(313522));
        }

        #endregion Construction and Destruction

        #region Help Method

        protected bool TryParseUserType(string raw)
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric text, so "5" succeeds
            // even when no member has that value. Null text fails.
            if (Enum.TryParse(raw, out QuameLor.ISDS.Model.UserType rawParse))
            {
                Type = rawParse;
                return true;
            }

            return false;
        }

        #endregion Help Method
    }
}
