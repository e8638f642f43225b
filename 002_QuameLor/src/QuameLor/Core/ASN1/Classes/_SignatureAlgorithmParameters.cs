namespace QuameLor.Core.ASN1.Classes
{
    /// <summary>
    /// Base of the parameters that accompany a signature algorithm identifier.
    /// </summary>
    public abstract class _SignatureAlgorithmParameters
    {
        /// <summary>
        /// Stays null unless a derived class assigns it from parsed data.
        /// </summary>
        private string _HashAlgOIDStr;

        /// <summary>
        /// Hash algorithm OID (as string).
        /// </summary>
        public string HashAlgOIDStr { get => _HashAlgOIDStr; protected set => _HashAlgOIDStr = value; }
    }
}
