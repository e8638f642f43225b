using System;

namespace App.Signing
{
    /// <summary>
    /// Represents the TimeStamp operation.
    /// </summary>
    public class TimeStampCommand : XmlValueNode
    {
        /// <summary>
        /// String representing the method of the invoked operation (client -> service).
        /// </summary>
        public const string CommandName = "TimeStamp";

        /// <summary>
        /// TimeStamp carries no value, so the base always receives null.
        /// </summary>
        public TimeStampCommand()
            : base(null)
        {
        }
    }
}
