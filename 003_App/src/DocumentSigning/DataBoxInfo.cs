/*
 * Builds a read-only record from an XML element by reading the text of named child values through
 * IsdsService.GetElementText. Each name comes from a MessageStrings lookup, and every call passes
 * the same shared second argument. The constructor does all the work once. Text fields are copied
 * as returned, while the state and open-addressing values are parsed and kept only when parsing
 * succeeds. Private setters mean the values cannot change after construction.
 */
using System.Xml;
namespace DocumentSigning
{
    public class DataBoxInfo : IsdsXmlRecord
    {
        private string dbId;
        private string dbType;
        private string biCity;
        private string biCounty;
        private string biState;
        private string nationality;
        private bool dbOpenAddressing;
        private string dbUpperId;
        /// <summary>
        /// Starts at -1, so a missing, null or non-numeric state in the XML shows up as -1 rather
        /// than 0.
        /// </summary>
        private int dbState = -1;
        public DataBoxInfo(System.Xml.XmlElement element) : base(element)
        {
            // A null element leaves every string null, DbState at -1 and DbOpenAddressing false,
            // and the base constructor still receives the null.
            if (element == null) return;

            DbID = IsdsService.GetElementText(element,MessageStrings.GetString(319473),MessageStrings.GetString(316571));
            DbType = IsdsService.GetElementText(element,MessageStrings.GetString(319482),MessageStrings.GetString(316571));
            BiCity = IsdsService.GetElementText(element,MessageStrings.GetString(348683),MessageStrings.GetString(316571));
            BiCounty = IsdsService.GetElementText(element,MessageStrings.GetString(348696),MessageStrings.GetString(316571));
            BiState = IsdsService.GetElementText(element,MessageStrings.GetString(353149),MessageStrings.GetString(316571));
            Nationality = IsdsService.GetElementText(element,MessageStrings.GetString(353164),MessageStrings.GetString(316571));

            int state;
            // int.TryParse fails on null or text like "12a", which keeps the -1 default; an input
            // of "3" gives DbState 3.
            if(int.TryParse(IsdsService.GetElementText(element,MessageStrings.GetString(353187),MessageStrings.GetString(316571)),out state))
            {
                DbState = state;
            }

            bool openAddressing;
            // bool.TryParse accepts only "true" or "false", ignoring case, so "1" or a missing
            // value leaves DbOpenAddressing false.
            if(bool.TryParse(IsdsService.GetElementText(element,MessageStrings.GetString(353202),MessageStrings.GetString(316571)),out openAddressing))
            {
                DbOpenAddressing = openAddressing;
            }

            DbUpperID = IsdsService.GetElementText(element,MessageStrings.GetString(353235),MessageStrings.GetString(316571));

        }
        public string DbID
        {
            get{return dbId;}
            private set{dbId=value;}
        }

        public string DbType
        {
            get{return dbType;}
            private set{dbType=value;}
        }

        public string BiCity
        {
            get{return biCity;}
            private set{biCity=value;}
        }

        public string BiCounty
        {
            get{return biCounty;}
            private set{biCounty=value;}
        }

        public string BiState
        {
            get{return biState;}
            private set{biState=value;}
        }

        public string Nationality
        {
            get{return nationality;}
            private set{nationality=value;}
        }

        public int DbState
        {
            get{return dbState;}
            private set{dbState=value;}
        }

        public bool DbOpenAddressing
        {
            get{return dbOpenAddressing;}
            private set{dbOpenAddressing=value;}
        }

        public string DbUpperID
        {
            get{return dbUpperId;}
            private set{dbUpperId=value;}
        }
    }
}
