/*
 * Holds one search's value, search type and data box type as public mutable fields set by the
 * constructor.
 */
namespace DocumentSigning
{
    public class SearchCriteria
    {
        public QuameLor.ISDS.ISDSSearchType SearchType;

        public QuameLor.ISDS.ISDSDataBoxType DataBoxType;
        public string SearchValue;
        public SearchCriteria(string searchValue, QuameLor.ISDS.ISDSSearchType searchType, QuameLor.ISDS.ISDSDataBoxType dataBoxType)
        {
            SearchValue=searchValue;
            SearchType=searchType;
            DataBoxType=dataBoxType;
        }
    }
}
