using System;

namespace App.Signing
{
    /// <summary>
    /// Represents the Open operation.
    /// </summary>
    public class OpenCommand : XmlValueNode
    {
        /// <summary>
        /// String representing the method of the invoked operation (client -> service).
        /// </summary>
        public const string CommandName = "Open";

        public OpenCommand(string filePath)
            : base(filePath)
        {
            // A null, empty or whitespace-only path is rejected, so every constructed Open command
            // names a file.
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentNullException("It is not set which file should be processed (value is NULL, empty or white space).");
        }
    }
}
