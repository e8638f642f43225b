using System.Net;
using System.Xml;
using QuameLor.ISDS.Model;

namespace App.Signing
{
    /// <summary>
    /// The reply of a data box login test: the service's status, or the HTTP response when the
    /// service did not answer with one.
    /// </summary>
    public class WorkerResult : DataBoxResponseBase
    {
        public WorkerResult(HttpWebResponse response) : base(response)
        {
        }

        public WorkerResult(XmlElement element) : base(element)
        {
        }

        /// <summary>
        /// True when the service confirmed the login (status code 0000).
        /// </summary>
        public bool IsValidatedSuccessfully()
        {
            return Status != null && "0000".Equals(Status.StatusCode);
        }

        public string GetErrorMsg(bool loginFailure)
        {
            return GetErrorMessage(loginFailure);
        }
    }
}
