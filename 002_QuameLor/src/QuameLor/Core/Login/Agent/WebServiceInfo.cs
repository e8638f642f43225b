namespace QuameLor.Core.Login.Agent
{
    /// <summary>
    /// An information about webservice.
    /// </summary>
    public class WebServiceInfo
    {
        /// <summary>
        /// Url.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Availability
        /// </summary>
        public bool Available { get; set; }

        /// <summary>
        /// Version info.
        /// </summary>
        public string VersionInfo { get; set; }
    }
}
