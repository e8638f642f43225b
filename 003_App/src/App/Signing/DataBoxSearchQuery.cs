namespace App.Signing
{
    /// <summary>
    /// Provides structured access to the pieces of information about a data box owner
    /// by which the data box can be searched for.
    /// </summary>
    public class DataBoxSearchQuery
    {
        /// <summary>Value to search for.</summary>
        public string SearchValue;

        /// <summary>Search type.</summary>
        public QuameLor.ISDS.ISDSSearchType SearchType;

        /// <summary>Databox type.</summary>
        public QuameLor.ISDS.ISDSDataBoxType DataBoxType;

        /// <summary>
        /// Values are stored as given, with no checks. A null or empty search value is kept as is.
        /// </summary>
        public DataBoxSearchQuery( string searchValue, QuameLor.ISDS.ISDSSearchType searchType, QuameLor.ISDS.ISDSDataBoxType dataBoxType )
        {
            SearchValue = searchValue;
            SearchType = searchType;
            DataBoxType = dataBoxType;
        }
    }
}
