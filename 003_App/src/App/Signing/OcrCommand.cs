using System;

namespace App.Signing
{
    /// <summary>
    /// Represents the OCR operation.
    /// </summary>
    public class OcrCommand : XmlValueNode
    {
        /// <summary>
        /// String representing the method of the invoked operation (client -> service).
        /// </summary>
        public const string CommandName = "OCR";

        /// <summary>
        /// OCR carries no value, so the base always receives null.
        /// </summary>
        public OcrCommand()
            : base(null)
        {
        }
    }
}
