namespace App.Signing
{
    /// <summary>
    /// Message metadata.
    /// </summary>
    public class ZfoMessageReference
    {
        /// <summary>
        /// Path where this message is stored.
        /// </summary>
        private string zfoFilePath;

        /// <summary>
        /// Message id of this message.
        /// </summary>
        private string messageId;

        /// <summary>
        /// Both values are fixed at construction because the setters are private. Null values are
        /// stored as given.
        /// </summary>
        public ZfoMessageReference(string zfoFilePath, string messageId)
        {
            this.ZFOFilePath = zfoFilePath;
            this.MessageID = messageId;
        }

        public string ZFOFilePath
        {
            get { return this.zfoFilePath; }
            private set { this.zfoFilePath = value; }
        }

        public string MessageID
        {
            get { return this.messageId; }
            private set { this.messageId = value; }
        }
    }
}
