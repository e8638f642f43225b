using QuameLor.Core.Logging;

namespace QuameLor.Core.EncryptedFiles
{
    /// <summary>
    /// Defines options to use when decrypting a file
    /// </summary>
    public class DecryptionOptions
    {
        /// <summary>
        /// true means that a file will be decrypted with a new cipher version replacing the old one; this decreases a possibility of using a brute force to read a file content; default value is true
        /// </summary>
        public bool UpgradeCipherAutomatically = true;
    }
}
