namespace QuameLor.Core.FormFlow
{
    /// <summary>
    /// FormFlow organization properties.
    /// </summary>
    public class FFOrganization
    {
        private string _name;
        private string _id;


        /// <summary>
        /// Create function.
        /// </summary>
        /// <param name="name">Organization name.</param>
        /// <param name="id">Organization ID.</param>
        public FFOrganization(string name, string id)
        {
            _name = name;
            _id = id;
        }

        /// <summary>
        /// Organization name.
        /// </summary>
        public string Name
        {
            // Null name or ID reads as an empty string, so callers such as the sort and the dialog
            // can use the values without null checks.
            get { return Util.StringOrEmpty(_name); }
        }

        /// <summary>
        /// Organization ID.
        /// </summary>
        public string ID
        {
            get { return Util.StringOrEmpty(_id); }
        }
    }
}
