/*
 * Builds a read-only view of a data box owner from an XML element. The constructor reads the text
 * of each value through IsdsClient.GetElementText and stores it behind a private setter, so no
 * value changes after construction. The numeric and boolean values are parsed, and each keeps its
 * default when its text does not parse.
 */
namespace App.Signing
{
    public class OwnerInfo : IsdsEntity
    {
        private string dbId;

        public string DbID
        {
            get { return dbId; }
            private set { dbId = value; }
        }

        private string dbType;

        public string DbType
        {
            get { return dbType; }
            private set { dbType = value; }
        }

        private string biCity;

        public string BiCity
        {
            get { return biCity; }
            private set { biCity = value; }
        }

        private string biCounty;

        public string BiCounty
        {
            get { return biCounty; }
            private set { biCounty = value; }
        }

        private string biState;

        public string BiState
        {
            get { return biState; }
            private set { biState = value; }
        }

        private string nationality;

        public string Nationality
        {
            get { return nationality; }
            private set { nationality = value; }
        }

        /// <summary>
        /// -1 stands for a state that was absent or not a whole number, because the value changes
        /// only after a successful parse.
        /// </summary>
        private int dbState = -1;

        public int DbState
        {
            get { return dbState; }
            private set { dbState = value; }
        }

        private bool dbOpenAddressing;

        public bool DbOpenAddressing
        {
            get { return dbOpenAddressing; }
            private set { dbOpenAddressing = value; }
        }

        private string dbUpperId;

        public string DbUpperID
        {
            get { return dbUpperId; }
            private set { dbUpperId = value; }
        }

        /// <summary>
        /// The base constructor runs before the null check, so it receives the element even when
        /// that element is null.
        /// </summary>
        public OwnerInfo( System.Xml.XmlElement element ) : base( element )
        {
            // With no element, every string property stays null, DbState stays -1 and
            // DbOpenAddressing stays false.
            if( element == null ) {
                return;
            }

            // Every lookup here passes the same StringTable entry as the second argument.
            DbID = IsdsClient.GetElementText( element, StringTable.GetString2( 316147 ), StringTable.GetString2( 313522 ) );
            DbType = IsdsClient.GetElementText( element, StringTable.GetString2( 316156 ), StringTable.GetString2( 313522 ) );
            BiCity = IsdsClient.GetElementText( element, StringTable.GetString2( 351244 ), StringTable.GetString2( 313522 ) );
            BiCounty = IsdsClient.GetElementText( element, StringTable.GetString2( 351257 ), StringTable.GetString2( 313522 ) );
            BiState = IsdsClient.GetElementText( element, StringTable.GetString2( 356007 ), StringTable.GetString2( 313522 ) );
            Nationality = IsdsClient.GetElementText( element, StringTable.GetString2( 356022 ), StringTable.GetString2( 313522 ) );

            int intDbState;
            // For example, text "12" sets DbState to 12, while "abc", an empty string or null
            // leaves it at -1.
            if( int.TryParse( IsdsClient.GetElementText( element, StringTable.GetString2( 356045 ), StringTable.GetString2( 313522 ) ), out intDbState ) ) {
                DbState = intDbState;
            }

            bool blnDbOpenAddressing;
            // bool.TryParse accepts only "true" or "false" in any letter case, so text such as "1"
            // leaves the flag false.
            if( bool.TryParse( IsdsClient.GetElementText( element, StringTable.GetString2( 356060 ), StringTable.GetString2( 313522 ) ), out blnDbOpenAddressing ) ) {
                DbOpenAddressing = blnDbOpenAddressing;
            }

            // Stored as raw text with no conversion.
            DbUpperID = IsdsClient.GetElementText( element, StringTable.GetString2( 356093 ), StringTable.GetString2( 313522 ) );
        }
    }
}
