namespace QuameLor.Core.EncryptedFiles
{
    /// <summary>
    /// Defines options to use when encrypting a file
    /// </summary>
    public class EncryptionOptions
    {
        /// <summary>
        /// File path to save encrypted content at; null by default ... null or empty -> unchanged
        /// </summary>
        public string SaveAs = null;

        /// <summary>
        /// Flag whether to hide the destination file; false by default
        /// </summary>
        public bool SetHidden = false;
    }
}
