using System;

namespace App.Signing
{
    /// <summary>
    /// Represents the Compress operation.
    /// </summary>
    public class CompressCommand : XmlValueNode
    {
        /// <summary>
        /// String representing the method of the invoked operation (client -> service).
        /// </summary>
        public const string CommandName = "Compress";

        /// <summary>
        /// Compress carries no value, so the base always receives null.
        /// </summary>
        public CompressCommand()
            : base(null)
        {
        }
    }
}
