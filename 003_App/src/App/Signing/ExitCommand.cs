using System;

namespace App.Signing
{
    /// <summary>
    /// Represents the Exit operation.
    /// </summary>
    public class ExitCommand : XmlValueNode
    {
        /// <summary>
        /// String representing the method of the invoked operation (client -> service).
        /// </summary>
        public const string CommandName = "Exit";

        /// <summary>
        /// Exit carries no value, so the base always receives null.
        /// </summary>
        public ExitCommand()
            : base(null)
        {
        }
    }
}
