namespace DocumentSigning
{
    public abstract class SoapOperation
    {
        /// <summary>
        /// Each operation supplies the SOAP action it is sent under.
        /// </summary>
        public abstract string SOAPActionName
        {
            get;
        }

        
    }

    public abstract class LongTermDocsOperation :
        SoapOperation
    {
        /// <summary>
        /// The XML namespace used by long-term archiving requests; LansaTro requests use their own
        /// below.
        /// </summary>
        public const string LongTermDocsNamespace = "http://vendor.example/longtermdocs/";
    }

    public abstract class LansaTroOperation :
        SoapOperation
    {
        public const string LansaTroNamespace = "http://vendor.example/lansatro/";
    }
}
