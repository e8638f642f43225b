using System;

namespace App.Signing
{
    /// <summary>
    /// Represents the Close operation.
    /// </summary>
    internal class CloseCommand : XmlValueNode
    {
        /// <summary>
        /// String representing the method of the invoked operation (client -> service).
        /// </summary>
        public const string CommandName = "Close";

        /// <summary>
        /// Close carries no value, so the base always receives null.
        /// </summary>
        public CloseCommand()
            : base(null)
        {
        }
    }
}
