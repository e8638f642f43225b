using System;

namespace App.Signing
{
    /// <summary>
    /// Represents the Save operation.
    /// </summary>
    public class SaveCommand : XmlValueNode
    {
        /// <summary>
        /// String representing the method of the invoked operation (client -> service).
        /// </summary>
        public const string CommandName = "Save";

        /// <summary>
        /// The path is passed on unchecked. Unlike Open, null or empty is accepted.
        /// </summary>
        public SaveCommand(string filePath)
            : base(filePath)
        {
        }
    }
}
