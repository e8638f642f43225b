using System;

namespace App.Signing
{
    /// <summary>
    /// Represents the SaveAs operation.
    /// </summary>
    public class SaveAsCommand : SaveCommand
    {
        /// <summary>
        /// String representing the method of the invoked operation (client -> service).
        /// </summary>
        public new const string CommandName = "SaveAs";

        /// <summary>
        /// As a subclass of SaveCommand, it also matches checks for SaveCommand. Its CommandName
        /// hides the base one.
        /// </summary>
        public SaveAsCommand(string filePath)
            : base(filePath)
        {
        }
    }
}
