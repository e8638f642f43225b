using System.Xml;

namespace DocumentSigning
{
    public class RecordCountResponse : XmlResponseBase
    {
        public RecordCountResponse(
            System.Net.HttpWebResponse response) : base(
                response,
                MessageStrings.Get(
                    207983))
        {
        }

        protected 
            override void ParseElement(
                System.Xml.XmlElement element)
        {
            // The base parse runs first; for a null or childless element nothing further is read.
            base.ParseElement(element);
            if ((element == null) || (!element.HasChildNodes))
                return;
            System.Xml.XmlNodeList nodes = element.GetElementsByTagName(
                    MessageStrings.Get(
                        207954));
            if (nodes != null)
            {
                if (nodes.Count > 0)
                {
                    // Only the first match counts. Non-numeric or out-of-range text makes TryParse
                    // store 0 in ResultCode.
                    System.Int32.TryParse(
                        ((nodes[0] as System.Xml.XmlElement).InnerText),
                        out ResultCode);
                }
            }
        }
    }
}
