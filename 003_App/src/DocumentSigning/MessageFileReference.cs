/*
 * Pairs a file path with a message identifier. Both values are set once in the constructor; the
 * private setters keep outside code from changing them later.
 */
namespace DocumentSigning
{
    public class MessageFileReference
    {
        #region Private fields

        private string _zfoFilePath;
        private string _messageId;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores both arguments exactly as given, including null or empty strings, since nothing
        /// here checks them.
        /// </summary>
        public MessageFileReference(string zfoFilePath, string messageId)
        {
            ZFOFilePath = zfoFilePath;
            MessageID = messageId;
        }

        #endregion

        #region Public access

        public string ZFOFilePath
        {
            get { return _zfoFilePath; }
            private set { _zfoFilePath = value; }
        }

        public string MessageID
        {
            get { return _messageId; }
            private set { _messageId = value; }
        }

        #endregion
    }
}
